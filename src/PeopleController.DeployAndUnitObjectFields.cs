using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// A class that holds people, VERY BIG CLASS, that still does not divided
/// to sub classes, basicly this class finds path to buildings and shoots them
/// until the building or the unit is destroyed, then it finds new destination.
/// </summary>
public partial class PeopleController : MonoBehaviour
{
	/// <summary>
	/// Calculates the change from start and destination position and
	/// returns resulting direction as Direction enumeratio.
	/// </summary>
	/// <param name="curPos">Starting position for calculation.</param>
	/// <param name="destPos">Ending position for calculation.</param>
	/// <returns>Calculated direction as Direction element.</returns>
	public static Direction CalculateNewDirection(Vector3 curPos, Vector3 destPos)
	{
		// Calculate destination vector from current position and destination position
	    float xSub = destPos.x - curPos.x;
		float ySub = destPos.y - curPos.y;

		// Calculate angle from the destination vector
		float a = Mathf.Atan(ySub/xSub)*180.0f/Mathf.PI;
		a = -(a-90.0f);
		if (xSub<0)
		{
			a += 180.0f;
		}
		
		// Return the correct direction according to the calculated angle
		if(a>348.74f || a<11.25f)
		{
			return Direction.N;
		}
		else
		{
			for(int i=0; i<15; i++)
			{
				if(a<33.75f+(i*22.5f))
				{
					return (Direction)(1+i);
				}
			}
			return Direction.N;
		}
	}	
	
	
	/// <summary>
	/// Gets the angle (in real values) from direction.
	/// </summary>
	/// <param name="direction">Direction as an enumeration.</param>
	/// <returns>Direction as angle in real values.</returns>
	public static float GetAngleFromDirection(Direction direction)
	{
		float val = 0.0f;
		
		for(int i=0; i<15; i++)
		{
			if(i==(int)direction)
			{
				break;
			}
			val += 22.5f;
		}
		return val;
	}
	
	/// <summary>
	/// Converts the direction enumeration to string.
	/// </summary>
	/// <returns>The direction element to string.</returns>
	/// <param name="direction">Direction element.</param>
	public static string DirectionEnumToString(Direction direction)
	{
		// Check if the direction string helper array is initialized
		if(!isDirectionStringsInited)
		{
			// Initialize the direction string helper array
			InitDirectionStrings();
		}
		
		// Check that if the direction strings length is good
		if(directionStrings.Length > (int)direction)
		{
			return directionStrings[(int)direction];
		}
		// Return empty string if the direction strings length is not good
		else
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Initializes the direction strings.
	/// </summary>
	private static void InitDirectionStrings()
	{
		// Allocate memory for the direction strings
		directionStrings = new string[16];
		
		// Add all direction enum values to the direction strings array
		for(int i=0; i < 16; i++)
		{
			directionStrings[i] = ((Direction)i).ToString();
		}
		
		// Set the direction strings array inited boolean flag
		isDirectionStringsInited = true;
	}
	
	/// <summary>
	/// Convert direction string to int using dictionary.
	/// </summary>
	/// <returns>Direction string as int based on direction strings enum.</returns>
	/// <param name="directionString">Direction string.</param>
	public static int DirectionStringToInt(string directionString)
	{
		// Check if the direction number helper dictionary is inited
		if(!isDirectionNumberHelperInited)
		{
			// Initialize the direction number helper dictionary
			InitDirectionNumberHelper();
		}
		
		// Check that if the direction number helper contains the key
		if(directionNumberHelper.ContainsKey(directionString))
		{
			return directionNumberHelper[directionString];
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Inits the direction number helper dictionary.
	/// </summary>
	private static void InitDirectionNumberHelper()
	{
		// Allocate memory for the dictionary
		directionNumberHelper = new Dictionary<string, int>();
		
		// Check that if the direction strings array is initialized
		if(!isDirectionStringsInited)
		{
			// Initialize the direction strings array
			InitDirectionStrings();
		}
		
		// Go through all direction strings
		for(int i=0; i<directionStrings.Length; i++)
		{
			// Save key value pairs to the dictionary
			directionNumberHelper[directionStrings[i]] = i;
		}
		
		// Set inited boolean flag
		isDirectionNumberHelperInited = true;
	}
	
	/// <summary>
	/// Starts the battle.
	/// </summary>
	public void StartBattle()
	{
	}
	
	/// <summary>
	/// Ends the battle.
	/// </summary>
	public void EndBattle()
	{
	}

	/// <summary>
	/// Deploies the unit slot.
	/// </summary>
	/// <param name="slot">Unit slot.</param>
	/// <param name="mapPosition">Map position.</param>
	public void DeployUnitSlot(int slot, Vector2i mapPosition)
	{
		// Check that if the slot is good
		if (slot <= 0)
		{
			return;
		}

		// Save replay command
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
		{
			// Setup replay parameters
			ReplayObject.ReplayCommandParameters replayParameters = new ReplayObject.ReplayCommandParameters(mapPosition, slot);
			
			// Take replay command
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.Deploy, replayParameters);
		}

        // Check if the selected object is not an aircraft
        if (GVar.Instance.GetUnitClassType(GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(slot)) != Base.ObjectClassType.Aircraft)
        {
            // Tweak deploy map position
            mapPosition = DeployMapPositionTweaking(mapPosition);
        }

		// Save unit type
		UnitBase.UnitType unitType = GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(slot);
		
		// Play sfx
		ControllerHelper.soundManager.PlaySFX(unitType, SoundManager.SoundType.Deploy, -1);

		// Get unit ids from the slot
		int[] unitIdsFromSlot = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slot);
		
		// Check that unit id array is not null
		if(unitIdsFromSlot != null)
		{
			// Go through all unit ids in the slot
			for (int j = 0; j < unitIdsFromSlot.Length; j++)
			{
				// Go through base units
				for (int k = 0; k < GVar.Instance.GetPlayerBase().baseUnits.Count; k++)
				{
					// Check that if the unit id matches
					if (GVar.Instance.GetPlayerBase().baseUnits[k].id == unitIdsFromSlot[j])
					{
						// Add unit
						AddUnit(GVar.Instance.GetPlayerBase().baseUnits[k], null, -1, false, slot, mapPosition);
					}
				}
			}

			// Set unit slot deployed in Base
			GVar.Instance.GetPlayerBase().SetUnitSlotDeployed(slot);
			
			// Check that if current map mode is enemy hq
			if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				// Set current unit slot number
				ControllerHelper.touchClicker.SetCurrentUnitSlotNumber(slot);
				
				// Set deployed icon
				ControllerHelper.battleSubMenu.SetDeployedIcon(slot, false);
				
				// Net game
				if (GVar.Instance.loadFromNet)
				{
					NetClient.SendDeployUnitCommand(slot);
				}
			}
		}
	}
	
