using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyCamera : MonoBehaviour
{
    public GameObject StartingPoint;
    public GameObject EndPoint;
    public TrackingZoomCamera ZoomableCamera;
    public MouseZomCamera MouseCam;
    public float Speed;
    private bool moving;
    // Start is called before the first frame update
    void Start()
    {
        transform.position = StartingPoint.transform.position;
        moving = false;

        StartCoroutine(Controll());


    }

    IEnumerator Controll()
    {
        yield return new WaitForSeconds(1);
        moving = true;
        ZoomableCamera.BeginTransmission(StartingPoint);
    }
    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            // The direction comes from the two endpoints rather than the current position. Because
            // z is zeroed after normalizing, the in-plane speed falls below Speed when the
            // endpoints differ in z.
            Vector3 dir = (EndPoint.transform.position - StartingPoint.transform.position).normalized;
            dir.z = 0;
            transform.Translate(dir * Speed * Time.deltaTime);
            GameObject closerSat = findNearest(StartingPoint, EndPoint);
            ZoomableCamera.updateNearestSatelite(closerSat);
            if ((transform.position - EndPoint.transform.position).sqrMagnitude < 1)
            {
                ZoomableCamera.EndTransmission();
                moving = false;
            }
        }
    }

    /// <summary>
    /// Returns null for an empty list. On a tie the earlier argument wins, because only a strictly
    /// smaller distance replaces it.
    /// </summary>
    GameObject findNearest(params GameObject[] gameObjects)
    {
        float dist = float.MaxValue;
        GameObject output = null;
        foreach (var item in gameObjects)
        {
            float newDist = (item.transform.position - transform.position).sqrMagnitude;
            if (newDist < dist)
            {
                dist = newDist;
                output = item;
            }
        }
        return output;
    }
}
