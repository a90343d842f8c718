/*
 * A UnitBase subclass whose constructors stamp UnitType.MissileTank and whose GetClassName reports
 * "MissileTank".
 */
using UnityEngine;
using System;

[Serializable]
public class MissileTank : UnitBase
{	
	public MissileTank(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.MissileTank, trainingBuildingId, slot)
	{
	}
	
	public MissileTank():base()
	{
	}
	
	public MissileTank(int id):base(id, UnitType.MissileTank)
	{
	}
	
	/// <summary>
	/// Copies only the base fields, so the canyon-shooting position starts again at zero.
	/// </summary>
	public MissileTank(MissileTank previous):base(previous)
	{
	}
	
	public override string GetClassName()
	{
		return typeof(MissileTank).Name;
	}
}
