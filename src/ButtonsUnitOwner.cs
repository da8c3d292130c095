/*
 * Hands cameras to CameraSourceBase by reading them from the CameraDirector singleton: every
 * override returns that director's GetCamera() result, or null while no director has been
 * constructed.
 */
using UnityEngine;

public class CameraResolver : CameraSourceBase
{
	protected override Camera InstanceCamera()
	{
		// GetInstance() and Instance both read the same static field, which CameraDirector sets in
		// its constructor, so the check and the call see the same object. Unity's overloaded !=
		// also reports a destroyed director as null.
		return (!(CameraDirector.GetInstance() != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera DirectorCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera FallbackCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera InstanceFallbackCamera()
	{
		return (!(CameraDirector.GetInstance() != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera DirectorFallbackCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera AltDirectorCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera AltInstanceCamera()
	{
		return (!(CameraDirector.GetInstance() != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera InstanceChildCamera()
	{
		// The check and the call use the two accessors in the other order, but both read the same
		// field.
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.GetInstance().GetCamera();
	}

	protected override Camera DirectorChildCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.GetInstance().GetCamera();
	}

	protected override Camera SupportInstanceCamera()
	{
		return (!(CameraDirector.GetInstance() != null)) ? null : CameraDirector.Instance.GetCamera();
	}

	protected override Camera SupportDirectorCamera()
	{
		return (!(CameraDirector.Instance != null)) ? null : CameraDirector.Instance.GetCamera();
	}
}
