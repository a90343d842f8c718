/*
 * A UnitBase subclass whose constructors stamp UnitType.Paratrooper and whose GetClassName reports
 * "Paratrooper".
 */
using System;

[Serializable]
public class Paratrooper : UnitBase
{
	/// <summary>
	/// Slot selects the player-side level lookups in UnitBase.
	/// </summary>
	public Paratrooper(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.Paratrooper, trainingBuildingId, slot)
	{
	}
	
	public Paratrooper():base()
	{
	}
	
	public Paratrooper(int id):base(id, UnitType.Paratrooper)
	{
	}

	public Paratrooper(Paratrooper previous):base(previous)
	{
	}

	public override string GetClassName()
	{
		return typeof(Paratrooper).Name;
	}
}
