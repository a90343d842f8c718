/*
 * Jetpack unit built on UnitBase with a preset unit type.
 */
using UnityEngine;
using System;

[Serializable]
public class Jetpack : UnitBase
{
    public Jetpack(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.Jetpack, trainingBuildingId, slot) { }

    public Jetpack() { }

    public Jetpack(int id)
        : base(id, UnitBase.UnitType.Jetpack) { }

    public Jetpack(Jetpack previous)
        : base(previous) { }
		
	/// <summary>
	/// Returns the literal type name, not the runtime type, for any instance.
	/// </summary>
	public override string GetClassName()
	{
		return typeof(Jetpack).Name;
	}
}
