/*
 * Bomb robot unit that only presets its unit type and reports a fixed class name.
 */
using UnityEngine;
using System;

[Serializable]
public class BombRobot : UnitBase
{
    public BombRobot(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.BombRobot, trainingBuildingId, slot) { }

    public BombRobot() { }

    public BombRobot(int id)
        : base(id, UnitBase.UnitType.BombRobot) { }

    public BombRobot(BombRobot previous)
        : base(previous) { }
		
	/// <summary>
	/// typeof is resolved at compile time, so even an instance of a subclass would still report
	/// "BombRobot".
	/// </summary>
	public override string GetClassName()
	{
		return typeof(BombRobot).Name;
	}
}
