/// <summary>
/// ListViewBase specialized to MultiplayerMission; it declares no members of its own.
/// </summary>
public class ObjectiveListItem : ListViewBase<MultiplayerMission> {
}
