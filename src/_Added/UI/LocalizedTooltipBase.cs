/*
 * Shows a tooltip object while the pointer is over its trigger, or after a press has opened it.
 * Its text is the first non-empty result of a fixed chain of overridable hooks, falling back to
 * the localized text for category and key. Pointer enter shows the tooltip, and pointer exit hides
 * it unless a press opened it. Each pointer down toggles between opened and hidden. Disabling or
 * destroying the trigger hides the tooltip and resets the opened state. Awake runs three reference
 * hooks in a fixed order before anything else.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Base of the tooltip triggers: while the pointer is over the object, or once opened by a press, the tooltip view shows the trigger's text.
public class LocalizedTooltipBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	protected string category;
	[SerializeField]
	protected string key;
	[SerializeField]
	protected GameObject tooltip;
	[SerializeField]
	protected TextLabel tooltipLabel;

	/// <summary>
	/// True only after OpenTooltip actually left the tooltip object active. HideTooltip clears it,
	/// so after a close a pointer exit hides the tooltip again.
	/// </summary>
	bool opened;

	/// <summary>
	/// The order is ResetReferences, then InitializeViewer, then SyncChapterElementOnAwake. All
	/// three are empty here, so a subclass that fills them can rely on that order.
	/// </summary>
	public virtual void Awake()
	{
		ResetReferences();
		InitializeViewer();
		SyncChapterElementOnAwake();
	}

	public virtual void OnEnable() { }

	public virtual void Start() { }

	protected virtual void LateUpdate() { }

	/// <summary>
	/// Hiding here stops the tooltip object from staying active once its trigger is gone. It also
	/// clears opened, so the next enable starts closed.
	/// </summary>
	public virtual void OnDisable()
	{
		HideTooltip();
	}

	public virtual void OnDestroy()
	{
		HideTooltip();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		HandlePointerEnter(eventData);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		HandlePointerExit(eventData);
	}

	/// <summary>
	/// The toggle happens on down, not on up. Up goes to HandlePointerRelease, which is empty by
	/// default.
	/// </summary>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		TryActivateFromPointer(eventData);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		HandlePointerRelease(eventData);
	}

	public virtual void HandlePointerEnter(PointerEventData eventData)
	{
		ShowTooltip();
	}

	/// <summary>
	/// Example: a press opens the tooltip, and leaving the trigger afterwards keeps it shown. Only
	/// a second press, a disable or a destroy closes it.
	/// </summary>
	public virtual void HandlePointerExit(PointerEventData eventData)
	{
		if (!opened)
		{
			HideTooltip();
		}
	}

	// A press opens the tooltip, a second press closes it
	public virtual void TryActivateFromPointer(PointerEventData eventData)
	{
		if (opened)
		{
			HideTooltip();
		}
		else
		{
			OpenTooltip();
		}
	}

	public virtual void HandlePointerRelease(PointerEventData eventData) { }
	public virtual void HandlePointerDrag(PointerEventData eventData) { }
	public virtual void HandlePointerMove(PointerEventData eventData) { }

	protected void ShowTooltip()
	{
		string text = CollectText();
		// An empty result hides the tooltip instead of showing a blank one, and because
		// HideTooltip runs, opened is cleared too.
		if (string.IsNullOrEmpty(text))
		{
			HideTooltip();
			return;
		}
		if (tooltipLabel != null)
		{
			tooltipLabel.SetText(text);
		}
		if (tooltip != null)
		{
			tooltip.SetActive(true);
		}
	}

	// Shows the tooltip until it is closed
	protected void OpenTooltip()
	{
		ShowTooltip();
		// opened follows the object's own active flag after ShowTooltip. With no tooltip object,
		// or with no text so that ShowTooltip hid it, a press leaves opened false, and the next
		// press tries to open again.
		opened = tooltip != null && tooltip.activeSelf;
	}

	protected void HideTooltip()
	{
		opened = false;
		if (tooltip != null)
		{
			tooltip.SetActive(false);
		}
	}

	string CollectText()
	{
		// The array order is the priority, and each virtual method group dispatches to the
		// subclass override. If GetDisplayText returns null and GetHint returns "Tip", the tooltip
		// shows "Tip" unless a hook listed between them also returns text. The array is built
		// again on each call.
		Func<string>[] hooks = {
			GetDisplayText, GetAlternateText, GetPrimaryText, GetSecondaryText, GetHoverText, GetFocusText,
			GetWarningText, GetErrorText, GetSummaryText, GetDetailText, GetIconText, GetEmptyLabel,
			GetChapterEloTooltip, GetChapterMissionTooltip, GetChapterMarkerTooltip, GetChapterLevelTooltip,
			GetChapterDefeatTooltip, GetChapterColorTooltip, GetChapterBotStatsTooltip, GetChapterTournamentTooltip,
			GetChapterSkipTooltip, GetEmptyTooltipOne, GetEmptyTooltipTwo, GetEmptyTooltipThree, GetEmptyTooltipFour,
			GetTooltipTitle, GetSourceLabel, GetBotSelectedLabel, GetAIMigrationLabel, GetVictoryLabel,
			GetLevelEloTooltip, GetPrivateMatchesLabel, GetUnlockPurchaseLabel, GetCommentNodeLabel,
			GetUnrankedPreviewLabel, GetDescription, GetSubtitle, GetFooter, GetBadgeText, GetHint,
			GetStatusText, GetExtraInfo, GetIconName, GetColorKey
		};
		for (int i = 0; i < hooks.Length; i++)
		{
			string text = hooks[i]();
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
		}
		// Only when every hook gives null or empty does the key decide. An empty key yields null,
		// so ShowTooltip hides the tooltip; otherwise LanguageManager.Instance is asked for the
		// text of category and key.
		return string.IsNullOrEmpty(key) ? null : LanguageManager.Instance.GetLocalizedText(category, key);
	}

	// Hooks that find the element the tooltip describes
	public virtual void ResetReferences() { }
	public virtual void InitializeViewer() { }
	/// <summary>
	/// Of these hooks, this class calls only ResetReferences, InitializeViewer and
	/// SyncChapterElementOnAwake, all from Awake. Nothing in this class calls the others.
	/// </summary>
	public virtual void CacheViewerReference() { }
	public virtual void EnsureViewerAssigned() { }
	public virtual void ValidateViewerReference() { }
	protected virtual void RefreshNodeStateFixed() { }
	public virtual void SyncChapterElementOnAwake() { }
	public virtual void SyncChapterElementOnDestroy() { }
	public virtual void SyncChapterElementOnDisable() { }
	public virtual void SyncChapterElementOnEnable() { }
	public virtual void SyncChapterElementOnLoad() { }
	public virtual void SyncChapterElementOnReset() { }
	public virtual void SyncChapterElementOnStart() { }
	public virtual void SyncChapterElementOnValidate() { }

	// Text hooks: none by default
	public virtual string GetDisplayText() { return null; }
	/// <summary>
	/// Each of these is one candidate in CollectText, GetIconName and GetColorKey included.
	/// Overriding any of them with a non-empty string makes that string the tooltip text, unless an
	/// earlier hook in the chain also returns text.
	/// </summary>
	public virtual string GetAlternateText() { return null; }
	public virtual string GetPrimaryText() { return null; }
	public virtual string GetSecondaryText() { return null; }
	public virtual string GetHoverText() { return null; }
	public virtual string GetFocusText() { return null; }
	public virtual string GetWarningText() { return null; }
	public virtual string GetErrorText() { return null; }
	public virtual string GetSummaryText() { return null; }
	public virtual string GetDetailText() { return null; }
	public virtual string GetIconText() { return null; }
	public virtual string GetEmptyLabel() { return null; }
	public virtual string GetChapterEloTooltip() { return null; }
	public virtual string GetChapterMissionTooltip() { return null; }
	public virtual string GetChapterMarkerTooltip() { return null; }
	public virtual string GetChapterLevelTooltip() { return null; }
	public virtual string GetChapterDefeatTooltip() { return null; }
	public virtual string GetChapterColorTooltip() { return null; }
	public virtual string GetChapterBotStatsTooltip() { return null; }
	public virtual string GetChapterTournamentTooltip() { return null; }
	public virtual string GetChapterSkipTooltip() { return null; }
	public virtual string GetEmptyTooltipOne() { return null; }
	public virtual string GetEmptyTooltipTwo() { return null; }
	public virtual string GetEmptyTooltipThree() { return null; }
	public virtual string GetEmptyTooltipFour() { return null; }
	public virtual string GetTooltipTitle() { return null; }
	public virtual string GetSourceLabel() { return null; }
	public virtual string GetBotSelectedLabel() { return null; }
	public virtual string GetAIMigrationLabel() { return null; }
	public virtual string GetVictoryLabel() { return null; }
	public virtual string GetLevelEloTooltip() { return null; }
	public virtual string GetPrivateMatchesLabel() { return null; }
	public virtual string GetUnlockPurchaseLabel() { return null; }
	public virtual string GetCommentNodeLabel() { return null; }
	public virtual string GetUnrankedPreviewLabel() { return null; }
	public virtual string GetDescription() { return null; }
	public virtual string GetSubtitle() { return null; }
	public virtual string GetFooter() { return null; }
	public virtual string GetBadgeText() { return null; }
	public virtual string GetHint() { return null; }
	public virtual string GetStatusText() { return null; }
	public virtual string GetExtraInfo() { return null; }
	public virtual string GetIconName() { return null; }
	public virtual string GetColorKey() { return null; }
}
