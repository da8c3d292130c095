/*
 * Every frame, recomputes both labels' animated visibility from current input, so each label shows
 * only while its condition holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelVisibilityController : MonoBehaviour
{
    [SerializeField] private RectTransform label1;
    [SerializeField] private RectTransform label2;

    void Update()
    {
        UiVisibility.SetVisible(label1, Input.GetKey(KeyCode.Escape), false, VisibilityMode.Animated);
        // Shown only while the right mouse button is held and there are zero active touches.
        UiVisibility.SetVisible(label2, Input.touchCount < 1 && Input.GetMouseButton(1), false, VisibilityMode.Animated);
    }
}