	/// <summary>
	/// Deploies the tutorial own base attack troops.
	/// </summary>
	/// <param name="mapPosition">Map position.</param>
	/// <param name="count">Count.</param>
	public void DeployTutorialOwnBaseAttackTroops(Vector2i mapPosition, int count)
	{
		// Tweak deploy map position
		mapPosition = DeployMapPositionTweaking(mapPosition);
		
		// Go through count
		for (int i = 0; i < count; i++)
		{
			AddUnit(new Rifleman(i-10000), null, -1, false, 1, mapPosition);
		}
	}
	
	/// <summary>
	/// Deploies the map position tweaking. Check if the wanted deploy map position
	/// is occupied by a building or other obstacle, if so try to find close deploy position.
	/// </summary>
	/// <returns>Deploy map position.</returns>
	/// <param name="mapPosition">Wanted Map position.</param>
	private Vector2i DeployMapPositionTweaking(Vector2i mapPosition)
	{
		// Check the block type at the wanted deploy position and move the deploy position if needed
		HqMap.BlockType blockType = GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(mapPosition);
		if(blockType == HqMap.BlockType.Building)
		{
			int buildingId = GVar.Instance.playerMap.GetCurrentMap().GetBuildingIdAt(mapPosition);
			Vector3[] buildingArea = ControllerHelper.buildingController.GetBuildingBorderArea(buildingId, mapPosition);
			if(buildingArea != null && buildingArea.Length > 0)
			{
				mapPosition = new Vector2i((int)buildingArea[0].x, (int)buildingArea[0].y);
			}
		}
		else if(blockType == HqMap.BlockType.Canyon ||
				blockType == HqMap.BlockType.Blockage)
		{
			AStar.Point3D mapPoint = new AStar.Point3D(mapPosition.x, mapPosition.y, 0);
			int searchRadius = 1;
			while(!HqMap.world.PositionIsFree(mapPoint))
			{
				AStar.Point3D right = mapPoint + new AStar.Point3D(searchRadius, 0, 0);
				AStar.Point3D left = mapPoint + new AStar.Point3D(-searchRadius, 0, 0);
				AStar.Point3D up = mapPoint + new AStar.Point3D(0, searchRadius, 0);
				AStar.Point3D down = mapPoint + new AStar.Point3D(0, -searchRadius, 0);
				
				if(HqMap.world.PositionIsFree(right))
				{
					mapPoint = right;
				}
				else if(HqMap.world.PositionIsFree(left))
				{
					mapPoint = left;
				}
				else if(HqMap.world.PositionIsFree(up))
				{
					mapPoint = up;
				}
				else if(HqMap.world.PositionIsFree(down))
				{
					mapPoint = down;
				}
				
				searchRadius ++;
				if(searchRadius > 10000)
				{
					break;
				}
			}
			mapPosition = new Vector2i(mapPoint.X, mapPoint.Y);
		}
		return mapPosition;
	}
	
