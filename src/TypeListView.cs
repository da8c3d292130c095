/// <summary>
/// A list view of TargetKind values that adds nothing to ListViewBase.
/// </summary>
public class TypeListView : ListViewBase<TargetSelection.TargetKind> {
}
