/*
 * A moving message spawned by MessageSender. Emit sets its start point and velocity, and Update
 * moves it and counts down its lifetime. The message ends when it expires, when the player
 * right-clicks, or when it enters a trigger. Reaching another satellite hands control there and
 * raises a successful hit; reaching Home ends the game; any other collider outside the "Ignore
 * Raycast" layer raises a failed hit and a crash. Start and OnDestroy bracket the flight with
 * Transmit and EndTransmit, and OnDestroy shows a ring effect where the message struck.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SatMessage : MonoBehaviour
{
    public float moveSpeed = 1;
    public float dirMagWeigth = .333f;
    public float lifetime = 2;

    public delegate void HitEvent(Transform obj, bool success);
    public static event HitEvent OnMessageHit;

    [Tooltip("set by sender"), HideInInspector]
    public Vector3 origin;
    [Tooltip("set by sender"), HideInInspector]
    public Vector2 direction;


    private ParticleSystem circleParticle;
    private bool moving;
    private GameObject sender;
    private Rigidbody rb;
    private ParticleSystem particleSystemComponent;
    private Collider col;

    void Start()
    {
        particleSystemComponent = GetComponent<ParticleSystem>();
        rb = GetComponent<Rigidbody>();
        // Kinematic and gravity-free, so the body moves only by Translate while still producing
        // trigger events.
        rb.isKinematic = true;
        rb.useGravity = false;
        // Expects the ring particle system as the first child; it stays hidden until OnDestroy.
        circleParticle = transform.GetChild(0).GetComponent<ParticleSystem>();
        circleParticle.gameObject.SetActive(false);
        GameController.Transmit();
    }

    void Update()
    {
        if (moving)
        {
            transform.Translate(GetCurrentVelocity() * Time.deltaTime);
            // lifetime is reduced in place, so MessageCollisionDetector reads the seconds
            // remaining.
            lifetime -= Time.deltaTime;

            if (lifetime <= 0)
            {
                // Only running out of time counts as a miss; a right-click cancel does not.
                GameController.misses++;
                kill();
            }
            else if (Input.GetMouseButtonDown(1))
            {
                kill();
            }
        }
    }

    public Vector3 GetCurrentVelocity()
    {
        if (moving)
        {
            // Zero before Emit and after the message stops.
            return direction * moveSpeed;
        }
        else
        {
            return Vector3.zero;
        }
    }

    internal void Emit(GameObject _sender, Vector2 _direction)
    {
        // Turns off the sender's own sphere so the message does not trigger on it as it leaves; it
        // is turned back on when another satellite is reached.
        _sender.GetComponentInChildren<SphereCollider>().enabled = false;
        origin = _sender.transform.position;
        sender = _sender;
        // Speed is the aim vector's length times dirMagWeigth times moveSpeed.
        direction = _direction * dirMagWeigth;
        transform.position = origin;
        moving = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Stored for OnDestroy, which places the ring effect at this collider.
        col = other;

        // A satellite is recognised by a MessageSender on the collider's parent.
        if (other.transform.parent != null && other.transform.parent.GetComponent<MessageSender>() != null)
        {
            sender.GetComponentInChildren<SphereCollider>().enabled = true;
            // Enables the receiving satellite so the next message is sent from there.
            other.transform.parent.GetComponent<MessageSender>().enabled = true;
            Camera.main.GetComponent<ZoomableCamera>().SetTarget(other.transform.parent.gameObject);
            
            if (SatMessage.OnMessageHit != null)
            {
                SatMessage.OnMessageHit.Invoke(other.transform,true);
            }
            GameController.satellites++;
            moving = false;
            Destroy(gameObject);
        }
        else if (other.gameObject.GetComponent<Home>() != null)
        {

            other.gameObject.GetComponent<Home>().EndGame();
            particleSystemComponent.Stop();
            Destroy(gameObject);
            Camera.main.GetComponent<ZoomableCamera>().SetTarget(other.gameObject);

        }
        else if (other.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast"))
        {
            if (SatMessage.OnMessageHit != null)
            {
                SatMessage.OnMessageHit.Invoke(other.gameObject.transform,false);
            }
            Debug.Log("Should Crash");
            GameController.Crash(2.2f);

            kill();
        }

    }

    private void OnDestroy()
    {
        Debug.Log("MSG DESTROYED");
        GameController.EndTransmit();
        if (circleParticle && col)
        {
            circleParticle.gameObject.SetActive(true);
            // Detached so it survives this object's destruction.
            circleParticle.transform.parent = null;
            circleParticle.transform.position = col.gameObject.transform.position;
            // The ring size follows the struck object's x scale, so a scale of 2 gives a start
            // size of 14.
            circleParticle.startSize = 7 * col.gameObject.transform.localScale.x;
            circleParticle.startColor = Color.red;
            if (col.transform.parent != null && col.transform.parent.tag == "probe")
            {
                circleParticle.startColor = Color.blue;
            }
            circleParticle.Play();
        }

    }

    private void kill()
    {
        moving = false;
        particleSystemComponent.Stop();
        // Returns control to the satellite that fired this message and points the camera back at
        // it.
        sender.GetComponent<MessageSender>().enabled = true;
        Camera.main.GetComponent<ZoomableCamera>().SetTarget(sender);
        Destroy(gameObject);
    }
}
