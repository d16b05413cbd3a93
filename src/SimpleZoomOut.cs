/*
 * Plays a one-shot zoom. Once StartZoom sets the running flag, each frame sends ZoomableCamera the
 * curve value for the elapsed time. The component disables itself when the elapsed time reaches
 * the curve length.
 */
using UnityEngine;

[RequireComponent(typeof(ZoomableCamera))]
public class SimpleZoomOut : MonoBehaviour {

    public CameraZoomCurve ZoomCurve;
    private float timeRunning;
    /// <summary>
    /// This flag is static, so every instance shares it, and each instance's Start resets it to
    /// false.
    /// </summary>
    public static bool running;
    private ZoomableCamera zoomableCamera;
    public MessageSender StartingMessageSender;
    // Use this for initialization
    void Start ()
    {
        timeRunning = 0f;
        running = false;
        zoomableCamera = GetComponent<ZoomableCamera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (running)
        {
            timeRunning += Time.deltaTime;
            var zoomLevel = ZoomCurve.evaluate(timeRunning);
            zoomableCamera.UpdateZoomLevel(zoomLevel);
            if (timeRunning >= ZoomCurve.GetLength())
            {
                 enabled = false;
            }
        }
    }

    public void StartZoom()
    {
        running = true;
    }
}
