// Called by GameEventSystem with the id of the building or obstacle the event belongs to.
public delegate void BuildingLevelIncreaseHandler(int id);
