using System;

// The oil well (gold mine): it produces coins to harvest.
[Serializable]
public class OilWell : BuildingBase
{
	public OilWell()
	{
	}

	public OilWell(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.OilWell, GameResource.ResourceType.Coins, buildTime, true)
	{
	}

	public OilWell(OilWell previous)
		: base(previous)
	{
	}

	public override string GetClassName()
	{
		return typeof(OilWell).Name;
	}
}
