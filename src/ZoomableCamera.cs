/*
 * Applies a target orthographic size, follows a target, and drives FMOD music phases. Other
 * controllers set the zoom through UpdateZoomLevel and the follow target through SetTarget.
 * LateUpdate smooth-damps toward the target, shifted by its MessageSender aim point. SwitchToMode
 * enables one ICameraController on this object and disables the one that was last active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ZoomableCamera : MonoBehaviour {
    private Camera controlledCamera;
	private Vector2 Velocity = Vector2.zero;
	public float scaleOffset = 0.45f;
	public float verticalClamp = 100;
	public float horizontalClamp = 160;
    private float targetZoom;

    private GameObject currentTarget;
    private MonoBehaviour lastEnabledComponent;

    public static FMODUnity.StudioEventEmitter music;
    public static FMODUnity.StudioEventEmitter SFX;
    public static FMODUnity.StudioEventEmitter SFX2;

    private GameObject earth = null;
	private Vector3 camPosHolder = Vector3.zero;
	public int musicPhaseDistThreshold = 110; //closer to earth than this distance switches music phase

    // Use this for initialization
    void Start ()
    {

        controlledCamera = GetComponent<Camera>();
        earth = FindObjectOfType<MessageCollisionDetector>().gameObject;

        //get music controller
        try
		{
			music = GameObject.FindGameObjectWithTag("GameController").GetComponent<FMODUnity.StudioEventEmitter>();
		}
		
		catch(System.Exception ex){
			Debug.Log(ex);
		}

        // Records the first controller that is already enabled, so the first SwitchToMode call
        // disables it.
        foreach (MonoBehaviour cameraController in gameObject.GetComponents(typeof(ICameraController)))
        {
            if (cameraController.enabled)
            {
                lastEnabledComponent = cameraController; 
                break;
            }
        }
        targetZoom = controlledCamera.orthographicSize;
    }

    void Update()
    {
        updateZoomByOrthSize();
		if(music)
		{
			updateMusicPhase();
		}
    }

	private float currentScaleOffset = 0f;
	private bool warmupRoutineRunning = false;
	/// <summary>
	/// Ramps currentScaleOffset from 0 to scaleOffset over about one second, since each frame adds
	/// scaleOffset × deltaTime. Only LateUpdate clears the flag, when there is no aim point, so the
	/// next aim restarts the ramp from 0.
	/// </summary>
	IEnumerator warmup()
	{
		warmupRoutineRunning = true;
		currentScaleOffset = 0;
		while(currentScaleOffset < scaleOffset)
		{
			currentScaleOffset += scaleOffset * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	void updateMusicPhase()
	{
		// z stays zero, so only the main camera's x and y count toward the distance.
		camPosHolder.x = Camera.main.transform.position.x;
		camPosHolder.y = Camera.main.transform.position.y;
		
		
		float distToEarth = Vector3.Distance (camPosHolder, earth.transform.position);
		
		// Each phase is set to 1, then overwritten with 0 when farther than its threshold. With
		// threshold 110, a distance of 80 gives Phase 1 on and Phase 2 off, and 50 gives both on.
		music.SetParameter("Phase 1", 1f);
		if(distToEarth > musicPhaseDistThreshold)
		{
			music.SetParameter("Phase 1", 0f);
		}

		music.SetParameter("Phase 2", 1f);
		if(distToEarth > (musicPhaseDistThreshold/2.0f))
		{
			music.SetParameter("Phase 2", 0f);
		}
	}

    void LateUpdate()
    {
        if (currentTarget != null)
        {
            Vector2 posTo = transform.position;
            Vector2 target = currentTarget.transform.position;
			if(currentTarget.GetComponent<MessageSender>() != null)
			{
				Vector2 aimPoint = currentTarget.GetComponent<MessageSender>().GetAimPoint();
				if(aimPoint != Vector2.zero){
					if(!warmupRoutineRunning)
					{
						StartCoroutine(warmup());
					}
					Vector2 aimOffset = aimPoint * currentScaleOffset;
					// Each axis is clamped on its own, capping the lead from the target at
					// horizontalClamp sideways and verticalClamp vertically.
					aimOffset.Set(Mathf.Clamp(aimOffset.x, -horizontalClamp, horizontalClamp), Mathf.Clamp(aimOffset.y, -verticalClamp, verticalClamp));
					target += aimOffset;
				}
				else
				{
					warmupRoutineRunning = false;
				}
            }
			else
			{
				warmupRoutineRunning = false;
			}
			// Velocity carries SmoothDamp's state across frames. The smooth time is 0.1 s, and z
			// is kept from the current transform.
			Vector2 newPosition = Vector2.SmoothDamp(posTo, target, ref Velocity, 0.1f, 10000.0f, Time.deltaTime);
			transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
        }

    }

    private void updateZoomByOrthSize()
    {
        controlledCamera.orthographicSize = targetZoom;
    }

    public void UpdateZoomLevel(float zoomLevel)
    {
        targetZoom = zoomLevel;
    }

    public void SetTarget(GameObject target)
    {
        currentTarget = target;
    }

    public void SwitchToMode<T>() where T : MonoBehaviour, ICameraController {

        if (lastEnabledComponent != null)
        {
            lastEnabledComponent.enabled = false;
        }

        lastEnabledComponent = GetComponent<T>();
        lastEnabledComponent.enabled = true;
    }
}
