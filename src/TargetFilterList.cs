/// <summary>
/// Concrete list of TargetFilter values, adding no members to its generic base.
/// </summary>
public class TargetFilterList : EntryListBase<TargetFilter>
{
}
