/*
 * Serializable UnitBase subclass for armoured fighting vehicles that adds no fields; its id-taking
 * constructors pass the ArmouredFightingVehicle unit type to the base so callers never supply it.
 */
using UnityEngine;
using System;

[Serializable]
public class ArmouredFightingVehicle : UnitBase
{
    public ArmouredFightingVehicle(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.ArmouredFightingVehicle, trainingBuildingId, slot) { }

    public ArmouredFightingVehicle() { }

    public ArmouredFightingVehicle(int id)
        : base(id, UnitBase.UnitType.ArmouredFightingVehicle) { }

    public ArmouredFightingVehicle(ArmouredFightingVehicle previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(ArmouredFightingVehicle).Name;
	}
}
