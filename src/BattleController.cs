/*
 * Runs one attack on an enemy base from planning through to the result. StartBattlePlanning resets
 * per-battle state, seeds and records replay randomness, and works out how much each enemy
 * storage, producer and HQ can yield. Update is called repeatedly: it scores destruction and
 * decides when to start or end the battle. BuildingDestroyed and HQDestroyed add loot to running
 * totals and pay it out to the player at once. EndBattle applies shields, rank, logs, campaign
 * progress and unit removal, then clears the global battle flags. The four steal-max dictionaries,
 * keyed by building id, feed the loot, the totals, the server comparison string and the UI
 * getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BattleController
{
	/// <summary>
	/// Holds the enum default NotStarted until StartBattlePlanning sets Planning. StartBattle moves
	/// it to Started, EndBattle to Ended or EndedFromPlanning, and BackToHome to BattleFinished.
	/// Update, StartBattleFromTouch and EndBattle all branch on it.
	/// </summary>
	public BattleController.BattleState currentBattleState;

	/// <summary>
	/// Set by StartBattle. Once the game timestamp reaches it in a multiplayer battle, Update ends
	/// the battle. It stays MinValue before the battle starts.
	/// </summary>
	private DateTime battleEndTime = DateTime.MinValue;

	/// <summary>
	/// Deadline for automatically leaving planning, 45 seconds after StartBattlePlanning. ClearAll
	/// sets it to MaxValue, so Update can never see it as passed before planning sets it again.
	/// </summary>
	private DateTime preBattleThinkingTime = DateTime.MaxValue;

	/// <summary>
	/// Moment planning began. Update uses it to decide which trained slots were ready when the
	/// battle opened, and EndBattle uses it to report the battle length.
	/// </summary>
	private DateTime preBattleThinkingStartTime = DateTime.MinValue;

	/// <summary>
	/// Number of 1-based unit slots that Update checks for units still to deploy. ClearAll sets it
	/// to 8.
	/// </summary>
	private int playerUnitSlotAmount;

	/// <summary>
	/// Ranks captured in InitEnemy, so GetRankChangeForAttacker always works from the pre-battle
	/// ranks, even after GiveBattleRank changes the live values.
	/// </summary>
	private int originalAttackerRank;

	private int originalDefenderRank;

	// The rank change EndBattle gave the attacker: none when nothing was used or the battle never started.
	public int attackerRankChange;

	/// <summary>
	/// Coins handed over when the HQ falls. It is also part of GetTotalPossibleCoinsAmount.
	/// </summary>
	public int maxCoinsInHQ;

	public int maxSuppliesInHQ;

	/// <summary>
	/// Coins taken from vaults and the HQ, kept as a float. GiveFullStolenResourcesToPlayer clamps
	/// it to the total possible, and EndBattle subtracts it from the defender's coins.
	/// </summary>
	public float coinsStolen;

	/// <summary>
	/// Coins actually credited to the player so far. This can be less than the amount stolen when
	/// the player's storage is full.
	/// </summary>
	public int coinsGivenToPlayer;

	/// <summary>
	/// Everything stolen from vaults, the HQ and oil wells, including what did not fit into the
	/// player's storage. This value feeds the loot bonus, the battle log and the campaign
	/// stolenCoins.
	/// </summary>
	public int coinsGivenToPlayerPlusOverflow;

	public int amountOfVaults;

	public float suppliesStolen;

	public int SuppliesGivenToPlayer = 0;

	public int suppliesGivenToPlayerPlusOverflow = 0;

	public int amountOfSupplyDepots;

	/// <summary>
	/// Amounts taken from supply factories and oil wells are tracked apart from storage theft, so
	/// EndBattle does not subtract them from the defender's coins or supplies.
	/// </summary>
	public float supplyFactorySuppliesStolen;

	public float oilWellCoinsStolen;

	/// <summary>
	/// Maps a building id to the most that can be taken from that building. InitEnemy fills these
	/// maps, and war battles replace them with empty ones.
	/// </summary>
	private Dictionary<int, int> oilWellStealMax;

	private Dictionary<int, int> supplyFactoryStealMax;

	private Dictionary<int, int> vaultStealMax;

	private Dictionary<int, int> supplyDepotStealMax;

	/// <summary>
	/// Destruction score from 0 to 1, recomputed on every Update while the battle runs or a replay
	/// plays.
	/// </summary>
	public float buildingsDestroyedPercentage;

	public bool isHqDestroyed;

	/// <summary>
	/// Bullets earned in a war battle, derived from the destruction score when the battle ends.
	/// </summary>
	public int warBattleBullets;

	public int warCoinsLoot;

	public int warSteelLoot;

	public int warAllianceTokensLoot;

	/// <summary>
	/// Eight flags filled by EndBattle, where index 7 stands for the request slot. The field is
	/// null until a started battle has ended.
	/// </summary>
	private bool[] unitSlotsThatWereDeployedDuringBattle;

	/// <summary>
	/// Stops Update from starting the battle automatically before StartBattlePlanning has finished.
	/// BackToHome clears it.
	/// </summary>
	private bool isStartBattlePlanningDone;

	/// <summary>
	/// The dictionaries are created here so that the getters and totals work before any battle has
	/// been set up.
	/// </summary>
	public BattleController()
	{
		this.oilWellStealMax = new Dictionary<int, int>();
		this.supplyFactoryStealMax = new Dictionary<int, int>();
		this.vaultStealMax = new Dictionary<int, int>();
		this.supplyDepotStealMax = new Dictionary<int, int>();
	}

	public DateTime GetBattleEndTime()
	{
		return this.battleEndTime;
	}

	public DateTime GetPreBattleThinkingTime()
	{
		return this.preBattleThinkingTime;
	}

	public bool[] GetUnitSlotsThatWereDeployedDuringBattle()
	{
		return this.unitSlotsThatWereDeployedDuringBattle;
	}

	/// <summary>
	/// Cards played in this battle. If the list is not empty, the attacker counts as having taken
	/// part when EndBattle decides the rank change.
	/// </summary>
	private List<BattleCardBase.CardType> usedCards = new List<BattleCardBase.CardType>();

	public bool wasWarBattle;

	public bool wasRevengeBattle;

	public bool wasCampaignBattle;

	/// <summary>
	/// Created only when attacking an enemy HQ live. EndBattle validates and saves it for
	/// multiplayer battles.
	/// </summary>
	private ReplayObject replayObject;

	public WarAttackResult warAttackResult;

	public long warAttackEnemyAllianceId;

	public ReplayObject GetReplayObject()
	{
		return this.replayObject;
	}

	/// <summary>
	/// Stays null until InitBlueprintRandom is called; while null, CheckForBlueprint does nothing.
	/// StartBattlePlanning seeds it itself only when the game is not loading from the network.
	/// </summary>
	private Random blueprintRandom;

	/// <summary>
	/// Counts blueprint drops against GVar.Instance.maxBlueprintsInBattle.
	/// </summary>
	private int blueprintsGotFromThisBattle;

	public int lootBonusCoinsForUI;

	public int lootBonusSteelForUI;

	/// <summary>
	/// Count of each blueprint type found, exposed for display through
	/// GetBlueprintsGotFromThisBattle.
	/// </summary>
	private Dictionary<BlueprintType, int> blueprintsGotFromThisBattleForUI = new Dictionary<BlueprintType, int>();

	/// <summary>
	/// Filled by InitEnemy from the boosts active at enemy initialisation time. IsBluePrintBoostOn
	/// checks this list, not the live user state.
	/// </summary>
	private List<BlueprintBonusType> blueprintBoostsActiveInThisBattle = new List<BlueprintBonusType>();

	public bool IsBluePrintBoostOn(BlueprintBonusType boostType)
	{
		return this.blueprintBoostsActiveInThisBattle.Contains(boostType);
	}

	/// <summary>
	/// Resets every per-battle total, flag and map. The maps and the boost list are replaced with
	/// new instances rather than cleared, so a reference handed out earlier keeps its old contents.
	/// The state, the planning start time, the original ranks, the replay object, the blueprint
	/// RNG, the card wait time, the deployed-slot flags and the planning-done flag are not touched
	/// here.
	/// </summary>
	public void ClearAll()
	{
		this.maxCoinsInHQ = 0;
		this.maxSuppliesInHQ = 0;
		this.coinsStolen = 0f;
		this.coinsGivenToPlayer = 0;
		this.coinsGivenToPlayerPlusOverflow = 0;
		this.amountOfVaults = 0;
		this.suppliesStolen = 0f;
		this.SuppliesGivenToPlayer = 0;
		this.suppliesGivenToPlayerPlusOverflow = 0;
		this.amountOfSupplyDepots = 0;
		this.supplyFactorySuppliesStolen = 0f;
		this.oilWellCoinsStolen = 0f;
		this.oilWellStealMax = new Dictionary<int, int>();
		this.supplyFactoryStealMax = new Dictionary<int, int>();
		this.vaultStealMax = new Dictionary<int, int>();
		this.supplyDepotStealMax = new Dictionary<int, int>();
		this.buildingsDestroyedPercentage = 0f;
		this.isHqDestroyed = false;
		this.attackerRankChange = 0;
		this.battleEndTime = DateTime.MinValue;
		this.preBattleThinkingTime = DateTime.MaxValue;
		this.playerUnitSlotAmount = 8;
		this.usedCards.Clear();
		this.warBattleBullets = 0;
		this.warCoinsLoot = 0;
		this.warSteelLoot = 0;
		this.warAllianceTokensLoot = 0;
		this.wasWarBattle = false;
		this.wasRevengeBattle = false;
		this.wasCampaignBattle = false;
		this.blueprintsGotFromThisBattle = 0;
		this.blueprintBoostsActiveInThisBattle = new List<BlueprintBonusType>();
		this.lootBonusCoinsForUI = 0;
		this.lootBonusSteelForUI = 0;
		this.blueprintsGotFromThisBattleForUI = new Dictionary<BlueprintType, int>();
	}

	public void StartBattlePlanning()
	{
		GVar.Instance.DebugText("Battlecontroller: Start battle (waiting for deployment)");
		this.ClearAll();
		// When the game is online and not showing a replay, the enemy is initialised now with the
		// enemy load time, and the battle menu is told the enemy is ready.
		if (GVar.Instance.loadFromNet && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			this.OnEnemyLoaded();
			ControllerHelper.inGameGUIController.battleSubMenu.OnEnemyLoaded();
		}
		this.currentBattleState = BattleController.BattleState.Planning;
		this.preBattleThinkingStartTime = GVar.Instance.timestamp;
		// The planning deadline is 45 seconds from the current game timestamp.
		this.preBattleThinkingTime = GVar.Instance.timestamp.AddSeconds(45.0);
		// In a live attack, each random seed is chosen, applied to its controller and recorded as
		// a replay command in the same order. A replay can then rebuild the same random sequences;
		// if the two orders differed, the replay would drift from the recorded battle.
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
		{
			this.replayObject = new ReplayObject(true);
			ControllerHelper.replay.StartRecording(this.replayObject);
			ReplayObject.ReplayCommandParameters replayCommandParameters = new ReplayObject.ReplayCommandParameters();
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.NewUnitTypesAtBattleStart, replayCommandParameters);
			ControllerHelper.touchClicker.NewUnitTypesAtBattleStart();
			int seed = BattleRandom.NewRandomSeed();
			ControllerHelper.buildingController.InitBattleRandom(seed);
			replayCommandParameters = new ReplayObject.ReplayCommandParameters(seed);
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.InitBuildingControllerRandomSeed, replayCommandParameters);
			// The building-objects seed is recorded with a parameter of 0, while
			// InitBuildingObjectsBattleRandom is called without a seed.
			replayCommandParameters = new ReplayObject.ReplayCommandParameters(0);
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.InitBuildingControllerBuildingObjectsRandomSeed, replayCommandParameters);
			ControllerHelper.buildingController.InitBuildingObjectsBattleRandom();
			int peopleSeed = BattleRandom.NewRandomSeed();
			ControllerHelper.peopleController.InitBattleRandom(peopleSeed);
			replayCommandParameters = new ReplayObject.ReplayCommandParameters(peopleSeed);
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.InitPeopleControllerRandomSeed, replayCommandParameters);
			int enemyUnitsSeed = BattleRandom.NewRandomSeed();
			PeopleController.InitEnemyUnitsBattleRandomForSeedRandom(enemyUnitsSeed);
			replayCommandParameters = new ReplayObject.ReplayCommandParameters(enemyUnitsSeed);
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.InitPeopleControllerEnemyUnitsBattleRandomForSeedRandom, replayCommandParameters);
			int projectileSeed = BattleRandom.NewRandomSeed();
			ControllerHelper.projectileController.InitBattleRandom(projectileSeed);
			replayCommandParameters = new ReplayObject.ReplayCommandParameters(projectileSeed);
			ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.InitProjectileControllerRandomSeed, replayCommandParameters);
			// Slots are 1-based, so index i records slot i+1. The list covers slots 1 up to the
			// request slot number, so the request slot ends up last. EndBattle later reads this
			// list by 0-based index.
			for (int i = 0; i < GVar.Instance.playerBase.GetRequestSlotNumber(); i++)
			{
				replayCommandParameters = new ReplayObject.ReplayCommandParameters(GVar.Instance.playerBase.GetUnitTypeInSlot(i + 1));
				ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.AddUnitTypeToUnitTypesAtBattleStart, replayCommandParameters);
				ControllerHelper.touchClicker.AddUnitTypeToUnitTypesAtBattleStart(GVar.Instance.playerBase.GetUnitTypeInSlot(i + 1));
			}
		}
		else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
		{
			// Replay mode: the stored replay chosen by playReplayId is loaded and playback starts.
			ReplayObject replayObject = GVar.Instance.playerBase.GetReplayObject(GVar.Instance.playerBase.playReplayId);
			ControllerHelper.replay.StartReplay(replayObject);
			// Each harvested enemy building has its last harvest time moved forward by the time
			// since the replay was set up. Values derived from elapsed harvest time are then
			// measured from the replay start. For example, if the replay was set up 10 seconds
			// ago, each time moves 10 seconds later. Buildings with MinValue, which were never
			// harvested, are left alone.
			TimeSpan replayTimeOffset = GVar.Instance.timestamp - ControllerHelper.resourceGUI.replayInitTimestamp;
			for (int j = 0; j < GVar.Instance.enemyBase.baseBuildings.Count; j++)
			{
				if (GVar.Instance.enemyBase.baseBuildings[j].lastTimeHarvested != DateTime.MinValue)
				{
					GVar.Instance.enemyBase.baseBuildings[j].lastTimeHarvested = GVar.Instance.enemyBase.baseBuildings[j].lastTimeHarvested.Add(replayTimeOffset);
				}
			}
		}
		// Offline play and replays initialise the enemy here at the current timestamp. Online live
		// attacks were already initialised above.
		if (!GVar.Instance.loadFromNet || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
		{
			this.InitEnemy(GVar.Instance.timestamp);
		}
		if (!GVar.Instance.loadFromNet)
		{
			// The tick count masked with 65535 keeps only the low 16 bits, so the seed lies
			// between 0 and 65535.
			this.InitBlueprintRandom((int)DateTime.Now.Ticks & 65535);
		}
		this.isStartBattlePlanningDone = true;
	}

	public bool IsStartBattlePlanningDone()
	{
		return this.isStartBattlePlanningDone;
	}

	public void InitBlueprintRandom(int seed)
	{
		this.blueprintRandom = new Random(seed);
	}

	/// <summary>
	/// Captures the pre-battle ranks and the active boosts, then fills the steal maxima through the
	/// campaign or the multiplayer rules. In an online live attack it then compares its own
	/// per-building amounts with the string the server sent. On a mismatch it logs both strings,
	/// and every building id it already knows takes the server's value, or 0 when the server has
	/// none. Ids that appear only in the server string are ignored.
	/// </summary>
	public void InitEnemy(DateTime initTime)
	{
		this.originalAttackerRank = GVar.Instance.user.battleRank;
		this.originalDefenderRank = GVar.Instance.enemyUser.battleRank;
		this.blueprintBoostsActiveInThisBattle = this.GetBlueprintBoostsActiveInThisBattle(initTime);
		if (GVar.Instance.singlePlayerBattle)
		{
			this.InitEnemySinglePlayerCampaign(initTime);
		}
		else
		{
			this.InitEnemyMultiplayer(initTime);
		}
		if (GVar.Instance.loadFromNet && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
		{
			GVar.Instance.DebugText(NetClient.enemyBuildingResourcesServer);
			GVar.Instance.DebugText(this.GetBuildingResourceString());
			if (this.GetBuildingResourceString() != NetClient.enemyBuildingResourcesServer)
			{
				GVar.Instance.DebugText("NOT THE SAME RESOURCES ON SERVER!!!");
				Dictionary<string, string> flurryParameters = new Dictionary<string, string>();
				flurryParameters.Add("comparison", this.GetBuildingResourceString() + " VERSUS " + NetClient.enemyBuildingResourcesServer);
				FlurryAgent.LogEventWithParameters("NotTheSameResources", flurryParameters);
				Dictionary<int, int> serverResources = new Dictionary<int, int>();
				// The server string holds entries of the form "id,value" separated by spaces.
				// Entries that do not split into exactly two parts, such as the empty piece after
				// a trailing space, are skipped. Non-numeric parts make int.Parse throw, and a
				// repeated id makes Add throw.
				string[] entries = NetClient.enemyBuildingResourcesServer.Split(new char[]
				{
					' '
				});
				foreach (string entry in entries)
				{
					string[] parts = entry.Split(new char[]
					{
						','
					});
					if (parts.Length == 2)
					{
						serverResources.Add(int.Parse(parts[0]), int.Parse(parts[1]));
					}
				}
				// The loop walks a copy of the map, so the original can be written through its
				// indexer during the walk. The same pattern repeats for each of the four maps.
				Dictionary<int, int> stealMaxCopy = new Dictionary<int, int>(this.supplyFactoryStealMax);
				foreach (KeyValuePair<int, int> pair in stealMaxCopy)
				{
					if (serverResources.ContainsKey(pair.Key))
					{
						this.supplyFactoryStealMax[pair.Key] = serverResources[pair.Key];
					}
					else
					{
						this.supplyFactoryStealMax[pair.Key] = 0;
					}
				}
				stealMaxCopy = new Dictionary<int, int>(this.oilWellStealMax);
				foreach (KeyValuePair<int, int> pair in stealMaxCopy)
				{
					if (serverResources.ContainsKey(pair.Key))
					{
						this.oilWellStealMax[pair.Key] = serverResources[pair.Key];
					}
					else
					{
						this.oilWellStealMax[pair.Key] = 0;
					}
				}
				stealMaxCopy = new Dictionary<int, int>(this.vaultStealMax);
				foreach (KeyValuePair<int, int> pair in stealMaxCopy)
				{
					if (serverResources.ContainsKey(pair.Key))
					{
						this.vaultStealMax[pair.Key] = serverResources[pair.Key];
					}
					else
					{
						this.vaultStealMax[pair.Key] = 0;
					}
				}
				stealMaxCopy = new Dictionary<int, int>(this.supplyDepotStealMax);
				foreach (KeyValuePair<int, int> pair in stealMaxCopy)
				{
					if (serverResources.ContainsKey(pair.Key))
					{
						this.supplyDepotStealMax[pair.Key] = serverResources[pair.Key];
					}
					else
					{
						this.supplyDepotStealMax[pair.Key] = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// The HQ holds at most 1000 coins and 1000 supplies. Anything above 1000 is treated as stored
	/// elsewhere and stolen at a percentage set by the enemy HQ level. If that amount would go over
	/// the HQ-level cap, the percentage is scaled down so the storage theft totals exactly the cap.
	/// For example, 21000 coins at 0.2 gives 4000; with a cap of 3000 the percentage becomes
	/// 3000/4000*0.2 = 0.15, and 20000*0.15 = 3000.
	/// </summary>
	private void InitEnemyMultiplayer(DateTime initTime)
	{
		this.maxCoinsInHQ = Math.Min(GVar.Instance.enemyUser.coins, 1000);
		this.maxSuppliesInHQ = Math.Min(GVar.Instance.enemyUser.supplies, 1000);
		float coinStealPercentage = GVar.Instance.GetStorageStealPercentageOnHqLevel(GVar.Instance.enemyBase.GetHQ().level);
		float supplyStealPercentage = GVar.Instance.GetStorageStealPercentageOnHqLevel(GVar.Instance.enemyBase.GetHQ().level);
		int storageStealCapOnHqLevel = GVar.Instance.GetStorageStealCapOnHqLevel(GVar.Instance.enemyBase.GetHQ().level);
		// With fewer than 1000 coins the result is negative, never above the cap, so the
		// percentage stays as it is. Coins and supplies are scaled independently of each other.
		int coinsToSteal = (int)((float)(GVar.Instance.enemyUser.coins - 1000) * coinStealPercentage);
		if (coinsToSteal > storageStealCapOnHqLevel)
		{
			coinStealPercentage = (float)storageStealCapOnHqLevel / (float)coinsToSteal * coinStealPercentage;
		}
		int suppliesToSteal = (int)((float)(GVar.Instance.enemyUser.supplies - 1000) * supplyStealPercentage);
		if (suppliesToSteal > storageStealCapOnHqLevel)
		{
			supplyStealPercentage = (float)storageStealCapOnHqLevel / (float)suppliesToSteal * supplyStealPercentage;
		}
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.SupplyDepot)
			{
				// A depot can yield its share of the enemy's supplies, as GetStorageUseInBuilding
				// reports it, times the supply percentage, truncated to an int. Vaults use the
				// coin figures the same way.
				float depotSteal = (float)GVar.Instance.enemyBase.GetStorageUseInBuilding(GVar.Instance.enemyBase.baseBuildings[i].id, new GameResource(GVar.Instance.enemyUser.supplies, GameResource.ResourceType.Supplies)) * supplyStealPercentage;
				this.supplyDepotStealMax[GVar.Instance.enemyBase.baseBuildings[i].id] = (int)depotSteal;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.Vault)
			{
				float vaultSteal = (float)GVar.Instance.enemyBase.GetStorageUseInBuilding(GVar.Instance.enemyBase.baseBuildings[i].id, new GameResource(GVar.Instance.enemyUser.coins, GameResource.ResourceType.Coins)) * coinStealPercentage;
				this.vaultStealMax[GVar.Instance.enemyBase.baseBuildings[i].id] = (int)vaultSteal;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.OilWell)
			{
				// Oil wells and supply factories can yield half of what they could harvest at
				// initTime. Integer division rounds down, so a harvest of 7 gives 3.
				this.oilWellStealMax[GVar.Instance.enemyBase.baseBuildings[i].id] = GVar.Instance.enemyBase.baseBuildings[i].GetHarvestAmount(initTime) / 2;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.SupplyFactory)
			{
				this.supplyFactoryStealMax[GVar.Instance.enemyBase.baseBuildings[i].id] = GVar.Instance.enemyBase.baseBuildings[i].GetHarvestAmount(initTime) / 2;
			}
			// Battle stats are set up for every building, not only the resource buildings.
			GVar.Instance.enemyBase.baseBuildings[i].battleStats.InitializeForBattle(GVar.Instance.enemyBase.baseBuildings[i]);
		}
		// In a war battle nothing can be looted. Emptying the maps also makes both possible totals
		// zero.
		if (GVar.Instance.warBattle)
		{
			this.maxCoinsInHQ = 0;
			this.maxSuppliesInHQ = 0;
			this.oilWellStealMax = new Dictionary<int, int>();
			this.supplyFactoryStealMax = new Dictionary<int, int>();
			this.vaultStealMax = new Dictionary<int, int>();
			this.supplyDepotStealMax = new Dictionary<int, int>();
			this.wasWarBattle = true;
		}
		if (GVar.Instance.revengeBattle)
		{
			this.wasRevengeBattle = true;
		}
	}

	/// <summary>
	/// Campaign missions set the enemy's coins to twice the remaining loot, (max - stolen) * 2, and
	/// then use half of that. With maxCoins 3000 and 500 already stolen, coins become 5000 and 2500
	/// is available. The HQ takes it all when there are no vaults; otherwise the HQ takes at most
	/// 1000 and the vaults share the rest. Supplies and depots work the same way.
	/// </summary>
	private void InitEnemySinglePlayerCampaign(DateTime initTime)
	{
		SinglePlayerMission singlePlayerMission = GVar.Instance.user.singlePlayerCampaigns[GVar.Instance.currentSinglePlayerCampaign].missions[GVar.Instance.currentSinglePlayerLevel];
		GVar.Instance.enemyUser.coins = singlePlayerMission.maxCoins * 2 - singlePlayerMission.stolenCoins * 2;
		GVar.Instance.enemyUser.supplies = singlePlayerMission.maxSupplies * 2 - singlePlayerMission.stolenSupplies * 2;
		int vaultCount = 0;
		int depotCount = 0;
		for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.SupplyDepot)
			{
				depotCount++;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[i].buildingType == Base.BuildingType.Vault)
			{
				vaultCount++;
			}
		}
		if (vaultCount == 0)
		{
			this.maxCoinsInHQ = GVar.Instance.enemyUser.coins / 2;
		}
		else
		{
			this.maxCoinsInHQ = Math.Min(GVar.Instance.enemyUser.coins / 2, 1000);
		}
		if (depotCount == 0)
		{
			this.maxSuppliesInHQ = GVar.Instance.enemyUser.supplies / 2;
		}
		else
		{
			this.maxSuppliesInHQ = Math.Min(GVar.Instance.enemyUser.supplies / 2, 1000);
		}
		// Whatever the HQ does not hold goes to the storages, floored at 0.
		int coinsInStorages = Math.Max(0, GVar.Instance.enemyUser.coins / 2 - this.maxCoinsInHQ);
		int suppliesInStorages = Math.Max(0, GVar.Instance.enemyUser.supplies / 2 - this.maxSuppliesInHQ);
		int suppliesAssigned = 0;
		int coinsAssigned = 0;
		int depotIndex = 0;
		int vaultIndex = 0;
		for (int j = 0; j < GVar.Instance.enemyBase.baseBuildings.Count; j++)
		{
			if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.SupplyDepot)
			{
				// Every depot but the last gets an equal rounded-down share, and the last depot
				// gets what remains, so the shares add up exactly. For example, 1001 split over 2
				// depots gives 500 and 501. Vaults are split the same way.
				if (depotIndex == depotCount - 1)
				{
					this.supplyDepotStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = suppliesInStorages - suppliesAssigned;
				}
				else
				{
					this.supplyDepotStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = suppliesInStorages / depotCount;
				}
				depotIndex++;
				suppliesAssigned += suppliesInStorages / depotCount;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.Vault)
			{
				if (vaultIndex == vaultCount - 1)
				{
					this.vaultStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = coinsInStorages - coinsAssigned;
				}
				else
				{
					this.vaultStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = coinsInStorages / vaultCount;
				}
				vaultIndex++;
				coinsAssigned += coinsInStorages / vaultCount;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.OilWell)
			{
				// Producers yield nothing in campaign missions, but they get entries with a value
				// of 0.
				this.oilWellStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = 0;
			}
			else if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.SupplyFactory)
			{
				this.supplyFactoryStealMax[GVar.Instance.enemyBase.baseBuildings[j].id] = 0;
			}
			GVar.Instance.enemyBase.baseBuildings[j].battleStats.InitializeForBattle(GVar.Instance.enemyBase.baseBuildings[j]);
		}
		this.wasCampaignBattle = true;
	}

	private void OnEnemyLoaded()
	{
		// Initialises the enemy at the time recorded when the enemy was loaded, rather than at the
		// current timestamp.
		this.InitEnemy(GVar.Instance.initEnemyTime);
	}

	/// <summary>
	/// In replay mode this only rescores destruction while the replay player is active, and it
	/// never ends the battle. In a live battle it rescores destruction and ends the battle when
	/// everything counted is destroyed, when nothing is left to deploy, or when time runs out.
	/// During planning it starts a multiplayer battle once the planning deadline has passed.
	/// </summary>
	public void Update()
	{
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
		{
			if (ControllerHelper.replay.IsPlayerActive())
			{
				int countedBuildings = 0;
				for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
				{
					// Mines and decorations do not count toward the destruction score.
					bool isCounted = GVar.Instance.enemyBase.baseBuildings[i].buildingType != Base.BuildingType.APMine && GVar.Instance.enemyBase.baseBuildings[i].buildingType != Base.BuildingType.ATMine && GVar.Instance.enemyBase.baseBuildings[i].buildingType != Base.BuildingType.AAMine && GVar.Instance.enemyBase.baseBuildings[i].buildingType != Base.BuildingType.EMPMine && !GVar.Instance.enemyBase.baseBuildings[i].isDecoration;
					if (isCounted)
					{
						countedBuildings++;
					}
				}
				int totalBuildings = 0;
				int destroyedBuildings = 0;
				for (int j = 0; j < GVar.Instance.enemyBase.baseBuildings.Count; j++)
				{
					// When more than four buildings count, the HQ is left out of the ratio and
					// instead adds a flat 0.25 once destroyed, while the ratio is weighted by
					// 0.75. With 9 non-HQ buildings and 6 destroyed, the score is 6/9*0.75 = 0.5,
					// or 0.75 with the HQ down. With four or fewer, the HQ counts like any other
					// building, so 3 of 4 destroyed gives 0.75.
					if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.HQ && countedBuildings > 4)
					{
						continue;
					}
					bool isCounted = GVar.Instance.enemyBase.baseBuildings[j].buildingType != Base.BuildingType.APMine && GVar.Instance.enemyBase.baseBuildings[j].buildingType != Base.BuildingType.ATMine && GVar.Instance.enemyBase.baseBuildings[j].buildingType != Base.BuildingType.AAMine && GVar.Instance.enemyBase.baseBuildings[j].buildingType != Base.BuildingType.EMPMine && !GVar.Instance.enemyBase.baseBuildings[j].isDecoration;
					if (isCounted)
					{
						if (GVar.Instance.enemyBase.baseBuildings[j].GetBuildingState() == BuildingBase.BuildingState.Destroyed)
						{
							destroyedBuildings++;
							if (GVar.Instance.enemyBase.baseBuildings[j].buildingType == Base.BuildingType.HQ)
							{
								this.isHqDestroyed = true;
							}
						}
						totalBuildings++;
					}
				}
				float destroyedRatio = (float)destroyedBuildings / (float)totalBuildings;
				if (countedBuildings > 4)
				{
					this.buildingsDestroyedPercentage = destroyedRatio * 0.75f;
					if (GVar.Instance.enemyBase.GetHQ().GetBuildingState() == BuildingBase.BuildingState.Destroyed)
					{
						this.buildingsDestroyedPercentage += 0.25f;
					}
				}
				else
				{
					this.buildingsDestroyedPercentage = destroyedRatio;
				}
			}
			return;
		}
		if (this.currentBattleState == BattleController.BattleState.Started)
		{
			int countedBuildings = 0;
			for (int k = 0; k < GVar.Instance.enemyBase.baseBuildings.Count; k++)
			{
				bool isCounted = GVar.Instance.enemyBase.baseBuildings[k].buildingType != Base.BuildingType.APMine && GVar.Instance.enemyBase.baseBuildings[k].buildingType != Base.BuildingType.ATMine && GVar.Instance.enemyBase.baseBuildings[k].buildingType != Base.BuildingType.AAMine && GVar.Instance.enemyBase.baseBuildings[k].buildingType != Base.BuildingType.EMPMine && !GVar.Instance.enemyBase.baseBuildings[k].isDecoration;
				if (isCounted)
				{
					countedBuildings++;
				}
			}
			// allDestroyed covers the same set as the ratio, which leaves out the HQ for larger
			// bases. The HQ is therefore checked separately below before the battle ends.
			bool allDestroyed = true;
			int totalBuildings = 0;
			int destroyedBuildings = 0;
			for (int l = 0; l < GVar.Instance.enemyBase.baseBuildings.Count; l++)
			{
				if (GVar.Instance.enemyBase.baseBuildings[l].buildingType == Base.BuildingType.HQ && countedBuildings > 4)
				{
					continue;
				}
				bool isCounted = GVar.Instance.enemyBase.baseBuildings[l].buildingType != Base.BuildingType.APMine && GVar.Instance.enemyBase.baseBuildings[l].buildingType != Base.BuildingType.ATMine && GVar.Instance.enemyBase.baseBuildings[l].buildingType != Base.BuildingType.AAMine && GVar.Instance.enemyBase.baseBuildings[l].buildingType != Base.BuildingType.EMPMine && !GVar.Instance.enemyBase.baseBuildings[l].isDecoration;
				if (isCounted)
				{
					if (GVar.Instance.enemyBase.baseBuildings[l].GetBuildingState() != BuildingBase.BuildingState.Destroyed)
					{
						allDestroyed = false;
					}
					else
					{
						destroyedBuildings++;
						if (GVar.Instance.enemyBase.baseBuildings[l].buildingType == Base.BuildingType.HQ)
						{
							this.isHqDestroyed = true;
						}
					}
					totalBuildings++;
				}
			}
			float destroyedRatio = (float)destroyedBuildings / (float)totalBuildings;
			if (countedBuildings > 4)
			{
				this.buildingsDestroyedPercentage = destroyedRatio * 0.75f;
				if (GVar.Instance.enemyBase.GetHQ().GetBuildingState() == BuildingBase.BuildingState.Destroyed)
				{
					this.buildingsDestroyedPercentage += 0.25f;
				}
			}
			else
			{
				this.buildingsDestroyedPercentage = destroyedRatio;
			}
			bool hqDestroyed = false;
			if (GVar.Instance.enemyBase.GetHQ().GetBuildingState() == BuildingBase.BuildingState.Destroyed)
			{
				hqDestroyed = true;
			}
			// EndBattle returns at once after the battle has Ended, so the other end conditions
			// below, firing in the same Update, have no further effect.
			if (allDestroyed && hqDestroyed)
			{
				this.EndBattle();
			}
			// A slot still counts as deployable when it holds units, its training finished before
			// planning began, and its training is flagged as complete.
			bool nothingLeftToDeploy = true;
			for (int m = 1; m <= this.playerUnitSlotAmount; m++)
			{
				if (GVar.Instance.playerBase.UnitAmountInSlot(m) > 0 && this.preBattleThinkingStartTime > GVar.Instance.playerBase.GetCompletionTimeOfSlot(m) && GVar.Instance.playerBase.GetIsTrainingCompletedOfSlot(m))
				{
					nothingLeftToDeploy = false;
					break;
				}
			}
			// Any completed card slot whose type is NONE or Nuke also keeps the battle running.
			for (int n = 0; n < GVar.Instance.playerBase.cardSlots.Count; n++)
			{
				Base.CardSlot cardSlot = GVar.Instance.playerBase.cardSlots[n];
				if (cardSlot.cardType == BattleCardBase.CardType.NONE || cardSlot.cardType == BattleCardBase.CardType.Nuke)
				{
					if (cardSlot.isCardCompleted)
					{
						nothingLeftToDeploy = false;
					}
				}
			}
			// After such a card is played, BattleCardUsed delays the end for 4 seconds.
			if (nothingLeftToDeploy && this.battleCardWaitTime < GVar.Instance.timestamp)
			{
				this.EndBattle();
			}
			// Only multiplayer battles time out. While the tutorial is running, the end time is
			// pulled up to now on every Update instead, so the battle does not end on time.
			if (!GVar.Instance.singlePlayerBattle && (this.battleEndTime - GVar.Instance.timestamp).TotalMilliseconds <= 0.0)
			{
				if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
				{
					this.battleEndTime = GVar.Instance.timestamp;
				}
				else
				{
					this.EndBattle();
				}
			}
		}
		else if (this.currentBattleState == BattleController.BattleState.Planning && !GVar.Instance.singlePlayerBattle && this.isStartBattlePlanningDone && (this.preBattleThinkingTime - GVar.Instance.timestamp).TotalMilliseconds <= 0.0)
		{
			this.StartBattle();
		}
	}

	public void StartBattleFromTouch()
	{
		this.StartBattleFromTouch(GVar.Instance.timestamp);
	}

	/// <summary>
	/// Only acts during planning, so repeated touches cannot restart the battle or reset its timer.
	/// </summary>
	public void StartBattleFromTouch(DateTime actionTime)
	{
		if (this.currentBattleState == BattleController.BattleState.Planning)
		{
			this.StartBattle(actionTime);
		}
	}

	public void StartBattle()
	{
		this.StartBattle(GVar.Instance.timestamp);
	}

	/// <summary>
	/// The battle length comes from the attacker's rank, and the attack-time boost adds its bonus
	/// factor in seconds. This also starts a timed analytics event whose name EndBattle must use
	/// again to end it. Online games notify the server, and an after-battle ad may be preloaded.
	/// </summary>
	public void StartBattle(DateTime actionTime)
	{
		this.currentBattleState = BattleController.BattleState.Started;
		this.battleEndTime = actionTime.AddSeconds((double)GVar.Instance.GetBattleTimeOnRank(GVar.Instance.user.battleRank));
		if (this.IsBluePrintBoostOn(BlueprintBonusType.AttackTimeIncrease))
		{
			BlueprintBoost blueprintBoostData = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.AttackTimeIncrease);
			GVar.Instance.DebugText("Battle time boost: " + blueprintBoostData.bonusFactor);
			this.battleEndTime = this.battleEndTime.AddSeconds((double)blueprintBoostData.bonusFactor);
		}
		if (GVar.Instance.warBattle)
		{
			FlurryAgent.LogTimedEvent("WarBattle");
		}
		else if (GVar.Instance.singlePlayerBattle)
		{
			FlurryAgent.LogTimedEvent(string.Concat(new object[]
			{
				"CampaignBattle_",
				GVar.Instance.currentSinglePlayerCampaign,
				"_",
				GVar.Instance.currentSinglePlayerLevel
			}));
		}
		else
		{
			FlurryAgent.LogTimedEvent("Battle");
		}
		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.StartBattle();
		}
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("BattleStarted", 0);
		}
		if (this.ShouldWePreloadOrShowAds())
		{
			FuseBindings.PreloadAfterBattleAdIfNeeded();
		}
	}

	/// <summary>
	/// Returns at once when the battle has already Ended or a replay is showing. A battle that
	/// never left planning only has its deploy flags cleared and becomes EndedFromPlanning. A
	/// started battle is scored, logged and paid out, and its units are removed. Both paths then
	/// report to the server when online and clear the global battle flags.
	/// </summary>
	public void EndBattle()
	{
		if (this.currentBattleState == BattleController.BattleState.Ended)
		{
			return;
		}
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
		{
			return;
		}
		// Deployed slots are counted before anything below clears the deploy flags.
		int deployedSlotCount = 0;
		for (int i = 0; i < GVar.Instance.playerBase.unitSlots.Count; i++)
		{
			if (GVar.Instance.playerBase.unitSlots[i].isDeployed)
			{
				deployedSlotCount++;
			}
		}
		if (this.currentBattleState != BattleController.BattleState.Started)
		{
			for (int j = 0; j < GVar.Instance.playerBase.unitSlots.Count; j++)
			{
				if (GVar.Instance.playerBase.unitSlots[j].isDeployed)
				{
					GVar.Instance.playerBase.unitSlots[j].isDeployed = false;
				}
			}
		}
		if (this.currentBattleState == BattleController.BattleState.Started)
		{
			if (!GVar.Instance.warBattle)
			{
				// Outside war battles the defender gets a shield: 12 hours at 0.9 or more
				// destroyed, 8 hours at 0.4 or more, and none below that. The shield time uses
				// UtcNow, not the game timestamp.
				if (this.buildingsDestroyedPercentage >= 0.9f)
				{
					GVar.Instance.enemyUser.shieldEndTime = DateTime.UtcNow.AddHours(12.0);
					GVar.Instance.enemyUser.shieldActivatedInLastBattle = true;
					GVar.Instance.DebugText("0.9f destroyed. Shield end time: " + GVar.Instance.enemyUser.shieldEndTime);
				}
				else if (this.buildingsDestroyedPercentage >= 0.4f)
				{
					GVar.Instance.enemyUser.shieldEndTime = DateTime.UtcNow.AddHours(8.0);
					GVar.Instance.enemyUser.shieldActivatedInLastBattle = true;
					GVar.Instance.DebugText("0.4f destroyed. Shield end time: " + GVar.Instance.enemyUser.shieldEndTime);
				}
			}
			else
			{
				GVar.Instance.DebugText("War battle -> no shield activation");
			}
			bool isNewLargestDestruction = false;
			// Building health after the battle is saved, and resurrection reset, only when this
			// battle beats the base's previous record destruction.
			if (GVar.Instance.enemyBase.largestBuildingsDestroyedPercentage < this.buildingsDestroyedPercentage)
			{
				isNewLargestDestruction = true;
				GVar.Instance.enemyBase.largestBuildingsDestroyedPercentage = this.buildingsDestroyedPercentage;
			}
			for (int k = 0; k < GVar.Instance.enemyBase.baseBuildings.Count; k++)
			{
				if (GVar.Instance.enemyBase.baseBuildings[k].buildingType == Base.BuildingType.OilWell || GVar.Instance.enemyBase.baseBuildings[k].buildingType == Base.BuildingType.SupplyFactory)
				{
					GVar.Instance.enemyBase.baseBuildings[k].ReduceStolenResources();
				}
				if (isNewLargestDestruction)
				{
					GVar.Instance.enemyBase.baseBuildings[k].battleStats.healthAfterBattle = GVar.Instance.enemyBase.baseBuildings[k].battleStats.GetTempHealthAfterBattle();
					GVar.Instance.enemyBase.baseBuildings[k].battleStats.isResurrectionStarted = false;
				}
			}
			if (this.IsBluePrintBoostOn(BlueprintBonusType.LootBonus))
			{
				BlueprintBoost blueprintBoostData = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.LootBonus);
				if (blueprintBoostData != null)
				{
					// The loot bonus is bonusFactor percent of the total loot, overflow included.
					// For example, 2000 coins with a factor of 10 gives 200. The UI fields keep
					// the uncapped figure, while the amount actually given is capped by the
					// storage space left.
					int bonusCoins = (int)((float)this.coinsGivenToPlayerPlusOverflow * (blueprintBoostData.bonusFactor * 0.01f));
					int bonusSteel = (int)((float)this.suppliesGivenToPlayerPlusOverflow * (blueprintBoostData.bonusFactor * 0.01f));
					this.lootBonusCoinsForUI = bonusCoins;
					this.lootBonusSteelForUI = bonusSteel;
					if (bonusCoins > GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Coins))
					{
						bonusCoins = GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Coins);
					}
					if (bonusSteel > GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies))
					{
						bonusSteel = GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies);
					}
					GVar.Instance.user.GiveResource(new GameResource(bonusCoins, GameResource.ResourceType.Coins));
					GVar.Instance.user.GiveResource(new GameResource(bonusSteel, GameResource.ResourceType.Supplies));
				}
			}
			int rankChange = this.GetRankChangeForAttacker();
			// With no unit slot deployed, no card played and no request slot deployed, the rank
			// change is forced to 0. That also keeps the battle out of both players' logs further
			// down.
			if (deployedSlotCount <= 0 && (this.usedCards == null || this.usedCards.Count <= 0) && !GVar.Instance.playerBase.requestUnitSlot.isDeployed)
			{
				GVar.Instance.DebugText("No units or cards used, no rank change");
				rankChange = 0;
			}
			this.attackerRankChange = rankChange;
			if (!GVar.Instance.singlePlayerBattle)
			{
				if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
				{
					ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.EndReplay, default(ReplayObject.ReplayCommandParameters));
				}
				// int.MaxValue is treated as meaning no end frame. Such a replay is still saved,
				// but it is marked with a version string of non-valid.
				if (this.replayObject.FindReplayBattleEndFrame() == int.MaxValue)
				{
					GVar.Instance.DebugText("No end tag, non-valid replay!");
					this.replayObject.versionNumber = "non-valid";
				}
				GVar.Instance.enemyBase.SaveReplayObject(this.replayObject);
				// A rank change of zero or more counts as an attacker win for achievements; a
				// negative one counts as a defence win.
				if (rankChange > -1)
				{
					GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.Strategist);
				}
				else
				{
					GVar.Instance.achievementAgent.AddOneToEnemyDefenceWins();
				}
				GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.Veteran);
				if (this.wasWarBattle)
				{
					GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.TourOfDuty);
				}
				GVar.Instance.dailyMissionAgent.RemoveXCounterFromTask(DailyMissionType.GainBullets, this.GetBuildingsDestroyedAsBullets());
				BattleLogEntry battleLogEntry = new BattleLogEntry();
				battleLogEntry.replayId = GVar.Instance.enemyBase.replayId - 1;
				battleLogEntry.attackerName = GVar.Instance.user.name;
				battleLogEntry.attackerId = GVar.Instance.user.userID;
				battleLogEntry.attackerXpLevel = GVar.Instance.user.level;
				// An alliance id of 0 means the player has no alliance, so the alliance fields are
				// left empty or zero. The defender is handled the same way below.
				if (GVar.Instance.user.allianceId == 0L)
				{
					battleLogEntry.attackerAllianceName = string.Empty;
					battleLogEntry.attackerAllianceId = 0L;
					battleLogEntry.attackerAllianceBanner = 0;
					battleLogEntry.attackerAllianceFrame = 0;
				}
				else
				{
					battleLogEntry.attackerAllianceName = GVar.Instance.user.allianceName;
					battleLogEntry.attackerAllianceId = GVar.Instance.user.allianceId;
					battleLogEntry.attackerAllianceBanner = GVar.Instance.user.allianceBannerNumber;
					battleLogEntry.attackerAllianceFrame = GVar.Instance.user.allianceFrameNumber;
				}
				battleLogEntry.defenderName = GVar.Instance.enemyUser.name;
				battleLogEntry.defenderId = GVar.Instance.enemyUser.userID;
				battleLogEntry.defenderXpLevel = GVar.Instance.enemyUser.level;
				if (GVar.Instance.enemyUser.allianceId == 0L)
				{
					battleLogEntry.defenderAllianceName = string.Empty;
					battleLogEntry.defenderAllianceId = 0L;
					battleLogEntry.defenderAllianceBanner = 0;
					battleLogEntry.defenderAllianceFrame = 0;
				}
				else
				{
					battleLogEntry.defenderAllianceName = GVar.Instance.enemyUser.allianceName;
					battleLogEntry.defenderAllianceId = GVar.Instance.enemyUser.allianceId;
					battleLogEntry.defenderAllianceBanner = GVar.Instance.enemyUser.allianceBannerNumber;
					battleLogEntry.defenderAllianceFrame = GVar.Instance.enemyUser.allianceFrameNumber;
				}
				battleLogEntry.coinsStolen = this.coinsGivenToPlayerPlusOverflow;
				battleLogEntry.suppliesStolen = this.suppliesGivenToPlayerPlusOverflow;
				battleLogEntry.attackTime = GVar.Instance.timestamp;
				battleLogEntry.wasWarBattle = this.wasWarBattle;
				if (this.wasRevengeBattle)
				{
					battleLogEntry.hasBeenRevenged = true;
				}
				// The score is stored as a whole percent, truncated, so 0.756 becomes 75.
				battleLogEntry.victoryPercentage = (byte)(this.buildingsDestroyedPercentage * 100f);
				battleLogEntry.rankDelta = (short)rankChange;
				// Ranks after the attack are floored at 0. They use the undoubled rank change and
				// the players' current ranks.
				battleLogEntry.attackerRankAfterAttack = Math.Max(GVar.Instance.user.battleRank + rankChange, 0);
				battleLogEntry.defenderRankAfterAttack = Math.Max(GVar.Instance.enemyUser.battleRank - rankChange, 0);
				if (this.IsBluePrintBoostOn(BlueprintBonusType.AttackBoost))
				{
					battleLogEntry.attackBoostPercentage = (int)GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.AttackBoost).bonusFactor;
				}
				GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrent(AchievementType.BattleRank, battleLogEntry.attackerRankAfterAttack);
				GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrentForEnemy(AchievementType.BattleRank, battleLogEntry.defenderRankAfterAttack);
				List<UnitBase.UnitType> usedUnits = new List<UnitBase.UnitType>();
				List<byte> usedUnitAmounts = new List<byte>();
				// Unit types and amounts are looked up by 0-based slot index in the data captured
				// at battle start, so the log shows what went into battle and not what survived.
				for (int l = 0; l < GVar.Instance.playerBase.unitSlots.Count; l++)
				{
					if (GVar.Instance.playerBase.unitSlots[l].isDeployed)
					{
						usedUnits.Add(ControllerHelper.touchClicker.GetUnitTypeFromUnitTypesAtBattleStart(l));
						usedUnitAmounts.Add(ControllerHelper.battleSubMenu.GetUnitAmountsAtBattleStart(l));
					}
				}
				if (GVar.Instance.playerBase.requestUnitSlot.isDeployed)
				{
					// The request slot's entry sits at the request slot number minus 1, matching
					// the order StartBattlePlanning recorded.
					usedUnits.Add(ControllerHelper.touchClicker.GetUnitTypeFromUnitTypesAtBattleStart(GVar.Instance.playerBase.GetRequestSlotNumber() - 1));
					usedUnitAmounts.Add(ControllerHelper.battleSubMenu.GetUnitAmountsAtBattleStart(GVar.Instance.playerBase.GetRequestSlotNumber() - 1));
				}
				battleLogEntry.usedUnits = usedUnits.ToArray();
				battleLogEntry.usedUnitsAmounts = usedUnitAmounts.ToArray();
				battleLogEntry.usedCards = this.usedCards.ToArray();
				if (battleLogEntry.usedCards != null && battleLogEntry.usedCards.Length > 0)
				{
					GVar.Instance.playerBase.ForceCardSlotsReorder();
				}
				// A rank change of zero adds no log entry for either player.
				if (battleLogEntry.rankDelta == 0)
				{
					GVar.Instance.DebugText("Didn't really attack, don't add to logs");
				}
				else
				{
					GVar.Instance.enemyUser.AddBattleLogEntry(battleLogEntry);
					// The attacker's copy is marked as already seen. Because the copy is shallow,
					// its arrays are shared with the defender's entry.
					BattleLogEntry attackerLogEntry = battleLogEntry.ShallowCopy();
					attackerLogEntry.isCheckedInBattleLog = true;
					attackerLogEntry.isCheckedInMessageLog = true;
					GVar.Instance.user.AddBattleLogEntry(attackerLogEntry);
				}
				if (!GVar.Instance.warBattle)
				{
					// The defender loses only what was taken from vaults, depots and the HQ, even
					// when part of it did not fit into the attacker's storage.
					GVar.Instance.enemyUser.coins -= (int)this.coinsStolen;
					GVar.Instance.enemyUser.supplies -= (int)this.suppliesStolen;
					int rankMultiplier = 1;
					// The double-rank boost applies only to gains, and the defender loses the
					// undoubled amount.
					if (rankChange > 0 && this.IsBluePrintBoostOn(BlueprintBonusType.DoubleBattleRank))
					{
						GVar.Instance.DebugText("Double battle rank boost on");
						rankMultiplier = 2;
					}
					GVar.Instance.user.GiveBattleRank(rankChange * rankMultiplier);
					GVar.Instance.enemyUser.GiveBattleRank(-rankChange);
				}
				else
				{
					// Any bullets mean the war attack was won. Steel spent training the deployed
					// slots is partly returned. For example, 1200 steel spent at 25 percent
					// returns 300, capped by the storage space left.
					this.warBattleBullets = this.GetBuildingsDestroyedAsBullets();
					if (this.warBattleBullets > 0)
					{
						this.warAttackResult = WarAttackResult.Won;
					}
					else
					{
						this.warAttackResult = WarAttackResult.Lost;
					}
					this.warAttackEnemyAllianceId = GVar.Instance.enemyUser.allianceId;
					GVar.Instance.DebugText(string.Concat(new object[]
					{
						"Destroyed percentage: ",
						this.buildingsDestroyedPercentage,
						" WAR BATTLE BULLETS: ",
						this.warBattleBullets
					}));
					if (this.GetBuildingsDestroyedAsBullets() > 0)
					{
						GVar.Instance.user.AddAlreadyBeatenWarOpponent(GVar.Instance.enemyUser.userID);
					}
					int warSteelReturnPercent = GVar.Instance.GetWarSteelReturnPercent(this.warBattleBullets);
					if (warSteelReturnPercent > 0)
					{
						int steelSpent = 0;
						for (int m = 0; m < GVar.Instance.playerBase.unitSlots.Count; m++)
						{
							if (GVar.Instance.playerBase.unitSlots[m].isDeployed)
							{
								steelSpent += GVar.Instance.playerBase.unitSlots[m].trainPrice;
							}
						}
						GVar.Instance.DebugText("Steel spent to units: " + steelSpent + " return percentage: " + warSteelReturnPercent);
						this.warSteelLoot = steelSpent * warSteelReturnPercent / 100;
						this.warSteelLoot = Math.Min(this.warSteelLoot, GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies));
						GVar.Instance.user.GiveResource(new GameResource(this.warSteelLoot, GameResource.ResourceType.Supplies));
					}
				}
				// The analytics figures call GetRankChangeForAttacker again, so they ignore the
				// forced 0 above: a battle where nothing was deployed can still be reported as a
				// win when the formula gives zero or more.
				Dictionary<string, string> battleParameters = new Dictionary<string, string>();
				if (this.GetRankChangeForAttacker() >= 0)
				{
					battleParameters.Add("Won", "1");
				}
				else
				{
					battleParameters.Add("Won", "0");
				}
				battleParameters.Add("Percentage", FlurryAgent.GetScalePercentage(this.buildingsDestroyedPercentage));
				battleParameters.Add("RankChange", this.GetRankChangeForAttacker().ToString());
				battleParameters.Add("CoinsStolen", FlurryAgent.GetScaleThousands(this.coinsStolen));
				battleParameters.Add("SteelStolen", FlurryAgent.GetScaleThousands(this.suppliesStolen));
				battleParameters.Add("CoinsMax", FlurryAgent.GetScaleThousands(this.GetTotalPossibleCoinsAmount()));
				battleParameters.Add("SteelMax", FlurryAgent.GetScaleThousands(this.GetTotalPossibleSuppliesAmount()));
				// Amounts for deployed slots are added up under each unit type's name, so two
				// slots of the same type merge into one entry.
				Dictionary<string, int> unitCounts = new Dictionary<string, int>();
				for (int n = 0; n < GVar.Instance.playerBase.unitSlots.Count; n++)
				{
					if (GVar.Instance.playerBase.unitSlots[n].isDeployed)
					{
						if (!unitCounts.ContainsKey(ControllerHelper.touchClicker.GetUnitTypeFromUnitTypesAtBattleStart(n).ToString()))
						{
							unitCounts.Add(ControllerHelper.touchClicker.GetUnitTypeFromUnitTypesAtBattleStart(n).ToString(), (int)ControllerHelper.battleSubMenu.GetUnitAmountsAtBattleStart(n));
						}
						else
						{
							string unitKey = ControllerHelper.touchClicker.GetUnitTypeFromUnitTypesAtBattleStart(n).ToString();
							unitCounts[unitKey] = unitCounts[unitKey] + ControllerHelper.battleSubMenu.GetUnitAmountsAtBattleStart(n);
						}
					}
				}
				Dictionary<string, string> unitParameters = new Dictionary<string, string>();
				foreach (KeyValuePair<string, int> pair in unitCounts)
				{
					unitParameters.Add(pair.Key, pair.Value.ToString());
				}
				if (this.GetRankChangeForAttacker() >= 0)
				{
					FlurryAgent.LogEventWithParameters("BattleWon_UnitsUsed", unitParameters);
				}
				else
				{
					FlurryAgent.LogEventWithParameters("BattleLost_UnitsUsed", unitParameters);
				}
				if (GVar.Instance.warBattle)
				{
					FlurryAgent.EndTimedEventWithParameters("WarBattle", battleParameters);
				}
				else
				{
					FlurryAgent.EndTimedEventWithParameters("Battle", battleParameters);
					FlurryAgent.LogEventWithParameters("Battle_HQ" + GVar.Instance.playerBase.GetHQ().level, battleParameters);
				}
				if (BuildHelper.usingFuseBoxx)
				{
					Hashtable fuseParameters = new Hashtable();
					if (this.GetRankChangeForAttacker() >= 0)
					{
						fuseParameters.Add("Win/Lose", 1);
					}
					else
					{
						fuseParameters.Add("Win/Lose", 0);
					}
					fuseParameters.Add("% Completion", this.buildingsDestroyedPercentage * 100f);
					fuseParameters.Add("Rank Change", this.GetRankChangeForAttacker());
					fuseParameters.Add("Gold Acquired", this.coinsStolen);
					fuseParameters.Add("Steel Acquired", this.suppliesStolen);
					fuseParameters.Add("Battle Length (Seconds)", (GVar.Instance.timestamp - this.preBattleThinkingStartTime).TotalSeconds.ToString());
					if (GVar.Instance.warBattle)
					{
						FuseSDK.RegisterEvent("Alliance Battle Attack", "Player Level", GVar.Instance.user.level.ToString(), fuseParameters);
					}
					else
					{
						FuseSDK.RegisterEvent("PVP Battle Attack", "Player Level", GVar.Instance.user.level.ToString(), fuseParameters);
					}
				}
			}
			else
			{
				// Campaign result: tries goes up, and only a strictly positive rank change counts
				// as a win. A win unlocks the next mission, or the next campaign when no mission
				// is left. The stolen amounts, overflow included, grow with each attempt, which
				// shrinks the loot InitEnemySinglePlayerCampaign offers next time. Stars keep the
				// best bullet count, and the achievement receives only the improvement.
				SinglePlayerMission singlePlayerMission = GVar.Instance.user.singlePlayerCampaigns[GVar.Instance.currentSinglePlayerCampaign].missions[GVar.Instance.currentSinglePlayerLevel];
				bool isFirstCompletion = false;
				if (singlePlayerMission != null)
				{
					singlePlayerMission.tries++;
				}
				if (rankChange > 0)
				{
					if (singlePlayerMission != null && singlePlayerMission.stars == 0)
					{
						isFirstCompletion = true;
					}
					bool hasNextMission = GVar.Instance.user.singlePlayerCampaigns[GVar.Instance.currentSinglePlayerCampaign].UnlockNextMission(GVar.Instance.currentSinglePlayerLevel);
					if (!hasNextMission)
					{
						GVar.Instance.user.UnlockNextCampaign(GVar.Instance.currentSinglePlayerCampaign);
					}
				}
				singlePlayerMission.stolenCoins += this.coinsGivenToPlayerPlusOverflow;
				singlePlayerMission.stolenSupplies += this.suppliesGivenToPlayerPlusOverflow;
				int buildingsDestroyedAsBullets = this.GetBuildingsDestroyedAsBullets();
				if (buildingsDestroyedAsBullets > singlePlayerMission.stars)
				{
					GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.MyCampaign, buildingsDestroyedAsBullets - singlePlayerMission.stars);
					singlePlayerMission.stars = buildingsDestroyedAsBullets;
				}
				Dictionary<string, string> campaignParameters = new Dictionary<string, string>();
				if (this.GetRankChangeForAttacker() >= 0)
				{
					campaignParameters.Add("Won", "1");
					campaignParameters.Add("WinnerHQLevel", GVar.Instance.playerBase.GetHQ().level.ToString());
				}
				else
				{
					campaignParameters.Add("Won", "0");
					campaignParameters.Add("LoserHQLevel", GVar.Instance.playerBase.GetHQ().level.ToString());
				}
				campaignParameters.Add("Percentage", (this.buildingsDestroyedPercentage * 100f).ToString());
				campaignParameters.Add("CoinsStolen", this.coinsStolen.ToString());
				campaignParameters.Add("SteelStolen", this.suppliesStolen.ToString());
				campaignParameters.Add("CoinsMax", this.GetTotalPossibleCoinsAmount().ToString());
				campaignParameters.Add("SteelMax", this.GetTotalPossibleSuppliesAmount().ToString());
				// Campaign analytics count the units still held in each deployed slot rather than
				// the battle-start amounts, and report at most four unit types.
				Dictionary<string, int> campaignUnitCounts = new Dictionary<string, int>();
				for (int campaignSlot = 0; campaignSlot < GVar.Instance.playerBase.unitSlots.Count; campaignSlot++)
				{
					if (GVar.Instance.playerBase.unitSlots[campaignSlot].isDeployed)
					{
						if (!campaignUnitCounts.ContainsKey(GVar.Instance.playerBase.unitSlots[campaignSlot].unitType.ToString()))
						{
							campaignUnitCounts.Add(GVar.Instance.playerBase.unitSlots[campaignSlot].unitType.ToString(), GVar.Instance.playerBase.unitSlots[campaignSlot].ids.Count);
						}
						else
						{
							string unitKey = GVar.Instance.playerBase.unitSlots[campaignSlot].unitType.ToString();
							campaignUnitCounts[unitKey] = campaignUnitCounts[unitKey] + GVar.Instance.playerBase.unitSlots[campaignSlot].ids.Count;
						}
					}
				}
				int addedUnitTypes = 0;
				foreach (KeyValuePair<string, int> pair in campaignUnitCounts)
				{
					campaignParameters.Add(pair.Key + "_Used", pair.Value.ToString());
					addedUnitTypes++;
					if (addedUnitTypes >= 4)
					{
						break;
					}
				}
				FlurryAgent.EndTimedEventWithParameters(string.Concat(new object[]
				{
					"CampaignBattle_",
					GVar.Instance.currentSinglePlayerCampaign,
					"_",
					GVar.Instance.currentSinglePlayerLevel
				}), campaignParameters);
				if (BuildHelper.usingFuseBoxx)
				{
					Hashtable campaignFuseParameters = new Hashtable();
					if (this.GetRankChangeForAttacker() >= 0)
					{
						campaignFuseParameters.Add("Pass/Fail", 1);
					}
					else
					{
						campaignFuseParameters.Add("Pass/Fail", 0);
					}
					campaignFuseParameters.Add("Total Sessions Played", GVar.Instance.user.totalSessionsPlayed.ToString());
					campaignFuseParameters.Add("Total Time Spent In-game (hours)", GVar.Instance.user.totalTimeSpentIngame.TotalHours.ToString());
					campaignFuseParameters.Add("Days Since Install", (DateTime.UtcNow - GVar.Instance.user.gameStartedTime).TotalDays.ToString());
					FuseSDK.RegisterEvent("Campaign Mission End", "Mission Number", GVar.Instance.currentSinglePlayerCampaign + "_" + GVar.Instance.currentSinglePlayerLevel, campaignFuseParameters);
					if (isFirstCompletion)
					{
						campaignFuseParameters = new Hashtable();
						campaignFuseParameters.Add("Total Sessions Played", GVar.Instance.user.totalSessionsPlayed.ToString());
						campaignFuseParameters.Add("Total Time Spent In-game (hours)", GVar.Instance.user.totalTimeSpentIngame.TotalHours.ToString());
						campaignFuseParameters.Add("Days Since Install", (DateTime.UtcNow - GVar.Instance.user.gameStartedTime).TotalDays.ToString());
						if (singlePlayerMission != null)
						{
							campaignFuseParameters.Add("Attempts to Complete", singlePlayerMission.tries);
						}
						FuseSDK.RegisterEvent("First Time Mission Complete", "Mission Number", GVar.Instance.currentSinglePlayerCampaign + "_" + GVar.Instance.currentSinglePlayerLevel, campaignFuseParameters);
					}
				}
			}
			// Index 7 is set aside for the request slot. Every deployed slot has its units removed
			// and is emptied, whether or not the units survived.
			bool[] deployedSlots = new bool[8];
			int slotIndex = 0;
			bool anyUnitsRemoved = false;
			for (int slot = 0; slot < GVar.Instance.playerBase.unitSlots.Count; slot++)
			{
				if (GVar.Instance.playerBase.unitSlots[slot].isDeployed)
				{
					deployedSlots[slotIndex] = true;
					for (int unitIndex = 0; unitIndex < GVar.Instance.playerBase.unitSlots[slot].ids.Count; unitIndex++)
					{
						GVar.Instance.playerBase.RemoveUnit(GVar.Instance.playerBase.unitSlots[slot].ids[unitIndex]);
					}
					GVar.Instance.playerBase.unitSlots[slot].Empty();
					anyUnitsRemoved = true;
				}
				else
				{
					deployedSlots[slotIndex] = false;
				}
				slotIndex++;
			}
			// The request slot is consumed only when its units have been received and deployed. It
			// is then marked as used and emptied.
			if (GVar.Instance.playerBase.requestUnitSlot.isDeployed && GVar.Instance.playerBase.requestUnitSlot.currentState == Base.RequestUnitSlot.RequestState.RequestReceived)
			{
				for (int requestIndex = 0; requestIndex < GVar.Instance.playerBase.requestUnitSlot.ids.Count; requestIndex++)
				{
					GVar.Instance.playerBase.RemoveUnit(GVar.Instance.playerBase.requestUnitSlot.ids[requestIndex]);
				}
				GVar.Instance.playerBase.requestUnitSlot.SetRequestState(Base.RequestUnitSlot.RequestState.RequestReceivedAndUsed);
				GVar.Instance.playerBase.requestUnitSlot.unitType = UnitBase.UnitType.NONE;
				GVar.Instance.playerBase.requestUnitSlot.isDeployed = false;
				GVar.Instance.playerBase.requestUnitSlot.ids.Clear();
				deployedSlots[7] = true;
			}
			if (anyUnitsRemoved)
			{
				GVar.Instance.playerBase.ForceUnitSlotsReorder();
			}
			this.unitSlotsThatWereDeployedDuringBattle = deployedSlots;
			// Offline games save the battle end to save slot 2, then switch back to slot 1.
			if (!GVar.Instance.loadFromNet)
			{
				GVar.Instance.DebugText("For replay test: Save battle end");
				GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(2);
				GVar.Instance.saveSystem.Save(true);
				GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(1);
			}
			GVar.Instance.enemyLoadedFromServer = false;
			this.currentBattleState = BattleController.BattleState.Ended;
		}
		else
		{
			this.currentBattleState = BattleController.BattleState.EndedFromPlanning;
		}
		// Online, each Tesla's remaining charge is reported before the battle-end command, and a
		// war battle also asks the server for fresh war info. This step runs for battles that
		// ended from planning as well.
		if (GVar.Instance.loadFromNet)
		{
			for (int buildingIndex = 0; buildingIndex < GVar.Instance.enemyBase.baseBuildings.Count; buildingIndex++)
			{
				if (GVar.Instance.enemyBase.baseBuildings[buildingIndex].buildingType == Base.BuildingType.Tesla)
				{
					NetClient.SendTeslaChargeLeftMessage(GVar.Instance.enemyBase.baseBuildings[buildingIndex].id, ((Tesla)GVar.Instance.enemyBase.baseBuildings[buildingIndex]).loadedAmount);
				}
			}
			NetClient.SendBattleEndCommand();
			if (GVar.Instance.warBattle)
			{
				NetClient.SendGetWarInfoCommand(GVar.Instance.user.allianceWarId);
			}
		}
		// These global flags are cleared for the next load. That is why InitEnemyMultiplayer and
		// InitEnemySinglePlayerCampaign copied them into the was* fields.
		GVar.Instance.singlePlayerBattle = false;
		GVar.Instance.warBattle = false;
		GVar.Instance.revengeBattle = false;
	}

	/// <summary>
	/// Resets the planning-done flag so the next visit's Update cannot auto-start early, marks the
	/// battle finished, switches back to save slot 1, may show an after-battle ad, and loads the
	/// next scene.
	/// </summary>
	public void BackToHome()
	{
		this.ResetIsStartBattlePlanningDone();
		this.currentBattleState = BattleController.BattleState.BattleFinished;
		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(1);
		GVar.Instance.returningToOwnBase = true;
		GVar.Instance.wasJustInBattle = true;
		if (this.ShouldWePreloadOrShowAds())
		{
			FuseBindings.ShowForcedAdAfterBattleIfAvailable();
		}
		GVar.Instance.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}

	public void ResetIsStartBattlePlanningDone()
	{
		this.isStartBattlePlanningDone = false;
	}

	private DateTime battleCardWaitTime = DateTime.MinValue;

	/// <summary>
	/// Only NONE and Nuke cards delay the automatic end; such a card pushes it at least 4 seconds
	/// past the current timestamp.
	/// </summary>
	public void BattleCardUsed(BattleCardBase.CardType cardType)
	{
		if (cardType == BattleCardBase.CardType.NONE || cardType == BattleCardBase.CardType.Nuke)
		{
			this.battleCardWaitTime = GVar.Instance.timestamp + new TimeSpan(0, 0, 4);
		}
	}

	/// <summary>
	/// The blueprint roll happens only in live multiplayer battles. The return value is the loot
	/// the building type yields, or 0 for every other type. The HQ is handled by HQDestroyed
	/// instead.
	/// </summary>
	public float BuildingDestroyed(Base.BuildingType buildingType, int buildingId)
	{
		if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			this.CheckForBlueprint(buildingType, buildingId);
		}
		if (buildingType == Base.BuildingType.Vault)
		{
			return this.VaultDestroyed(buildingId);
		}
		if (buildingType == Base.BuildingType.SupplyDepot)
		{
			return this.SupplyDepotDestroyed(buildingId);
		}
		if (buildingType == Base.BuildingType.OilWell)
		{
			return this.OilWellDestroyed(buildingId);
		}
		if (buildingType == Base.BuildingType.SupplyFactory)
		{
			return this.SupplyFactoryDestroyed(buildingId);
		}
		return 0f;
	}

	/// <summary>
	/// Rolls 0 to 99 and drops a blueprint when the roll is at least 100 minus probability times
	/// factor. A probability of 5 with a factor of 1 needs 95 or more, a 5 in 100 chance; a boost
	/// factor of 2 lowers the threshold to 90. Each call uses up a random number, so the order in
	/// which buildings fall changes later results. Drops stop at the per-battle maximum.
	/// </summary>
	private void CheckForBlueprint(Base.BuildingType buildingType, int buildingId)
	{
		if (this.blueprintRandom != null && this.blueprintsGotFromThisBattle < GVar.Instance.maxBlueprintsInBattle)
		{
			float findFactor = 1f;
			if (this.IsBluePrintBoostOn(BlueprintBonusType.BlueprintFind))
			{
				BlueprintBoost blueprintBoostData = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.BlueprintFind);
				if (blueprintBoostData != null)
				{
					findFactor = blueprintBoostData.bonusFactor;
				}
			}
			int roll = this.blueprintRandom.Next(0, 100);
			if (buildingType != Base.BuildingType.HQ)
			{
				if (roll >= 100f - GVar.Instance.normalBuildingBlueprintProbability * findFactor)
				{
					BlueprintType randomBlueprintType = this.GetRandomBlueprintType(this.blueprintRandom);
					GVar.Instance.user.AddBlueprint(randomBlueprintType, 1, true);
					this.blueprintsGotFromThisBattle++;
					if (this.blueprintsGotFromThisBattleForUI.ContainsKey(randomBlueprintType))
					{
						this.blueprintsGotFromThisBattleForUI[randomBlueprintType]++;
					}
					else
					{
						this.blueprintsGotFromThisBattleForUI.Add(randomBlueprintType, 1);
					}
					ControllerHelper.buildingController.DoBlueprintParticle(buildingId, randomBlueprintType);
				}
			}
			else if (roll >= 100f - GVar.Instance.hqBlueprintProbability * findFactor)
			{
				BlueprintType hqBlueprintType = this.GetRandomBlueprintType(this.blueprintRandom);
				GVar.Instance.user.AddBlueprint(hqBlueprintType, 1, true);
				this.blueprintsGotFromThisBattle++;
				if (this.blueprintsGotFromThisBattleForUI.ContainsKey(hqBlueprintType))
				{
					this.blueprintsGotFromThisBattleForUI[hqBlueprintType]++;
				}
				else
				{
					this.blueprintsGotFromThisBattleForUI.Add(hqBlueprintType, 1);
				}
				ControllerHelper.buildingController.DoBlueprintParticle(buildingId, hqBlueprintType);
			}
		}
	}

	/// <summary>
	/// The chance that is not gold is split into three equal integer bands. With a gold probability
	/// of 10 the band is 30 wide: 0 to 29 is red, 30 to 59 green, 60 to 89 blue and 90 to 99 gold.
	/// When the split is uneven, the remainder goes to gold: with 5, the band is 31 and gold covers
	/// 93 to 99.
	/// </summary>
	public BlueprintType GetRandomBlueprintType(Random rand)
	{
		int roll = rand.Next(0, 100);
		int colorShare = (100 - GVar.Instance.goldBlueprintProbability) / 3;
		if (roll >= 0 && roll < colorShare)
		{
			return BlueprintType.Red;
		}
		if (roll >= colorShare && roll < colorShare * 2)
		{
			return BlueprintType.Green;
		}
		if (roll >= colorShare * 2 && roll < colorShare * 3)
		{
			return BlueprintType.Blue;
		}
		return BlueprintType.Gold;
	}

	/// <summary>
	/// Adds the vault's whole steal maximum and pays out at once. An id missing from the map yields
	/// 0. Depots, oil wells and factories below follow the same pattern with their own map and
	/// total.
	/// </summary>
	private float VaultDestroyed(int buildingId)
	{
		if (this.vaultStealMax.ContainsKey(buildingId))
		{
			float amount = (float)this.vaultStealMax[buildingId];
			this.coinsStolen += amount;
			this.GiveFullStolenResourcesToPlayer();
			return amount;
		}
		return 0f;
	}

	private float SupplyDepotDestroyed(int buildingId)
	{
		if (this.supplyDepotStealMax.ContainsKey(buildingId))
		{
			float amount = (float)this.supplyDepotStealMax[buildingId];
			this.suppliesStolen += amount;
			this.GiveFullStolenResourcesToPlayer();
			return amount;
		}
		return 0f;
	}

	private float OilWellDestroyed(int buildingId)
	{
		if (this.oilWellStealMax.ContainsKey(buildingId))
		{
			int amount = this.oilWellStealMax[buildingId];
			this.oilWellCoinsStolen += (float)amount;
			this.GiveFullStolenResourcesToPlayer();
			return (float)amount;
		}
		return 0f;
	}

	private float SupplyFactoryDestroyed(int buildingId)
	{
		if (this.supplyFactoryStealMax.ContainsKey(buildingId))
		{
			int amount = this.supplyFactoryStealMax[buildingId];
			this.supplyFactorySuppliesStolen += (float)amount;
			this.GiveFullStolenResourcesToPlayer();
			return (float)amount;
		}
		return 0f;
	}

	/// <summary>
	/// Rolls for a blueprint using the HQ rate, then adds the full HQ coins and supplies. The two
	/// amounts are returned through the out parameters, and their sum is the return value.
	/// </summary>
	public float HQDestroyed(out float coins, out float supplies)
	{
		if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			this.CheckForBlueprint(Base.BuildingType.HQ, GVar.Instance.enemyBase.GetHQ().id);
		}
		float hqCoins = (float)this.maxCoinsInHQ;
		float hqSupplies = (float)this.maxSuppliesInHQ;
		this.coinsStolen += hqCoins;
		this.suppliesStolen += hqSupplies;
		this.GiveFullStolenResourcesToPlayer();
		coins = hqCoins;
		supplies = hqSupplies;
		return hqCoins + hqSupplies;
	}

	/// <summary>
	/// Clamps the storage and HQ theft to the total possible, then pays out what is due: stolen
	/// plus producer loot, minus what was already given, capped by the storage space left. For
	/// example, 800 coins stolen plus 200 from oil wells, with 300 given and room for 500, pays
	/// 500. The given total is advanced even outside EnemyHq mode, where nothing is credited. The
	/// PlusOverflow totals always hold the full amount.
	/// </summary>
	private void GiveFullStolenResourcesToPlayer()
	{
		if (this.suppliesStolen > (float)this.GetTotalPossibleSuppliesAmount())
		{
			this.suppliesStolen = (float)this.GetTotalPossibleSuppliesAmount();
		}
		if (this.coinsStolen > (float)this.GetTotalPossibleCoinsAmount())
		{
			this.coinsStolen = (float)this.GetTotalPossibleCoinsAmount();
		}
		int suppliesDue = (int)(this.suppliesStolen + this.supplyFactorySuppliesStolen - (float)this.SuppliesGivenToPlayer);
		if (suppliesDue >= 1)
		{
			int suppliesToGive = suppliesDue;
			if (suppliesToGive > GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies))
			{
				suppliesToGive = GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies);
			}
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				GVar.Instance.user.GiveResource(new GameResource(suppliesToGive, GameResource.ResourceType.Supplies));
			}
			this.SuppliesGivenToPlayer += suppliesToGive;
		}
		this.suppliesGivenToPlayerPlusOverflow = (int)(this.suppliesStolen + this.supplyFactorySuppliesStolen);
		int coinsDue = (int)(this.coinsStolen + this.oilWellCoinsStolen - (float)this.coinsGivenToPlayer);
		if (coinsDue >= 1)
		{
			int coinsToGive = coinsDue;
			if (coinsToGive > GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Coins))
			{
				coinsToGive = GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Coins);
			}
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				GVar.Instance.user.GiveResource(new GameResource(coinsToGive, GameResource.ResourceType.Coins));
			}
			this.coinsGivenToPlayer += coinsToGive;
		}
		this.coinsGivenToPlayerPlusOverflow = (int)(this.coinsStolen + this.oilWellCoinsStolen);
	}

	/// <summary>
	/// Sum of all vault and oil well maxima plus the HQ coins. It drops to 0 in war battles, where
	/// the maps are emptied.
	/// </summary>
	public int GetTotalPossibleCoinsAmount()
	{
		int oilWellTotal = 0;
		foreach (KeyValuePair<int, int> pair in this.oilWellStealMax)
		{
			oilWellTotal += pair.Value;
		}
		int vaultTotal = 0;
		foreach (KeyValuePair<int, int> pair in this.vaultStealMax)
		{
			vaultTotal += pair.Value;
		}
		return vaultTotal + this.maxCoinsInHQ + oilWellTotal;
	}

	public int GetTotalPossibleSuppliesAmount()
	{
		int supplyFactoryTotal = 0;
		foreach (KeyValuePair<int, int> pair in this.supplyFactoryStealMax)
		{
			supplyFactoryTotal += pair.Value;
		}
		int supplyDepotTotal = 0;
		foreach (KeyValuePair<int, int> pair in this.supplyDepotStealMax)
		{
			supplyDepotTotal += pair.Value;
		}
		return supplyDepotTotal + this.maxSuppliesInHQ + supplyFactoryTotal;
	}

	/// <summary>
	/// Returns 0 for an unknown id, so callers can query any building. The three getters below work
	/// the same way.
	/// </summary>
	public int GetVaultStealMax(int id)
	{
		if (this.vaultStealMax != null && this.vaultStealMax.ContainsKey(id))
		{
			return this.vaultStealMax[id];
		}
		return 0;
	}

	public int GetSupplyDepotStealMax(int id)
	{
		if (this.supplyDepotStealMax != null && this.supplyDepotStealMax.ContainsKey(id))
		{
			return this.supplyDepotStealMax[id];
		}
		return 0;
	}

	public int GetOilWellStealMax(int id)
	{
		if (this.oilWellStealMax != null && this.oilWellStealMax.ContainsKey(id))
		{
			return this.oilWellStealMax[id];
		}
		return 0;
	}

	public int GetSupplyFactoryStealMax(int id)
	{
		if (this.supplyFactoryStealMax != null && this.supplyFactoryStealMax.ContainsKey(id))
		{
			return this.supplyFactoryStealMax[id];
		}
		return 0;
	}

	/// <summary>
	/// Recomputed on each call from the ranks captured at initialisation and the current
	/// destruction score, so its value follows the score as it changes.
	/// </summary>
	public int GetRankChangeForAttacker()
	{
		int attackerRankChange = EloRanking.GetAttackerRankChange(this.originalAttackerRank, this.originalDefenderRank, this.buildingsDestroyedPercentage);
		return attackerRankChange;
	}

	public int GetBuildingsDestroyedAsBullets()
	{
		return GVar.Instance.TurnDestroyPercentageToBullets(this.buildingsDestroyedPercentage);
	}

	public void MarkCardAsUsed(BattleCardBase.CardType ct)
	{
		this.usedCards.Add(ct);
	}

	/// <summary>
	/// Builds "id,value " entries for factories, then oil wells, then vaults, then depots, each in
	/// the order its dictionary enumerates. InitEnemy compares the result with the server string
	/// character for character, so the order and the trailing space both matter.
	/// </summary>
	public string GetBuildingResourceString()
	{
		string result = string.Empty;
		foreach (KeyValuePair<int, int> pair in this.supplyFactoryStealMax)
		{
			result = string.Concat(new object[]
			{
				result,
				pair.Key,
				",",
				pair.Value,
				" "
			});
		}
		foreach (KeyValuePair<int, int> pair in this.oilWellStealMax)
		{
			result = string.Concat(new object[]
			{
				result,
				pair.Key,
				",",
				pair.Value,
				" "
			});
		}
		foreach (KeyValuePair<int, int> pair in this.vaultStealMax)
		{
			result = string.Concat(new object[]
			{
				result,
				pair.Key,
				",",
				pair.Value,
				" "
			});
		}
		foreach (KeyValuePair<int, int> pair in this.supplyDepotStealMax)
		{
			result = string.Concat(new object[]
			{
				result,
				pair.Key,
				",",
				pair.Value,
				" "
			});
		}
		return result;
	}

	/// <summary>
	/// In a live battle, attack, time, blueprint-find, double-rank and loot boosts are read from
	/// the attacker, while defence and production boosts are read from the enemy at checkTime. In a
	/// replay, the list stored with the replay is returned as it is, or an empty list when there is
	/// none.
	/// </summary>
	public List<BlueprintBonusType> GetBlueprintBoostsActiveInThisBattle(DateTime checkTime)
	{
		if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			List<BlueprintBonusType> activeBoosts = new List<BlueprintBonusType>();
			if (GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.AttackBoost, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.AttackBoost);
			}
			if (GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.AttackTimeIncrease, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.AttackTimeIncrease);
			}
			if (GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.BlueprintFind, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.BlueprintFind);
			}
			if (GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.DoubleBattleRank, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.DoubleBattleRank);
			}
			if (GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.LootBonus, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.LootBonus);
			}
			if (GVar.Instance.enemyUser.IsBlueprintBoostActive(BlueprintBonusType.DefenceBoost, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.DefenceBoost);
			}
			if (GVar.Instance.enemyUser.IsBlueprintBoostActive(BlueprintBonusType.SteelMillBoost, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.SteelMillBoost);
			}
			if (GVar.Instance.enemyUser.IsBlueprintBoostActive(BlueprintBonusType.GoldMineBoost, checkTime))
			{
				activeBoosts.Add(BlueprintBonusType.GoldMineBoost);
			}
			return activeBoosts;
		}
		ReplayObject replayObject = GVar.Instance.playerBase.GetReplayObject(GVar.Instance.playerBase.playReplayId);
		if (replayObject != null)
		{
			if (replayObject.blueprintBonusTypes != null)
			{
				return replayObject.blueprintBonusTypes;
			}
			return new List<BlueprintBonusType>();
		}
		else
		{
			return new List<BlueprintBonusType>();
		}
	}

	public Dictionary<BlueprintType, int> GetBlueprintsGotFromThisBattle()
	{
		return this.blueprintsGotFromThisBattleForUI;
	}

	private bool ShouldWePreloadOrShowAds()
	{
		// Ads are preloaded or shown only above user level 3, and only while the player has no
		// after-battle ad skips left.
		return GVar.Instance.user.level > 3 && GVar.Instance.user.skipAfterBattleAds < 1;
	}

	/// <summary>
	/// NotStarted is the default until planning begins. EndedFromPlanning marks a battle that ended
	/// before it started, and BattleFinished is set on the way back home.
	/// </summary>
	public enum BattleState
	{
		NotStarted,
		Planning,
		Started,
		Ended,
		EndedFromPlanning,
		BattleFinished
	}
}
