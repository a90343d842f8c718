using System;
using System.Collections.Generic;

/*
 * One base: the player's own, an enemy's or a replayed one. It holds the buildings, the obstacles
 * (destroyables), the trained units and their slots, the reinforcement (request) slot, the battle
 * cards and their slots, the unit and card levels, the terrain, the storage limits and the timed
 * events. Buildings keep their own building, upgrade and boost rules (BuildingBase); the base adds
 * them, finds them, counts engineers (one per construction yard) and runs the timers of units in
 * training, cards in development and obstacles being removed. Slots are numbered from 1, and the
 * number after the last unit slot is the request slot. Building ids start at 100, so a new game's
 * yard, HQ and alliance building are 100 to 102 and the tutorial's first building is 103.
 */
[Serializable]
public class Base
{
	public enum BuildingType
	{
		NONE,
		AABattery,
		AAMine,
		AAMissileLauncher,
		AllianceBuilding,
		APMine,
		ATGun,
		ATMine,
		Barracks,
		Bunker,
		ConstructionYard,
		Reserve,
		SniperTower,
		Hangar,
		HQ,
		Mortar,
		OilWell,
		SupplyDepot,
		SupplyFactory,
		TechnologyCenter,
		Turret,
		Vault,
		VehicleFactory,
		SinglePlayerBuildingSmallW,
		SinglePlayerBuildingSmallS,
		SinglePlayerBuildingLargeW,
		SinglePlayerBuildingLargeS,
		DecorationRock01,
		DecorationRock02,
		DecorationRuins01,
		DecorationTree01,
		DecorationTree02,
		DecorationTree03,
		DecorationTree04,
		DecorationTreeStump01,
		DecorationBlackFlag,
		DecorationFlagAustralia,
		DecorationFlagBrazil,
		DecorationFlagCanada,
		DecorationFlagChina,
		DecorationFlagFinland,
		DecorationFlagFrance,
		DecorationFlagGermany,
		DecorationFlagHongkong,
		DecorationFlagItaly,
		DecorationFlagJapan,
		DecorationFlagKorea,
		DecorationFlagNetherlands,
		DecorationFlagRussia,
		DecorationFlagSingapore,
		DecorationFlagSpain,
		DecorationFlagSweden,
		DecorationFlagSwitzerland,
		DecorationFlagTaiwan,
		DecorationFlagThailand,
		DecorationFlagUK,
		DecorationFlagUSA,
		DecorationBasketball,
		DecorationFountain,
		DecorationLightpost,
		DecorationObelisk,
		DecorationSign01,
		DecorationSkeleton,
		DecorationSkull,
		DecorationSoldierStatue,
		DecorationToilet,
		DecorationTorch,
		DecorationWindbag,
		DecorationChickenFlag,
		EMPMine,
		EliteBarracks,
		Tesla,
		ResearchCenter
	}

	public enum DamageType
	{
		NONE,
		Bullet,
		TurretBullet,
		AntiTank,
		SniperBullet,
		MortarBomb,
		AAMine,
		APMine,
		ATMine,
		AAMissile,
		SpawnEnemy,
		TroopMissile,
		TroopGrenade,
		TroopShell,
		BombRobotExplosion,
		HelicopterBullet,
		Fire,
		LightningBolt,
		regular
	}

	public enum TerrainType
	{
		Sand,
		Grass,
		Snow,
		City
	}

	public enum ObjectClassType
	{
		NONE,
		Infantry,
		Vehicle,
		Aircraft,
		Building
	}

	// The height on a unit model where an area hit lands.
	public enum AreaDamageHitPositionLevel
	{
		GroundLevel,
		Part01Level,
		WrapperLevel
	}

	// One slot of trained units: the type, the units' ids and its training in a building.
	[Serializable]
	public class UnitSlot
	{
		public int index;
		public UnitBase.UnitType unitType = UnitBase.UnitType.NONE;
		public List<int> ids = new List<int>();
		public int trainingBuildingId;
		public DateTime trainingStartedTime = DateTime.MinValue;
		public DateTime trainingCompletedTime = DateTime.MinValue;
		public bool isTrainingCompleted;
		public bool isDeployed;
		public int trainPrice;

		public UnitSlot()
		{
		}

		public UnitSlot(int index)
		{
			this.index = index;
		}

		public UnitSlot(UnitSlot previous)
		{
			index = previous.index;
			unitType = previous.unitType;
			ids = new List<int>(previous.ids);
			trainingBuildingId = previous.trainingBuildingId;
			trainingStartedTime = previous.trainingStartedTime;
			trainingCompletedTime = previous.trainingCompletedTime;
			isTrainingCompleted = previous.isTrainingCompleted;
			isDeployed = previous.isDeployed;
			trainPrice = previous.trainPrice;
		}

		public void Empty()
		{
			unitType = UnitBase.UnitType.NONE;
			ids.Clear();
			trainingBuildingId = 0;
			trainingStartedTime = DateTime.MinValue;
			trainingCompletedTime = DateTime.MinValue;
			isTrainingCompleted = false;
			isDeployed = false;
			trainPrice = 0;
		}
	}

	// The reinforcement slot: units an alliance member donated, with the donor's levels.
	[Serializable]
	public class RequestUnitSlot
	{
		public enum RequestState
		{
			None,
			Requested,
			RequestReceived,
			RequestReceivedAndUsed
		}

		public RequestState currentState;
		public UnitBase.UnitType unitType = UnitBase.UnitType.NONE;
		public byte damageLevel = 1;
		public byte healthLevel = 1;
		public byte sizeLevel = 1;
		public List<int> ids = new List<int>();
		public bool isDeployed;

		public RequestUnitSlot()
		{
		}

		public RequestUnitSlot(RequestUnitSlot previous)
		{
			currentState = previous.currentState;
			unitType = previous.unitType;
			damageLevel = previous.damageLevel;
			healthLevel = previous.healthLevel;
			sizeLevel = previous.sizeLevel;
			ids = new List<int>(previous.ids);
			isDeployed = previous.isDeployed;
		}

		public void SetRequestState(RequestState newState)
		{
			currentState = newState;
		}

		public void SetIds(List<int> newIds)
		{
			ids = new List<int>(newIds);
		}
	}

