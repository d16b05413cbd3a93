using UnityEngine;

public class IdleSpinner : MonoBehaviour
{

    public float idleRotSpeed = 1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        RotateIdle();
    }

    void RotateIdle()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * idleRotSpeed);
    }

}
