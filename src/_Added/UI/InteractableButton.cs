using UnityEngine;
using UnityEngine.UI;

// A view around a UI selectable (button, toggle) that can be made interactable or not
public class InteractableButton : ActivatableBehaviour
{
	[SerializeField]
	private Selectable selectable;

	protected Selectable GetSelectable()
	{
		if (selectable == null)
		{
			// A serialized reference wins; otherwise this object's Selectable is looked up while
			// it is unset.
			selectable = GetComponent<Selectable>();
		}
		return selectable;
	}

	public virtual void SetInteractable(bool interactable)
	{
		Selectable target = GetSelectable();
		// Without a Selectable the call does nothing.
		if (target != null)
		{
			target.interactable = interactable;
		}
	}

}