	// One battle card slot: the card developed (or being developed) in it.
	[Serializable]
	public class CardSlot
	{
		public int index;
		public BattleCardBase.CardType cardType = BattleCardBase.CardType.NONE;
		public DateTime developmentStartedTime = DateTime.MinValue;
		public DateTime developmentCompletedTime = DateTime.MinValue;
		public bool isCardCompleted;

		public CardSlot()
		{
		}

		public CardSlot(int index)
		{
			this.index = index;
		}

		public CardSlot(CardSlot previous)
		{
			index = previous.index;
			cardType = previous.cardType;
			developmentStartedTime = previous.developmentStartedTime;
			developmentCompletedTime = previous.developmentCompletedTime;
			isCardCompleted = previous.isCardCompleted;
		}
	}

	// The researched levels of one unit type, each starting at 1.
	[Serializable]
	public class UnitLevelsEntry
	{
		public UnitBase.UnitType unitType;
		public byte damageLevel = 1;
		public byte healthLevel = 1;
		public byte sizeLevel = 1;

		public UnitLevelsEntry()
		{
		}

		public UnitLevelsEntry(UnitBase.UnitType unitType)
		{
			this.unitType = unitType;
		}

		public UnitLevelsEntry(UnitLevelsEntry previous)
		{
			unitType = previous.unitType;
			damageLevel = previous.damageLevel;
			healthLevel = previous.healthLevel;
			sizeLevel = previous.sizeLevel;
		}
	}

	// The upgrade level of one battle card, starting at 1.
	[Serializable]
	public class BattleCardLevelsEntry
	{
		public BattleCardBase.CardType cardType;
		public byte level = 1;

		public BattleCardLevelsEntry()
		{
		}

		public BattleCardLevelsEntry(BattleCardBase.CardType cardType)
		{
			this.cardType = cardType;
		}

		public BattleCardLevelsEntry(BattleCardLevelsEntry previous)
		{
			cardType = previous.cardType;
			level = previous.level;
		}
	}

	// What the HQ itself stores of coins and of supplies; storage buildings add to it.
	public const int hqStoreAmount = 1000;
	public const int firstBuildingId = 100;

	public List<BuildingBase> baseBuildings;
	public List<DestroyableBase> baseDestroyables;
	public List<UnitBase> baseUnits;
	public List<BattleCardBase> baseBattleCards;
	public List<UnitSlot> unitSlots;
	public List<CardSlot> cardSlots;
	public RequestUnitSlot requestUnitSlot;
	public UnitLevelsEntry[] currentUnitLevels;
	public BattleCardLevelsEntry[] currentBattleCardLevels;
	public TerrainType terrainType;
	public GameEventSystem gameEventSystem = new GameEventSystem();

	public int maxCoinsStorage;
	public int maxSupplyStorage;
	public int maxAllianceMoneyStorage;

	public float largestBuildingsDestroyedPercentage;

	// Replays of the battles fought against this base, by replay id; replayId is the next id.
	public Dictionary<int, ReplayObject> replays;
	public int replayId;
	public int playReplayId;

	public int nextBuildingId;
	public int nextUnitId;
	private int latestAddedBuildingId;

	public Base()
	{
		FirstTimeInit();
	}

	/// <summary>
	/// Empties the base: no buildings, obstacles, units or cards, every unit and card at level 1,
	/// sand terrain and ids counted from the start.
	/// </summary>
	public void FirstTimeInit()
	{
		baseBuildings = new List<BuildingBase>();
		baseDestroyables = new List<DestroyableBase>();
		baseUnits = new List<UnitBase>();
		baseBattleCards = new List<BattleCardBase>();
		unitSlots = new List<UnitSlot>();
		cardSlots = new List<CardSlot>();
		requestUnitSlot = new RequestUnitSlot();
		replays = new Dictionary<int, ReplayObject>();
		replayId = 0;
		terrainType = TerrainType.Sand;
		nextBuildingId = firstBuildingId;
		nextUnitId = 1;
		latestAddedBuildingId = -1;
		gameEventSystem.eventList.Clear();
		gameEventSystem.firstEventToCompleteIndex = -1;

		List<UnitLevelsEntry> unitLevels = new List<UnitLevelsEntry>();
		foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
		{
			if (unitType != UnitBase.UnitType.NONE)
			{
				unitLevels.Add(new UnitLevelsEntry(unitType));
			}
		}
		currentUnitLevels = unitLevels.ToArray();

		List<BattleCardLevelsEntry> cardLevels = new List<BattleCardLevelsEntry>();
		foreach (BattleCardBase.CardType cardType in Enum.GetValues(typeof(BattleCardBase.CardType)))
		{
			if (cardType != BattleCardBase.CardType.NONE)
			{
				cardLevels.Add(new BattleCardLevelsEntry(cardType));
			}
		}
		currentBattleCardLevels = cardLevels.ToArray();

		maxCoinsStorage = 0;
		maxSupplyStorage = 0;
		maxAllianceMoneyStorage = 0;
	}

	#region Copies

	// A copy of the building with its own class (Tesla, Reserve...) and all its saved values.
	public static BuildingBase CopyBuilding(BuildingBase building)
	{
		if (building is Tesla) return new Tesla((Tesla)building);
		if (building is Reserve) return new Reserve((Reserve)building);
		if (building is ConstructionYard) return new ConstructionYard((ConstructionYard)building);
		if (building is OilWell) return new OilWell((OilWell)building);
		if (building is SupplyFactory) return new SupplyFactory((SupplyFactory)building);
		if (building is ResearchCenter) return new ResearchCenter((ResearchCenter)building);
		if (building is Vault) return new Vault((Vault)building);
		if (building is SupplyDepot) return new SupplyDepot((SupplyDepot)building);
		if (building is AllianceBuilding) return new AllianceBuilding((AllianceBuilding)building);
		return new BuildingBase(building);
	}

	public static DestroyableBase CopyDestroyable(DestroyableBase destroyable)
	{
		return new DestroyableBase(destroyable);
	}

	public static BattleCardBase CopyBattleCard(BattleCardBase battleCard)
	{
		return new BattleCardBase(battleCard);
	}

