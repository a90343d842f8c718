/*
 * Attack helicopter unit built on UnitBase, where every constructor defers to the base and only
 * the two id-taking ones fix the AttackHelicopter unit type.
 */
using UnityEngine;
using System;

[Serializable]
public class AttackHelicopter : UnitBase
{
    public AttackHelicopter(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.AttackHelicopter, trainingBuildingId, slot) { }

    public AttackHelicopter() { }

    public AttackHelicopter(int id)
        : base(id, UnitBase.UnitType.AttackHelicopter) { }

    public AttackHelicopter(AttackHelicopter previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(AttackHelicopter).Name;
	}
}
