/*
 * A UnitBase subclass whose constructors stamp UnitType.Rifleman and whose GetClassName reports
 * "Rifleman".
 */
using System;

[Serializable]
public class Rifleman : UnitBase
{
	public Rifleman(int id, int trainingBuildingId, int slot)
		: base(id, UnitType.Rifleman, trainingBuildingId, slot)
	{
	}

	/// <summary>
	/// Rifleman is also the enum default, so the type already matches here.
	/// </summary>
	public Rifleman():base()
	{
	}

	public Rifleman(int id):base(id, UnitType.Rifleman)
	{
	}

	public Rifleman(Rifleman previous):base(previous)
	{
	}

	public override string GetClassName()
	{
		return typeof(Rifleman).Name;
	}
}
