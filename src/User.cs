/*
 * Holds one player's saved profile as public serializable fields and the methods that change it.
 * The profile covers alliance and war state, four resource balances, XP, battle log, campaigns,
 * achievements, shields, blueprints and daily missions. Balance changes go through UseResource and
 * GiveResource, which also keep lifetime earned and used totals for analytics, so medal purchases,
 * shields, war rewards and boost upgrades call those two instead of editing balances directly.
 * Many actions change local state first and then, only when GVar.Instance.loadFromNet is set, send
 * a matching command through NetClient. Global configuration, the current game timestamp and the
 * player base are read from GVar.Instance.
 */
using System;
using System.Collections; // hashtable
using System.Collections.Generic; // list
using static Base;

/// <summary>
/// Serializable so the whole profile, with its lists, sets and nested types, can be stored and
/// restored as one object; fields are public so other game code reads and writes them directly.
/// </summary>
[System.Serializable]
public class User
{
	// User ID IS only saved when starting from scratch
	public long userID;
	public string name;
	
	// Alliance related //
	public long allianceId;
	public int allianceMemberCount;
	public string allianceName;
	public byte allianceStatus;
	
	public short allianceBannerNumber;
	public short allianceFrameNumber;
	
	/// <summary>
	/// A value above 0 is what the in-game tip logic treats as taking part in a war.
	/// </summary>
	public int allianceWarId;
	public int previousAllianceWarId;
	public int currentWarLeague;
	/// <summary>
	/// Filled by AddAlreadyBeatenWarOpponent, which does not filter duplicates.
	/// </summary>
	public List<long> alreadyBeatenWarOpponents;
	
	public int currentScheduledWarId;
	public int previousScheduledWarId;
	
	/// <summary>
	/// DateTime.MinValue means no known war end; GetCurrentWarEndTime passes that value through
	/// unchanged.
	/// </summary>
	public DateTime currentWarEndTime;
	public DateTime nextWarStartTime;

	// Resources //
	public int coins;
	/// <summary>
	/// GiveResource and UseResource tally supplies into the steel totals and coins into the gold
	/// totals.
	/// </summary>
	public int supplies;
	public int medals;
	public int allianceMoney;
	
	// Battle Rank //
	public int battleRank;
	
	// Experience //
	public int xp;
	public int level;
	public bool levelJustChanged;
	
	// Battle Log //
	public List<BattleLogEntry> battleLog;
	
	// Campaigns //
	public List<SinglePlayerCampaign> singlePlayerCampaigns;
	
	// Tutorial //
	public Tutorial tutorial;
	
	// Shield //
	public bool shieldActivatedInLastBattle;
	/// <summary>
	/// BuyShield extends this from whichever is later, the action time or the current end; the
	/// attack-player tip treats a value earlier than the game timestamp as having no shield.
	/// </summary>
	public DateTime shieldEndTime;
	
	// Achievements // 
	public int[] achievementCounter;
	public byte[] achievementLevel; // This is the level the player has reached in the achievement (starts at 1 for all achievements)
	public byte[] achievementLevelClaimed; // This is the latest level the player claimed 
	public bool[] achievementSubmittedToGameCenterOrSimilar; // boolean containing achievements sent to GameCenter/similar

	// Layout
	public string currentLayout;
	public byte [] firstGiftBag;
	public byte [] secondGiftBag;
	
	// New war variables:
	public int lastWarAllianceTokens;
	/// <summary>
	/// Set by CalculateMyWarRewards and paid out and zeroed by ClaimWarRewards; zero means nothing
	/// is pending.
	/// </summary>
	public int lastWarMedals;
	public int lastWarScore;
	
	//Alliance Manager
	public DateTime lastTreeGenerationTime;
	public int currentGeneratedTreeId; // Tree id indicates which tree to be used
	
	public bool hasActiveAllianceJoinRequest = false;
	public long allianceJoinRequestAlliance; // id of alliance where the player has requested to join
	public DateTime allianceJoinRequestTime; // time when the alliance join request has exprired
	
	// Random Seeds for 
	public List<int> baseLayoutRandomSeeds;
	
	public string countryCode;
	
	public bool waitingForWarClaim; // should we receive batwar results while loggin in
	public bool waitingForWarMasterClaim; // Was this player the war master and therefore baseradomizer that needs to wait for the refresh
	
	public int receivedAllianceMessages;
	
	// Coming Soon Popup Variables
	public DateTime [] buyableShieldCooldowns; // When each shield can be bought again

	public int newEditorLayoutsCount;	// How many banked layouts were sent through the last notification
	
	// weapon factory
	public List<NewBuildingsAvailableEntry> newBuildingsAvailable;
	
	// Alliance notifications: 
	public bool getAllianceJoinBonus = false; // If we should pay bonus, true when sent from server, set false immediately after we get action from server
	public bool allianceJoinBonusGot = false; // If we've already got join bonus, makes sure we only get it once

	/// <summary>
	/// AddIdForOneTimeBubbleList keeps this list free of duplicates.
	/// </summary>
	public List<int> oneTimeBubbleIds;
	// Tips
	public List<AdditionalInGameTip> alreadyShownInGameTips;
	/// <summary>
	/// Starts at MinValue, so the one-day gate in CheckAdditionalIngameTipsAndShowIfNeeded passes
	/// on the first check.
	/// </summary>
	public DateTime lastIngameTipShowTime;
	
	public int lastSeenBattleRankViewRank;

	/// <summary>
	/// CountEditorBadgeNumber compares the viewed set against the size of the TerrainType enum to
	/// build the unseen-terrain badge.
	/// </summary>
	public HashSet<TerrainType> unlockedTerrains;
	public HashSet<TerrainType> viewedTerrains;
	/// <summary>
	/// Its count is subtracted from newEditorLayoutsCount to give the layout badge.
	/// </summary>
	public HashSet<int> viewedLayouts;

	public int lastHqLevelUpLevel;
	public int lastLevelUpLevel;

	public List<long> mutedPlayers;
	
	public bool pushNotificationIDSent;
	
	/// <summary>
	/// RemoveOldBoardReadTimeStamps prunes this down to ticks that are still present on the board.
	/// </summary>
	public List<long> readBoardMessageTicks;

	public bool alreadyUsedSpecialOffer;
	/// <summary>
	/// An offer counts as on only while this id is above 0, so the constructor's -1 means there is
	/// no offer.
	/// </summary>
	public int currentSpecialOfferId;
	public int currentSpecialOfferLengthHours;
	public DateTime currentSpecialOfferStartTime;

	public bool debugMedalBonusGiven;
	
	// Localization
	public int localizationLanguage;
	
	public DateTime lastDayVideoWatched;
	public byte videosWatchedToday;
	public bool facebookLikeBonusClaimed;
	/// <summary>
	/// The like popup is requested only while this is below 3. This class never increments it.
	/// </summary>
	public byte howManyTimesFacebookLikeHasBeenShown;
	
	public int lastSeenAnnouncementID;
	
	public List<DailyMissionTask> currentDailyMissionTasks;
	public DateTime dailyMissionsCurrentStateEndTime;
	/// <summary>
	/// Moves from MissionsStarted to either MissionsTimeEndedButClaimable or CooldownOn.
	/// dailyMissionsCurrentStateEndTime holds the end of the current phase.
	/// </summary>
	public DailyMissionsState currentDailyMissionState;
	/// <summary>
	/// One blueprint of this type is granted by TryToClaimAllDailyMissionsReward.
	/// </summary>
	public BlueprintType allDailyMissionsCompletedBlueprintReward;
	
	// Device details
	public DeviceOS deviceOs;
	
	public List<BlueprintItem> blueprints;
	public List<BlueprintBoost> blueprintBoosts;
	/// <summary>
	/// Cooldown gate that applies only to the double battle rank boost; it is set when that boost
	/// is activated.
	/// </summary>
	public DateTime nextPossibleBRBoostTime;
	
	public byte skipAfterBattleAds;
	
	/// <summary>
	/// Lifetime totals kept by GiveResource and UseResource and reported with level-up analytics;
	/// alliance money has no totals.
	/// </summary>
	public int totalSteelEarned;
	public int totalSteelUsed;
	public int totalGoldEarned;
	public int totalGoldUsed;
	public int totalMedalsEarned;
	public int totalMedalsUsed;
	
	public DateTime gameStartedTime;
	public TimeSpan totalTimeSpentIngame;
	public int totalSessionsPlayed;
	
	/// <summary>
	/// Reported to analytics as "1" or "0".
	/// </summary>
	public bool spender;

