/*
 * Drone unit: a UnitBase subclass with a preset unit type and no state of its own.
 */
using UnityEngine;
using System;

[Serializable]
public class Drone : UnitBase
{
    public Drone(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.Drone, trainingBuildingId, slot) { }

    public Drone() { }

    public Drone(int id)
        : base(id, UnitBase.UnitType.Drone) { }

    /// <summary>
    /// Sets no unit type here, leaving that to the copy constructor of UnitBase.
    /// </summary>
    public Drone(Drone previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(Drone).Name;
	}
}
