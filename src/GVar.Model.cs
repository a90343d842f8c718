/*
 * The single GVar instance and what the other GVar files take for granted of it: its constructor,
 * which makes the tables the loaders fill and sets the fixed rules (readonly fields) and the tuning
 * values no table sets; the Init loaders that hand each table's text to CSVParser and the per-row
 * Init methods CSVParser calls back; which base is on screen; and the rule lookups that read the
 * general data arrays (storage stealing, battle time, war returns, fill prices, shields, leagues).
 */
using System;
using System.Collections.Generic;

public partial class GVar
{
	// The armour level of a building that has never been reinforced.
	public enum BuildingArmourLevel
	{
		NONE
	}

	// How often the base screen tries again to log in a locked user before giving up.
	public static int lockedUserRetryCount;

	// The store's medal packages, parallel to medalsInIAP.
	public readonly string[] iapProducts;

	// Hours before the double battle rank boost can be bought again (general data).
	public int cooldownBRBoostInHours;

	// The supplies one unit of a type costs to train at size level 1, from the unit prices table.
	private Dictionary<UnitBase.UnitType, int> unitTrainingPrices;

	public static GVar Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GVar();
			}
			return instance;
		}
	}

	// Drops the instance, so the next use starts from a new one (a fresh start of the game).
	public static void Clean()
	{
		instance = null;
	}

	public GVar()
	{
		playerMap = new PlayerMap();

		buildingMaximumAmount = new Dictionary<Base.BuildingType, byte[]>(BuildingTypeComparer.Instance);
		buildingProperties = new Dictionary<Base.BuildingType, BuildingProperties>(BuildingTypeComparer.Instance);
		decorationProperties = new Dictionary<Base.BuildingType, DecorationsProperties>(BuildingTypeComparer.Instance);
		unitProperties = new Dictionary<UnitBase.UnitType, UnitProperties>();
		destroyableProperties = new Dictionary<DestroyableBase.DestroyableType, DestroyableProperties>();
		blueprintBonusProperties = new Dictionary<BlueprintBonusType, BlueprintProperties>();
		battleCardProperties = new Dictionary<BattleCardBase.CardType, BattleCardProperties>();
		unitDamageUpgradePrices = new Dictionary<UnitBase.UnitType, int[]>();
		unitHealthUpgradePrices = new Dictionary<UnitBase.UnitType, int[]>();
		unitTrainingAmounts = new Dictionary<UnitBase.UnitType, byte[]>();
		unitTrainingAmountUpgradePrices = new Dictionary<UnitBase.UnitType, int[]>();
		unitTrainingPriceIncreasePercentagePerUpgradeLevel = new Dictionary<UnitBase.UnitType, float>();
		unitTrainingPrices = new Dictionary<UnitBase.UnitType, int>();
		unitDamageUpgradesAvailable = new Dictionary<UnitBase.UnitType, byte[]>();
		unitHealthUpgradesAvailable = new Dictionary<UnitBase.UnitType, byte[]>();
		unitSizeUpgradesAvailable = new Dictionary<UnitBase.UnitType, byte[]>();
		battleCardUpgradesAvailable = new Dictionary<BattleCardBase.CardType, byte[]>();
		campaignProperties = new List<CampaignProperties>();
		warLeagueRewards = new List<WarLeagueRewards>();
		shootingLightDistanceFactorFromCenters = new Dictionary<Base.BuildingType, float>(BuildingTypeComparer.Instance);
		baseLayouts = new List<BaseLayout>();
		baseLayouts.Add(new BaseLayout("Default", "default_level", 1, 0));

		// Filled in place by the general data loader, one entry per HQ level, bullet or row.
		oilWellShowCollectButtonPercentage = new float[10];
		supplyFactoryShowCollectButtonPercentage = new float[10];
		priceOfFindNextEnemy = new int[10];
		storageStealPercentageOnHqLevel = new float[10];
		storageStealCapOnHqLevel = new int[10];
		battleTimeDependingOnBattleRankLimits = new int[5];
		battleTimeDependingOnBattleRankSteps = new int[5];
		warBattleSteelReturnPercent = new int[4];
		reinforcementHqLevelRequirement = new byte[reinforcementArmorMaxLevel];
		reinforcementArmourPoints = new int[reinforcementArmorMaxLevel];
		reinforcementPrice = new int[reinforcementArmorMaxLevel];
		unitDamageIncreaseModifier = 1f;
		unitHealthIncreaseModifier = 1f;
		unitSpeedIncreaseModifier = 1f;

		// Fixed rules.
		oneBulletPercentage = 0.5f;
		twoBulletsPercentage = 0.75f;
		threeBulletsPercentage = 1f;
		iapProducts = new string[] { "medals_pack_01", "medals_pack_02", "medals_pack_03", "medals_pack_04", "medals_pack_05" };
		medalsInIAP = new int[] { 500, 1200, 2500, 6500, 14000 };
		joinAllianceRewardAllianceMoney = 100;
		requestUnitsCooldownInHours = 4;
		requestUnitsVisibilityInChatInHours = 24;
		donateReward = new Dictionary<UnitBase.UnitType, int>();
		foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
		{
			if (unitType != UnitBase.UnitType.NONE)
			{
				donateReward[unitType] = 10 + 5 * (int)unitType;
			}
		}
		resourceFillAmount = new float[] { 0.1f, 0.5f };
		scaleFactorBuildingShopUISprite = 1f;
		teslaMultipleLightningBoltsCount = 3;
		productionBuildingBoostFactor = 1f;
		trainingBuildingBoostFactor = 1f;
		developBuildingBoostFactor = 1f;
		defenceBuildingDamageBoostFactor = 1.5f;
		buildingBoostFastAnimationFactor = 2;
		GUITarget = "GUITarget";
		animationIdleString = "a_";
		animationShootString = "d_";
		animationInactiveString = "f_";
		terrainPricesInMedals = new Dictionary<Base.TerrainType, int>();
		terrainPricesInMedals[Base.TerrainType.Sand] = 0;
		terrainPricesInMedals[Base.TerrainType.Grass] = 500;
		terrainPricesInMedals[Base.TerrainType.Snow] = 1000;
		terrainPricesInMedals[Base.TerrainType.City] = 1500;
		buyableShieldsDurations = new int[] { 1, 2, 7 };
		buyableShieldPrices = new int[] { 100, 150, 250 };
		buaybleShieldCoolDowns = new int[] { 4, 6, 21 };

		buildingSupportedActions = new BuildingBase.BuildingActions[Enum.GetValues(typeof(Base.BuildingType)).Length];
		foreach (Base.BuildingType buildingType in Enum.GetValues(typeof(Base.BuildingType)))
		{
			buildingSupportedActions[(int)buildingType] = GetSupportedActions(buildingType);
		}

		barracksTrainingUnits = new Dictionary<int, UnitBase.UnitType[]>();
		barracksTrainingUnits[1] = new UnitBase.UnitType[] { UnitBase.UnitType.Rifleman };
		barracksTrainingUnits[2] = new UnitBase.UnitType[] { UnitBase.UnitType.Rifleman, UnitBase.UnitType.Grenadier };
		barracksTrainingUnits[3] = new UnitBase.UnitType[] { UnitBase.UnitType.Rifleman, UnitBase.UnitType.Grenadier, UnitBase.UnitType.MissileTrooper };
		barracksTrainingUnits[4] = new UnitBase.UnitType[] { UnitBase.UnitType.Rifleman, UnitBase.UnitType.Grenadier, UnitBase.UnitType.MissileTrooper, UnitBase.UnitType.Paratrooper };
		vehicleFactoryTrainingUnits = new Dictionary<int, UnitBase.UnitType[]>();
		vehicleFactoryTrainingUnits[1] = new UnitBase.UnitType[] { UnitBase.UnitType.LightArmouredCar };
		vehicleFactoryTrainingUnits[2] = new UnitBase.UnitType[] { UnitBase.UnitType.LightArmouredCar, UnitBase.UnitType.ArmouredFightingVehicle };
		vehicleFactoryTrainingUnits[3] = new UnitBase.UnitType[] { UnitBase.UnitType.LightArmouredCar, UnitBase.UnitType.ArmouredFightingVehicle, UnitBase.UnitType.BombRobot, UnitBase.UnitType.MainBattleTank };
		vehicleFactoryTrainingUnits[4] = new UnitBase.UnitType[] { UnitBase.UnitType.LightArmouredCar, UnitBase.UnitType.ArmouredFightingVehicle, UnitBase.UnitType.BombRobot, UnitBase.UnitType.MainBattleTank, UnitBase.UnitType.MissileTank };
		hangarTrainingUnits = new Dictionary<int, UnitBase.UnitType[]>();
		hangarTrainingUnits[1] = new UnitBase.UnitType[] { UnitBase.UnitType.AttackHelicopter };
		hangarTrainingUnits[2] = new UnitBase.UnitType[] { UnitBase.UnitType.AttackHelicopter, UnitBase.UnitType.Drone };
		hangarTrainingUnits[3] = new UnitBase.UnitType[] { UnitBase.UnitType.AttackHelicopter, UnitBase.UnitType.Drone, UnitBase.UnitType.Gunship };
		eliteBarracksTrainingUnits = new Dictionary<int, UnitBase.UnitType[]>();
		eliteBarracksTrainingUnits[1] = new UnitBase.UnitType[] { UnitBase.UnitType.Jetpack };
		eliteBarracksTrainingUnits[2] = new UnitBase.UnitType[] { UnitBase.UnitType.Jetpack, UnitBase.UnitType.Hovercraft };
		// The technology center's level n develops the first n cards of the battle card table.
		BattleCardBase.CardType[] developableCards = { BattleCardBase.CardType.ArtilleryStrike, BattleCardBase.CardType.Assault, BattleCardBase.CardType.Medic,
			BattleCardBase.CardType.EMP, BattleCardBase.CardType.Armour, BattleCardBase.CardType.Speed, BattleCardBase.CardType.Nuke };
		techCenterBuildableItems = new Dictionary<byte, BattleCardBase.CardType[]>();
		for (byte level = 1; level <= technologyCenterMaximumLevel; level++)
		{
			techCenterBuildableItems[level] = new BattleCardBase.CardType[level];
			Array.Copy(developableCards, techCenterBuildableItems[level], level);
		}
		allPossibleBuildingTrainingUnits = new Dictionary<Base.BuildingType, UnitBase.UnitType[]>(BuildingTypeComparer.Instance);
		allPossibleBuildingTrainingUnits[Base.BuildingType.Barracks] = barracksTrainingUnits[barracksMaximumLevel];
		allPossibleBuildingTrainingUnits[Base.BuildingType.VehicleFactory] = vehicleFactoryTrainingUnits[vehicleFactoryMaximumLevel];
		allPossibleBuildingTrainingUnits[Base.BuildingType.Hangar] = hangarTrainingUnits[hangarMaximumLevel];
		allPossibleBuildingTrainingUnits[Base.BuildingType.EliteBarracks] = eliteBarracksTrainingUnits[eliteBarracksMaximumLevel];

		// Tuning values that no table sets.
		sfxVolume = 1f;
		musicVolume = 1f;
		experienceAmountFormulaFactor = 100;
		artilleryStrikeShellCount = 5;
		maxDestroyableAmount = 50;
		giftBagRewards = new byte[] { 42, 4, 2, 1, 1 };
		instantDestructionAdditionalMedalCost = 5;
		reserveSpawnTroopsDelay = 0.5f;
		reserveTroopsBoostFactor = 1.5f;
		turretActivatePercentageFromBuildingDestroyed = 0.5f;
		turretActivateDistanceFactorFromShootingDistance = 1f;
		civilianOfficerCount = new int[] { 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 };
		civilianChickenCount = new int[] { 3, 3, 4, 4, 5, 5, 6, 6, 7, 7 };
		civilianVultureCount = new int[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4 };
		civilianButterflyCount = new int[] { 2, 2, 3, 3, 3, 4, 4, 4, 5, 5 };
		civilianFishCount = new int[] { 1, 1, 2, 2, 2, 3, 3, 3, 4, 4 };
	}

	private static BuildingBase.BuildingActions GetSupportedActions(Base.BuildingType buildingType)
	{
		BuildingBase.BuildingActions built = BuildingBase.BuildingActions.Upgrade | BuildingBase.BuildingActions.FinishUpgradeNow
			| BuildingBase.BuildingActions.FinishBuildingNow | BuildingBase.BuildingActions.Reinforcement;
		BuildingBase.BuildingActions defence = built | BuildingBase.BuildingActions.Boost;

		switch (buildingType)
		{
			case Base.BuildingType.HQ:
			case Base.BuildingType.AllianceBuilding:
				return built;
			case Base.BuildingType.OilWell:
			case Base.BuildingType.SupplyFactory:
				return built | BuildingBase.BuildingActions.Harvest | BuildingBase.BuildingActions.Boost;
			case Base.BuildingType.Vault:
			case Base.BuildingType.SupplyDepot:
				return built | BuildingBase.BuildingActions.Store;
			case Base.BuildingType.Barracks:
			case Base.BuildingType.VehicleFactory:
			case Base.BuildingType.Hangar:
			case Base.BuildingType.EliteBarracks:
				return built | BuildingBase.BuildingActions.Train | BuildingBase.BuildingActions.FinishTrainingNow | BuildingBase.BuildingActions.Boost;
			case Base.BuildingType.TechnologyCenter:
				return built | BuildingBase.BuildingActions.Develop | BuildingBase.BuildingActions.Boost;
			case Base.BuildingType.ResearchCenter:
				return built | BuildingBase.BuildingActions.Research;
			case Base.BuildingType.Bunker:
			case Base.BuildingType.ATGun:
			case Base.BuildingType.AABattery:
			case Base.BuildingType.Turret:
			case Base.BuildingType.SniperTower:
			case Base.BuildingType.Mortar:
				return defence;
			case Base.BuildingType.Reserve:
				return defence | BuildingBase.BuildingActions.SelectDefence;
			case Base.BuildingType.Tesla:
				return defence | BuildingBase.BuildingActions.SelectShoot | BuildingBase.BuildingActions.Reload;
			case Base.BuildingType.AAMine:
			case Base.BuildingType.APMine:
			case Base.BuildingType.ATMine:
			case Base.BuildingType.EMPMine:
				return BuildingBase.BuildingActions.Upgrade | BuildingBase.BuildingActions.FinishUpgradeNow | BuildingBase.BuildingActions.FinishBuildingNow;
			case Base.BuildingType.ConstructionYard:
				return BuildingBase.BuildingActions.FinishBuildingNow;
			default:
				return BuildingBase.BuildingActions.None;
		}
	}

	#region Bases

	// The base on screen: the player's own, or the other one of a battle, a visit or a replay.
	public Base GetCurrentBase()
	{
		return playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq ? playerBase : enemyBase;
	}

	// The attacking player's base: the replayed attacker's during a replay.
	public Base GetPlayerBase()
	{
		return playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq ? replayPlayerBase : playerBase;
	}

	public BaseLayout[] GetAllBaseLayouts()
	{
		return baseLayouts.ToArray();
	}

	#endregion

	#region Table loaders

	public void InitBuildingMaxAmount()
	{
		CSVParser.ParseBuildingAmountCSV(CSVInitHelper(CSVType.BuildingsAmount, CSVDefaultValues.buildingsAmountCSV));
	}

	// Ten rows, HQ levels 1 to 10; each column after the "HQ level" one is a building type's maximum count.
	public void InitBuildingMaxAmounts(CSVArrayElement[] rows)
	{
		foreach (string key in rows[0].GetKeys())
		{
			if (key.Trim().ToLower().StartsWith("hq l"))
			{
				continue;
			}
			Base.BuildingType buildingType = CSVNameHelper.ParseBuildingTypeFromString(key.Trim());
			if (buildingType == Base.BuildingType.NONE)
			{
				continue;
			}
			byte[] amounts = new byte[rows.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				amounts[i] = (byte)StringHelper.GetIntIfPossibleOtherwise(rows[i].GetWithId(key), 0);
			}
			buildingMaximumAmount[buildingType] = amounts;
		}
	}

	public void InitBuildingProperties()
	{
		isBuildingDamageTypeCacheDone = false;
		CSVParser.ParseBuildingCSV(CSVInitHelper(CSVType.Buildings, CSVDefaultValues.buildingsCSV));
	}

	private static readonly string[] textureColumns = { "Texture 01", "Sprite 01", "Sprite prefix 01", "Texture 02", "Sprite 02", "Sprite prefix 02", "Texture 03", "Sprite 03", "Sprite prefix 03" };

	// One building's level rows, level N in slot N - 1; its art names come from the texture columns.
	public void InitBuildingProperty(Base.BuildingType buildingType, CSVArrayElement[] elements)
	{
		if (buildingType == Base.BuildingType.NONE || elements[0] == null)
		{
			return;
		}

		List<string[]> textureStrings = new List<string[]>();
		foreach (string column in textureColumns)
		{
			string[] perLevel = new string[elements.Length];
			for (int i = 0; i < elements.Length; i++)
			{
				perLevel[i] = elements[i] != null && elements[i].DoesContain(column) ? elements[i].GetWithId(column).Trim() : string.Empty;
			}
			textureStrings.Add(perLevel);
		}

		float lightFactor;
		if (!shootingLightDistanceFactorFromCenters.TryGetValue(buildingType, out lightFactor))
		{
			lightFactor = 1f;
		}
		byte[] maxAmount;
		buildingMaximumAmount.TryGetValue(buildingType, out maxAmount);
		buildingProperties[buildingType] = new BuildingProperties(elements, textureStrings, lightFactor, maxAmount);
	}

	public void InitDecorationProperties()
	{
		CSVParser.ParseDecorationsCSV(CSVInitHelper(CSVType.Decorations, CSVDefaultValues.decorationsCSV));
	}

	public void InitDecorationProperty(Base.BuildingType buildingType, CSVArrayElement element)
	{
		byte[] maxAmount;
		buildingMaximumAmount.TryGetValue(buildingType, out maxAmount);
		decorationProperties[buildingType] = new DecorationsProperties(element, maxAmount);
	}

	public void InitDestroyableProperties()
	{
		CSVParser.ParseDestroyablesCSV(CSVInitHelper(CSVType.Destroyables, CSVDefaultValues.destroyablesCSV));
	}

	public void InitDestroyableProperty(string destroyableName, CSVArrayElement element)
	{
		destroyableProperties[DestroyableProperties.ParseDestroyableTypeFromString(destroyableName.Trim())] = new DestroyableProperties(element);
	}

	public void InitUnitProperties()
	{
		isUnitClassTypeCacheDone = false;
		CSVParser.ParseUnitCSV(CSVInitHelper(CSVType.Units, CSVDefaultValues.unitsCSV));
	}

	public void InitUnitProperty(UnitBase.UnitType unitType, CSVArrayElement[] elements)
	{
		if (unitType == UnitBase.UnitType.NONE || elements[0] == null)
		{
			return;
		}
		unitProperties[unitType] = new UnitProperties(elements);
	}

	public void InitUnitUpdateProperties()
	{
		CSVParser.ParseUnitUpdateCSV(CSVInitHelper(CSVType.UnitUpdates, CSVDefaultValues.unitUpdatesCSV));
	}

	/// <summary>
	/// The unit update table: per unit the upgrade prices of its damage and health levels (eleven
	/// rows) and the unit count and upgrade price of its size levels (five rows), read from the
	/// columns "Price n" and "Amount n" (n the unit type's number); and the growth in percent of
	/// damage, health and speed per level.
	/// </summary>
	public void InitUnitUpdateProperty(UnitBase.UnitType[] units, CSVArrayElement[] damageRows, float damageIncrease, CSVArrayElement[] healthRows,
		float healthIncrease, CSVArrayElement[] speedRows, float speedIncrease, CSVArrayElement[] sizeRows)
	{
		unitDamageIncreaseModifier = 1f + damageIncrease / 100f;
		unitHealthIncreaseModifier = 1f + healthIncrease / 100f;
		unitSpeedIncreaseModifier = 1f + speedIncrease / 100f;

		foreach (UnitBase.UnitType unitType in units)
		{
			string price = "Price " + (int)unitType;
			string amount = "Amount " + (int)unitType;

			int[] damagePrices = new int[damageRows.Length];
			int[] healthPrices = new int[healthRows.Length];
			for (int i = 0; i < damageRows.Length; i++)
			{
				damagePrices[i] = StringHelper.GetIntIfPossibleOtherwise(damageRows[i].GetWithId(price), 0);
				healthPrices[i] = StringHelper.GetIntIfPossibleOtherwise(healthRows[i].GetWithId(price), 0);
			}
			unitDamageUpgradePrices[unitType] = damagePrices;
			unitHealthUpgradePrices[unitType] = healthPrices;

			byte[] amounts = new byte[sizeRows.Length];
			int[] sizePrices = new int[sizeRows.Length];
			for (int i = 0; i < sizeRows.Length; i++)
			{
				amounts[i] = (byte)StringHelper.GetIntIfPossibleOtherwise(sizeRows[i].GetWithId(amount), 0);
				sizePrices[i] = StringHelper.GetIntIfPossibleOtherwise(sizeRows[i].GetWithId(price), 0);
			}
			unitTrainingAmounts[unitType] = amounts;
			unitTrainingAmountUpgradePrices[unitType] = sizePrices;
		}
	}

	public void InitUnitPriceProperties()
	{
		CSVParser.ParseUnitPricesCSV(CSVInitHelper(CSVType.UnitPrices, CSVDefaultValues.unitPricesCSV));
	}

	// The price row and the multiplier row line up with the header: unit k is in cell k + 1.
	public void InitUnitPriceProperty(UnitBase.UnitType[] units, string[] prices, string[] level2Multipliers)
	{
		for (int k = 0; k < units.Length; k++)
		{
			unitTrainingPrices[units[k]] = StringHelper.GetIntIfPossibleOtherwise(prices[k + 1], 0);
			unitTrainingPriceIncreasePercentagePerUpgradeLevel[units[k]] = StringHelper.GetFloatIfPossibleOtherwise(level2Multipliers[k + 1], 0);
		}
	}

	public void InitUnitUpgradeHqProperties()
	{
		CSVParser.ParseUnitUpgradeHqCSV(CSVInitHelper(CSVType.UnitUpgradeHq, CSVDefaultValues.unitUpgradeHqCSV));
	}

	// Per HQ level (row), the highest health, damage and size level each unit (column) may reach.
	public void InitUnitUpgradeHqProperty(CSVArrayElement[] hpRows, CSVArrayElement[] damageRows, CSVArrayElement[] sizeRows)
	{
		foreach (string key in hpRows[0].GetKeys())
		{
			if (key.Trim().ToLower().StartsWith("hq l"))
			{
				continue;
			}
			UnitBase.UnitType unitType = CSVNameHelper.ParseUnitTypeFromString(key.Trim());
			if (unitType == UnitBase.UnitType.NONE)
			{
				continue;
			}
			unitHealthUpgradesAvailable[unitType] = ReadLevels(hpRows, key);
			unitDamageUpgradesAvailable[unitType] = ReadLevels(damageRows, key);
			unitSizeUpgradesAvailable[unitType] = ReadLevels(sizeRows, key);
		}
	}

	private static byte[] ReadLevels(CSVArrayElement[] rows, string key)
	{
		byte[] levels = new byte[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			levels[i] = (byte)StringHelper.GetIntIfPossibleOtherwise(rows[i].GetWithId(key), 0);
		}
		return levels;
	}

	public void InitBattleCardUpgradeHqProperties()
	{
		CSVParser.ParseBattleCardUpgradeHqCSV(CSVInitHelper(CSVType.BattleCardsUpgradeHq, CSVDefaultValues.battleCardsUpgradeHqCSV));
	}

	// Per HQ level (row), the highest level each battle card (column) may reach.
	public void InitBattleCardUpgradeHqProperty(CSVArrayElement[] rows)
	{
		foreach (string key in rows[0].GetKeys())
		{
			if (key.Trim().ToLower().StartsWith("hq l"))
			{
				continue;
			}
			BattleCardBase.CardType cardType = CSVNameHelper.ParseBattleCardTypeFromString(key.Trim());
			if (cardType != BattleCardBase.CardType.NONE)
			{
				battleCardUpgradesAvailable[cardType] = ReadLevels(rows, key);
			}
		}
	}

	public void InitLeagueRewardProperties()
	{
		CSVParser.ParseLeaguesCSV(CSVInitHelper(CSVType.LeagueValues, CSVDefaultValues.leagueValuesCSV));
	}

	// One row per league, lowest first: its battle rank requirement and the tokens and medals the
	// alliances on the first three places share.
	public void InitLeagueRewards(CSVArrayElement[] rows)
	{
		warLeagueRewards.Clear();
		foreach (CSVArrayElement row in rows)
		{
			warLeagueRewards.Add(new WarLeagueRewards(
				StringHelper.GetInt(row.GetWithId("1st tokens")), StringHelper.GetInt(row.GetWithId("1st medals")),
				StringHelper.GetInt(row.GetWithId("2nd tokens")), StringHelper.GetInt(row.GetWithId("2nd medals")),
				StringHelper.GetInt(row.GetWithId("3rd tokens")), StringHelper.GetInt(row.GetWithId("3rd medals")),
				StringHelper.GetInt(row.GetWithId("Battle rank"))));
		}
	}

	public void InitReinforcementProperties()
	{
		reinforcementHqLevelRequirement = new byte[reinforcementArmorMaxLevel];
		reinforcementArmourPoints = new int[reinforcementArmorMaxLevel];
		reinforcementPrice = new int[reinforcementArmorMaxLevel];
		CSVParser.ParseReinforcementCSV(CSVInitHelper(CSVType.Reinforcement, CSVDefaultValues.reinforcementCSV));
	}

	public void InitAchievementItems()
	{
		CSVParser.ParseAchievementsCSV(CSVInitHelper(CSVType.Achievements, CSVDefaultValues.achievementsCSV));
	}

	// The achievement with the given index (its AchievementType value): limits, medal and
	// experience rewards of its three levels, in that row order.
	public void InitAchievementItem(int index, CSVArrayElement limitElement, CSVArrayElement medalElement, CSVArrayElement xpElement)
	{
		achievementAgent.AddNewAchievementToDictionary((AchievementType)index, new AchievementItem(index, limitElement, medalElement, xpElement));
	}

	#endregion

	#region Rule lookups

	public byte GetUnitSizeAtLevel(UnitBase.UnitType unitType, int sizeLevel)
	{
		return GetUnitTrainingAmounts(unitType)[sizeLevel - 1];
	}

	// Units move at their base speed; speed has no upgrade levels.
	public float GetUnitSpeedAtLevel(UnitBase.UnitType unitType)
	{
		return GetUnitSpeed(unitType, 1);
	}

	// The supplies a slot of the type costs at a size level: the base price plus the table's
	// percentage for each level above 1.
	public int GetUnitTrainingPriceAtLevel(UnitBase.UnitType unitType, byte sizeLevel)
	{
		int price;
		float increasePercentage;
		unitTrainingPrices.TryGetValue(unitType, out price);
		unitTrainingPriceIncreasePercentagePerUpgradeLevel.TryGetValue(unitType, out increasePercentage);
		return (int)(price * (1f + increasePercentage / 100f * (sizeLevel - 1)));
	}

	public float GetStorageStealPercentageOnHqLevel(int hqLevel)
	{
		return storageStealPercentageOnHqLevel[hqLevel - 1];
	}

	public void SetStorageStealPercentageOnHqLevel(int hqLevel, float percentage)
	{
		storageStealPercentageOnHqLevel[hqLevel - 1] = percentage;
	}

	public int GetStorageStealCapOnHqLevel(int hqLevel)
	{
		return storageStealCapOnHqLevel[hqLevel - 1];
	}

	public void SetStorageStealCapOnHqLevel(int hqLevel, int cap)
	{
		storageStealCapOnHqLevel[hqLevel - 1] = cap;
	}

	// The battle time in seconds at a battle rank: the step of the highest rank limit reached.
	public int GetBattleTimeOnRank(int battleRank)
	{
		int battleTime = battleTimeDependingOnBattleRankSteps[0];
		for (int i = 0; i < battleTimeDependingOnBattleRankLimits.Length; i++)
		{
			if (battleRank >= battleTimeDependingOnBattleRankLimits[i])
			{
				battleTime = battleTimeDependingOnBattleRankSteps[i];
			}
		}
		return battleTime;
	}

	// The percentage of the supplies spent on units that a war battle with this many bullets returns.
	public int GetWarSteelReturnPercent(int bullets)
	{
		return bullets >= 0 && bullets < warBattleSteelReturnPercent.Length ? warBattleSteelReturnPercent[bullets] : 0;
	}

	public WarLeagueRewards GetWarLeagueRewards(int league)
	{
		return warLeagueRewards[league];
	}

	// The highest league whose battle rank requirement the alliance's rank meets.
	public int CalculateLeagueLevelFromAllianceRank(int allianceBattleRank)
	{
		int league = 0;
		for (int i = 0; i < warLeagueRewards.Count; i++)
		{
			if (allianceBattleRank >= warLeagueRewards[i].battleRankRequirement)
			{
				league = i;
			}
		}
		return league;
	}

	// A player's part of the alliance's war reward, in proportion to the player's score.
	public int CalculatePlayerShareFromAllianceReward(int playerScore, int allianceScore, int allianceReward)
	{
		return allianceScore > 0 ? (int)((long)allianceReward * playerScore / allianceScore) : 0;
	}

	// The store's fill packages: a share of the storage (resourceFillAmount) or what it still lacks.
	public int GetFillAmount(int maxStorage, int index)
	{
		return (int)(maxStorage * resourceFillAmount[index]);
	}

	public int GetFillFullAmount(int currentAmount, int maxStorage)
	{
		return Math.Max(0, maxStorage - currentAmount);
	}

	// Shields for sale: duration and cooldown in days, price in medals.
	public int GetBuyableShieldDuration(int index)
	{
		return buyableShieldsDurations[index];
	}

	public int GetBuyableShieldPrice(int index)
	{
		return buyableShieldPrices[index];
	}

	public int GetBuyableShieldCoolDown(int index)
	{
		return buaybleShieldCoolDowns[index];
	}

	#endregion
}
