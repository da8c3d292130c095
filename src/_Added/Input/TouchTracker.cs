/*
 * Counts the touches still on the screen in this frame; the getters return the instance built
 * last.
 */
using UnityEngine;

// Counts the touches (fingers and stylus) that are on the screen
public class TouchTracker : MonoBehaviour
{
	static TouchTracker instance;

	public TouchTracker()
	{
		instance = this;
	}

	public static TouchTracker GetInstance()
	{
		return instance;
	}

	public static TouchTracker Get()
	{
		return instance;
	}

	public int GetActiveTouchCount()
	{
		int count = 0;
		for (int i = 0; i < Input.touchCount; i++)
		{
			TouchPhase phase = Input.GetTouch(i).phase;
			// Touches lifted or cancelled this frame are still listed by Input but are not
			// counted.
			if (phase != TouchPhase.Ended && phase != TouchPhase.Canceled)
			{
				count++;
			}
		}
		return count;
	}

	public int GetTouchCount()
	{
		return GetActiveTouchCount();
	}

	public int TouchedOrStylusCount()
	{
		return GetActiveTouchCount();
	}
}
