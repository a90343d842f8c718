/*
 * Light armoured car unit: a serializable UnitBase subclass whose id-taking constructors supply
 * the LightArmouredCar type and whose GetClassName returns that fixed name.
 */
using UnityEngine;
using System;

[Serializable]
public class LightArmouredCar : UnitBase
{
    public LightArmouredCar(int id, int trainingBuildingId, int slot)
        : base(id, UnitBase.UnitType.LightArmouredCar, trainingBuildingId, slot) { }

    public LightArmouredCar() { }

    public LightArmouredCar(int id)
        : base(id, UnitBase.UnitType.LightArmouredCar) { }

    public LightArmouredCar(LightArmouredCar previous)
        : base(previous) { }
		
	public override string GetClassName()
	{
		return typeof(LightArmouredCar).Name;
	}
}
