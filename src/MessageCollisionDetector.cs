/*
 * Predicts whether a message entering this trigger will reach the home body in time. It casts a
 * ray along the message's velocity; if the first collider hit is InnerSphere and the travel time
 * fits within the remaining lifetime, OnMessageOnTrack fires.
 */
using UnityEngine;

public class MessageCollisionDetector : MonoBehaviour
{
    public delegate void MessageOnTrack(SatMessage message);
    public event MessageOnTrack OnMessageOnTrack;

    public SphereCollider InnerSphere;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<SatMessage>() != null)
        {
            var message = other.gameObject.GetComponent<SatMessage>();
            var velocity = message.GetCurrentVelocity();
            if (Physics.Raycast(other.gameObject.transform.position, velocity.normalized, out RaycastHit hit, float.MaxValue))
            {
                if (hit.collider == InnerSphere)
                {
                    var dist = (hit.point - other.gameObject.transform.position).magnitude;
                    // Travel time is distance divided by speed. For example, 6 units at speed 3
                    // takes 2 s, which passes with 2.5 s of lifetime left and fails with 1.5 s.
                    if (dist / velocity.magnitude <= message.lifetime)
                    {
                        if (OnMessageOnTrack != null)
                        {
                            OnMessageOnTrack.Invoke(message);
                        }
                    }
                }
            }

        }
    }
}
