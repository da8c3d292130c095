using UnityEngine;

// Turns its transform around an axis while enabled; ResetRotation puts it back as it started
public class CameraRotator : MonoBehaviour
{
	[SerializeField]
	private Vector3 axis = Vector3.up;
	[SerializeField]
	private float speed = 10f;
	private Quaternion initialRotation;

	private void Awake()
	{
		// This is taken once, so ResetRotation returns here and not to any rotation set later.
		initialRotation = transform.localRotation;
	}

	private void Update()
	{
		// Rotate works in local space by default, and speed is in degrees per second.
		transform.Rotate(axis, speed * Time.deltaTime);
	}

	public void ResetRotation()
	{
		transform.localRotation = initialRotation;
	}
}