	public static UnitBase CopyUnitBase(UnitBase unit)
	{
		UnitBase copy = CreateUnit(unit.unitType, unit.id, unit.trainingBuildingId, unit.slot);
		copy.isEnemy = unit.isEnemy;
		return copy;
	}

	// A new unit of the type's own class.
	private static UnitBase CreateUnit(UnitBase.UnitType unitType, int id, int trainingBuildingId, int slot)
	{
		switch (unitType)
		{
			case UnitBase.UnitType.Rifleman: return new Rifleman(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Grenadier: return new Grenadier(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Raider: return new Raider(id, trainingBuildingId, slot);
			case UnitBase.UnitType.MissileTrooper: return new MissileTrooper(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Paratrooper: return new Paratrooper(id, trainingBuildingId, slot);
			case UnitBase.UnitType.LightArmouredCar: return new LightArmouredCar(id, trainingBuildingId, slot);
			case UnitBase.UnitType.ArmouredFightingVehicle: return new ArmouredFightingVehicle(id, trainingBuildingId, slot);
			case UnitBase.UnitType.BombRobot: return new BombRobot(id, trainingBuildingId, slot);
			case UnitBase.UnitType.MainBattleTank: return new MainBattleTank(id, trainingBuildingId, slot);
			case UnitBase.UnitType.MissileTank: return new MissileTank(id, trainingBuildingId, slot);
			case UnitBase.UnitType.AttackHelicopter: return new AttackHelicopter(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Drone: return new Drone(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Gunship: return new Gunship(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Jetpack: return new Jetpack(id, trainingBuildingId, slot);
			case UnitBase.UnitType.Hovercraft: return new Hovercraft(id, trainingBuildingId, slot);
			default: return new UnitBase(id, unitType, trainingBuildingId, slot);
		}
	}

	#endregion

	#region Buildings

	// A new building of the type's own class, started at buildTime.
	private BuildingBase CreateBuilding(BuildingType buildingType, DateTime buildTime)
	{
		int id = nextBuildingId++;
		switch (buildingType)
		{
			case BuildingType.Tesla: return new Tesla(id, buildTime);
			case BuildingType.Reserve: return new Reserve(id, buildTime);
			case BuildingType.ConstructionYard: return new ConstructionYard(id, buildTime);
			case BuildingType.OilWell: return new OilWell(id, buildTime);
			case BuildingType.SupplyFactory: return new SupplyFactory(id, buildTime);
			case BuildingType.ResearchCenter: return new ResearchCenter(id, buildTime);
			case BuildingType.Vault: return new Vault(id, buildTime);
			case BuildingType.SupplyDepot: return new SupplyDepot(id, buildTime);
			case BuildingType.AllianceBuilding: return new AllianceBuilding(id, buildTime);
			default:
				BuildingBase building = new BuildingBase(id, buildingType, buildTime);
				building.isDecoration = GVar.Instance.IsBuildingDecoration(buildingType);
				return building;
		}
	}

	/// <summary>
	/// Adds a building that starts its construction now; it is finished by its build timer
	/// (CheckBuildingsBuilt) or with medals.
	/// </summary>
	public BuildingBase AddBuilding(BuildingType buildingType)
	{
		BuildingBase building = CreateBuilding(buildingType, GVar.Instance.timestamp);
		baseBuildings.Add(building);
		latestAddedBuildingId = building.id;
		return building;
	}

	/// <summary>
	/// Adds a finished building of level 1, as a new game's first buildings are.
	/// </summary>
	public void AddBuildingImmediately(BuildingType buildingType)
	{
		BuildingBase building = CreateBuilding(buildingType, GVar.Instance.timestamp);
		building.buildingCompletedTime = DateTime.MinValue;
		building.buildingStartedTime = DateTime.MinValue;
		building.lastTimeHarvested = GVar.Instance.timestamp;
		baseBuildings.Add(building);
		latestAddedBuildingId = building.id;

		RecalculateStorage();
		AddEmptyUnitSlotsIfNeeded();
		AddEmptyBattleCardSlotsIfNeeded();
	}

	public void RemoveBuilding(int buildingId)
	{
		baseBuildings.RemoveAll(b => b.id == buildingId);
		RecalculateStorage();
	}

	public int GetIdOfLatestAddedBuilding()
	{
		return latestAddedBuildingId;
	}

	public BuildingBase GetLatestAddedBuilding()
	{
		return GetBuildingWithId(latestAddedBuildingId);
	}

	// Stores a building's map cell as y * side + x (BuildingBase.GetMapCheck reads it back).
	public void SetBuildingPos(int buildingId, Vector2i mapPosition)
	{
		BuildingBase building = GetBuildingWithId(buildingId);
		if (building != null)
		{
			building.pos = (short)(mapPosition.y * HqMap.worldSideSize + mapPosition.x);
		}
	}

	public void SetLatestBuildingPos(Vector2i mapPosition)
	{
		SetBuildingPos(latestAddedBuildingId, mapPosition);
	}

	public BuildingBase GetBuildingWithId(int buildingId)
	{
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			if (baseBuildings[i].id == buildingId)
			{
				return baseBuildings[i];
			}
		}
		return null;
	}

	public BuildingBase[] GetBuildingsArray()
	{
		return baseBuildings.ToArray();
	}

	private BuildingBase GetFirstBuildingOfType(BuildingType buildingType)
	{
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			if (baseBuildings[i].buildingType == buildingType)
			{
				return baseBuildings[i];
			}
		}
		return null;
	}

	public BuildingBase GetHQ()
	{
		return GetFirstBuildingOfType(BuildingType.HQ);
	}

	public BuildingBase GetBarracks()
	{
		return GetFirstBuildingOfType(BuildingType.Barracks);
	}

	public BuildingBase GetTechnologyCenter()
	{
		return GetFirstBuildingOfType(BuildingType.TechnologyCenter);
	}

	public ResearchCenter GetResearchCenter()
	{
		return GetFirstBuildingOfType(BuildingType.ResearchCenter) as ResearchCenter;
	}

	public int CountBuildingsOfType(BuildingType buildingType)
	{
		int count = 0;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			if (baseBuildings[i].buildingType == buildingType)
			{
				count++;
			}
		}
		return count;
	}

	public int CountConstructionYards()
	{
		return CountBuildingsOfType(BuildingType.ConstructionYard);
	}

	// The HQ level needed to build a type: met by the HQ's level (a base without HQ has level 0).
	public bool IsBuildingBuildPrerequisiteMet(byte hqLevelNeeded)
	{
		return GetHqLevel() >= hqLevelNeeded;
	}

	public bool IsBuildingUpgradePrerequisiteMet(byte hqLevelNeeded)
	{
		return GetHqLevel() >= hqLevelNeeded;
	}

	public bool IsBuildingArmourUpgradePrerequisiteMet(byte hqLevelNeeded)
	{
		return GetHqLevel() >= hqLevelNeeded;
	}

	private byte GetHqLevel()
	{
		BuildingBase hq = GetHQ();
		return hq == null ? (byte)0 : hq.level;
	}

	// Every construction yard gives one engineer; each building under construction or upgrade and
	// each obstacle being removed keeps one busy.
	public int GetFreeEngineers()
	{
		int engineers = 0;
		int busy = 0;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			BuildingBase building = baseBuildings[i];
			if (building.buildingType == BuildingType.ConstructionYard && !building.IsBuildingUnderWork())
			{
				engineers++;
			}
			if (building.IsBuildingUnderWork() || building.IsUpgradeUnderWork())
			{
				busy++;
			}
		}
		for (int i = 0; i < baseDestroyables.Count; i++)
		{
			if (baseDestroyables[i].IsDestructionUnderWork())
			{
				busy++;
			}
		}
		return Math.Max(0, engineers - busy);
	}

	public ConstructionYard GetFirstFreeConstructionYard()
	{
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			ConstructionYard yard = baseBuildings[i] as ConstructionYard;
			if (yard != null && yard.IsFree())
			{
				return yard;
			}
		}
		return null;
	}

	public void SetWorkingBuildingIdForConstructionYard(int constructionYardId, int buildingId)
	{
		ConstructionYard yard = GetBuildingWithId(constructionYardId) as ConstructionYard;
		if (yard != null)
		{
			yard.workingBuildingId = buildingId;
			yard.workingDestroyableId = -1;
		}
	}

	public void SetWorkingDestroyableIdForConstructionYard(int constructionYardId, int destroyableId)
	{
		ConstructionYard yard = GetBuildingWithId(constructionYardId) as ConstructionYard;
		if (yard != null)
		{
			yard.workingDestroyableId = destroyableId;
			yard.workingBuildingId = -1;
		}
	}

	public void FinishConstructionWithWorkingBuildingId(int buildingId)
	{
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			ConstructionYard yard = baseBuildings[i] as ConstructionYard;
			if (yard != null && yard.workingBuildingId == buildingId)
			{
				yard.workingBuildingId = -1;
			}
		}
	}

