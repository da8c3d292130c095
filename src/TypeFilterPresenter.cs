/// <summary>
/// Groups a list of target kinds by category and fills each category row with the kinds from that
/// list. Every loader runs the same pass. The game config collects the categories for the given
/// kinds into the shared categories field, and the base list is rebuilt from them. Then each row's
/// configured types are filtered through the given kinds into the shared typeBuffer, which is
/// handed to that row's type list. The loaders differ in which config accessors they call, whether
/// loops start at index 0 or 1, and the last flag passed to each SetItems.
/// </summary>
public class TypeFilterPresenter : CategorizedList<TargetSelection.TypeCategory, TargetSelection.TargetKind>
{
    /// <summary>
    /// Shared scratch list that each loader rebuilds per category with ListUtility.ResetList before
    /// adding matching kinds. It is passed by ref, so that call may replace the instance.
    /// </summary>
    private System.Collections.Generic.List<TargetSelection.TargetKind> typeBuffer;

    /// <summary>
    /// Filled by reference through the game config's CollectCategories calls. After each collect,
    /// index i is read as the category for row i of Items.
    /// </summary>
    private System.Collections.Generic.List<TargetSelection.TypeCategory> categories;

    /// <summary>
    /// Both loops start at index 1, so row 0 of Items gets no type list here and the first
    /// configured type of every category is never added. Passes false as the last SetItems argument
    /// for the categories and true for each type list.
    /// </summary>
    public void LoadFilteredTypesFromSecondItem(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.GetInstance().GetGameConfig().CollectCategories(types, ref categories);
        base.SetItems(categories, null, false);
        for (int i = 1; i < Items.Count; i++)
        {
            // Each row must be a CategoryIconItem. The as cast yields null for any other item, and
            // the GetTypeListD call below would then throw.
            CategoryIconItem categoryItem = Items[i] as CategoryIconItem;
            // Relies on Items lining up index for index with the categories just passed to
            // SetItems.
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.Instance.GetGameConfig().GetCategoryConfig(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            // Example: configured Types [A, B, C] with types holding C and A. Starting at j = 1
            // skips A, so the buffer ends as [C]. Order follows the config, not the input list.
            for (int j = 1; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Walks every row from index 0 and every configured type, through GetGameConfigAlt and
    /// GetCategoryConfigAlt. The categories get true and each type list gets false, the reverse of
    /// LoadFilteredTypesFromSecondItem.
    /// </summary>
    public void LoadFilteredTypesAndRedraw(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.GetSingleton().GetGameConfigAlt().CollectCategories(types, ref categories);
        base.SetItems(this.categories, null, true);
        for (int i = 0; i < this.Items.Count; i++)
        {
            CategoryIconItem categoryItem = this.Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfigAlt(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            // Example: configured Types [A, B, C] with types holding C and A give a buffer of [A,
            // C]. Kinds in types that the config does not list are dropped. Contains scans the
            // input list once per configured type.
            for (int j = 0; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, false);
        }
    }

    /// <summary>
    /// Differs from LoadFilteredTypesAndRedraw by collecting through CollectCategoriesAlt and
    /// passing true to each type list.
    /// </summary>
    public void LoadAllTypesFromFirstItemRedraw(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.GetSingleton().GetGameConfigAlt().CollectCategoriesAlt(types, ref categories);
        base.SetItems(this.categories, null, true);
        for (int i = 0; i < this.Items.Count; i++)
        {
            CategoryIconItem categoryItem = this.Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfigAlt(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            for (int j = 0; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Starts rows and types at index 1, like LoadFilteredTypesFromSecondItem. Here, though, the
    /// categories also get true, and the config is read through the GameConfig property.
    /// </summary>
    public void LoadTypesFromSecondItemRedraw(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.GetInstance().GameConfig.CollectCategories(types, ref categories);
        base.SetItems(categories, null, true);
        for (int i = 1; i < Items.Count; i++)
        {
            CategoryIconItem categoryItem = Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetCategoryConfig(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            for (int j = 1; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Covers every row and every configured type, reading both config steps through
    /// Instance.GameConfig. All three Reload methods below end up here.
    /// </summary>
    public void ReapplySelectedTypesFromFirstItem(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.Instance.GameConfig.CollectCategories(types, ref categories);
        base.SetItems(this.categories, null, true);
        for (int i = 0; i < this.Items.Count; i++)
        {
            CategoryIconItem categoryItem = this.Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            for (int j = 0; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Visits every row from 0 but skips the first configured type of each category, since the
    /// inner loop starts at 1. Categories are collected through GetGameConfigAlt and looked up with
    /// GetCategoryConfig.
    /// </summary>
    public void ReapplyTypesFromSecondItemRedraw(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.Instance.GetGameConfigAlt().CollectCategories(types, ref categories);
        base.SetItems(this.categories, null, true);
        for (int i = 0; i < this.Items.Count; i++)
        {
            CategoryIconItem categoryItem = this.Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfig(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            for (int j = 1; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Like ReapplyTypesFromSecondItemRedraw, with rows from 0 and types from 1. It collects
    /// through the GameConfig property and looks each category up with GetCategoryConfigAlt on the
    /// Alt config.
    /// </summary>
    public void ReapplyTypesFromSecondItemRedrawAll(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        SharedConfigManager.Instance.GameConfig.CollectCategories(types, ref categories);
        base.SetItems(categories, null, true);
        for (int i = 0; i < Items.Count; i++)
        {
            CategoryIconItem categoryItem = Items[i] as CategoryIconItem;
            TargetSelection.TypeCategory key = this.categories[i];
            TargetSelection.TypeCategoryConfig typeCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfigAlt(key);
            ListUtility.ResetList(ref this.typeBuffer, null);
            for (int j = 1; j < typeCategoryConfig.Types.Length; j++)
            {
                TargetSelection.TargetKind item = typeCategoryConfig.Types[j];
                if (types.Contains(item))
                {
                    this.typeBuffer.Add(item);
                }
            }
            ListViewBase<TargetSelection.TargetKind> typeList = categoryItem.GetTypeListD();
            typeList.SetItems(typeBuffer, null, true);
        }
    }

    /// <summary>
    /// Delegates unchanged to ReapplySelectedTypesFromFirstItem, so every row and every configured
    /// type is processed.
    /// </summary>
    public void ReloadSelectedTypesFromFirstItem(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        ReapplySelectedTypesFromFirstItem(types);
    }

    /// <summary>
    /// Also delegates to ReapplySelectedTypesFromFirstItem, so rows and types are both read from
    /// index 0, with true passed to every SetItems.
    /// </summary>
    public void ReloadSelectedTypesFromSecondItem(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        ReapplySelectedTypesFromFirstItem(types);
    }

    /// <summary>
    /// Delegates to ReapplySelectedTypesFromFirstItem, which passes true to both the category
    /// SetItems and each type list SetItems.
    /// </summary>
    public void ReloadTypesFromSecondItemNoRedraw(System.Collections.Generic.List<TargetSelection.TargetKind> types)
    {
        ReapplySelectedTypesFromFirstItem(types);
    }
}
