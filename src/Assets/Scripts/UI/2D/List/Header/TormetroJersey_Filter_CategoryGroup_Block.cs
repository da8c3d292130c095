/// <summary>
/// Fills a categorized list with filter categories and, for each category view, builds that view's
/// filter list from the category's configured filters that also appear in the caller's selection.
/// Every public method follows the same sequence. It calls base SetItems with the categories, walks
/// ItemViews, looks up each category's config through the SharedConfigManager singleton, collects
/// matches into the shared filterBuffer, and passes that buffer to the view's child list. The
/// variants differ only in the singleton and config accessor, the start index of the category and
/// filter loops (0 or 1), the Inverted value on each TargetFilter, and the flags passed to the two
/// SetItems calls.
/// </summary>
public class FilterSelectionGroup : CategorizedList<TargetSelection.FilterCategory, TargetFilter>
{
    /// <summary>
    /// Scratch list shared by every method and every category. It is reset before each category is
    /// filled, so when it is handed to a child list it holds only that category's matches.
    /// </summary>
    private System.Collections.Generic.List<TargetFilter> filterBuffer;

    /// <summary>
    /// Variant: category loop from 0, filter loop from 1, matches marked Inverted = true, outer
    /// SetItems flag true, child SetItems flag false.
    /// </summary>
    public void ApplyCategoryFilters(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        // The loop reads ItemViews after this call and indexes categories with the same i, so
        // every view index must also be a valid index into categories.
        base.SetItems(categories, null, true);
        for (int i = 0; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetSingleton().GameConfig.GetFilterCategoryConfig(category);
            // Empties the buffer left by the previous category. It is passed by ref, so the helper
            // may replace the field itself.
            ListUtility.ResetList(ref filterBuffer, null);
            // Starting at j = 1 means the first filter in each config is never checked. With
            // Filters [A, B, C] and selection {A, C}, the buffer ends as [C].
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                // List.Contains scans linearly, so each category costs Filters.Length times
                // selectedFilters.Count comparisons.
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = true });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }

    /// <summary>
    /// Variant: category loop from 0, filter loop from 0, Inverted = false, both SetItems flags
    /// true; config comes through GetSingleton().GetGameConfigAlt().
    /// </summary>
    public void ApplyCategoryFiltersInverted(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 0; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetSingleton().GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            // Starting at j = 0 includes the first filter. With Filters [A, B, C] and selection
            // {A, C}, the buffer ends as [A, C].
            for (int j = 0; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, true);
        }
    }

    /// <summary>
    /// Same loops, Inverted value and flags as ApplyCategoryFiltersInverted, but the config comes
    /// through the Instance property and its GameConfig property.
    /// </summary>
    public void ApplyGlobalCategoryFilters(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 0; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 0; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, true);
        }
    }

    /// <summary>
    /// Variant: category loop from 1, filter loop from 1, Inverted = false, outer flag true, child
    /// flag false; config through GetInstance().GetGameConfigAlt().
    /// </summary>
    public void ApplyCategoryFiltersFromSecond(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        // Starting at i = 1, the first category still gets a view from base SetItems, but its
        // child filter list is not set here. With a single category the body never runs.
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetInstance().GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }

    /// <summary>
    /// Variant: category loop from 1, filter loop from 0, Inverted = false, outer flag true, child
    /// flag false.
    /// </summary>
    public void ApplyCategoryFiltersFromSecondInverted(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.Instance.GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 0; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }

    /// <summary>
    /// Variant: category loop from 1, filter loop from 1, Inverted = true, both SetItems flags
    /// true; config through GetSingleton().GameConfig.
    /// </summary>
    public void ApplyGlobalFiltersFromSecond(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetSingleton().GameConfig.GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = true });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, true);
        }
    }

    /// <summary>
    /// Variant: outer SetItems flag false, category loop from 0, filter loop from 1, Inverted =
    /// false, child flag true.
    /// </summary>
    public void ApplyCategoryFiltersUnsynced(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, false);
        for (int i = 0; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.Instance.GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, true);
        }
    }

    /// <summary>
    /// Variant: outer flag true, category loop from 0, filter loop from 1, Inverted = false, child
    /// flag false; config through GetInstance().GetGameConfigAlt().
    /// </summary>
    public void ApplyGlobalFiltersUnsynced(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 0; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetInstance().GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }

    /// <summary>
    /// Variant: category loop from 1, filter loop from 0, Inverted = true, outer flag true, child
    /// flag false; config through Instance.GetGameConfig().
    /// </summary>
    public void ApplyAllCategoryFilters(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, true);
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 0; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = true });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }

    /// <summary>
    /// Variant: outer flag false, category loop from 1, filter loop from 1, Inverted = false, child
    /// flag true.
    /// </summary>
    public void ApplyFiltersFromSecondOnly(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, false);
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.GetInstance().GetGameConfigAlt().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 1; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = false });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, true);
        }
    }

    /// <summary>
    /// Variant: outer flag false, category loop from 1, filter loop from 0, Inverted = true, child
    /// flag false.
    /// </summary>
    public void ApplyFiltersFromSecondNoRefresh(System.Collections.Generic.List<TargetSelection.FilterCategory> categories,
        System.Collections.Generic.List<TargetSelection.FilterKind> selectedFilters)
    {
        base.SetItems(categories, null, false);
        for (int i = 1; i < ItemViews.Count; i++)
        {
            CategoryFilterPanel2 target = ItemViews[i] as CategoryFilterPanel2;
            TargetSelection.FilterCategory category = categories[i];
            TargetSelection.FilterCategoryConfig filterCategoryConfig =
                SharedConfigManager.Instance.GetGameConfig().GetFilterCategoryConfig(category);
            ListUtility.ResetList(ref filterBuffer, null);
            for (int j = 0; j < filterCategoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filter = filterCategoryConfig.Filters[j];
                if (selectedFilters.Contains(filter))
                {
                    filterBuffer.Add(new TargetFilter { FilterKind = filter, Inverted = true });
                }
            }

            target.GetFilterListAlt().SetItems(filterBuffer, null, false);
        }
    }
}
