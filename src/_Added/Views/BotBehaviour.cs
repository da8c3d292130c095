using UnityEngine;

// Base of the game's behaviours: the cached transform and its aliases, release of the object
public class BotBehaviour : MonoBehaviour
{
	private Transform cachedTransform;

	protected virtual void Awake()
	{
		cachedTransform = transform;
	}

	// Awake variants of the scene guards
	protected virtual void AwakeRequiresBgm() { Awake(); }
	protected virtual void AwakeRequiresUnlock() { Awake(); }
	protected virtual void AwakeRequiresCommon() { Awake(); }
	protected virtual void AwakeRequiresMultiplayer() { Awake(); }
	protected virtual void AwakeRequiresAccount() { Awake(); }
	protected virtual void AwakeRequiresSession() { Awake(); }
	protected virtual void AwakeRequiresDemo() { Awake(); }
	protected virtual void AwakeRequiresCodeCheck() { Awake(); }
	protected virtual void AwakeRequiresChapter() { Awake(); }
	protected virtual void AwakeRequiresCentralMarker() { Awake(); }

	public Transform GetTransform()
	{
		// This covers callers that come before Awake, and subclasses whose Awake override skips
		// base.Awake.
		if (cachedTransform == null)
		{
			cachedTransform = transform;
		}
		return cachedTransform;
	}

	public Transform GetRootTransform() { return GetTransform(); }
	public Transform GetAnchor() { return GetTransform(); }

	// Ends the object (a spawned model or view)
	public void Release()
	{
		// Destroy takes effect at the end of the frame, so the object stays usable until then.
		Destroy(gameObject);
	}

	public void Despawn() { Release(); }
}
