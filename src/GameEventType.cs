// The timed and instant events of a base (GameEventSystem).
public enum GameEventType
{
	Training,
	Development,
	BoostEnded,
	BuildingBuild,
	BuildingUpgrade,
	DestroyableRemoved
}
