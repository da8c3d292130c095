using UnityEngine;

// Config asset holding the shared game config the game starts with (before the server sends a newer one).
public class DefaultSharedConfig : ScriptableObject
{
	public SharedConfigManager.SharedGameConfig Config;
}
