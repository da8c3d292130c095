/*
 * A UI panel for one target-filter category that shows the category's label and icon from the
 * shared game config and fills a child FilterItemList with filter entries. It also keeps a
 * combination toggle in step with that state. The Apply… methods share one flow: rebuild the list
 * from the given filters, push each matching filter into its item view, optionally set the
 * combination toggle, then switch the category toggle on when any item is active. The column-count
 * overrides let a per-category config value replace the base grid width. Changes made through the
 * combination toggle are sent on to FilterPanel.Instance for reapplication.
 */
using System.Collections.Generic;
using UnityEngine;

public class CategoryFilterPanel2 : CategorizedItemView<TargetSelection.FilterCategory, TargetFilter>
{
    [SerializeField]
    private FilterItemList filterList;

    [SerializeField]
    private ModeToggle filterCombinationToggle;

    /// <summary>
    /// When updateToggle is false this does nothing, so callers passing false leave the toggle's
    /// current state untouched.
    /// </summary>
    private void SetCombinationToggle(bool isOn, bool updateToggle = true)
    {
        if (updateToggle)
        {
            filterCombinationToggle.SetIsOn(isOn);
        }
    }

    public bool IsCombinationToggleOn()
    {
        return filterCombinationToggle.IsOn();
    }

    public override ListViewBase<TargetFilter> GetFilterList()
    {
        return filterList;
    }

    public override void ShowCategory(TargetSelection.FilterCategory category, int index)
    {
        // The base call runs first, so the config lookup below uses whatever GetData returns once
        // the base has bound this category.
        base.ShowCategory(category, index);
        label.SetText(category, true);
        // The icon comes from the per-category config entry, not from the category value itself.
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }

    public override void FindFilterListInactive()
    {
        base.FindFilterListAll();
        // An inspector-assigned filterList is kept; the search runs only when none is set. Without
        // includeInactive, Unity's GetComponentInChildren skips inactive children, so a hidden
        // list stays unfound here.
        if (filterList == null)
        {
            filterList = GetComponentInChildren<FilterItemList>();
        }
    }

