/*
 * Moves the object on a circle around targetBody in the z=0 plane, using the radius and start
 * angle measured from its position at Start.
 */
using UnityEngine;

public class OrbitComponent : MonoBehaviour
{
    public float orbitalPeriod = 2;
    public Transform targetBody;
    private float orbitalDistance;
    private float angleOffset;
    public bool RandomDirection = false;

    // Start is called before the first frame update
    void Start()
    {
        if(targetBody != null)
        {
            transform.parent = targetBody.parent;
            // Flattens z to 0 so the radius and angle are measured in the plane the orbit uses.
            transform.position -= Vector3.forward * transform.position.z;
            orbitalDistance = Vector3.Distance(transform.position,
                                            targetBody.position);
            Vector3 offset = transform.position - targetBody.position;
            angleOffset = Mathf.Atan2(offset.y, offset.x);

            if (RandomDirection)
            {
                orbitalPeriod = Mathf.Abs(orbitalPeriod);
                // Flips the sign half of the time, which reverses the orbit direction.
                orbitalPeriod = Random.value > 0.5f ? orbitalPeriod : -orbitalPeriod;
            }
        }
    }

    void Update()
    {
        if (targetBody != null)
        {
            // orbitalPeriod acts as an angular speed in radians per second and is negated, so
            // positive values go clockwise. At 2, one loop takes π s, about 3.14 s.
            float x = Mathf.Cos(Time.time * -orbitalPeriod + angleOffset) * orbitalDistance;
            float y = Mathf.Sin(Time.time * -orbitalPeriod + angleOffset) * orbitalDistance;
            transform.position = new Vector3(x, y, 0) + targetBody.position;
        }
    }
}
