using UnityEngine;
using UnityEngine.UI;

// A toggle of the UI (a mode, a tab, an option) with the graphics of its on and off states
public class ModeToggle : InteractableButton
{
	[SerializeField]
	private RectTransform onState;

	[SerializeField]
	private RectTransform offState;

	private ToggleGroup defaultGroup;
	private bool groupChanged;

	protected override void Awake()
	{
		base.Awake();
		Toggle toggle = GetToggle();
		if (toggle != null)
		{
			toggle.onValueChanged.AddListener(OnValueChanged);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshVisuals();
	}

	Toggle GetToggle()
	{
		return GetSelectable() as Toggle;
	}

	void OnValueChanged(bool isOn)
	{
		RefreshVisuals();
	}

	public bool IsOn()
	{
		Toggle toggle = GetToggle();
		return toggle != null && toggle.isOn;
	}

	// Sets the state and tells the toggle's listeners
	public void SetIsOn(bool isOn)
	{
		Toggle toggle = GetToggle();
		if (toggle != null)
		{
			toggle.isOn = isOn;
		}
		RefreshVisuals();
	}

	public void SetOn(bool isOn)
	{
		SetIsOnWithoutNotify(isOn);
	}

	// Shows the state without telling the listeners
	public void SetIsOnWithoutNotify(bool isOn)
	{
		Toggle toggle = GetToggle();
		if (toggle != null)
		{
			toggle.SetIsOnWithoutNotify(isOn);
		}
		RefreshVisuals();
	}

	public void SetToggled(bool isOn)
	{
		SetIsOnWithoutNotify(isOn);
	}

	public void SetSelected(bool isOn)
	{
		SetIsOnWithoutNotify(isOn);
	}

	public void SetState(bool isOn)
	{
		SetIsOnWithoutNotify(isOn);
	}

	// Takes the toggle out of its group (null) or into another one, until RestoreToggleGroup
	public void SetToggleGroup(ToggleGroup group)
	{
		Toggle toggle = GetToggle();
		if (toggle == null)
		{
			return;
		}
		if (!groupChanged)
		{
			defaultGroup = toggle.group;
			groupChanged = true;
		}
		toggle.group = group;
	}

	public void RestoreToggleGroup()
	{
		Toggle toggle = GetToggle();
		if (toggle != null && groupChanged)
		{
			toggle.group = defaultGroup;
			groupChanged = false;
		}
	}

	public void UpdateState()
	{
		RefreshVisuals();
	}

	public void Refresh()
	{
		RefreshVisuals();
	}

	public void RefreshVisuals()
	{
		bool isOn = IsOn();
		UiVisibility.SetVisible(onState, isOn, false, VisibilityMode.GameObject);
		UiVisibility.SetVisible(offState, !isOn, false, VisibilityMode.GameObject);
	}
}
