/*
 * Holds the game's fixed rules as compile-time constants, and its tunable balance tables and
 * session state as instance fields of one class with a single private static instance slot. The
 * constants give square grid footprints and level caps per building. The instance fields hold
 * per-level arrays and dictionaries keyed by building, unit, card and destroyable enums. They also
 * hold damage and dying-physics factors per source and target class, animation names, and flags
 * describing where the player is headed next. Readonly fields can only be set in a constructor,
 * while the public mutable fields can be rewritten by any code holding an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GVar
{
	// CONST
	public const float rayLength = 1000.0f; // ray length for ray casts - 1000 meters should be long enough, isnt?
	/// <summary>
	/// The grid has 96 × 96 = 9,216 cells, and a 10-box footprint fits at 87 different offsets
	/// along each axis. Being const, this and every constant below is baked into each call site
	/// that reads it, so changing a value means rebuilding those callers.
	/// </summary>
	public const int worldDimension = 96; // world is 96x96 boxes of size 1
    public const int deployAreaWidth = 8; // 1 taken for place for building (7 for units); User can deploy units only in 8x8 square around base
    public const int pathFindDetail = 1;
    public const float movingBuildingPositionFactor = 35.0f;  // when building moving, it is lift up on Y axis - this is the factor of its spin from Y axis
	
	// SHARED CONST
	public const int aaBatterySize = 4; // building size in boxes of game - building is squared
	/// <summary>
	/// Footprints mix odd and even sides. An even side (2, 4, 6, 8, 10) has its middle on a
	/// boundary between boxes, while the odd sides of some decorations (3, 5) have a middle box,
	/// which matters wherever a footprint is centred on a point.
	/// </summary>
	public const int aaMineSize = 2; // building size in boxes of game - building is squared
	public const int allianceBuildingSize = 8; // building size in boxes of game - building is squared
	public const int apMineSize = 2; // building size in boxes of game - building is squared
	public const int atGunSize = 6; // building size in boxes of game - building is squared
	public const int atMineSize = 2; // building size in boxes of game - building is squared
	/// <summary>
	/// The largest footprint is 10 boxes, or 100 cells; barracks, hangar, HQ, vehicle factory and
	/// elite barracks all use it, together taking 500 of the 9,216 cells.
	/// </summary>
	public const int barracksSize = 10; // building size in boxes of game - building is squared
	public const int bunkerSize = 6; // building size in boxes of game - building is squared
	public const int constructionYardSize = 4; // building size in boxes of game - building is squared
	public const int reserveSize = 6; // building size in boxes of game - building is squared
	public const int sniperTowerSize = 6; // building size in boxes of game - building is squared
	public const int hangarSize = 10; // building size in boxes of game - building is squared
	public const int hqSize = 10; // building size in boxes of game - building is squared
	public const int mortarSize = 6; // building size in boxes of game - building is squared
	public const int oilWellSize = 6; // building size in boxes of game - building is squared
	public const int supplyDepotSize = 8; // building size in boxes of game - building is squared
	public const int supplyFactorySize = 6; // building size in boxes of game - building is squared
	public const int technologyCenterSize = 8; // building size in boxes of game - building is squared
	public const int turretSize = 4; // building size in boxes of game - building is squared
	public const int vaultSize = 8; // building size in boxes of game - building is squared
	public const int vehicleFactorySize = 10; // building size in boxes of game - building is squared
	/// <summary>
	/// Each W and S pair shares a side length: 4 for the small variants and 6 for the large ones.
	/// </summary>
	public const int singlePlayerBuildingSmallWSize = 4; // building size in boxes of game - building is squared
	public const int singlePlayerBuildingSmallSSize = 4; // building size in boxes of game - building is squared
	public const int singlePlayerBuildingLargeWSize = 6; // building size in boxes of game - building is squared
	public const int singlePlayerBuildingLargeSSize = 6; // building size in boxes of game - building is squared
	/// <summary>
	/// Decoration sides run from 3 to 5 boxes, so a 3-box tree covers 9 cells and a 5-box rock
	/// covers 25.
	/// </summary>
	public const int decorationRock01Size = 5; // building size in boxes of game - building is squared
	public const int decorationRock02Size = 4; // building size in boxes of game - building is squared
	public const int decorationRuins01Size = 5; // building size in boxes of game - building is squared
	public const int decorationTree01Size = 3; // building size in boxes of game - building is squared
	public const int decorationTree02Size = 3; // building size in boxes of game - building is squared
	public const int decorationTree03Size = 4; // building size in boxes of game - building is squared
	public const int decorationTree04Size = 4; // building size in boxes of game - building is squared
	public const int decorationTreeStump01Size = 3; // building size in boxes of game - building is squared
	public const int decorationBlackFlagSize = 4; // building size in boxes of game - building is squared
	/// <summary>
	/// Every flag has its own constant even though all share a 4-box side (16 cells), so changing
	/// flag size means editing each constant separately.
	/// </summary>
	public const int decorationFlagAustraliaSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagBrazilSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagCanadaSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagChinaSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagFinlandSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagFranceSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagGermanySize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagHongkongSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagItalySize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagJapanSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagKoreaSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagNetherlandsSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagRussiaSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagSingaporeSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagSpainSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagSwedenSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagSwitzerlandSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagTaiwanSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagThailandSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagUKSize = 4; // building size in boxes of game - building is squared
	public const int decorationFlagUSASize = 4; // building size in boxes of game - building is squared
	public const int decorationBasketballSize = 4; // building size in boxes of game - building is squared
	public const int decorationFountainSize = 5; // building size in boxes of game - building is squared
	public const int decorationLightpostSize = 3; // building size in boxes of game - building is squared
	public const int decorationObeliskSize = 5; // building size in boxes of game - building is squared
	public const int decorationSign01Size = 3; // building size in boxes of game - building is squared
	public const int decorationSkeletonSize = 4; // building size in boxes of game - building is squared
	public const int decorationSkullSize = 3; // building size in boxes of game - building is squared
	public const int decorationSoldierStatueSize = 5; // building size in boxes of game - building is squared
	public const int decorationToiletSize = 4; // building size in boxes of game - building is squared
	public const int decorationTorchSize = 4; // building size in boxes of game - building is squared
	public const int decorationWindbagSize = 3; // building size in boxes of game - building is squared
	public const int decorationChickenFlagSize = 4; // building size in boxes of game - building is squared
	/// <summary>
	/// The AA, AP and AT mines above and this EMP mine share the smallest footprint, 2 × 2 = 4
	/// cells.
	/// </summary>
	public const int empMineSize = 2; // building size in boxes of game - building is squared
	public const int eliteBarracksSize = 10; // building size in boxes of game - building is squared
	public const int teslaSize = 4; // building size in boxes of game - building is squared
	public const int researchCenterSize = 8; // building size in boxes of game - building is squared

	// maximum building levels
	public const byte aaBatteryMaximumLevel = 9;
	/// <summary>
	/// These caps are bytes, so a cap can be at most 255. The highest here is 10, used by the
	/// sniper tower, HQ, oil well and supply factory.
	/// </summary>
	public const byte aaMineMaximumLevel = 5;
	public const byte allianceBuildingMaximumLevel = 9;
	public const byte apMineMaximumLevel = 5;
	public const byte atGunMaximumLevel = 9;
	public const byte atMineMaximumLevel = 5;
	public const byte barracksMaximumLevel = 4;
	public const byte bunkerMaximumLevel = 9;
	/// <summary>
	/// A cap of 1 leaves the construction yard no step above its first level under this limit.
	/// </summary>
	public const byte constructionYardMaximumLevel = 1;
	public const byte reserveMaximumLevel = 5;
	public const byte sniperTowerMaximumLevel = 10;
	public const byte hangarMaximumLevel = 3;
	public const byte hqMaximumLevel = 10;
	public const byte mortarMaximumLevel = 9;
	public const byte oilWellMaximumLevel = 10;
	public const byte supplyDepotMaximumLevel = 9;
	public const byte supplyFactoryMaximumLevel = 10;
	public const byte technologyCenterMaximumLevel = 7;
	public const byte turretMaximumLevel = 4;
	public const byte vaultMaximumLevel = 9;
	public const byte vehicleFactoryMaximumLevel = 4;
	/// <summary>
	/// From here the level constants are int rather than byte. Comparing a byte level with them
	/// widens it to int, so mixing the two compiles without casts. Every decoration entry in this
	/// run is 1.
	/// </summary>
	public const int singlePlayerBuildingSmallWLevel = 1;
	public const int singlePlayerBuildingSmallSLevel = 1;
	public const int singlePlayerBuildingLargeWLevel = 1;
	public const int singlePlayerBuildingLargeSLevel = 1;
	public const int decorationRock01Level = 1;
	public const int decorationRock02Level = 1;
	public const int decorationRuins01Level = 1;
	public const int decorationTree01Level = 1;
	public const int decorationTree02Level = 1;
	public const int decorationTree03Level = 1;
	public const int decorationTree04Level = 1;
	public const int decorationTreeStump01Level = 1;
	public const int decorationBlackFlagLevel = 1;
	public const int decorationFlagAustraliaLevel = 1;
	public const int decorationFlagBrazilLevel = 1;
	public const int decorationFlagCanadaLevel = 1;
	public const int decorationFlagChinaLevel = 1;
	public const int decorationFlagFinlandLevel = 1;
	public const int decorationFlagFranceLevel = 1;
	public const int decorationFlagGermanyLevel = 1;
	public const int decorationFlagHongkongLevel = 1;
	public const int decorationFlagItalyLevel = 1;
	public const int decorationFlagJapanLevel = 1;
	public const int decorationFlagKoreaLevel = 1;
	public const int decorationFlagNetherlandsLevel = 1;
	public const int decorationFlagRussiaLevel = 1;
	public const int decorationFlagSingaporeLevel = 1;
	public const int decorationFlagSpainLevel = 1;
	public const int decorationFlagSwedenLevel = 1;
	public const int decorationFlagSwitzerlandLevel = 1;
	public const int decorationFlagTaiwanLevel = 1;
	public const int decorationFlagThailandLevel = 1;
	public const int decorationFlagUKLevel = 1;
	public const int decorationFlagUSALevel = 1;
	public const int decorationBasketballLevel = 1;
	public const int decorationFountainLevel = 1;
	public const int decorationLightpostLevel = 1;
	public const int decorationObeliskLevel = 1;
	public const int decorationSign01Level = 1;
	public const int decorationSkeletonLevel = 1;
	public const int decorationSkullLevel = 1;
	public const int decorationSoldierStatueLevel = 1;
	public const int decorationToiletLevel = 1;
	public const int decorationTorchLevel = 1;
	public const int decorationWindbagLevel = 1;
	public const int decorationChickenFlagLevel = 1;
	public const int empMineMaximumLevel = 5;
	public const int eliteBarracksMaximumLevel = 2;
	public const int teslaMaximumLevel = 4;
	public const int researchCenterMaximumLevel = 5;

	/// <summary>
	/// Both step counts are bytes. Nothing in the types ties the per-unit price and amount arrays
	/// further down to 11 or 5 entries.
	/// </summary>
	public const byte maxUnitDamageAndHealthSteps = 11;
	public const byte maxUnitTrainingSizeSteps = 5;
	public const byte reinforcementArmorMaxLevel = 20;
	public const byte battleCardMaxUpgradeLevel = 10;
	public const int battleCardSpecialDuration = -1;
	/// <summary>
	/// The three cancel constants are fractions of one rather than 0–100 figures: 0.5 scales an
	/// amount of 1,000 to 500.
	/// </summary>
	public const float cancelBuildReturnPercentage = 0.5f;
	public const float cancelUpgradeReturnPercentage = 0.5f;
	public const float cancelDestructReturnPercentage = 0.5f;
	/// <summary>
	/// This is a tenth rather than the half used for cancelling: 0.1 × 2,000 = 200.
	/// </summary>
	public const float sellDecorationReturnPercentage = 0.1f;
	public const float muzzleTime = 0.075f;
	public const float bulletSpeed = 30.0f;
	public const float fireSpeed = 7.5f;

	/// <summary>
	/// Because it is static, there is one slot for the whole program however many GVar objects
	/// exist. Because it is private, only members of this class can read or set it.
	/// </summary>
	private static GVar instance;
	public SaveSystem saveSystem = new SaveSystem();
	public BattleController battleController;
	public AchievementAgent achievementAgent;
	public DailyMissionAgent dailyMissionAgent;
	public PlayerMap playerMap;
	/// <summary>
	/// Starts false, since a bool field defaults to false until assigned.
	/// </summary>
	private bool isStarted;
	public User user;
	/// <summary>
	/// An unassigned DateTime field holds DateTime.MinValue, so comparing against an unset
	/// timestamp sees the smallest possible time.
	/// </summary>
	public DateTime timestamp;
	/// <summary>
	/// The player's own base, a replay base and an enemy base sit in separate fields, so loading an
	/// enemy or replay base does not overwrite the reference to the player's base.
	/// </summary>
	public Base playerBase;
	public Base replayPlayerBase;
	public User enemyUser;
	public Base enemyBase;
	/// <summary>
	/// A string field with no initializer is null until assigned, not empty.
	/// </summary>
	public string enemyName;
	public bool enemyLoadedFromServer;
	public DateTime initEnemyTime;
	public bool lockedUserConnecting;
	public bool attackedUserConnecting;
	public bool olderVersionThanServer;
	public bool bannedUserConnecting;
	public bool personalBreakActive;
	public bool requestStopSyncingToServer;
	public bool isPlaying;
	public bool campaignsLoaded;
	public bool resourceGuiDelayedBuildingsAdded;
	public bool tooLongInactive;
	public bool syncErrorLogOut;
	public bool personalBreakJustActivated;
	public string userToLoadFromServer;
	public float sfxVolume;
	public float musicVolume;
	/// <summary>
	/// The three bullet percentages are readonly, so they are fixed once a constructor has run; if
	/// no constructor assigns them they stay 0.
	/// </summary>
	public readonly float oneBulletPercentage;
	public readonly float twoBulletsPercentage;
	public readonly float threeBulletsPercentage;
	public float reserveSpawnTroopsDelay;
	public bool halfHitpointsTest;
	public int destroyableId;
	public int maxDestroyableAmount;
	/// <summary>
	/// Each element is a byte, so a single stored reward value can be at most 255.
	/// </summary>
	public byte[] giftBagRewards;
	/// <summary>
	/// Readonly fixes only the array reference; any code with access can still overwrite its
	/// elements.
	/// </summary>
	public readonly int[] medalsInIAP;
	public readonly int joinAllianceRewardAllianceMoney;
	public int rewardMedalsByVideo;
	public int maxVideosPerDay;
	/// <summary>
	/// Time units differ across these fields: seconds here, hours for the request-units pair,
	/// minutes for personalBreakTimeoutInMinutes. Convert before comparing, e.g. 2 hours is 7,200
	/// seconds.
	/// </summary>
	public int forcedAdsCooldownInSeconds;
	public readonly int requestUnitsCooldownInHours;
	public readonly int requestUnitsVisibilityInChatInHours;
	/// <summary>
	/// Private and readonly: the dictionary object cannot be replaced after construction, but
	/// members of this class can still add or change entries.
	/// </summary>
	private readonly Dictionary<UnitBase.UnitType, int> donateReward;
	public int likeUsInFacebookRewardMedals;
	public int personalBreakTimeoutInMinutes;
	public bool useOldBuildingDamageCommands;
	/// <summary>
	/// As with medalsInIAP, the array reference is fixed but its elements are writable.
	/// </summary>
	public readonly float[] resourceFillAmount;
	public readonly float scaleFactorBuildingInfoUISprite;
	public readonly float scaleFactorBuildingNextLevelInHQUISprite;
	public readonly float scaleFactorBuildingShopUISprite;
	public readonly float scaleFactorBuildingEditorSprite;
	public readonly float scaleFactorBuildingInfoAndUpgradeIphone;
	public float multiSelectingRange;
	public readonly BasicTypes.Vector3 armorAndUpgradeSingsLocalScale;
	public float jumpSpeedFactor;
	/// <summary>
	/// Tesla load values are ints, while the almost-empty threshold and max-damage display time are
	/// floats. In a mixed comparison the int is converted to float first.
	/// </summary>
	public int teslaSingleHitLoadDecrease;
	public int teslaMultipleHitLoadDecrease;
	public int teslaLoadedAmountMax;
	public readonly int teslaMultipleLightningBoltsCount;
	public float teslaShowAlmostEmptyBubble;
	public readonly float showThisManySecondsAsTeslaMaxDamage;
	public DateTime lastTimestamp;
	/// <summary>
	/// Values are byte arrays, so a stored maximum count cannot exceed 255. Indexing past an
	/// array's length throws IndexOutOfRangeException.
	/// </summary>
	public Dictionary<Base.BuildingType, byte[]> buildingMaximumAmount;
	/// <summary>
	/// These dictionaries are public and not readonly, so any holder of the instance can replace
	/// one outright. Reading a missing key through the indexer throws KeyNotFoundException, while
	/// TryGetValue returns false.
	/// </summary>
	public Dictionary<Base.BuildingType, BuildingProperties> buildingProperties;
	public Dictionary<Base.BuildingType, DecorationsProperties> decorationProperties;
	public Dictionary<UnitBase.UnitType, UnitProperties> unitProperties;
	public Dictionary<DestroyableBase.DestroyableType, DestroyableProperties> destroyableProperties;
	public Dictionary<BlueprintBonusType, BlueprintProperties> blueprintBonusProperties;
	/// <summary>
	/// The damage, health and training-size tables are four separate per-unit arrays. Their lengths
	/// are not tied by the types to maxUnitDamageAndHealthSteps (11) or maxUnitTrainingSizeSteps
	/// (5).
	/// </summary>
	private Dictionary<UnitBase.UnitType, int[]> unitDamageUpgradePrices;
	private Dictionary<UnitBase.UnitType, int[]> unitHealthUpgradePrices;
	private Dictionary<UnitBase.UnitType, byte[]> unitTrainingAmounts;
	private Dictionary<UnitBase.UnitType, int[]> unitTrainingAmountUpgradePrices;
	public float unitDamageIncreaseModifier;
	public float unitHealthIncreaseModifier;
	public float unitSpeedIncreaseModifier;
	private Dictionary<UnitBase.UnitType, float> unitTrainingPriceIncreasePercentagePerUpgradeLevel;
	public int[] oilWellMaxCapacity;
	public int[] supplyFactoryMaxCapacity;
	/// <summary>
	/// Production rates are stored twice, per second as float and per hour as int, and nothing
	/// keeps each pair consistent. For the same rate the hourly figure is 3,600 times the
	/// per-second one, e.g. 0.5 per second is 1,800 per hour; 0.0001 per second gives 0.36 per
	/// hour, which no int can hold.
	/// </summary>
	private float[] oilWellProductionRatePerSecond;
	private int[] oilWellProductionRatePerHour;
	private float[] supplyFactoryProductionRatePerSecond;
	private int[] supplyFactoryProductionRatePerHour;
	public int[] vaultStoreAmount;
	public int[] supplyDepotStoreAmount;
	public int[] allianceBuildingStoreAmount;
	public int[] unitSlotsAmount;
	public int[] battleCardSlotsAmount;
	public int[] constructionYardPrices;
	/// <summary>
	/// Reserve troop amounts are bytes, limiting each entry to 255.
	/// </summary>
	private byte[] reserveBuildingRiflemanAmount;
	private byte[] reserveBuildingGrenadierAmount;
	private byte[] reserveBuildingMissileTrooperAmount;
	public float[] oilWellShowCollectButtonPercentage;
	public float[] supplyFactoryShowCollectButtonPercentage;
	private int[] priceOfFindNextEnemy;
	/// <summary>
	/// The steal percentage is a float per entry and the cap an int per entry, held in two arrays
	/// whose lengths nothing in the types ties together.
	/// </summary>
	private float[] storageStealPercentageOnHqLevel;
	private int[] storageStealCapOnHqLevel;
	/// <summary>
	/// Unlike the float fraction constants above, this holds ints, so dividing an element by 100
	/// with integer operands truncates: 55 / 100 is 0, not 0.55.
	/// </summary>
	public int[] warBattleSteelReturnPercent;
	public int priceToCreateAlliance;
	public int maxBlueprintsInBattle;
	public int normalBuildingBlueprintProbability;
	public int hqBlueprintProbability;
	public int blueprintsNeededForConvertingToGold;
	public int goldBlueprintProbability;
	public int dailyMissionsLengthHours;
	public int dailyMissionsCooldownHours;
	public float battleEndDelay;
	public float reserveTroopsHealthFactor;
	public float reserveTroopsBoostFactor;
	public int achieving3BulletVictoryInMultiPlayerExperienceAmount;
	public int achieving3BulletVictoryInSinglePlayerExperienceAmount;
	public int muzzleAnimationPlaybackFPS;
	public float turretActivatePercentageFromBuildingDestroyed;
	public float turretActivateDistanceFactorFromShootingDistance;
	public float unitsObservationDistance;
	public float paratroopersResourceBuildingDamageFactor;
	public float droneResourceBuildingDamageFactor;
	public float jetPackResourceBuildingDamageFactor;
	public float jetpackDefenceBuildingDamageFactor;

	// damage factors against infantry
	public float damageFactorBulletToInfantry;
	/// <summary>
	/// The infantry, vehicle, aircraft and building groups each list the same 17 damage sources in
	/// the same order, 68 fields in all. A new source needs a field in all four groups, and any
	/// field left unassigned stays 0.
	/// </summary>
	public float damageFactorTurretBulletToInfantry;
	public float damageFactorAntiTankToInfantry;
	public float damageFactorSniperBulletToInfantry;
	public float damageFactorMortarBombToInfantry;
	public float damageFactorAAMineToInfantry;
	public float damageFactorAPMineToInfantry;
	public float damageFactorATMineToInfantry;
	public float damageFactorAAMissileToInfantry;
	public float damageFactorSpawnEnemyToInfantry;
	public float damageFactorTroopMissileToInfantry;
	public float damageFactorTroopGrenadeToInfantry;
	public float damageFactorTroopShellToInfantry;
	public float damageFactorBombRobotExplosionToInfantry;
	public float damageFactorHelicopterBulletToInfantry;
	public float damageFactorFireToInfantry;
	public float damageFactorLightningBoltToInfantry;

	// damage factors against vehicles
	public float damageFactorBulletToVehicle;
	public float damageFactorTurretBulletToVehicle;
	public float damageFactorAntiTankToVehicle;
	public float damageFactorSniperBulletToVehicle;
	public float damageFactorMortarBombToVehicle;
	public float damageFactorAAMineToVehicle;
	public float damageFactorAPMineToVehicle;
	public float damageFactorATMineToVehicle;
	public float damageFactorAAMissileToVehicle;
	public float damageFactorSpawnEnemyToVehicle;
	public float damageFactorTroopMissileToVehicle;
	public float damageFactorTroopGrenadeToVehicle;
	public float damageFactorTroopShellToVehicle;
	public float damageFactorBombRobotExplosionToVehicle;
	public float damageFactorHelicopterBulletToVehicle;
	public float damageFactorFireToVehicle;
	public float damageFactorLightningBoltToVehicle;

	// damage factors against aircraft
	public float damageFactorBulletToAircraft;
	public float damageFactorTurretBulletToAircraft;
	public float damageFactorAntiTankToAircraft;
	public float damageFactorSniperBulletToAircraft;
	public float damageFactorMortarBombToAircraft;
	public float damageFactorAAMineToAircraft;
	public float damageFactorAPMineToAircraft;
	public float damageFactorATMineToAircraft;
	public float damageFactorAAMissileToAircraft;
	public float damageFactorSpawnEnemyToAircraft;
	public float damageFactorTroopMissileToAircraft;
	public float damageFactorTroopGrenadeToAircraft;
	public float damageFactorTroopShellToAircraft;
	public float damageFactorBombRobotExplosionToAircraft;
	public float damageFactorHelicopterBulletToAircraft;
	public float damageFactorFireToAircraft;
	public float damageFactorLightningBoltToAircraft;

	// damage factors against buildings
	public float damageFactorBulletToBuilding;
	/// <summary>
	/// These sit alongside the per-attacker factors above, such as
	/// droneResourceBuildingDamageFactor. Both are separate floats, and nothing in this class
	/// combines them.
	/// </summary>
	public float damageFactorTurretBulletToBuilding;
	public float damageFactorAntiTankToBuilding;
	public float damageFactorSniperBulletToBuilding;
	public float damageFactorMortarBombToBuilding;
	public float damageFactorAAMineToBuilding;
	public float damageFactorAPMineToBuilding;
	public float damageFactorATMineToBuilding;
	public float damageFactorAAMissileToBuilding;
	public float damageFactorSpawnEnemyToBuilding;
	public float damageFactorTroopMissileToBuilding;
	public float damageFactorTroopGrenadeToBuilding;
	public float damageFactorTroopShellToBuilding;
	public float damageFactorBombRobotExplosionToBuilding;
	public float damageFactorHelicopterBulletToBuilding;
	public float damageFactorFireToBuilding;
	public float damageFactorLightningBoltToBuilding;

	// dying physics
	public float dyingPhysicsDistanceFactorAntiTank;
	/// <summary>
	/// The distance factors cover 16 sources, including a Default entry but not the AA missile or
	/// spawned-enemy sources that have damage factors. They also run in a different order from the
	/// damage groups, starting with anti-tank.
	/// </summary>
	public float dyingPhysicsDistanceFactorBullet;
	public float dyingPhysicsDistanceFactorAAMine;
	public float dyingPhysicsDistanceFactorAPMine;
	public float dyingPhysicsDistanceFactorATMine;
	public float dyingPhysicsDistanceFactorTurretBullet;
	public float dyingPhysicsDistanceFactorSniperBullet;
	public float dyingPhysicsDistanceFactorMortarBomb;
	public float dyingPhysicsDistanceFactorTroopMissile;
	public float dyingPhysicsDistanceFactorTroopGrenade;
	public float dyingPhysicsDistanceFactorTroopShell;
	public float dyingPhysicsDistanceFactorHelicopterBullet;
	public float dyingPhysicsDistanceFactorBombRobot;
	public float dyingPhysicsDistanceFactorDefault;
	public float dyingPhysicsDistanceFactorFire;
	public float dyingPhysicsDistanceFactorLightningBolt;
	/// <summary>
	/// The height factors repeat the distance list source for source, so each source has one of
	/// each.
	/// </summary>
	public float dyingPhysicsHeightFactorAntiTank;
	public float dyingPhysicsHeightFactorBullet;
	public float dyingPhysicsHeightFactorAAMine;
	public float dyingPhysicsHeightFactorAPMine;
	public float dyingPhysicsHeightFactorATMine;
	public float dyingPhysicsHeightFactorTurretBullet;
	public float dyingPhysicsHeightFactorSniperBullet;
	public float dyingPhysicsHeightFactorMortarBomb;
	public float dyingPhysicsHeightFactorTroopMissile;
	public float dyingPhysicsHeightFactorTroopGrenade;
	public float dyingPhysicsHeightFactorTroopShell;
	public float dyingPhysicsHeightFactorHelicopterBullet;
	public float dyingPhysicsHeightFactorBombRobot;
	public float dyingPhysicsHeightFactorDefault;
	public float dyingPhysicsHeightFactorFire;
	public float dyingPhysicsHeightFactorLightningBolt;

	/// <summary>
	/// The armour points, price and HQ requirement are three parallel arrays. Nothing in the types
	/// ties their lengths to each other or to reinforcementArmorMaxLevel (20).
	/// </summary>
	public int[] reinforcementArmourPoints;
	public int[] reinforcementPrice;
	public byte[] reinforcementHqLevelRequirement;
	public Dictionary<BattleCardBase.CardType, BattleCardProperties> battleCardProperties;
	private List<GVar.CampaignProperties> campaignProperties;
	/// <summary>
	/// Availability entries are bytes, so each stored value can be at most 255.
	/// </summary>
	private Dictionary<UnitBase.UnitType, byte[]> unitDamageUpgradesAvailable;
	private Dictionary<UnitBase.UnitType, byte[]> unitHealthUpgradesAvailable;
	private Dictionary<UnitBase.UnitType, byte[]> unitSizeUpgradesAvailable;
	private Dictionary<BattleCardBase.CardType, byte[]> battleCardUpgradesAvailable;
	private List<WarLeagueRewards> warLeagueRewards;
	/// <summary>
	/// The reference is readonly but the elements are not, so actions can still be swapped in
	/// place.
	/// </summary>
	public readonly BuildingBase.BuildingActions[] buildingSupportedActions;
	public readonly Dictionary<Base.BuildingType, UnitBase.UnitType[]> allPossibleBuildingTrainingUnits;
	/// <summary>
	/// These dictionaries are keyed by int, while techCenterBuildableItems below is keyed by byte.
	/// A byte key widens implicitly for these, but an int must be cast to byte before indexing that
	/// one.
	/// </summary>
	public readonly Dictionary<int, UnitBase.UnitType[]> barracksTrainingUnits;
	public readonly Dictionary<int, UnitBase.UnitType[]> hangarTrainingUnits;
	public readonly Dictionary<int, UnitBase.UnitType[]> vehicleFactoryTrainingUnits;
	public readonly Dictionary<int, UnitBase.UnitType[]> eliteBarracksTrainingUnits;
	public readonly Dictionary<byte, BattleCardBase.CardType[]> techCenterBuildableItems;
	/// <summary>
	/// The four boost factors are fixed once a constructor has run and are 0 if it never assigns
	/// them.
	/// </summary>
	public readonly float productionBuildingBoostFactor;
	public readonly float trainingBuildingBoostFactor;
	public readonly float developBuildingBoostFactor;
	public readonly float defenceBuildingDamageBoostFactor;
	/// <summary>
	/// The civilian counts are five independent arrays with no shared length in their types.
	/// </summary>
	public int[] civilianOfficerCount;
	public int[] civilianChickenCount;
	public int[] civilianVultureCount;
	public int[] civilianButterflyCount;
	public int[] civilianFishCount;
	/// <summary>
	/// Readonly and private, so only members of this class can add or change entries, and the
	/// dictionary object itself cannot be replaced.
	/// </summary>
	private readonly Dictionary<Base.BuildingType, float> shootingLightDistanceFactorFromCenters;
	/// <summary>
	/// Steps and limits are two separate arrays; nothing in the types requires them to be the same
	/// length.
	/// </summary>
	public int[] battleTimeDependingOnBattleRankSteps;
	public int[] battleTimeDependingOnBattleRankLimits;
	private List<BaseLayout> baseLayouts;
	/// <summary>
	/// Shield durations, prices and cooldowns are three separate arrays, likewise untied in length
	/// by their types.
	/// </summary>
	private int[] buyableShieldsDurations;
	private int[] buyableShieldPrices;
	private int[] buaybleShieldCoolDowns;
	public int artilleryStrikeShellCount;
	/// <summary>
	/// Half sizes of the footprints above are 6 / 2 = 3 for the bunker. In int arithmetic 5 / 2
	/// gives 2 for the odd decoration sizes, so a float division is needed to get 2.5.
	/// </summary>
	public float buildingAreaRadiusFromHalfSize;
	/// <summary>
	/// Readonly int, fixed once a constructor has run.
	/// </summary>
	public readonly int buildingBoostFastAnimationFactor;

	// animation names
	public readonly string GUITarget;
	/// <summary>
	/// These readonly strings have no initializer here, so each is null until a constructor assigns
	/// it, and none can change afterwards.
	/// </summary>
	public readonly string animationShootString;
	public readonly string animationShootWaitString;
	public readonly string animationIdleString;
	public readonly string animationMoveString;
	public readonly string animationInactiveString;
	public readonly string animationDieString;
	public readonly string animationPeckString;
	public readonly string animationFlyString;
	public readonly string animationLookString;
	public readonly string animationAmountString;
	public readonly string animationLightString;
	public readonly string animationBrokenString;

	// loading and battle state
	public bool doCleanStart;
	/// <summary>
	/// Every flag in this group starts false until assigned.
	/// </summary>
	public bool doDevCleanStart;
	public bool loadFromNet;
	public bool useNewUserIdLoading;
	public bool netLoaded;
	public bool ownBaseLoadedFromNet;
	public bool noEnemiesFound;
	public bool revengeEnemyNotAvailable;
	/// <summary>
	/// The shooting mode is an int, not an enum, so any int value can be stored in it.
	/// </summary>
	public int canyonShootingMode;
	public bool canyonShootingDebugOn;
	public bool comingFromMainMenu;
	/// <summary>
	/// The navigation flags are independent bools rather than one enum, so the type does not stop
	/// several, such as goingToBattle and goingToReplay, from being true at once. Each stays set
	/// until some code clears it.
	/// </summary>
	public bool goingToBattle;
	public bool goingToWarBattle;
	public bool goingToReplay;
	public bool goingToRevengeBattle;
	public bool returningToOwnBase;
	public bool wasJustInBattle;
	public bool singlePlayerBattle;
	/// <summary>
	/// The campaign and level are plain ints with no range enforced by the field itself.
	/// </summary>
	public int currentSinglePlayerCampaign;
	public int currentSinglePlayerLevel;
	public bool warBattle;
	public bool revengeBattle;
	/// <summary>
	/// The list is null until a list is assigned, so adding to it before then throws
	/// NullReferenceException.
	/// </summary>
	public List<string> debugAvailableEnemies;
	public string forceLoadEnemyName;
	public long visitPlayerId;
	/// <summary>
	/// The revenge id and attack ticks are 64-bit longs, so narrowing either to int would drop the
	/// upper 32 bits.
	/// </summary>
	public long revengeEnemyId;
	public long revengeEnemyAttackTicks;
	public bool shouldOpenMenuAfterVisit;
	public bool shouldDoSomethingInMenuAfterBackFromVisit;
	/// <summary>
	/// An unassigned enum field holds the member whose value is 0.
	/// </summary>
	public InGameGUIController.InGameGUIState backFromVisitInGameGUIState;
	public bool backFromVisitTabFlag;
	public long backFromVisitId;
	public float scrollListPositionDistance;
	/// <summary>
	/// User ids are longs, matching visitPlayerId and revengeEnemyId above.
	/// </summary>
	public long userId;
	public long additionalId;
	public long enemyUserId;
	/// <summary>
	/// Readonly stops the dictionary from being replaced but not its entries from being changed.
	/// </summary>
	public readonly Dictionary<Base.TerrainType, int> terrainPricesInMedals;
	private int lastReadGeneralDataLine;
	/// <summary>
	/// Each cache is a done flag plus an array in separate fields, so nothing in the types keeps
	/// the flag and the array's contents in step; a reset has to clear both.
	/// </summary>
	private bool isBuildingDamageTypeCacheDone;
	private Base.DamageType[] buildingDamageTypeCache;
	private bool isUnitClassTypeCacheDone;
	private Base.ObjectClassType[] unitClassTypeCache;
	public int instantDestructionAdditionalMedalCost;
	/// <summary>
	/// The factor and reduction are plain ints, so any arithmetic on them alone is integer
	/// arithmetic and truncates on division.
	/// </summary>
	public int experienceAmountFormulaFactor;
	public int experienceAmountFormulaReduction;
	/// <summary>
	/// A new bool array starts with every element false.
	/// </summary>
	private bool[] isBuildingDecorationArray;
	/// <summary>
	/// The list is null until a list is assigned, and nothing in its type orders the unlock levels
	/// it holds.
	/// </summary>
	private List<int> decorationUnlockLevels;
}
