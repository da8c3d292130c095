// Kinds of map markers and match entities.
public enum EntityKind
{
	Bot = 0,
	Base = 1,
	Resource = 2,
	CoverSpot = 3,
	Bullet = 4,
	BotSpawnPoint = 5,
	HealthPack = 6,
	HealthPackSpawnPoint = 7,
	ControlPoint = 8,
	Hole = 9,
	DominationBase = Base,
	Waypoint = Resource,
}
