using UnityEngine;

// A part of a model that turns and bobs by itself while enabled (wheels, antennas...)
public class ProceduralAnimation : MonoBehaviour
{
	[SerializeField]
	private Vector3 rotationSpeed;
	[SerializeField]
	private float bobHeight;
	[SerializeField]
	private float bobFrequency = 1f;
	private Vector3 restPosition;

	private void Awake()
	{
		restPosition = transform.localPosition;
	}

	private void Update()
	{
		transform.Rotate(rotationSpeed * Time.deltaTime);
		if (bobHeight != 0f)
		{
			transform.localPosition = restPosition + Vector3.up * bobHeight * Mathf.Sin(Time.time * bobFrequency * 2f * Mathf.PI);
		}
	}
}
