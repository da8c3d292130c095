/// <summary>
/// Shows one target-type category by its icon and holds the TypeListView found beneath it. Every
/// bind method, ShowCategory included, calls base.ShowCategory first, then looks up the config for
/// GetCategory() through SharedConfigManager and sets categoryIcon to its Sprite. Resolve methods
/// run base.ResolveTypeListOnInit and search children only when targetTypeList is unset, including
/// inactive children unless the name says Shallow; the getters return that field, null if none was
/// set or found. Column counts take FilterListColumnCount above a threshold, else the base count: a
/// count of 1 passes GetGridColumnCount and GetFilterColumnCountB (above 0) but makes A and C
/// (above 1) fall back.
/// </summary>
public class CategoryIconItem : CategorizedItemView<TargetSelection.TypeCategory, TargetSelection.TargetKind> {
    [UnityEngine.SerializeField]
    private TypeListView targetTypeList;

    public override void BindCategoryIconA(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    public override void BindCategoryIconB(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.Instance.GetGameConfigAlt().FindCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    public override ListViewBase<TargetSelection.TargetKind> GetTypeList() => targetTypeList;

    public override void ResolveTypeListA() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(true);
        }
    }

    public override void BindCategoryIconC(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetSingleton().GameConfig.FindCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    public override void ResolveTypeListE() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(true);
        }
    }

    public override ListViewBase<TargetSelection.TargetKind> GetTypeListD() => targetTypeList;

    public override void ResolveTypeListD() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(true);
        }
    }

    public override ListViewBase<TargetSelection.TargetKind> GetTypeListE() => targetTypeList;

    public override void ShowCategory(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    protected override int GetFilterColumnCountA() {
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfig().FindCategoryConfig(GetCategory());
        if (config.FilterListColumnCount > 1) {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override void BindCategoryIconG(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetSingleton().GameConfig.LookupCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    protected override int GetFilterColumnCountB() {
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoryConfig(GetCategory());
        if (config.FilterListColumnCount > 0) {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override void BindCategoryIconD(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().LookupCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    public override void ResolveTypeListOnInit() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(true);
        }
    }

    public override void BindCategoryIconE(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetInstance().GetGameConfig().LookupCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    public override void ResolveTypeListC() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(true);
        }
    }

    public override ListViewBase<TargetSelection.TargetKind> GetTypeListB() => targetTypeList;

    public override void ResolveTypeListShallowA() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(false);
        }
    }

    public override void BindCategoryIconF(TargetSelection.TypeCategory category, int index) {
        base.ShowCategory(category, index);
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.Instance.GetGameConfig().LookupCategoryConfig(GetCategory());
        categoryIcon.sprite = config.Sprite;
    }

    protected override int GetFilterColumnCountC() {
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.GetSingleton().GameConfig.LookupCategoryConfig(GetCategory());
        if (config.FilterListColumnCount > 1) {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override ListViewBase<TargetSelection.TargetKind> GetTypeListC() => targetTypeList;

    public override void ResolveTypeListShallowB() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(false);
        }
    }

    protected override int GetGridColumnCount() {
        TargetSelection.TypeCategoryConfig config = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetCategory());
        if (config.FilterListColumnCount > 0) {
            return config.FilterListColumnCount;
        }
        return base.GetGridColumnCount();
    }

    public override void ResolveTypeListShallowC() {
        base.ResolveTypeListOnInit();
        if (targetTypeList == null) {
            targetTypeList = GetComponentInChildren<TypeListView>(false);
        }
    }
}
