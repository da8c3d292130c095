// Events the simulation leaves on a CombatUnit (AddOrder) for its view to play
public enum BotActionType
{
	Shoot = 0,
	ShieldHit = 1,
	ShieldBroken = 2,
	HealthHit = 3,
	HealthStepLost = 4,
	Captured = 5,
	Neutralized = 6,
	Scored = 7,
	// the names the views use for the same events
	ShieldImpact = ShieldHit,
	ShieldEmptied = ShieldBroken,
	Hit = HealthHit,
	Idle = HealthStepLost,
	Capture = Captured,
	Collection = Scored,
	Dominated = Scored,
}
