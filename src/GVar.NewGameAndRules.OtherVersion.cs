/*
 * Sets up a fresh player base and keeps the game state moving each frame, and also answers balance
 * and lookup queries. InitNewGame must run before anything reads the base: it sets starting
 * resources, carves canyons and bridges from a layout grid, places three free buildings and
 * scatters obstacles. Obstacle placement converts between base coordinates centred on zero and map
 * coordinates by adding or subtracting 48. Update advances the running timestamp, generates
 * campaigns once, and ticks building, obstacle and event timers. The remaining methods turn
 * building, obstacle, unit and damage types into numbers taken from property dictionaries,
 * per-level arrays and fixed switch tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GVar
{
	//Init new game
	public void InitNewGame() {
		// The running game clock starts here; Update later advances it by elapsed local time, and
		// the tree-regeneration time is set from it at the end.
		timestamp = DateTime.UtcNow;
		
		user.coins			= 750;
		user.supplies		= 750;
		user.allianceMoney	= 0;
		user.medals			= 500;
		user.battleRank		= 100;
		user.gameStartedTime= DateTime.UtcNow;
		// New players get a shield lasting two days from the moment the game is created.
		user.shieldEndTime  = DateTime.UtcNow.AddDays(2d);
		
		// Base initialisation comes before any building is added, and the map mode and grid are
		// set up before canyons or buildings are written into them.
		playerBase.FirstTimeInit();
		playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
		playerMap.InitCurrentMap(worldDimension);
		
		// The layout is a flat array read row by row. A value of 0 becomes a canyon, 2 becomes a
		// bridge, and 1 leaves the cell unchanged.
		int[] boardLayout = GeneratePathMap.Generate("default_level"); 
		user.currentLayout = "default_level";
		
		// create Canyons and Bridges
		for(int a= 0; a<worldDimension; a++) {
			for(int b = 0; b<worldDimension; b++) {
				// Row a and column b map to flat index a*worldDimension+b. With worldDimension 96,
				// a=1 and b=2 give index 98.
				int temporaryValue = a*worldDimension + b;//we have to convert it back to a 1D array
				if(boardLayout[temporaryValue] == 0) {
					// The layout is mirrored onto the map. For a=0 and b=0 the canyon goes to cell
					// (95,95), and for a=95 and b=95 it goes to (0,0).
					playerMap.GetCurrentMap().SetCanyon(95-a, 95-b, 1);
				}
				else if(boardLayout[temporaryValue] == 2) {// 2 means a bridge, we don't have to do anything with value 1
					playerMap.GetCurrentMap().SetBridge(95-a, 95-b, 1);
				}
			}
		}
		
		/**
		* Build 3 default buildings that are free upon starting game
		*/
		playerBase.AddBuildingImmediately(Base.BuildingType.ConstructionYard);
		// The id has to be read straight after AddBuildingImmediately, because it refers to
		// whichever building was added last; adding another building in between would return the
		// wrong id.
		int buildingId = playerBase.GetIdOfLatestAddedBuilding();
		// SetBuilding marks the footprint cells on the map grid. MoveBuilding and SetBuildingPos
		// then record the same position on the map and in the base, and these must match for the
		// building to appear where it is stored.
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(37, 37), GetBuildingSize(Base.BuildingType.ConstructionYard), buildingId);
		playerMap.GetCurrentMap().MoveBuilding(37, 37, buildingId, false);
		GetCurrentBase().SetBuildingPos(buildingId, new Vector2i(37, 37));
		
		playerBase.AddBuildingImmediately(Base.BuildingType.HQ);
		buildingId = playerBase.GetIdOfLatestAddedBuilding();
		// The HQ has a footprint of 10. With its corner at (47,47) it sits ten cells further along
		// each axis than the Construction Yard at (37,37).
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(47, 47), GetBuildingSize(Base.BuildingType.HQ), buildingId);
		playerMap.GetCurrentMap().MoveBuilding(47, 47, buildingId, false);
		GetCurrentBase().SetBuildingPos(buildingId, new Vector2i(47, 47));
		
		playerBase.AddBuildingImmediately(Base.BuildingType.AllianceBuilding);
		buildingId = playerBase.GetIdOfLatestAddedBuilding();
		// The Alliance Building shares the HQ's x position of 47 and is shifted along y to 67.
		playerMap.GetCurrentMap().SetBuilding(new Vector2i(47, 67), GetBuildingSize(Base.BuildingType.AllianceBuilding), buildingId);
		playerMap.GetCurrentMap().MoveBuilding(47, 67, buildingId, false);
		GetCurrentBase().SetBuildingPos(buildingId, new Vector2i(47, 67));
		
		// Build Destroyables
		CreateDestroyable(DestroyableBase.DestroyableType.Rock01, -1);
		// Each call places as many copies as the property table's start count for that type; a
		// type with no entry gets a count of 0 and places nothing.
		CreateDestroyable(DestroyableBase.DestroyableType.Rock02, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Ruins01, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree01, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree02, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree03, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.Tree04, -1);
		CreateDestroyable(DestroyableBase.DestroyableType.TreeStump01, -1);
			
		// The regeneration timer starts from the same moment as the game clock.
		user.lastTreeGenerationTime = timestamp;
		
		// The tutorial starts only after the resources, map and buildings it relies on exist.
		user.tutorial.StartTutorial();
	}
	
	/**
	 * function to create a single destroyable
	 * will automatically try N times to find a sweet spot where to place it
	 */
	private void CreateDestroyable(DestroyableBase.DestroyableType destroyableType, int id) {
		// Places the type's start count of obstacles at random free spots. Each one gets a new id
		// from the shared destroyableId counter and is recorded both on the map grid and in the
		// player base.
		HqMap currentMap = playerMap.GetCurrentMap();
		
		// The start count is read once, when the loop begins.
		for(int i = 0, numberOfDestroyablesPlaced = this.GetDestroyableStartCount(destroyableType); i < numberOfDestroyablesPlaced; i++) {
			int destroyableSize = this.GetDestroyableSize(destroyableType);
			// The half-size is rounded up, so size 5 gives 3 and size 4 gives 2.
			int destroyableSizeCenter = (int)Math.Ceiling((double)destroyableSize / (double)2);
			int posOnMapX, posOnMapY;
			// Keeps the obstacle inside the central band of the map. For size 5 the range runs
			// from -37 up to an exclusive 36, so x and y fall between -37 and 35, or 11 to 83 in
			// map coordinates.
			int destroyableMapMin = -40 + destroyableSizeCenter;
			int destroyableMapMax = 40 - destroyableSizeCenter - 1;
			System.Random rand = new System.Random();
			
			// System.Random.Next excludes its upper bound, so destroyableMapMax itself is never
			// chosen.
			posOnMapX = rand.Next(destroyableMapMin, destroyableMapMax); //gernate a x position randomly
			posOnMapY = rand.Next(destroyableMapMin, destroyableMapMax); //gernate a y position randomly
			
				// Adding 48 turns base coordinates into map cells. The emptiness check uses size+2
				// so that no other object sits directly against the obstacle. A new random
				// position is drawn until the check passes.
				while(!currentMap.IsEmptyAtSize(posOnMapX + 48, posOnMapY + 48, destroyableSize + 2)) {//+2 means we give it extra space around

				posOnMapX = rand.Next(destroyableMapMin, destroyableMapMax); //gernate a x position randomly
				posOnMapY = rand.Next(destroyableMapMin, destroyableMapMax); //gernate a y position randomly
			}
				
			// The counter is incremented before use, so each new obstacle gets one more than the
			// last id handed out.
			destroyableId++;
			// The blockage goes on the map in map coordinates, but the base keeps the position
			// relative to the centre, without the +48.
			currentMap.SetBlockage(posOnMapX + 48, posOnMapY + 48, destroyableSize, destroyableId);
			playerBase.AddDestroyable(destroyableType, destroyableId, new Vector2i(posOnMapX, posOnMapY));
		}
	}
	
	
	/**
	 * function to create a random regenerated Destroyable ( slow mining feature )
	 */
	private DestroyableBase TryToCreateRandomRegeneratedDestroyable(System.Random rand){
		// Picks one of five tree types and a random starting cell, moves to the nearest cell that
		// fits via the map search, and records the new obstacle under user.currentGeneratedTreeId.
		// This id counter is separate from the one used by CreateDestroyable. The caller provides
		// the Random instance.
		HqMap currentMap = playerMap.GetCurrentMap();
		
		
		//first we determine what kind of destroyable we want to generate, note: here increase the number
		int destroyableRandomNumber= rand.Next(0, 5);//so we can generate either of the 5 types
		// A draw of 0 keeps Tree01; draws 1 to 4 pick Tree02, Tree03, Tree04 and TreeStump01 in
		// that order. Rocks and ruins are never regenerated.
		DestroyableBase.DestroyableType destroyableType= DestroyableBase.DestroyableType.Tree01;//default is a Tree01
		if(destroyableRandomNumber==1)
			destroyableType = DestroyableBase.DestroyableType.Tree02;
		else if(destroyableRandomNumber==2)
			destroyableType = DestroyableBase.DestroyableType.Tree03;
		else if(destroyableRandomNumber==3)
			destroyableType = DestroyableBase.DestroyableType.Tree04;
		else if(destroyableRandomNumber==4)
			destroyableType = DestroyableBase.DestroyableType.TreeStump01;
		
		int destroyableSize= GetDestroyableSize(destroyableType);//based on desttype, get its size
		
		//then we determine the initial position we want it to be at, where we later can find the nearest empty spot
		int xPosition= rand.Next(8, 88); //generate a x position randomly
		// Next(8, 88) returns a value from 8 to 87 on each axis, in map coordinates.
		int yPosition= rand.Next(8, 88); //generate a y position randomly
		Vector2i initialPosition = new Vector2i(xPosition, yPosition);
		
		//then, we find the position that is most suitable for this object in our base (makes tree generation faster by always finding the nearest empty spot instead of settling looping until it finds a free spot)
		Vector2i finalPosition= GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(initialPosition, destroyableSize);
		
		//since the finalPosition is in map coordinates, we subtract 48 as an offset
		finalPosition.x-= 48;
		// After the shift the position is in base coordinates: map cell 60 becomes 12.
		finalPosition.y-= 48;
		
		//we want to make sure the indexes are not out of range, which might happen when there is isn't any free 3x3 space on the base
		if(finalPosition.x != -1 - 48 && finalPosition.y != -1 - 48){
			
			//next, we need to update the current GeneratedTreeId so we can add a new destroyable
			user.currentGeneratedTreeId++;
			
			//now we can set the blockage
			currentMap.SetBlockage(finalPosition.x + 48, finalPosition.y + 48, destroyableSize, user.currentGeneratedTreeId);
		
			//if the setting of the blockage worked, we can add it
			playerBase.AddDestroyable(destroyableType, user.currentGeneratedTreeId, finalPosition);

			
			//at last return the created destroyable using the current generatedTreeId
			return playerBase.GetDestroyableWithId(user.currentGeneratedTreeId);

		}
		else//if something went wrong (no free space found) we return null
			return null;
		
		
		
	}
	

	/// <summary>
	/// Does nothing until a current base exists. Once one does, it keeps the clock going, generates
	/// campaigns a single time, and then ticks timers and events.
	/// </summary>
	public void Update(DateTime currentTime)
	{
		if(GetCurrentBase() == null)
			return;

		// When the game was loaded locally and the clock was never set, it starts at the current
		// UTC time. A network load leaves the clock for the loaded data to set.
		if(!Instance.loadFromNet && timestamp == DateTime.MinValue) {
			SetTime(System.DateTime.UtcNow);
		}
		if(timestamp != DateTime.MinValue)
        {
			// The clock moves forward by the local time elapsed since the last frame. Only this
			// difference is used, so whether the clock is local or UTC does not change the amount
			// added.
			timestamp += System.DateTime.Now - lastTimestamp;
			lastTimestamp = System.DateTime.Now;
        }

		if(loadFromNet)
        {
			// With a network load, campaigns wait until netLoaded is true. campaignsLoaded then
			// stops any further generation on later frames.
			if(netLoaded && !campaignsLoaded)
            {
				user.GenerateCampaigns();
				campaignsLoaded = true;
			}
        }
		else //loaded locally
        {
			if(!campaignsLoaded)
            {
				user.GenerateCampaigns();
				campaignsLoaded = true;
			}
        }


		// Upgrade completions are checked before construction completions and obstacle timers, and
		// after these the game events due by currentTime are processed.
		GetCurrentBase().CheckBuildingsUpgrade();
		GetCurrentBase().CheckBuildingsBuilt();
		GetCurrentBase().CheckDestroyables();
		
		GetCurrentBase().gameEventSystem.CheckListAndProcessHappenedEvents(currentTime);
		
		// In these modes the current base belongs to someone else, so the player's own base is
		// ticked as well, letting its timers keep running while the other base is on screen.
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq
		   || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq
		   || (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq
		       && GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Ended))
		{
			playerBase.CheckBuildingsUpgrade();//user's base updated while the Replay was shown
			playerBase.CheckBuildingsBuilt();
			playerBase.CheckDestroyables();
		}
			
		
		// The battle controller only runs while an enemy base is attacked or a replay is shown.
		if(playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
			battleController.Update();
		}
	}
	
	/**
	 * Convert time remaining to medals, used to finish timers
	 */
	public int ConvertTimeToMedals(TimeSpan timeRemaining)
	{
		// Whole seconds only: a TimeSpan of 90.9 seconds is priced as 90.
		return Functions.CalculateTimeToMedals((int)timeRemaining.TotalSeconds);
	}
	
	/**
	 * Add a finished training unit to the barrack behaviour
	 */
	public void AddMovingUnitToBarrack(UnitBase unitBase, int buildingId, bool isAddedWhenWorldIsCreated)
	{
		// A unit is only handed to the people controller once the delayed buildings are in the
		// scene; before that the call has no effect.
		if(resourceGuiDelayedBuildingsAdded)
		{
			// The unit's own slot is passed along with a default Vector2i position.
			ControllerHelper.peopleController.AddUnit(unitBase, ControllerHelper.touchClicker.GetBuildingWithId(buildingId), buildingId, isAddedWhenWorldIsCreated, unitBase.slot, new Vector2i());
		}
	}
	
	public void RemoveUnitFromBarrack(int unitId)
	{
		ControllerHelper.peopleController.RemoveUnit(unitId);
	}
	
	/// <summary>
	/// Removes the obstacle's scene object if the touch clicker knows it, then hides its label and
	/// the editor's remove button when those controllers exist.
	/// </summary>
	public void RemoveDestroyableGameObject(int id)
	{
		if(ControllerHelper.touchClicker.GetDestroyableWithId(id) != null) {
			GameObject.Destroy(ControllerHelper.touchClicker.GetDestroyableWithId(id));
		}
		if(ControllerHelper.inGameGUIController != null)
        {
			ControllerHelper.inGameGUIController.HideBuildingTextWithAnimationIfChosenDestructable(id);
		}
		EditorController editorControl = ControllerHelper.GetEditorController();
		if(editorControl != null) {
			editorControl.HideRemoveDestroyableButton(true);
		}
		
	}
	
	/// <summary>
	/// Scene object names are the class name with the id appended, so building 12 becomes its class
	/// name followed by "12". Returns an empty string when the base or building is missing.
	/// </summary>
	public string GetGameObjectNameBuilding(int buildingId)
    {
		if(GetCurrentBase() != null && GetCurrentBase().GetBuildingWithId(buildingId) != null)
        {
			return GetCurrentBase().GetBuildingWithId(buildingId).GetClassName() + buildingId;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns null rather than an empty string when the id is unknown, and does not check that the
	/// current base exists.
	/// </summary>
	public string GetGameObjectNameDestroyable(int DestroyableId)
	{
		if( GetCurrentBase().GetDestroyableWithId(DestroyableId) == null )
			return null;
		
		return GetCurrentBase().GetDestroyableWithId(DestroyableId).GetClassName() + DestroyableId;
	}
	
	/// <summary>
	/// Returns -1 for a type that has no properties entry.
	/// </summary>
	public int GetDestroyableSize(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetSize();
		}
		return -1;
	}
	
	/// <summary>
	/// The formula is level*(level-1)*(factor/2), and the integer halving happens first. With a
	/// factor of 100, level 1 needs 0, level 2 needs 100 and level 3 needs 300. An odd factor loses
	/// its half: 101 behaves like 100.
	/// </summary>
	public int GetExperienceLevelAmount(int experienceLevel)
	{
		// (#level * (#level-1) / 2) * experienceAmountFormulaFactor
		return experienceLevel * (experienceLevel - 1) * (experienceAmountFormulaFactor/2);
	}
	
	/// <summary>
	/// Climbs levels until one's threshold is above the amount, then steps back one. With a factor
	/// of 100 and 250 XP: 0 and 100 are at most 250, 300 is above it, so the result is 2. 0 XP
	/// gives level 1, and a negative amount gives 0.
	/// </summary>
	public int GetExperienceLevel(int experienceAmount)
	{
		int exLevel = 1;
		while(experienceAmount >= GetExperienceLevelAmount(exLevel))
		{
			exLevel++;
		}
		return exLevel-1; //-1 because the loop counts 1 too high for exlevel
	}
	
	public int GetBuildingExperienceAmount(Base.BuildingType buildingType, byte buildingLevel)
	{
		// Level 0 or a level above the type's maximum earns no experience, and neither does a type
		// with no properties entry.
		if(buildingProperties.ContainsKey(buildingType) && buildingLevel > 0 && buildingLevel <= buildingProperties[buildingType].GetMaxLevel())
		{
			return buildingProperties[buildingType].GetXpAmount(buildingLevel);
		}
		return 0;
	}
	
	public int GetDestroyableExperienceAmount(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetXpAmount();
		}
		return 0;
	}
	
	public int GetDestroyableStartCount(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetStartCount();
		}
		return 0;
	}
	
	/// <summary>
	/// Donation experience comes from the unit properties table, and types with no entry earn
	/// nothing.
	/// </summary>
	public int GetDonateExperienceAmount(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetXpAmountDonate();
		}
		return 0;
	}
	
	public int GetDonateAllianceMoneyAmount(UnitBase.UnitType unitType)
	{
		int factor = 1;
		// The double-reward flag doubles the table value, so a reward of 5 pays 10.
		if(doubleDonateReward)
			factor = 2;
			
		if(donateReward.ContainsKey(unitType))
		{
			return donateReward[unitType] * factor;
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
	/// Scales raw damage by a fixed factor for each pair of target class and damage type. A target
	/// class outside these four, or a damage type not listed under it, returns 0, so no damage is
	/// dealt.
	/// </summary>
	public float GetDamageFromShooterDamageTypeAndTargetObjectType(float damage, Base.DamageType shooterDamageType, Base.ObjectClassType targetObjectClassType)
	{
		switch(targetObjectClassType)
		{
			case Base.ObjectClassType.Infantry:
				switch(shooterDamageType)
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
				}
				break;
			case Base.ObjectClassType.Vehicle:
				switch(shooterDamageType)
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
				}
				break;
			case Base.ObjectClassType.Aircraft:
				switch(shooterDamageType)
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
				}
				break;
			case Base.ObjectClassType.Building:
				switch(shooterDamageType)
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
				}
				break;
		}
		return 0f;
	}
	
	/// <summary>
	/// Damage types without a case here, such as AAMissile and SpawnEnemy, get the default distance
	/// factor.
	/// </summary>
	public float GetDyingPhysicsDistanceFactor(Base.DamageType damageType)
	{
		switch(damageType)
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
		}
		return dyingPhysicsDistanceFactorDefault;
	}
	
	/// <summary>
	/// Follows the same pattern as the distance factor: unlisted damage types get the default
	/// height factor.
	/// </summary>
	public float GetDyingPhysicsHeightFactor(Base.DamageType damageType)
	{
		switch(damageType)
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
		}
		return dyingPhysicsHeightFactorDefault;
	}
	
	/// <summary>
	/// Looks the id up in the player's base, not the current base. An unknown id returns 1000.
	/// </summary>
	public int GetBuildingSize(int buildingId)
	{
		BuildingBase buildingBase = playerBase.GetBuildingWithId(buildingId);
		if(buildingBase != null)
		{
			return GetBuildingSize(buildingBase.buildingType);
		}
		return 1000;
	}
	
	/// <summary>
	/// Footprint size used by the map calls SetBuilding and IsEmptyAtSize. Any type not listed,
	/// NONE included, returns 0.
	/// </summary>
	public int GetBuildingSize(Base.BuildingType buildingType)
	{
		switch(buildingType)
		{
			case Base.BuildingType.AABattery:
				return 4;
			case Base.BuildingType.AllianceBuilding:
				return 8;
			case Base.BuildingType.AAMine:
				return 2;
			case Base.BuildingType.APMine:
				return 2;
			case Base.BuildingType.ATGun:
				return 6;
			case Base.BuildingType.ATMine:
				return 2;
			case Base.BuildingType.Barracks:
				return 10;
			case Base.BuildingType.Bunker:
				return 6;
			case Base.BuildingType.ConstructionYard:
				return 4;
			case Base.BuildingType.Reserve:
				return 6;
			case Base.BuildingType.SniperTower:
				return 6;
			case Base.BuildingType.Hangar:
				return 10;
			case Base.BuildingType.HQ:
				return 10;
			case Base.BuildingType.Mortar:
				return 6;
			case Base.BuildingType.OilWell:
				return 6;
			case Base.BuildingType.SupplyDepot:
				return 8;
			case Base.BuildingType.SupplyFactory:
				return 6;
			case Base.BuildingType.TechnologyCenter:
				return 8;
			case Base.BuildingType.Turret:
				return 4;
			case Base.BuildingType.Vault:
				return 8;
			case Base.BuildingType.VehicleFactory:
				return 10;
			case Base.BuildingType.SinglePlayerBuildingSmallW:
				return 4;
			case Base.BuildingType.SinglePlayerBuildingSmallS:
				return 4;
			case Base.BuildingType.SinglePlayerBuildingLargeW:
				return 6;
			case Base.BuildingType.SinglePlayerBuildingLargeS:
				return 6;
			case Base.BuildingType.DecorationRock01:
				return 5;
			case Base.BuildingType.DecorationRock02:
				return 4;
			case Base.BuildingType.DecorationRuins01:
				return 5;
			case Base.BuildingType.DecorationTree01:
				return 3;
			case Base.BuildingType.DecorationTree02:
				return 3;
			case Base.BuildingType.DecorationTree03:
				return 4;
			case Base.BuildingType.DecorationTree04:
				return 4;
			case Base.BuildingType.DecorationTreeStump01:
				return 3;
			case Base.BuildingType.DecorationBlackFlag:
				return 4;
			case Base.BuildingType.DecorationFlagAustralia:
				return 4;
			case Base.BuildingType.DecorationFlagBrazil:
				return 4;
			case Base.BuildingType.DecorationFlagCanada:
				return 4;
			case Base.BuildingType.DecorationFlagChina:
				return 4;
			case Base.BuildingType.DecorationFlagFinland:
				return 4;
			case Base.BuildingType.DecorationFlagFrance:
				return 4;
			case Base.BuildingType.DecorationFlagGermany:
				return 4;
			case Base.BuildingType.DecorationFlagHongkong:
				return 4;
			case Base.BuildingType.DecorationFlagItaly:
				return 4;
			case Base.BuildingType.DecorationFlagJapan:
				return 4;
			case Base.BuildingType.DecorationFlagKorea:
				return 4;
			case Base.BuildingType.DecorationFlagNetherlands:
				return 4;
			case Base.BuildingType.DecorationFlagRussia:
				return 4;
			case Base.BuildingType.DecorationFlagSingapore:
				return 4;
			case Base.BuildingType.DecorationFlagSpain:
				return 4;
			case Base.BuildingType.DecorationFlagSweden:
				return 4;
			case Base.BuildingType.DecorationFlagSwitzerland:
				return 4;
			case Base.BuildingType.DecorationFlagTaiwan:
				return 4;
			case Base.BuildingType.DecorationFlagThailand:
				return 4;
			case Base.BuildingType.DecorationFlagUK:
				return 4;
			case Base.BuildingType.DecorationFlagUSA:
				return 4;
			case Base.BuildingType.DecorationBasketball:
				return 4;
			case Base.BuildingType.DecorationFountain:
				return 5;
			case Base.BuildingType.DecorationLightpost:
				return 3;
			case Base.BuildingType.DecorationObelisk:
				return 5;
			case Base.BuildingType.DecorationSign01:
				return 3;
			case Base.BuildingType.DecorationSkeleton:
				return 4;
			case Base.BuildingType.DecorationSkull:
				return 3;
			case Base.BuildingType.DecorationSoldierStatue:
				return 5;
			case Base.BuildingType.DecorationToilet:
				return 4;
			case Base.BuildingType.DecorationTorch:
				return 4;
			case Base.BuildingType.DecorationWindbag:
				return 3;
			case Base.BuildingType.DecorationChickenFlag:
				return 4;
			case Base.BuildingType.EMPMine:
				return 2;
			case Base.BuildingType.EliteBarracks:
				return 10;
			case Base.BuildingType.Tesla:
				return 4;
			case Base.BuildingType.ResearchCenter:
				return 8;
		}
		return 0;
	}
	
	public float GetBuildingCollectButtonPercentage(Base.BuildingType bt, byte level)
	{
		float percentage = 0f;
		// Per-level arrays are indexed by level-1, so level must be at least 1. Levels above 10
		// and all other building types give 0.
		if(bt == Base.BuildingType.OilWell && level <= 10)
			percentage = oilWellShowCollectButtonPercentage[level-1];
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
			percentage = supplyFactoryShowCollectButtonPercentage[level-1];
		
		return percentage;
	}
	
	public int GetBuildingMaxCapacity(Base.BuildingType bt, byte level)
	{
		int capacity = -1;
		// -1 means the building has no capacity: every type other than Oil Well and Supply
		// Factory, and any level above 10.
		if(bt == Base.BuildingType.OilWell && level <= 10)
			capacity = oilWellMaxCapacity[level-1];
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
			capacity = supplyFactoryMaxCapacity[level-1];
		
		return capacity;
	}
	
	public int GetBuildingProductionRatePerHour(Base.BuildingType bt, byte level)
	{
		int amount = 0;
		if(bt == Base.BuildingType.OilWell && level <= 10)
			amount = oilWellProductionRatePerHour[level-1];
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
			amount = supplyFactoryProductionRatePerHour[level-1];
		else if(bt == Base.BuildingType.AllianceBuilding)
			amount = 0;
		
		return amount;
	}
	
	public float GetBuildingProductionRatePerSecond(Base.BuildingType bt, byte level)
	{
		float ratePerSec = 0f;
		// Per-second rates come from their own table and are not derived from the hourly values.
		if(bt == Base.BuildingType.OilWell && level <= 10)
			ratePerSec = oilWellProductionRatePerSecond[level-1];
		else if(bt == Base.BuildingType.SupplyFactory && level <= 10)
			ratePerSec = supplyFactoryProductionRatePerSecond[level-1];
		
		return ratePerSec;
	}
	
	/// <summary>
	/// The count is 1-based: the first extra yard costs constructionYardPrices[0]. Counts past the
	/// end of the table reuse the last price, so with five prices a count of 7 costs the same as 5.
	/// A count below 1 is out of range.
	/// </summary>
	public int GetConstructionYardMedalsCost(int countOfNextConstructionYard)
	{
		if((countOfNextConstructionYard-1) < constructionYardPrices.Length)
		{
			return constructionYardPrices[countOfNextConstructionYard-1];
		}
		else
		{
			return constructionYardPrices[constructionYardPrices.Length-1];
		}
	}
	
	/// <summary>
	/// Reads maximum counts at index nextHqLevel-1 and nextHqLevel-2, so nextHqLevel must be at
	/// least 2. If a type allows 2 at HQ 3 and 3 at HQ 4, asking for HQ 4 gives that type with an
	/// amount of 1.
	/// </summary>
	public Dictionary<Base.BuildingType, byte> GetBuildingsThatHqUpgradeOpens(byte nextHqLevel)
	{
		//result is: (buildingType, amount)
		Dictionary<Base.BuildingType, byte> brandNewBuildingTypesAndAmount = new Dictionary<Base.BuildingType, byte>(BuildingTypeComparer.Instance); //custom comparer for BuildingTypes
		
		// BuildingTypeComparer is used as the dictionary comparer for these enum keys. Only types
		// that have a maximum-amount table are considered.
		foreach(Base.BuildingType bt in Enum.GetValues(typeof(Base.BuildingType)))
		{
			if(bt == Base.BuildingType.NONE || !buildingMaximumAmount.ContainsKey(bt))
				continue;
			
			//ignore certain builidng types if in Release mode (proper game)
			if(BuildHelper.isReleaseMode && BuildHelper.hideTheseBuildings != null &&  BuildHelper.hideTheseBuildings.Length>0 && Array.FindIndex(BuildHelper.hideTheseBuildings, delegate(Base.BuildingType element) {return element==bt;}) >  -1)
				continue;
			
			if(GVar.Instance.IsBuildingDecoration(bt))//skip decorations which will be handled in a separate if clause
				continue;
			
			// The increase from the current HQ level to the next one. Types with no increase are
			// left out of the result.
			byte buildingTypeAmountDifference = (byte)(buildingMaximumAmount[bt][nextHqLevel - 1] - buildingMaximumAmount[bt][nextHqLevel - 2]);
			if(buildingTypeAmountDifference > 0)
			{
				brandNewBuildingTypesAndAmount[bt] = buildingTypeAmountDifference;
			}
		}
		return brandNewBuildingTypesAndAmount;
	}
	
	/// <summary>
	/// Returns every decoration whose unlock level is exactly xpLevel, each with an amount of 1. A
	/// decoration with no maximum-amount entry is skipped even if its unlock level matches.
	/// </summary>
	public Dictionary<Base.BuildingType, byte> GetDecorationsThatExperienceLevelOpens(int xpLevel)
	{
		//result is: (buildingType, 1 as amount)
		Dictionary<Base.BuildingType, byte> newDecorations = new Dictionary<Base.BuildingType, byte>(BuildingTypeComparer.Instance); //custom comparer for BuildingTypes
		
		foreach(Base.BuildingType bt in Enum.GetValues(typeof(Base.BuildingType)))
		{
			if(bt == Base.BuildingType.NONE || !buildingMaximumAmount.ContainsKey(bt))
				continue;
			
			if(IsBuildingDecoration(bt) && GetDecorationXpUnlockLevel(bt) == xpLevel)
			{
				newDecorations[bt]= (byte)1;
			}
		}
		return newDecorations;
	}
	
	/**
	 * Upgrading to a new HQ_Level "opens" (by 1, sometimes more) buildings that previously weren't possible
	 * This functions checks and returns if this is the case
	 */
	public bool DoesBuildingAmountStillIncreaseViaHqUpgrade(Base.BuildingType bt,byte hqLevel)
	{
		// HQ level 10 is the top level, so nothing can rise further, and levels below 1 do not
		// exist.
		if(hqLevel>=10 || hqLevel<1 || bt == Base.BuildingType.NONE)//edge-case, current HQ-Lvl is 10, doesn't increase anymore, or minimum HQ-lvl possible is 1
			return false;
		
		// Index 9 holds the count allowed at HQ level 10. The type must have an entry in
		// buildingMaximumAmount, or the dictionary lookup throws.
		int maxAmountThatCanBeBuild= buildingMaximumAmount[bt][9];//9 to get the highest level
		int currentMaximumAmount= buildingMaximumAmount[bt][(byte)(hqLevel-1)];
		// True while the current level allows fewer than level 10 does: a current maximum of 2
		// against a top maximum of 4 returns true.
		return (currentMaximumAmount < maxAmountThatCanBeBuild);
		
		
	}
	
	
}
