/*
 * A UnitBase subclass whose constructors stamp UnitType.MainBattleTank and whose GetClassName
 * reports "MainBattleTank".
 */
using System;

[Serializable]
public class MainBattleTank : UnitBase
{	
	public MainBattleTank(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.MainBattleTank, trainingBuildingId, slot)
	{
	}
	
	/// <summary>
	/// Leaves unitType at its enum default, Rifleman, until it is set.
	/// </summary>
	public MainBattleTank():base()
	{
	}
	
	public MainBattleTank(int id):base(id, UnitType.MainBattleTank)
	{
	}

	public MainBattleTank(MainBattleTank previous):base(previous)
	{
	}
	
	public override string GetClassName()
	{
		return typeof(MainBattleTank).Name;
	}
}
