/*
 * Turns how long the left mouse button is held into an orthographic zoom and a sideways drift.
 * CameraZoomCurve maps a time to a shifted, scaled curve value. MouseZomCamera adds frame time
 * while the button is down, capped below the curve's length, and removes it on release. It feeds
 * the result to ZoomableCamera each frame.
 */
using UnityEngine;

[System.Serializable]
public struct CameraZoomCurve
{
    public AnimationCurve ZoomOutCurve;
    public float InputScale;
    public float OutputScale;
    public float Shift;

    public float evaluate(float input)
    {
        return Shift + ZoomOutCurve.Evaluate(input * InputScale) * OutputScale;
    }

    public float GetLength()
    {
        if (ZoomOutCurve.keys.Length > 0)
        {
            // The length is the last key's time divided by InputScale. A last key at 2 with
            // InputScale 4 gives 0.5, the input that reaches the curve's end.
            return ZoomOutCurve.keys[ZoomOutCurve.keys.Length-1].time / InputScale;
        }
        return 0;
    }
}

[RequireComponent(typeof(ZoomableCamera))]
public class MouseZomCamera : MonoBehaviour, ICameraController {

    public float MinZoom = 1f;
    public CameraZoomCurve ZoomOutCurve;
    private float timeDown;
    private bool pressed;
    private ZoomableCamera camera;
    public float TranslationSpeed;

	void Start ()
    {
        timeDown = 0;
        pressed = false;
        camera = GetComponent<ZoomableCamera>();
	}
	
	void Update ()
    {
        if (Input.GetMouseButton(0))
        {
            // Time is added only while the sum stays below the curve length, so timeDown never
            // passes it.
            if (timeDown + Time.deltaTime < ZoomOutCurve.GetLength())
            {
                timeDown += Time.deltaTime;
            }
        }
        else
        {
            if (timeDown > Time.deltaTime)
            {
                timeDown -= Time.deltaTime;
            }
        }
        camera.UpdateZoomLevel(MinZoom + ZoomOutCurve.evaluate(timeDown));
        camera.transform.Translate(Vector3.right * ZoomOutCurve.evaluate(timeDown) * TranslationSpeed * Time.deltaTime);
	}
}
