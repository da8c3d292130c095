/// <summary>
/// A list view over AiBehaviorTree items that declares no members of its own.
/// </summary>
public class AIFolderListView2 : ListViewBase<AiBehaviorTree>
{
}
