using UnityEngine;

// Extra animators of a model, run only on dynamic (in-match) models
public class AdvancedAnimator : MonoBehaviour
{
	[SerializeField]
	private Animator[] animators = new Animator[0];

	public void SetEnabled(bool value)
	{
		enabled = value;
		for (int i = 0; i < animators.Length; i++)
		{
			if (animators[i] != null)
			{
				animators[i].enabled = value;
			}
		}
	}
}
