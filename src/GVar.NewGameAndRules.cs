/*
 * Sets up a brand-new player's starting state and runs the per-frame game update, and also answers
 * rule and balance questions for the rest of the game. InitNewGame fills the user record, builds
 * the map from the "default_level" layout, places three starting buildings and scatters scenery
 * through CreateDestroyable. Every placement writes twice: once to the HqMap grid, in map
 * coordinates, and once to the Base record, in base coordinates, which are the map coordinates
 * minus 48. Update advances the shared game clock, generates campaigns once, then runs the base,
 * event and battle checks in a fixed order. The remaining methods are table lookups that return 0,
 * -1 or another fallback for types they do not list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class GVar
{
	/// <summary>
	/// Resets resources and timers, then builds the map before any building or scenery is placed,
	/// because placement reads and writes the grid of the current map; the tutorial is started
	/// last, once the base is complete.
	/// </summary>
	public void InitNewGame()
	{
		timestamp = DateTime.UtcNow;
		user.coins = 750; //750
		user.supplies = 750; //750
		user.allianceMoney = 0;
		user.medals = 500; //500
		user.battleRank = 100;
		user.gameStartedTime = DateTime.UtcNow;
		// The shield ends two days after the game starts, measured in UTC like the other stored
		// times.
		user.shieldEndTime = DateTime.UtcNow.AddDays(2);
		
		//---> Map and Base generation
		playerBase.FirstTimeInit(); // Add Empty Base
		// The map mode is switched to the player's own HQ before InitCurrentMap, so that
		// GetCurrentMap below returns the map that gets initialised.
		playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
		playerMap.InitCurrentMap(worldDimension);
		
		//---> The same section is in WriteMapDataLayoutOnPutOnMap()
		int[] arrayDefaultLevel = GeneratePathMap.Generate("default_level");
		user.currentLayout = "default_level";

		for (int y = 0; y < worldDimension; ++y)
		{
			for (int x = 0; x < worldDimension; ++x)
			{
				int gridIndex = y * worldDimension + x;
				
				if (arrayDefaultLevel[gridIndex] == 0)
				{
					// Both axes are mirrored as 95 minus the index and passed with the row first,
					// so layout cell (x 0, y 0) lands at map cell (95, 95).
					playerMap.GetCurrentMap().SetCanyon(95 - y, 95 - x, 1);
				}
				else if (arrayDefaultLevel[gridIndex] == 2)
				{
					playerMap.GetCurrentMap().SetBridge(95 - y, 95 - x, 1);
				}
			}
		}
		//---< The same section is in WriteMapDataLayoutOnPutOnMap()
		
		// Construction Yard
		playerBase.AddBuildingImmediately (Base.BuildingType.ConstructionYard);
		// The id must be read right after AddBuildingImmediately, because the "latest added"
		// building changes with the next add.
		int id = playerBase.GetIdOfLatestAddedBuilding ();
		// Each starting building is placed in three steps that must agree: SetBuilding reserves a
		// footprint of GetBuildingSize cells on the grid, MoveBuilding positions it on the map,
		// and SetBuildingPos stores the same coordinates in the Base record.
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(37, 37), GetBuildingSize(Base.BuildingType.ConstructionYard), id);
		playerMap.GetCurrentMap().MoveBuilding(37, 37, id, false);
		GetCurrentBase().SetBuildingPos(id, new Vector2i(37, 37));
		
		// HQ
		playerBase.AddBuildingImmediately (Base.BuildingType.HQ);
		id = playerBase.GetIdOfLatestAddedBuilding ();
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(47, 47), GetBuildingSize(Base.BuildingType.HQ), id);
		playerMap.GetCurrentMap().MoveBuilding(47, 47, id, false);
		GetCurrentBase().SetBuildingPos(id, new Vector2i(47, 47));
		
		// Alliance Headquarter
		playerBase.AddBuildingImmediately (Base.BuildingType.AllianceBuilding);
		id = playerBase.GetIdOfLatestAddedBuilding ();
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(47, 67), GetBuildingSize(Base.BuildingType.AllianceBuilding), id);
		playerMap.GetCurrentMap().MoveBuilding(47, 67, id, false);
		GetCurrentBase().SetBuildingPos(id, new Vector2i(47, 67));
		
		// Each call places the start count configured for that scenery type, and each type is
		// filled before the next one, so later types search for space among the earlier ones.
		CreateDestroyable(DestroyableBase.DestroyableType.Rock01, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Rock02, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Ruins01, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree01, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree02, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree03, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree04, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.TreeStump01, -1);
		
		// Counts scenery regrowth from the moment this base was created.
		user.lastTreeGenerationTime = timestamp;
		
		user.tutorial.StartTutorial();
	}
	
	/// <summary>
	/// Places GetDestroyableStartCount(destroyableType) random copies of one scenery type; a type
	/// missing from destroyableProperties has a count of 0, so nothing is placed for it. Each copy
	/// gets the next value of the shared destroyableId counter.
	/// </summary>
	public void CreateDestroyable(DestroyableBase.DestroyableType destroyableType, int id)
	{
		HqMap map = playerMap.GetCurrentMap();
		
		int count = GetDestroyableStartCount(destroyableType);
		
		for (int c = 0; c < count; c++)
		{
			int size = GetDestroyableSize(destroyableType);
			
			// Half the size is rounded up, so for size 5 halfSize is 3 and Next(-37, 36) gives
			// base coordinates from -37 to 35, because the upper bound of Next is exclusive.
			int halfSize = Mathf.CeilToInt((float)size/2.0f);
			
			int targetX, targetY;
			System.Random rInt = new System.Random();
			targetX = rInt.Next(-40 + halfSize, 40 - halfSize - 1);
			targetY = rInt.Next(-40 + halfSize, 40 - halfSize - 1);
			// The free-space test uses size + 2, so every piece keeps a one-cell margin on each
			// side, and the draw is repeated until such a spot is found. The +48 converts the base
			// coordinates to map coordinates.
			while (!map.IsEmptyAtSize(targetX + 48, targetY + 48, size + 2))
			{
				targetX = rInt.Next(-40 + halfSize, 40 - halfSize - 1);
				targetY = rInt.Next(-40 + halfSize, 40 - halfSize - 1);
			}
			
			// The counter is incremented before use, so the first piece gets one more than the
			// counter's previous value, and the same id goes to both the grid blockage and the
			// Base record.
			destroyableId++;
			map.SetBlockage(targetX + 48, targetY + 48, size, destroyableId);
			// The grid gets map coordinates, but the Base record keeps the base coordinates
			// without the +48 offset.
			playerBase.AddDestroyable(destroyableType, destroyableId, new Vector2i(targetX, targetY));
		}
	}
	
	// rand is passed as an argument for more efficient use
	private DestroyableBase TryToCreateRandomRegeneratedDestroyable(System.Random rand)
	{
		// Picks one of five tree types, lets the map find the nearest free spot to a random point,
		// and registers a new scenery piece there. Ids come from user.currentGeneratedTreeId, a
		// different counter from the destroyableId used at game start. Returns the new piece, or
		// null when no spot is used.
		HqMap map = playerMap.GetCurrentMap();
		
		// Next(0, 5) gives 0 to 4: 0 keeps Tree01, 1 to 3 give Tree02 to Tree04, and 4 gives
		// TreeStump01, each with equal chance.
		int treeType = rand.Next(0, 5);
		
		DestroyableBase.DestroyableType type = DestroyableBase.DestroyableType.Tree01;
		
		if (treeType == 1)
			type = DestroyableBase.DestroyableType.Tree02;
		else if (treeType == 2)
			type = DestroyableBase.DestroyableType.Tree03;
		else if (treeType == 3)
			type = DestroyableBase.DestroyableType.Tree04;
		else if (treeType == 4)
			type = DestroyableBase.DestroyableType.TreeStump01;
		
		int size = GetDestroyableSize(type);
		
		// The target is drawn in map coordinates from 8 to 87, because the upper bound is
		// exclusive.
		int targetX = rand.Next(8, 88);
		int targetY = rand.Next(8, 88);
		
		Vector2i targetPosition = new Vector2i(targetX, targetY);
		Vector2i freeSpace = Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(targetPosition, size);
		
		// The map returns map coordinates. Subtracting 48 turns them into the base coordinates
		// that AddDestroyable expects, and SetBlockage adds the 48 back.
		int mapToBaseEdgeSize = 48;
		freeSpace.x -= mapToBaseEdgeSize;
		freeSpace.y -= mapToBaseEdgeSize;
		
		if (freeSpace.x != -1 - mapToBaseEdgeSize && freeSpace.y != -1 - mapToBaseEdgeSize)
		{
			user.currentGeneratedTreeId++;
			map.SetBlockage(freeSpace.x + mapToBaseEdgeSize, freeSpace.y + mapToBaseEdgeSize, size, user.currentGeneratedTreeId);
			playerBase.AddDestroyable(type, user.currentGeneratedTreeId, freeSpace);
			return playerBase.GetDestroyableWithId(user.currentGeneratedTreeId);
		}
		
		// Returns null when the map returned -1 on either axis; in that case nothing is
		// blocked or added.
		return null;
	}

	/// <summary>
	/// Runs once per frame. It returns at once while no current base exists, and keeps timestamp as
	/// the shared game clock that building and event checks compare against.
	/// </summary>
	public void Update(DateTime currentTime)
	{
		if (GetCurrentBase() == null) return; // app resumed without data, just wait
		
		// In offline play the clock starts from local UTC time, while a network load leaves
		// timestamp unset until SetTime is called from elsewhere; until then the clock does not
		// move.
		if (!Instance.loadFromNet
			&& timestamp == DateTime.MinValue) SetTime(DateTime.UtcNow);
		
		if (timestamp != DateTime.MinValue)
		{
			// The clock moves forward by the wall time passed since the previous frame. Both
			// readings use DateTime.Now, so only their difference is added, even though timestamp
			// itself is kept in UTC.
			timestamp += DateTime.Now - lastTimestamp;
			lastTimestamp = DateTime.Now;
		}
		
		if (loadFromNet)
		{
			// Campaigns are generated exactly once. With a network load this waits until netLoaded
			// is set, so the generation can use the loaded user data.
			if (netLoaded && !campaignsLoaded)
			{
				user.GenerateCampaigns();
				campaignsLoaded = true;
			}				
		}
		else
		{
			if (!campaignsLoaded)
			{
				user.GenerateCampaigns();
				campaignsLoaded = true;
			}
		}
		// The current base runs its upgrade, build-completion and scenery checks before any events
		// are processed, in the same order on every frame.
		GetCurrentBase().CheckBuildingsUpgrade();
		GetCurrentBase().CheckBuildingsBuilt();
		GetCurrentBase().CheckDestroyables();
		GetCurrentBase().gameEventSystem.CheckListAndProcessHappenedEvents(currentTime);
			
		// While a replay, a visited base or a finished enemy battle is shown, playerBase runs the
		// same three checks as well, so its timers keep progressing in these modes.
		if (Instance.playerMap.GetCurrentMapMode () == PlayerMap.MapMode.ReplayHq 
		       || Instance.playerMap.GetCurrentMapMode () == PlayerMap.MapMode.VisitHq 
		       || (Instance.playerMap.GetCurrentMapMode () == PlayerMap.MapMode.EnemyHq 
		           && Instance.battleController.currentBattleState == BattleController.BattleState.Ended))
		{
			playerBase.CheckBuildingsUpgrade();
			playerBase.CheckBuildingsBuilt();
			playerBase.CheckDestroyables();
		}
		
		// The battle controller advances only while an enemy HQ or a replay is on screen, whatever
		// state the battle is in.
		if (playerMap.GetCurrentMapMode () == PlayerMap.MapMode.EnemyHq
		    || playerMap.GetCurrentMapMode () == PlayerMap.MapMode.ReplayHq)
		{
			battleController.Update ();
		}
	}

	#region Helper functions
	/// <summary>
	/// Drops any fraction of a second before conversion, so 90.9 seconds are priced as 90.
	/// </summary>
	public int ConvertTimeToMedals(TimeSpan timeRemaining)
	{
		return Functions.CalculateTimeToMedals((int)timeRemaining.TotalSeconds);
	}

	/// <summary>
	/// Does nothing until resourceGuiDelayedBuildingsAdded is set, so a unit added earlier is not
	/// shown in its barrack by this call. A default Vector2i is passed as the position.
	/// </summary>
	public void AddMovingUnitToBarrack(UnitBase unitBase, int buildingId, bool isAddedWhenWorldIsCreated)
	{
		if (resourceGuiDelayedBuildingsAdded) {
			ControllerHelper.peopleController.AddUnit(unitBase, ControllerHelper.touchClicker.GetBuildingWithId(buildingId), buildingId, isAddedWhenWorldIsCreated, unitBase.slot, new Vector2i());
		}
	}
	
	public void RemoveUnitFromBarrack(int unitId)
	{
		ControllerHelper.peopleController.RemoveUnit(unitId);
	}
	
	/// <summary>
	/// Each of the three clean-up steps runs only when its own object exists, so the method can be
	/// called while any of the scene, GUI or editor is absent.
	/// </summary>
	public void RemoveDestroyableGameObject(int id)
	{
		if (ControllerHelper.touchClicker.GetDestroyableWithId(id) != null)
		{
			MonoBehaviour.Destroy(ControllerHelper.touchClicker.GetDestroyableWithId(id));
		}
		if (ControllerHelper.inGameGUIController != null)
		{
			ControllerHelper.inGameGUIController.HideBuildingTextWithAnimationIfChosenDestructable(id);
		}
		EditorController editorController = ControllerHelper.GetEditorController();
		if (editorController != null)
		{
			editorController.HideRemoveDestroyableButton(true);
		}
	}
	#endregion
	
	/// <summary>
	/// Builds the scene object name as the building's class name followed by its id. Returns an
	/// empty string when there is no current base or no building with that id.
	/// </summary>
	public string GetGameObjectNameBuilding(int buildingId)
	{
		return (GetCurrentBase() != null && GetCurrentBase().GetBuildingWithId(buildingId) != null ? GetCurrentBase().GetBuildingWithId(buildingId).GetClassName() + buildingId : string.Empty);
	}
	
	public string GetGameObjectNameDestroyable(int DestroyableId)
	{
		// Unlike the building version, this returns null when no scenery piece has that id.
		return (GetCurrentBase().GetDestroyableWithId(DestroyableId) == null ? null : GetCurrentBase().GetDestroyableWithId(DestroyableId).GetClassName() + DestroyableId);
	}
	
	public int GetDestroyableSize(DestroyableBase.DestroyableType destroyableType)
	{
		// Returns -1 for a type that has no entry in destroyableProperties.
		return (destroyableProperties.ContainsKey(destroyableType) ? destroyableProperties[destroyableType].GetSize() : -1);
	}
	
	/// <summary>
	/// The threshold for reaching a level grows quadratically, level × (level − 1) × (factor / 2),
	/// and factor / 2 is whole-number division. With factor 100, level 1 needs 0, level 2 needs
	/// 100, level 3 needs 300 and level 4 needs 600.
	/// </summary>
	public int GetExperienceLevelAmount(int experienceLevel)
	{
		return (int) experienceLevel * (experienceLevel - 1) * (experienceAmountFormulaFactor / 2);
	}
	
	/// <summary>
	/// Returns the highest level whose threshold is at or below the amount. With factor 100 and
	/// amount 250, the loop passes level 1 (0) and level 2 (100), stops at level 3 (300) and
	/// returns 2. A negative amount fails the first test and returns 0.
	/// </summary>
	public int GetExperienceLevel(int experienceAmount)
	{
		int experienceLevel = 1;
		// The loop ends only because the thresholds grow with the level.
		while(experienceAmount >= GetExperienceLevelAmount(experienceLevel))
		{
			experienceLevel++;
		}
		return experienceLevel - 1;
	}

    public int GetBuildingExperienceAmount(Base.BuildingType buildingType, byte buildingLevel)
	{
		// Returns 0 for unknown types and for levels outside 1 to the type's maximum level.
		if (buildingProperties.ContainsKey(buildingType) && buildingLevel > 0 && buildingLevel <= (byte)buildingProperties[buildingType].GetMaxLevel())
		{
            return (int)buildingProperties[buildingType].GetXpAmount(buildingLevel);
		}
		return 0;
	}
    public int GetDestroyableExperienceAmount(DestroyableBase.DestroyableType destroyableType)
	{
        if (destroyableProperties.ContainsKey(destroyableType))
        {
            return (int)destroyableProperties[destroyableType].GetXpAmount();
        }
        return 0;
	}
    public int GetDestroyableStartCount(DestroyableBase.DestroyableType destroyableType)
	{
        if (destroyableProperties.ContainsKey(destroyableType))
        {
            return (int)destroyableProperties[destroyableType].GetStartCount();
        }
        return 0;
	}
	public int GetDonateExperienceAmount(UnitBase.UnitType unitType)
	{
		if (unitProperties.ContainsKey(unitType))
		{
			return (int) unitProperties[unitType].GetXpAmountDonate();
		}
		return 0;
	}
	/// <summary>
	/// Returns 0 for unit types without an entry in donateReward.
	/// </summary>
	public int GetDonateAllianceMoneyAmount(UnitBase.UnitType unitType)
	{
		if (donateReward.ContainsKey(unitType))
		{
			return donateReward[unitType];
		}
		return 0;
	}
	public int GetAchieving3BulletVictoryInMultiPlayerExperienceAmount()
	{
		return achieving3BulletVictoryInMultiPlayerExperienceAmount;
	}
	public int GetAchieving3BulletVictoryInSinglePlayerExperienceAmount()
	{
		return achieving3BulletVictoryInSinglePlayerExperienceAmount;
	}
	
	/// <summary>
	/// Scales the raw damage by a factor chosen by the target class and the damage type. For
	/// example, a damage of 40 with a factor of 1.5 gives 60. Any target class or damage type not
	/// listed here gives 0 damage, not the unscaled value.
	/// </summary>
	public float GetDamageFromShooterDamageTypeAndTargetObjectType(float damage, Base.DamageType shooterDamageType, Base.ObjectClassType targetObjectClassType)
	{
		switch (targetObjectClassType)
		{
		case Base.ObjectClassType.Infantry:
			switch (shooterDamageType)
			{
			case Base.DamageType.Bullet:
				return damage * damageFactorBulletToInfantry;
			case Base.DamageType.TurretBullet:
				return damage * damageFactorTurretBulletToInfantry;
			case Base.DamageType.AntiTank:
				return damage * damageFactorAntiTankToInfantry;
			case Base.DamageType.SniperBullet:
				return damage * damageFactorSniperBulletToInfantry;
			case Base.DamageType.MortarBomb:
				return damage * damageFactorMortarBombToInfantry;
			case Base.DamageType.AAMine:
				return damage * damageFactorAAMineToInfantry;
			case Base.DamageType.APMine:
				return damage * damageFactorAPMineToInfantry;
			case Base.DamageType.ATMine:
				return damage * damageFactorATMineToInfantry;
			case Base.DamageType.AAMissile:
				return damage * damageFactorAAMissileToInfantry;
			case Base.DamageType.SpawnEnemy:
				return damage * damageFactorSpawnEnemyToInfantry;
			case Base.DamageType.TroopMissile:
				return damage * damageFactorTroopMissileToInfantry;
			case Base.DamageType.TroopGrenade:
				return damage * damageFactorTroopGrenadeToInfantry;
			case Base.DamageType.TroopShell:
				return damage * damageFactorTroopShellToInfantry;
			case Base.DamageType.BombRobotExplosion:
				return damage * damageFactorBombRobotExplosionToInfantry;
			case Base.DamageType.HelicopterBullet:
				return damage * damageFactorHelicopterBulletToInfantry;
			case Base.DamageType.Fire:
				return damage * damageFactorFireToInfantry;
			case Base.DamageType.LightningBolt:
				return damage * damageFactorLightningBoltToInfantry;
			// Unlisted damage types, for example a new enum value, do no damage to this class.
			default:
				return 0.0f;
			}
		case Base.ObjectClassType.Vehicle:
			switch (shooterDamageType)
			{
			case Base.DamageType.Bullet:
				return damage * damageFactorBulletToVehicle;
			case Base.DamageType.TurretBullet:
				return damage * damageFactorTurretBulletToVehicle;
			case Base.DamageType.AntiTank:
				return damage * damageFactorAntiTankToVehicle;
			case Base.DamageType.SniperBullet:
				return damage * damageFactorSniperBulletToVehicle;
			case Base.DamageType.MortarBomb:
				return damage * damageFactorMortarBombToVehicle;
			case Base.DamageType.AAMine:
				return damage * damageFactorAAMineToVehicle;
			case Base.DamageType.APMine:
				return damage * damageFactorAPMineToVehicle;
			case Base.DamageType.ATMine:
				return damage * damageFactorATMineToVehicle;
			case Base.DamageType.AAMissile:
				return damage * damageFactorAAMissileToVehicle;
			case Base.DamageType.SpawnEnemy:
				return damage * damageFactorSpawnEnemyToVehicle;
			case Base.DamageType.TroopMissile:
				return damage * damageFactorTroopMissileToVehicle;
			case Base.DamageType.TroopGrenade:
				return damage * damageFactorTroopGrenadeToVehicle;
			case Base.DamageType.TroopShell:
				return damage * damageFactorTroopShellToVehicle;
			case Base.DamageType.BombRobotExplosion:
				return damage * damageFactorBombRobotExplosionToVehicle;
			case Base.DamageType.HelicopterBullet:
				return damage * damageFactorHelicopterBulletToVehicle;
			case Base.DamageType.Fire:
				return damage * damageFactorFireToVehicle;
			case Base.DamageType.LightningBolt:
				return damage * damageFactorLightningBoltToVehicle;
			default:
				return 0.0f;
			}
		case Base.ObjectClassType.Aircraft:
			switch (shooterDamageType)
			{
			case Base.DamageType.Bullet:
				return damage * damageFactorBulletToAircraft;
			case Base.DamageType.TurretBullet:
				return damage * damageFactorTurretBulletToAircraft;
			case Base.DamageType.AntiTank:
				return damage * damageFactorAntiTankToAircraft;
			case Base.DamageType.SniperBullet:
				return damage * damageFactorSniperBulletToAircraft;
			case Base.DamageType.MortarBomb:
				return damage * damageFactorMortarBombToAircraft;
			case Base.DamageType.AAMine:
				return damage * damageFactorAAMineToAircraft;
			case Base.DamageType.APMine:
				return damage * damageFactorAPMineToAircraft;
			case Base.DamageType.ATMine:
				return damage * damageFactorATMineToAircraft;
			case Base.DamageType.AAMissile:
				return damage * damageFactorAAMissileToAircraft;
			case Base.DamageType.SpawnEnemy:
				return damage * damageFactorSpawnEnemyToAircraft;
			case Base.DamageType.TroopMissile:
				return damage * damageFactorTroopMissileToAircraft;
			case Base.DamageType.TroopGrenade:
				return damage * damageFactorTroopGrenadeToAircraft;
			case Base.DamageType.TroopShell:
				return damage * damageFactorTroopShellToAircraft;
			case Base.DamageType.BombRobotExplosion:
				return damage * damageFactorBombRobotExplosionToAircraft;
			case Base.DamageType.HelicopterBullet:
				return damage * damageFactorHelicopterBulletToAircraft;
			case Base.DamageType.Fire:
				return damage * damageFactorFireToAircraft;
			case Base.DamageType.LightningBolt:
				return damage * damageFactorLightningBoltToAircraft;
			default:
				return 0.0f;
			}
		case Base.ObjectClassType.Building:
			switch (shooterDamageType)
			{
			case Base.DamageType.Bullet:
				return damage * damageFactorBulletToBuilding;
			case Base.DamageType.TurretBullet:
				return damage * damageFactorTurretBulletToBuilding;
			case Base.DamageType.AntiTank:
				return damage * damageFactorAntiTankToBuilding;
			case Base.DamageType.SniperBullet:
				return damage * damageFactorSniperBulletToBuilding;
			case Base.DamageType.MortarBomb:
				return damage * damageFactorMortarBombToBuilding;
			case Base.DamageType.AAMine:
				return damage * damageFactorAAMineToBuilding;
			case Base.DamageType.APMine:
				return damage * damageFactorAPMineToBuilding;
			case Base.DamageType.ATMine:
				return damage * damageFactorATMineToBuilding;
			case Base.DamageType.AAMissile:
				return damage * damageFactorAAMissileToBuilding;
			case Base.DamageType.SpawnEnemy:
				return damage * damageFactorSpawnEnemyToBuilding;
			case Base.DamageType.TroopMissile:
				return damage * damageFactorTroopMissileToBuilding;
			case Base.DamageType.TroopGrenade:
				return damage * damageFactorTroopGrenadeToBuilding;
			case Base.DamageType.TroopShell:
				return damage * damageFactorTroopShellToBuilding;
			case Base.DamageType.BombRobotExplosion:
				return damage * damageFactorBombRobotExplosionToBuilding;
			case Base.DamageType.HelicopterBullet:
				return damage * damageFactorHelicopterBulletToBuilding;
			case Base.DamageType.Fire:
				return damage * damageFactorFireToBuilding;
			case Base.DamageType.LightningBolt:
				return damage * damageFactorLightningBoltToBuilding;
			default:
				return 0.0f;
			}
		// Target classes other than the four listed here take no damage at all.
		default:
			return 0.0f;
		}
	}
	
	/// <summary>
	/// Chooses the distance factor for a dying unit by damage type. AAMissile, SpawnEnemy and any
	/// other unlisted type fall back to the default factor.
	/// </summary>
	public float GetDyingPhysicsDistanceFactor(Base.DamageType damageType)
	{
		switch (damageType)
		{
		case Base.DamageType.AntiTank:
			return dyingPhysicsDistanceFactorAntiTank;
		case Base.DamageType.Bullet:
			return dyingPhysicsDistanceFactorBullet;
		case Base.DamageType.AAMine:
			return dyingPhysicsDistanceFactorAAMine;
		case Base.DamageType.APMine:
			return dyingPhysicsDistanceFactorAPMine;
		case Base.DamageType.ATMine:
			return dyingPhysicsDistanceFactorATMine;
		case Base.DamageType.TurretBullet:
			return dyingPhysicsDistanceFactorTurretBullet;
		case Base.DamageType.SniperBullet:
			return dyingPhysicsDistanceFactorSniperBullet;
		case Base.DamageType.MortarBomb:
			return dyingPhysicsDistanceFactorMortarBomb;
		case Base.DamageType.TroopMissile:
			return dyingPhysicsDistanceFactorTroopMissile;
		case Base.DamageType.TroopGrenade:
			return dyingPhysicsDistanceFactorTroopGrenade;
		case Base.DamageType.TroopShell:
			return dyingPhysicsDistanceFactorTroopShell;
		case Base.DamageType.HelicopterBullet:
			return dyingPhysicsDistanceFactorHelicopterBullet;
		case Base.DamageType.BombRobotExplosion:
			return dyingPhysicsDistanceFactorBombRobot;
		case Base.DamageType.Fire:
			return dyingPhysicsDistanceFactorFire;
		case Base.DamageType.LightningBolt:
			return dyingPhysicsDistanceFactorLightningBolt;
		// AAMissile and SpawnEnemy reach this line, because they have no case of their own.
		default:
			return dyingPhysicsDistanceFactorDefault;
		}
	}
	
	public float GetDyingPhysicsHeightFactor(Base.DamageType damageType)
	{
		switch (damageType)
		{
		case Base.DamageType.AntiTank:
			return dyingPhysicsHeightFactorAntiTank;
		case Base.DamageType.Bullet:
			return dyingPhysicsHeightFactorBullet;
		case Base.DamageType.AAMine:
			return dyingPhysicsHeightFactorAAMine;
		case Base.DamageType.APMine:
			return dyingPhysicsHeightFactorAPMine;
		case Base.DamageType.ATMine:
			return dyingPhysicsHeightFactorATMine;
		case Base.DamageType.TurretBullet:
			return dyingPhysicsHeightFactorTurretBullet;
		case Base.DamageType.SniperBullet:
			return dyingPhysicsHeightFactorSniperBullet;
		case Base.DamageType.MortarBomb:
			return dyingPhysicsHeightFactorMortarBomb;
		case Base.DamageType.TroopMissile:
			return dyingPhysicsHeightFactorTroopMissile;
		case Base.DamageType.TroopGrenade:
			return dyingPhysicsHeightFactorTroopGrenade;
		case Base.DamageType.TroopShell:
			return dyingPhysicsHeightFactorTroopShell;
		case Base.DamageType.HelicopterBullet:
			return dyingPhysicsHeightFactorHelicopterBullet;
		case Base.DamageType.BombRobotExplosion:
			return dyingPhysicsHeightFactorBombRobot;
		case Base.DamageType.Fire:
			return dyingPhysicsHeightFactorFire;
		case Base.DamageType.LightningBolt:
			return dyingPhysicsHeightFactorLightningBolt;
		default:
			return dyingPhysicsHeightFactorDefault;
		}
	}
	
	
	/// <summary>
	/// Looks the id up in playerBase, not in the current base, so while another base is shown, ids
	/// that exist only there are not found.
	/// </summary>
	public int GetBuildingSize(int buildingId)
	{
		BuildingBase b = playerBase.GetBuildingWithId(buildingId);
		if (b != null)
		{
			return GetBuildingSize(b.buildingType);	
		} 
		else
		{
			// 1000 is returned for an unknown id.
			return 1000;
		}
	}
	
	/// <summary>
	/// Gives the footprint size that InitNewGame passes to SetBuilding. Types not listed, including
	/// NONE, return 0.
	/// </summary>
	public int GetBuildingSize(Base.BuildingType buildingType)
	{
		switch (buildingType)
		{
		case Base.BuildingType.AABattery: return 4;
		case Base.BuildingType.AllianceBuilding: return 8;
		case Base.BuildingType.AAMine: return 2;
		case Base.BuildingType.APMine: return 2;
		case Base.BuildingType.ATGun: return 6;
		case Base.BuildingType.ATMine: return 2;
		case Base.BuildingType.Barracks: return 10;
		case Base.BuildingType.Bunker: return 6;
		case Base.BuildingType.ConstructionYard: return 4;
		case Base.BuildingType.Reserve: return 6;
		case Base.BuildingType.SniperTower: return 6;
		case Base.BuildingType.Hangar: return 10;
		case Base.BuildingType.HQ: return 10;
		case Base.BuildingType.Mortar: return 6;
		case Base.BuildingType.OilWell: return 6;
		case Base.BuildingType.SupplyDepot: return 8;
		case Base.BuildingType.SupplyFactory: return 6;
		case Base.BuildingType.TechnologyCenter: return 8;
		case Base.BuildingType.Turret: return 4;
		case Base.BuildingType.Vault: return 8;
		case Base.BuildingType.VehicleFactory: return 10;
		case Base.BuildingType.SinglePlayerBuildingSmallW: return 4;
		case Base.BuildingType.SinglePlayerBuildingSmallS: return 4;
		case Base.BuildingType.SinglePlayerBuildingLargeW: return 6;
		case Base.BuildingType.SinglePlayerBuildingLargeS: return 6;
		case Base.BuildingType.DecorationRock01: return 5;
		case Base.BuildingType.DecorationRock02: return 4;
		case Base.BuildingType.DecorationRuins01: return 5;
		case Base.BuildingType.DecorationTree01: return 3;
		case Base.BuildingType.DecorationTree02: return 3;
		case Base.BuildingType.DecorationTree03: return 4;
		case Base.BuildingType.DecorationTree04: return 4;
		case Base.BuildingType.DecorationTreeStump01: return 3;
		case Base.BuildingType.DecorationBlackFlag: return 4;
		case Base.BuildingType.DecorationFlagAustralia: return 4;
		case Base.BuildingType.DecorationFlagBrazil: return 4;
		case Base.BuildingType.DecorationFlagCanada: return 4;
		case Base.BuildingType.DecorationFlagChina: return 4;
		case Base.BuildingType.DecorationFlagFinland: return 4;
		case Base.BuildingType.DecorationFlagFrance: return 4;
		case Base.BuildingType.DecorationFlagGermany: return 4;
		case Base.BuildingType.DecorationFlagHongkong: return 4;
		case Base.BuildingType.DecorationFlagItaly: return 4;
		case Base.BuildingType.DecorationFlagJapan: return 4;
		case Base.BuildingType.DecorationFlagKorea: return 4;
		case Base.BuildingType.DecorationFlagNetherlands: return 4;
		case Base.BuildingType.DecorationFlagRussia: return 4;
		case Base.BuildingType.DecorationFlagSingapore: return 4;
		case Base.BuildingType.DecorationFlagSpain: return 4;
		case Base.BuildingType.DecorationFlagSweden: return 4;
		case Base.BuildingType.DecorationFlagSwitzerland: return 4;
		case Base.BuildingType.DecorationFlagTaiwan: return 4;
		case Base.BuildingType.DecorationFlagThailand: return 4;
		case Base.BuildingType.DecorationFlagUK: return 4;
		case Base.BuildingType.DecorationFlagUSA: return 4;
		case Base.BuildingType.DecorationBasketball: return 4;
		case Base.BuildingType.DecorationFountain: return 5;
		case Base.BuildingType.DecorationLightpost: return 3;
		case Base.BuildingType.DecorationObelisk: return 5;
		case Base.BuildingType.DecorationSign01: return 3;
		case Base.BuildingType.DecorationSkeleton: return 4;
		case Base.BuildingType.DecorationSkull: return 3;
		case Base.BuildingType.DecorationSoldierStatue: return 5;
		case Base.BuildingType.DecorationToilet: return 4;
		case Base.BuildingType.DecorationTorch: return 4;
		case Base.BuildingType.DecorationWindbag: return 3;
		case Base.BuildingType.DecorationChickenFlag: return 4;
		case Base.BuildingType.EMPMine: return 2;
		case Base.BuildingType.EliteBarracks: return 10;
		case Base.BuildingType.Tesla: return 4;
		case Base.BuildingType.ResearchCenter: return 8;
		default: return 0;
		}
	}
	
	/* Suppose that ProductionFormula[Level, 'CollectLimitInSeconds'] 
	 * is changed by collecting status
	*/
	public float GetBuildingCollectButtonPercentage(Base.BuildingType bt, byte level)
	{
		// Only OilWell and SupplyFactory at levels 1 to 10 have values, read from 0-based tables,
		// so level 1 uses entry 0. Every other case returns 0.
		float colPer = 0.0f;
		
		if(bt == Base.BuildingType.OilWell && level <= 10)
		{
			colPer = oilWellShowCollectButtonPercentage[level - 1];
		}
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
		{
			colPer = supplyFactoryShowCollectButtonPercentage[level - 1];
		}
		return colPer;
	}
	
	/// <summary>
	/// -1 marks any building type or level without a capacity entry, which separates it from a real
	/// capacity of 0.
	/// </summary>
	public int GetBuildingMaxCapacity(Base.BuildingType bt, byte level)
	{
		int maxCap = -1;
		if(bt == Base.BuildingType.OilWell && level <= 10)
		{
			maxCap = oilWellMaxCapacity[level - 1];
		}
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
		{
			maxCap = supplyFactoryMaxCapacity[level - 1];
		}
		
		return maxCap;
	}
	
	/// <summary>
	/// Produces a rate only for OilWell and SupplyFactory at levels 1 to 10. The AllianceBuilding
	/// branch returns the same 0 as the default.
	/// </summary>
	public int GetBuildingProductionRatePerHour(Base.BuildingType bt, byte level)
	{
		int productionRatePerHour = 0;
		if (bt == Base.BuildingType.OilWell && level <= 10)
		{
			productionRatePerHour = oilWellProductionRatePerHour[level - 1];
		}
		else if (bt == Base.BuildingType.SupplyFactory && level <= 10)
		{
			productionRatePerHour = supplyFactoryProductionRatePerHour[level - 1];
		}
		else if (bt == Base.BuildingType.AllianceBuilding)
		{
			productionRatePerHour = 0;
		}
		return productionRatePerHour;
	}
	
	/// <summary>
	/// The per-second rates come from their own tables and are not derived from the hourly ones, so
	/// the two sets of tables must be kept consistent with each other.
	/// </summary>
	public float GetBuildingProductionRatePerSecond(Base.BuildingType bt, byte level)
	{
        float productionRatePerSecond = 0.0f;
        if (bt == Base.BuildingType.OilWell && level <= 10)
        {
            productionRatePerSecond = oilWellProductionRatePerSecond[level - 1];
        }
        else if (bt == Base.BuildingType.SupplyFactory && level <= 10)
        {
            productionRatePerSecond = supplyFactoryProductionRatePerSecond[level - 1];
        }
		return productionRatePerSecond;
	}
	
	/// <summary>
	/// The parameter is 1-based: the 1st yard costs entry 0. Counts beyond the table repeat the
	/// last price, so with a table of 3 prices the 5th yard costs the same as the 3rd.
	/// </summary>
	public int GetConstructionYardMedalsCost(int countOfNextConstructionYard)
	{
		if(countOfNextConstructionYard - 1 < constructionYardPrices.Length)
			return constructionYardPrices[countOfNextConstructionYard - 1];
		
		return constructionYardPrices[constructionYardPrices.Length - 1];
	}

	/// <summary>
	/// Lists, for each building type that is not a decoration, how many more copies the next HQ
	/// level allows. The per-level table is indexed by HQ level minus 1, so nextHqLevel must be at
	/// least 2.
	/// </summary>
	public Dictionary<Base.BuildingType, byte> GetBuildingsThatHqUpgradeOpens(byte nextHqLevel)
	{
		Dictionary<Base.BuildingType, byte> dict = new Dictionary<Base.BuildingType, byte>(BuildingTypeComparer.Instance);
		foreach (Base.BuildingType bt in Enum.GetValues(typeof(Base.BuildingType)))
		{
			if (bt == Base.BuildingType.NONE) continue;
			if (!buildingMaximumAmount.ContainsKey(bt)) continue;
			// In release mode, types in BuildHelper.hideTheseBuildings are left out of the result.
			if (BuildHelper.isReleaseMode && BuildHelper.hideTheseBuildings != null && BuildHelper.hideTheseBuildings.Length > 0
			    && Array.FindIndex(BuildHelper.hideTheseBuildings, element => element == bt) > -1) continue; // item found, skip this one
			if (IsBuildingDecoration(bt)) continue; // not for decorations
			
			// This subtracts the limit at the current level from the limit at the next one. With
			// limits [1, 1, 2] and nextHqLevel 3, the result is 2 − 1 = 1, and only types whose
			// result is above 0 go into the result.
			byte howManyNewBuildingWillOpen = (byte)(buildingMaximumAmount[bt][nextHqLevel - 1] - buildingMaximumAmount[bt][(nextHqLevel - 1) - 1]);
			if (howManyNewBuildingWillOpen > 0)
			{
				dict[bt] = howManyNewBuildingWillOpen;
			}
		}
		return dict;
	}
	
	/// <summary>
	/// Decorations are unlocked by experience level, not by HQ level. Only those whose unlock level
	/// is exactly xpLevel are returned, each with a count of 1.
	/// </summary>
	public Dictionary<Base.BuildingType, byte> GetDecorationsThatExperienceLevelOpens(int xpLevel)
	{
		Dictionary<Base.BuildingType, byte> dict = new Dictionary<Base.BuildingType, byte>(BuildingTypeComparer.Instance);
		foreach (Base.BuildingType bt in Enum.GetValues(typeof(Base.BuildingType)))
		{
			if (bt == Base.BuildingType.NONE) continue;
			if (!buildingMaximumAmount.ContainsKey(bt)) continue;
			if (!IsBuildingDecoration(bt)) continue; // only for decorations
			if (GetDecorationXpUnlockLevel(bt) != xpLevel) continue; // skip if this is not the target
			
			dict[bt] = 1; // it is only one "thing"
		}
		return dict;
	}
	
	public bool DoesBuildingAmountStillIncreaseViaHqUpgrade(Base.BuildingType bt, byte hqLevel)
	{
		// HQ level 10 and above counts as final, so the answer is false there, and also below
		// level 1 or for NONE.
		if (hqLevel >= 10 || hqLevel < 1 || bt == Base.BuildingType.NONE) return false;
		// Compares this level's limit with the limit at level 10. With limits 2 at level 4 and 3
		// at level 10, the count still rises, so the result is true.
		int BuildingAmountAtLvl10 = buildingMaximumAmount[bt][10 - 1]; // 10 by coding 9 by indexing
		int thisHqBuildingAmount = buildingMaximumAmount[bt][hqLevel - 1]; // not by coding because we want to compare this hq or higher
		return (thisHqBuildingAmount < BuildingAmountAtLvl10);
	}
}
