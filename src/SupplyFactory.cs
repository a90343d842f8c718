using System;

// The supply factory (steel mill): it produces supplies to harvest.
[Serializable]
public class SupplyFactory : BuildingBase
{
	public SupplyFactory()
	{
	}

	public SupplyFactory(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.SupplyFactory, GameResource.ResourceType.Supplies, buildTime, true)
	{
	}

	public SupplyFactory(SupplyFactory previous)
		: base(previous)
	{
	}

	public override string GetClassName()
	{
		return typeof(SupplyFactory).Name;
	}
}