	/// <summary>
	/// Builds a fresh profile: most lists and sets are created empty, level is 1, Sand terrain and
	/// layout 1 are pre-unlocked, and time fields sit at DateTime.MinValue, meaning never.
	/// </summary>
	public User()
	{
		name = string.Empty;
		allianceName = string.Empty;
		alreadyBeatenWarOpponents = new List<long>();
		currentScheduledWarId = -1; // scheduled war disabled atm
		previousScheduledWarId = -1;
		
		currentWarEndTime = System.DateTime.MinValue; // not necessary but start with a clean state
		nextWarStartTime = System.DateTime.MinValue;

		level = 1;	// Start at level 1
		
		battleLog = new List<BattleLogEntry>();
		singlePlayerCampaigns = new List<SinglePlayerCampaign>();
		
		tutorial = new Tutorial();
		
		// The four achievement arrays are read with the same index; GiveXp passes slot 14 of both
		// the counter and the level array.
		achievementCounter = new int[50];	// Starting off as 0
		// Every slot starts at 1, while achievementLevelClaimed starts at 0.
		achievementLevel = new byte[]{1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1}; // Starting off as level 1
		achievementLevelClaimed = new byte[50]; // Starting off as 0, so no achievements have been claimed...!
		achievementSubmittedToGameCenterOrSimilar = new bool[50]; // bool array, starting off as false for all

		currentLayout = "default_level";
		
		lastTreeGenerationTime = DateTime.MinValue;
		currentGeneratedTreeId = 1000;
		
		allianceJoinRequestTime = System.DateTime.MinValue;
		
		baseLayoutRandomSeeds = new List<int>();
		countryCode = string.Empty;
		
		// Three slots, so BuyShield and GetBuyableShieldCooldownEndTime accept indexes 0 to 2;
		// MinValue makes each shield buyable right away.
		buyableShieldCooldowns = new DateTime[]{DateTime.MinValue,DateTime.MinValue, DateTime.MinValue};
		newBuildingsAvailable = new List<NewBuildingsAvailableEntry>();
		oneTimeBubbleIds = new List<int>();
		alreadyShownInGameTips = new List<AdditionalInGameTip>();
		lastIngameTipShowTime = DateTime.MinValue;
		
		lastSeenBattleRankViewRank = 100;
		
		mutedPlayers = new List<long>();

		// Sand is both unlocked and viewed from the start, so it never adds to the terrain badge.
		unlockedTerrains = new HashSet<TerrainType>(){TerrainType.Sand};
		viewedTerrains = new HashSet<TerrainType>(){TerrainType.Sand};
		// Layout 1 counts as already viewed, which lowers the layout badge by one.
		viewedLayouts = new HashSet<int>(){1};

		readBoardMessageTicks = new List<long>();
		
		currentSpecialOfferId = -1;
		currentSpecialOfferStartTime = System.DateTime.MinValue;
		
		localizationLanguage = 1;
		
		lastDayVideoWatched = System.DateTime.MinValue;
		
		lastSeenAnnouncementID = -1;
		
		currentDailyMissionTasks = new List<DailyMissionTask>();
		dailyMissionsCurrentStateEndTime = System.DateTime.MinValue;
		blueprints = new List<BlueprintItem>();
		blueprintBoosts = new List<BlueprintBoost>();
		nextPossibleBRBoostTime = System.DateTime.MinValue;
		
		// The earned totals start from fixed non-zero amounts, while the used totals start at 0.
		totalSteelEarned = 750 + 0; // start resources + refining silo resource amount
		totalGoldEarned = 750;
		totalMedalsEarned = 500;
		
		gameStartedTime = System.DateTime.MinValue;
		totalTimeSpentIngame = new TimeSpan(0);
	}
	
	// ***********************************
	// * -- Resource Helper Functions -- *
	// ***********************************
	
	public int GetResourceAmount(GameResource.ResourceType resourceType)
	{
		// Any type outside the four handled ones falls through to 0 instead of throwing.
		switch(resourceType)
		{
			case GameResource.ResourceType.Coins:
				return this.coins;
			case GameResource.ResourceType.Supplies:
				return this.supplies;
			case GameResource.ResourceType.AllianceMoney:
				return this.allianceMoney;		
			case GameResource.ResourceType.Medals:
				return this.medals;	
		}
		
		return 0;
	}
	
	/// <summary>
	/// The result keeps the target's type and its amount is the target minus the current balance,
	/// with no clamp. With 800 coins, a 500-coin target gives -300, meaning a surplus. Types
	/// outside the four handled ones leave the amount at 0.
	/// </summary>
	public GameResource HowMuchMoreIsNeededFor(GameResource target)
	{
		GameResource moreResourceNeeded = new GameResource(0, target.type);
		
		switch(target.type)
		{
			case GameResource.ResourceType.Coins:
				moreResourceNeeded.amount = target.amount - this.coins;
				break;
			case GameResource.ResourceType.Supplies:
				moreResourceNeeded.amount = target.amount - this.supplies;
				break;
			case GameResource.ResourceType.AllianceMoney:
				moreResourceNeeded.amount = target.amount - this.allianceMoney;
				break;			
			case GameResource.ResourceType.Medals:
				moreResourceNeeded.amount = target.amount - this.medals;
				break;		
		}
		
		return moreResourceNeeded;
	}

	/// <summary>
	/// A package equal to the balance is affordable; any type that is not handled returns false.
	/// </summary>
	public bool CanAfford(GameResource package)
	{
		if(package.type == GameResource.ResourceType.Coins)
			return (this.coins >= package.amount);
		if(package.type == GameResource.ResourceType.Supplies)
			return (this.supplies >= package.amount);
		if(package.type == GameResource.ResourceType.Medals)
			return (this.medals >= package.amount);
		if(package.type == GameResource.ResourceType.AllianceMoney)
			return (this.allianceMoney >= package.amount);
		
		return false;
	}

	/// <summary>
	/// Subtracts without checking the balance. In this class, BuyShield, UpgradeBlueprintBoost and
	/// BuyWithMedals check affordability before calling it. Coins, supplies and medals also add to
	/// their lifetime used totals; alliance money changes only the balance, and other types do
	/// nothing.
	/// </summary>
	public void UseResource(GameResource usePackage)
	{
		if(usePackage.type == GameResource.ResourceType.Coins)
		{
			this.coins -= usePackage.amount;
			
			totalGoldUsed += usePackage.amount;
		}
		else if(usePackage.type == GameResource.ResourceType.Supplies)
		{
			this.supplies -= usePackage.amount;
			
			totalSteelUsed += usePackage.amount;
		}
		else if(usePackage.type == GameResource.ResourceType.Medals)
		{
			this.medals -= usePackage.amount;
			
			totalMedalsUsed += usePackage.amount;
		}
		else if(usePackage.type == GameResource.ResourceType.AllianceMoney)
		{
			this.allianceMoney -= usePackage.amount;
		}
	}
	
	/// <summary>
	/// Adds with no storage cap. ClaimWarRewards and ReceiveAllianceJoinBonus clamp the amount with
	/// HowMuchCanStillCollect before calling it. Coins, supplies and medals also update their
	/// earned totals.
	/// </summary>
	public void GiveResource(GameResource givePackage)
	{
		if(givePackage.type == GameResource.ResourceType.Coins)
		{
			this.coins += givePackage.amount;
			totalGoldEarned += givePackage.amount;
		}
		else if(givePackage.type == GameResource.ResourceType.Supplies)
		{
			this.supplies += givePackage.amount;
			
			totalSteelEarned += givePackage.amount;
		}
		else if(givePackage.type == GameResource.ResourceType.Medals)
		{
			this.medals += givePackage.amount;			
			totalMedalsEarned += givePackage.amount;
		}
		else if(givePackage.type == GameResource.ResourceType.AllianceMoney)
		{
			this.allianceMoney += givePackage.amount;
		}		
	}
	
	// *************************
	// * -- XP Help Methods -- *
	// *************************
    
	public void GiveXp(int amount)
	{
		// While the tutorial is in progress, XP is halved and truncated, so 25 becomes 12.
		if (tutorial.tutorialStatus == TutorialStatus.Started)
			amount = (int) (amount * 0.5f);

		this.xp += amount;
		
		// Level is recomputed from total XP on each call, so one large gain can jump several
		// levels; the achievement update and analytics still run only once per call.
		int oldLevel = level;
		level = GVar.Instance.GetExperienceLevel(xp);
		if(level > oldLevel)
		{
			// Passed by reference so the achievement agent updates this profile's counter and
			// level for slot 14 in place.
			int levelAchievementIndex = 14;
			GVar.Instance.achievementAgent.SetXpLevelAchievement(ref achievementCounter[levelAchievementIndex],ref achievementLevel[levelAchievementIndex], level);
		
			// Analytics snapshot of the lifetime economy totals, sent only in builds where this
			// flag is set.
			if (BuildHelper.usingFuseBoxx) {
				Hashtable parametersHashtable = new Hashtable();
				parametersHashtable.Add("Total Sessions Played", totalSessionsPlayed.ToString());
				parametersHashtable.Add("Total Time Spent In-game (hours)", totalTimeSpentIngame.TotalHours.ToString());
				parametersHashtable.Add("Days Since Install", (System.DateTime.UtcNow - gameStartedTime).TotalDays.ToString());
				parametersHashtable.Add("Total Premium Currency Earned", totalMedalsEarned.ToString());
				parametersHashtable.Add("Total Premium Currency Spent", totalMedalsUsed.ToString());
				parametersHashtable.Add("Current Premium Balance", medals.ToString());
				parametersHashtable.Add("Total Gold Earned", totalGoldEarned.ToString());
				parametersHashtable.Add("Total Gold Spent", totalGoldUsed.ToString());
				parametersHashtable.Add("Current Gold Balance", coins.ToString());
				parametersHashtable.Add("Total Steel Earned", totalSteelEarned.ToString());
				parametersHashtable.Add("Total Steel Spent", totalSteelUsed.ToString());
				parametersHashtable.Add("Current Steel Balance", supplies.ToString());
				parametersHashtable.Add("Spender/non-spender", spender ? "1" : "0");
				FuseSDK.RegisterEvent("Player Level-Up", "Player level", level.ToString(), parametersHashtable);
			}
		}
	}
	
	// **********************
	// * -- Medal Methods -- *
	// **********************
	public int CalculateNeededMedalsForResourceBuy(GameResource buyPackage)
	{
		// Alliance money uses its own conversion; every other type uses the general resource
		// conversion.
		int neededMedals = 0;
		
		if(buyPackage.type == GameResource.ResourceType.AllianceMoney)
		{
			neededMedals = Functions.CalculateAllianceMoneyToMedals(buyPackage.amount); // function returns integer, will round floating visual value to nearest
		}
		else
		{
			neededMedals = Functions.CalculateResourcesToMedals(buyPackage.amount); // function returns integer, will round floating visual value to nearest
		}
		
		return neededMedals;
	}
	
