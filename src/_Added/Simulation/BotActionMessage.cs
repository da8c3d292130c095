using ColorPalette;

// One simulation event for the views: what happened, where, and towards where (a hit's direction)
public struct BotActionMessage
{
	public BotActionType ActionType;
	public Vector3L Position;
	public Vector3L TargetPosition;

	public Vector3L Direction
	{
		get { return TargetPosition; }
	}

	public BotActionType CBIKJOHCMOI
	{
		get { return ActionType; }
	}
}
