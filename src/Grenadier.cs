/*
 * Grenadier unit that forwards all construction to UnitBase with the Grenadier type.
 */
using UnityEngine;
using System;

[Serializable]
public class Grenadier : UnitBase
{
    public Grenadier(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.Grenadier, trainingBuildingId, slot) { }

    /// <summary>
    /// Passes no unit type, so it keeps whatever UnitBase's parameterless constructor sets.
    /// </summary>
    public Grenadier() { }

    public Grenadier(int id)
        : base(id, UnitBase.UnitType.Grenadier) { }

    public Grenadier(Grenadier previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(Grenadier).Name;
	}
}
