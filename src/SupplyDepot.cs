using System;

// The supply depot: it adds its level's capacity to the supplies the base can hold.
[Serializable]
public class SupplyDepot : BuildingBase
{
	public SupplyDepot()
	{
	}

	public SupplyDepot(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.SupplyDepot, GameResource.ResourceType.Supplies, buildTime, false)
	{
	}

	public SupplyDepot(SupplyDepot previous)
		: base(previous)
	{
	}

	public override int GetStoreAmount()
	{
		return GetStoreAmountAtLevel(level);
	}

	public override int GetStoreAmountAtLevel(byte levelToCheck)
	{
		return GVar.Instance.supplyDepotStoreAmount[levelToCheck - 1];
	}

	public override string GetClassName()
	{
		return typeof(SupplyDepot).Name;
	}
}
