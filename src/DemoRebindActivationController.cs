using UnityEngine;
using UnityEngine.UI;

public class KeyToggleRectController : MonoBehaviour
{
	[SerializeField] private RectTransform rectTfm;
	// Update is called once per frame
	void Update()
	{
		// GetKeyDown fires only on the frame of the press, so holding Space toggles once.
		if (Input.GetKeyDown(KeyCode.Space))
			UiVisibility.Toggle(rectTfm, false, VisibilityMode.Animated);
	}
}
