/*
 * Lets the player aim from this satellite and launch a message. A left-press starts aiming: the
 * satellite turns toward the pointer and a LineRenderer draws the aim line. Releasing the button
 * spawns the message prefab and hands it the aim vector, while a right-click cancels. After
 * sending, the component disables itself until SatMessage re-enables it on this satellite or on
 * the receiving one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(OrbitComponent))]
public class MessageSender : MonoBehaviour
{
    public ParticleSystem  msgPrefab;

    public bool shouldOrbit;
    private SatMessage msg;
    private LineRenderer line;
    private GameController gameCont;
    private ZoomableCamera zoomCam;

    private Vector3 origin;
    private Vector2 direction;
    private OrbitComponent orbitComponent;
    private bool shouldLookAtPointer;

    public Vector2 msgEmissionOffset = Vector2.zero;

    void Start()
    {
        direction = Vector2.up;
        zoomCam = FindObjectOfType<ZoomableCamera>();
        line = GetComponent<LineRenderer>();
        gameCont = FindObjectOfType<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        origin = transform.position;
        // The else-if chain handles at most one button transition per frame.
        if (Input.GetMouseButtonDown(0) && !shouldLookAtPointer)
        {
            shouldLookAtPointer = true;
        }
        else if (Input.GetMouseButtonUp(0) && shouldLookAtPointer)
        {
            SendMsg();
            StopAiming();
        }
        else if (Input.GetMouseButtonDown(1) && shouldLookAtPointer)
        {
            StopAiming();
        }

        if (shouldLookAtPointer)
        {
            // direction keeps the raw vector to the pointer rather than a unit vector, so a longer
            // drag gives a faster message. SatMessage scales it by dirMagWeigth and moveSpeed: a
            // 9-unit drag with 0.333 and speed 1 moves about 3 units per second.
            transform.up = LookAtPointer(origin, out direction);
            line.SetPosition(0, GetOffsetOrigin());
            line.SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    Vector2 LookAtPointer(Vector3 _origin, out Vector2 _direction)
    {
        return _direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - _origin;
    }

    /// <summary>
    /// Returns vector2.zero if not aiming
    /// </summary>
    /// <returns></returns>
    public Vector2 GetAimPoint()
    {
        if (shouldLookAtPointer)
        {
            return direction;
        }
        else
        {
            return Vector2.zero;
        }
    }

    void StopAiming()
    {
        shouldLookAtPointer = false;
        // Restores the idle spin and collapses the line to a single point so nothing is drawn.
        GetComponent<IdleSpinner>().enabled = true;

        line.SetPosition(0, transform.position);
        line.SetPosition(1, transform.position);
    }

    void SendMsg()
    {
        Debug.Log("Message instantiated from " + gameObject.name);
        // The prefab spawns at the offset point, but Emit then moves it to the sender's position.
        ParticleSystem msg = Instantiate(msgPrefab, GetOffsetOrigin(), Quaternion.identity);
        this.msg = msg.GetComponent<SatMessage>();
        this.msg.Emit(gameObject, direction);
        msg.Play();
        shouldLookAtPointer = false;
        zoomCam.SetTarget(msg.gameObject);
        // Disabling Update prevents aiming another shot while this message is in flight.
        enabled = false;
    }

    Vector3 GetOffsetOrigin()
    {
        // msgEmissionOffset uses the satellite's local axes, with y along its facing and x to its
        // right.
        return origin + transform.up * msgEmissionOffset.y + transform.right * msgEmissionOffset.x;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(origin, 1);
        Gizmos.color = Color.red;
        Gizmos.DrawRay(origin, direction);
    }

    /// <summary>
    /// Polled by CinematicDirector's WaitUntil to detect the first aim.
    /// </summary>
    public bool IsAiming()
    {
        return shouldLookAtPointer;
    }
}
