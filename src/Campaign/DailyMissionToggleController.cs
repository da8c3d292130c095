/// <summary>
/// Concrete ItemCollection for Mission entries, with no members of its own.
/// </summary>
public class MissionListItem : ItemCollection<Mission> {
}
