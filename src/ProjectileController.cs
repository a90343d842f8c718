using System.Collections;
using UnityEngine;

/*
 * Delivers the damage of a building's shot to the units: a shot with an area damage radius hits
 * every unit around the impact point, any other shot the unit it was aimed at. The damage can
 * land after a delay (the flight of the shot). Like the other controllers it gets a battle random
 * seeded at the start of each battle, the seed being recorded for the replay.
 */
public class ProjectileController : MonoBehaviour
{
	private BattleRandom battleRandom;

	public void InitBattleRandom(int battleRandomSeed)
	{
		battleRandom = new BattleRandom(battleRandomSeed);
	}

	public void DoDamageToPeopleCausedByBuilding(float delay, GameObject building, Transform buildingArea, BuildingBase buildingBase,
		GameObject shootingTarget, Vector3 hitPosition, float areaDamageRadius, float lightningBoltSingleTimeCounter)
	{
		if (delay > 0.0f)
		{
			StartCoroutine(DoDamageAfterDelay(delay, building, buildingArea, buildingBase, shootingTarget, hitPosition, areaDamageRadius, lightningBoltSingleTimeCounter));
		}
		else
		{
			DoDamage(building, buildingArea, buildingBase, shootingTarget, hitPosition, areaDamageRadius, lightningBoltSingleTimeCounter);
		}
	}

	private IEnumerator DoDamageAfterDelay(float delay, GameObject building, Transform buildingArea, BuildingBase buildingBase,
		GameObject shootingTarget, Vector3 hitPosition, float areaDamageRadius, float lightningBoltSingleTimeCounter)
	{
		yield return new WaitForSeconds(delay);

		DoDamage(building, buildingArea, buildingBase, shootingTarget, hitPosition, areaDamageRadius, lightningBoltSingleTimeCounter);
	}

	private void DoDamage(GameObject building, Transform buildingArea, BuildingBase buildingBase,
		GameObject shootingTarget, Vector3 hitPosition, float areaDamageRadius, float lightningBoltSingleTimeCounter)
	{
		if (areaDamageRadius > 0.0f)
		{
			ControllerHelper.peopleController.TakeAreaHitFromBuilding(building, buildingArea, buildingBase, hitPosition, areaDamageRadius,
				Base.AreaDamageHitPositionLevel.GroundLevel);
		}
		else if (shootingTarget != null)
		{
			ControllerHelper.peopleController.TakeHitFromBuilding(building, buildingArea, buildingBase, shootingTarget, lightningBoltSingleTimeCounter);
		}
	}
}
