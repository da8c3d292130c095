/*
 * Base for animated panels that hold one selected value of type T. The panel's open state lives in
 * the Animator bool "On". SetSelectedState is its writer, and Open, Close, Hide, Dismiss and the
 * two button handlers all route through it. The Initialize variants fall back to the Animator on
 * the same GameObject when the inspector field is empty. ShowBotClass stores the selection and
 * mirrors it on the label.
 */
using UnityEngine;

public class SelectablePanel<T> : PanelBase
{
	[SerializeField]
	protected TextLabel selectedButtonLabel = null;

	[SerializeField]
	private Animator panelAnimator = null;

	/// <summary>
	/// Holds default(T) until ShowBotClass is called; subclasses compare clicks against it.
	/// </summary>
	protected T selectedValue;

	public virtual void Open()
	{
		SetSelectedState(true);
	}

	/// <summary>
	/// Because &amp;&amp; short-circuits, a hidden panel reports closed without reading the
	/// animator.
	/// </summary>
	public bool IsOpen()
	{
		return IsShown() && panelAnimator.GetBool("On");
	}

	public virtual void Close()
	{
		SetSelectedState(false);
	}

	/// <summary>
	/// Each Initialize variant calls base.Initialize and then fills panelAnimator only if it is
	/// still unset.
	/// </summary>
	public override void InitializeOnAwake()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	public override void InitializeOnEnable()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Opening moves the panel to the last sibling so it draws above its siblings in the UI, while
	/// closing leaves the order as it is. When the animator is not ready, the flag is not written,
	/// so IsOpen keeps reporting the previous state.
	/// </summary>
	public virtual void SetSelectedState(bool selected)
	{
		if (selected)
		{
			GetRectTransform().SetAsLastSibling();
		}
		if (AnimatorUtil.IsReady(panelAnimator))
		{
			panelAnimator.SetBool("On", selected);
		}
	}

	public virtual void OnSelectButtonClick()
	{
		SetSelectedState(true);
	}

	public virtual void OnCancelButtonClick()
	{
		SetSelectedState(false);
	}

	public override void InitializeOnStart()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Shows the value's ToString() text on the label.
	/// </summary>
	protected virtual void ShowSelectedBotClassLabel(T value)
	{
		selectedButtonLabel.SetText(value.ToString());
	}

	public virtual void Hide()
	{
		SetSelectedState(false);
	}

	/// <summary>
	/// The value is stored even when no label is assigned, so the selection still changes without a
	/// visible label.
	/// </summary>
	public virtual void ShowBotClass(T value)
	{
		selectedValue = value;
		if (selectedButtonLabel != null)
		{
			ShowSelectedBotClassLabel(value);
		}
	}

	public virtual void Dismiss()
	{
		SetSelectedState(false);
	}

	public override void Initialize()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	public override void InitializeLate()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	public override void InitializeDeferred()
	{
		base.Initialize();
		if (panelAnimator == null)
		{
			panelAnimator = GetComponent<Animator>();
		}
	}

	public bool IsUnlockShown()
	{
		return IsShown() && panelAnimator.GetBool("Unlock");
	}

	/// <summary>
	/// Returns true for any hidden panel, and reads the "C" flag only when the panel is shown.
	/// </summary>
	public bool IsHiddenOrCollapsed()
	{
		return !IsShown() || panelAnimator.GetBool("C");
	}

	public bool IsHiddenOrVersionFlagSet()
	{
		return !IsShown() || panelAnimator.GetBool("resolutionEngineVersion");
	}

	/// <summary>
	/// Follows the same pattern as SetSelectedState, with the same raise-on-show step, but drives a
	/// separate animator flag.
	/// </summary>
	public virtual void SetMatchTooltipVisible(bool visible)
	{
		if (visible)
		{
			GetRectTransform().SetAsLastSibling();
		}
		if (AnimatorUtil.IsReady(panelAnimator))
		{
			panelAnimator.SetBool("MatchTooltipDescription_MapGenerationSeed", visible);
		}
	}

	/// <summary>
	/// Treats the panel as selected exactly when it is open.
	/// </summary>
	public bool IsSelected()
	{
		return IsOpen();
	}
}
