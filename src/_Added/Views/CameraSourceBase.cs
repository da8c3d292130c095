/*
 * Each late update gives the Canvas on the same object a camera while its worldCamera is empty,
 * trying InstanceCamera and then FallbackCamera. Once a camera is set, this method leaves it
 * alone. Subclasses choose the cameras by overriding the virtual getters. By default, the other
 * getters lead back to those two.
 */
using UnityEngine;

// Gives the Canvas of its object the camera it must render with, once one is found
public abstract class CameraSourceBase : MonoBehaviour
{
	private Canvas canvas;

	protected virtual void LateUpdate()
	{
		if (canvas == null)
		{
			canvas = GetComponent<Canvas>();
		}
		// Stops when there is no Canvas, and the lookup is retried next frame, or when a camera is
		// already assigned.
		if (canvas == null || canvas.worldCamera != null)
		{
			return;
		}
		Camera source = InstanceCamera();
		canvas.worldCamera = source != null ? source : FallbackCamera();
	}

	protected virtual Camera InstanceCamera() { return Camera.main; }
	protected virtual Camera FallbackCamera() { return Camera.main; }
	protected virtual Camera DirectorCamera() { return InstanceCamera(); }
	protected virtual Camera InstanceFallbackCamera() { return FallbackCamera(); }
	protected virtual Camera DirectorFallbackCamera() { return FallbackCamera(); }
	protected virtual Camera AltDirectorCamera() { return DirectorCamera(); }
	protected virtual Camera AltInstanceCamera() { return InstanceCamera(); }
	protected virtual Camera InstanceChildCamera() { return InstanceCamera(); }
	protected virtual Camera DirectorChildCamera() { return DirectorCamera(); }
	protected virtual Camera SupportInstanceCamera() { return InstanceCamera(); }
	protected virtual Camera SupportDirectorCamera() { return DirectorCamera(); }
}
