/*
 * Runs the battle-side life of player and enemy units: it creates unit GameObjects from per-type
 * prefabs, wraps them in UnitObject entries kept in unitList and enemyUnitList, and ties each new
 * unit into the other side's shooting-target lists. FixedUpdate drives everything each physics
 * tick: it updates every unit, marks dead player units as removed from the player base, and
 * releases queued player units from their slots one by one on a randomized timer. When the battle
 * ends in an enemy or replay HQ view, it switches the living units to their end state once and
 * then stops processing. When loading from the network in enemy HQ mode, it also reports player
 * unit tile positions to NetClient each tick.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Jalvovik/GameLogic/PeopleController")]
public partial class PeopleController : MonoBehaviour {
	public GameObject riflemanPrefab;
	public GameObject grenadierPrefab;
	public GameObject missileTrooperPrefab;
	public GameObject paratrooperPrefab;
	public GameObject lightArmouredCarPrefab;
	public GameObject armouredFightingVehiclePrefab;
	public GameObject bombRobotPrefab;
	public GameObject mainBattleTankPrefab;
	public GameObject missileTankPrefab;
	public GameObject attackHelicopterPrefab;
	public GameObject dronePrefab;
	public GameObject gunshipPrefab;
	public GameObject jetpackPrefab;
	public GameObject hovercraftPrefab;
	private static bool isDirectionNumberHelperInited = false;
	private static Dictionary<string, int> directionNumberHelper;
	private static bool isDirectionStringsInited = false;
	private static string[] directionStrings;
	/// <summary>
	/// Each entry pairs a player slot id with a countdown timer and a queue of movement or attack
	/// orders; FixedUpdate releases at most one order per entry per tick.
	/// </summary>
	private List<PathFindQueueList> pathFindQueues = new List<PathFindQueueList>(); // Must be without public visibility so it won't be seen from editor when saving is done
	/// <summary>
	/// Start replaces these three lists with empty ones, so anything placed in them before Start
	/// runs is discarded.
	/// </summary>
	public List<UnitObject> unitList;
	public List<UnitObject> enemyUnitList;
	public List<EnemyUnitSlot> enemyUnitSlots;
	/// <summary>
	/// Latch that makes the battle-end transition in FixedUpdate happen only once; it stays set
	/// until ResetIsUnitsSetToBattleEndState clears it.
	/// </summary>
	private bool isUnitsSetToBattleEndState = false;
	public GameObject troopGrenade;
	public GameObject troopMissile;
	public BattleRandom battleRandom;
	/// <summary>
	/// Shared across all instances; it only exists after InitEnemyUnitsBattleRandomForSeedRandom
	/// has been called.
	/// </summary>
	public static BattleRandom enemyUnitsBattleRandomForSeedRandom;
	private UnitObject[] leadersInBattleForIsLeaderIdling;

	private void Start () {
		unitList = new List<UnitObject>();
		enemyUnitList = new List<UnitObject>();
		enemyUnitSlots = new List<EnemyUnitSlot>();
	}
	
	/// <summary>
	/// battleRandom must be set here before FixedUpdate releases a slot order, before AddUnit takes
	/// the reserve/network path and before AddEnemyUnit is called, because those steps draw from it
	/// without a null check.
	/// </summary>
	public void InitBattleRandom(int battleRandomSeed) {
		this.battleRandom = new BattleRandom(battleRandomSeed);
	}

	public int GetRandomSeedFromBattleRandom() {
		// Consumes one draw from battleRandom, so calling this shifts every later draw in the same
		// battle.
		return this.battleRandom.Range(int.MinValue, int.MaxValue);
	}
	
	public static void InitEnemyUnitsBattleRandomForSeedRandom(int battleRandomSeed) {
		enemyUnitsBattleRandomForSeedRandom = new BattleRandom(battleRandomSeed);
	}

	public void ResetIsUnitsSetToBattleEndState() {
		isUnitsSetToBattleEndState = false;
	}

	private int enemyUnitId = 0;

	/// <summary>
	/// Order matters: pause check, then the ended-battle branch, which returns on every tick after
	/// the one-time switch, then unit updates, removal of the dead, slot queue release and network
	/// position sync.
	/// </summary>
	private void FixedUpdate () {
		if (ControllerHelper.resourceGUI.IsGamePaused()) {
			return;
		}
		if ((GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) && GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Ended) {
			if (isUnitsSetToBattleEndState == false) {
				isUnitsSetToBattleEndState = true;
				for (int j = 0; j < unitList.Count; ++j) {
					UnitObject.UnitState unitState = unitList[j].GetUnitState();
					// Units that are dead or counting down a bomb keep their current state instead
					// of being switched to the end state.
					if (unitState != UnitObject.UnitState.Dead && unitState != UnitObject.UnitState.BombCounting) {
						unitList[j].SetUnitToBattleEndState(ControllerHelper.inGameGUIController);
					}
				}
				for (int j = 0; j < enemyUnitList.Count; ++j) {
					UnitObject.UnitState unitState = enemyUnitList[j].GetUnitState();
					if (unitState != UnitObject.UnitState.Dead && unitState != UnitObject.UnitState.BombCounting) {
						enemyUnitList[j].SetUnitToBattleEndState(ControllerHelper.inGameGUIController);
					}
				}
			}
			return;
		}
		else {
			for (int j = 0; j < unitList.Count; ++j) {
				unitList[j].Update();
			}
			for (int j = 0; j < enemyUnitList.Count; ++j) {
				enemyUnitList[j].Update();
			}
		}

		// Remove dead units
		for (int j = 0; j < unitList.Count; ++j) {
			// Dead units stay in unitList and keep receiving Update calls; isRemoved only ensures
			// they are taken out of the player base's slot and unit records once.
			if (!unitList[j].isRemoved && unitList[j].GetUnitState() == UnitObject.UnitState.Dead) {
				GVar.Instance.GetPlayerBase().RemoveUnitFromSlot(unitList[j].GetUnitBase().id);
				GVar.Instance.GetPlayerBase().RemoveUnit(unitList[j].GetUnitBase().id);
				unitList[j].isRemoved = true;
			}
		}
		
		// Go through and update queueTimer on every slot.
		// Once queueTimer equals or is lower than 0 move first unit on the line slot pathFindQueue to it's target position
		// On the slot only player units so no need to check enemy party
		for (int i = 0; i < pathFindQueues.Count; ++i) {
			// The timer keeps falling even while the queue is empty, so it can be well below zero
			// when the next order arrives.
			pathFindQueues[i].pathFindQueueTimer -= Time.deltaTime;
			if (pathFindQueues[i].pathFindQueue.Count > 0 && pathFindQueues[i].pathFindQueueTimer <= 0f) {
				PathFindQueueItem pathFindQueueItem = pathFindQueues[i].pathFindQueue[0];
				// A landing unit at the head blocks its queue: adding deltaTime back cancels this
				// tick's decrement, so the timer stays frozen until the unit lands.
				if (pathFindQueueItem.unitObject.GetUnitState() == PeopleController.UnitObject.UnitState.Landing) {
					pathFindQueues[i].pathFindQueueTimer += Time.deltaTime;
				}
				else if (pathFindQueueItem.unitObject.GetUnitState() == UnitObject.UnitState.Dead) {
					if (pathFindQueueItem.unitObject != null) {
						pathFindQueueItem.unitObject.isInCommandQueue = false;
					}
					// The dead head is dropped and the timer is set to zero, so the next queued
					// unit is released on the following tick.
					pathFindQueues[i].pathFindQueue.RemoveAt(0);
					pathFindQueues[i].pathFindQueueTimer = 0f;
				}
				else {
					// An order with a shooting target sends the unit along a path to the building
					// and then sets the target; an order without one just walks the unit to
					// groundPos.
					if (pathFindQueueItem.unitObject != null && pathFindQueueItem.shootingTarget != null) {
						MakePathToBuilding(pathFindQueueItem.unitObject, pathFindQueueItem.buildingBase, true);
						pathFindQueueItem.unitObject.SetShootingTarget(pathFindQueueItem.shootingTarget, pathFindQueueItem.buildingBase, pathFindQueueItem.isLeader);
					}
					else {
						MakePathToMapPos(pathFindQueueItem.unitObject, pathFindQueueItem.groundPos);
					}

					if (pathFindQueueItem.unitObject != null) {
						pathFindQueueItem.unitObject.isInCommandQueue = false;
					}
					pathFindQueues[i].pathFindQueue.RemoveAt(0);
					
					// Reset time for next unit to get out from slot
					int amountInSlot = GVar.Instance.GetPlayerBase().UnitAmountInSlot(pathFindQueues[i].slotId);
					// The delay shrinks as the slot holds more units; for example, with 4 units in
					// the slot the next release comes after 0.125 to 0.25 seconds.
					pathFindQueues[i].pathFindQueueTimer = battleRandom.Range(0.5f / amountInSlot, 1f / amountInSlot);
				}
			}
		}

		// Every entry in unitList is sent, dead ones included, and the tile x and y are cast to
		// short before sending.
		if (GVar.Instance.loadFromNet && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq) {
			List<int> unitIds = new List<int>();
			List<short> xCoords = new List<short>();
			List<short> zCoords = new List<short>();

			for (int j = 0; j < unitList.Count; ++j) {
				Vector2i position = Positioner.GetPathPosFromWorldCoordinate(unitList[j].GetUnitGameObject().transform.position);
				
				unitIds.Add(unitList[j].unitUnitBase.id);
				xCoords.Add((short)position.x);
				zCoords.Add((short)position.y);
			}

			NetClient.SetUnitPositions(unitIds.ToArray(), xCoords.ToArray(), zCoords.ToArray());
		}
	}

	/// <summary>
	/// Destroys the GameObject and drops only the first matching entry; enemy units keep whatever
	/// shooting-target references they already hold.
	/// </summary>
	public void RemoveUnit(int unitId) {
		for (int i = 0; i < unitList.Count; ++i) {
			if (unitList[i].unitUnitBase.id == unitId) {
				UnityEngine.Object.Destroy(unitList[i].GetUnitGameObject());
				unitList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Any unit type not listed here falls back to the rifleman prefab.
	/// </summary>
	public GameObject GetUnitPrefab(UnitBase.UnitType unitType) {
		switch (unitType) {
		case UnitBase.UnitType.Rifleman:
			return riflemanPrefab;
		case UnitBase.UnitType.Grenadier:
			return grenadierPrefab;
		case UnitBase.UnitType.MissileTrooper:
			return missileTrooperPrefab;
		case UnitBase.UnitType.Paratrooper:
			return paratrooperPrefab;
		case UnitBase.UnitType.LightArmouredCar:
			return lightArmouredCarPrefab;
		case UnitBase.UnitType.ArmouredFightingVehicle:
			return armouredFightingVehiclePrefab;
		case UnitBase.UnitType.BombRobot:
			return bombRobotPrefab;
		case UnitBase.UnitType.MainBattleTank:
			return mainBattleTankPrefab;
		case UnitBase.UnitType.MissileTank:
			return missileTankPrefab;
		case UnitBase.UnitType.AttackHelicopter:
			return attackHelicopterPrefab;
		case UnitBase.UnitType.Drone:
			return dronePrefab;
		case UnitBase.UnitType.Gunship:
			return gunshipPrefab;
		case UnitBase.UnitType.Jetpack:
			return jetpackPrefab;
		case UnitBase.UnitType.Hovercraft:
			return hovercraftPrefab;
		default:
			return riflemanPrefab;
		}
	}
	
	/// <summary>
	/// With a building, a unit is spawned only outside the EnemyHq and ReplayHq modes; in those
	/// modes the call does nothing. Without a building, the unit is placed at deployPosition as a
	/// reserve or network deployment.
	/// </summary>
	public void AddUnit(UnitBase unitBase, GameObject buildingToFollow, int buildingId, bool isAddedWhenWorldIsCreated, int slot, Vector2i deployPosition = default(Vector2i)) {
		GameObject unitPrefab = GetUnitPrefab(unitBase.unitType);
		GameObject unitClone = null;
		UnitObject unitObject = null;

		if (buildingToFollow != null) { // If created from building
			if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq) {
				unitClone = UnityEngine.Object.Instantiate(unitPrefab, Positioner.GetZeroPointFivePosition(GetSpawnPoint(buildingToFollow.transform)), Quaternion.identity) as GameObject;
				unitObject = new UnitObject(unitClone, unitBase, buildingToFollow, buildingId, false, slot);
				if (unitObject == null) {
					return;
				}
				// Units restored when the world is built appear scattered around the building's
				// follow point; freshly produced ones appear scattered around the spawn point and
				// then walk there.
				if (isAddedWhenWorldIsCreated == true && unitObject.GetBuildingTroopsFollowToPoint() != null) {
					Vector3 agrPosition = unitObject.GetBuildingTroopsFollowToPoint().position;
					if (unitBase.unitType == UnitBase.UnitType.Drone) {
						// Scatter uses UnityEngine.Random rather than battleRandom, so home-base
						// spawns don't advance the battle sequence; drones spread up to 0.75 units
						// on each axis, other types up to 0.5.
						agrPosition.x += UnityEngine.Random.Range(-0.75f, 0.75f);
						agrPosition.z += UnityEngine.Random.Range(-0.75f, 0.75f);
					}
					else {
						agrPosition.x += UnityEngine.Random.Range(-0.5f, 0.5f);
						agrPosition.z += UnityEngine.Random.Range(-0.5f, 0.5f);
					}
					unitClone.transform.position = agrPosition;
				}
				else {
					Vector3 agrPosition = unitClone.transform.position;
					if (unitBase.unitType == UnitBase.UnitType.Drone) {
						agrPosition.x += UnityEngine.Random.Range(-0.75f, 0.75f);
						agrPosition.z += UnityEngine.Random.Range(-0.75f, 0.75f);
					}
					else {
						agrPosition.x += UnityEngine.Random.Range(-0.5f, 0.5f);
						agrPosition.z += UnityEngine.Random.Range(-0.5f, 0.5f);
					}
					unitClone.transform.position = agrPosition;
				}
	
				// Add shooting target
				if (ControllerHelper.buildingController != null) {
					Transform unitHeadTransform = unitClone.transform.FindChild("MovingPlane/Wrapper");
					ControllerHelper.buildingController.AddShootingTarget(unitClone, unitHeadTransform, unitBase, unitObject);
				}
	
				Functions.SetupBuildingAndTroopsMovingPlane(unitObject.GetUnitGameObject());
	
				// Start moving to right positions
				Vector2i startPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetUnitGameObject().transform.position);
				AStar.Point3D startPos3D = new AStar.Point3D(startPos.x, startPos.y, 0);
				if (unitObject.GetBuildingTroopsFollowToPoint() != null) {
					Vector2i destPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetBuildingTroopsFollowToPoint().position);
					AStar.Point3D destPos3D = startPos3D;
					// The walk target is a random point near the follow point, chosen per unit
					// type, so grouped units don't all stop on the same tile.
					destPos3D = GetRandomDestPoint(destPos, unitObject.unitUnitBase.unitType);
					unitObject.StartNewPath(startPos3D, destPos3D);
				}
				
				unitList.Add(unitObject);

				// Play SFX
				if (!isAddedWhenWorldIsCreated && ControllerHelper.soundManager != null) {
					BuildingBase fromBuilding = GVar.Instance.GetCurrentBase().GetBuildingWithId(buildingId);
					if (fromBuilding != null) {
						ControllerHelper.soundManager.PlaySFX(fromBuilding.buildingType, SoundManager.SoundType.UnitReady);
					}
				}
	
				// If building editor is open, then hide new unit.
				if (ControllerHelper.touchClicker.GetBaseEditorMode() != BaseEditorMode.Normal) {
					unitClone.SetActive(false);
				}
			}
		}
		else { // If created from reserve menu or NetClient
			Vector3 agrPosition = Positioner.GetWorldCoordinateFromMapPosition(deployPosition);
			// The deployment scatter draws from battleRandom, so its values depend on, and change,
			// the battle's random sequence.
			agrPosition.x += battleRandom.Range(-2, 2);
			agrPosition.z += battleRandom.Range(-2, 2);
			unitClone = UnityEngine.Object.Instantiate(unitPrefab, agrPosition, Quaternion.identity) as GameObject;
			unitObject = new UnitObject(unitClone, unitBase, null, -1, false, slot);
			
			// Add shooting target
			if (ControllerHelper.buildingController != null) {
				Transform unitHeadTransform = unitClone.transform.FindChild("MovingPlane/Wrapper");
				ControllerHelper.buildingController.AddShootingTarget(unitClone, unitHeadTransform, unitBase, unitObject);
			}
			
			Functions.SetupBuildingAndTroopsMovingPlane(unitObject.GetUnitGameObject());

			Vector2i startPos = Positioner.GetPathPosFromWorldCoordinate(unitObject.GetUnitGameObject().transform.position);
			AStar.Point3D startPos3D = new AStar.Point3D(startPos.x, startPos.y, 0);
			// Start and destination are the same tile, so the unit stays where it was deployed
			// until it receives an order.
			unitObject.StartNewPath(startPos3D, startPos3D);

			unitObject.SetDeployAnimationDirection();
			
			unitList.Add(unitObject);
			
			// A paratrooper starts in the Landing state, which also holds back its slot's queue in
			// FixedUpdate until it lands.
			if (unitObject.unitUnitBase.unitType == UnitBase.UnitType.Paratrooper) {
				unitObject.InitParachute();
				unitObject.SetUnitState(UnitObject.UnitState.Landing);
			}
			else {
				unitObject.SetUnitState(UnitObject.UnitState.AttackIdle);
			}

			// Registration goes both ways: the enemies can target the new unit, and the new unit
			// can target the existing enemies.
			AddPlayerUnitToEnemyShootingTargetUnits(unitObject);
			AddEnemyUnitsToPlayerShootingTargetUnit(unitObject);
		}
	}

	public void AddEnemyUnit(UnitBase unitBase, GameObject buildingToFollow, int buildingId) {
		AddEnemyUnit(unitBase, buildingToFollow, buildingId, false);
	}
	
	/// <summary>
	/// Mutates the passed UnitBase by marking it as an enemy. The battleRandom draws happen in a
	/// fixed order (angle, then distance), so changing that order changes every later random result
	/// in the battle.
	/// </summary>
	public void AddEnemyUnit(UnitBase unitBase, GameObject buildingToFollow, int buildingId, bool isReserveBoosted) {
		unitBase.isEnemy = true;
		
		GameObject unitPrefab = GetUnitPrefab(unitBase.unitType);

		Vector3 startPos = Positioner.GetZeroPointFivePosition(GetSpawnPoint(buildingToFollow.transform));
		UnityEngine.Quaternion randomRotation = Quaternion.AngleAxis(battleRandom.Range(0f, 359f), Vector3.up);
		Vector3 randomOffset = (randomRotation * Vector3.forward).normalized;
		// The offset is a random direction scaled by a length of 0 to 2; for example, an angle of
		// 90 degrees with a length of 1.5 puts the unit 1.5 units along +x from the spawn point.
		randomOffset *= battleRandom.Range(0f, 2f);

		GameObject unitClone = UnityEngine.Object.Instantiate(unitPrefab, startPos + randomOffset, Quaternion.identity) as GameObject;
		UnitObject unitObject = new UnitObject(unitClone, unitBase, buildingToFollow, buildingId, true, 1, isReserveBoosted);

		Functions.SetupBuildingAndTroopsMovingPlane(unitObject.GetUnitGameObject());

		// A path to its own tile leaves the enemy standing at the spawn until its AI or an order
		// moves it.
		MakePathToMapPos(unitObject, Positioner.GetMapPositionFromWorldCoordinate(unitClone.transform.position));
		unitObject.SetUnitState(UnitObject.UnitState.AttackIdle);
		unitObject.InitLastDirection(PeopleController.Direction.SW);
		// Health is scaled from the original value; for example, an original of 100 with a factor
		// of 1.5 gives 150.
		unitObject.SetNewHealthToUnit(unitObject.GetOriginalHealth() * GVar.Instance.reserveTroopsHealthFactor);
		enemyUnitList.Add(unitObject);

		AddEnemyUnitToSlot(unitObject.GetUnitGameObject(), buildingId);
		AddEnemyUnitToPlayerShootingTargetUnits(unitObject);
		AddPlayerUnitsToEnemyShootingTargetUnit(unitObject);
	}
	
	/// <summary>
	/// Enemy units are grouped by their source building, and a slot is created for a building the
	/// first time one of its units arrives.
	/// </summary>
	private void AddEnemyUnitToSlot(GameObject unitGameObject, int buildingId) {
		int slotIndex = GetEnemySlotIndexWhereUnitBelong(buildingId);
		if (slotIndex >= 0) {
			enemyUnitSlots[slotIndex].AddUnit(unitGameObject);
		}
		else {
			enemyUnitSlots.Add(new EnemyUnitSlot(buildingId));
			enemyUnitSlots[enemyUnitSlots.Count - 1].AddUnit(unitGameObject);
		}
	}

	/// <summary>
	/// Returns -1 when no slot has this building id.
	/// </summary>
	public int GetEnemySlotIndexWhereUnitBelong(int buildingId) {
		int slotIndex = -1;
		for (int i = 0; i < enemyUnitSlots.Count; ++i) {
			if (enemyUnitSlots[i].buildingId == buildingId) {
				slotIndex = i;
				break;
			}
		}
		return slotIndex;
	}

	/// <summary>
	/// Searches every slot's unit list and returns the first slot containing this GameObject, or -1
	/// if none does.
	/// </summary>
	public int GetEnemySlotIndexWhereUnitBelong(GameObject unitGameObject) {
		int slotIndex = -1;
		for (int i = 0; i < enemyUnitSlots.Count; ++i) {
			for (int j = 0; j < enemyUnitSlots[i].unitGameObjects.Count; ++j) {
				if (enemyUnitSlots[i].unitGameObjects[j] == unitGameObject) {
					return i;
				}
			}
		}
		return slotIndex;
	}

	public void AddPlayerUnitToEnemyShootingTargetUnits(UnitObject playerUnitObject) {
		for (int i = 0; i < enemyUnitList.Count; ++i) {
			enemyUnitList[i].AddShootingTargetUnit(playerUnitObject.GetUnitGameObject(), playerUnitObject.GetUnitGameObject().transform.FindChild("MovingPlane/Wrapper"), playerUnitObject.GetUnitBase(), playerUnitObject);
		}
	}

	public void AddPlayerUnitsToEnemyShootingTargetUnit(UnitObject enemyUnitObject) {
		for (int i = 0; i < unitList.Count; ++i) {
			enemyUnitObject.AddShootingTargetUnit(unitList[i].GetUnitGameObject(), unitList[i].GetUnitGameObject().transform.FindChild("MovingPlane/Wrapper"), unitList[i].GetUnitBase(), unitList[i]);
		}
	}

	public void AddEnemyUnitToPlayerShootingTargetUnits(UnitObject enemyUnitObject) {
		for (int i = 0; i < unitList.Count; ++i) {
			unitList[i].AddShootingTargetUnit(enemyUnitObject.GetUnitGameObject(), enemyUnitObject.GetUnitGameObject().transform.FindChild("MovingPlane/Wrapper"), enemyUnitObject.GetUnitBase(), enemyUnitObject);
		}
	}

	public void AddEnemyUnitsToPlayerShootingTargetUnit(UnitObject playerUnitObject) {
		for (int i = 0; i < enemyUnitList.Count; ++i) {
			playerUnitObject.AddShootingTargetUnit(enemyUnitList[i].GetUnitGameObject(), enemyUnitList[i].GetUnitGameObject().transform.FindChild("MovingPlane/Wrapper"), enemyUnitList[i].GetUnitBase(), enemyUnitList[i]);
		}
	}

	/// <summary>
	/// Only player units following the moved building are notified; enemy units are not checked.
	/// </summary>
	public void BuildingHasMoved(int buildingId) {
		for (int i = 0; i < unitList.Count; ++i) {
			if (unitList[i].GetBuildingToFollowId() == buildingId) {
				unitList[i].BuildingHasMoved();
			}
		}
	}

	private Vector3 CalculateRandomSpawnPosition(Vector3 targetPos) {
		// Picks a point up to 2 units off the target on x and z at a fixed height of 0.35, using
		// battleRandom draws.
		return new Vector3(battleRandom.Range(-2f, 2f) + targetPos.x, 0.35f, battleRandom.Range(-2f, 2f) + targetPos.z);
	}

	private Vector3 GetSpawnPoint(Transform building) {
		// The building needs a child named SpawnPoint; if it is missing, the lookup returns null
		// and reading position throws.
		return building.FindChild("SpawnPoint").position;
	}
}
