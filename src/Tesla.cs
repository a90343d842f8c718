using System;

// The Tesla tower: it fires lightning from a load that each shot uses up and supplies refill.
[Serializable]
public class Tesla : BuildingBase
{
	// Shots left (teslaLoadedAmountMax when full) and whether it fires at several targets at once.
	public int loadedAmount;
	public bool singleOrMultipleFlag;

	public Tesla()
	{
	}

	public Tesla(int newId, DateTime buildTime)
		: base(newId, Base.BuildingType.Tesla, buildTime)
	{
		loadedAmount = GVar.Instance.teslaLoadedAmountMax;
	}

	public Tesla(Tesla previous)
		: base(previous)
	{
		loadedAmount = previous.loadedAmount;
		singleOrMultipleFlag = previous.singleOrMultipleFlag;
	}

	public override string GetClassName()
	{
		return typeof(Tesla).Name;
	}
}
