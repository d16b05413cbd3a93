/*
 * While a transmission is active, zooms the camera out by the distance between the laser object
 * and the nearest "probe"-tagged object. BeginTransmission must be called first, because it
 * fetches the ZoomableCamera and seeds the nearest object with the launching one. EndTransmission
 * returns the zoom to ZoomInLimit and stops tracking.
 */
using UnityEngine;

[RequireComponent(typeof(ZoomableCamera))]
public class TrackingZoomCamera : MonoBehaviour, ICameraController {

    public GameObject laser;
    public float ZoomInLimit;
    public CameraZoomCurve ZoomCurve;
    private bool isTransmitting;
    private GameObject transmittingFromSateliete;
    private GameObject nearestSatelite;
    private ZoomableCamera zoomableCamera;
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (isTransmitting)
        {
            // The nearest probe is picked by its distance from this camera. The zoom below uses
            // that probe's distance from the laser.
            updateNearestSatelite(findNearest(GameObject.FindGameObjectsWithTag("probe")));

            var AimTarget = nearestSatelite.transform.position - laser.transform.position;
            var zoomLevel = ZoomCurve.evaluate(AimTarget.magnitude);
            zoomableCamera.UpdateZoomLevel(ZoomInLimit + zoomLevel);
        }
    }

    public void BeginTransmission(GameObject launchSatelite)
    {
        zoomableCamera = GetComponent<ZoomableCamera>();
        zoomableCamera.UpdateZoomLevel(ZoomInLimit);
        transmittingFromSateliete = launchSatelite;
        nearestSatelite = transmittingFromSateliete;
        isTransmitting = true;
    }

    public void updateNearestSatelite(GameObject nearestSatelite)
    {
        this.nearestSatelite = nearestSatelite;
    }

    public void EndTransmission()
    {
        zoomableCamera.UpdateZoomLevel(ZoomInLimit);
        isTransmitting = false;
    }

    private GameObject findNearest(params GameObject[] gameObjects)
    {
        // Squared distances are compared, which skips square roots. On a tie the earlier object is
        // kept, and an empty array returns null.
        float minDistanceSq = float.MaxValue;
        GameObject nearest = null;
        foreach(GameObject cur in gameObjects)
        {
            var distance = cur.transform.position - transform.position;
            var targetableDistance = distance.sqrMagnitude;
            if (targetableDistance < minDistanceSq)
            {
                minDistanceSq = targetableDistance;
                nearest = cur;
            }
        }
        return nearest;
    }
}
