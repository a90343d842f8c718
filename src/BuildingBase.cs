/*
 * Models one building in a base: its construction, upgrade and boost timers, its resource
 * production and carry-over, its armour level and, through the nested BattleStats, its health in
 * an attack. Timers use DateTime.MinValue to mean "not running". Polling checks compare a
 * timestamp with those fields; once it has passed, they clear the fields and trigger follow-up
 * work on the owning Base, the user and the event system. Player actions check prerequisites,
 * spend resources through GVar.Instance.user, change local state and, when loadFromNet is set,
 * send a matching server command.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class BuildingBase
{
	// Need to keep last time harvested data like this, since uncollected amount can be negative
	public DateTime lastTimeHarvested = DateTime.MinValue;
	/// <summary>
	/// Like the other timer fields, DateTime.MinValue here means no upgrade is running.
	/// IsUpgradeUnderWork and the completion check test against that value.
	/// </summary>
	public DateTime upgradeCompletedTime = DateTime.MinValue;
	public DateTime upgradeStartedTime = DateTime.MinValue;
	public DateTime buildingCompletedTime = DateTime.MinValue;
	public DateTime buildingStartedTime = DateTime.MinValue;
	/// <summary>
	/// Boost window. IsBoostActive is true only while the current timestamp lies between
	/// boostStartedTime and boostCompletedTime inclusive, so with both at MinValue it is false.
	/// </summary>
	public DateTime boostCompletedTime = DateTime.MinValue;
	public DateTime boostStartedTime = DateTime.MinValue;
	
	// Variables that are needed for the battle among others
	public int id;
	/// <summary>
	/// Resources stolen from this building during battles. AddAmountStolenFromResourceBuilding adds
	/// to it and ReduceStolenResources subtracts it from the collectable amount, then resets it to
	/// 0.
	/// </summary>
	public float attackNegationAmount;
	public byte level;
	/// <summary>
	/// Raised one step at a time by DoOneLevelArmourUpgrade and held at 20 at most. It selects the
	/// armour points in BattleStats and the price of the next step.
	/// </summary>
	public byte armourLevel;
	/// <summary>
	/// Linear map cell index, which GetMapCheck splits into column and row using
	/// HqMap.worldSideSize.
	/// </summary>
	public short pos;
	/// <summary>
	/// Carried-over production that was not paid out, usually because the user had no room left.
	/// GetHarvestAmount adds it on top of time-based production.
	/// </summary>
	public int uncollectedAmount;
	/// <summary>
	/// Cleared by RearmMine after payment.
	/// </summary>
	public bool needRearming = false;
	
	public Base.BuildingType buildingType;
	/// <summary>
	/// The first constructor sets only one of generateType and storeType, depending on its
	/// isGenerateBuilding flag.
	/// </summary>
	public GameResource.ResourceType generateType;
	public GameResource.ResourceType costType;
	public GameResource.ResourceType storeType;
	
	/// <summary>
	/// Cached by GetBuildingAreaRadius; 0 means not yet computed.
	/// </summary>
	private float buildingAreaRadius;
	/// <summary>
	/// Read and written through GetBuildingState and SetBuildingState, though BattleStats sets
	/// Destroyed on it directly.
	/// </summary>
	private BuildingState buildingState;
	
	public bool isDecoration;
	
	/// <summary>
	/// Each constructor creates one. The copy constructor's has no back-reference until
	/// InitializeForBattle or SetBuildingBase supplies one.
	/// </summary>
	public BattleStats battleStats;
	
	/// <summary>
	/// Starts a new level-1 building whose construction begins at buildTime and ends after the
	/// configured build seconds. Example: buildTime 12:00:00 with a 300-second build time gives
	/// buildingCompletedTime 12:05:00, so IsBuildingUnderWork stays true until the completion check
	/// clears it.
	/// </summary>
	public BuildingBase(int newId, Base.BuildingType buildingType, GameResource.ResourceType newGenerateOrStoreType, DateTime buildTime, bool isGenerateBuilding)
	{
		id = newId;
		
		this.buildingType = buildingType;
		
		if (isGenerateBuilding)
		{
			generateType = newGenerateOrStoreType;	
		}
		else
		{
			storeType = newGenerateOrStoreType;
		}
		
		// The cost resource comes from global config for the building type, not from the generate
		// or store type passed in.
		costType = GVar.Instance.GetBuildingCostResourceType(this.buildingType);
		
		level = 1;
		
		buildingCompletedTime = buildTime.AddSeconds(GVar.Instance.GetBuildingBuildTimeInSeconds(buildingType));
		buildingStartedTime = buildTime;
		battleStats = new BattleStats(this);
	}
	
	/// <summary>
	/// Same as the constructor above, but it leaves generateType and storeType at their defaults.
	/// </summary>
	public BuildingBase(int newId, Base.BuildingType buildingType, DateTime buildTime)
	{
		id = newId;
		
		this.buildingType = buildingType;
		
		costType = GVar.Instance.GetBuildingCostResourceType(this.buildingType);
		
		level = 1;
		
		buildingCompletedTime = buildTime.AddSeconds(GVar.Instance.GetBuildingBuildTimeInSeconds(buildingType));
		buildingStartedTime = buildTime;
		battleStats = new BattleStats(this);
	}
	
	/// <summary>
	/// Leaves every field at its declared default. With buildingCompletedTime at MinValue, the
	/// building is not under construction.
	/// </summary>
	public BuildingBase()
	{
		battleStats = new BattleStats(this);
	}
	
	/// <summary>
	/// Field-by-field copy of the listed public fields. buildingState, buildingAreaRadius and the
	/// editor order string keep their defaults. The new BattleStats has no building attached and
	/// zero health, so InitializeForBattle or SetBuildingBase has to run before it is used in
	/// battle.
	/// </summary>
	public BuildingBase(BuildingBase previousBuildingBase)
	{
		attackNegationAmount = previousBuildingBase.attackNegationAmount;
		buildingCompletedTime = previousBuildingBase.buildingCompletedTime;
		buildingStartedTime = previousBuildingBase.buildingStartedTime;
		boostCompletedTime = previousBuildingBase.boostCompletedTime;
		boostStartedTime = previousBuildingBase.boostStartedTime;
		buildingType = previousBuildingBase.buildingType;
		costType = previousBuildingBase.costType;
		generateType = previousBuildingBase.generateType;
		id = previousBuildingBase.id;
		isDecoration = previousBuildingBase.isDecoration;
		lastTimeHarvested = previousBuildingBase.lastTimeHarvested;
		level = previousBuildingBase.level;
		armourLevel = previousBuildingBase.armourLevel;
		pos = previousBuildingBase.pos;
		storeType = previousBuildingBase.storeType;
		uncollectedAmount = previousBuildingBase.uncollectedAmount;
		upgradeCompletedTime = previousBuildingBase.upgradeCompletedTime;
		upgradeStartedTime = previousBuildingBase.upgradeStartedTime;
		needRearming = previousBuildingBase.needRearming;
		
		battleStats = new BattleStats();
	}
	
	public BuildingState GetBuildingState()
	{
		return buildingState;
	}
	
	/// <summary>
	/// Destroyed is final: once set, later calls are ignored. Mines asked to become Active go to
	/// Hiding instead, whatever force says. A Turret also goes to Hiding unless force is true.
	/// Every other type takes the requested state as given. Example: SetBuildingState(Active) on a
	/// Turret gives Hiding, while SetBuildingState(Active, true) gives Active.
	/// </summary>
	public void SetBuildingState(BuildingState buildingState, bool force = false)
	{
		if(this.buildingState==BuildingState.Destroyed)
			return;
			
		switch(buildingType) 
		{
			case Base.BuildingType.AAMine:
			case Base.BuildingType.APMine:
			case Base.BuildingType.ATMine:
			case Base.BuildingType.EMPMine:
				if (buildingState == BuildingState.Active)
				{
					this.buildingState = BuildingState.Hiding;
				}
				else
				{
					this.buildingState = buildingState;
				}
				break;
			case Base.BuildingType.Turret:
				if (buildingState == BuildingState.Active && force==false)
				{
					this.buildingState = BuildingState.Hiding;
				}
				else
				{
					this.buildingState = buildingState;
				}
				break;
			default:
				this.buildingState = buildingState;
				break;
		}
	}
	
	/// <summary>
	/// Counts as under construction while buildingCompletedTime holds any value other than
	/// MinValue. This includes a time already passed that the completion check has not yet cleared.
	/// </summary>
	public bool IsBuildingUnderWork()
	{
		return buildingCompletedTime != DateTime.MinValue;
	}
	
	public void CheckIfBuildIsCompleted(bool shouldAddExperience, Base thisBase)
	{
		CheckIfBuildIsCompleted(GVar.Instance.timestamp, shouldAddExperience, thisBase);	
	}
	
	/// <summary>
	/// Completes construction only once actionTime is strictly after a set buildingCompletedTime;
	/// otherwise it does nothing. On completion it sets lastTimeHarvested to the finish time, so
	/// production counts from that moment, and clears both build timers. It refreshes storage for
	/// storing and alliance buildings and adds battle card slots for a technology centre. It gives
	/// XP to the user or the enemy by map mode and fires a BuildingBuild event.
	/// </summary>
	public void CheckIfBuildIsCompleted(DateTime actionTime, bool shouldAddExperience, Base thisBase)
	{
		if(buildingCompletedTime > DateTime.MinValue && actionTime > buildingCompletedTime)
		{
			lastTimeHarvested = buildingCompletedTime;
			buildingCompletedTime = DateTime.MinValue;
			buildingStartedTime = DateTime.MinValue;
			
			if (DoesSupport(BuildingActions.Store) || buildingType == Base.BuildingType.AllianceBuilding)
			{
				thisBase.RecalculateStorage();
			}	

			if(buildingType == Base.BuildingType.TechnologyCenter)
			{
				thisBase.AddEmptyBattleCardSlotsIfNeeded();
			}
			
			if(shouldAddExperience)
			{
				if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
					// XP uses the current level, which is 1 for a fresh build.
					GVar.Instance.user.GiveXp(GVar.Instance.GetBuildingExperienceAmount(buildingType, level));
				}
				else if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
				{
					GVar.Instance.enemyUser.GiveXp(GVar.Instance.GetBuildingExperienceAmount(buildingType, level));
				}
			}
			
			thisBase.gameEventSystem.DoInstantEvent(GameEventType.BuildingBuild, id);
		}
	}
	
	public TimeSpan GetBuildTimeRemaining()
	{
		return GetBuildTimeRemaining(GVar.Instance.timestamp);
	}
	
	/// <summary>
	/// Never negative: a completion time already passed, or MinValue, gives a zero TimeSpan.
	/// </summary>
	public TimeSpan GetBuildTimeRemaining(DateTime actionTime)
	{
		TimeSpan timeDiff = buildingCompletedTime - actionTime;
		
		if(timeDiff.Ticks < 0)
		{
			return new TimeSpan(0);
		}
		else
		{
			return timeDiff;
		}
	}
	
	/// <summary>
	/// Fraction of elapsed build time, as ticks elapsed over total ticks. Example: started 12:00,
	/// completing 12:10, now 12:04 gives 0.4. Meaningful only while a build is running, since both
	/// timers are otherwise MinValue and the total is 0.
	/// </summary>
	public float GetBuildingCompletionPercentage()
	{
		return (float)(GVar.Instance.timestamp - buildingStartedTime).Ticks / (float)(buildingCompletedTime - buildingStartedTime).Ticks;
	}
	
	public ActionResult FinishBuildingNow()
	{
		return FinishBuildingNow(GVar.Instance.timestamp);	
	}
	
	/// <summary>
	/// Spends medals worth the remaining build time. It then moves the completion time to 0.1
	/// seconds before actionTime, so the strict comparison in CheckIfBuildIsCompleted passes and
	/// completion runs with XP on the current base. Afterwards it notifies the server and logs
	/// analytics. Returns NotEnoughMedals, changing nothing, if the user cannot pay.
	/// </summary>
	public ActionResult FinishBuildingNow(DateTime actionTime)
	{
		
		if(EnoughCurrencyForFinishBuildingNow(actionTime))
		{
			// Captured before the timers change, since the remaining time is zero after
			// completion.
			int medalsUsed = GVar.Instance.ConvertTimeToMedals(GetBuildTimeRemaining(actionTime));
			
			GVar.Instance.user.UseResource(new GameResource(GVar.Instance.ConvertTimeToMedals(GetBuildTimeRemaining(actionTime)), GameResource.ResourceType.Medals));
			buildingCompletedTime = actionTime.AddSeconds(-0.1f);
			CheckIfBuildIsCompleted(actionTime, true, GVar.Instance.GetCurrentBase());	
			
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendBuildingCommand(id, BuildingActions.FinishBuildingNow);
			}
			
			Dictionary<string,string> flurryParams = new Dictionary<string,string>();
			flurryParams.Add("Medal_amount", FlurryAgent.GetScaleMedals(medalsUsed));
			
			flurryParams.Add("Building_type", buildingType.ToString());
			FlurryAgent.LogEventWithParameters("FinishBuildingWithMedals", flurryParams);
			
			if (BuildHelper.usingFuseBoxx)
			{
				Hashtable htComponents = new Hashtable();    
				htComponents.Add("Premium Currency Amount", medalsUsed.ToString());
				
				FuseSDK.RegisterEvent(buildingType.ToString() + " - Premium Sink (Deliver)","Building Level",level.ToString(), htComponents);
			}
			
			return ActionResult.Ok;
		}
		
		return ActionResult.NotEnoughMedals;
	}
	
	/// <summary>
	/// Completes construction at once with no payment, no XP and no server command. It uses the
	/// same 0.1-second backdating as FinishBuildingNow.
	/// </summary>
	public void ForceFinishBuildingNow()
	{
		buildingCompletedTime = GVar.Instance.timestamp.AddSeconds(-0.1f);
		CheckIfBuildIsCompleted(false, GVar.Instance.GetCurrentBase());
	}
	
	public bool EnoughCurrencyForFinishBuildingNow()
	{
		return EnoughCurrencyForFinishBuildingNow(GVar.Instance.timestamp);
	}
	
	/// <summary>
	/// True when the medal price of the remaining build time is no more than the user's current
	/// medals.
	/// </summary>
	public bool EnoughCurrencyForFinishBuildingNow(DateTime actionTime)
	{
		if(GVar.Instance.ConvertTimeToMedals(GetBuildTimeRemaining(actionTime)) <= GVar.Instance.user.medals)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Dispatches one action to its handler and returns that handler's result. Harvest returns
	/// RequirementsNotMet when nothing can be collected, and Ok after collecting. FinishTrainingNow
	/// and any action without a case do nothing and return Ok.
	/// </summary>
	public ActionResult MakeAction(BuildingActions action, DateTime actionTime)
	{
		switch(action)
		{
			case BuildingActions.Harvest:
				if(!CanHarvest())
				{
					return ActionResult.RequirementsNotMet;
				}
				// informServer is true, so a harvest run through here also sends a command when
				// loadFromNet is set.
				Harvest(actionTime, true);
				break;
			case BuildingActions.Upgrade:
				return Upgrade(actionTime);
			case BuildingActions.FinishUpgradeNow:
				return FinishUpgradeNow(actionTime);
			case BuildingActions.FinishBuildingNow:
				return FinishBuildingNow(actionTime);
			case BuildingActions.FinishTrainingNow:
				break;
			case BuildingActions.Boost:
				return StartBoost(actionTime);
			case BuildingActions.Reinforcement:
				return DoOneLevelArmourUpgrade();
		}
		
		return ActionResult.Ok;
	}
	
		
	/// <summary>
	/// Nothing can be collected while construction or an upgrade is pending, or while
	/// GetHarvestAmount is 0.
	/// </summary>
	public bool CanHarvest()
	{
		if(IsBuildingUnderWork() || IsUpgradeUnderWork())
		{
			return false;
		}
		if(GetHarvestAmount() > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares the current amount with a configured percentage of capacity, truncated to int.
	/// Example: a percentage of 10 and a capacity of 5000 give a threshold of 500, so the button
	/// shows from 501 upward.
	/// </summary>
	public bool ShouldShowHarvestButton()
	{
		if(GetHarvestAmount() > (int)(GVar.Instance.GetBuildingCollectButtonPercentage(buildingType, level) * GVar.Instance.GetBuildingMaxCapacity(buildingType, level)*0.01f))
		{
			return true;
		}
		
		return false;
	}
	
	public int GetHarvestAmount()
	{
		return GetHarvestAmount(GVar.Instance.timestamp);	
	}
	
	/// <summary>
	/// Adds up production since lastTimeHarvested: the base rate times elapsed seconds, plus
	/// uncollectedAmount. It then adds extra production for the building boost window and, for
	/// SupplyFactory and OilWell, a blueprint boost window, each timed through
	/// TimeHelper.InclusiveSeconds. The total is floored at 0, capped at the level's maximum
	/// capacity and forced to 0 for alliance buildings. Example: rate 2 per second, 100 seconds
	/// elapsed and 30 uncollected give 230 before boosts; a capacity of 200 would return 200.
	/// </summary>
	public int GetHarvestAmount(DateTime actionTime)
	{
		DateTime currentTime = actionTime;
		
		// Returning 0 here also stops production during those periods, because both completion
		// checks restart lastTimeHarvested at the finish time.
		if(IsBuildingUnderWork() || IsUpgradeUnderWork()) // hack
		{
			return 0;
		}
		
		// This write persists: a negative carried amount is reset in the field itself, not only
		// for this call.
		if(uncollectedAmount < 0)
		{
			uncollectedAmount = 0;
		}
		
		
		TimeSpan timeSinceLastHarvest = currentTime - lastTimeHarvested;
		
		int resourcesToHarvest = (int)(timeSinceLastHarvest.TotalSeconds * GVar.Instance.GetBuildingProductionRatePerSecond(buildingType, level)) + uncollectedAmount;
		
		// Boost extra is the seconds returned by InclusiveSeconds times
		// productionBuildingBoostFactor times the rate. Example: 50 seconds, factor 0.5 and rate 2
		// add 50.
		resourcesToHarvest += (int)(TimeHelper.InclusiveSeconds(lastTimeHarvested, currentTime, boostStartedTime, boostCompletedTime) * GVar.Instance.productionBuildingBoostFactor * GVar.Instance.GetBuildingProductionRatePerSecond(buildingType, level));
		
		if (buildingType == Base.BuildingType.SupplyFactory)
		{
			bool useBlueprintBoost = false;
			
			// On the own base, the user's blueprint state is checked at actionTime. Elsewhere the
			// battle controller's flag decides, and the boost data then comes from enemyUser.
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
			{
				useBlueprintBoost = GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.SteelMillBoost, actionTime);
			}
			else
			{
				useBlueprintBoost = GVar.Instance.battleController.IsBluePrintBoostOn(BlueprintBonusType.SteelMillBoost);
			}
			
			if (useBlueprintBoost)
			{
				BlueprintBoost boostToCheck = null;
				
				if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
		            boostToCheck = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.SteelMillBoost);
				}
				else
				{
		            boostToCheck = GVar.Instance.enemyUser.GetBlueprintBoostData(BlueprintBonusType.SteelMillBoost);
				}


				if (boostToCheck != null)
				{
					// bonusFactor is a percentage. With 40 seconds in the blueprint window,
					// bonusFactor 25 and rate 2, this adds (int)(40 * 25 * 0.01 * 2) = 20.
					int harvestBoostAmount = (int)(TimeHelper.InclusiveSeconds(lastTimeHarvested, currentTime, boostToCheck.startTime, 
				    	boostToCheck.startTime.AddHours(boostToCheck.lengthHours)) * boostToCheck.bonusFactor * 0.01f * GVar.Instance.GetBuildingProductionRatePerSecond(buildingType, level));
					
					resourcesToHarvest += harvestBoostAmount;
				}
			}
		}
		else if (buildingType == Base.BuildingType.OilWell)
		{
			// Same blueprint calculation as the SupplyFactory branch, keyed on GoldMineBoost
			// instead of SteelMillBoost.
			bool useBlueprintBoost = false;
			
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
			{
				useBlueprintBoost = GVar.Instance.user.IsBlueprintBoostActive(BlueprintBonusType.GoldMineBoost, actionTime);
			}
			else
			{
				useBlueprintBoost = GVar.Instance.battleController.IsBluePrintBoostOn(BlueprintBonusType.GoldMineBoost);
			}
			
			if (useBlueprintBoost)
			{
				BlueprintBoost boostToCheck = null;
				
				if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
		            boostToCheck = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost);
				}
				else
				{
		            boostToCheck = GVar.Instance.enemyUser.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost);
				}


				if (boostToCheck != null)
				{
					int harvestBoostAmount = (int)(TimeHelper.InclusiveSeconds(lastTimeHarvested, currentTime, boostToCheck.startTime, 
				    	boostToCheck.startTime.AddHours(boostToCheck.lengthHours)) * boostToCheck.bonusFactor * 0.01f * GVar.Instance.GetBuildingProductionRatePerSecond(buildingType, level));
					
					resourcesToHarvest += harvestBoostAmount;
				}
			}
		}
		
		if(resourcesToHarvest < 0)
		{
			resourcesToHarvest = 0;
		}
		
		// The cap is applied after boosts, so boosts cannot push the amount past the building's
		// capacity.
		resourcesToHarvest = Math.Min(resourcesToHarvest, GVar.Instance.GetBuildingMaxCapacity(buildingType, level));
		
		// HACK: set alliance building harvest amount to 0 always.
		if (buildingType == Base.BuildingType.AllianceBuilding)
		{
			resourcesToHarvest = 0;
		}
		
		return resourcesToHarvest;
	}
	
	/// <summary>
	/// Pays out as much of the harvest amount as the user still has room for. Whatever does not fit
	/// stays in uncollectedAmount, capped at the building's capacity, and GetHarvestAmount counts
	/// it again next time. Example: a harvest of 500 with room for 300 pays 300, keeps 200
	/// uncollected and returns 300.
	/// </summary>
	private int GiveResources(DateTime actionTime)
	{
		int harvestAmount = GetHarvestAmount(actionTime);

		if(harvestAmount <= GVar.Instance.user.HowMuchCanStillCollect(generateType))
		{
			GVar.Instance.user.GiveResource(new GameResource(harvestAmount, generateType));
			uncollectedAmount = 0;
		}
		else
		{
			uncollectedAmount = harvestAmount - GVar.Instance.user.HowMuchCanStillCollect(generateType);
			harvestAmount = GVar.Instance.user.HowMuchCanStillCollect(generateType);
			GVar.Instance.user.GiveResource(new GameResource(GVar.Instance.user.HowMuchCanStillCollect(generateType), generateType));
			uncollectedAmount = Math.Min(uncollectedAmount, GVar.Instance.GetBuildingMaxCapacity(buildingType, level));
		}
			
		return harvestAmount;
	}
	
	public int Harvest()
	{
		return Harvest(GVar.Instance.timestamp, true);
	}
	
	/// <summary>
	/// Collects only when CanHarvest allows it; otherwise it returns 0 and leaves the clock alone.
	/// After paying, lastTimeHarvested moves to actionTime, so the next amount starts from the
	/// carried-over uncollectedAmount plus new production.
	/// </summary>
	public int Harvest(DateTime actionTime, bool informServer)
	{
		int resourcesReceived = 0;
		DateTime currentTime = actionTime;
		
		if(CanHarvest())
		{
			resourcesReceived = GiveResources(actionTime);
					
			lastTimeHarvested = currentTime;
		
			if(GVar.Instance.loadFromNet && informServer)
			{
				NetClient.SendBuildingCommand(id, BuildingActions.Harvest);
			}
		}
		
		return resourcesReceived;
	}
	
	/// <summary>
	/// Requires a level below the configured maximum and no pending upgrade. Upgrade checks HQ
	/// level, engineers and cost separately.
	/// </summary>
	public bool CanBeUpgraded()
	{
		return (level < GVar.Instance.GetBuildingMaxLevel(buildingType)) && !IsUpgradeUnderWork();
	}
	
	/// <summary>
	/// Harvests without notifying the server, then drops whatever could not be paid out, before
	/// starting the timer. Production stays at 0 until completion restarts the clock at the finish
	/// time.
	/// </summary>
	private void StartUpgrade(float upgradeTime, DateTime actionTime)
	{
		Harvest(actionTime, false);
		uncollectedAmount = 0;
		
		upgradeCompletedTime = actionTime.AddSeconds(upgradeTime);
		upgradeStartedTime = actionTime;
	}
	
	public void CheckIfUpgradeIsCompleted(Base thisBase)
	{
		CheckIfUpgradeIsCompleted(GVar.Instance.timestamp, thisBase);
	}
	
	/// <summary>
	/// Like the build check, this acts only when timeStamp is strictly after a set
	/// upgradeCompletedTime. It restarts production from the finish time and raises level by one.
	/// It then runs follow-ups keyed on the new level: storage recalculation, unit and battle card
	/// slots, one-time bubble ids for Reserve at levels 2 and 3, achievements, HQ badge counts, and
	/// XP for the side the map mode names.
	/// </summary>
	public void CheckIfUpgradeIsCompleted(DateTime timeStamp, Base thisBase)
	{
		if(upgradeCompletedTime > DateTime.MinValue && timeStamp > upgradeCompletedTime)
		{
			lastTimeHarvested = upgradeCompletedTime;
			upgradeCompletedTime = DateTime.MinValue;
			upgradeStartedTime = DateTime.MinValue;
			
			level++;
			
			if (DoesSupport(BuildingActions.Store) || buildingType == Base.BuildingType.AllianceBuilding)
			{
				thisBase.RecalculateStorage();
			}

			if (buildingType == Base.BuildingType.HQ)
			{
				thisBase.AddEmptyUnitSlotsIfNeeded();
			}
			
			if(buildingType == Base.BuildingType.TechnologyCenter)
			{
				thisBase.AddEmptyBattleCardSlotsIfNeeded();
			}
			
			if(buildingType == Base.BuildingType.Reserve)
			{
				// Bubble ids are recorded locally and, when online, mirrored to the server with a
				// command naming the own or enemy side.
				if(level == 2 || level == 3)
				{
					if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
					{
						GVar.Instance.user.AddIdForOneTimeBubbleList(id);
						
						if(GVar.Instance.loadFromNet)
						{
							NetClient.SendCommand("AddIdForOneTimeBubbleOwn", id);
						}
					}
					else if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						GVar.Instance.enemyUser.AddIdForOneTimeBubbleList(id);
						
						if(GVar.Instance.loadFromNet)
						{
							NetClient.SendCommand("AddIdForOneTimeBubbleEnemy", id);
						}
					}
				}
			}

			thisBase.gameEventSystem.DoInstantEvent(GameEventType.BuildingUpgrade, id);
			
			if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
			{
				// Achievements
				if(buildingType == Base.BuildingType.Vault)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrent(AchievementType.VaultDweller, level);
				}
				else if(buildingType == Base.BuildingType.SupplyDepot)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrent(AchievementType.HeavyMetal, level);
				}
				else if(buildingType == Base.BuildingType.HQ)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrent(AchievementType.HighCommand, level);
					
					// newEditorLayoutsCount is rebuilt from zero as the number of layouts whose
					// level requirement is at or below the new HQ level. Example: requirements of
					// 1, 3 and 5 at HQ level 3 give 2.
					BaseLayout[] allLayouts = GVar.Instance.GetAllBaseLayouts();
					
					// Editor badge number counting
	                GVar.Instance.user.newEditorLayoutsCount = 0;
	                for (int i = 0; i < allLayouts.Length; i++)
	                {
	                    if (allLayouts[i].levelRequirement <= level)
	                    {
	                        GVar.Instance.user.newEditorLayoutsCount++;
	                    }
	                }
					
					// New buildings badge counting
	                Dictionary<Base.BuildingType, byte> newBuildingsList = GVar.Instance.GetBuildingsThatHqUpgradeOpens(level);
	                GVar.Instance.user.AddNewBuildingsAvailable(newBuildingsList);
					
					ControllerHelper.inGameGUIController.SetEditorBadgeNumber(GVar.Instance.user.CountEditorBadgeNumber());
					ControllerHelper.inGameGUIController.SetNewBuildingsBadge(GVar.Instance.user.GetTotalNewBuildingsAvailable());
					ControllerHelper.inGameGUIController.shopSubMenu.UpdateNewAmountBadges();
				}
			}
			else if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				// Achievements
				if(buildingType == Base.BuildingType.Vault)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrentForEnemy(AchievementType.VaultDweller, level);
				}
				else if(buildingType == Base.BuildingType.SupplyDepot)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrentForEnemy(AchievementType.HeavyMetal, level);
				}
				else if(buildingType == Base.BuildingType.HQ)
				{
					GVar.Instance.achievementAgent.SetXToAchievementIfHigherThanCurrentForEnemy(AchievementType.HighCommand, level);
				}
			}
				
			if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
			{
				// XP is given after level++, so it is priced for the level just reached.
				GVar.Instance.user.GiveXp(GVar.Instance.GetBuildingExperienceAmount(buildingType, level));
			}
			else if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				GVar.Instance.enemyUser.GiveXp(GVar.Instance.GetBuildingExperienceAmount(buildingType, level));
			}
		}
	}
	
	public bool IsUpgradeUnderWork()
	{
		return upgradeCompletedTime != DateTime.MinValue;
	}
	
	public TimeSpan GetUpgradeTimeRemaining()
	{
		return GetUpgradeTimeRemaining(GVar.Instance.timestamp);
	}
	
	/// <summary>
	/// Clamped at zero, like the build version.
	/// </summary>
	public TimeSpan GetUpgradeTimeRemaining(DateTime actionTime)
	{
		TimeSpan timeDiff = upgradeCompletedTime - actionTime;
		
		if(timeDiff.Ticks < 0)
		{
			return new TimeSpan(0);
		}
		else
		{
			return timeDiff;
		}
	}
	
	/// <summary>
	/// Same fraction as GetBuildingCompletionPercentage, but over the upgrade timers; meaningful
	/// only while an upgrade is pending.
	/// </summary>
	public float GetUpgradeCompletionPercentage()
	{
		return (float)(GVar.Instance.timestamp - upgradeStartedTime).Ticks / (float)(upgradeCompletedTime - upgradeStartedTime).Ticks;
	}
	
	public ActionResult Upgrade()
	{
		return Upgrade(GVar.Instance.timestamp);
	}
	
	/// <summary>
	/// Runs its checks in order and returns the first failure: HQ level for level+1, a free
	/// engineer, CanBeUpgraded, then affordability. The HQ result is offset from NotEnoughHQLevel1
	/// by the required level, so a requirement of 3 gives NotEnoughHQLevel1 + 2. On success the
	/// timer starts and payment follows, both at the current level's time and price. The server and
	/// analytics are then told, with level+1 as the target.
	/// </summary>
	public ActionResult Upgrade(DateTime actionTime)
	{
		if(!GVar.Instance.GetCurrentBase().IsBuildingUpgradePrerequisiteMet(GVar.Instance.GetBuildingUpgradeMinimumHqLevel(buildingType, (byte)(level+1))))
		{
			return ActionResult.NotEnoughHQLevel1 + GVar.Instance.GetBuildingUpgradeMinimumHqLevel(buildingType, (byte)(level+1)) - 1;
		}
		
		if (GVar.Instance.GetCurrentBase().GetFreeEngineers() < 1)
			return ActionResult.NotEnoughEngineers;
		
		if(!CanBeUpgraded())
			return ActionResult.RequirementsNotMet;
		
		if(!EnoughCurrencyForUpgrade())
			return EnumHelper.GetActionResultFromResourceType(GVar.Instance.GetBuildingCostResourceType(buildingType));
			
		
		StartUpgrade(GetUpgradeTimeInSeconds(), actionTime);
		
		GVar.Instance.user.UseResource(new GameResource(GetUpgradePrice(), costType));
		
		if(GVar.Instance.loadFromNet)
		{
			NetClient.SendBuildingCommand(id, BuildingActions.Upgrade);
		}
		
		Dictionary<string,string> flurryParams = new Dictionary<string,string>();
		flurryParams.Add("Level", (level + 1).ToString());
		FlurryAgent.LogEventWithParameters(buildingType.ToString() + "_Upgrade", flurryParams);
		
		Hashtable htComponents = new Hashtable();    
        htComponents.Add("Soft Currency Amount", GetUpgradePrice().ToString());

        FuseSDK.RegisterEvent(buildingType.ToString() + " - Soft Sink (Upgrade)","Building Level",(level+1).ToString(), htComponents);  
		
		return ActionResult.Ok;
	}
	
	/// <summary>
	/// Stops the upgrade and refunds half of the current level's upgrade cost, truncated and capped
	/// at the user's remaining room. Example: a cost of 1000 with room for 300 refunds 300; with
	/// room for 800 it refunds 500. IsUpgradeUnderWork tests only upgradeCompletedTime, which is
	/// cleared here.
	/// </summary>
	public void CancelUpgrade()
	{
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendCommand("CancelUpgrade", id);
		}		
		
		upgradeCompletedTime = DateTime.MinValue;
		
		GameResource gameResource = GVar.Instance.GetBuildingUpgradeCost(buildingType, level);
		gameResource.amount = (int)(gameResource.amount * 0.5f);
		
		gameResource.amount = Math.Min(gameResource.amount, GVar.Instance.user.HowMuchCanStillCollect(gameResource.type));
		
		GVar.Instance.user.GiveResource(gameResource);
	}
	
	public ActionResult FinishUpgradeNow()
	{
		return FinishUpgradeNow(GVar.Instance.timestamp);
	}
	
	/// <summary>
	/// Acts only when an upgrade is pending and the medal price fits. Completion is forced by
	/// setting the finish time one second before actionTime, so CheckIfUpgradeIsCompleted raises
	/// the level at once. The analytics event then reports the new level.
	/// </summary>
	public ActionResult FinishUpgradeNow(DateTime actionTime)
	{
		int medalsUsed = GVar.Instance.ConvertTimeToMedals(GetUpgradeTimeRemaining(actionTime));
		
		if(medalsUsed <= GVar.Instance.user.medals && upgradeCompletedTime > DateTime.MinValue)
		{
			GVar.Instance.user.UseResource(new GameResource(GVar.Instance.ConvertTimeToMedals(GetUpgradeTimeRemaining(actionTime)), GameResource.ResourceType.Medals));
			upgradeCompletedTime = actionTime.AddSeconds(-1);
			CheckIfUpgradeIsCompleted(actionTime, GVar.Instance.GetCurrentBase());	
			
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendBuildingCommand(id, BuildingActions.FinishUpgradeNow);
			}
			
			Dictionary<string,string> flurryParams = new Dictionary<string,string>();
			flurryParams.Add("Medal_amount", FlurryAgent.GetScaleMedals(medalsUsed));
			
			flurryParams.Add("Building_type", buildingType.ToString());
			FlurryAgent.LogEventWithParameters("FinishBuildingUpgradeWithMedals", flurryParams);
			
			if (BuildHelper.usingFuseBoxx)
			{
				Hashtable htComponents = new Hashtable();    
				htComponents.Add("Premium Currency Amount", medalsUsed.ToString());
				
				FuseSDK.RegisterEvent(buildingType.ToString() + " - Premium Sink (Deliver)","Building Level",level.ToString(), htComponents);
			}
			
			return ActionResult.Ok;
		}
		
		return ActionResult.NotEnoughMedals;
	}

	public bool EnoughCurrencyForFinishUpgradeNow()
	{
		if(GVar.Instance.ConvertTimeToMedals(GetUpgradeTimeRemaining()) <= GVar.Instance.user.medals)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the cost resource type from config for the building type, the same one Upgrade names in
	/// its failure result.
	/// </summary>
	public bool EnoughCurrencyForUpgrade()
	{
		if(GVar.Instance.user.CanAfford(new GameResource(GetUpgradePrice(), GVar.Instance.GetBuildingCostResourceType(buildingType))))
		{
			return true;
		}
		
		return false;
	}
	
	public int GetUpgradeTimeInSeconds()
	{
		return GVar.Instance.GetBuildingUpgradeTimeInSeconds(buildingType, level);
	}
	
	public int GetUpgradePrice()
	{
		return GVar.Instance.GetBuildingUpgradePrice(buildingType, level);
	}
   
    public GameResource GetUpgradeCost()
    {
        return GVar.Instance.GetBuildingUpgradeCost(buildingType, level);
    }

    
    /// <summary>
    /// Priced by the current armour level alone, not by building type. GetNextArmourUpdateCost adds
    /// the resource type.
    /// </summary>
    public int GetNextArmourUpdatePrice() {
        return GVar.Instance.GetNextLevelBuildingArmourPrice(armourLevel);
    }

    public GameResource GetNextArmourUpdateCost() {
        return new GameResource(GetNextArmourUpdatePrice(), GVar.Instance.GetBuildingCostResourceType(buildingType));
    }

    /// <summary>
    /// False for mine damage types and for buildings with damage type NONE; true for every other
    /// damage type.
    /// </summary>
    public bool IsDefenceBoostBuilding()
    {
    	Base.DamageType damageType = GVar.Instance.GetBuildingDamageType(buildingType);
        if (damageType == Base.DamageType.APMine ||
            damageType == Base.DamageType.ATMine ||
            damageType == Base.DamageType.AAMine ||
            damageType == Base.DamageType.NONE)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Boosting is not possible during construction. During an upgrade, only buildings that support
    /// Train or Develop may boost.
    /// </summary>
    public bool IsBoostPossible()
    {
    	bool retValue = true;	
    	if(IsBuildingUnderWork())
        {
        	retValue = false;
        }
        else if(IsUpgradeUnderWork() && !DoesSupport(BuildingActions.Train) && !DoesSupport(BuildingActions.Develop))
        {
        	retValue = false;
        }
        return retValue;
    }

    public bool IsBoostActive()
    {
        return (boostStartedTime <= GVar.Instance.timestamp && GVar.Instance.timestamp <= boostCompletedTime);
    }

    public bool EnoughCurrencyForBoost()
    {
        return GVar.Instance.user.CanAfford(GetBoostCost());
    }

    public int GetBoostPrice()
    {
		return GVar.Instance.GetBuildingBoostPrice(this.buildingType, this.level);
    }

    /// <summary>
    /// Boosts are always paid in AllianceMoney.
    /// </summary>
    public GameResource GetBoostCost()
    {
    	return new GameResource(GetBoostPrice(), GameResource.ResourceType.AllianceMoney);
    }

    private void ActivateBoost(int boostDurationInSeconds)
    {
        ActivateBoost(boostDurationInSeconds, GVar.Instance.timestamp);
    }

    /// <summary>
    /// Sets the boost window from actionTime and schedules a BoostEnded event on playerBase at its
    /// end. Training buildings also boost their queue, and develop buildings the develop process.
    /// Train is checked first, so a building supporting both gets only the training boost.
    /// </summary>
    private void ActivateBoost(int boostDurationInSeconds, DateTime actionTime)
    {
        boostStartedTime = actionTime;
        boostCompletedTime = actionTime.AddSeconds(boostDurationInSeconds);     
        
        GVar.Instance.playerBase.gameEventSystem.AddEvent(new GameEvent(GameEventType.BoostEnded, boostCompletedTime, id));
        
        if (DoesSupport(BuildingActions.Train))
        {
        	GVar.Instance.playerBase.ActivateTrainingBoostForBuildingQueue(id);
        }
        else if (DoesSupport(BuildingActions.Develop))
        {
            GVar.Instance.playerBase.ActivateDevelopBoost();
        }
    }

    public ActionResult StartBoostNow()
    {
        return StartBoost(GVar.Instance.timestamp);
    }

    /// <summary>
    /// Returns NotEnoughAllianceMoney, with no changes, when the boost is unaffordable. Otherwise
    /// it pays, starts the boost for the configured duration and notifies the server when online.
    /// </summary>
    public ActionResult StartBoost(DateTime actionTime)
    {
        if(EnoughCurrencyForBoost())
        {
            GVar.Instance.user.UseResource(GetBoostCost());
			
            ActivateBoost(GVar.Instance.GetBuildingBoostTimeInSeconds(buildingType), actionTime);
        
            if(GVar.Instance.loadFromNet)
            {
                NetClient.SendBuildingCommand(id, BuildingActions.Boost);
            }

            return ActionResult.Ok;
        }

        return ActionResult.NotEnoughAllianceMoney;
    }

    /// <summary>
    /// Unlike the build and upgrade versions, this is not clamped, so it turns negative once the
    /// boost has ended.
    /// </summary>
    public TimeSpan GetBoostTimeRemaining()
    {
        return (boostCompletedTime - GVar.Instance.timestamp);
    }

    public TimeSpan GetBoostTimeRemainingAfterCertainTimepoint(DateTime checkPoint)
    {
        return (boostCompletedTime - checkPoint);
    }
    
    /// <summary>
    /// Checks the HQ level for armourLevel+1, using the same result offset scheme as Upgrade, then
    /// a free engineer and affordability. It then pays and raises armourLevel by one, holding it at
    /// 20.
    /// </summary>
    public ActionResult DoOneLevelArmourUpgrade() {
		if(!GVar.Instance.GetCurrentBase().IsBuildingArmourUpgradePrerequisiteMet(GVar.Instance.GetBuildingArmourHqLevelRequirement((byte)(armourLevel +1))))
		{
			return ActionResult.NotEnoughHQLevel1 + GVar.Instance.GetBuildingArmourHqLevelRequirement((byte)(armourLevel + 1)) -1;
		}
		
        if (GVar.Instance.GetCurrentBase().GetFreeEngineers() < 1)
            return ActionResult.NotEnoughEngineers;

        if (!EnoughCurrencyForArmourUpgrade())
            return EnumHelper.GetActionResultFromResourceType(GVar.Instance.GetBuildingCostResourceType(buildingType));

        GVar.Instance.user.UseResource(GetNextArmourUpdateCost());

        armourLevel++;
        if (armourLevel > 20) armourLevel = 20;

        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendBuildingCommand(id, BuildingActions.Reinforcement);
        }

        return ActionResult.Ok;

    }

    public bool EnoughCurrencyForArmourUpgrade() {
        if (GVar.Instance.user.CanAfford(GetNextArmourUpdateCost())) {
            return true;
        }

        return false;
    }
    
    
    /// <summary>
    /// Pays the level's rearm cost, clears needRearming, tells the server when online and asks the
    /// building controller to rearm the mine by id. Returns RequirementsNotMet, with nothing
    /// changed, when unaffordable.
    /// </summary>
    public ActionResult RearmMine()
    {
		GameResource gameResource = GVar.Instance.GetBuildingRearmCost(buildingType, level);
		if(GVar.Instance.user.CanAfford(gameResource))
		{
			GVar.Instance.user.UseResource(gameResource);
            this.needRearming = false;	
			
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("MineRearm", id);
			}
			
			ControllerHelper.buildingController.RearmMine(id);
			
			return ActionResult.Ok;
		}
		else
		{
			return ActionResult.RequirementsNotMet;	
		}
    }

    /// <summary>
    /// Only valid on a Tesla instance: the cast throws InvalidCastException for any other
    /// BuildingBase. After payment it refills loadedAmount to teslaLoadedAmountMax.
    /// </summary>
    public ActionResult ReloadTesla()
    {
        GameResource gameResource = GVar.Instance.GetBuildingReloadCost(this);
        if (GVar.Instance.user.CanAfford(gameResource))
        {
            GVar.Instance.user.UseResource(gameResource);
            ((Tesla)this).loadedAmount = GVar.Instance.teslaLoadedAmountMax;

            if (GVar.Instance.loadFromNet)
            {
                NetClient.SendCommand("ReloadTesla", id);
            }

            return ActionResult.Ok;
        }
        else
        {
            return ActionResult.NotEnoughSupplies;
        }
    }
	
	/// <summary>
	/// buildingSupportedActions holds one flag set per building type, indexed by the enum's int
	/// value. The test needs every bit of action: with an entry of Harvest | Upgrade, Harvest gives
	/// true but Harvest | Store gives false.
	/// </summary>
	public bool DoesSupport(BuildingActions action)
	{
		return (GVar.Instance.buildingSupportedActions[(int)buildingType] & action) == action;
	}
	
	public BuildingActions GetBuildingActions()
	{
		return GVar.Instance.buildingSupportedActions[(int)buildingType];
	}
	
	public virtual int GetStoreAmount()
	{
		return 0;
	}
	
	public virtual int GetStoreAmountAtLevel(byte levelToCheck)
	{
		return 0;
	}
    
    /// <summary>
    /// Unit lists are indexed by the current level. Types that train nothing get a one-element
    /// array holding NONE.
    /// </summary>
    public UnitBase.UnitType[] GetSupportedTrainingUnits()
    {
    	UnitBase.UnitType[] units = null;
    	
    	switch (buildingType)
    	{
    		case Base.BuildingType.Barracks:
				units = GVar.Instance.barracksTrainingUnits[level];
				break;
			case Base.BuildingType.Hangar:
				units = GVar.Instance.hangarTrainingUnits[level];
				break;
			case Base.BuildingType.VehicleFactory:
				units = GVar.Instance.vehicleFactoryTrainingUnits[level];
				break;
			case Base.BuildingType.EliteBarracks:
				units = GVar.Instance.eliteBarracksTrainingUnits[level];
				break;
			default:
				units = new UnitBase.UnitType[] {UnitBase.UnitType.NONE};
				break;
    	}
    	return units;
    }
    
    /// <summary>
    /// Returns the configured list, or a one-element NONE array for types without an entry.
    /// </summary>
    public UnitBase.UnitType[] GetAllPossibleTrainingUnits()
    {
		if (GVar.Instance.allPossibleBuildingTrainingUnits.ContainsKey(buildingType))
		{
			return GVar.Instance.allPossibleBuildingTrainingUnits[buildingType];
		}
		else
		{
			UnitBase.UnitType[] unitBase = new UnitBase.UnitType[1];
			unitBase[0] = UnitBase.UnitType.NONE;
			
			return unitBase;
		}
    }
    
    /// <summary>
    /// Looks up the unit list for level+1 and returns its last entry. Returns NONE at maximum level
    /// and for types that do not train.
    /// </summary>
    public UnitBase.UnitType GetUnitThatBuildingUpgradeUnlocks()
    {
		byte nextLevel = level;
		nextLevel++;
		if (nextLevel > GVar.Instance.GetBuildingMaxLevel(buildingType))
    	{
    		return UnitBase.UnitType.NONE;
    	}
    	
    	UnitBase.UnitType[] units = new UnitBase.UnitType[] {UnitBase.UnitType.NONE};
    	
    	switch (buildingType)
    	{
    		case Base.BuildingType.Barracks:
				units = GVar.Instance.barracksTrainingUnits[nextLevel];
				break;
			case Base.BuildingType.Hangar:
				units = GVar.Instance.hangarTrainingUnits[nextLevel];
				break;
			case Base.BuildingType.VehicleFactory:
				units = GVar.Instance.vehicleFactoryTrainingUnits[nextLevel];
				break;
			case Base.BuildingType.EliteBarracks:
				units = GVar.Instance.eliteBarracksTrainingUnits[nextLevel];
				break;
    	}
    	return units[units.Length-1];
	}
    
    /// <summary>
    /// Accumulates across several steals until ReduceStolenResources clears it.
    /// </summary>
    public void AddAmountStolenFromResourceBuilding(float amount)
    {
    	attackNegationAmount += amount;
    }
    
    /// <summary>
    /// Subtracts stolen resources from what is collectable and restarts accrual. GetHarvestAmount
    /// already includes uncollectedAmount, so storing the reduced total there and moving
    /// lastTimeHarvested to now carries the remainder forward. Example: a harvest of 400 with 150.7
    /// stolen leaves 250, since the stolen amount is truncated to 150.
    /// </summary>
    public void ReduceStolenResources()
    {
		int harvestAmount = GetHarvestAmount();
        
        uncollectedAmount = harvestAmount - (int)attackNegationAmount;
        
        if(uncollectedAmount < 0)
        {
        	uncollectedAmount = 0;
        }
        
        lastTimeHarvested = GVar.Instance.timestamp;
        attackNegationAmount = 0;
    }
    
    /// <summary>
    /// Matches the cap of 20 applied in DoOneLevelArmourUpgrade.
    /// </summary>
    public bool HasBuildingReachedMaxArmourLevel()
    {
    	return 20 == armourLevel;
    }
    
    /// <summary>
    /// Excludes decorations, the construction yard, every mine type and the four single-player
    /// buildings; InitializeForBattle gives these no armour.
    /// </summary>
    public bool IsArmourUpgradeBuilding()
    {	
    	return !isDecoration && 
    	buildingType!=Base.BuildingType.ConstructionYard &&
		  buildingType!=Base.BuildingType.AAMine&&
             buildingType!=Base.BuildingType.APMine&&
             buildingType!=Base.BuildingType.ATMine&&
             buildingType!=Base.BuildingType.EMPMine&&
             buildingType!=Base.BuildingType.SinglePlayerBuildingLargeS &&
             buildingType!=Base.BuildingType.SinglePlayerBuildingLargeW &&
             buildingType!=Base.BuildingType.SinglePlayerBuildingSmallS &&
             buildingType!=Base.BuildingType.SinglePlayerBuildingSmallW;
    }
    
    /// <summary>
    /// Virtual so subclasses can report their own name.
    /// </summary>
    public virtual string GetClassName()
    {
    	return typeof(BuildingBase).Name;
    }
    
    /// <summary>
    /// The column is pos modulo the side size and the row is pos divided by it. Example: with a
    /// side of 40, pos 85 gives column 5 and row 2.
    /// </summary>
    public BuildingBaseMapCheck GetMapCheck()
    {
        return new BuildingBaseMapCheck(id, pos % HqMap.worldSideSize, pos / HqMap.worldSideSize);
    }
    
    /// <summary>
    /// Computed once as half the configured size. If that comes out as 0, the lookup repeats on
    /// every call.
    /// </summary>
    public float GetBuildingAreaRadius()
    {
        if (buildingAreaRadius==0f)
        {
            buildingAreaRadius = GVar.Instance.GetBuildingSize(buildingType) / 2;
        }
        return buildingAreaRadius;
    }
    
    public void SetOrderNumberStringInEditor(string numberString)
    {
		orderNumberStringInEditor = numberString;
    }
    
    public string GetOrderNumberStringInEditor()
    {
		return orderNumberStringInEditor;
    }
    
    private string orderNumberStringInEditor = string.Empty;
    
    /// <summary>
    /// Battle state for one building: current and starting health and armour, and what the most
    /// recent hit stole. It reads type, level and armour level from its owning BuildingBase, so the
    /// back-reference must be set before TakeHit, ResetHealth or DestroyNow.
    /// </summary>
    public class BattleStats 
	{
		private BuildingBase buildingBase;
		
		private float health;
		private float originalHealth;
		private float armor;
		private float originalArmor;
		
		public bool isResurrectionStarted = false;
		
		/// <summary>
		/// 999999 is a placeholder until a real value is written; ResetHealth restores it.
		/// </summary>
		public float healthAfterBattle = 999999f;
		/// <summary>
		/// Updated to the current health after every hit that reaches the damage step.
		/// </summary>
		private float tempHealthAfterBattle = 999999f;
		
		/// <summary>
		/// These three are zeroed at the start of each TakeHit and filled only when that hit
		/// destroys the building.
		/// </summary>
		public float coinsStolenInMostRecentAttack;
		public float suppliesStolenInMostRecentAttack;
		public float generalStolenInMostRecentAttack;
		
		public BattleStats(BuildingBase buildingBase)
		{
			this.buildingBase = buildingBase;
		}
		
		public BattleStats()
		{
		}
		
		public float GetHealth()
		{
			return health;
		}
		
		public void SetHealth(float health)
		{
			this.health = health;	
		}
		
		public float GetOriginalHealth()
		{
			return originalHealth;
		}
		
		public float GetArmor()
		{
			return armor;
		}
		
		public void SetArmor(float armor)
		{
			this.armor = armor;	
		}
		
		public float GetOriginalArmor()
		{
			return originalArmor;
		}
		
		public float GetTempHealthAfterBattle()
		{
			return tempHealthAfterBattle;
		}
		
		public void SetBuildingBase(BuildingBase buildingBase)
		{
			this.buildingBase = buildingBase;	
		}
		
		/// <summary>
		/// Adopts the argument as owner only when none is set. Health and armour are read from the
		/// argument either way: health from type and level, and armour only for armour-upgrade
		/// buildings.
		/// </summary>
		public void InitializeForBattle(BuildingBase buildingBase)
		{
			if (this.buildingBase == null)
			{
				this.buildingBase = buildingBase;					
			}
				
			health = GVar.Instance.GetBuildingHealth(buildingBase.buildingType, buildingBase.level);
			originalHealth = health;
			
			armor = 0;
			if (buildingBase.IsArmourUpgradeBuilding())
				armor = GVar.Instance.GetBuildingArmourPoints(buildingBase.armourLevel);
			
			originalArmor = armor;
		}
		
		/// <summary>
		/// Restores full health and armour from the owner's type, level and armour level, whatever
		/// the building type. It resets healthAfterBattle to its placeholder and zeroes the current
		/// base's largestBuildingsDestroyedPercentage.
		/// </summary>
		public void ResetHealth()
		{
			health = GVar.Instance.GetBuildingHealth(buildingBase.buildingType, buildingBase.level);
			originalHealth = health;
			
			armor = GVar.Instance.GetBuildingArmourPoints(buildingBase.armourLevel);
			originalArmor = armor;
			healthAfterBattle = 999999f;
			
			GVar.Instance.GetCurrentBase().largestBuildingsDestroyedPercentage = 0;
		}
		
		/// <summary>
		/// Applies one hit and returns true only for the hit that destroys the building; nothing
		/// happens once the battle has ended or the building is already destroyed. Damage comes
		/// from the unit or, when unitBase is null, from the battle card. It then passes through
		/// the bonus, reduction and unit-against-building factors, is capped at health plus armour,
		/// and is taken from armour before health. Destruction removes the building from the map
		/// and records steals, achievements, daily missions and a server command.
		/// </summary>
		public bool TakeHit(UnitBase unitBase, float damageBonus, BattleCardBase.CardType cardType, float damageReduction)
		{
            if (GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Ended)
				return false;
			
			if (buildingBase.buildingState == BuildingState.Destroyed)
				return false;
			
			coinsStolenInMostRecentAttack = 0;
			suppliesStolenInMostRecentAttack = 0;
			generalStolenInMostRecentAttack = 0;

			float damage = 0;
			if(unitBase!=null)
			{	
				damage = GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(GVar.Instance.GetUnitDamage(unitBase.unitType, GVar.Instance.GetPlayerBase().GetDamageLevelOfUnit(unitBase.unitType, unitBase.slot)), 
					                                                                                       GVar.Instance.GetUnitDamageType(unitBase.unitType), 
					                                                                                       GVar.Instance.GetBuildingClassType(buildingBase.buildingType));
				
				// These four unit types deal half damage to buildings.
				if ((unitBase.unitType == UnitBase.UnitType.Gunship) || (unitBase.unitType == UnitBase.UnitType.MissileTank) || (unitBase.unitType == UnitBase.UnitType.AttackHelicopter) || (unitBase.unitType == UnitBase.UnitType.Drone))
				{
					damage *= 0.5f;
				}
				
				if (GVar.Instance.battleController.IsBluePrintBoostOn(BlueprintBonusType.AttackBoost))
	            {
	                BlueprintBoost boostToCheck = GVar.Instance.user.GetBlueprintBoostData(BlueprintBonusType.AttackBoost);

	                if (boostToCheck != null)
	                {
	                    // Blueprint bonusFactor is a percentage, so a value of 20 multiplies
	                    // damage by 1.2.
	                    damage *= (1 + 0.01f * boostToCheck.bonusFactor);
	                }
	            }
			}
			else
			{
				damage = GVar.Instance.GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().GetBattleCardLevel(cardType));

                // The artillery strike effect is split across its shells, so each shell hit deals
                // an equal share. Example: an effect of 300 with 3 shells deals 100 per hit.
                if (cardType == BattleCardBase.CardType.ArtilleryStrike)
                    damage *= 1f / GVar.Instance.artilleryStrikeShellCount;
				
				// A card hit starts the battle if it is not already running.
				if (GVar.Instance.battleController.currentBattleState != BattleController.BattleState.Started)
					GVar.Instance.battleController.StartBattle();
			}
			
			// damageBonus is a fraction: 0.25 multiplies damage by 1.25. Zero or negative bonuses
			// are ignored.
			if (damageBonus > 0)
				damage *= 1 + damageBonus;
			
            // damageReduction is a direct multiplier, not a fraction removed: 0.8 keeps 80% of the
            // damage and 0 cancels it. A negative value skips this step.
            if (damageReduction >= 0)
            {
                damage *= damageReduction;
            }
			
	    	if(unitBase != null)
	    	{
				if(unitBase.unitType == UnitBase.UnitType.Paratrooper || unitBase.unitType == UnitBase.UnitType.Drone)
				{
					if(buildingBase != null)
					{
						if(buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest) || buildingBase.DoesSupport(BuildingBase.BuildingActions.Store))
						{
							// Paratroopers and drones each use their own factor against buildings
							// that harvest or store.
							damage *= (unitBase.unitType == UnitBase.UnitType.Paratrooper) ? GVar.Instance.paratroopersResourceBuildingDamageFactor : GVar.Instance.droneResourceBuildingDamageFactor;
						}
					}
				}
			}

			if (unitBase != null && unitBase.unitType == UnitBase.UnitType.Jetpack && buildingBase != null)
			{
				if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest) || buildingBase.DoesSupport(BuildingBase.BuildingActions.Store))
				{
					damage *= GVar.Instance.jetPackResourceBuildingDamageFactor;
				}
			}
			
			// Listed defence types get an extra jetpack factor, on top of any resource-building
			// factor applied above.
			if (unitBase != null && unitBase.unitType == UnitBase.UnitType.Jetpack && buildingBase != null)
			{
				if ((buildingBase.buildingType == Base.BuildingType.Bunker) 
				|| (buildingBase.buildingType == Base.BuildingType.ATGun) 
				|| (buildingBase.buildingType == Base.BuildingType.AABattery) 
				|| (buildingBase.buildingType == Base.BuildingType.Turret) 
				|| (buildingBase.buildingType == Base.BuildingType.SniperTower) 
				|| (buildingBase.buildingType == Base.BuildingType.Mortar) 
				|| (buildingBase.buildingType == Base.BuildingType.Reserve) 
				|| (buildingBase.buildingType == Base.BuildingType.Tesla))
				{
					damage *= GVar.Instance.jetpackDefenceBuildingDamageFactor;
				}
			}
			
			
			if(buildingBase.buildingState != BuildingState.Destroyed)
			{
				// Capping at health plus armour keeps the debug figure and the armour split within
				// what the building has left.
				damage = Math.Min(damage, health + armor);
				
				if(BuildHelper.useHitDamageDebug)
				{
					ControllerHelper.inGameGUIController.DebugHitDamage(damage.ToString(), 
	                                                ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(buildingBase.id).position, 
	                                                GUIHelper.debugHitColor, 
	                                                GUIHelper.debugHitEndAlpha, 
	                                                GUIHelper.debugHitDuration, 
	                                                0.0f);
				}
				
				// Armour absorbs first. Example: health 100, armour 30 and damage 50 leave armour
				// 0 and health 80; damage 20 leaves armour 10 and health 100.
				if (armor > 0)
				{
					if (armor < damage)
					{
						damage -= armor;
						armor = 0;
					}
					else
					{
						armor -= damage;
						damage = 0;
					}
				}
				
				if (damage > 0)
				{
					health -= damage;
				}
				
				tempHealthAfterBattle = health;
			}
			
			if(GVar.Instance.loadFromNet && GVar.Instance.useOldBuildingDamageCommands)
			{
				int isUnitParam = -1; // indicates that building is attacking by battle card
				
				if(unitBase !=null)
				{
					isUnitParam = unitBase.id;
				}
				
				NetClient.SendBuildingDamageCommand(buildingBase.id, isUnitParam, damageBonus, cardType, damageReduction, health);// health is sent to the server to be checked.
			}
			
			if(health <= 0.001f && buildingBase.buildingState != BuildingState.Destroyed) // hack for floating point issues. somewhere there is healtg like "-0.000023" and then the buiding is never removed..
			{
				// Written to the field directly, bypassing SetBuildingState.
				buildingBase.buildingState = BuildingState.Destroyed;
				
				GVar.Instance.playerMap.GetCurrentMap().RemoveBuilding(buildingBase.id);

                if (buildingBase.buildingType == Base.BuildingType.HQ)
                {
                    float coinsStolen = 0;
                    float suppliesStolen = 0;

                    // For the HQ, the battle controller reports coins and supplies stolen through
                    // out parameters. For other buildings it returns a single stolen amount.
                    GVar.Instance.battleController.HQDestroyed(out coinsStolen, out suppliesStolen);
                    
                    coinsStolenInMostRecentAttack = coinsStolen;
                    suppliesStolenInMostRecentAttack = suppliesStolen;
					
					if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.MoneyGrab, (int)coinsStolen);
						GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.StealSteel, (int)suppliesStolen);
						
						GVar.Instance.dailyMissionAgent.RemoveXCounterFromTask(DailyMissionType.StealCoins, (int)coinsStolen);
						GVar.Instance.dailyMissionAgent.RemoveXCounterFromTask(DailyMissionType.StealSteel, (int)suppliesStolen);
					}
					
					if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						GVar.Instance.user.GiveXp(buildingBase.level);
					}
                } 
                else
				{
                    float stolenResourceAmount = GVar.Instance.battleController.BuildingDestroyed(
                                                                                    buildingBase.buildingType,
                                                                                    buildingBase.id);
					
					if (buildingBase.buildingType == Base.BuildingType.OilWell || 
					    buildingBase.buildingType == Base.BuildingType.SupplyFactory)
					{
						// Only production buildings record the steal, so ReduceStolenResources can
						// later remove it from their collectable amount.
						buildingBase.AddAmountStolenFromResourceBuilding(stolenResourceAmount);
					}                                               
					
					generalStolenInMostRecentAttack = stolenResourceAmount;
					
					// Achievement and daily-mission counts apply only to multiplayer attacks while
					// the map mode is EnemyHq.
					if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						
						if (buildingBase.buildingType == Base.BuildingType.OilWell ||
						buildingBase.buildingType == Base.BuildingType.Vault)
						{
							GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.MoneyGrab, (int)stolenResourceAmount);
							GVar.Instance.dailyMissionAgent.RemoveXCounterFromTask(DailyMissionType.StealCoins, (int)stolenResourceAmount);
						}
						else if (buildingBase.buildingType == Base.BuildingType.SupplyFactory ||
						buildingBase.buildingType == Base.BuildingType.SupplyDepot)
						{
							GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.StealSteel, (int)stolenResourceAmount);
							GVar.Instance.dailyMissionAgent.RemoveXCounterFromTask(DailyMissionType.StealSteel, (int)stolenResourceAmount);
						}
					}
				}
				
				
				if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
				{
					if (buildingBase.buildingType == Base.BuildingType.Bunker)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.BunkerBuster);
					}
					else if (buildingBase.buildingType == Base.BuildingType.HQ)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.CriticalStrike);
					}
					else if (buildingBase.buildingType == Base.BuildingType.AABattery)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.AntiAntiAir);
					}
					else if (buildingBase.buildingType == Base.BuildingType.SniperTower)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.TowerToppler);
					}
					else if (buildingBase.buildingType == Base.BuildingType.Tesla)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.IMetEdison);
					}
				}
				
				if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
				{
					// Only the first matching category counts: a building that harvests is never
					// also counted as storage, HQ or defence. Defence here means a maximum damage
					// above 0.1.
					if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest))
					{
						GVar.Instance.dailyMissionAgent.RemoveOneCounterFromTask(DailyMissionType.DestroyCollectors, false);
					}
					else if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Store))
					{
						GVar.Instance.dailyMissionAgent.RemoveOneCounterFromTask(DailyMissionType.DestroyStorageBuildings, false);
					}
					else if (buildingBase.buildingType == Base.BuildingType.HQ)
					{
						GVar.Instance.dailyMissionAgent.RemoveOneCounterFromTask(DailyMissionType.DestroyHQs, false);
					}
					else if (GVar.Instance.GetBuildingMaxDamage(buildingBase.buildingType) > 0.1f)
					{
						GVar.Instance.dailyMissionAgent.RemoveOneCounterFromTask(DailyMissionType.DestroyDefenciveBuildings, false);
					}
				}
				
				if(GVar.Instance.loadFromNet)
				{
					NetClient.SendCommand("BuildingDestroyed", buildingBase.id);
				}
				
				return true;
			}
			
			return false;
		}
        
        /// <summary>
        /// Destroys the building at once, whatever its health: it zeroes health and armour, marks
        /// the building destroyed and removes it from the map. It then runs steal and achievement
        /// steps like those in TakeHit's destruction branch. It does nothing for a building already
        /// destroyed.
        /// </summary>
        public void DestroyNow()
        {
            if (buildingBase.buildingState != BuildingState.Destroyed)
            {
                buildingBase.battleStats.SetHealth(0);
                buildingBase.battleStats.SetArmor(0);

                buildingBase.buildingState = BuildingState.Destroyed;

                GVar.Instance.playerMap.GetCurrentMap().RemoveBuilding(buildingBase.id);

                if (buildingBase.buildingType == Base.BuildingType.HQ)
                {
                    float stolenCoinsRatio = 0;
                    float stolenSuppliesRatio = 0;

                    GVar.Instance.battleController.HQDestroyed(out stolenCoinsRatio, out stolenSuppliesRatio);
                    coinsStolenInMostRecentAttack = stolenCoinsRatio;
                    suppliesStolenInMostRecentAttack = stolenSuppliesRatio;
					
					if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						
						GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.MoneyGrab, (int)stolenCoinsRatio);
						GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.StealSteel, (int)stolenSuppliesRatio);
						
					}
					
					if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						GVar.Instance.user.GiveXp(buildingBase.level);
					}
                } 
                else
				{
                    float stolenResourceAmount = GVar.Instance.battleController.BuildingDestroyed(
                                                                                    buildingBase.buildingType,
                                                                                    buildingBase.id);
					if (buildingBase.buildingType == Base.BuildingType.OilWell || 
					    buildingBase.buildingType == Base.BuildingType.SupplyFactory)
					{
						buildingBase.AddAmountStolenFromResourceBuilding(stolenResourceAmount);
					} 
					
					generalStolenInMostRecentAttack = stolenResourceAmount;
					
					if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
					{
						
						if (buildingBase.buildingType == Base.BuildingType.OilWell ||
						buildingBase.buildingType == Base.BuildingType.Vault)
						{
							GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.MoneyGrab, (int)stolenResourceAmount);
						}
						else if (buildingBase.buildingType == Base.BuildingType.SupplyFactory ||
						buildingBase.buildingType == Base.BuildingType.SupplyDepot)
						{
							GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.StealSteel, (int)stolenResourceAmount);
						}
					}
				}
				
				if (!GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
				{
					if (buildingBase.buildingType == Base.BuildingType.Bunker)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.BunkerBuster);
					}
					else if (buildingBase.buildingType == Base.BuildingType.HQ)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.CriticalStrike);
					}
					else if (buildingBase.buildingType == Base.BuildingType.AABattery)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.AntiAntiAir);
					}
					else if (buildingBase.buildingType == Base.BuildingType.SniperTower)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.TowerToppler);
					}
					else if (buildingBase.buildingType == Base.BuildingType.Tesla)
					{
						GVar.Instance.achievementAgent.AddOneToAchievement(AchievementType.IMetEdison);
					}
				}
            }
        }
    }
    
	/// <summary>
	/// Single-bit values, so buildingSupportedActions can combine several per building type with
	/// bitwise OR for DoesSupport to test.
	/// </summary>
	[Flags]
	public enum BuildingActions : int
	{
		None = 0,
		Harvest = 1 << 0,
		Train = 1 << 1,
		Upgrade = 1 << 2,
		Store = 1 << 4,
		FinishUpgradeNow = 1 << 6,
		FinishBuildingNow = 1 << 7,
		FinishTrainingNow = 1 << 8,
		Boost = 1 << 9,
		SelectDefence = 1 << 10,
		Develop = 1 << 12,
		Reinforcement = 1 << 13,
		SelectShoot = 1 << 14,
		Reload = 1 << 16,
		Research = 1 << 17,
	}
	
    /// <summary>
    /// Destroyed is final for SetBuildingState. Mines get Hiding when asked to become Active, and
    /// turrets do too unless forced.
    /// </summary>
    public enum BuildingState
    {
        Idle,
        Active,
        Hiding, 
        Destroyed,
		Inactive,
		TutorialOwnBaseAttack,
    }
}
