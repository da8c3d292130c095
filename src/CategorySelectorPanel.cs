/*
 * A view that displays one selector category and owns the list of selector kinds beneath it.
 * Showing a category calls the base bind, then looks up that category's config through
 * SharedConfigManager and sets the icon from its Sprite. The grid column count comes from the same
 * config's FilterListColumnCount, falling back to the base class's count when the configured value
 * is not usable. A single SelectorListView is found lazily among the children when not assigned,
 * and every list accessor returns that same instance.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
/// <summary>
/// Shows a selector category with its icon and the list of its selectors.
/// </summary>
public class CategorySelectorPanel : CategorizedItemView<TargetSelection.SelectorCategory,TargetSelection.SelectorKind>
{
    /// <summary>
    /// Set in the inspector or, if left empty, found by the Ensure methods; all five list accessors
    /// return this one field, so it stays null until an Ensure method has run on an unassigned
    /// panel.
    /// </summary>
    [SerializeField] private SelectorListView selectorList;
    
    public override void EnsureSelectorList()
    {
        base.EnsureSelectorList();
        // Passing true includes inactive child objects in the search; the search runs only when
        // the reference is unset, so an inspector assignment always takes precedence.
        if (selectorList == null) {
            selectorList = GetComponentInChildren<SelectorListView>(true);
        }
    }
    public override void ShowCategory(TargetSelection.SelectorCategory category, int index)
    {
        base.ShowCategory(category, index);
        // GetData is read only after the base bind has run, and the config's Sprite replaces the
        // icon every time a category is shown.
        var config = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }
    
    
    /// <summary>
    /// Performs the same base call and lazy child lookup as EnsureSelectorList.
    /// </summary>
    public override void EnsureSelectorListInactive() {
        base.EnsureSelectorList();
        if (selectorList == null) {
            selectorList = GetComponentInChildren<SelectorListView>(true);
        }
    }
    
    protected override int ResolveColumnCountFromSettings() {
        var config = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfig(GetData());
        // A count of 0 or less counts as unset: a configured 3 gives three columns, while 0 or -1
        // falls back to the base class's count.
        return config.FilterListColumnCount > 0 ? config.FilterListColumnCount : base.GetGridColumnCount();
    }
    public override ListViewBase<TargetSelection.SelectorKind> GetPrimarySelectorList() {
        return selectorList;
    }
    protected override int ResolveColumnCountFromDefaults() {
        var config = SharedConfigManager.Instance.GetGameConfigAlt().GetCategoryConfig(GetData());
        return config.FilterListColumnCount > 0 ? config.FilterListColumnCount : base.GetGridColumnCount();
    }
    public override ListViewBase<TargetSelection.SelectorKind> GetSecondarySelectorList() {
        return selectorList;
    }
    protected override int ResolveColumnCountFromAlternate() {
        var config = SharedConfigManager.GetInstance().GameConfig.GetCategoryConfig(GetData());
        return (config.FilterListColumnCount > 0 ? config.FilterListColumnCount : base.GetGridColumnCount());
    }
    /// <summary>
    /// base.GetGridColumnCount calls the base implementation rather than this override, so the
    /// fallback does not recurse.
    /// </summary>
    protected override int GetGridColumnCount() {
        var config = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetData());
        return config.FilterListColumnCount > 0 ? config.FilterListColumnCount : base.GetGridColumnCount();
    }
    /// <summary>
    /// Performs the same steps as ShowCategory, but reaches the config through GetGameConfig().
    /// </summary>
    public override void BindCategoryIconPrimary(TargetSelection.SelectorCategory category, int index)
    {
        base.ShowCategory(category, index);
        var config = SharedConfigManager.GetInstance().GetGameConfig().GetCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }
    public override void BindCategoryIconSecondary(TargetSelection.SelectorCategory category, int index)
    {
        base.ShowCategory(category, index);
        var config = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }
    public override ListViewBase<TargetSelection.SelectorKind> GetTertiarySelectorList() {
        return selectorList;
    }
    public override ListViewBase<TargetSelection.SelectorKind> GetQuaternarySelectorList() {
        return selectorList;
    }
    public override void BindCategoryIconTertiary(TargetSelection.SelectorCategory category, int index)
    {
        base.ShowCategory(category, index);
        var config = SharedConfigManager.Instance.GetGameConfig().GetCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }
    public override void BindCategoryIconQuaternary(TargetSelection.SelectorCategory category, int index)
    {
        base.ShowCategory(category, index);
        var config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }
    /// <summary>
    /// Unlike the other resolvers, this one needs more than one column: a configured 1 falls back
    /// to the base count, while 2 yields 2.
    /// </summary>
    protected override int ResolveMultiColumnCount() {
        var config = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetData());
        return config.FilterListColumnCount > 1 ? config.FilterListColumnCount : base.GetGridColumnCount();
    }
    
    public override void EnsureSelectorListOnEnable() {
        base.EnsureSelectorList();
        if (selectorList == null) {
            selectorList = GetComponentInChildren<SelectorListView>(true);
        }
    }

    public override ListViewBase<TargetSelection.SelectorKind> GetQuinarySelectorList() {
        return selectorList;
    }
} // EOC
