using AINode;

public class ConditionListView : ListViewBase<ConditionKind>
{
}
