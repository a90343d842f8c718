/*
 * Holds the state shared by every unit: its type, id, side, training building and slot, plus a
 * last recorded leader position and time for canyon shooting. Training time and price come from
 * GVar using the unit's size level. For player units that level is read from the player base by
 * slot. For enemies it is read from the enemy base under the DEATHOFALLY map type. Subclasses only
 * choose the type and the name.
 */
using System;

[Serializable]
public class UnitBase
{
	/// <summary>
	/// NONE is listed last, so the default value 0 of a UnitType field is Rifleman, not NONE.
	/// </summary>
	public enum UnitType {Rifleman, Grenadier, Raider, MissileTrooper, Paratrooper, LightArmouredCar, ArmouredFightingVehicle, BombRobot, MainBattleTank, MissileTank, AttackHelicopter, Drone, Gunship, Jetpack, Hovercraft, NONE}
	
	public UnitType unitType;
	
	public int id;
	public bool isEnemy;
	public int trainingBuildingId;
	public int slot;
	private float lastLeaderPositionToCanyonShootingX;
	private float lastLeaderPositionToCanyonShootingY;
	private float lastLeaderPositionToCanyonShootingZ;
	private float lastTimeSetLeaderPositionToCanyonShooting;
	
	public UnitBase(int newId, UnitType uType, int trainingBuildingId, int slot)
	{
		id=newId;
		unitType=uType;
		this.trainingBuildingId = trainingBuildingId;
		this.slot = slot;
	}
	
	public UnitBase(int newId, UnitType uType)
	{
		id=newId;
		unitType=uType;
	}
	
	public UnitBase()
	{
	}
	
	/// <summary>
	/// Copies identity and side but not the canyon-shooting position and time, which restart at
	/// zero.
	/// </summary>
	public UnitBase(UnitBase oldUnitBase)
	{
		this.id = oldUnitBase.id;
		this.unitType = oldUnitBase.unitType;
		this.trainingBuildingId = oldUnitBase.trainingBuildingId;
		this.isEnemy = oldUnitBase.isEnemy;
		this.slot = oldUnitBase.slot;
	}
	
	public int GetTrainTimeInSeconds()
	{
		return GVar.Instance.GetUnitTrainingTimeInSeconds(this.unitType, this.GetUnitSizeLevel());
	}
	
	public int GetTrainPrice()
	{
		return GVar.Instance.GetUnitTrainingPriceAtLevel(this.unitType, this.GetUnitSizeLevel());
	}
	
	public byte GetUnitDamageLevel()
	{
		// Player units look up levels per slot; enemy units ignore slot and use the fixed map type
		// instead.
		if(!isEnemy)
		{
			return GVar.Instance.GetPlayerBase().GetDamageLevelOfUnit(this.unitType, this.slot);
		}
		else
		{
			return GVar.Instance.enemyBase.GetDamageLevelOfUnit(this.unitType, EnemyBase.EnemyMapType.DEATHOFALLY);
		}
	}
	
	public byte GetUnitSizeLevel()
	{
		if(!isEnemy)
		{
			return GVar.Instance.GetPlayerBase().GetUnitSizeLevelOfUnit(this.unitType, this.slot);
		}
		else
		{
			return GVar.Instance.enemyBase.GetUnitSizeLevelOfUnit(this.unitType, EnemyBase.EnemyMapType.DEATHOFALLY);
		}
	}
	
	public virtual string GetClassName()
	{
		return typeof(UnitBase).Name;
	}
	
	/// <summary>
	/// Sets all four values in one call; the getters below only read them back.
	/// </summary>
	public void SetLastLeaderPositionToCanyonShooting(float x, float y, float z, float time)
	{
		lastLeaderPositionToCanyonShootingX = x;
		lastLeaderPositionToCanyonShootingY = y;
		lastLeaderPositionToCanyonShootingZ = z;
		lastTimeSetLeaderPositionToCanyonShooting = time;
	}
	
	public float GetLastLeaderPositionToCanyonShootingX()
	{
		return lastLeaderPositionToCanyonShootingX;
	}
	
	public float GetLastLeaderPositionToCanyonShootingY()
	{
		return lastLeaderPositionToCanyonShootingY;
	}
	
	public float GetLastLeaderPositionToCanyonShootingZ()
	{
		return lastLeaderPositionToCanyonShootingZ;
	}
	
	public float GetLastTimeSetLeaderPositionToCanyonShooting()
	{
		return lastTimeSetLeaderPositionToCanyonShooting;
	}
}
