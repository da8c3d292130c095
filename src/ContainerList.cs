/// <summary>
/// Concrete list of TargetSelection entries, adding no members to its generic base.
/// </summary>
public class ContainerList : EntryListBase<TargetSelection>
{
}
