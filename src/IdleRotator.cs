using UnityEngine;

public class IdleRotator : MonoBehaviour
{

	public float idleRotSpeed = 1;
	private Vector3 axis = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
		axis = Random.insideUnitSphere.normalized;
	}

	// Update is called once per frame
	void Update ()
	{
		RotateIdle ();
	}

	void RotateIdle()
	{
		transform.Rotate (axis * Time.deltaTime * idleRotSpeed);
	}
}
