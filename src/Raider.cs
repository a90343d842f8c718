/*
 * A UnitBase subclass whose constructors stamp UnitType.Raider and whose GetClassName reports
 * "Raider".
 */
using System;

[Serializable]
public class Raider : UnitBase
{
	public Raider(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.Raider, trainingBuildingId, slot)
	{
	}
	
	public Raider():base()
	{
	}
	
	public Raider(int id):base(id, UnitType.Raider)
	{
	}

	public Raider(Raider previous):base(previous)
	{
	}

	/// <summary>
	/// Being an override, this returns "Raider" even through a UnitBase reference.
	/// </summary>
	public override string GetClassName()
	{
		return typeof(Raider).Name;
	}
}
