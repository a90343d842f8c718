using System;

// The research center: its level limits the blueprint boosts the player can buy.
[Serializable]
public class ResearchCenter : BuildingBase
{
	public ResearchCenter()
	{
	}

	public ResearchCenter(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.ResearchCenter, buildTime)
	{
	}

	public ResearchCenter(ResearchCenter previous)
		: base(previous)
	{
	}

	public override string GetClassName()
	{
		return typeof(ResearchCenter).Name;
	}
}
