/*
 * The view of one value in an ItemCollection, holding that list, the value and its index. The list
 * calls SetElement to bind it. Selection is cleared, the value and index are stored, and a fixed
 * series of bind hooks runs; each by default just stores them again, so a subclass overrides the
 * ones it needs to show the value. A click, from a Button or else from the selection toggle, first
 * tells the list, which may change the selected index, then runs the click hooks in a fixed order.
 * Selection lives in advancedToggle's Toggle when there is one, otherwise in a private flag.
 */
using UnityEngine;
using UnityEngine.UI;

// Base of the list elements: the view of one value of a list (ItemCollection), made by the list from its element prefab.
public class ListItemBase<T> : ActivatableBehaviour
{
	/// <summary>
	/// When it carries a Toggle, that toggle holds the element's selection, and its value changes
	/// count as clicks if there is no Button.
	/// </summary>
	[SerializeField]
	protected ModeToggle advancedToggle;

	ItemCollection<T> list;
	T data;
	/// <summary>
	/// Stays -1 until the first SetElement; UpdateData with -1 changes only the local value because
	/// ReplaceValue ignores it.
	/// </summary>
	int index = -1;

	/// <summary>
	/// Used only when there is no selection toggle; the getter ignores it otherwise.
	/// </summary>
	bool selected;

	public bool IsSelected
	{
		// With a toggle, isOn decides, so a user toggling it changes IsSelected without touching
		// the flag.
		get { return GetSelectionToggle() != null ? GetSelectionToggle().isOn : selected; }
		// Keeps the flag and the toggle in step when selection is set from code.
		private set { selected = value; if (advancedToggle != null) advancedToggle.SetIsOnWithoutNotify(value); }
	}

	internal Toggle GetSelectionToggle()
	{
		// Looked up with GetComponent on each call, not cached.
		return advancedToggle != null ? advancedToggle.GetComponent<Toggle>() : null;
	}

