/*
 * Adds a random offset to the local position each LateUpdate while a shake runs. The previous
 * frame's offset is removed first, so the rest position never drifts, and JKKEPAHLOGL restarts the
 * shake at full length.
 */
using UnityEngine;

// Shakes the transform it sits on (the camera support) around its rest position
public class ScreenShake : MonoBehaviour
{
	[SerializeField]
	private float duration = 0.3f;

	[SerializeField]
	private float amplitude = 0.2f;

	private float timeLeft;
	private Vector3 offset;

	public void JKKEPAHLOGL()
	{
		timeLeft = duration;
	}

	void LateUpdate()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
		if (timeLeft <= 0f)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		// Strength fades linearly, so with duration 0.3 and 0.15 s left it is 0.2 * 0.5 = 0.1.
		float strength = amplitude * Mathf.Clamp01(timeLeft / duration);
		offset = Random.insideUnitSphere * strength;
		transform.localPosition += offset;
	}

	void OnDisable()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
		timeLeft = 0f;
	}
}
