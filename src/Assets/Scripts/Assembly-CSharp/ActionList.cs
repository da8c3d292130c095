/// <summary>
/// A concrete list view of action kinds, adding no members to ListViewBase.
/// </summary>
public class ActionList : ListViewBase<AINode.ActionKind>
{

}
