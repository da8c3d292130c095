/// <summary>
/// Abstract ItemViewBase for MultiplayerMission that adds no members; concrete views derive from
/// it.
/// </summary>
public abstract class SlotItemBase : ItemViewBase<MultiplayerMission> {
}
