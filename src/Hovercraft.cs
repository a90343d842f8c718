/*
 * Hovercraft unit whose constructors all delegate to UnitBase.
 */
using UnityEngine;
using System;

[Serializable]
public class Hovercraft : UnitBase
{
    public Hovercraft(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.Hovercraft, trainingBuildingId, slot) { }

    public Hovercraft() { }

    /// <summary>
    /// Takes no training building or slot, using the two-argument base constructor instead.
    /// </summary>
    public Hovercraft(int id)
        : base(id, UnitBase.UnitType.Hovercraft) { }

    public Hovercraft(Hovercraft previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(Hovercraft).Name;
	}
}
