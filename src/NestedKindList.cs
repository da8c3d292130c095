/// <summary>
/// Concrete list of TargetSelection.TargetKind values, adding no members to its generic base.
/// </summary>
public class NestedKindList : EntryListBase<TargetSelection.TargetKind>
{
}