	public bool CanBuyWithMedals(GameResource buyPackage)
	{
		// Medals cannot be bought with medals.
		if(buyPackage.type == GameResource.ResourceType.Medals)
			return false;
		
		int neededMedals = CalculateNeededMedalsForResourceBuy(buyPackage);
		
		// An equal amount passes, so the whole medal balance may be spent.
		if(neededMedals > medals)
			return false;
		
		return true;
	}
	
	public bool BuyWithMedals(GameResource buyPackage)
	{
		if(!CanBuyWithMedals(buyPackage))
			return false;
		
		// Recomputed instead of being returned by CanBuyWithMedals; the input is the same, so the
		// cost matches the check.
		int neededMedals = CalculateNeededMedalsForResourceBuy(buyPackage);
		
		// Paying through UseResource counts the medals in totalMedalsUsed. GiveResource then adds
		// the bought amount in full, with no storage clamp, and counts it as earned.
		UseResource(new GameResource(neededMedals, GameResource.ResourceType.Medals));
		
		GiveResource(buyPackage);
		
		// Local balances are already changed at this point, so offline the purchase still applies
		// and only the server command and analytics are skipped. The server receives the bought
		// amount, not the medal cost.
		if(GVar.Instance.loadFromNet)
		{
			if(buyPackage.type == GameResource.ResourceType.Coins)
			{
				NetClient.SendCommand("BuyCoinsWithMedals", buyPackage.amount);
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Medals_amount", FlurryAgent.GetScaleMedals(neededMedals));
				parameters.Add("Coins_amount", FlurryAgent.GetScaleThousands(buyPackage.amount));
				FlurryAgent.LogEventWithParameters("BuyCoinsWithMedals", parameters);
				
				if (BuildHelper.usingFuseBoxx) {
					Hashtable parametersHashtable = new Hashtable();
					parametersHashtable.Add("Medal amount", neededMedals.ToString());
					parametersHashtable.Add("Gold amount", buyPackage.amount.ToString());
					FuseSDK.RegisterEvent("Exchange Medals for Gold", "Player level", level.ToString(), parametersHashtable);
				}
			}
			else if(buyPackage.type == GameResource.ResourceType.Supplies)
			{
				NetClient.SendCommand("BuySteelWithMedals", buyPackage.amount);
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Medals_amount", FlurryAgent.GetScaleMedals(neededMedals));
				parameters.Add("Steel_amount", FlurryAgent.GetScaleThousands(buyPackage.amount));
				FlurryAgent.LogEventWithParameters("BuySteelWithMedals", parameters);
				
				if (BuildHelper.usingFuseBoxx) {
					Hashtable parametersHashtable = new Hashtable();
					parametersHashtable.Add("Medal amount", neededMedals.ToString());
					parametersHashtable.Add("Steek amount", buyPackage.amount.ToString());
					FuseSDK.RegisterEvent("Exchange Medals for Steel", "Player level", level.ToString(), parametersHashtable);
				}
			}
			else if(buyPackage.type == GameResource.ResourceType.AllianceMoney)
			{
				NetClient.SendCommand("BuyAllianceMoneyWithMedals", buyPackage.amount);
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Medals_amount", FlurryAgent.GetScaleMedals(neededMedals));
				parameters.Add("Tokens_amount", FlurryAgent.GetScaleThousands(buyPackage.amount));
				FlurryAgent.LogEventWithParameters("BuyAllianceTokensWithMedals", parameters);
				
				if (BuildHelper.usingFuseBoxx) {
					Hashtable parametersHashtable = new Hashtable();
					parametersHashtable.Add("MedalsUsed", FlurryAgent.GetScaleMedals(neededMedals));
					parametersHashtable.Add("ResourceAmount", FlurryAgent.GetScaleThousands(buyPackage.amount));
				}
			}
		}
		
		return true;
	}
	
	public int HowMuchCanStillCollect(GameResource.ResourceType resource)
	{
		int howMuch = 0;
		
		// Medals and any other type are not handled here and stay at 0.
		if(resource == GameResource.ResourceType.Coins)
			howMuch = GVar.Instance.playerBase.maxCoinsStorage - this.coins;
		else if(resource == GameResource.ResourceType.Supplies)
			howMuch = GVar.Instance.playerBase.maxSupplyStorage - this.supplies;
		else if(resource == GameResource.ResourceType.AllianceMoney)
			howMuch = GVar.Instance.playerBase.maxAllianceMoneyStorage - this.allianceMoney;
		
		// A balance already over capacity gives 0; for example 1200 coins in 1000 storage gives 0
		// rather than -200.
		howMuch = System.Math.Max(0, howMuch);
		return howMuch;
	}
	
	// ****************************
	// * -- Component Handling -- *
	// ****************************
	
	public void AddBattleLogEntry(BattleLogEntry entry)
	{
		// Entries are appended at the end, so the oldest entries sit at the front, where the
		// trimming helpers remove from.
		this.battleLog.Add(entry);
	}
	
	
	public BattleLogEntry FindBattleLogEntryWithReplayId(int seekReplayId)
	{
		BattleLogEntry entry = null;
		
		if(this.battleLog != null && this.battleLog.Count > 0)
		{
			for(int i = 0; i < this.battleLog.Count; i++)
			{
				// Skips entries where the user held in GVar.Instance.user, not necessarily this
				// object, is the attacker, so only battles made against that player match. Returns
				// the first match, or null.
				if(this.battleLog[i].attackerId != GVar.Instance.user.userID && this.battleLog[i].replayId == seekReplayId)
				{
					entry = this.battleLog[i];
					break;
				}
			}
		}
		
		return entry;
	}
	
	public BattleLogEntry FindNonWarBattleLogEntryWithUserId(long userId, long ticks)
	{
		BattleLogEntry entry = null;
		
		if(this.battleLog != null && this.battleLog.Count > 0)
		{
			for(int i = 0; i < this.battleLog.Count; i++)
			{
				// Attacker, non-war status and the exact tick count must all match, so an attack
				// time that differs by one tick finds nothing.
				if(this.battleLog[i].attackerId == userId && !this.battleLog[i].wasWarBattle && this.battleLog[i].attackTime.Ticks == ticks)
				{
					entry = this.battleLog[i];
					break;
				}
			}
		}
		
		return entry;
	}
	
	public void GiveBattleRank(int amount)
	{
		battleRank += amount;
		// Negative amounts are allowed, but the result floors at 0; for example 5 plus -12 gives
		// 0.
		if(battleRank < 0)
			battleRank = 0;
	}
	
