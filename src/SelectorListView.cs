/// <summary>
/// A concrete list of SelectorKind items that adds nothing to ListViewBase.
/// </summary>
public class SelectorListView : ListViewBase<TargetSelection.SelectorKind> { }
