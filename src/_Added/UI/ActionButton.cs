using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A button of the UI: shown or hidden, interactable or not, and optionally opening a web page
public class ActionButton : InteractableButton
{
	private string url;
	private Action onUrlOpened;

	protected override void Awake()
	{
		base.Awake();
		Button button = GetSelectable() as Button;
		if (button != null)
		{
			button.onClick.AddListener(OpenUrl);
		}
	}

	public void SetInteractability(bool interactable)
	{
		SetInteractable(interactable);
	}

	public void SetActivated(bool activated)
	{
		SetVisible(activated);
	}

	public void SetVisibility(bool visible)
	{
		SetVisible(visible);
	}

	// Back to the normal state (not selected, no transition playing), e.g. when a list item is bound again
	public void ResetState()
	{
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem != null && eventSystem.currentSelectedGameObject == gameObject)
		{
			eventSystem.SetSelectedGameObject(null);
		}
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.Rebind();
		}
	}

	// The button opens this page when clicked (none when the url is empty)
	public void SetUrl(string url, Action onOpened)
	{
		this.url = url;
		onUrlOpened = onOpened;
	}

	void OpenUrl()
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		Application.OpenURL(url);
		if (onUrlOpened != null)
		{
			onUrlOpened();
		}
	}
}
