/*
 * One row for an AiBehaviorTree. Each Bind override calls the base BindLabel and then writes a
 * name into the label: BindPrimaryLabel and BindTitle use GetNameForStorage, and the rest use
 * GetNameWithoutFolder. Each Remove override calls the base RemoveOnClick and then passes the
 * row's data to AIEditorPanel.Instance.SelectNode, so every one of these events ends by selecting
 * the tree in the editor.
 */
using UnityEngine;

public class ItemRowView : ItemViewBase<AiBehaviorTree>
{
    [SerializeField] private UnityEngine.UI.Text label;

    /// <summary>
    /// Shows GetNameForStorage, as BindTitle does; the other Bind overrides show
    /// GetNameWithoutFolder.
    /// </summary>
    public override void BindPrimaryLabel(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameForStorage());
    }
    public override void BindSecondaryLabel(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameWithoutFolder());
    }

    /// <summary>
    /// Calls RemoveOnClick on the base, not RemoveOnSelect; AIEditorPanel.Instance must be set, or
    /// SelectNode throws.
    /// </summary>
    protected override void RemoveOnSelect()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }
    protected override void RemoveOnSubmit()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }
    protected override void RemoveOnClick()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }
    protected override void RemoveOnPointerUp()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    /// <summary>
    /// All Bind overrides take the same steps and differ only in which name they write.
    /// </summary>
    public override void BindLabel(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameWithoutFolder());
    }

    protected override void RemoveOnDrag()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    /// <summary>
    /// Writes the storage name, unlike BindSubtitle, BindDetail and BindFooter.
    /// </summary>
    public override void BindTitle(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameForStorage());
    }
    protected override void RemoveOnDeselect()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    protected override void RemoveOnCancel()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    protected override void RemoveOnEndDrag()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }
    /// <summary>
    /// Like every Remove override here, the base click handling runs before the editor selects
    /// GetData().
    /// </summary>
    protected override void RemoveOnLongPress()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }
    public override void BindSubtitle(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameWithoutFolder());
    }
    protected override void RemoveOnDoubleClick()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    protected override void RemoveOnHover()
    {
        base.RemoveOnClick();
        AIEditorPanel.Instance.SelectNode(GetData());
    }

    public override void BindDetail(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameWithoutFolder());
    }
    public override void BindFooter(AiBehaviorTree tree, int index)
    {
        base.BindLabel(tree, index);
        TextUtil.SetText(label, tree.GetNameWithoutFolder());
    }
}
