/*
 * Keeps the list of buildings on the current map and routes game logic to them. Each entry is a
 * BuildingObject that pairs a scene GameObject with its BuildingBase data. FixedUpdate ticks every
 * entry unless the game is paused or a battle in an enemy or replay HQ has ended. Most public
 * methods find a building by id with a linear scan and forward the call, while area hits and EMP
 * filter buildings by state and radius before acting. Battle cards start coroutines that wait in
 * fixed steps, then play a particle, apply damage or EMP, and drop a decal. Start must run before
 * AddBuilding, and InitBattleRandom must run before any call that draws from battleRandom.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Jalvovik/GameLogic/BuildingController")]
public partial class BuildingController : MonoBehaviour
{	
	/// <summary>
	/// Looked up by BuildingBase id with a linear scan. Most lookups stop at the first match, but
	/// HideBuildingMuzzleFlames, ActivateBuildingDynamicParticleSystem and RearmMine visit every
	/// entry with that id.
	/// </summary>
	public List<BuildingObject> buildingList;
	
	/// <summary>
	/// Shared random source for artillery delays, shell offsets and seeds handed out by
	/// GetRandomSeedFromBattleRandom; it is only created by InitBattleRandom.
	/// </summary>
	public BattleRandom battleRandom;
	
	public GameObject projectileAAMissile;
	public GameObject projectileMortarBomb;

	/// <summary>
	/// Prefab cloned once per battle-card impact in WaitToCauseDamageWithBattleCard.
	/// </summary>
	public GameObject decal;

    // Use this for initialization
    void Start ()
	{
		// Start replaces whatever list was there, so buildings must be added only after Start has
		// run or they are dropped from the controller.
		buildingList = new List<BuildingObject>();
    }
	
	public void InitBattleRandom(int battleRandomSeed)
	{
		// Each call replaces the previous generator, so the draws that follow depend only on this
		// seed and the calls made after it.
		battleRandom = new BattleRandom(battleRandomSeed);
	}
	
	/// <summary>
	/// Needs the buildings to be registered first; buildings added after this call are not
	/// initialised by it.
	/// </summary>
	public void InitBuildingObjectsBattleRandom ()
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			buildingList[i].InitBattleRandom();
		}
	}
	
	public int GetRandomSeedFromBattleRandom ()
	{
		// Needs battleRandom set by InitBattleRandom; otherwise the field is null here.
		return battleRandom.Range(int.MinValue, int.MaxValue);
	}
	
	void FixedUpdate () 
	{
		// While paused, no building is ticked.
		if (ControllerHelper.resourceGUI.IsGamePaused())
		{
			
		}
		else
		{
			// In an enemy HQ or a replay, buildings stop ticking once the battle state is Ended.
			// In every other map mode they tick whatever the battle state is.
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq
			 || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
			{
				if (GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Ended)
				{
					
				}
				else
				{
					if (buildingList.Count > 0)
					{
						for (int i = 0; i < buildingList.Count; i++)
						{
							// Called from FixedUpdate, so buildings advance once per physics step,
							// not once per rendered frame.
							buildingList[i].Update();
						}
					}
				}
			}
			else
			{
				if (buildingList.Count > 0)
				{
					for (int i = 0; i < buildingList.Count; i++)
					{
						buildingList[i].Update();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Wraps the GameObject and its data, registers it with the touch handler, and then attaches
	/// GUI elements according to the actions the building supports. Every GUI element is anchored
	/// at the child named by GVar.Instance.GUITarget. Unity's FindChild returns null when that
	/// child is missing, so reading its position would then throw a NullReferenceException.
	/// </summary>
	public void AddBuilding(GameObject building, BuildingBase buildingBase, bool isDefensiveBuilding, bool isFromLevelStart)
	{
		BuildingObject buildingObject = new BuildingObject(building, buildingBase, isDefensiveBuilding);
		buildingList.Add(buildingObject);
		
		if (ControllerHelper.touchClicker != null)
		{
			// The touch handler is optional and is skipped when absent; the in-game GUI controller
			// used below is not checked for null.
			ControllerHelper.touchClicker.AddBuilding(building, buildingBase.id);
		}
		
		if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest))
		{
			ControllerHelper.inGameGUIController.SetupHarvestButtonToBuilding(building.transform.FindChild(GVar.Instance.GUITarget).position, buildingBase);
		}
		
		// The build and upgrade checks are separate ifs, so a building whose flags both report
		// true gets two timers. isFromLevelStart is passed unchanged to each timer setup.
		if (buildingBase.IsBuildingUnderWork())
		{
			ControllerHelper.inGameGUIController.SetupTimerToBuilding(building.transform.FindChild(GVar.Instance.GUITarget), buildingBase, 
				TimerHandler.TimerMode.Build, isFromLevelStart);
		}
		
		if (buildingBase.IsUpgradeUnderWork())
		{
			ControllerHelper.inGameGUIController.SetupTimerToBuilding(building.transform.FindChild(GVar.Instance.GUITarget), buildingBase, 
				TimerHandler.TimerMode.Upgrade, isFromLevelStart);
		}
		
		if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Train))
		{
			ControllerHelper.inGameGUIController.SetupTimerToTraining(building.transform.FindChild(GVar.Instance.GUITarget), buildingBase, isFromLevelStart);
		}
		
		if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Develop))
		{
			ControllerHelper.inGameGUIController.SetupTimerToDevelop(building.transform.FindChild(GVar.Instance.GUITarget), buildingBase, isFromLevelStart);
		}

        // Every building gets a bubble, whatever actions it supports.
        ControllerHelper.inGameGUIController.SetupBubbleToBuilding(building.transform.FindChild(GVar.Instance.GUITarget).position, buildingBase);
    }
	
	public void AddShootingTarget (GameObject target, Transform wrapper, UnitBase shootingTargetUnitBase, PeopleController.UnitObject unitObject)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			// The target goes to every building; which ones act on it is left to BuildingObject.
			buildingList[i].AddShootingTarget(target, wrapper, shootingTargetUnitBase, unitObject);
		}
	}
	
	public void SetBuildingState(int buildingId, BuildingBase.BuildingState buildingState)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				// Updates the stored data first and the scene object second, and only for the
				// first building with this id.
				buildingList[i].GetBuildingBase().SetBuildingState(buildingState, false);
				buildingList[i].SetBuildingState(buildingState);
				break;
			}
		}
	}
	
	public void HideBuildingMuzzleFlames(int buildingId)
	{
		// There is no break, so flames are hidden on every building with this id.
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				buildingList[i].HideMuzzleFlames();
			}
		}
	}
	
	public bool IsDefensiveBuilding(int buildingId)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				return buildingList[i].IsDefensiveBuilding();
			}
		}
		
		// Also returned for an unknown id, so callers cannot tell a missing building from a
		// non-defensive one.
		return false;
	}
	
	public void TakeHit (GameObject troop, UnitBase unitBase, int buildingId, float damageBonus)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			BuildingBase buildingBase = buildingList[i].GetBuildingBase();
			// Decorations are skipped, so a hit aimed at a decoration id does nothing.
			if (!buildingBase.isDecoration && buildingBase.id == buildingId)
			{
				// The hit direction runs from the building's centre point, computed from its
				// position and type, towards the troop.
				PeopleController.Direction tempDirection = PeopleController.CalculateNewDirectionZ(Functions.GetBuildingCenterPoint(buildingList[i].GetBuildingGameObject().transform.position, buildingBase.buildingType), troop.transform.position);
				// A single-target hit passes -1f for the last argument, where the area paths pass
				// a value from GetDamageReductionFromBuildingDistance.
				buildingList[i].TakeHit(unitBase, tempDirection, GVar.Instance.battleController, damageBonus, BattleCardBase.CardType.NONE, -1f);
				break;
			}
		}
	}

    public void TakeAreaHit(GameObject shooterGameObject, UnitBase unitBase, Vector3 centerPoint, float radius, Base.AreaDamageHitPositionLevel areaDamageHitPositionLevel, bool isHitFromEnemy, float damageBonus)
    {
        // Hits coming from the enemy side, or with no shooter object, affect no building, because
        // the shooter's position is needed for the direction.
        if (isHitFromEnemy == false && shooterGameObject != null)
        {
            for (int i = 0; i < buildingList.Count; i++)
            {
                BuildingBase buildingBase = buildingList[i].GetBuildingBase();
                // Decorations and buildings in the Hiding state cannot be hit by area damage.
                if (!buildingBase.isDecoration
                    && buildingBase.GetBuildingState() != BuildingBase.BuildingState.Hiding)
                {
                    bool isHitBuilding = false;

                    // GroundLevel tests the building against the area through
                    // Functions.IsBuildingInAreaHit. WrapperLevel and Part01Level both compare the
                    // distance from the centre to the wrapper transform, inclusively: with radius
                    // 3 and the wrapper exactly 3 units away, the building is hit. Any other level
                    // value leaves isHitBuilding false.
                    switch (areaDamageHitPositionLevel)
                    {
                        case Base.AreaDamageHitPositionLevel.GroundLevel:
                            if (Functions.IsBuildingInAreaHit(centerPoint, buildingList[i].GetBuildingGameObject(), buildingBase, radius))
                            {
                                isHitBuilding = true;
                            }
                            break;
                        case Base.AreaDamageHitPositionLevel.WrapperLevel:
                            if (Vector3.Distance(centerPoint, buildingList[i].GetWrapper().position) <= radius)
                            {
                                isHitBuilding = true;
                            }
                            break;
                        case Base.AreaDamageHitPositionLevel.Part01Level:
                            if (Vector3.Distance(centerPoint, buildingList[i].GetWrapper().position) <= radius)
                            {
                                isHitBuilding = true;
                            }
                            break;
                    }

                    if (isHitBuilding)
                    {
                        PeopleController.Direction tempDirection = PeopleController.CalculateNewDirectionZ(Functions.GetBuildingCenterPoint(buildingList[i].GetBuildingGameObject().transform.position, buildingBase.buildingType), shooterGameObject.transform.position);

                        // Only BombRobot hits get a distance-based damage reduction; any other
                        // unit, or a null unitBase, takes the -1f path.
                        if (unitBase != null
                            && unitBase.unitType == UnitBase.UnitType.BombRobot)
                        {
                            buildingList[i].TakeHit(unitBase, tempDirection, GVar.Instance.battleController, damageBonus, BattleCardBase.CardType.NONE, Functions.GetDamageReductionFromBuildingDistance(centerPoint, buildingList[i].GetBuildingGameObject(), buildingBase, radius));
                        }
                        else
                        {
                            buildingList[i].TakeHit(unitBase, tempDirection, GVar.Instance.battleController, damageBonus, BattleCardBase.CardType.NONE, -1f);
                        }
                    }
                }
            }
        }
    }

    public void TakeAreaHitFromBattleCard(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType)
    {
        // The default shake is strength 1 for 1 second, and a Nuke doubles both. The shake plays
        // even when no building is in range.
        float shakeStrength = 1.0f;
        float shakeDuration = 1.0f;
        if (cardType == BattleCardBase.CardType.Nuke)
        {
            shakeStrength = 2.0f;
            shakeDuration = 2.0f;
        }
        Functions.ShakeCamera(ControllerHelper.mainCamera.gameObject, shakeStrength, shakeDuration);

        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingBase buildingBase = buildingList[i].GetBuildingBase();
            // The filter is the same as for ground-level area hits: no decorations, no Hiding
            // buildings, and the building must pass IsBuildingInAreaHit for this radius.
            if (!buildingBase.isDecoration
                && buildingBase.GetBuildingState() != BuildingBase.BuildingState.Hiding
                && Functions.IsBuildingInAreaHit(centerPoint, buildingList[i].GetBuildingGameObject(), buildingBase, radius))
            {
                PeopleController.Direction tempDirection = PeopleController.CalculateNewDirectionZ(Functions.GetBuildingCenterPoint(buildingList[i].GetBuildingGameObject().transform.position, buildingBase.buildingType), centerPoint);
                // Only the Nuke scales damage by distance; every other card passes -1f. Card hits
                // carry no unit and a damage bonus of 0.
                float damageReduction = cardType == BattleCardBase.CardType.Nuke
                    ? Functions.GetDamageReductionFromBuildingDistance(centerPoint, buildingList[i].GetBuildingGameObject(), buildingBase, radius)
                    : -1f;
                buildingList[i].TakeHit(null, tempDirection, GVar.Instance.battleController, 0, cardType, damageReduction);
            }
        }
    }

    public void EMPBuildingsInArea(Vector3 centerPoint, float radius, BattleCardBase.CardType cardType)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingBase buildingBase = buildingList[i].GetBuildingBase();
            // Unlike the damage paths, decorations are not excluded here; only Hiding buildings
            // and those out of the area are skipped.
            if (buildingBase.GetBuildingState() != BuildingBase.BuildingState.Hiding
                && Functions.IsBuildingInAreaHit(centerPoint, buildingList[i].GetBuildingGameObject(), buildingBase, radius))
            {
                // The EMP duration comes from the card's level as stored on GVar's player base,
                // converted to seconds by GVar.
                buildingList[i].TakeEMPHit(GVar.Instance.GetBattleCardDurationInSeconds(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType)));
            }
        }
    }

    public void StartBattle ()
    {
	}

    public void EndBattle()
	{
        for (int i = 0; i < buildingList.Count; i++)
		{
			// Null entries in the list are skipped rather than stopping the loop.
			if (buildingList[i] != null)
			{
				buildingList[i].HandleBuildingInEnd(ControllerHelper.inGameGUIController);
			}
		}
	}

    public void HideShootingArea (GameObject target)
	{
		// Only turns off the renderer of the given object, if it has one; the building list is not
		// touched.
		if (target != null && target.GetComponent<Renderer>() != null)
		{
			target.GetComponent<Renderer>().enabled = false;
		}
	}

    public bool ActivateBuildingDynamicParticleSystem(int buildingId, int emitCount)
    {
        bool isSuccess = false;

        // A non-positive emitCount returns false without a search.
        if (emitCount > 0)
        {
            for (int i = 0; i < buildingList.Count; i++)
            {
                if (buildingList[i].GetBuildingBase().id == buildingId)
                {
                    // There is no break, so with duplicate ids the result reported is the one from
                    // the last match. An unknown id leaves the result false.
                    isSuccess = buildingList[i].ActivateBuildingDynamicParticleSystem01(emitCount);
                }
            }
        }

        return isSuccess;
    }
	
	public void ActivateCollectParticle(int buildingId, float amount)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				// Oil wells and vaults emit coins, supply buildings emit supplies, and the
				// alliance building emits alliance money. Any other type emits nothing.
				switch (buildingList[i].GetBuildingBase().buildingType)
				{
				case Base.BuildingType.OilWell:
				case Base.BuildingType.Vault:
					buildingList[i].InstantiateCollectParticle(GameResource.ResourceType.Coins, amount);
					break;
				case Base.BuildingType.SupplyFactory:
				case Base.BuildingType.SupplyDepot:
					buildingList[i].InstantiateCollectParticle(GameResource.ResourceType.Supplies, amount);
					break;
				case Base.BuildingType.AllianceBuilding:
					buildingList[i].InstantiateCollectParticle(GameResource.ResourceType.AllianceMoney, amount);
					break;
				}
			}
		}
	}
	
	public float GetResurrectionBuildingsMaxHealth()
	{
		// -1f is returned when no building has resurrection active, so callers can test for a
		// negative result.
		float maxHealth = -1f;
		for (int i = 0; i < buildingList.Count; i++)
		{
			// Health comes from GVar by type and level, not from the building's current state.
			// With two active buildings at 500 and 800, the result is 800.
			if (buildingList[i].IsBuildingResurrectionActive() && GVar.Instance.GetBuildingHealth(buildingList[i].GetBuildingBase().buildingType, buildingList[i].GetBuildingBase().level) > maxHealth)
			{
				maxHealth = GVar.Instance.GetBuildingHealth(buildingList[i].GetBuildingBase().buildingType, buildingList[i].GetBuildingBase().level);
			}
		}
		
		return maxHealth;
	}
	
	public Transform GetBuildingArea (int buildingId)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				return buildingList[i].GetBuildingArea();
			}
		}
		
		// Null for an unknown id; the same holds for the two lookups below.
		return null;
	}
	
	public GameObject GetBuildingGameObject (int buildingId)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				return buildingList[i].GetBuildingGameObject();
			}
		}
		
		return null;
	}

    public BuildingBase GetBuildingBase(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                return buildingList[i].GetBuildingBase();
            }
        }

        return null;
    }

    public void RemoveBuilding(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                // Destroy is deferred by Unity to the end of the frame, but the entry is removed
                // from the list at once. The break ends the loop straight after RemoveAt, so no
                // index shift is ever skipped over.
                Destroy(buildingList[i].GetBuildingGameObject());
                buildingList.RemoveAt(i);
                break;
            }
        }
    }

    public bool IsBuildingResurrectionActive (int buildingId)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				return buildingList[i].IsBuildingResurrectionActive();
			}
		}
		
		// Returns false for an unknown id as well as for an inactive one; the hiding check below
		// does the same.
		return false;
	}
	
	public bool IsBuildingHidingInResurrection (int buildingId)
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
			if (buildingList[i].GetBuildingBase().id == buildingId)
			{
				return buildingList[i].IsBuildingHidingInResurrection();
			}
		}
		
		return false;
	}
	
	public void AttackLogMessageDialogClosed () 
	{
		for (int i = 0; i < buildingList.Count; i++)
		{
            // Forwarded to every building, with no id filter.
            buildingList[i].AttackLogMessageDialogClosed();
		}
	}

    public void AddBuildingStartBoostParticle(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].AddBuildingStartBoostParticle();
                break;
            }
        }
    }

    public void AddBuildingBoostParticle(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].AddBuildingBoostParticle();
                break;
            }
        }
    }

    public void FreeTroopFollowToPoint(int buildingId, int slotId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].FreeTroopsFollowToPoint(slotId);
                break;
            }
        }
    }

    public void SetTroopToBuilding(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].SetTroopToBuilding();
                break;
            }
        }
    }

    public Transform GetTroopsFollowToPoint(int buildingId, int slotId, out bool isRandomPointLeader)
    {
        // Set before the search so the out value is assigned when no building matches and null is
        // returned.
        isRandomPointLeader = false;
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                return buildingList[i].GetTroopsFollowToPoint(slotId, out isRandomPointLeader);
            }
        }

        return null;
    }

    public Transform GetNewRandomTroopsFollowToPoint(int buildingId, int slotId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                return buildingList[i].GetNewRandomTroopsFollowToPoint(slotId);
            }
        }

        return null;
    }

    public void ResetTroopsFollowToPoints()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].ResetTroopsFollowToPoints();
        }
    }

    public void RearmMine(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                // There is no break, so every mine with this id is rearmed.
                buildingList[i].RearmMine();
            }
        }
    }
	
	public void SetSnowIfSnowTerrain()
	{
		for (int i = 0; i < buildingList.Count; i++)
        {
            // This method and the broadcasts down to CheckBuildingsSingUpgradeAndArmor apply to
            // every building, in list order.
            buildingList[i].SetSnowIfSnowTerrain();
        }
	}

    public void SetShadowColorRelatedToTerrain()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].SetShadowColorRelatedToTerrain();
        }
    }

    public void ChangeBuildingBoostParticleRelatedToTerrain()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].ChangeBuildingBoostParticleRelatedToTerrain();
        }
    }

    public void HideBoostParticles()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].HideBoostParticle();
        }
    }

    public void ShowBoostParticles()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].ShowBoostParticle();
        }
    }

    public void CheckBuildingsSingUpgradeAndArmor()
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            buildingList[i].CheckBuildingSingUpgradeAndArmor();
        }
    }

    /// <summary>
    /// This single-building version stops at the first building with the id.
    /// </summary>
    public void CheckBuildingSingUpgradeAndArmor(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].CheckBuildingSingUpgradeAndArmor();
                break;
            }
        }
    }

    public void SetBuildingGroundRelatedToArmorLevel(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].SetBuildingGroundRelatedToArmorLevel();
                break;
            }
        }
    }

    public void DoBlueprintParticle(int buildingId, BlueprintType blueprintType)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].DoBlueprintParticle(blueprintType);
                break;
            }
        }
    }

    public void UpdateBuildingBorderAreaCache(int buildingId)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                buildingList[i].UpdateBuildingBorderAreaCache();
                break;
            }
        }
    }

    public Vector3[] GetBuildingBorderArea(int buildingId, Vector2i point)
    {
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].GetBuildingBase().id == buildingId)
            {
                // The building's cached border area is passed to the current map's sort relative
                // to point, and then that same cache is converted to Unity vectors. It therefore
                // reflects the last UpdateBuildingBorderAreaCache call for this building.
                GVar.Instance.playerMap.GetCurrentMap().SortBuildingBorderArea(buildingList[i].buildingBorderAreaForCache, point);
                return TypeConverter.BasicToUnity(buildingList[i].buildingBorderAreaForCache);
            }
        }

        // An unknown id yields an empty array, not null.
        return new Vector3[0];
    }



    #region BattleCards

    /// <summary>
    /// The main blast lands at hitPoint at once. Then artilleryStrikeShellCount shells fall around
    /// it, each with its own random delay and random offset, and each starting a particle coroutine
    /// and a damage coroutine. battleRandom must already exist.
    /// </summary>
    public void BattleCardArtilleryStrike(Vector3 hitPoint)
    {
        //main hit
        StartCoroutine(WaitToInstantiateBattleCard(0.0f, hitPoint, BattleCardBase.CardType.ArtilleryStrike));
        StartCoroutine(WaitToCauseDamageWithBattleCard(0.0f, ControllerHelper.particleManager.GetBattleCardDelayToCauseDamage(BattleCardBase.CardType.ArtilleryStrike), hitPoint, BattleCardBase.CardType.ArtilleryStrike));

        //shells
        float shellDelaySeconds = 0.1f;
        float minDelaySeconds = 0.15f;
        float maxDelaySeconds = 0.25f;
        for (int i = 0; i < GVar.Instance.artilleryStrikeShellCount; i++)
        {
            // The delay window slides 0.1 s per shell: shell 0 falls in 0.15 to 0.25 s, shell 1 in
            // 0.25 to 0.35 s, shell 2 in 0.35 to 0.45 s. Later shells therefore always fall later
            // than the earlier windows.
            float delay = battleRandom.Range(minDelaySeconds, maxDelaySeconds);
            // The delay draw comes before the two offset draws for each shell, so the order of
            // draws from battleRandom is fixed per shell.
            Vector3 artilleryStrikeAreaPoint = GetRandomBattleCardDirection();
            StartCoroutine(WaitToInstantiateBattleCard(delay, hitPoint + artilleryStrikeAreaPoint, BattleCardBase.CardType.ArtilleryStrike));
            StartCoroutine(WaitToCauseDamageWithBattleCard(delay, ControllerHelper.particleManager.GetBattleCardDelayToCauseDamage(BattleCardBase.CardType.ArtilleryStrike), hitPoint + artilleryStrikeAreaPoint, BattleCardBase.CardType.ArtilleryStrike));

            minDelaySeconds += shellDelaySeconds;
            maxDelaySeconds += shellDelaySeconds;
        }
    }

    public void BattleCardAssault(Vector3 hitPoint, Vector3 effectPoint)
    {
        // If the prefab fails to load, the card has no effect at all: no particle, no charge and
        // no sound. Medic, Armour and Speed follow the same pattern.
        GameObject assaultParticle = Resources.Load(ParticleManager.battleCardAssault) as GameObject;
        if (assaultParticle != null)
        {
            // The effect is shown at effectPoint, while units are affected around hitPoint within
            // the card's radius from GVar.
            Instantiate(assaultParticle, effectPoint, assaultParticle.transform.rotation);
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.ChargeUnitsInArea(hitPoint, GVar.Instance.GetBattleCardAreaRadius(BattleCardBase.CardType.Assault), BattleCardBase.CardType.Assault);
            }
            ControllerHelper.soundManager.PlaySFX(BattleCardBase.CardType.Assault, SoundManager.SoundType.BattleCardActivate);
        }
    }

    public void BattleCardMedic(Vector3 hitPoint, Vector3 effectPoint)
    {
        GameObject medicParticle = Resources.Load(ParticleManager.battleCardMedic) as GameObject;
        if (medicParticle != null)
        {
            Instantiate(medicParticle, effectPoint, medicParticle.transform.rotation);
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.HealUnitsInArea(hitPoint, GVar.Instance.GetBattleCardAreaRadius(BattleCardBase.CardType.Medic), BattleCardBase.CardType.Medic);
            }
            ControllerHelper.soundManager.PlaySFX(BattleCardBase.CardType.Medic, SoundManager.SoundType.BattleCardActivate);
        }
    }

    public void BattleCardEMP(Vector3 hitPoint)
    {
        // EMP uses the same two coroutines as the Nuke; the damage coroutine turns it into an EMP
        // instead of damage.
        StartCoroutine(WaitToInstantiateBattleCard(0.0f, hitPoint, BattleCardBase.CardType.EMP));
        StartCoroutine(WaitToCauseDamageWithBattleCard(0.0f, ControllerHelper.particleManager.GetBattleCardDelayToCauseDamage(BattleCardBase.CardType.EMP), hitPoint, BattleCardBase.CardType.EMP));
    }

    public void BattleCardArmour(Vector3 hitPoint, Vector3 effectPoint)
    {
        GameObject armourParticle = Resources.Load(ParticleManager.battleCardArmour) as GameObject;
        if (armourParticle != null)
        {
            Instantiate(armourParticle, effectPoint, armourParticle.transform.rotation);
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.ArmouredUnitsInArea(hitPoint, GVar.Instance.GetBattleCardAreaRadius(BattleCardBase.CardType.Armour), BattleCardBase.CardType.Armour);
            }
            ControllerHelper.soundManager.PlaySFX(BattleCardBase.CardType.Armour, SoundManager.SoundType.BattleCardActivate);
        }
    }

    public void BattleCardSpeed(Vector3 hitPoint, Vector3 effectPoint)
    {
        GameObject speedParticle = Resources.Load(ParticleManager.battleCardSpeed) as GameObject;
        if (speedParticle != null)
        {
            Instantiate(speedParticle, effectPoint, speedParticle.transform.rotation);
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.SpeedUnitsInArea(hitPoint, GVar.Instance.GetBattleCardAreaRadius(BattleCardBase.CardType.Speed), BattleCardBase.CardType.Speed);
            }
            ControllerHelper.soundManager.PlaySFX(BattleCardBase.CardType.Speed, SoundManager.SoundType.BattleCardActivate);
        }
    }

    public void BattleCardNuke(Vector3 hitPoint)
    {
        StartCoroutine(WaitToInstantiateBattleCard(0.0f, hitPoint, BattleCardBase.CardType.Nuke));
        StartCoroutine(WaitToCauseDamageWithBattleCard(0.0f, ControllerHelper.particleManager.GetBattleCardDelayToCauseDamage(BattleCardBase.CardType.Nuke), hitPoint, BattleCardBase.CardType.Nuke));
    }

    IEnumerator WaitToInstantiateBattleCard(float seconds, Vector3 position, BattleCardBase.CardType cardType)
    {
        // Counts down by the fixed time step and waits one physics step per pass. A 0.2 s delay
        // with a 0.02 s step takes 10 passes, and a delay of 0 plays at once.
        while (seconds > 0)
        {
            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        ParticleSetInactive battleCardParticle = ControllerHelper.particleManager.GetBattleCardParticle(cardType);
        // When the particle manager has no particle for this card, neither the particle nor the
        // explosion sound plays.
        if (battleCardParticle != null)
        {
            battleCardParticle.PlayBattleCardParticle(position, ControllerHelper.particleManager.GetBattleCardDelayToSetInactive(cardType));

            ControllerHelper.soundManager.PlaySFX(cardType, SoundManager.SoundType.BattleCardExplosion);
        }
    }

    IEnumerator WaitToCauseDamageWithBattleCard(float seconds, float delayToCauseDamage, Vector3 position, BattleCardBase.CardType cardType)
    {
        float mySeconds = 0;
        // The total wait is the card's damage delay plus the extra delay, for example 0.3 s + 0.25
        // s = 0.55 s for an artillery shell.
        mySeconds = delayToCauseDamage;
        mySeconds += seconds;
        // The static DragDropBattleCard.disableDelay is only raised here, never lowered. With a
        // total of 1.5, a tweenTime of 0.5 and a current disableDelay of 0.8, it becomes 1.5 - 0.5
        // + 0.1 = 1.1.
        if (mySeconds > DragDropBattleCard.disableDelay && mySeconds > DragDropBattleCard.tweenTime)
        {
            DragDropBattleCard.disableDelay = mySeconds - DragDropBattleCard.tweenTime + 0.1f;
        }

        while (mySeconds > 0)
        {
            mySeconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // EMP only disables buildings. Every other card damages people first and buildings second,
        // each through the controller reachable from ControllerHelper.
        if (cardType == BattleCardBase.CardType.EMP)
        {
            if (ControllerHelper.buildingController != null)
            {
                ControllerHelper.buildingController.EMPBuildingsInArea(position, GVar.Instance.GetBattleCardAreaRadius(cardType), cardType);
            }
        }
        else
        {
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.TakeAreaHitFromBattleCard(position, GVar.Instance.GetBattleCardAreaRadius(cardType), cardType);
            }

            if (ControllerHelper.buildingController != null)
            {
                ControllerHelper.buildingController.TakeAreaHitFromBattleCard(position, GVar.Instance.GetBattleCardAreaRadius(cardType), cardType);
            }
        }

        #region decal
        // The decal is skipped on devices that Functions.IsLowiPhoneGeneration reports as low end.
        if (!Functions.IsLowiPhoneGeneration())
        {
            GameObject tempDecal = Instantiate(decal, position, decal.transform.rotation) as GameObject;
            tempDecal.transform.rotation = Quaternion.identity;
            // The rotation is reset and then turned 90 degrees about x, with a random yaw. The yaw
            // comes from UnityEngine.Random, not battleRandom, so it does not change the
            // battleRandom sequence.
            tempDecal.transform.Rotate(new Vector3(90.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f));
            // Nuke decals are three times the prefab scale; every other card keeps the prefab
            // scale.
            tempDecal.transform.localScale = tempDecal.transform.localScale * (cardType == BattleCardBase.CardType.Nuke ? 3.0f : 1.0f);
            tempDecal.SetActive(true);
        }
        #endregion
    }

    Vector3 GetRandomBattleCardDirection()
    {
        float minDirection = -4;
        float maxDirection = 4;
        // Makes two battleRandom draws per call, one for forward and one for right, each between
        // -4 and 4. The offset has no vertical part, so shells stay at the height of hitPoint.
        return (Vector3.forward * battleRandom.Range(minDirection, maxDirection)) + (Vector3.right * battleRandom.Range(minDirection, maxDirection));
    }

    #endregion BattleCards
}
