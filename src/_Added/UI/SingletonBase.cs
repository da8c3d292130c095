using UnityEngine;

// Base of the services that live for the whole game: their object is kept across scene loads
public class SingletonBase : MonoBehaviour
{
	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
