/// <summary>
/// Loads target kinds into a TypeFilterPresenter of CategoryIconItem entries and routes a chosen
/// kind to a caller's callback. Each Bind method reloads the presenter, then stores the custom
/// value and callback; before any bind the callback is null and selection does nothing. Choosing
/// Manual opens an input dialog given the stored value, whose pattern takes an optional minus then
/// digits (-12, not 1.5); the dialog's string replaces the stored value before the callback, while
/// other kinds pass the stored value as is. The constructor sets the static instance, so Instance,
/// GetManager and GetSharedManager return the latest-built manager.
/// </summary>
public class TypeCategoryManager : PanelBase {
    private static TypeCategoryManager instance;
    [UnityEngine.SerializeField]
    private TypeFilterPresenter targetTypeCategoryList;
    private string customValue;
    private System.Action<TargetSelection.TargetKind, string> onTypeSelected;

    public void SetTypeOnAllItems(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, true);
        }
    }

    public void SetTypeOnItemsUnchecked(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, false);
        }
    }

    public void RefreshItemsExceptFirst() {
        int count = targetTypeCategoryList.GetCount();
        bool isEmpty = count == 0;
        for (int i = 1; i < count; i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.Refresh(isEmpty);
        }
    }

    public void BindTypeListA(System.Collections.Generic.List<TargetSelection.TargetKind> types, string customValue, System.Action<TargetSelection.TargetKind, string> onTypeSelected) {
        targetTypeCategoryList.ReloadSelectedTypesFromFirstItem(types);
        this.customValue = customValue;
        this.onTypeSelected = onTypeSelected;
    }

    public void BindTypeListB(System.Collections.Generic.List<TargetSelection.TargetKind> types, string customValue, System.Action<TargetSelection.TargetKind, string> onTypeSelected) {
        targetTypeCategoryList.ReloadTypesFromSecondItemNoRedraw(types);
        this.customValue = customValue;
        this.onTypeSelected = onTypeSelected;
    }

    public void RefreshItemsFromZero() {
        int count = targetTypeCategoryList.GetCount();
        bool isEmpty = count == 0;
        for (int i = 0; i < count; i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.Refresh(isEmpty);
        }
    }

    public static TypeCategoryManager GetManager() {
        return TypeCategoryManager.instance;
    }

    public void ApplyTypeToAllItemsQuiet(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, false);
        }
    }

    public void BindTypeListC(System.Collections.Generic.List<TargetSelection.TargetKind> types, string customValue, System.Action<TargetSelection.TargetKind, string> onTypeSelected) {
        targetTypeCategoryList.ReloadSelectedTypesFromFirstItem(types);
        this.customValue = customValue;
        this.onTypeSelected = onTypeSelected;
    }

    public void RefreshItemsWhenSingle() {
        int count = targetTypeCategoryList.GetCount();
        bool isSingle = count == 1;
        for (int i = 0; i < count; i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.Refresh(isSingle);
        }
    }

    public void SetTypeOnAllItemsB(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, false);
        }
    }

    public void RefreshItemsWhenSingleB() {
        int count = targetTypeCategoryList.GetCount();
        bool isSingle = count == 1;
        for (int i = 0; i < count; i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.Refresh(isSingle);
        }
    }

    public void SetTypeOnItemsFromOne(TargetSelection.TargetKind targetKind) {
        for (int i = 1; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, false);
        }
    }

    public void SetTypeOnItemsLoopTrue(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, true);
        }
    }

    public void SetTypeOnAllItemsC(TargetSelection.TargetKind targetKind) {
        for (int i = 0; i < targetTypeCategoryList.GetCount(); i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.SelectValue(targetKind, null, false);
        }
    }

    public void BindTypeListD(System.Collections.Generic.List<TargetSelection.TargetKind> types, string customValue, System.Action<TargetSelection.TargetKind, string> onTypeSelected) {
        targetTypeCategoryList.ReapplySelectedTypesFromFirstItem(types);
        this.customValue = customValue;
        this.onTypeSelected = onTypeSelected;
    }

    public TypeCategoryManager() {
        Instance = this;
    }

    public static TypeCategoryManager Instance {
        get {
            return instance;
        }
        private set {
            instance = value;
        }
    }

    public void HandleSelectionWithDialogD(TargetSelection.TargetKind selectedType) {
        if (onTypeSelected == null) {
            return;
        }
        if (selectedType != TargetSelection.TargetKind.Manual) {
            onTypeSelected(selectedType, customValue);
        }
        else {
            DialogManager.GetInstance().ShowInputDialog("AIEditor", "CustomValueInput", null, null, customValue, 1, 10, delegate(string value) {
                customValue = value;
                onTypeSelected(selectedType, value);
            }, null, null, null, "'\"<>/\\:", null, "^\\-{0,1}[0-9]+$", null, UnityEngine.UI.InputField.LineType.SingleLine, -1f, -1f, UnityEngine.UI.InputField.ContentType.Standard, null, null, "123");
        }
    }

    public static TypeCategoryManager GetSharedManager() {
        return TypeCategoryManager.instance;
    }

    public void BindTypeListE(System.Collections.Generic.List<TargetSelection.TargetKind> types, string customValue, System.Action<TargetSelection.TargetKind, string> onTypeSelected) {
        targetTypeCategoryList.ReloadSelectedTypesFromSecondItem(types);
        this.customValue = customValue;
        this.onTypeSelected = onTypeSelected;
    }

    public void RefreshItemsFromOne() {
        int count = targetTypeCategoryList.GetCount();
        bool isEmpty = count == 0;
        for (int i = 1; i < count; i++) {
            CategoryIconItem item = targetTypeCategoryList.GetItemAt(i) as CategoryIconItem;
            item.Refresh(isEmpty);
        }
    }

    public void HandleSelectionWithDialogB(TargetSelection.TargetKind selectedType) {
        HandleSelectionWithDialogD(selectedType);
    }

    public void HandleSelectionWithDialogC(TargetSelection.TargetKind selectedType) {
        HandleSelectionWithDialogD(selectedType);
    }
}
