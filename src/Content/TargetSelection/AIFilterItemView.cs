/*
 * Shows one target filter as a list row with a label, an optional icon, an advanced toggle and an
 * invert toggle, and turns toggle changes back into the row's data. Each Bind variant fills the
 * row from the filter's config and sets which toggles can be used. The On… handlers write a new
 * TargetFilter through SetEntryEnabled or SetFilterEnabled and then call
 * FilterPanel.Instance.ApplyFilterChanges. The Apply… methods set the toggles from a given filter
 * without calling the panel. The updating flag, which only the Bind methods set, makes the
 * handlers return early while a row is being filled.
 */
using UnityEngine;
using UnityEngine.UI;
using static TargetSelection;
public class AIFilterItemView : ListItemBase<TargetFilter> {

	[SerializeField] private TextLabel label;
	[SerializeField] private Image icon;
	[SerializeField] private ModeToggle invertToggle;

	/// <summary>
	/// True only inside a Bind method, so toggle callbacks raised while the row is filled do not
	/// rewrite the data or reapply the panel's filters.
	/// </summary>
	bool updating = false;

	/// <summary>
	/// The toggle's bool becomes the stored Inverted value, and the invert toggle is set to match
	/// because updateInvertToggle defaults to true.
	/// </summary>
	public void OnAdvancedToggled(bool value)
	{
		if (updating) return;
		SetEntryEnabled(value);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// The advanced toggle is switched on first, so the true branch in SetEntryEnabled finds it
	/// already on; the invert toggle is left as it is.
	/// </summary>
	public void ApplyEntryEnabled(TargetFilter filter)
	{
		advancedToggle.SetIsOn(true);
		SetEntryEnabled(filter.Inverted, false);
	}

	/// <summary>
	/// Writes Inverted = false and turns the invert toggle off; the advanced toggle is not changed,
	/// because only a true value switches it on.
	/// </summary>
	protected override void ClearFilter()
	{
		base.ClearFilter();
		SetFilterEnabled(false);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// Fills the row through the base primary bind, then reads the filter kind from the data that
	/// bind stored.
	/// </summary>
	public override void BindItemWithRootConfig(TargetFilter item, int index)
	{
		updating = true;
		base.BindItemWithPrimaryConfig(item, index);
		label.SetEnumText(GetData().FilterKind, true);
		FilterConfig filterConfig = SharedConfigManager.Instance.GameConfig.GetTargetFilterConfig(GetData().FilterKind);
		Sprite sprite = filterConfig.Sprite;
		// A null sprite hides the Image instead of showing it with no sprite.
		icon.enabled = sprite != null;
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		FilterCategoryConfig filterCategoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryForFilter(GetData().FilterKind);
		// A category that allows several filters detaches the toggle from its group by passing
		// null; otherwise the group is restored.
		if (filterCategoryConfig.AllowMultipleFilters)
		{
			advancedToggle.SetToggleGroup(null);
		}
		else
		{
			advancedToggle.RestoreToggleGroup();
		}
		// Both toggles stay non-interactable until the filter's LockFeature is unlocked.
		bool active = FeatureUnlockManager.Instance.IsFeatureUnlocked(filterConfig.LockFeature);
		advancedToggle.SetInteractable(active);
		invertToggle.SetInteractable(active);
		// Cleared only after every toggle has been set, so later user clicks reach the handlers.
		updating = false;
	}

	public void ApplyEntryWithInvert(TargetFilter filter)
	{
		advancedToggle.SetIsOn(true);
		SetFilterEnabled(filter.Inverted);
	}

	/// <summary>
	/// Stores Inverted = true and switches the advanced toggle on if it is off, but passes false so
	/// the invert toggle keeps its current state.
	/// </summary>
	protected override void ResetToEnabledKeepInvert()
	{
		base.ClearFilter();
		SetEntryEnabled(true, false);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	public void OnAdvancedValueChanged(bool value)
	{
		if (updating) return;
		SetFilterEnabled(value);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// Same as OnAdvancedValueChanged except the invert toggle is left alone.
	/// </summary>
	public void OnAdvancedToggleOnly(bool value)
	{
		if (updating) return;
		SetFilterEnabled(value, false);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// Same steps as the primary bind, but reads config through the GetInstance and GetSingleton
	/// accessors and checks CanUseFeature.
	/// </summary>
	public override void BindItemWithSecondaryConfig(TargetFilter item, int index)
	{
		updating = true;
		base.BindItemWithPrimaryConfig(item, index);
		label.SetEnumText(GetData().FilterKind, true);
		FilterConfig filterConfig = SharedConfigManager.GetInstance().GetGameConfig().GetTargetFilterConfig(GetData().FilterKind);
		Sprite sprite = filterConfig.Sprite;
		icon.enabled = sprite != null;
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		FilterCategoryConfig filterCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetFilterCategoryForFilter(GetData().FilterKind);
		if (filterCategoryConfig.AllowMultipleFilters)
		{
			advancedToggle.SetToggleGroup(null);
		}
		else
		{
			advancedToggle.RestoreToggleGroup();
		}
		bool active = FeatureUnlockManager.Instance.CanUseFeature(filterConfig.LockFeature);
		advancedToggle.SetInteractable(active);
		invertToggle.SetInteractable(active);
		updating = false;
	}

	public override string GetRemoveLabel()
	{
		return LanguageManager.Instance.GetLocalizedEnum("REM", GetData().FilterKind);
	}

	/// <summary>
	/// Switches the advanced toggle off before storing the value; a true Inverted then switches it
	/// back on inside SetEntryEnabled.
	/// </summary>
	public void ApplyEntryDisabled(TargetFilter filter)
	{
		advancedToggle.SetIsOn(false);
		SetEntryEnabled(filter.Inverted);
	}

	public override string GetTournamentId()
	{
		return LanguageManager.Instance.GetLocalizedEnum("TournamentID", GetData().FilterKind);
	}

	/// <summary>
	/// Replaces the data rather than changing it in place. For example, value true with the
	/// advanced toggle off stores Inverted = true, turns the advanced toggle on and, by default,
	/// the invert toggle on. Value false never turns the advanced toggle off.
	/// </summary>
	public void SetEntryEnabled(bool value, bool updateInvertToggle = true)
	{
		UpdateData(new TargetFilter
		{
			FilterKind = GetData().FilterKind,
			Inverted = value
		});
		if (value && !advancedToggle.IsOn())
		{
			advancedToggle.SetIsOn(true);
		}
		if (updateInvertToggle)
		{
			invertToggle.SetIsOn(value);
		}
	}

	public void ApplyEntryEnabledWithInvert(TargetFilter filter)
	{
		advancedToggle.SetIsOn(true);
		SetFilterEnabled(filter.Inverted, true);
	}

	/// <summary>
	/// Passes false so the invert toggle is not set again from inside its own change callback.
	/// </summary>
	public void OnInvertToggleValueChanged(bool value)
	{
		if (updating) return;
		SetFilterEnabled(value, false);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	public void OnAdvancedToggleNoInvert(bool value)
	{
		if (updating) return;
		SetEntryEnabled(value, false);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	public void ApplyEntryDisabledWithInvert(TargetFilter filter)
	{
		advancedToggle.SetIsOn(false);
		SetFilterEnabled(filter.Inverted, true);
	}

	/// <summary>
	/// Unlike the other binds, this passes false as SetEnumText's second argument and checks
	/// IsFeatureOwnedByPlayer for interactability.
	/// </summary>
	public override void BindItemWithDefaultConfig(TargetFilter item, int index)
	{
		updating = true;
		base.BindItemWithPrimaryConfig(item, index);
		label.SetEnumText(GetData().FilterKind, false);
		FilterConfig filterConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetTargetFilterConfig(GetData().FilterKind);
		Sprite sprite = filterConfig.Sprite;
		icon.enabled = sprite != null;
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		FilterCategoryConfig filterCategoryConfig = SharedConfigManager.GetInstance().GameConfig.GetFilterCategoryForFilter(GetData().FilterKind);
		if (filterCategoryConfig.AllowMultipleFilters)
		{
			advancedToggle.SetToggleGroup(null);
		}
		else
		{
			advancedToggle.RestoreToggleGroup();
		}
		bool active = FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(filterConfig.LockFeature);
		advancedToggle.SetInteractable(active);
		invertToggle.SetInteractable(active);
		updating = false;
	}

	public override void BindItemWithPrimaryConfig(TargetFilter item, int index)
	{
		updating = true;
		base.BindItemWithPrimaryConfig(item, index);
		label.SetEnumText(GetData().FilterKind, true);
		FilterConfig filterConfig = SharedConfigManager.Instance.GameConfig.GetTargetFilterConfig(GetData().FilterKind);
		Sprite sprite = filterConfig.Sprite;
		icon.enabled = sprite != null;
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		FilterCategoryConfig filterCategoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryForFilter(GetData().FilterKind);
		if (filterCategoryConfig.AllowMultipleFilters)
		{
			advancedToggle.SetToggleGroup(null);
		}
		else
		{
			advancedToggle.RestoreToggleGroup();
		}
		bool active = FeatureUnlockManager.Instance.IsFeatureUnlocked(filterConfig.LockFeature);
		advancedToggle.SetInteractable(active);
		invertToggle.SetInteractable(active);
		updating = false;
	}

	public override string GetMaxBotAICountError()
	{
		// sFX starts as null and is returned as the lookup leaves it, so a failed lookup can give
		// null.
		string sFX = null;
		LanguageManager.Instance.TryGetLocalizedEnum("MaxBotAICountError", GetData().FilterKind, ref sFX, new object[1]);
		return sFX;
	}

	public override string GetTargetFilterName()
	{
		return LanguageManager.Instance.GetLocalizedEnum("AI/AINodeTargetFilter", GetData().FilterKind);
	}

	public void ApplyEntryEnabledNoInvert(TargetFilter filter)
	{
		advancedToggle.SetIsOn(true);
		SetFilterEnabled(filter.Inverted, false);
	}

	public override string GetSfxName()
	{
		string sFX = null;
		LanguageManager.Instance.TryGetLocalizedEnum("SFX", GetData().FilterKind, ref sFX, new object[1]);
		return sFX;
	}

	public override string GetTargetFilterDescription()
	{
		string sFX = null;
		// Same pattern as the other Try lookups, but with no argument array.
		LanguageManager.Instance.TryGetLocalizedEnum("AI/AINodeTargetFilter_Description", GetData().FilterKind, ref sFX);
		return sFX;
	}

	public void ApplyEntryEnabledOnly(TargetFilter filter)
	{
		advancedToggle.SetIsOn(true);
		SetEntryEnabled(filter.Inverted, false);
	}

	/// <summary>
	/// Resets with the base ClearFilter, then stores Inverted = true and also turns the invert
	/// toggle on.
	/// </summary>
	protected override void ResetToEnabledAndSave()
	{
		base.ClearFilter();
		SetEntryEnabled(true);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// Follows the same steps as SetEntryEnabled: a new TargetFilter keeps the kind, and a true
	/// value also switches the advanced toggle on.
	/// </summary>
	public void SetFilterEnabled(bool value, bool updateInvertToggle = true)
	{
		UpdateData(new TargetFilter
		{
			FilterKind = GetData().FilterKind,
			Inverted = value
		});
		if (value && !advancedToggle.IsOn())
		{
			advancedToggle.SetIsOn(true);
		}
		if (updateInvertToggle)
		{
			invertToggle.SetIsOn(value);
		}
	}

	/// <summary>
	/// Same steps as the primary bind, with config read through GetGameConfigAlt and GetGameConfig.
	/// </summary>
	public override void BindItemWithTertiaryConfig(TargetFilter item, int index)
	{
		updating = true;
		base.BindItemWithPrimaryConfig(item, index);
		label.SetEnumText(GetData().FilterKind, true);
		FilterConfig filterConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetTargetFilterConfig(GetData().FilterKind);
		Sprite sprite = filterConfig.Sprite;
		icon.enabled = sprite != null;
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		FilterCategoryConfig filterCategoryConfig = SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryForFilter(GetData().FilterKind);
		if (filterCategoryConfig.AllowMultipleFilters)
		{
			advancedToggle.SetToggleGroup(null);
		}
		else
		{
			advancedToggle.RestoreToggleGroup();
		}
		bool active = FeatureUnlockManager.Instance.IsFeatureUnlocked(filterConfig.LockFeature);
		advancedToggle.SetInteractable(active);
		invertToggle.SetInteractable(active);
		updating = false;
	}

	/// <summary>
	/// Same steps as ResetToEnabledAndSave: base clear, Inverted = true with both toggles on, then
	/// the panel reapplies.
	/// </summary>
	protected override void ResetToEnabledAltSave()
	{
		base.ClearFilter();
		SetEntryEnabled(true);
		FilterPanel.Instance.ApplyFilterChanges();
	}

	/// <summary>
	/// Same steps again; it differs from ResetToEnabledKeepInvert only in also setting the invert
	/// toggle.
	/// </summary>
	protected override void ResetToEnabledSecondary()
	{
		base.ClearFilter();
		SetEntryEnabled(true);
		FilterPanel.Instance.ApplyFilterChanges();
	}
}
