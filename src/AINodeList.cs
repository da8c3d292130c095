/// <summary>
/// List view over AiBehaviorTree items, adding nothing to its base.
/// </summary>
public class AINodeList : ListViewBase<AiBehaviorTree>
{
}
