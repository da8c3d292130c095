using UnityEngine;

// Layer changes over a whole hierarchy, and the release of a finished object.
public static class LayerSetter
{

	public static void SetLayer(GameObject gameObject, string layerName)
	{
		// NameToLayer returns -1 for an unknown name, and the overload below ignores that value.
		SetLayer(gameObject, LayerMask.NameToLayer(layerName));
	}

	public static void SetLayer(GameObject gameObject, int layer)
	{
		if (gameObject == null || layer < 0)
		{
			return;
		}
		gameObject.layer = layer;
		// This recurses into every child, inactive ones included.
		foreach (Transform child in gameObject.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}

	// Destroys an object whose work is done (e.g. the boot loader once the game scene is loaded)
	public static void DestroyObject(GameObject gameObject)
	{
		if (gameObject != null)
		{
			// Object.Destroy takes effect at the end of the frame, not at once.
			Object.Destroy(gameObject);
		}
	}

	public static void Apply(GameObject gameObject) { DestroyObject(gameObject); }
}