	protected override void Awake()
	{
		base.Awake();
		// A Button wins: when present, toggle changes are not listened to, and
		// ItemCollection.OnElementClicked then also selects by index.
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.onClick.AddListener(Click);
		}
		else if (GetSelectionToggle() != null)
		{
			// The isOn argument is dropped, so turning the toggle off runs Click just like turning
			// it on.
			GetSelectionToggle().onValueChanged.AddListener(isOn => Click());
		}
	}

	internal void SetElement(ItemCollection<T> list, T data, int index)
	{
		this.list = list;
		// A reused view would otherwise keep the previous value's selection; ItemCollection.Rebind
		// sets it again after binding.
		IsSelected = false;
		// Stored before the hooks run, so GetData and GetIndex already give the new value inside
		// them.
		Store(data, index);
		SetElementData(data, index);
		// The hooks run in this order. An override that calls Store with other values changes what
		// GetData returns for the later hooks and afterwards.
		Bind(data, index);
		BindItem(data, index);
		BindEntry(data, index);
		BindNode(data, index);
		BindLabel(data, index);
		BindQualityOption(data, index);
		BindMission(data, index);
		PopulateGuildRow(data, index);
		RefreshCondition(data, index);
		BindLockedAction(data, index);
		BindActiveEntry(data, index);
		BindSelectorItemOctonary(data, index);
		BindItemWithPrimaryConfig(data, index);
		ShowCategory(data, index);
		SetFolderData(data, index);
	}

	protected void Store(T data, int index)
	{
		// Only sets the fields: no display change and no update of the list's values, which
		// UpdateData does.
		this.data = data;
		this.index = index;
	}

	internal void SetSelected(bool selected)
	{
		IsSelected = selected;
		// The hook gets the new state after IsSelected is set, so it can read IsSelected as well.
		UpdateActionButtons(selected);
	}

	void Click()
	{
		if (list != null)
		{
			// The list is told first, so the click hooks below see the selection it has set; with
			// a toggle and no Button the list leaves its index alone.
			list.OnElementClicked(this);
		}
		// These hooks run in this fixed order on every click, whether or not the element has a
		// list.
		OnClick();
		OnPrimaryAction();
		RefreshState();
		OnSelected();
		NotifyDefaultSelection();
		ClearFilter();
		ShowFilterPanelOnInit();
		OnRemoveAIButtonClick();
		OnHoverAction();
		RemoveOnClick();
		ApplyQualityOnClose();
	}

	/// <summary>
	/// Returns default(T) until the first SetElement.
	/// </summary>
	public T GetData()
	{
		return data;
	}

	public T GetItem() { return data; }

	public int GetIndex()
	{
		// Returns -1 before binding; otherwise the element's position in its list, matching values
		// and views in ItemCollection.
		return index;
	}

	// Gives the element a new value (the list keeps it too)
	public void UpdateData(T data)
	{
		// Changes the value without running any bind hook; the view shows the new value only once
		// something binds it again.
		this.data = data;
		// Without a list (never bound) only the view's own copy changes.
		if (list != null)
		{
			list.ReplaceValue(index, data);
		}
	}

	// Bind hooks
	public virtual void SetElementData(T data, int index) { Store(data, index); }
	/// <summary>
	/// Like SetElementData, each default only calls Store; SetElement runs these sixteen hooks in
	/// the order they are listed.
	/// </summary>
	public virtual void Bind(T data, int index) { Store(data, index); }
	public virtual void BindItem(T data, int index) { Store(data, index); }
	public virtual void BindEntry(T data, int index) { Store(data, index); }
	public virtual void BindNode(T data, int index) { Store(data, index); }
	public virtual void BindLabel(T data, int index) { Store(data, index); }
	public virtual void BindQualityOption(T data, int index) { Store(data, index); }
	public virtual void BindMission(T data, int index) { Store(data, index); }
	public virtual void PopulateGuildRow(T data, int index) { Store(data, index); }
	public virtual void RefreshCondition(T data, int index) { Store(data, index); }
	public virtual void BindLockedAction(T data, int index) { Store(data, index); }
	public virtual void BindActiveEntry(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemOctonary(T data, int index) { Store(data, index); }
	public virtual void BindItemWithPrimaryConfig(T data, int index) { Store(data, index); }
	public virtual void ShowCategory(T data, int index) { Store(data, index); }
	public virtual void SetFolderData(T data, int index) { Store(data, index); }

	// Click and selection hooks
	protected virtual void OnClick() { }
	/// <summary>
	/// Click runs the hooks from OnClick to ApplyQualityOnClose in the order listed here.
	/// </summary>
	protected virtual void OnPrimaryAction() { }
	protected virtual void RefreshState() { }
	protected virtual void OnSelected() { }
	protected virtual void NotifyDefaultSelection() { }
	protected virtual void ClearFilter() { }
	protected virtual void ShowFilterPanelOnInit() { }
	protected virtual void OnRemoveAIButtonClick() { }
	protected virtual void OnHoverAction() { }
	protected virtual void RemoveOnClick() { }
	protected virtual void ApplyQualityOnClose() { }
	/// <summary>
	/// Receives the state only from SetSelected, not from clicks; a toggle-only click that changes
	/// isOn does not reach it.
	/// </summary>
	protected virtual void UpdateActionButtons(bool isSelected) { }

	// Hooks of the element families (variants of the above), and their texts: none by default
	protected virtual void ApplyDefaultState() { }
	protected virtual void ApplyLockedState() { }
	protected virtual void ApplyPendingState() { }
	/// <summary>
	/// None of these is called by SetElement or Click; the data hooks default to Store like the
	/// bind hooks, the others do nothing.
	/// </summary>
	public virtual void ApplyTargetFiltersAvailable(T data, int index) { Store(data, index); }
	public virtual void ApplyTargetFiltersHighlighted(T data, int index) { Store(data, index); }
	public virtual void ApplyTargetFiltersLocked(T data, int index) { Store(data, index); }
	public virtual void ApplyTargetFiltersPlain(T data, int index) { Store(data, index); }
	public virtual void BindActiveFallbackEntry(T data, int index) { Store(data, index); }
	public virtual void BindAvailableAction(T data, int index) { Store(data, index); }
	public virtual void BindAvailableCurrentAction(T data, int index) { Store(data, index); }
	public virtual void BindCampaignItem(T data, int index) { Store(data, index); }
	public virtual void BindCommonAction(T data, int index) { Store(data, index); }
	public virtual void BindCondition(T data, int index) { Store(data, index); }
	public virtual void BindCurrentAction(T data, int index) { Store(data, index); }
	public virtual void BindFallbackEntry(T data, int index) { Store(data, index); }
	public virtual void BindInactiveEntry(T data, int index) { Store(data, index); }
	public virtual void BindItemWithDefaultConfig(T data, int index) { Store(data, index); }
	public virtual void BindItemWithRootConfig(T data, int index) { Store(data, index); }
	public virtual void BindItemWithSecondaryConfig(T data, int index) { Store(data, index); }
	public virtual void BindItemWithTertiaryConfig(T data, int index) { Store(data, index); }
	public virtual void BindLockedCondition(T data, int index) { Store(data, index); }
	public virtual void BindLockedCurrentAction(T data, int index) { Store(data, index); }
	public virtual void BindLockedItem(T data, int index) { Store(data, index); }
	public virtual void BindLockedPreviewAction(T data, int index) { Store(data, index); }
	public virtual void BindMultiplayerItem(T data, int index) { Store(data, index); }
	public virtual void BindOwnedCondition(T data, int index) { Store(data, index); }
	public virtual void BindPreviewAction(T data, int index) { Store(data, index); }
	public virtual void BindSandboxItem(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemDenary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemNonary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemPrimary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemQuaternary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemQuinary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemSecondary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemSenary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemSeptenary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemTertiary(T data, int index) { Store(data, index); }
	public virtual void BindSelectorItemUndenary(T data, int index) { Store(data, index); }
	public virtual void BindSessionEntry(T data, int index) { Store(data, index); }
	public virtual void BindSkinCondition(T data, int index) { Store(data, index); }
	public virtual void ClearTargetFilters(T data, int index) { Store(data, index); }
	/// <summary>
	/// The panel, notify, action, refresh and reset hooks are empty, so a call from a subclass does
	/// nothing until they are overridden.
	/// </summary>
	protected virtual void HideFilterPanel() { }
	protected virtual void HideFilterPanelOnDisable() { }
	protected virtual void HideFilterPanelOnExit() { }
	protected virtual void HideFilterPanelOnPause() { }
	protected virtual void HideFilterPanelOnQuit() { }
	protected virtual void NotifyPrimarySelection() { }
	protected virtual void NotifyQuaternarySelection() { }
	protected virtual void NotifyQuinarySelection() { }
	protected virtual void NotifySecondarySelection() { }
	protected virtual void NotifySenarySelection() { }
	protected virtual void NotifySeptenarySelection() { }
	protected virtual void NotifyTertiarySelection() { }
	protected virtual void OnAttachedRefresh() { }
	protected virtual void OnClearAction() { }
	protected virtual void OnDeleteAction() { }
	protected virtual void OnDeselectedRefresh() { }
	protected virtual void OnDetachedRefresh() { }
	protected virtual void OnDismissed() { }
	protected virtual void OnFocused() { }
	protected virtual void OnHoverRefresh() { }
	protected virtual void OnInfoAction() { }
	protected virtual void OnPressedDetail() { }
	protected virtual void OnRemoveAction() { }
	protected virtual void OnSecondaryAction() { }
	protected virtual void OnSelectedRefresh() { }
	protected virtual void OnTertiaryAction() { }
	public virtual void RefreshTargetFiltersSelected(T data, int index) { Store(data, index); }
	protected virtual void ResetToEnabledAltSave() { }
	protected virtual void ResetToEnabledAndSave() { }
	protected virtual void ResetToEnabledKeepInvert() { }
	protected virtual void ResetToEnabledSecondary() { }
	protected virtual void ShowFilterPanel() { }
	protected virtual void ShowFilterPanelOnEnable() { }
	protected virtual void ShowFilterPanelOnFocus() { }
	protected virtual void ShowFilterPanelOnResume() { }
	protected virtual void ShowFilterPanelOnStart() { }
	/// <summary>
	/// The text hooks all return null; a caller gets null from each until a subclass supplies text.
	/// </summary>
	public virtual string GetActionDescription() { return null; }
	public virtual string GetAdditionalDescription() { return null; }
	public virtual string GetAiNodeActionTitle() { return null; }
	public virtual string GetBgmText() { return null; }
	public virtual string GetBotPreTurnStepText() { return null; }
	public virtual string GetCampaignText() { return null; }
	public virtual string GetCaption() { return null; }
	public virtual string GetCategoryLabel() { return null; }
	public virtual string GetClassStatsLabel() { return null; }
	public virtual string GetDeleteDisclaimer() { return null; }
	public virtual string GetDescription() { return null; }
	public virtual string GetDisclaimerText() { return null; }
	public virtual string GetDisplayName() { return null; }
	public virtual string GetDlsText() { return null; }
	public virtual string GetEditorLabel() { return null; }
	public virtual string GetEnglishText() { return null; }
	public virtual string GetFeatureLabel() { return null; }
	public virtual string GetFooter() { return null; }
	public virtual string GetFormattedName() { return null; }
	public virtual string GetGameVersionDescription() { return null; }
	public virtual string GetHeader() { return null; }
	public virtual string GetIpnText() { return null; }
	public virtual string GetMatchLabel() { return null; }
	public virtual string GetMatchListTitle() { return null; }
	public virtual string GetMaxBotAICountError() { return null; }
	public virtual string GetMaxTeamAiSizeErrorText() { return null; }
	public virtual string GetMemoryRequirementText() { return null; }
	public virtual string GetMigrationNote() { return null; }
	public virtual string GetMissingSlotMessage() { return null; }
	public virtual string GetMissingTitleMessage() { return null; }
	public virtual string GetPlayerConfigText() { return null; }
	public virtual string GetPrefixedName() { return null; }
	public virtual string GetRemoveLabel() { return null; }
	public virtual string GetResetAiWarningText() { return null; }
	public virtual string GetResolutionEngineVersionText() { return null; }
	public virtual string GetSandboxModeText() { return null; }
	public virtual string GetSfxName() { return null; }
	public virtual string GetShortCodeText() { return null; }
	public virtual string GetShortTitle() { return null; }
	public virtual string GetSlotNumberText() { return null; }
	public virtual string GetSourceLabelText() { return null; }
	public virtual string GetSourceText() { return null; }
	public virtual string GetSteamIdText() { return null; }
	public virtual string GetSubtitle() { return null; }
	public virtual string GetTargetFilterDescription() { return null; }
	public virtual string GetTargetFilterName() { return null; }
	public virtual string GetTargetTypeDescription() { return null; }
	public virtual string GetTargetTypeText() { return null; }
	public virtual string GetTdwcText() { return null; }
	public virtual string GetTimeLeftText() { return null; }
	public virtual string GetTitle() { return null; }
	public virtual string GetTooltip() { return null; }
	public virtual string GetTotalLaunchCountText() { return null; }
	public virtual string GetTournamentId() { return null; }
	public virtual string GetUnlockText() { return null; }
	public virtual string GetUpText() { return null; }
	public virtual string GetWatchCountText() { return null; }
}
