/// <summary>
/// Concrete list of TargetSelection.SelectorKind values, adding no members to its generic base.
/// </summary>
public class SubtypeList : EntryListBase<TargetSelection.SelectorKind>
{
}