	/// <summary>
	/// Sets the new troops follow to point. It also sets the cooldown counter based on
	/// the given variable if the counter should be reset.
	/// </summary>
	/// <param name="unitSlotId">Unit slot identifier.</param>
	/// <param name="troopsFollowToPoint">Troops follow to point.</param>
	/// <param name="resetCooldownToFindNewPoint">If set to <c>true</c> reset cooldown to find new point.</param>
	public void SetNewTroopsFollowToPoint(int unitSlotId, Transform troopsFollowToPoint, bool resetCooldownToFindNewPoint)
	{
		int[] unitIdsForSlot = GVar.Instance.GetCurrentBase().GetUnitIdsFromSlot(unitSlotId);
		for(int j=0; j<unitIdsForSlot.Length; j++)
		{
			for(int k=0; k<unitList.Count; k++)
			{
				if(unitList[k].GetUnitBase().id == unitIdsForSlot[j])
				{
					unitList[k].SetNewTroopsFollowToPoint(troopsFollowToPoint, resetCooldownToFindNewPoint);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the troops follow to points. All unit objects will reset their
	/// cooldown counters to find a new point to follow, ai candidate will find
	/// the new point immediatelly, all other units will find new follow point
	/// when the counter reaches zero.
	/// </summary>
	public void ResetTroopsFollowToPoints()
	{
		// Reset building troops follow to points
		ControllerHelper.buildingController.ResetTroopsFollowToPoints();
		
		// Go through all unit objects
		for(int i=0; i<unitList.Count; i++)
		{
			unitList[i].InitTroopsFollowToPoint();
			unitList[i].ResetIdleMoveCooldownCounter();
		}
	}
	
	/// <summary>
	/// Highlights the troops from selected slots.
	/// </summary>
	/// <param name="slotNumbers">Slot numbers.</param>
	public void HighlightTroopsFromSlots(int[] slotNumbers)
	{
		// Check that if there is slot numbers
		if(slotNumbers.Length > 0)
		{
			List<int> troopIds = new List<int>();
			for(int i=0; i<slotNumbers.Length; i++)
			{
				// Get all unit ids into list
				int[] unitIdsFromSlot = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(slotNumbers[i]);
				for(int k=0; k<unitIdsFromSlot.Length; k++)
				{
					troopIds.Add(unitIdsFromSlot[k]);
				}
			}
			
			// Go through all unit objects
			for(int j=0; j<unitList.Count; j++)
			{
				// Reset boolean flag
				bool highlightUnit = false;
				
				// Go through all troop ids
				for(int k=0; k<troopIds.Count; k++)
				{
					if(unitList[j].GetUnitBase().id == troopIds[k])
					{
						highlightUnit = true;
					}
				}
				
				// Check if the unit should be highlighted
				if(highlightUnit)
				{
					if(unitList[j].GetPart01Sprite3dAnimated() != null)
					{
						unitList[j].GetPart01Sprite3dAnimated().SetColor(unitList[j].GetPart01Sprite3dAnimated().GetHighlightColor());
					}
					if(unitList[j].GetPart02Sprite3dAnimated() != null)
					{
						unitList[j].GetPart02Sprite3dAnimated().SetColor(unitList[j].GetPart02Sprite3dAnimated().GetHighlightColor());
					}
					if(unitList[j].GetPart03Sprite3dAnimated() != null)
					{
						unitList[j].GetPart03Sprite3dAnimated().SetColor(unitList[j].GetPart03Sprite3dAnimated().GetHighlightColor());
					}
				}
				else
				{
					if(unitList[j].GetPart01Sprite3dAnimated() != null)
					{
						unitList[j].GetPart01Sprite3dAnimated().SetColor(unitList[j].GetPart01Sprite3dAnimated().originalColor);
					}
					if(unitList[j].GetPart02Sprite3dAnimated() != null)
					{
						unitList[j].GetPart02Sprite3dAnimated().SetColor(unitList[j].GetPart02Sprite3dAnimated().originalColor);
					}
					if(unitList[j].GetPart03Sprite3dAnimated() != null)
					{
						unitList[j].GetPart03Sprite3dAnimated().SetColor(unitList[j].GetPart03Sprite3dAnimated().originalColor);
					}
				}
			}
		}
		else
		{
			// Go through all unit objects
			for(int j=0; j<unitList.Count; j++)
			{
				if(unitList[j].GetPart01Sprite3dAnimated() != null)
				{
					unitList[j].GetPart01Sprite3dAnimated().SetColor(unitList[j].GetPart01Sprite3dAnimated().originalColor);
				}
				if(unitList[j].GetPart02Sprite3dAnimated() != null)
				{
					unitList[j].GetPart02Sprite3dAnimated().SetColor(unitList[j].GetPart02Sprite3dAnimated().originalColor);
				}
				if(unitList[j].GetPart03Sprite3dAnimated() != null)
				{
					unitList[j].GetPart03Sprite3dAnimated().SetColor(unitList[j].GetPart03Sprite3dAnimated().originalColor);
				}
			}
		}
	}
	
	/// <summary>
	/// Determines whether single unit slot can take command specified unitSlotNumber.
	/// </summary>
	/// <returns><c>true</c> if this instance can unit slot take command the specified unitSlotNumber; otherwise, <c>false</c>.</returns>
	/// <param name="unitSlotNumber">Unit slot number.</param>
	public bool CanUnitSlotTakeCommand(int unitSlotNumber)
	{
		// Check what unit type is the unit from the selected slot
		if(GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(unitSlotNumber) == UnitBase.UnitType.BombRobot)
		{
			// Get unit ids from selected slot
			int[] unitIdsFromSlot = GVar.Instance.GetPlayerBase().GetUnitIdsFromSlot(unitSlotNumber);
			
			// Check that unit list is not null
			if(unitList != null)
			{
				// Go through the unit list
				for(int j=0; j<unitList.Count; j++)
				{
					// Go through the unit ids from selected slot
					for(int k=0; k<unitIdsFromSlot.Length; k++)
					{
						// Compare unit id
						if(unitList[j].GetUnitBase().id == unitIdsFromSlot[k])
						{
							// Check that what is the unit state
							if(unitList[j].GetUnitState() == UnitObject.UnitState.BombCounting)
							{
								// Return false
								return false;
							}
							
							break;
						}
					}
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Hides the people.
	/// </summary>
	public void HidePeople()
	{
		if(unitList != null)
		{
			// Go through all units
			for (int i=0; i<unitList.Count; i++)
			{
				unitList[i].GetUnitGameObject().SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the people.
	/// </summary>
	public void ShowPeople()
	{
		if(unitList != null)
		{
			// Go through all units
			for (int i=0; i<unitList.Count; i++)
			{
				unitList[i].GetUnitGameObject().SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Repositions the people.
	/// </summary>
	public void RepositionPeople()
	{
		if(unitList != null)
		{
			// Go through all units
			for (int i=0; i<unitList.Count; i++)
			{
				unitList[i].Reposition();
			}
		}
	}
	
	/// <summary>
	/// Changes the vehicle dust based on current ground material.
	/// </summary>
	public void ChangeVehicleDust()
	{
		if(unitList != null)
		{
			// Go through all units
			for (int i=0; i<unitList.Count; i++)
			{
				unitList[i].SetVehicleDust();
			}
		}
	}
	
	/// <summary>
	/// Spawns the troops from reserve after the given amount of seconds.
	/// </summary>
	/// <param name="seconds">Seconds.</param>
	/// <param name="buildingBase">Building base.</param>
	/// <param name="buildingGameObject">Building game object.</param>
	public void SpawnTroopsFromReserve(float seconds, BuildingBase buildingBase, GameObject buildingGameObject)
	{
        StartCoroutine(WaitToSpawnTroopsFromReserve(seconds, buildingBase, buildingGameObject));
	}

    /// <summary>
    /// Waits to spawn troops from reserve coroutine.
    /// </summary>
    /// <returns>The to spawn troops from reserve.</returns>
    /// <param name="seconds">Seconds.</param>
    /// <param name="buildingBase">Building base.</param>
    /// <param name="buildingGameObject">Building game object.</param>
    private IEnumerator WaitToSpawnTroopsFromReserve(float seconds, BuildingBase buildingBase, GameObject buildingGameObject)
    {
        // Spawn set amount of troops
        while (seconds > 0.0f)
        {
            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Check that building destroyed state is not true
        if(GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Started &&
           buildingBase != null &&
           buildingBase.GetBuildingState() != BuildingBase.BuildingState.Destroyed)
        {
            // Go through the amount of units that were left in reserve
            for(int i = 0; i < GVar.Instance.GetAmountOfUnitsOfTypeInReserveBuilding(((Reserve)buildingBase).unitType, buildingBase.level); i++)
            {
                // Check that if the building is boosted
                bool isBoosted = buildingBase.IsBoostActive();

                // Start coroutines to delay unit spawning
                StartCoroutine(WaitToSpawnTroopFromReserve(battleRandom.Range(0.0f, 1.0f), buildingBase, buildingGameObject, enemyUnitId, isBoosted));
                
                // Increase enemy unit id counter
                enemyUnitId++;
            }
        }
    }
	
	/// <summary>
	/// Gets the random destination point for the given unit type.
	/// </summary>
	/// <returns>The random destination point.</returns>
	/// <param name="destMapPosition">Dest map position.</param>
	/// <param name="unitType">Unit type.</param>
	public static AStar.Point3D GetRandomDestPoint(Vector2i destMapPosition, UnitBase.UnitType unitType)
	{
		int x1 = -1;
		int x2 = 2;
		int y1 = -1;
		int y2 = 2;
		if(unitType == UnitBase.UnitType.Drone)
		{
			x1 = -2;
			x2 = 3;
			y1 = -2;
			y2 = 3;
		}
        else if (unitType == UnitBase.UnitType.AttackHelicopter ||
                 unitType == UnitBase.UnitType.Gunship)
        {
            x1 = -1;
            x2 = 2;
            y1 = -1;
            y2 = 2;
        }
		else
		{
			if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(destMapPosition.x-1, destMapPosition.y))
			{
				x1 = 0;
			}
			if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(destMapPosition.x+1, destMapPosition.y))
			{
				x2 = 1;
			}
			
			if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(destMapPosition.x, destMapPosition.y-1))
			{
				y1 = 0;
			}
			if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(destMapPosition.x, destMapPosition.y+1))
			{
				y2 = 1;
			}
		}
		
		return new AStar.Point3D(destMapPosition.x + UnityEngine.Random.Range(x1, x2), 
		                         destMapPosition.y + UnityEngine.Random.Range(y1, y2), 
		                         0);
	}

    /// <summary>
    /// Waits to spawn troop from reserve coroutine.
    /// </summary>
    /// <returns>The to spawn troop from reserve.</returns>
    /// <param name="seconds">Seconds.</param>
    /// <param name="buildingBase">Building base.</param>
    /// <param name="buildingGameObject">Building game object.</param>
    /// <param name="unitId">Unit identifier.</param>
    /// <param name="isBoosted">If set to <c>true</c> is boosted.</param>
    private IEnumerator WaitToSpawnTroopFromReserve(float seconds, BuildingBase buildingBase, GameObject buildingGameObject, int unitId, bool isBoosted)
    {
        // Spawn set amount of troops
        while (seconds > 0.0f)
        {
            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        
        switch(((Reserve)buildingBase).unitType)
        {
            case UnitBase.UnitType.Rifleman:
                AddEnemyUnit(new Rifleman(unitId), buildingGameObject, buildingBase.id, isBoosted);
                break;
            case UnitBase.UnitType.Grenadier:
                AddEnemyUnit(new Grenadier(unitId), buildingGameObject, buildingBase.id, isBoosted);
                break;
            case UnitBase.UnitType.MissileTrooper:
                AddEnemyUnit(new MissileTrooper(unitId), buildingGameObject, buildingBase.id, isBoosted);
                break;
        }
    }
	
	/// <summary>
	/// Hides the reserve light after the given amount of seconds.
	/// </summary>
	/// <param name="seconds">Seconds.</param>
	/// <param name="part_Dynamic01GameObject">Part dynamic01 game object.</param>
	public void HideReserveLight(float seconds, GameObject part_Dynamic01GameObject)
	{
		StartCoroutine(WaitToHideReserveLight(seconds, part_Dynamic01GameObject));
	}
	
	/// <summary>
	/// Waits to hide reserve light.
	/// </summary>
	/// <returns>The to hide reserve light.</returns>
	/// <param name="seconds">Seconds.</param>
	/// <param name="part_Dynamic01GameObject">Part dynamic01 game object.</param>
	private IEnumerator WaitToHideReserveLight(float seconds, GameObject part_Dynamic01GameObject)
	{
        yield return new WaitForSeconds(seconds);
        if (part_Dynamic01GameObject != null)
		{
			part_Dynamic01GameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Called when this controller is destroyed, lets all units clean up.
	/// </summary>
	private void OnDestroy()
	{
		if(unitList != null)
		{
			// Go through all units
			for (int i=0; i<unitList.Count; i++)
			{
				unitList[i].OnDestroy();
			}
		}
		
		if(enemyUnitList != null)
		{
			// Go through all enemy units
			for (int j=0; j<enemyUnitList.Count; j++)
			{
				enemyUnitList[j].OnDestroy();
			}
		}
	}

	public partial class UnitObject
	{
		/// <summary>
		/// Boolean indicating whether this unit object is an enemy.
		/// </summary>
		private bool isEnemy;
		
		/// <summary>
		/// Cooldown counter for trying to make new path to destination (in ai battle).
		/// </summary>
		private float makeNewPathCooldownCounter;
		
		/// <summary>
		/// Boolean indicating whether this instance is shooting.
		/// </summary>
		private bool isShooting;
				
		/// <summary>
		/// Unit game object.
		/// </summary>
		private GameObject unitGameObject;
		
		/// <summary>
		/// Unit transfom.
		/// </summary>
		private Transform unitTransfom;
		
		/// <summary>
		/// Unit base.
		/// </summary>
		public UnitBase unitUnitBase;
		
		/// <summary>
		/// Building game object to follow.
		/// </summary>
		private GameObject buildingToFollow;
		
		/// <summary>
		/// Building to follow identifier.
		/// </summary>
		public int buildingToFollowId;
		
		/// <summary>
		/// Shooting target.
		/// </summary>
		private GameObject shootingTarget;
		
		/// <summary>
		/// Shooting target wrapper.
		/// </summary>
		private Transform shootingTargetWrapper;
		
		/// <summary>
		/// Shooting target building area.
		/// </summary>
		private Transform shootingTargetBuildingArea;
		
		/// <summary>
		/// Shooting target building.
		/// </summary>
		private BuildingBase shootingTargetBuildingBase;
		
		/// <summary>
		/// List of shooting target units.
		/// </summary>
		private List<ShootingTargetUnit> shootingTargetUnits;
		
		/// <summary>
		/// Shooting target unit.
		/// </summary>
		private GameObject shootingTargetUnit;
		
		/// <summary>
		/// Boolean indicating whether there is shooting target unit.
		/// </summary>
		private bool isThereShootingTargetUnit;
		
		/// <summary>
		/// Shooting target unit wrapper.
		/// </summary>
		private Transform shootingTargetUnitWrapper;
		
		/// <summary>
		/// Shooting target unit unit object.
		/// </summary>
		private UnitObject shootingTargetUnitUnitObject;
		
		/// <summary>
		/// Boolean is troops follow to point random leader.
		/// </summary>
		private bool isTroopsFollowToPointRandomLeader;
		
		/// <summary>
		/// Building troops follow to point.
		/// </summary>
		private Transform buildingTroopsFollowToPoint;
		
		/// <summary>
		/// Cooldown counter to change troops follow to point.
		/// </summary>
		private float cooldownCounterToChangeTroopsFollowToPoint;
		
		/// <summary>
		/// Array holding all the Sprite3dAnimated scripts.
		/// </summary>
		private Sprite3dAnimated[] spriteScripts;
		
		/// <summary>
		/// Boolean indicating whether this instance is in command queue.
		/// </summary>
		public bool isInCommandQueue;
		
		/// <summary>
		/// Damage of the unit.
		/// </summary>
		private Single unitDamage;
		
		/// <summary>
		/// Unit damage type.
		/// </summary>
		private Base.DamageType unitDamageType;
		
		#region Unit Direct Death Effect (EMP) variables
		/// <summary>
		/// Boolean indicating whether this instance has unit emp.
		/// </summary>
		private bool isUnitEMPOn = false;
		
		/// <summary>
		/// Unit EMP end delay seconds.
		/// </summary>
		private Single unitEMPEndDelay = 0.0f;
		
		/// <summary>
		/// EMP particle.
		/// </summary>
		private GameObject empParticle;
		#endregion
		
		#region Unit Bonus variables
		/// <summary>
		/// Boolean indicating whether this instance is any bonus on.
		/// </summary>
		private bool isAnyBonusOn = false;
		
		/// <summary>
		/// Boolean indicating whether this instance is unit damage bonus on.
		/// </summary>
		private bool isUnitDamageBonusOn = false;
		
		/// <summary>
		/// Unit damage bonus (percent based).
		/// </summary>
		private Single unitDamageBonus = 0.0f;
		
		/// <summary>
		/// Unit damage bonus end delay.
		/// </summary>
		private Single unitDamageBonusEndDelay;
		
		/// <summary>
		/// Boolean indicating whether this instance is unit fire rate bonus on.
		/// </summary>
		private bool isUnitFireRateBonusOn = false;
		
		/// <summary>
		/// Unit fire rate bonus (percent based).
		/// </summary>
		private Single unitFireRateBonus = 0.0f;
		
		/// <summary>
		/// Unit fire rate bonus end delay.
		/// </summary>
		private Single unitFireRateBonusEndDelay;
		
		/// <summary>
		/// Boolean indicating whether this instance is unit speed bonus on.
		/// </summary>
		private bool isUnitSpeedBonusOn = false;
		
		/// <summary>
		/// Unit speed bonus (percent based).
		/// </summary>
		private Single unitSpeedBonus = 0.0f;
		
		/// <summary>
		/// Unit speed bonus end delay.
		/// </summary>
		private Single unitSpeedBonusEndDelay;
		
		/// <summary>
		/// Boolean indicating whether this instance is unit armour bonus on.
		/// </summary>
		private bool isUnitArmourBonusOn = false;
		
		/// <summary>
		/// Unit armour bonus (percent based).
		/// </summary>
		private Single unitArmourBonus = 0.0f;
		
		/// <summary>
		/// Unit armour bonus end delay.
		/// </summary>
		private Single unitArmourBonusEndDelay;
		
		/// <summary>
		/// Boolean indicating whether this instance is unit health bonus on.
		/// </summary>
		private bool isUnitHealthBonusOn = false;
		
		/// <summary>
		/// Unit health bonus (percent based).
		/// </summary>
		private Single unitHealthBonus = 0.0f;
		
		/// <summary>
		/// Unit health bonus end delay.
		/// </summary>
		private Single unitHealthBonusEndDelay;
		
		/// <summary>
		/// Unit health bonus regeneration cooldown counter.
		/// </summary>
		private float unitHealthBonusRegenerationCooldownCounter = 0.0f;
		#endregion
		
		#region Shooting Variables
		#region cooldown time between shots variables
		/// <summary>
		/// Shooting cooldown time between shots.
		/// </summary>
		private Single shootingCooldownTimeBetweenShots;
		
		/// <summary>
		/// Repeating fire shots count.
		/// </summary>
		private int repeatingFireShotsCount;
		
		/// <summary>
		/// Shooting cooldown time (in seconds) between repeating fire.
		/// </summary>
		private Single shootingCooldownTimeBetweenRepeatingFire;
		
		/// <summary>
		/// Shooting distance (in unity units).
		/// </summary>
		private Single shootingDistance;
		
		/// <summary>
		/// Area damage radius.
		/// </summary>
		private Single areaDamageRadius;
		
		/// <summary>
		/// Distance of the shooting light from the unit center.
		/// </summary>
		private Single shootingLightDistanceFactorFromCenter;
		
		/// <summary>
		/// Cooldown counter for unit muzzle sprite.
		/// </summary>
		private Single muzzleCooldownCounter = 0.0f;
		
		/// <summary>
		/// Cooldown counter between single barrel shots.
		/// </summary>
		private Single singleBarrelCooldownCounterBetweenShots;
		
		/// <summary>
		/// Single barrel random cooldown time between shots.
		/// </summary>
		private Single singleBarrelRandomCooldownTimeBetweenShots;
		
		/// <summary>
		/// Cooldown counter between single barrel repeating fire.
		/// </summary>
		private Single singleBarrelCooldownCounterBetweenRepeatingFire;
		
		/// <summary>
		/// Single barrel random cooldown time between repeating fire.
		/// </summary>
		private Single singleBarrelRandomCooldownTimeBetweenRepeatingFire;
		
		/// <summary>
		/// Shots count for single barrel repeating fire.
		/// </summary>
		private int shotsCountSingleBarrel;
		
		/// <summary>
		/// Boolean indicating whether single barrel muzzle should be showed.
		/// </summary>
		private bool singleBarrelShowMuzzleFlag;
		
		/// <summary>
		/// Cooldown counter between double barrel shots.
		/// </summary>
		private Single doubleBarrelCooldownCounterBetweenShots;
		
		/// <summary>
		/// Double barrel random cooldown time between shots.
		/// </summary>
		private Single doubleBarrelRandomCooldownTimeBetweenShots;
		
		/// <summary>
		/// Cooldown counter between double barrel repeating fire.
		/// </summary>
		private Single doubleBarrelCooldownCounterBetweenRepeatingFire;
		
		/// <summary>
		/// Double barrel random cooldown time between repeating fire.
		/// </summary>
		private Single doubleBarrelRandomCooldownTimeBetweenRepeatingFire;
		
		/// <summary>
		/// Shots count for double barrel repeating fire.
		/// </summary>
		private int shotsCountDoubleBarrel;
		
		/// <summary>
		/// Boolean indicating whether double barrel muzzle should be showed.
		/// </summary>
		private bool doubleBarrelShowMuzzleFlag;
		
		/// <summary>
		/// Cooldown counter between projectile shots.
		/// </summary>
		private Single projectileCooldownCounterBetweenShots;
		
		/// <summary>
		/// Projectile random cooldown time between shots.
		/// </summary>
		private Single projectileRandomCooldownTimeBetweenShots;
		
		/// <summary>
		/// Cooldown counter between projectile repeating fire.
		/// </summary>
		private Single projectileCooldownCounterBetweenRepeatingFire;
		
		/// <summary>
		/// Projectile random cooldown time between repeating fire.
		/// </summary>
		private Single projectileRandomCooldownTimeBetweenRepeatingFire;
		
		/// <summary>
		/// Shots count for projectile repeating fire.
		/// </summary>
		private int shotsCountProjectile;

		/// <summary>
		/// Unit projectile.
		/// </summary>
		private GameObject projectile;
		
		/// <summary>
		/// Boolean indicating whether this instance is projectile.
		/// </summary>
		private bool isThereProjectile;
		#endregion
		#endregion
		
		/// <summary>
		/// List of building areas that this object is attacking or protecting.
		/// </summary>
		private GameObject[] buildingAreas;
		
		/// <summary>
		/// List of building ids that this object is attacking or protecting.
		/// </summary>
		private int[] buildingIds;
		
		/// <summary>
		/// The list of building bases.
		/// </summary>
		private BuildingBase[] buildingBases;
		
		/// <summary>
		/// Boolean indicating whether this instance is a leader.
		/// </summary>
		private bool isLeader;

		/// <summary>
		/// Boolean indicating whether this instance has tried to find target.
		/// </summary>
		private bool triedToFindTarget;
		
		/// <summary>
		/// Destination of the unit.
		/// </summary>
		public Vector2 destination;
		
		/// <summary>
		/// Starting position of the unit.
		/// </summary>
		public Vector2 start;
		
		/// <summary>
		/// Progress of the unit. When this value reaches 1, the unit has
		/// moved to its destination point.
		/// </summary>
		public float progress;
		
		///<summary>
		/// The currently followed path node.
		/// </summary>
		public AStar.SearchNode pathNode;
		
		/// <summary>
		/// Move speed of the unit.
		/// </summary>
		private float moveSpeed = 0.0f;
		
		/// <summary>
		/// Cooldown counter for trying to find new random path.
		/// </summary>
		private float idleMoveCooldownCounter;
		
		/// <summary>
		/// Last direction enum, used to avoid doing sprite changes when direction is old.
		/// </summary>
		private Direction lastDirectionEnum = Direction.Z;
		
		/// <summary>
		/// Last animation prefix part enum, used to avoid doing sprite changes when direction is old.
		/// </summary>
		private Sprite3dAnimated.AnimationPrefixPart lastAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.NONE;
		
		/// <summary>
		/// Boolean indicating whether this instance should check smooth turning move.
		/// </summary>
		private bool shouldCheckSmoothTurningMove = false;
		
		/// <summary>
		/// Wanted move direction.
		/// </summary>
		private Direction wantedMoveDirection;
		
		/// <summary>
		/// Smooth turning frame counter.
		/// </summary>
		private int smoothTurningFrameCounter = 0;
		
		/// <summary>
		/// Boolean indicating whether this instance should use double (double barrel) tank turret.
		/// </summary>
		private bool useDoubleBarrel = false;
		
		/// <summary>
		/// The health of the unit.
		/// </summary>
		private float health = 0.0f;
		
		/// <summary>
		/// Orignal max health of the unit (this will not change with bonuses).
		/// </summary>
		private float originalHealth = 0.0f;

		/// <summary>
		/// If unit is elite.
		/// </summary>
		private bool isElite = false;
		#region Jetpack Infantry variables
		#region Jetpack - HAX VARIABLES
		/// <summary>
		/// Fire burst.
		/// </summary>
		private Transform fireBurst;
		
		/// <summary>
		/// Jetpack trail particle.
		/// </summary>
		private ParticleSystem jetpackTrailParticle;
		
		/// <summary>
		/// Boolean indicating whether the jetpack trail particle is playing.
		/// </summary>
		private bool isJetpackTrailParticlePlaying = false;

		/// <summary>
		/// Jetpack trail positions.
		/// </summary>
		private Transform[] jetTrailPositions = new Transform[4];
		
		/// <summary>
		/// Boolean indicating whether to change fly direction.
		/// </summary>
		private bool changeFlyDirection = false;
		
		/// <summary>
		/// Jetpack trail particle render order switcher.
		/// </summary>
		private ParticleRenderOrderSwitcher jetpackTrailParticleRenderOrderSwitcher;
		
		/// <summary>
		/// Jetpack flare particle render order switcher.
		/// </summary>
		private ParticleRenderOrderSwitcher jetpackFlareParticleRenderOrderSwitcher;
		
		/// <summary>
		/// Jetpack smoke particle render order switcher.
		/// </summary>
		private ParticleRenderOrderSwitcher jetpackSmokeParticleRenderOrderSwitcher;
		
		#endregion
		#endregion
		#region Hovercraft variables
		/// <summary>
		/// Hovercraft hover trails sprite3d animated.
		/// </summary>
		private Sprite3dAnimated[] hovercraftHoverTrailsSprite3dAnimated = new Sprite3dAnimated[4];
		
		/// <summary>
		/// Hovercraft hover trails front left positions.
		/// </summary>
		private Transform[] hovercraftHoverTrailsFrontLeftPositions = new Transform[4];
		
		/// <summary>
		/// Hovercraft hover trails front right positions.
		/// </summary>
		private Transform[] hovercraftHoverTrailsFrontRightPositions = new Transform[4];
		
		/// <summary>
		/// Hovercraft hover trails back right positions.
		/// </summary>
		private Transform[] hovercraftHoverTrailsBackRightPositions = new Transform[4];
		
		/// <summary>
		/// Hovercraft hover trails back left positions.
		/// </summary>
		private Transform[] hovercraftHoverTrailsBackLeftPositions = new Transform[4];
		#endregion
		
		#region Transforms used in battle
		/// <summary>
		/// Single barrel muzzle transform.
		/// </summary>
		private Transform muzzleSingleBarrel;
		
		/// <summary>
		/// Single barrel muzzle sprite3d animated.
		/// </summary>
		private Sprite3dAnimated muzzleSingleBarrelSprite3dAnimated;
		
		/// <summary>
		/// Boolean indicating whether there is a single barrel muzzle Sprite3dAnimated.
		/// </summary>
		private bool isThereMuzzleSingleBarrelSprite3dAnimatedScript = false;
		
		/// <summary>
		/// Boolean indicating whether there is a single barrel muzzle transform.
		/// </summary>
		private bool isThereMuzzleSingleBarrel = false;
		
		/// <summary>
		/// Single barrel muzzle positions.
		/// </summary>
		private Transform[] muzzleSingleBarrelPositions = new Transform[8];
		
		/// <summary>
		/// Single barrel shooting light ground.
		/// </summary>
		private Transform shootingLightGroundSingleBarrel;
		
		/// <summary>
		/// Boolean indicating whether there is a single barrel shooting light ground transform.
		/// </summary>
		private bool isThereShootingLightGroundSingleBarrel = false;
		
		/// <summary>
		/// Single barrel shooting light ground original local position.
		/// </summary>
		private Vector3 shootingLightGroundSingleBarrelOriginalLocalPosition;
		
		/// <summary>
		/// Double barrel muzzle first transform.
		/// </summary>
		private Transform muzzleDoubleBarrel_01;
		
		/// <summary>
		/// Boolean indicating whether there is a double barrel muzzle transform.
		/// </summary>
		private bool isThereMuzzleDoubleBarrel = false;
		
		/// <summary>
		/// Boolean indicating whether there is a double barrel muzzle first transform.
		/// </summary>
		private bool isThereMuzzleDoubleBarrel_01 = false;
		
		private Transform[] muzzleDoubleBarrelPositions_01 = new Transform[8];
		
		/// <summary>
		/// Double barrel muzzle second transform.
		/// </summary>
		private Transform muzzleDoubleBarrel_02;
		
		/// <summary>
		/// Boolean indicating whether there is a double barrel muzzle second transform.
		/// </summary>
		private bool isThereMuzzleDoubleBarrel_02 = false;
		
		private Transform[] muzzleDoubleBarrelPositions_02 = new Transform[8];
		
		/// <summary>
		/// Double barrel shooting light ground.
		/// </summary>
		private Transform shootingLightGroundDoubleBarrel;
		
		/// <summary>
		/// Boolean indicating whether there is a double barrel shooting light ground transform.
		/// </summary>
		private bool isThereShootingLightGroundDoubleBarrel = false;
		
		/// <summary>
		/// Double barrel shooting light ground original local position.
		/// </summary>
		private Vector3 shootingLightGroundDoubleBarrelOriginalLocalPosition;
		
		/// <summary>
		/// The projectile rotation ray models first array.
		/// </summary>
		private Transform[] projectilePositions_01 = new Transform[8];
		
		/// <summary>
		/// The projectile rotation ray models second array.
		/// </summary>
		private Transform[] projectilePositions_02 = new Transform[8];
		
		/// <summary>
		/// Part_01 transform.
		/// </summary>
		private Transform part_01;
		
		/// <summary>
		/// Part_01 sprite child transform (triggered by a trigger collider).
		/// </summary>
		private Transform part_01SpriteChild;
		
		/// <summary>
		/// Part_02 transform.
		/// </summary>
		private Transform part_02;
		
		/// <summary>
		/// Part_03 transform.
		/// </summary>
		private Transform part_03;
		
		private Transform wrapper;
		
		/// <summary>
		/// Shadow transform.
		/// </summary>
		private Transform shadow;
		
		/// <summary>
		/// Selection ring transform.
		/// </summary>
		private Transform selectionRing;
		
		/// <summary>
		/// The ruins transform.
		/// </summary>
		private Transform ruins;
		
		/// <summary>
		/// The card effect ring transform.
		/// </summary>
		private Transform cardEffectRing;
		
		/// <summary>
		/// Dynamic part bomb transform.
		/// </summary>
		private Transform part_Bomb;
		
		/// <summary>
		/// Dynamic part bomb Sprite3dAnimated script.
		/// </summary>
		private Sprite3dAnimated part_BombSpriteScript;
		
		/// <summary>
		/// Selection ring original scale.
		/// </summary>
		private Vector3 selectionRingOriginalScale;
		
		/// <summary>
		/// Boolean indicating whether this instance should tween boost effect ring.
		/// </summary>
		private bool tweenBoostEffectRingFlag = false;
		
		/// <summary>
		/// Boolean indicating whether this instance is boost effect ring renderer enabled.
		/// </summary>
		private bool isBoostEffectRingRendererEnabled = false;
		
		/// <summary>
		/// Card effect ring lerp value.
		/// </summary>
		private float cardEffectRingLerp = 0.0f;
		
		/// <summary>
		/// Card effect ring time.
		/// </summary>
		private float cardEffectRingTime = 0.0f;
		
		/// <summary>
		/// Card effect ring minimum scale.
		/// </summary>
		private Vector3 cardEffectRingMinScale;
		
		/// <summary>
		/// Card effect ring max scale.
		/// </summary>
		private Vector3 cardEffectRingMaxScale;
		
		/// <summary>
		/// Card effect ring original color.
		/// </summary>
		private Color cardEffectRingOriginalColor;
		
		/// <summary>
		/// Card effect ring current color.
		/// </summary>
		private Color cardEffectRingCurrentColor;
		
		/// <summary>
		/// Gui target point transform.
		/// </summary>
		private Transform guiTargetPoint;
		#endregion
		
		/// <summary>
		/// Boolean indicating whether this unit object is airborne.
		/// </summary>
		private bool isAirborne;
		
		/// <summary>
		/// Boolean indicating whether this unit object is hover.
		/// </summary>
		private bool isHover;
		
		/// <summary>
		/// Boolean indicating whether this unit object is jumper.
		/// </summary>
		private bool isJumper;
		
		#region Aircraft Hovering Variables
		/// <summary>
		/// Boolean indicating whether the aircraft hovering is initialized.
		/// </summary>
		private bool isAircraftHoveringInitialized = false;
		
		/// <summary>
		/// The aircraft hovering rotation timer.
		/// </summary>
		private float aircraftHoveringRotationTimer = 0.0f;
		
		/// <summary>
		/// The aircraft hovering minimum quaternion.
		/// </summary>
		private Quaternion aircraftHoveringMinQuaternion;
		
		/// <summary>
		/// The aircraft hovering max quaternion.
		/// </summary>
		private Quaternion aircraftHoveringMaxQuaternion;
		
		/// <summary>
		/// The aircraft hovering rotation lerp value.
		/// </summary>
		private float aircraftHoveringRotationLerpValue = 0.0f;
		
		/// <summary>
		/// The aircraft hovering move timer.
		/// </summary>
		private float aircraftHoveringMoveTimer = 0.0f;
		
		/// <summary>
		/// The aircraft hovering minimum move position.
		/// </summary>
		private Vector3 aircraftHoveringMinMovePosition;
		
		/// <summary>
		/// The aircraft hovering max move position.
		/// </summary>
		private Vector3 aircraftHoveringMaxMovePosition;
		#endregion
		
		#region Hovercraft Hovering Variables
		/// <summary>
		/// Boolean indicating whether this instance is hovercraft hovering initialized.
		/// </summary>
		private bool isHovercraftHoveringInitialized = false;
		
		/// <summary>
		/// The hovercraft hovering move timer.
		/// </summary>
		private float hovercraftHoveringMoveTimer = 0.0f;
		
		/// <summary>
		/// The hovercraft hovering minimum move position.
		/// </summary>
		private Vector3 hovercraftHoveringMinMovePosition;
		
		/// <summary>
		/// The hovercraft hovering max move position.
		/// </summary>
		private Vector3 hovercraftHoveringMaxMovePosition;
		#endregion
		
		/// <summary>
		/// The vehicle dust particle system.
		/// </summary>
		private ParticleSystem vehicleDustParticleSystem;
		
		/// <summary>
		/// The hover dust particle system.
		/// </summary>
		private ParticleSystem hoverDustParticleSystem;
		
		#region Paratrooper related variables
		/// <summary>
		/// Object class type of this unit object.
		/// </summary>
		public Base.ObjectClassType objectClassType;
		
		/// <summary>
		/// Boolean indicating whether is wrapper original local position set.
		/// </summary>
		private bool isWrapperOriginalLocalPositionSet = false;

		/// <summary>
		/// The paratrooper cooldown counter.
		/// </summary>
		private float paratrooperDelay = 0.0f;
		
		/// <summary>
		/// The paratrooper lerp value.
		/// </summary>
		private float paratrooperLerpValue = 0.0f;
		
		/// <summary>
		/// The paratrooper landing speed.
		/// </summary>
		private float paratrooperLandingSpeed = 0.0f;

		/// <summary>
		/// The wrapper landing local position.
		/// </summary>
		private Vector3 wrapperLandingLocalPosition;
		
		/// <summary>
		/// The wrapper original local position.
		/// </summary>
		private Vector3 wrapperOriginalLocalPosition;
		
		/// <summary>
		/// The shadow landing local scale.
		/// </summary>
		private Vector3 shadowLandingLocalScale;
		
		/// <summary>
		/// The shadow original local scale.
		/// </summary>
		private Vector3 shadowOriginalLocalScale;
		
		/// <summary>
		/// The shadow landing color.
		/// </summary>
		private Color shadowLandingColor;
		
		/// <summary>
		/// The shadow original color.
		/// </summary>
		private Color shadowOriginalColor;
		
		/// <summary>
		/// The paratrooper parachute transform.
		/// </summary>
		private Transform paratrooperParachute;
		
		/// <summary>
		/// Boolean indicating whether current paralooper should change to attack after landing.
		/// </summary>
		private bool paratrooperShouldChangeToAttackAfterLanding = false;
		#endregion
		
		#region Unit Dying Physics
		/// <summary>
		/// Boolean indicating whether this instance should do dying physics.
		/// </summary>
		private bool doDyingPhysics = false;
		
		/// <summary>
		/// Dying physics tween lerp value.
		/// </summary>
		private float dyingPhysicsTweenLerpValue = 0.0f;
		
		/// <summary>
		/// Boolean indicating whether in dying physics the wrapper is flying up.
		/// </summary>
		private bool dyingPhysicsWrapperTweenToFlag;
		
		/// <summary>
		/// Dying physics wrapper local position.
		/// </summary>
		private Vector3 dyingPhysicsWrapperLocalPosition;
		
		/// <summary>
		/// Dying physics unit wrapper original local y (height).
		/// </summary>
		private float dyingPhysicsUnitWrapperOriginalLocalY;
		
		/// <summary>
		/// Dying physics unit game object original position.
		/// </summary>
		private Vector3 dyingPhysicsUnitGameObjectOriginalPosition;
		
		/// <summary>
		/// Dying physics unit wrapper tween to local y (height).
		/// </summary>
		private float dyingPhysicsUnitWrapperTweenToLocalY;
		
		/// <summary>
		/// Dying physics unit game object tween to position.
		/// </summary>
		private Vector3 dyingPhysicsUnitGameObjectTweenToPosition;
		#endregion
		
		/// <summary>
		/// Battle random number generator.
		/// </summary>
		public BattleRandom battleRandom;

		/// <summary>
		/// Current base.
		/// </summary>
		private Base currentBase;
		
		/// <summary>
		/// Boolean indicating whether this instance should check battle cards.
		/// </summary>
		private bool shouldCheckBattleCards = false;

		/// <summary>
		/// Boolean indicating whether this instance is removed.
		/// </summary>
		public bool isRemoved = false;
		
		public UnitObject(GameObject unitGameObject, UnitBase unitBase, GameObject buildingToFollow, int buildingToFollowId, bool isEnemy, int slot)
			:this(unitGameObject, unitBase, buildingToFollow, buildingToFollowId, isEnemy, slot, false)
		{
		}
		
		/// <summary>
		/// Moving counter, for replay debug.
		/// </summary>
		private int moveCounterForReplayDebug = 0;
	}
}
