/// <summary>
/// A list view over TargetSelection items that adds nothing to ListViewBase.
/// </summary>
public class EmptyTargetFilterView : ListViewBase<TargetSelection> {
}
