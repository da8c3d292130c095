/*
 * A list view of ConditionKind items that adds nothing to its generic base.
 */
using static AINode;

public class ConditionListView : ListViewBase<ConditionKind>
{
}
