/*
 * Gunship unit type forwarding its constructors to UnitBase.
 */
using UnityEngine;
using System;

[Serializable]
public class Gunship : UnitBase
{
    /// <summary>
    /// Adds the training building id and slot to the base call alongside the Gunship type.
    /// </summary>
    public Gunship(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.Gunship, trainingBuildingId, slot) { }

    public Gunship() { }

    public Gunship(int id)
        : base(id, UnitBase.UnitType.Gunship) { }

    public Gunship(Gunship previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(Gunship).Name;
	}
}
