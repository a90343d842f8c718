/*
 * A UnitBase subclass whose constructors stamp UnitType.MissileTrooper and whose GetClassName
 * reports "MissileTrooper".
 */
using System;

[Serializable]
public class MissileTrooper : UnitBase
{	
	public MissileTrooper(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.MissileTrooper, trainingBuildingId, slot)
	{
	}
	
	public MissileTrooper():base()
	{
	}
	
	/// <summary>
	/// Leaves trainingBuildingId and slot at zero and isEnemy false.
	/// </summary>
	public MissileTrooper(int id):base(id, UnitType.MissileTrooper)
	{
	}
	
	public MissileTrooper(MissileTrooper previous):base(previous)
	{
	}
	
	public override string GetClassName()
	{
		return typeof(MissileTrooper).Name;
	}
}
