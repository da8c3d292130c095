/// <summary>
/// ItemCollection for SandboxMission entries, relying entirely on its base class.
/// </summary>
public class RewardListItem : ItemCollection<SandboxMission> {
}
