/*
 * Drives a camera rig every LateUpdate. A left-mouse drag pans camSupportTfm over the ground
 * inside dragSupportBounds, and the scroll wheel slides HDAKNHNNCKE along its forward axis to a
 * clamped height. PlayCpuScoreShake adds a short random jitter. The previous frame's shake offset
 * is taken off before drag and zoom run and a new one is added after, so both work on the unshaken
 * position and the offset never builds up.
 */
using UnityEngine;

// Base of the game camera controller.
public class FocusBehaviourBase : MonoBehaviour
{
	[SerializeField]
	protected Transform HDAKNHNNCKE;
	[SerializeField]
	protected Transform camSupportTfm;
	[SerializeField]
	protected float minCamDist = 5f;
	[SerializeField]
	protected float maxCamDist = 40f;
	[SerializeField]
	protected float zoomSpeed = 2f;
	[SerializeField]
	protected float dragThreshold = 8f;
	[SerializeField]
	protected float shakeDuration = 0.3f;
	[SerializeField]
	protected float shakeAmplitude = 0.2f;
	[SerializeField]
	protected Rect dragSupportBounds = new Rect(-50f, -50f, 100f, 100f);

	bool pressed;
	bool dragging;
	bool zooming;
	Vector3 pressMousePosition;
	Vector3 pressSupportPosition;
	float shakeUntil;
	Vector3 shakeOffset;

	public Camera GetCamera()
	{
		if (HDAKNHNNCKE == null)
		{
			return GetComponentInChildren<Camera>();
		}
		return HDAKNHNNCKE.GetComponent<Camera>() ?? HDAKNHNNCKE.GetComponentInChildren<Camera>();
	}

	// A drag is going on, or ended this frame (so that the release is not taken for a click)
	public bool IsDragging()
	{
		return dragging;
	}

	// The camera moves under the player's hand (drag or zoom)
	public bool IsTransitioning()
	{
		return dragging || zooming;
	}

	public void PlayCpuScoreShake()
	{
		shakeUntil = Time.time + shakeDuration;
	}

	protected virtual void LateUpdate()
	{
		if (HDAKNHNNCKE != null)
		{
			HDAKNHNNCKE.position -= shakeOffset;
		}
		Drag();
		Zoom();
		// With the defaults, each frame for 0.3 s gets a random offset at most 0.2 units long,
		// then zero.
		shakeOffset = Time.time < shakeUntil ? Random.insideUnitSphere * shakeAmplitude : Vector3.zero;
		if (HDAKNHNNCKE != null)
		{
			HDAKNHNNCKE.position += shakeOffset;
		}
	}

	void Drag()
	{
		if (Input.GetMouseButtonDown(0) && camSupportTfm != null)
		{
			pressed = true;
			dragging = false;
			pressMousePosition = Input.mousePosition;
			pressSupportPosition = camSupportTfm.position;
		}
		if (pressed && Input.GetMouseButton(0))
		{
			Vector3 delta = Input.mousePosition - pressMousePosition;
			// The |= keeps dragging once the pointer has moved dragThreshold pixels from the press
			// point, even if it comes back.
			dragging |= delta.magnitude >= dragThreshold;
			if (dragging)
			{
				// One screen height of drag is the camera's height on the ground
				float unitsPerPixel = (HDAKNHNNCKE != null ? HDAKNHNNCKE.position.y : maxCamDist) / Mathf.Max(1, Screen.height);
				// Screen y maps to world z, and the support moves opposite to the pointer.
				// Example: camera height 20 and Screen.height 1000 give 0.02 units per pixel, so a
				// 100 px drag to the right moves it 2 units toward -x.
				Vector3 position = pressSupportPosition - new Vector3(delta.x, 0f, delta.y) * unitsPerPixel;
				position.x = Mathf.Clamp(position.x, dragSupportBounds.xMin, dragSupportBounds.xMax);
				position.z = Mathf.Clamp(position.z, dragSupportBounds.yMin, dragSupportBounds.yMax);
				camSupportTfm.position = position;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// On the release frame dragging stays set, so IsDragging still reports the drag; the
			// next frame clears both flags.
			pressed = false;
		}
		else
		{
			pressed = false;
			dragging = false;
		}
	}

	void Zoom()
	{
		float scroll = Input.mouseScrollDelta.y;
		zooming = scroll != 0f && HDAKNHNNCKE != null && HDAKNHNNCKE.forward.y != 0f;
		if (!zooming)
		{
			return;
		}
		float height = HDAKNHNNCKE.position.y;
		float targetHeight = Mathf.Clamp(height - scroll * zoomSpeed, minCamDist, maxCamDist);
		// Dividing by forward.y makes the move change the height by exactly targetHeight - height.
		// Example: height 20, scroll 1 and zoomSpeed 2 give 18; with forward.y -0.5 the camera
		// moves 4 units forward.
		HDAKNHNNCKE.position += HDAKNHNNCKE.forward * ((targetHeight - height) / HDAKNHNNCKE.forward.y);
	}

	protected virtual void OnDisable()
	{
		ReleaseFocusOnDisable();
	}

	// Focus hooks
	protected virtual bool CanStartFocus() { return isActiveAndEnabled; }
	protected virtual bool CanStopFocus() { return true; }
	protected virtual bool IsFocusAllowed() { return CanStartFocus(); }
	protected virtual void ReleaseFocus() { }
	protected virtual void ReleaseFocusOnDisable() { OnResetFocus(); }
	protected virtual void LateUpdateRebuild() { }

	// Drops the drag going on
	protected virtual void OnResetFocus()
	{
		pressed = false;
		dragging = false;
	}
}