    protected override int ResolveColumnCount()
    {
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetFilterCategoryConfig(GetData());
        // A positive configured count wins; for example, FilterListColumnCount 3 gives 3 columns,
        // while 0 or a negative value falls back to the base grid count.
        if (config.FilterListColumnCount > 0)
        {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    protected override int ResolveColumnCountAlt()
    {
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetFilterCategoryConfig(GetData());
        if (config.FilterListColumnCount > 0)
        {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public bool HasCombinationToggleOn()
    {
        return filterCombinationToggle.IsOn();
    }

    public void ApplyCombinationToggle(bool isOn)
    {
        // The toggle is written first so that ApplyFilterChanges sees the new state when it runs.
        SetCombinationToggle(isOn, true);
        FilterPanel.Instance.ApplyFilterChanges();
    }

    public override ListViewBase<TargetFilter> GetFilterListAlt()
    {
        return filterList;
    }

    public void ApplySelectedFilters(List<TargetFilter> filters, bool visible)
    {
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        // SetupListItems rebuilds the list from filters using FilterComparer.Default before any
        // item view is read, so the loop below works on the fresh item set.
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        // Each item view is matched to the first filter with the same FilterKind. The break means
        // later filters of that kind are ignored, and an item with no matching kind is left as
        // SetupListItems made it.
        for (int i = 0; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 0; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                itemView.ApplyEntryWithInvert(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(GetData());
        // The combination toggle is updated only when the category config lists filters; with an
        // empty config list the toggle keeps its state.
        if (CollectionUtil.HasAny(config.Filters))
        {
            UpdateCombinationToggle(visible, true);
        }
        // The category toggle is on exactly when at least one list item is active, e.g. 0 active
        // items turn it off.
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public override ListViewBase<TargetFilter> GetFilterListSecondary()
    {
        return filterList;
    }

    public override ListViewBase<TargetFilter> GetFilterListTertiary()
    {
        return filterList;
    }

    public bool IsCombinationToggleActive()
    {
        return filterCombinationToggle.IsOn();
    }

    public override void FindFilterListChild()
    {
        base.FindFilterListAll();
        if (filterList == null)
        {
            // Unlike the inactive-only lookup, this also finds a FilterItemList under disabled
            // children.
            filterList = GetComponentInChildren<FilterItemList>(includeInactive: true);
        }
    }

    public void OnCombinationToggleValueChanged(bool isOn)
    {
        // Passing false means the toggle is not written back to; only the filter changes are
        // reapplied.
        UpdateCombinationToggle(isOn, false);
        FilterPanel.Instance.ApplyFilterChanges();
    }

    public override ListViewBase<TargetFilter> GetFilterListQuaternary()
    {
        return filterList;
    }

    protected override int ResolveColumnCountFromDefault()
    {
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfigAlt().GetFilterCategoryConfig(GetData());
        if (config.FilterListColumnCount > 0)
        {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override ListViewBase<TargetFilter> GetFilterListQuinary()
    {
        return filterList;
    }

    public bool IsCombinationToggleChecked()
    {
        return filterCombinationToggle.IsOn();
    }

    public void ApplyFiltersExclusive(List<TargetFilter> filters, bool visible)
    {
        // expected is always true, so the check below passes whenever the config has any filters.
        bool expected = true;
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        for (int i = 0; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 0; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                // Same matching loop as ApplySelectedFilters, but each match goes through
                // ApplyEntryEnabledWithInvert.
                itemView.ApplyEntryEnabledWithInvert(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetSingleton().GameConfig.GetFilterCategoryConfig(GetData());
        if (CollectionUtil.HasAny(config.Filters) == expected)
        {
            // With updateToggle false, UpdateCombinationToggle does not change the toggle even
            // when the config has filters.
            UpdateCombinationToggle(visible, false);
        }
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public override void BindCategoryAlt(TargetSelection.FilterCategory category, int index)
    {
        // Binds like ShowCategory but passes false as the label's second argument where
        // ShowCategory passes true.
        base.ShowCategory(category, index);
        label.SetText(category, false);
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }

    public override ListViewBase<TargetFilter> GetFilterListSenary()
    {
        return filterList;
    }

    public void ApplyFiltersWithToggle(List<TargetFilter> filters, bool visible)
    {
        bool expected = true;
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        for (int i = 0; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 0; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                // Matches are applied with ApplyEntryEnabledOnly.
                itemView.ApplyEntryEnabledOnly(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryConfig(GetData());
        if (CollectionUtil.HasAny(config.Filters) == expected)
        {
            // Unlike the other Apply… methods, this one writes the toggle through
            // SetCombinationToggle with updateToggle true, so visible becomes the toggle state.
            SetCombinationToggle(visible, true);
        }
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public void ApplyFiltersSkipFirst(List<TargetFilter> filters, bool visible)
    {
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        // Both loops start at 1, so item 0 and filters[0] are never visited; with 3 items, only
        // items 1 and 2 are matched, and only against filters[1] onward.
        for (int i = 1; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 1; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                itemView.ApplyEntryWithInvert(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetInstance().GameConfig.GetFilterCategoryConfig(GetData());
        if (CollectionUtil.HasAny(config.Filters))
        {
            // updateToggle is false here, so the toggle stays unchanged.
            UpdateCombinationToggle(visible, false);
        }
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public void ApplyFiltersNoToggle(List<TargetFilter> filters, bool visible)
    {
        bool expected = true;
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        for (int i = 0; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 0; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                // Matches are applied with ApplyEntryEnabled, and the toggle call below uses
                // false, so only the items and the category toggle change.
                itemView.ApplyEntryEnabled(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryConfig(GetData());
        if (CollectionUtil.HasAny(config.Filters) == expected)
        {
            UpdateCombinationToggle(visible, false);
        }
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public void ApplyFiltersInverted(List<TargetFilter> filters, bool visible)
    {
        ListViewBase<TargetFilter> itemList = GetFilterListAlt();
        itemList.SetupListItems(filters, TargetFilter.FilterComparer.Default);
        int count = itemList.GetCount();
        for (int i = 0; i < count; i++)
        {
            AIFilterItemView itemView = itemList.GetItem(i) as AIFilterItemView;
            for (int j = 0; j < filters.Count; j++)
            {
                TargetFilter filter = filters[j];
                if (filter.FilterKind != itemView.GetData().FilterKind)
                {
                    continue;
                }
                // Matches are applied with ApplyEntryDisabledWithInvert, and the combination
                // toggle is written to visible when the config has filters.
                itemView.ApplyEntryDisabledWithInvert(filter);
                break;
            }
        }
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryConfig(GetData());
        if (CollectionUtil.HasAny(config.Filters))
        {
            UpdateCombinationToggle(visible, true);
        }
        SetFilterCategoryToggle(itemList.GetActiveCount() > 0);
    }

    public override void FindFilterListOnEnable()
    {
        base.FindFilterListAll();
        if (filterList == null)
        {
            // Active-children-only search, as in FindFilterListInactive.
            filterList = GetComponentInChildren<FilterItemList>();
        }
    }

    private void UpdateCombinationToggle(bool isOn, bool updateToggle = true)
    {
        // Same rule as SetCombinationToggle: the toggle is written only when updateToggle is true.
        if (updateToggle)
        {
            filterCombinationToggle.SetIsOn(isOn);
        }
    }

    protected override int GetGridColumnCount()
    {
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(GetData());
        // Per-category override of the grid width. Only values above zero are used; otherwise the
        // base class decides.
        if (config.FilterListColumnCount > 0)
        {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    protected override int ResolveColumnCountFromDefaults()
    {
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfig().GetFilterCategoryConfig(GetData());
        if (config.FilterListColumnCount > 0)
        {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override void BindCategoryDefault(TargetSelection.FilterCategory category, int index)
    {
        base.ShowCategory(category, index);
        label.SetText(category, true);
        // This binds like ShowCategory, but the config comes through
        // GetInstance().GetGameConfigAlt().
        TargetSelection.FilterCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfigAlt().GetFilterCategoryConfig(GetData());
        categoryIcon.sprite = config.Sprite;
    }

    public override void FindFilterListAll()
    {
        base.FindFilterListAll();
        // The base lookup runs first, then a missing filterList is searched for among all
        // children, including inactive ones.
        if (filterList == null)
        {
            filterList = GetComponentInChildren<FilterItemList>(includeInactive: true);
        }
    }
}
