/// <summary>
/// Category view for a target kind: it shows an icon taken from the shared game config and exposes
/// a child target list for the categorized list base to fill. The Show overrides call
/// base.ShowCategory, fetch the kind's config sprite, and enable categoryIcon only when a sprite
/// exists. The Assign overrides call base.AssignItemListIncludeInactive and, when the serialized
/// targetList is unset, search the children for it. Every GetItemList override returns that same
/// field, so each returns null until the inspector or an Assign call sets it.
/// </summary>
public class CategoryItemView : CategorizedItemView<TargetSelection.TargetKind, TargetSelection>
{
    /// <summary>
    /// Assign methods search children only while this is null, so a value set in the inspector is
    /// never overwritten.
    /// </summary>
    [UnityEngine.SerializeField]
    private EmptyTargetFilterView targetList;

    public override void ShowCategoryIconByLabel(TargetSelection.TargetKind category, int index)
    {
        // Calls base.ShowCategory, not this class's ShowCategory override, so the sprite lookup is
        // not repeated through it.
        base.ShowCategory(category, index);
        // Looks up the sprite with GetTargetKindConfig. Other Show overrides use GetTargetConfig,
        // FindTargetConfig or GetGameConfigAlt, so they may get a different config entry.
        UnityEngine.Sprite icon = SharedConfigManager.Instance.GameConfig.GetTargetKindConfig(category).Sprite;
        // Disabling the image when there is no sprite hides any sprite left over from an earlier
        // category. The sprite itself is left unchanged in that case.
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override void AssignItemListFromChildren()
    {
        // Every Assign override calls base.AssignItemListIncludeInactive, whatever its own name
        // suggests.
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            // Without the true argument, GetComponentInChildren searches only active objects, so a
            // disabled list object is not found and targetList stays null.
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override ListViewBase<TargetSelection> GetItemList()
    {
        return targetList;
    }

    public override void AssignItemListWithInactive()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override void ShowCategoryIconByKey(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        UnityEngine.Sprite icon = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetTargetConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override ListViewBase<TargetSelection> GetItemListForFilter()
    {
        return targetList;
    }

    public override void AssignItemListInactiveOnly()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            // Passing true lets the search also find an EmptyTargetFilterView on an inactive
            // child.
            targetList = GetComponentInChildren<EmptyTargetFilterView>(true);
        }
    }

    public override void ShowCategory(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        // Same pattern as the other Show overrides, here through
        // Instance.GameConfig.GetTargetConfig.
        UnityEngine.Sprite icon = SharedConfigManager.Instance.GameConfig.GetTargetConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override ListViewBase<TargetSelection> GetItemListForSelection()
    {
        return targetList;
    }

    public override void AssignItemListIncludeInactive()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>(true);
        }
    }

    public override void AssignItemListActiveOnly()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override void ShowCategoryIconByFilterAlt(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        UnityEngine.Sprite icon = SharedConfigManager.Instance.GameConfig.GetTargetConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override void ShowCategoryIconByCatalog(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        UnityEngine.Sprite icon = SharedConfigManager.Instance.GetGameConfig().GetTargetKindConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override void AssignItemListFromChildrenAlt()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override void AssignItemListFromChildrenInactive()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>(true);
        }
    }

    public override void AssignItemListFromChildrenFallback()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override void AssignItemListFromChildrenDeep()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>(true);
        }
    }

    public override ListViewBase<TargetSelection> GetItemListForCatalog()
    {
        return targetList;
    }

    public override void AssignItemListInactiveFallback()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>(true);
        }
    }

    public override ListViewBase<TargetSelection> GetItemListForLookup()
    {
        return targetList;
    }

    public override ListViewBase<TargetSelection> GetItemListForBinding()
    {
        return targetList;
    }

    public override void ShowCategoryIconByNamedFilter(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        // FindTargetConfig is read through .Sprite directly, so its result must be non-null for
        // every category shown.
        UnityEngine.Sprite icon = SharedConfigManager.GetSingleton().GameConfig.FindTargetConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override void ShowCategoryIconByPrimaryCatalog(TargetSelection.TargetKind category, int index)
    {
        base.ShowCategory(category, index);
        // The sprite comes through the GetGameConfigAlt accessor rather than the GameConfig
        // property.
        UnityEngine.Sprite icon = SharedConfigManager.Instance.GetGameConfigAlt().GetTargetConfig(category).Sprite;
        categoryIcon.enabled = icon != null;
        if (icon != null)
        {
            categoryIcon.sprite = icon;
        }
    }

    public override void AssignItemListFromChildrenPassive()
    {
        base.AssignItemListIncludeInactive();
        if (targetList == null)
        {
            targetList = GetComponentInChildren<EmptyTargetFilterView>();
        }
    }

    public override ListViewBase<TargetSelection> GetItemListForDisplay()
    {
        return targetList;
    }
}