	public void GenerateCampaigns()
	{
		// Each block appends only while the list is shorter than its position. A saved profile
		// with 3 campaigns keeps them and gains campaigns four to six; a new profile gets all six.
		if(singlePlayerCampaigns.Count < 1)
		{
			SinglePlayerCampaign campaign0 = new SinglePlayerCampaign("tutorialCampaign");
			campaign0.AddMission("level1", 1000, 1000);
			campaign0.AddMission("level2", 2000, 2000);
			campaign0.AddMission("level3", 3000, 3000);
			campaign0.AddMission("level4", 4000, 4000);
			campaign0.AddMission("level5", 5000, 5000);
			
			campaign0.AddMission("level5", 6000, 6000);
			campaign0.AddMission("level5", 7000, 7000);
			campaign0.AddMission("level5", 8000, 8000);
			campaign0.AddMission("level5", 8000, 9000);
			campaign0.AddMission("level5", 9000, 9000);
			
			// Only the first mission of the first campaign starts unlocked; later campaigns open
			// through UnlockNextCampaign.
			campaign0.GetMission(0).unlocked = true;
			singlePlayerCampaigns.Add(campaign0);	
		}
		
		if(singlePlayerCampaigns.Count < 2)
		{
			SinglePlayerCampaign campaign1 = new SinglePlayerCampaign("ttaCampaign2");
			campaign1.AddMission("level1", 1000, 1000);
			campaign1.AddMission("level2", 2000, 2000);
			campaign1.AddMission("level3", 3000, 3000);
			campaign1.AddMission("level4", 4000, 4000);
			campaign1.AddMission("level5", 5000, 5000);
			campaign1.AddMission("level6", 6000, 6000);
			campaign1.AddMission("level7", 7000, 7000);
			campaign1.AddMission("level8", 8000, 8000);
			campaign1.AddMission("level9", 8000, 9000);
			campaign1.AddMission("level10", 9000, 9000);
			singlePlayerCampaigns.Add(campaign1);
		}
		
		if(singlePlayerCampaigns.Count < 3)
		{			
			SinglePlayerCampaign campaign2 = new SinglePlayerCampaign("ttaCampaign3");
			campaign2.AddMission("level1", 1000, 1000);
			campaign2.AddMission("level2", 2000, 2000);
			campaign2.AddMission("level3", 3000, 3000);
			campaign2.AddMission("level4", 4000, 4000);
			campaign2.AddMission("level5", 5000, 5000);
			campaign2.AddMission("level6", 6000, 6000);
			campaign2.AddMission("level7", 7000, 7000);
			campaign2.AddMission("level8", 8000, 8000);
			campaign2.AddMission("level9", 8000, 9000);
			campaign2.AddMission("level10", 9000, 9000);
			singlePlayerCampaigns.Add(campaign2);
		}
		
		if(singlePlayerCampaigns.Count < 4)
		{
			SinglePlayerCampaign campaign3 = new SinglePlayerCampaign("ttaCampaign4");
			campaign3.AddMission("level1", 1000, 1000);
			campaign3.AddMission("level2", 2000, 2000);
			campaign3.AddMission("level3", 3000, 3000);
			campaign3.AddMission("level4", 4000, 4000);
			campaign3.AddMission("level5", 5000, 5000);
			campaign3.AddMission("level6", 6000, 6000);
			campaign3.AddMission("level7", 7000, 7000);
			campaign3.AddMission("level8", 8000, 8000);
			campaign3.AddMission("level9", 8000, 9000);
			campaign3.AddMission("level10", 9000, 9000);
			singlePlayerCampaigns.Add(campaign3);
		}
		
		if(singlePlayerCampaigns.Count < 5)
		{
			SinglePlayerCampaign campaign4 = new SinglePlayerCampaign("ttacampaign5");
			campaign4.AddMission("level1", 1000, 1000);
			campaign4.AddMission("level2", 2000, 2000);
			campaign4.AddMission("level3", 3000, 3000);
			campaign4.AddMission("level4", 4000, 4000);
			campaign4.AddMission("level5", 5000, 5000);
			campaign4.AddMission("level6", 6000, 6000);
			campaign4.AddMission("level7", 7000, 7000);
			campaign4.AddMission("level8", 8000, 8000);
			campaign4.AddMission("level9", 8000, 9000);
			campaign4.AddMission("level10", 9000, 9000);
			singlePlayerCampaigns.Add(campaign4);
		}
		
        if (singlePlayerCampaigns.Count < 6)
        {
            SinglePlayerCampaign campaign5 = new SinglePlayerCampaign("ttaCampaign6");
            campaign5.AddMission("level1", 1000, 1000);
            campaign5.AddMission("level2", 2000, 2000);
            campaign5.AddMission("level3", 3000, 3000);
            campaign5.AddMission("level4", 4000, 4000);
            campaign5.AddMission("level5", 5000, 5000);
            campaign5.AddMission("level6", 6000, 6000);
            campaign5.AddMission("level7", 7000, 7000);
            campaign5.AddMission("level8", 8000, 8000);
            campaign5.AddMission("level9", 8000, 9000);
            campaign5.AddMission("level10", 9000, 9000);
            singlePlayerCampaigns.Add(campaign5);
        }
		
		// A first campaign saved with five missions is brought up to ten, using the same five
		// extra missions a new profile gets.
		if(singlePlayerCampaigns[0].missions.Count == 5)
		{		
			singlePlayerCampaigns[0].AddMission("level5", 6000, 6000);
			singlePlayerCampaigns[0].AddMission("level5", 7000, 7000);
			singlePlayerCampaigns[0].AddMission("level5", 8000, 8000);
			singlePlayerCampaigns[0].AddMission("level5", 8000, 9000);
			singlePlayerCampaigns[0].AddMission("level5", 9000, 9000);
		}
		
		// The second campaign's bucket name is reassigned on every call, overriding the saved
		// value.
		if(singlePlayerCampaigns.Count>1)
			singlePlayerCampaigns[1].bucketName = "ttaCampaign2";
		
		
		// Bucket stuff:
		int campaignIndex = 0;
		// Walks campaigns until GetCampaignProperties returns null or the profile runs out of
		// campaigns. For each mission, by position, it copies the level name and the coin and
		// supply caps; missions beyond the configured list keep their saved values. int.Parse
		// throws if a configured cap is not a number.
		GVar.CampaignProperties campaignProp = GVar.Instance.GetCampaignProperties(campaignIndex);
		while(campaignProp != null && campaignIndex < singlePlayerCampaigns.Count)
		{
			int missionIndex = 0;
			
			foreach(SinglePlayerMission mission in singlePlayerCampaigns[campaignIndex].missions)
			{
				if(campaignProp.missions.Length > missionIndex)
				{
					mission.levelName = campaignProp.missions[missionIndex].GetWithId("Level name");
					mission.maxCoins = int.Parse(campaignProp.missions[missionIndex].GetWithId("Max coins"));
					mission.maxSupplies = int.Parse(campaignProp.missions[missionIndex].GetWithId("Max supplies"));
				}
				
				missionIndex++;
			}
			
			campaignIndex++;
			campaignProp = GVar.Instance.GetCampaignProperties(campaignIndex);
		}

	}
	
	public int GetLevelIndex(int campaignIndex, string levelName)
	{
		// An out-of-range campaign and an unknown level name both return 0, which looks the same
		// as a match on the first mission.
		if(campaignIndex < singlePlayerCampaigns.Count)
		{
			for(int i = 0; i < singlePlayerCampaigns[campaignIndex].missions.Count; i++)
			{
				if(singlePlayerCampaigns[campaignIndex].missions[i].levelName == levelName)
				{
					return i;
				}
			}
		}
		
		// Something went wrong:
		return 0;
	}
	
	public void UnlockNextCampaign(int previousCampaign)
	{
		// Does nothing when there is no following campaign; for example, previousCampaign 5 with
		// six campaigns.
		if(singlePlayerCampaigns.Count > previousCampaign + 1)
		{
			singlePlayerCampaigns[previousCampaign + 1].missions[0].unlocked = true;
		}
	}
	
	public int GetTotalBullets()
	{
		int totalBullets = 0;
		
		for(int i = 0; i < this.singlePlayerCampaigns.Count; i++)
		{
			SinglePlayerCampaign campaign = this.singlePlayerCampaigns[i];
			for(int j = 0; j < campaign.missions.Count; j++)
			{
				// Bullets are mission stars summed across all campaigns; GetMaxBullets gives the
				// ceiling to compare against.
				totalBullets += campaign.missions[j].stars;
			}
		}
		
		return totalBullets;
	}
	
	public int GetMaxBullets()
	{
		int maxBullets = 0;
		
		for(int i = 0; i < this.singlePlayerCampaigns.Count; i++)
		{
			SinglePlayerCampaign campaign = this.singlePlayerCampaigns[i];
			// Counts three per mission, so six campaigns of ten missions give 180.
			maxBullets += campaign.missions.Count * 3;
		}
		
		return maxBullets;
	}
	
	public bool DoesBattleLogContainUnreadMessageLogMessages()
	{
		// Each entry has two separate read flags, one for the message log and one for the battle
		// log; each check returns true at the first unread entry it meets.
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(!this.battleLog[i].isCheckedInMessageLog) // unseen one found!
			{
				return true;
			}
		}
		
