using System;

// The alliance building: its level's capacity is the alliance money the base can hold.
[Serializable]
public class AllianceBuilding : BuildingBase
{
	public AllianceBuilding()
	{
	}

	public AllianceBuilding(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.AllianceBuilding, GameResource.ResourceType.AllianceMoney, buildTime, false)
	{
	}

	public AllianceBuilding(AllianceBuilding previous)
		: base(previous)
	{
	}

	public override int GetStoreAmount()
	{
		return GetStoreAmountAtLevel(level);
	}

	public override int GetStoreAmountAtLevel(byte levelToCheck)
	{
		return GVar.Instance.allianceBuildingStoreAmount[levelToCheck - 1];
	}

	public override string GetClassName()
	{
		return typeof(AllianceBuilding).Name;
	}
}
