using UnityEngine.UI;

// Scroll view of the AI editor's AI list
public class AIListScrollRect : ScrollRect
{
	// Back to the top of the list, without the inertia of a previous scroll
	public void CGJDCJGDHKK()
	{
		StopMovement();
		verticalNormalizedPosition = 1f;
	}
}