		// Seen all
		return false;
	}
	
	public bool DoesBattleLogContainUnreadBattleLogMessages()
	{		
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(!this.battleLog[i].isCheckedInBattleLog) // unseen one found!
			{
				return true;
			}
		}
		
		// Seen all
		return false;
	}
	
	public int CountUnreadBattleLogMessages()
	{		
		int amount = 0;
		
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(!this.battleLog[i].isCheckedInBattleLog) // unseen one found!
			{
				++amount;
			}
		}
		
		return amount;
	}
	
	public void ForceCleanBattleLogAttackMessagesIfNeeded()
	{
		// Keeps at most 10 attacks made by this player. With 13 present, the loop calls the
		// removal 3 times, and each call drops the earliest attack entry while leaving defences
		// untouched.
		int maxMessages = 10;
		int amountNow = CountBattleLogAttackMessages();
		
		if(amountNow > maxMessages)
		{
			for(int i = (amountNow-maxMessages); i > 0; --i)
			{
				RemoveFirstAttackMessageIfPossible();
			}
		}
	}
	
	/// <summary>
	/// Same trimming as for attacks, capped at 10, but applied to entries where this player was the
	/// defender.
	/// </summary>
	public void ForceCleanBattleLogDefenceMessagesIfNeeded()
	{
		int maxMessages = 10;
		int amountNow = CountBattleLogDefenceMessages();
		
		if(amountNow > maxMessages)
		{
			for(int i = (amountNow-maxMessages); i > 0; --i)
			{
				RemoveFirstDefenceMessageIfPossible();
			}
		}
	}
	
	/// <summary>
	/// Counts by this.userID, whereas FindBattleLogEntryWithReplayId reads the id from
	/// GVar.Instance.user.
	/// </summary>
	private int CountBattleLogAttackMessages()
	{		
		int attacks = 0;
		
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(battleLog[i].attackerId == userID)
			{
				++attacks;
			}
		}
		
		return attacks;
	}
	
	private int CountBattleLogDefenceMessages()
	{		
		int defences = 0;
		
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(battleLog[i].defenderId == userID)
			{
				++defences;
			}
		}
		
		return defences;
	}
	
	/// <summary>
	/// Scans for the first, and so oldest, matching entry and does nothing if none is found.
	/// </summary>
	private void RemoveFirstAttackMessageIfPossible()
	{
		int indexToRemove = -1;
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(battleLog[i].attackerId == userID)
			{
				indexToRemove = i;
				break;
			}
		}
		
		if(indexToRemove > -1)
		{
			battleLog.RemoveAt(indexToRemove);
		}
	}
	
	private void RemoveFirstDefenceMessageIfPossible()
	{
		int indexToRemove = -1;
		for(int i = 0; i < this.battleLog.Count; i++)
		{
			if(battleLog[i].defenderId == userID)
			{
				indexToRemove = i;
				break;
			}
		}
		
		if(indexToRemove > -1)
		{
			battleLog.RemoveAt(indexToRemove);
		}
	}
	
	// ** New war methods:
	public void AddAlreadyBeatenWarOpponent(long userID)
	{
		this.alreadyBeatenWarOpponents.Add(userID);
	}
	
	public void CalculateMyWarRewards(GetWarInfo warEndedInfo)
	{
		// Missing alliance ids or scores stop the method before any reward field changes, so
		// earlier pending rewards stay.
		if(warEndedInfo.allianceIds == null || warEndedInfo.allianceScores == null)
		{	
			GVar.Instance.DebugText("No alliance id's or scores!");
			return;
		}
		
		WarAllianceWithScoreAndLastAttackTime [] warAlliances = GVar.Instance.GenerateWarAllianceWithScoreAndLastAttackTimeFromWarInfo(warEndedInfo);
		
		// After sorting, array position decides placement, with index 0 as first place.
		GVar.Instance.SortWarAllianceWithScoreAndLastAttackTime(ref warAlliances);
		
		// 5 stands for not found; only places 1 to 3 pay, so an alliance absent from the list gets
		// nothing.
		int myPlace = 5;
		int myAllianceScore = 0;
		
		// First find the placement of the alliance
		for(int i = 0; i < warAlliances.Length; i++)
		{
			if(warAlliances[i].id == this.allianceId)
			{
				myPlace = i+1;
				myAllianceScore = warAlliances[i].score;
			}
		}
			
		GVar.Instance.DebugText("my alliance rank: " + myPlace + " score: " + myAllianceScore);
		
		// Only the top three places pay; place 2, for instance, reads slot 1 of the league reward
		// arrays.
		if(myPlace < 4)
		{	
			// We are in a winning alliance! Now check if we are receiving rewards:
			if(warEndedInfo.playerScores != null)
			{
				for(int i = 0; i < warEndedInfo.playerScores.Length; i++)
				{
					// Each entry is comma separated as player id, alliance id, time stamp and
					// total score, followed by the remaining text. A line with fewer than four
					// commas makes IndexOf return -1 and Substring throw.
					string playerScore = warEndedInfo.playerScores[i];					
					
					int commaIndex = playerScore.IndexOf(',');
					long playerId = long.Parse(playerScore.Substring(0,commaIndex));
					playerScore = playerScore.Substring(commaIndex+1);
					
					commaIndex = playerScore.IndexOf(',');
					int playerAllianceId = int.Parse(playerScore.Substring(0,commaIndex));
					playerScore = playerScore.Substring(commaIndex+1);
					
					commaIndex = playerScore.IndexOf(',');
					long timeStamp = long.Parse(playerScore.Substring(0,commaIndex));
					playerScore = playerScore.Substring(commaIndex+1);
					
					commaIndex = playerScore.IndexOf(',');
					int totalPlayerScore = int.Parse(playerScore.Substring(0,commaIndex));
					playerScore = playerScore.Substring(commaIndex+1);
					
					string earlierScores = playerScore;
					
					if(playerId == this.userID)
					{
						GVar.Instance.DebugText("Found my score: " + totalPlayerScore);
						
						// A score of zero earns no share and leaves the last-war fields as they
						// were.
						if(totalPlayerScore > 0)
						{
							// The percentage is only logged; the real shares come from
							// CalculatePlayerShareFromAllianceReward.
							float myPercentage = (float) totalPlayerScore / (float) myAllianceScore;
												
							WarLeagueRewards rewards = GVar.Instance.GetWarLeagueRewards(warEndedInfo.league);
							
							int allianceMedalsReward = rewards.allianceMedals[myPlace-1];
							int allianceTokensReward = rewards.allianceTokens[myPlace-1];
							
							// And calc player rewards:
							int myMedals = GVar.Instance.CalculatePlayerShareFromAllianceReward(totalPlayerScore, myAllianceScore, allianceMedalsReward);
							int myTokens = GVar.Instance.CalculatePlayerShareFromAllianceReward(totalPlayerScore, myAllianceScore, allianceTokensReward);
							
							GVar.Instance.DebugText("My percentage: " + myPercentage + "medals: " + myMedals + "/" + allianceMedalsReward + ". Tokens: " + myTokens + "/" + allianceTokensReward);
							
							// Stored for later payout by ClaimWarRewards rather than granted now.
							this.lastWarMedals = myMedals;
							this.lastWarAllianceTokens = myTokens;
							this.lastWarScore = totalPlayerScore;
						}
					}
				}
			}
			else
			{
				GVar.Instance.DebugText("No user scores found!");
			}
		}
	}
	
	public void ClaimWarRewards()
	{
		if(this.lastWarMedals > 0)
		{
			// Medals are paid in full.
			this.GiveResource(new GameResource(lastWarMedals, GameResource.ResourceType.Medals));
			this.lastWarMedals = 0;
		}
		
		if(this.lastWarAllianceTokens > 0)
		{
			// Tokens are capped by free storage and the rest is lost when the field is zeroed; 300
			// pending tokens with 120 space give 120 and drop 180.
			int spaceInAllianceTank = HowMuchCanStillCollect(GameResource.ResourceType.AllianceMoney);
			int tokensToClaim = System.Math.Min(this.lastWarAllianceTokens, spaceInAllianceTank);
			GiveResource(new GameResource(tokensToClaim, GameResource.ResourceType.AllianceMoney));
			
			this.lastWarAllianceTokens = 0;
		}
		
		// Reset last war score
		lastWarScore = 0;
		waitingForWarClaim = false;
	}
	
	// Buyable Shield methods
	public DateTime GetBuyableShieldCooldownEndTime(int index)
	{
		// An index past the array reads as MinValue, meaning no cooldown.
		if(index < buyableShieldCooldowns.Length)
		{
			return buyableShieldCooldowns[index];
		}
		else
		{
			return DateTime.MinValue;
		}
	}
	
	public bool BuyShield(int index, DateTime actionTime)
	{
		if(index < buyableShieldCooldowns.Length)
		{
			// Still on cooldown while the stored time is later than actionTime; equal times allow
			// the purchase.
			if(buyableShieldCooldowns[index] > actionTime)
			{
				return false;
			}
			else
			{
				// Price, duration and cooldown come from global configuration per index; duration
				// and cooldown are in days.
				int price = GVar.Instance.GetBuyableShieldPrice(index);
				int duration = GVar.Instance.GetBuyableShieldDuration(index);
				int cooldown = GVar.Instance.GetBuyableShieldCoolDown(index);
				
				GameResource priceRes = new GameResource(price, GameResource.ResourceType.Medals);
				if(!CanAfford(priceRes))
				{
					return false;
				}
				else
				{
					// Stacks on a running shield but restarts from actionTime once the shield has
					// lapsed. With 2 days left, a 7-day shield ends 9 days from now; with none
					// left, it ends 7 days from now.
					if(this.shieldEndTime < actionTime)
					{
						this.shieldEndTime = actionTime;
					}
					
					this.shieldEndTime = this.shieldEndTime.Add(new System.TimeSpan(duration*24,0,0)); // add duration days to shield
					this.UseResource(priceRes);
					// The cooldown counts from actionTime, not from the shield end.
					this.buyableShieldCooldowns[index] = actionTime.Add(new System.TimeSpan(cooldown*24,0,0));
					
					if(GVar.Instance.loadFromNet)
					{
						NetClient.SendCommand("BuyShield", index);
					}
					
					// The GUI refresh runs even when offline.
					ControllerHelper.inGameGUIController.ShieldTimeUpdated();
					
					if (BuildHelper.usingFuseBoxx) {
						Hashtable parametersHashtable = new Hashtable();
						parametersHashtable.Add("Total Sessions Played", totalSessionsPlayed.ToString());
						parametersHashtable.Add("Days Since Install", (System.DateTime.UtcNow - gameStartedTime).TotalDays.ToString());
						parametersHashtable.Add("Player level", level.ToString());
						// The analytics event value is the shield duration, not its index.
						FuseSDK.RegisterEvent("Buy Shield", "Shield ID", duration.ToString(), parametersHashtable);
					}
					
					return true;
				}
			}
		}
		else
		{
			return false;
		}
	}
	
	// Weapon factory
	public void AddNewBuildingsAvailable(Dictionary<BuildingType, byte> newBuildings)
	{
		foreach(KeyValuePair<BuildingType, byte> newBuilding in newBuildings)
		{
			bool updatedItem = false;
			
			// Adds the value to every entry of the same type without stopping at the first; a type
			// with no entry gets a new one.
			for(int i = 0; i < newBuildingsAvailable.Count; i++)
			{
				if(newBuildingsAvailable[i].buildingType == newBuilding.Key)
				{
					newBuildingsAvailable[i].amountAvailable += newBuilding.Value;
					updatedItem = true;
				}
			}
			
			if(!updatedItem)
			{
				newBuildingsAvailable.Add(new NewBuildingsAvailableEntry(newBuilding.Key, newBuilding.Value));
			}
		}
	}
	
	public int GetTotalNewBuildingsAvailable()
	{
		int amount = 0;
		
		for(int i = 0; i < newBuildingsAvailable.Count; i++)
		{
			amount += newBuildingsAvailable[i].amountAvailable;
		}
						
		return amount;
	}
	
	public int GetTotalNewBuildingsAvailable(BuildingType [] filterList)
	{
		int amount = 0;
		
		// An entry is counted once per matching filter element, so a type listed twice in the
		// filter doubles its amount.
		for(int i = 0; i < newBuildingsAvailable.Count; i++)
		{
			for(int j = 0; j < filterList.Length; j++)
			{
				if(newBuildingsAvailable[i].buildingType == filterList[j])
				{
					amount += newBuildingsAvailable[i].amountAvailable;
				}
			}
		}
						
		return amount;
	}
	
	/// <summary>
	/// The first entry of the type decides; absent types give 0.
	/// </summary>
	public int GetNewBuildingsAvailableOfType(BuildingType buildingType)
	{
		int amount = 0;
		
		for(int i = 0; i < newBuildingsAvailable.Count; i++)
		{
			if(newBuildingsAvailable[i].buildingType == buildingType)
			{
				return newBuildingsAvailable[i].amountAvailable;
			}
		}
		
		return amount;
	}
	
	public void RemoveNewBuildingAmount(BuildingType buildingType)
	{
		for(int i = 0; i < this.newBuildingsAvailable.Count; i++)
		{
			if(newBuildingsAvailable[i].buildingType == buildingType)
			{
				// The count is zeroed instead of removing the entry, so later additions for the
				// type reuse it.
				newBuildingsAvailable[i].amountAvailable = 0; // Reset amount if we've seen it!
			}
		}
	}
	
	public void ReceiveAllianceJoinBonus()
	{
		// The allianceJoinBonusGot flag makes this a one-time grant. The money is clamped to free
		// storage, any excess is lost, and the bonus still counts as received.
		if(!this.allianceJoinBonusGot)
		{
			int spaceInAllianceTank = HowMuchCanStillCollect(GameResource.ResourceType.AllianceMoney);
			int moneyToClaim = System.Math.Min(GVar.Instance.joinAllianceRewardAllianceMoney, spaceInAllianceTank);
			GiveResource(new GameResource(moneyToClaim, GameResource.ResourceType.AllianceMoney));
			
			this.allianceJoinBonusGot = true;
			
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("ClaimAllianceJoinBonus", 0);
			}
			
			// The notification is shown even when offline.
			ControllerHelper.inGameGUIController.ShowAllianceJoinBonusNotification();
		}
	}
	
	public void AddIdForOneTimeBubbleList(int buildingId)
	{
		if(!oneTimeBubbleIds.Contains(buildingId))
		{
			oneTimeBubbleIds.Add(buildingId);
		}
	}
	
	public bool DoesOneTimeBubbleListContain(int buildingId)
	{
		return oneTimeBubbleIds.Contains(buildingId);
	}
	
	/// <summary>
	/// Removes only the first occurrence, and the server command is sent whether or not the id was
	/// present.
	/// </summary>
	public void RemoveIdFromOneTimeBubbleList(int buildingId)
	{
		oneTimeBubbleIds.Remove(buildingId);
		if(GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("RemoveIdFromOneTimeBubble", buildingId);
		}
	}
	
	// Returns current war end time 5 minutes earlier, because that's the leaderboard update starting time
	public DateTime GetCurrentWarEndTime()
	{
		// MinValue is returned as it is because subtracting five minutes from DateTime.MinValue
		// would throw ArgumentOutOfRangeException.
		if(this.currentWarEndTime == DateTime.MinValue)
			return DateTime.MinValue;
		
		return this.currentWarEndTime - new TimeSpan(0,5,0);
	}
	
	public void RemoveOldBoardReadTimeStamps(List<long> boardMessageTimeStamps)
	{		  
		// Keeps only read ticks still present in the given board list, so marks for removed
		// messages are dropped; an empty list clears all of them.
		readBoardMessageTicks.RemoveAll(item => boardMessageTimeStamps.Contains(item) == false);
	}
	
	public bool IsOneTimeOfferOn(DateTime currentTime)
	{
		// Needs an offer id above 0, currentTime strictly before start plus length, and an unused
		// offer. For example, a start at 10:00 with 24 hours stays on until just before 10:00 the
		// next day.
		return (currentSpecialOfferId > 0) && (currentTime < currentSpecialOfferStartTime.AddHours(currentSpecialOfferLengthHours)) && !this.alreadyUsedSpecialOffer;
	} 
	
	public DateTime GetOneTimeOfferEndTime()
	{
		// Computed even when no offer is running.
		return this.currentSpecialOfferStartTime.AddHours(this.currentSpecialOfferLengthHours);
	}
	
	public void CheckAdditionalIngameTipsAndShowIfNeeded()
	{
		// No tips while the HQ is below level 3; a base without an HQ skips this gate.
		if(GVar.Instance.playerBase.GetHQ() != null && GVar.Instance.playerBase.GetHQ().level < 3)
		{
			return;
		}
		
		// Only show tips once per day
		if(GVar.Instance.timestamp < lastIngameTipShowTime.AddDays(1))
		{
			return;
		}
		
		// Checks run in priority order and at most one tip is shown per call. If UpgradeTroops is
		// unseen but the barracks are missing or at level 1, nothing is shown and the lower tips
		// wait for another day.
		if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.NotInAlliance) && GVar.Instance.user.allianceId <= 0)
			{
				ShowTip(AdditionalInGameTip.NotInAlliance);
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.UpgradeTroops))
			{
				if(GVar.Instance.playerBase.GetBarracks() != null && GVar.Instance.playerBase.GetBarracks().level > 1)
				{
					ShowTip(AdditionalInGameTip.UpgradeTroops);
				}
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.AttackEnemy) && !GVar.Instance.user.singlePlayerCampaigns[0].missions[4].unlocked)
			{
				// Offered only while the fifth mission of the first campaign is still locked.
				ShowTip(AdditionalInGameTip.AttackEnemy);
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.DevelopCards) && GVar.Instance.playerBase.GetTechnologyCenter() != null)
			{
				ShowTip(AdditionalInGameTip.DevelopCards);
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.RearmMines) && GVar.Instance.playerBase.GetAllMinesRearmingPrice().amount > 0)
			{
				ShowTip(AdditionalInGameTip.RearmMines);
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.AttackPlayer) && GVar.Instance.user.shieldEndTime < GVar.Instance.timestamp)
			{
				ShowTip(AdditionalInGameTip.AttackPlayer);
			}
			else if(!alreadyShownInGameTips.Contains(AdditionalInGameTip.WarAttack) && GVar.Instance.user.allianceWarId > 0)
			{
				ShowTip(AdditionalInGameTip.WarAttack);
			}
			else if(!facebookLikeBonusClaimed && howManyTimesFacebookLikeHasBeenShown < 3)
			{
				// The like popup is requested through a static flag rather than shown here.
				ServerGUIBridge.showFacebookLikePopup = true;
			}
		}
		
		// Sets last ingame tip showing time
		lastIngameTipShowTime = GVar.Instance.timestamp;
	}
	
	public void ShowTip(AdditionalInGameTip tip)
	{
		// The tip is recorded as shown locally before the server is told, so it does not repeat
		// even offline.
		ControllerHelper.inGameGUIController.tutorialSubMenu.ShowAdditionalIngameTip(tip, false, 1.5f);
		
		alreadyShownInGameTips.Add(tip);
		
		if(GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("InGameTipShowed", (int) tip);
		}
	}
	
	public int CountLayoutBadgeNumber()
	{
		// New layouts minus viewed layouts, floored at 0; with 5 new and three viewed, layout 1
		// included, the badge is 2.
		var hqEditorBadgeNumber = System.Math.Max (0, this.newEditorLayoutsCount - this.viewedLayouts.Count);
		
		return hqEditorBadgeNumber;
	}
	
	public int CountEditorBadgeNumber()
	{
		var hqEditorBadgeNumber = System.Math.Max (0, this.newEditorLayoutsCount - this.viewedLayouts.Count);
		// Enum size minus viewed terrains; with five terrain names and only Sand viewed, that is
		// 4.
		var terrainBadgeNumber = System.Math.Max (0, System.Enum.GetNames (typeof(TerrainType)).Length - this.viewedTerrains.Count);
		
		// Release builds also subtract the terrains hidden from release, so with five names, two
		// hidden and one viewed, the badge is 2.
		if(BuildHelper.isReleaseMode && BuildHelper.doNotShowTheseTerrainWithRelease.Length > 0)
		{
			var doNotShowTheseTerrainWithRelease = BuildHelper.doNotShowTheseTerrainWithRelease.Length + viewedTerrains.Count;
			terrainBadgeNumber = System.Math.Max(0, System.Enum.GetNames (typeof(TerrainType)).Length - doNotShowTheseTerrainWithRelease);
		}
		
		return hqEditorBadgeNumber + terrainBadgeNumber;
	}

	// returns true if claimed, false if the claim failed because user has already claimed
	public bool TryToClaimFacebookLikeBonus()
	{
		// One-time grant: the medals go through GiveResource so they count as earned, and the flag
		// stops repeats.
		if(!facebookLikeBonusClaimed)
		{
			this.GiveResource(new GameResource(GVar.Instance.likeUsInFacebookRewardMedals, GameResource.ResourceType.Medals));
			facebookLikeBonusClaimed = true;
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("ClaimFacebookLikeBonus", 0);
			}
			
			return true;
		}
		
		return false;
	}
	
    /// <summary>
    /// This will add the Blueprint of the given type and amount. Also it will either update the existing
    /// Blueprint entry or add a new entry in the Blueprints list. This should be used whenever giving blueprints.
    /// </summary>
    /// <param name="type">Blueprint type. </param>
    /// <param name="amount"> This is the amount of Blueprints added. </param>
    public void AddBlueprint(BlueprintType type, int amount, bool addToAchievement)
    {
    	// The achievement goes up by one per call, whatever the amount.
    	if(addToAchievement)
    	{
        	GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.BlueprintHoarder);
    	}
    	
        // Merges into the first matching non-null entry, skipping null slots; a new entry is
        // appended only when no match exists.
        for (int i = 0; i < this.blueprints.Count; i++)
        {
            if (this.blueprints[i] != null)
            {
                if (this.blueprints[i].blueprintType == type)
                {
                    GVar.Instance.DebugText("Add to existing blueprints");

                    this.blueprints[i].amount += amount;
                    return;
                }
            }
        }

        this.blueprints.Add(new BlueprintItem(type, amount));
    }

    /// <summary>
    /// Use the specific amount of blueprint, also remove the required amount from the list.
    /// </summary>
    /// <param name="type">Blueprint type.</param>
    /// <param name="amount">Amount used.</param>
    /// <returns>Removal Succesful or Insufficient Blueprints.</returns>
    public bool UseBlueprint(BlueprintType type, int amount)
    {
        for (int i = 0; i < this.blueprints.Count; i++)
        {
            if (this.blueprints[i] != null)
            {
                if (this.blueprints[i].blueprintType == type)
                {
					// Only the first entry of the type is consulted; too few blueprints leaves the
					// entry unchanged and returns false.
					if (this.blueprints[i].amount >= amount)
					{
						this.blueprints[i].amount -= amount;
						return true;
					}
					else
					{
						GVar.Instance.DebugText("Cannot afford!!");
                   		return false;
					}
                }
			}
        }

        GVar.Instance.DebugText("Couldn't find blueprint of type " + type);
        return false;
    }

    /// <summary>
    /// Returns true of false if the specified Blueprint amount is found and is of adequate quantity or not.
    /// </summary>
    /// <param name="type">Blueprint type.</param>
    /// <param name="amount">Blueprint amount.</param>
    /// <returns>Affordable or Insufficient Blueprints.</returns>
    public bool CanAffordBlueprint(BlueprintType type, int amount)
    {
        for (int i = 0; i < this.blueprints.Count; i++)
        {
            if (this.blueprints[i] != null)
            {
                if (this.blueprints[i].blueprintType == type)
                {
                    // Uses the same first-match rule as UseBlueprint, so true here means
                    // UseBlueprint with the same arguments succeeds.
                    if (this.blueprints[i].amount >= amount)
                    {
                        return true;
                    }
					else
					{
                    	return false;
					}
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the amount of blueprints that the player has.
    /// </summary>
    /// <param name="type">Blueprint type.</param>
    /// <returns>Blueprint amount.</returns>
    public int GetAmountOfBlueprints(BlueprintType type)
    {
        for (int i = 0; i < this.blueprints.Count; i++)
        {
            if (this.blueprints[i] != null)
            {
                if (this.blueprints[i].blueprintType == type)
                {
                    return this.blueprints[i].amount;
                }
            }
        }

        return 0;
    }

	/// <summary>
	/// This will check if the player has the required number of the given blueprint type and if so,
	/// those blueprints will be deducted and 1 blueprint of gold type will be added.
	/// </summary>
	/// <param name="type">Blueprint type to use</param>
	public void ConvertBlueprintsToGold(BlueprintType type)
	{
		// Gold is the target type, so converting gold is refused.
		if(type == BlueprintType.Gold)
		{
			return;
		}
		
		for (int i = 0; i < this.blueprints.Count; i++)
        {
            if (this.blueprints[i] != null)
            {
                if (this.blueprints[i].blueprintType == type)
                {
                    // With 10 needed and 23 held, one call leaves 13 and adds one gold; it
                    // converts only once per call, however large the stock.
                    if (this.blueprints[i].amount >= GVar.Instance.blueprintsNeededForConvertingToGold)
                    {
						// Added with the achievement flag off, so conversions do not count toward
						// BlueprintHoarder; the amount check above guarantees the UseBlueprint
						// after it succeeds.
						this.AddBlueprint(BlueprintType.Gold, 1, false);
						this.UseBlueprint(type, GVar.Instance.blueprintsNeededForConvertingToGold);
						
						if(GVar.Instance.loadFromNet)
						{
							NetClient.SendCommand("ConvertBlueprintsToGold", (int) type);
						}
                    }
                }
            }
        }
	}
	
	public void ActivateBlueprintBoost(BlueprintBonusType bonusType)
	{
		// Starts at the current game timestamp and discards the result.
		ActivateBlueprintBoost(bonusType, GVar.Instance.timestamp);
	}
	
    /// <summary>
    /// Used for activating the specified blueprint boost. This also checks if this booster is already up
    /// and running, in which case it will abort.
    /// </summary>
    /// <param name="boostType">Boost type.</param>
    /// <returns>True: Successful. False: Something went wrong.</returns>
    public bool ActivateBlueprintBoost(BlueprintBonusType boostType, System.DateTime startTime)
    {
        // Activity is checked at the global timestamp, not at startTime, so a back-dated start is
        // still refused while the boost is running now.
        if (this.IsBlueprintBoostActive(boostType, GVar.Instance.timestamp))
        {
            GVar.Instance.DebugText("This boost is already active, abort!");
            return false;
        }

        // Only the double battle rank boost has this extra cooldown, measured against startTime.
        if (boostType == BlueprintBonusType.DoubleBattleRank && startTime < this.nextPossibleBRBoostTime)
        {
            GVar.Instance.DebugText("Cannot enable 2x BR boost since cooldown hasn't yet weared off!");
            return false;
        }

        BlueprintProperties properties = GVar.Instance.blueprintBonusProperties[boostType];
        ResearchCenter res = GVar.Instance.playerBase.GetResearchCenter();
       
        if (res == null)
        {
            GVar.Instance.DebugText("Cannot find research center, abort!");
            return false;
        }
        
        int researchCenterLevel = res.level;

        // GetBlueprintBoostData also creates and stores a placeholder with start MinValue when
        // none exists; that placeholder counts as inactive, and the Find below returns it.
        BlueprintBoost bp = this.GetBlueprintBoostData(boostType);

        if (bp != null)
        {
            // The research center requirement is looked up for the boost's current level.
            if (properties.GetResearchCenterLevelRequirement(bp.currentLevel) > researchCenterLevel)
            {
                GVar.Instance.DebugText("Research center level not high enough");
                return false;
            }
        }

        // Level requirement is OK!

        if (properties != null)
        {
            int boostPrice = properties.GetPrice();
            BlueprintType boostCostType = properties.GetCostType();

            // Paid in blueprints of the configured type, not in resources.
            if (this.CanAffordBlueprint(boostCostType, boostPrice))
            {
                this.UseBlueprint(boostCostType, boostPrice);

                BlueprintBoost boostItem = this.blueprintBoosts.Find(item => item.bonusType == boostType);

                int duration = properties.GetDurationInHours();
                byte level = 1;
                if (boostItem != null)
                {
                    level = boostItem.currentLevel;
                }

                // The bonus comes from the entry's current level, or level 1 without an entry.
                int bonus = properties.GetIncreaseValue(level);

                if (boostItem != null)
                {
                    // Boost already existed in list, update:
                    boostItem.startTime = startTime;
                    boostItem.lengthHours = duration;
                    boostItem.bonusFactor = bonus;
                }
                else
                {
                    // Need to create a new list entry
                    BlueprintBoost newBoostItem = new BlueprintBoost(boostType, boostCostType, startTime, duration, bonus);
                    this.blueprintBoosts.Add(newBoostItem);
                }

                if (boostType == BlueprintBonusType.DoubleBattleRank)
                {
                    // The cooldown counts from startTime; a start at 12:00 with a 48-hour cooldown
                    // allows the next one at 12:00 two days later.
                    this.nextPossibleBRBoostTime = startTime.AddHours(GVar.Instance.cooldownBRBoostInHours);
                }
                
                if (GVar.Instance.loadFromNet)
				{
					NetClient.SendCommand("ActivateBlueprintBoost", startTime, (int) boostType);
				}
					
				if (BuildHelper.usingFuseBoxx) {
					Hashtable parametersHashtable = new Hashtable();
					parametersHashtable.Add("Total Sessions Played", GVar.Instance.user.totalSessionsPlayed.ToString());
					parametersHashtable.Add("Days Since Install", (System.DateTime.UtcNow - GVar.Instance.user.gameStartedTime).TotalDays.ToString());
					FuseSDK.RegisterEvent("Activate Blueprint Boost", "Boost ID", boostType.ToString(), parametersHashtable);
				}

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true or false depending if the Blueprint boost is active or not. You must check if the current time
    /// (checkTime) is prior to the boost start time plus its duration.
    /// </summary>
    /// <param name="boostType">Boost type.</param>
    /// <param name="checkTime">Time to check against.</param>
    /// <returns>True or false.</returns>
    public bool IsBlueprintBoostActive(BlueprintBonusType boostType, System.DateTime checkTime)
    {
        for (int i = 0; i < this.blueprintBoosts.Count; i++)
        {
            if (this.blueprintBoosts[i].bonusType == boostType)
            {
                // Only the first entry of the type decides. The boost is active while start plus
                // length hours is later than checkTime, so it ends exactly at that instant.
                if (this.blueprintBoosts[i].startTime.AddHours(this.blueprintBoosts[i].lengthHours) > checkTime)
				{
					return true;
				}
				else
				{
					return false;
				}
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the end time of the specified blueprint boost type. Be sure that its active before calling this method.
    /// </summary>
    /// <param name="boostType">Boost type.</param>
    /// <returns>End Time of boost. If not found, MinDateTime.</returns>
    public System.DateTime GetBlueprintBoostEndTime(BlueprintBonusType boostType)
    {
        for (int i = 0; i < this.blueprintBoosts.Count; i++)
        {
            if (this.blueprintBoosts[i].bonusType == boostType)
            {
                // Returns the end time even for an expired boost; only a missing entry gives
                // MinValue.
                return this.blueprintBoosts[i].startTime.AddHours(this.blueprintBoosts[i].lengthHours);
            }
        }

        return System.DateTime.MinValue;
    }

    /// <summary>
    /// This method will check if any of the boosts are currently active or not.
    /// </summary>
    /// <returns>True: Atleast one boost still active.</returns>
    public bool IsAnyBlueprintBoostActive()
    {
        for (int i = 0; i < this.blueprintBoosts.Count; i++)
        {
            // Scans every entry against the global timestamp, whereas IsBlueprintBoostActive looks
            // at one type and takes a time argument.
            if (this.blueprintBoosts[i].startTime.AddHours(this.blueprintBoosts[i].lengthHours) > GVar.Instance.timestamp)
			{
				return true;
			}
        }

        return false;
    }

	public bool IsAnyBlueprintBoostOfBlueprintColorActive (BlueprintType color) 
	{
		for (int i = 0; i < this.blueprintBoosts.Count; i++)
        {
            // Also filters by the blueprint type that paid for the boost.
            if (this.blueprintBoosts[i].startTime.AddHours(this.blueprintBoosts[i].lengthHours) > GVar.Instance.timestamp 
				&& this.blueprintBoosts[i].costType == color)
			{
				return true;
			}
        }

        return false;
	}
	
	public BlueprintBoost GetBlueprintBoostData(BlueprintBonusType boostType)
    {
        for (int i = 0; i < this.blueprintBoosts.Count; i++)
        {
            if (this.blueprintBoosts[i].bonusType == boostType)
            {
                return this.blueprintBoosts[i];
            }
        }

        // A lookup with a side effect: a missing entry is created with the level 1 bonus and start
        // MinValue and stored, so later lookups return it.
        BlueprintProperties properties = GVar.Instance.blueprintBonusProperties[boostType];

        if (properties != null)
        {
            BlueprintBoost item = new BlueprintBoost(boostType, properties.GetCostType(), DateTime.MinValue, properties.GetDurationInHours(), properties.GetIncreaseValue(1));

            this.blueprintBoosts.Add(item);
            return item;
        }

        return null;
    }

	public ActionResult UpgradeBlueprintBoost (BlueprintBonusType boostType) 
	{
		BlueprintProperties properties = GVar.Instance.blueprintBonusProperties[boostType];
        BlueprintBoost bp = this.GetBlueprintBoostData(boostType);

        if (properties != null)
        {
            // Level check
            byte currentLevel = 1;

            if (bp != null)
            {
                currentLevel = bp.currentLevel;
            }

            // Asks for the next level's cost; at level 2, the level 3 cost.
            byte nextLevel = (byte) currentLevel;
            nextLevel++;

            byte maxLevel = properties.GetMaxLevel();

            // At or above the maximum level nothing is charged.
            if (currentLevel >= maxLevel)
            {
                return ActionResult.AlreadyAtMaxLevel;
            }

            // Cost check
            GameResource cost = properties.GetUpgradeCost(nextLevel);
            if (!this.CanAfford(cost))
            {
                // An unaffordable cost is turned into a result naming the missing resource type.
                return EnumHelper.GetActionResultFromResourceType(cost.type);
            }

            this.UseResource(cost);

            if (bp != null)
            {
                // Raising the level also refreshes the stored bonus factor to match the new level.
                bp.currentLevel++;
                bp.bonusFactor = properties.GetIncreaseValue(bp.currentLevel);
            }
            else
            {
                BlueprintBoost newBp = new BlueprintBoost(boostType, properties.GetCostType(), DateTime.MinValue, properties.GetDurationInHours(), properties.GetIncreaseValue(2));
                newBp.currentLevel ++;
                newBp.bonusFactor = properties.GetIncreaseValue(newBp.currentLevel);

                this.blueprintBoosts.Add(newBp);
            }
            
            if (GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("UpgradeBlueprintBoost", (int) boostType);
			}                
			
			if (BuildHelper.usingFuseBoxx) {
				Hashtable parametersHashtable = new Hashtable();
				parametersHashtable.Add("Total Sessions Played", GVar.Instance.user.totalSessionsPlayed.ToString());
				parametersHashtable.Add("Days Since Install", (System.DateTime.UtcNow - GVar.Instance.user.gameStartedTime).TotalDays.ToString());
				// The level is reported only when an entry existed before the upgrade.
				if (bp != null) {
					parametersHashtable.Add("Boost level", bp.currentLevel.ToString());
				}
				FuseSDK.RegisterEvent("Upgrade Blueprint Boost", "Boost ID", boostType.ToString(), parametersHashtable);
			}

            return ActionResult.Ok;
        }
        else
        {
            return ActionResult.ErrorBoostNotFound;
        }
	}

    public bool TryToClaimAllDailyMissionsReward(System.DateTime claimTime)
    {
        if (this.currentDailyMissionTasks != null)
        {
            // Allowed during the mission window, or after it has ended while still claimable.
            if (this.currentDailyMissionState == DailyMissionsState.MissionsStarted || this.currentDailyMissionState == DailyMissionsState.MissionsTimeEndedButClaimable)
            {
                for (int i = 0; i < this.currentDailyMissionTasks.Count; i++)
                {
                    // Every task must already be claimed; an empty task list passes this loop and
                    // still earns the reward.
                    if (!this.currentDailyMissionTasks[i].IsTaskClaimed())
                    {
                        return false;
                    }
                }

                // Grants one blueprint of the configured type and counts it toward the hoarding
                // achievement.
                this.AddBlueprint(this.allDailyMissionsCompletedBlueprintReward, 1, true);

                this.currentDailyMissionState = DailyMissionsState.CooldownOn;

                // The cooldown starts at claimTime; a claim at 18:00 with 20 hours ends it at
                // 14:00 the next day.
                this.dailyMissionsCurrentStateEndTime = claimTime.AddHours(GVar.Instance.dailyMissionsCooldownHours);

                if (GVar.Instance.loadFromNet)
                {
                    NetClient.SendCommand("ClaimAllDailyMissionsReward", 0);
                }

                if (GVar.Instance.loadFromNet)
                {
                    NetClient.SendCommand("StartDailyMissionsCooldown", 0);
                }

                return true;
            }
        }

        return false;
    }

    public void CheckIfDailyMissionsTimeHasEndedAndSetNewMode(System.DateTime currentTime)
    {
        // Acts only once currentTime is strictly later than the end of the mission window.
        if (this.currentDailyMissionState == DailyMissionsState.MissionsStarted && currentTime > this.dailyMissionsCurrentStateEndTime)
        {
            bool allMissionMajorComplete = true;
            int claimedTasksCount = 0;

            for (int i = 0; i < this.currentDailyMissionTasks.Count; i++)
            {
                // A task that is completed but not claimed means a reward is still waiting, so the
                // claimable state is chosen instead of cooldown.
                if (this.currentDailyMissionTasks[i].IsTaskCompleted() && !this.currentDailyMissionTasks[i].isClaimed)
                {
                    allMissionMajorComplete = false;
                }

                if (this.currentDailyMissionTasks[i].isClaimed)
                {
                    claimedTasksCount += 1;
                }
            }

            // Exactly three claimed tasks also keeps the claimable state, so the all-missions
            // reward can still be taken through TryToClaimAllDailyMissionsReward.
            if (claimedTasksCount == 3)
            {
                allMissionMajorComplete = false;
            }

            if (allMissionMajorComplete)
            {
                // The cooldown is back-dated to the old end time. If the window ended at 10:00 and
                // is checked at 12:00 with a 20-hour cooldown, the end becomes 12:00 + 20h - 2h =
                // 06:00 the next day, as if the cooldown had started at 10:00.
                TimeSpan difference = currentTime - dailyMissionsCurrentStateEndTime;
                this.currentDailyMissionState = DailyMissionsState.CooldownOn;
                dailyMissionsCurrentStateEndTime = currentTime.AddHours(GVar.Instance.dailyMissionsCooldownHours);
				dailyMissionsCurrentStateEndTime -= difference.Duration();

                if (GVar.Instance.loadFromNet)
                {
                    NetClient.SendCommand("StartDailyMissionsCooldownWithTimeCheck", 0);
                }
            }
            else
            {
                this.currentDailyMissionState = DailyMissionsState.MissionsTimeEndedButClaimable;

                if(GVar.Instance.loadFromNet)
                {
                    NetClient.SendCommand("DailyMissionsEndedButClaimable", 0);
                }
            }
        }
    }

    public void CheckIfWeShouldEndClaimableState (System.DateTime currentTime) 
    {
        if (this.currentDailyMissionState == DailyMissionsState.MissionsTimeEndedButClaimable)
        {
            bool allMissionMajorComplete = true;

            for (int i = 0; i < this.currentDailyMissionTasks.Count; i++)
            {
                if (this.currentDailyMissionTasks[i].IsTaskCompleted() && !this.currentDailyMissionTasks[i].isClaimed)
                {
                    allMissionMajorComplete = false;
                }
            }

            // Once no completed task is left unclaimed, cooldown starts from currentTime without
            // back-dating, and the three-claimed rule is not applied here.
            if (allMissionMajorComplete)
            {
                this.currentDailyMissionState = DailyMissionsState.CooldownOn;

                this.dailyMissionsCurrentStateEndTime = currentTime.AddHours(GVar.Instance.dailyMissionsCooldownHours);

                if (GVar.Instance.loadFromNet)
                {
                    NetClient.SendCommand("StartDailyMissionsCooldown", 0);
                }
            }
        }
    }

    public void SetNewDailyMissionsStarted()
    {
        // Uses the current game timestamp.
        SetNewDailyMissionsStarted(GVar.Instance.timestamp);
    }

    public void SetNewDailyMissionsStarted(System.DateTime actionTime)
    {
        this.currentDailyMissionState = DailyMissionsState.MissionsStarted;

        // The window lasts dailyMissionsLengthHours from actionTime, and
        // CheckIfDailyMissionsTimeHasEndedAndSetNewMode compares against this end.
        this.dailyMissionsCurrentStateEndTime = actionTime.AddHours(GVar.Instance.dailyMissionsLengthHours);

        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendCommand("NewDailyMissionsSeen", 0);
        }
    }
}
