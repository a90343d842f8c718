using System;

// The reserve building: it holds defending infantry of one chosen type.
[Serializable]
public class Reserve : BuildingBase
{
	// The defenders it sends out when its base is attacked.
	public UnitBase.UnitType unitType = UnitBase.UnitType.Rifleman;

	public Reserve()
	{
	}

	public Reserve(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.Reserve, buildTime)
	{
	}

	public Reserve(Reserve previous)
		: base(previous)
	{
		unitType = previous.unitType;
	}

	public override string GetClassName()
	{
		return typeof(Reserve).Name;
	}
}