	public void FinishConstructionWithWorkingDestroyableId(int destroyableId)
	{
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			ConstructionYard yard = baseBuildings[i] as ConstructionYard;
			if (yard != null && yard.workingDestroyableId == destroyableId)
			{
				yard.workingDestroyableId = -1;
			}
		}
	}

	// The building under construction or upgrade that is closest to done, so cheapest to finish with medals.
	public BuildingBase GetCheapestToFinishBuildingUnderConstruction()
	{
		BuildingBase cheapest = null;
		TimeSpan cheapestRemaining = TimeSpan.MaxValue;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			BuildingBase building = baseBuildings[i];
			TimeSpan remaining;
			if (building.IsBuildingUnderWork())
			{
				remaining = building.GetBuildTimeRemaining();
			}
			else if (building.IsUpgradeUnderWork())
			{
				remaining = building.GetUpgradeTimeRemaining();
			}
			else
			{
				continue;
			}
			if (remaining < cheapestRemaining)
			{
				cheapest = building;
				cheapestRemaining = remaining;
			}
		}
		return cheapest;
	}

	public void CheckBuildingsBuilt()
	{
		BuildingBase[] buildings = baseBuildings.ToArray();
		for (int i = 0; i < buildings.Length; i++)
		{
			if (buildings[i].IsBuildingUnderWork())
			{
				buildings[i].CheckIfBuildIsCompleted(true, this);
			}
		}
	}

	public void CheckBuildingsUpgrade()
	{
		BuildingBase[] buildings = baseBuildings.ToArray();
		for (int i = 0; i < buildings.Length; i++)
		{
			buildings[i].CheckIfUpgradeIsCompleted(this);
		}
	}

	#endregion

	#region Storage

	// The storage limits: the HQ's own store plus every finished storage building's.
	public void RecalculateStorage()
	{
		bool hasHq = GetHQ() != null;
		maxCoinsStorage = hasHq ? hqStoreAmount : 0;
		maxSupplyStorage = hasHq ? hqStoreAmount : 0;
		maxAllianceMoneyStorage = 0;

		for (int i = 0; i < baseBuildings.Count; i++)
		{
			BuildingBase building = baseBuildings[i];
			if (building.IsBuildingUnderWork())
			{
				continue;
			}
			if (building is Vault)
			{
				maxCoinsStorage += building.GetStoreAmount();
			}
			else if (building is SupplyDepot)
			{
				maxSupplyStorage += building.GetStoreAmount();
			}
			else if (building is AllianceBuilding)
			{
				maxAllianceMoneyStorage += building.GetStoreAmount();
			}
		}
	}

	/// <summary>
	/// How much of the base's resources lies in one storage building: the HQ keeps the first
	/// hqStoreAmount, and the rest is spread over the finished storages of that resource in
	/// proportion to their capacity.
	/// </summary>
	public int GetStorageUseInBuilding(int buildingId, GameResource baseResources)
	{
		BuildingBase building = GetBuildingWithId(buildingId);
		if (building == null || building.IsBuildingUnderWork() || building.storeType != baseResources.type)
		{
			return 0;
		}

		int totalCapacity = 0;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			if (baseBuildings[i].storeType == building.storeType && baseBuildings[i].GetType() == building.GetType() && !baseBuildings[i].IsBuildingUnderWork())
			{
				totalCapacity += baseBuildings[i].GetStoreAmount();
			}
		}
		if (totalCapacity <= 0)
		{
			return 0;
		}

		int inStorages = Math.Max(0, baseResources.amount - hqStoreAmount);
		long share = (long)inStorages * building.GetStoreAmount() / totalCapacity;
		return (int)Math.Min(share, building.GetStoreAmount());
	}

	#endregion

	#region Mines and Teslas

	public GameResource GetAllMinesRearmingPrice()
	{
		int price = 0;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			if (EnumHelper.IsBuildingMine(baseBuildings[i].buildingType) && baseBuildings[i].needRearming)
			{
				price += GVar.Instance.GetBuildingRearmCost(baseBuildings[i].buildingType, baseBuildings[i].level).amount;
			}
		}
		return new GameResource(price, GameResource.ResourceType.Supplies);
	}

	public ActionResult RearmAllMines()
	{
		if (!GVar.Instance.user.CanAfford(GetAllMinesRearmingPrice()))
		{
			return ActionResult.NotEnoughSupplies;
		}
		BuildingBase[] buildings = baseBuildings.ToArray();
		for (int i = 0; i < buildings.Length; i++)
		{
			if (EnumHelper.IsBuildingMine(buildings[i].buildingType) && buildings[i].needRearming)
			{
				buildings[i].RearmMine();
			}
		}
		return ActionResult.Ok;
	}

	public GameResource GetAllTeslasReloadPrice()
	{
		int price = 0;
		for (int i = 0; i < baseBuildings.Count; i++)
		{
			Tesla tesla = baseBuildings[i] as Tesla;
			if (tesla != null && tesla.loadedAmount < GVar.Instance.teslaLoadedAmountMax)
			{
				price += GVar.Instance.GetBuildingReloadCost(tesla).amount;
			}
		}
		return new GameResource(price, GameResource.ResourceType.Supplies);
	}

	public ActionResult ReloadAllTeslas()
	{
		if (!GVar.Instance.user.CanAfford(GetAllTeslasReloadPrice()))
		{
			return ActionResult.NotEnoughSupplies;
		}
		BuildingBase[] buildings = baseBuildings.ToArray();
		for (int i = 0; i < buildings.Length; i++)
		{
			Tesla tesla = buildings[i] as Tesla;
			if (tesla != null && tesla.loadedAmount < GVar.Instance.teslaLoadedAmountMax)
			{
				tesla.ReloadTesla();
			}
		}
		return ActionResult.Ok;
	}

	#endregion

	#region Destroyables

	// Adds an obstacle at its base position (map cell minus 48 on each axis).
	public void AddDestroyable(DestroyableBase.DestroyableType destroyableType, int id, Vector2i basePosition)
	{
		baseDestroyables.Add(new DestroyableBase(destroyableType, id, basePosition));
	}

	public DestroyableBase GetDestroyableWithId(int id)
	{
		for (int i = 0; i < baseDestroyables.Count; i++)
		{
			if (baseDestroyables[i].id == id)
			{
				return baseDestroyables[i];
			}
		}
		return null;
	}

	public DestroyableBase GetCheapestToFinishDestroyable()
	{
		DestroyableBase cheapest = null;
		for (int i = 0; i < baseDestroyables.Count; i++)
		{
			if (baseDestroyables[i].IsDestructionUnderWork()
				&& (cheapest == null || baseDestroyables[i].GetDestructTimeRemaining() < cheapest.GetDestructTimeRemaining()))
			{
				cheapest = baseDestroyables[i];
			}
		}
		return cheapest;
	}

	// Removes every obstacle whose removal time has passed.
	public void CheckDestroyables()
	{
		DestroyableBase[] destroyables = baseDestroyables.ToArray();
		for (int i = 0; i < destroyables.Length; i++)
		{
			if (destroyables[i].IsDestructionUnderWork() && GVar.Instance.timestamp > destroyables[i].destructCompletedTime)
			{
				CompleteDestruction(destroyables[i]);
			}
		}
	}

	/// <summary>
	/// Takes a removed obstacle off the base and its grid, gives the player its experience and
	/// whatever medals the gift bag holds, and tells the scene.
	/// </summary>
	public void CompleteDestruction(DestroyableBase destroyable)
	{
		destroyable.destructCompletedTime = DateTime.MinValue;
		destroyable.destructStartedTime = DateTime.MinValue;
		baseDestroyables.Remove(destroyable);

		if (this == GVar.Instance.GetCurrentBase())
		{
			GVar.Instance.playerMap.GetCurrentMap().RemoveBlockage(destroyable.id);
		}

		if (this == GVar.Instance.playerBase)
		{
			GVar.Instance.user.GiveXp(GVar.Instance.GetDestroyableExperienceAmount(destroyable.destroyableType));

			GVar.Instance.InitGiftBagsIfNeeded();
			destroyable.medalsGotFromDestroyable = GVar.Instance.PickFromGiftBags();
			if (destroyable.medalsGotFromDestroyable > 0)
			{
				GVar.Instance.user.GiveResource(new GameResource(destroyable.medalsGotFromDestroyable, GameResource.ResourceType.Medals));
			}
		}

		gameEventSystem.DoInstantEvent(GameEventType.DestroyableRemoved, destroyable.id);

		if (ControllerHelper.touchClicker != null)
		{
			GVar.Instance.RemoveDestroyableGameObject(destroyable.id);
		}
	}

	#endregion

	#region Units

	public UnitBase[] GetUnitsArray()
	{
		return baseUnits.ToArray();
	}

	public void RemoveUnit(int unitId)
	{
		baseUnits.RemoveAll(u => u.id == unitId);
	}

	public void RemoveUnitFromSlot(int unitId)
	{
		for (int i = 0; i < unitSlots.Count; i++)
		{
			unitSlots[i].ids.Remove(unitId);
		}
		requestUnitSlot.ids.Remove(unitId);
	}

	// Hands out the next ids for new units.
	public int[] GetNextXUnitIdsAndIncreaseAfter(byte amount)
	{
		int[] ids = new int[amount];
		for (int i = 0; i < amount; i++)
		{
			ids[i] = nextUnitId++;
		}
		return ids;
	}

	public int GetRequestSlotNumber()
	{
		return unitSlots.Count + 1;
	}

	private UnitSlot GetUnitSlot(int slot)
	{
		return slot >= 1 && slot <= unitSlots.Count ? unitSlots[slot - 1] : null;
	}

	public UnitBase.UnitType GetUnitTypeInSlot(int slot)
	{
		if (slot == GetRequestSlotNumber())
		{
			return requestUnitSlot.unitType;
		}
		UnitSlot unitSlot = GetUnitSlot(slot);
		return unitSlot != null ? unitSlot.unitType : UnitBase.UnitType.NONE;
	}

	// The numbers of the slots (the request slot included) that hold units of the type.
	public int[] GetUnitSlotsWithUnitType(UnitBase.UnitType unitType)
	{
		List<int> slots = new List<int>();
		for (int slot = 1; slot <= GetRequestSlotNumber(); slot++)
		{
			if (GetUnitTypeInSlot(slot) == unitType)
			{
				slots.Add(slot);
			}
		}
		return slots.ToArray();
	}

	public int[] GetUnitIdsFromSlot(int slot)
	{
		if (slot == GetRequestSlotNumber())
		{
			return requestUnitSlot.ids.ToArray();
		}
		UnitSlot unitSlot = GetUnitSlot(slot);
		return unitSlot != null ? unitSlot.ids.ToArray() : new int[0];
	}

	public int UnitAmountInSlot(int slot)
	{
		return GetUnitIdsFromSlot(slot).Length;
	}

	public int GetUnitSlotIdFromUnitId(int unitId)
	{
		for (int i = 0; i < unitSlots.Count; i++)
		{
			if (unitSlots[i].ids.Contains(unitId))
			{
				return i + 1;
			}
		}
		if (requestUnitSlot.ids.Contains(unitId))
		{
			return GetRequestSlotNumber();
		}
		return -1;
	}

	public DateTime GetCompletionTimeOfSlot(int slot)
	{
		UnitSlot unitSlot = GetUnitSlot(slot);
		return unitSlot != null ? unitSlot.trainingCompletedTime : DateTime.MinValue;
	}

	public bool GetIsTrainingCompletedOfSlot(int slot)
	{
		if (slot == GetRequestSlotNumber())
		{
			return requestUnitSlot.ids.Count > 0;
		}
		UnitSlot unitSlot = GetUnitSlot(slot);
		return unitSlot != null && unitSlot.isTrainingCompleted;
	}

	public bool IsUnitSlotDeployed(int slot)
	{
		if (slot == GetRequestSlotNumber())
		{
			return requestUnitSlot.isDeployed;
		}
		UnitSlot unitSlot = GetUnitSlot(slot);
		return unitSlot != null && unitSlot.isDeployed;
	}

	public void SetUnitSlotDeployed(int slot)
	{
		if (slot == GetRequestSlotNumber())
		{
			SetRequestUnitSlotDeployed();
			return;
		}
		UnitSlot unitSlot = GetUnitSlot(slot);
		if (unitSlot != null)
		{
			unitSlot.isDeployed = true;
		}
	}

	public void SetRequestUnitSlotDeployed()
	{
		requestUnitSlot.isDeployed = true;
	}

	// The request slot counts once it holds donated units, as GetIsTrainingCompletedOfSlot has it.
	public bool IsThereAtLeastOneTrainedUnitSlot()
	{
		for (int i = 0; i < unitSlots.Count; i++)
		{
			if (unitSlots[i].isTrainingCompleted && unitSlots[i].ids.Count > 0)
			{
				return true;
			}
		}
		return requestUnitSlot.ids.Count > 0;
	}

	// The HQ level decides how many unit slots the base has (GVar.unitSlotsAmount).
	public void AddEmptyUnitSlotsIfNeeded()
	{
		BuildingBase hq = GetHQ();
		if (hq == null || hq.IsBuildingUnderWork())
		{
			return;
		}
		int wanted = GVar.Instance.unitSlotsAmount[hq.level - 1];
		while (unitSlots.Count < wanted)
		{
			unitSlots.Add(new UnitSlot(unitSlots.Count + 1));
		}
	}

	// Moves the filled unit slots to the front, keeping their order, and renumbers them and their units.
	public void ForceUnitSlotsReorder()
	{
		List<UnitSlot> ordered = unitSlots.FindAll(s => s.unitType != UnitBase.UnitType.NONE);
		ordered.AddRange(unitSlots.FindAll(s => s.unitType == UnitBase.UnitType.NONE));
		for (int i = 0; i < ordered.Count; i++)
		{
			ordered[i].index = i + 1;
			for (int j = 0; j < baseUnits.Count; j++)
			{
				if (ordered[i].ids.Contains(baseUnits[j].id))
				{
					baseUnits[j].slot = i + 1;
				}
			}
		}
		unitSlots = ordered;
	}

	// The level the unit type fights with in a slot: the donor's levels in the request slot, the
	// base's researched levels elsewhere.
	private UnitLevelsEntry GetUnitLevels(UnitBase.UnitType unitType)
	{
		for (int i = 0; i < currentUnitLevels.Length; i++)
		{
			if (currentUnitLevels[i].unitType == unitType)
			{
				return currentUnitLevels[i];
			}
		}
		return new UnitLevelsEntry(unitType);
	}

	private bool IsRequestSlotOf(UnitBase.UnitType unitType, int slot)
	{
		return slot == GetRequestSlotNumber() && requestUnitSlot.unitType == unitType;
	}

	public byte GetDamageLevelOfUnit(UnitBase.UnitType unitType, int slot)
	{
		return IsRequestSlotOf(unitType, slot) ? requestUnitSlot.damageLevel : GetUnitLevels(unitType).damageLevel;
	}

	public byte GetHealthLevelOfUnit(UnitBase.UnitType unitType, int slot)
	{
		return IsRequestSlotOf(unitType, slot) ? requestUnitSlot.healthLevel : GetUnitLevels(unitType).healthLevel;
	}

	public byte GetUnitSizeLevelOfUnit(UnitBase.UnitType unitType, int slot)
	{
		return IsRequestSlotOf(unitType, slot) ? requestUnitSlot.sizeLevel : GetUnitLevels(unitType).sizeLevel;
	}

	/// <summary>
	/// Queues a slot of units in a training building: the first empty slot takes the type, its
	/// price (supplies) is paid, and its training starts when the building's queue is done.
	/// </summary>
	public ActionResult AddUnitToTraining(UnitBase.UnitType unitType, BuildingBase trainingBuilding)
	{
		UnitSlot slot = unitSlots.Find(s => s.unitType == UnitBase.UnitType.NONE);
		if (slot == null || trainingBuilding.IsBuildingUnderWork() || Array.IndexOf(trainingBuilding.GetSupportedTrainingUnits(), unitType) < 0)
		{
			return ActionResult.RequirementsNotMet;
		}

		byte sizeLevel = GetUnitLevels(unitType).sizeLevel;
		GameResource price = new GameResource(GVar.Instance.GetUnitTrainingPriceAtLevel(unitType, sizeLevel), GameResource.ResourceType.Supplies);
		if (!GVar.Instance.user.CanAfford(price))
		{
			return ActionResult.NotEnoughSupplies;
		}
		GVar.Instance.user.UseResource(price);

		DateTime now = GVar.Instance.timestamp;
		DateTime queueEnd = FindHighestTrainingTimeOfBuilding(trainingBuilding.id, now);
		slot.unitType = unitType;
		slot.trainingBuildingId = trainingBuilding.id;
		slot.trainPrice = price.amount;
		slot.trainingStartedTime = queueEnd > now ? queueEnd : now;
		slot.trainingCompletedTime = slot.trainingStartedTime.AddSeconds(GVar.Instance.GetUnitTrainingTimeInSeconds(unitType, sizeLevel));
		gameEventSystem.AddEvent(new GameEvent(GameEventType.Training, slot.trainingCompletedTime, trainingBuilding.id));

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendAddUnitCommand(unitType, GVar.Instance.GetUnitSizeAtLevel(unitType, sizeLevel), trainingBuilding.id, true);
		}
		return ActionResult.Ok;
	}

	// The end of a building's training queue, or the given time when nothing trains there.
	public DateTime FindHighestTrainingTimeOfBuilding(int buildingId, DateTime time)
	{
		DateTime highest = time;
		for (int i = 0; i < unitSlots.Count; i++)
		{
			if (unitSlots[i].unitType != UnitBase.UnitType.NONE && !unitSlots[i].isTrainingCompleted
				&& unitSlots[i].trainingBuildingId == buildingId && unitSlots[i].trainingCompletedTime > highest)
			{
				highest = unitSlots[i].trainingCompletedTime;
			}
		}
		return highest;
	}

	/// <summary>
	/// Turns every slot whose training time has passed into units, standing at their building.
	/// </summary>
	public void CheckIfTrainingIsDoneAndUpdateIfNeeded(DateTime currentTime)
	{
		for (int i = 0; i < unitSlots.Count; i++)
		{
			UnitSlot slot = unitSlots[i];
			if (slot.unitType == UnitBase.UnitType.NONE || slot.isTrainingCompleted || slot.trainingCompletedTime > currentTime)
			{
				continue;
			}

			byte amount = GVar.Instance.GetUnitSizeAtLevel(slot.unitType, GetUnitLevels(slot.unitType).sizeLevel);
			int[] ids = GetNextXUnitIdsAndIncreaseAfter(amount);
			for (int j = 0; j < ids.Length; j++)
			{
				UnitBase unit = CreateUnit(slot.unitType, ids[j], slot.trainingBuildingId, i + 1);
				baseUnits.Add(unit);
				slot.ids.Add(unit.id);
				if (this == GVar.Instance.playerBase && ControllerHelper.peopleController != null)
				{
					GVar.Instance.AddMovingUnitToBarrack(unit, slot.trainingBuildingId, false);
				}
			}
			slot.isTrainingCompleted = true;
		}
	}

	// The units a player's alliance donated: they stand at the alliance building.
	public void AddDonatedTroopsToBase()
	{
		BuildingBase allianceBuilding = GetFirstBuildingOfType(BuildingType.AllianceBuilding);
		int buildingId = allianceBuilding != null ? allianceBuilding.id : -1;
		for (int i = 0; i < requestUnitSlot.ids.Count; i++)
		{
			if (baseUnits.Exists(u => u.id == requestUnitSlot.ids[i]))
			{
				continue;
			}
			UnitBase unit = CreateUnit(requestUnitSlot.unitType, requestUnitSlot.ids[i], buildingId, GetRequestSlotNumber());
			baseUnits.Add(unit);
			if (ControllerHelper.peopleController != null)
			{
				GVar.Instance.AddMovingUnitToBarrack(unit, buildingId, false);
			}
		}
	}

	// A boost makes a building's queue run (1 + trainingBuildingBoostFactor) times as fast while it lasts.
	public void ActivateTrainingBoostForBuildingQueue(int buildingId)
	{
		BuildingBase building = GetBuildingWithId(buildingId);
		if (building == null)
		{
			return;
		}
		for (int i = 0; i < unitSlots.Count; i++)
		{
			UnitSlot slot = unitSlots[i];
			if (slot.unitType != UnitBase.UnitType.NONE && !slot.isTrainingCompleted && slot.trainingBuildingId == buildingId)
			{
				DateTime newEnd = GetBoostedEndTime(slot.trainingStartedTime, slot.trainingCompletedTime, building, GVar.Instance.trainingBuildingBoostFactor);
				gameEventSystem.ResetTrainingCompleteTime(slot.trainingCompletedTime, newEnd);
				slot.trainingCompletedTime = newEnd;
			}
		}
	}

	/// <summary>
	/// Where a job's end moves when a boost speeds the time it has left: the boosted part of the
	/// remaining work runs (1 + factor) times as fast.
	/// </summary>
	private static DateTime GetBoostedEndTime(DateTime started, DateTime end, BuildingBase building, float factor)
	{
		DateTime from = started > building.boostStartedTime ? started : building.boostStartedTime;
		if (end <= from)
		{
			return end;
		}
		double remaining = (end - from).TotalSeconds;
		double boostLength = (building.boostCompletedTime - from).TotalSeconds;
		double speed = 1.0 + factor;
		double newRemaining = remaining <= boostLength * speed ? remaining / speed : remaining - boostLength * factor;
		return from.AddSeconds(newRemaining);
	}

	#endregion

	#region Battle cards

	public byte GetBattleCardLevel(BattleCardBase.CardType cardType)
	{
		for (int i = 0; i < currentBattleCardLevels.Length; i++)
		{
			if (currentBattleCardLevels[i].cardType == cardType)
			{
				return currentBattleCardLevels[i].level;
			}
		}
		return 1;
	}

	// The technology center's level decides how many card slots the base has.
	public void AddEmptyBattleCardSlotsIfNeeded()
	{
		BuildingBase technologyCenter = GetTechnologyCenter();
		if (technologyCenter == null || technologyCenter.IsBuildingUnderWork())
		{
			return;
		}
		int wanted = GVar.Instance.battleCardSlotsAmount[technologyCenter.level - 1];
		while (cardSlots.Count < wanted)
		{
			cardSlots.Add(new CardSlot(cardSlots.Count + 1));
		}
	}

	// Moves the filled card slots to the front, keeping their order, and renumbers them.
	public void ForceCardSlotsReorder()
	{
		List<CardSlot> ordered = cardSlots.FindAll(s => s.cardType != BattleCardBase.CardType.NONE);
		ordered.AddRange(cardSlots.FindAll(s => s.cardType == BattleCardBase.CardType.NONE));
		for (int i = 0; i < ordered.Count; i++)
		{
			ordered[i].index = i + 1;
		}
		cardSlots = ordered;
	}

	/// <summary>
	/// Starts developing a card in the first empty card slot; it is paid now and is ready when the
	/// technology center's earlier cards are done plus its development time.
	/// </summary>
	public ActionResult DevelopBattleCard(BattleCardBase.CardType cardType)
	{
		CardSlot slot = cardSlots.Find(s => s.cardType == BattleCardBase.CardType.NONE);
		BuildingBase technologyCenter = GetTechnologyCenter();
		if (slot == null || technologyCenter == null)
		{
			return ActionResult.RequirementsNotMet;
		}

		GameResource price = GVar.Instance.GetBattleCardPrice(cardType, GetBattleCardLevel(cardType));
		if (!GVar.Instance.user.CanAfford(price))
		{
			return EnumHelper.GetActionResultFromResourceType(price.type);
		}
		GVar.Instance.user.UseResource(price);

		DateTime now = GVar.Instance.timestamp;
		DateTime queueEnd = FindHighestDevelopmentTime();
		slot.cardType = cardType;
		slot.isCardCompleted = false;
		slot.developmentStartedTime = queueEnd > now ? queueEnd : now;
		slot.developmentCompletedTime = slot.developmentStartedTime.AddSeconds(GVar.Instance.GetBattleCardDevelopmentTimeInSeconds(cardType));
		gameEventSystem.AddEvent(new GameEvent(GameEventType.Development, slot.developmentCompletedTime, technologyCenter.id));

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("DevelopBattleCard", (int)cardType);
		}
		return ActionResult.Ok;
	}

	// The end of the development queue, or now when nothing is being developed.
	public DateTime FindHighestDevelopmentTime()
	{
		DateTime highest = GVar.Instance.timestamp;
		for (int i = 0; i < cardSlots.Count; i++)
		{
			if (cardSlots[i].cardType != BattleCardBase.CardType.NONE && !cardSlots[i].isCardCompleted && cardSlots[i].developmentCompletedTime > highest)
			{
				highest = cardSlots[i].developmentCompletedTime;
			}
		}
		return highest;
	}

	public void CheckIfDevelopmentIsDoneAndUpdateIfNeeded(DateTime currentTime)
	{
		for (int i = 0; i < cardSlots.Count; i++)
		{
			CardSlot slot = cardSlots[i];
			if (slot.cardType != BattleCardBase.CardType.NONE && !slot.isCardCompleted && slot.developmentCompletedTime <= currentTime)
			{
				slot.isCardCompleted = true;
				baseBattleCards.Add(new BattleCardBase(slot.cardType));
			}
		}
	}

	public void ActivateDevelopBoost()
	{
		BuildingBase technologyCenter = GetTechnologyCenter();
		if (technologyCenter == null)
		{
			return;
		}
		for (int i = 0; i < cardSlots.Count; i++)
		{
			CardSlot slot = cardSlots[i];
			if (slot.cardType != BattleCardBase.CardType.NONE && !slot.isCardCompleted)
			{
				DateTime newEnd = GetBoostedEndTime(slot.developmentStartedTime, slot.developmentCompletedTime, technologyCenter, GVar.Instance.developBuildingBoostFactor);
				gameEventSystem.ResetDevelopCompleteTime(slot.developmentCompletedTime, newEnd);
				slot.developmentCompletedTime = newEnd;
			}
		}
	}

	#endregion

	#region Terrain

	// Buys a terrain with medals; the first terrain and bought ones cost nothing more.
	public ActionResult UnlockTerrain(TerrainType newTerrainType)
	{
		User user = GVar.Instance.user;
		if (user.unlockedTerrains.Contains(newTerrainType))
		{
			return ActionResult.Ok;
		}

		GameResource price = new GameResource(GVar.Instance.terrainPricesInMedals[newTerrainType], GameResource.ResourceType.Medals);
		if (!user.CanAfford(price))
		{
			return ActionResult.NotEnoughMedals;
		}
		user.UseResource(price);
		user.unlockedTerrains.Add(newTerrainType);

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("UnlockTerrain", (int)newTerrainType);
		}
		return ActionResult.Ok;
	}

	public void ChangeTerrain(TerrainType newTerrainType, bool informServer)
	{
		terrainType = newTerrainType;

		if (informServer && GVar.Instance.loadFromNet)
		{
			NetClient.SendTerrainChangeCommand(newTerrainType);
		}
	}

	#endregion

	#region Replays

	public void SaveReplayObject(ReplayObject replayObject)
	{
		replays[replayId] = replayObject;
		replayId++;
	}

	public ReplayObject GetReplayObject(int id)
	{
		ReplayObject replayObject;
		return replays.TryGetValue(id, out replayObject) ? replayObject : null;
	}

	#endregion
}
