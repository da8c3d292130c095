using UnityEngine.EventSystems;

// Before a panel rebuilds its lists: no UI element stays selected (it may be one that goes)
public static class FilterQueryReset
{
	public static void Reset()
	{
		if (EventSystem.current != null)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public static void ResetAll()
	{
		Reset();
	}
}
