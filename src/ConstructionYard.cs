using System;

// The construction yard (workshop): home of one engineer, who works on one site at a time.
[Serializable]
public class ConstructionYard : BuildingBase
{
	// The building or obstacle its engineer works on, -1 for none.
	public int workingBuildingId = -1;
	public int workingDestroyableId = -1;

	public ConstructionYard()
	{
	}

	public ConstructionYard(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.ConstructionYard, buildTime)
	{
	}

	public ConstructionYard(ConstructionYard previous)
		: base(previous)
	{
		workingBuildingId = previous.workingBuildingId;
		workingDestroyableId = previous.workingDestroyableId;
	}

	public bool IsFree()
	{
		return !IsBuildingUnderWork() && workingBuildingId < 0 && workingDestroyableId < 0;
	}

	public override string GetClassName()
	{
		return typeof(ConstructionYard).Name;
	}
}
