/*
 * Holds the game's lookup tables and turns them into answers. The Init methods pass table text to
 * CSVParser, and the Get methods read per-type dictionaries such as buildingProperties,
 * decorationProperties and unitProperties. When a type has no entry, each Get method falls back to
 * a fixed value such as -1, 0, an empty string or None. Reward bags are byte arrays on user that
 * are filled from giftBagRewards, shuffled and drawn from the front, with the second bag taking
 * over when the first runs out. LoadCsvAndForceInit loads every table, rebuilds the achievement
 * and daily mission agents, then resets and reruns Init, which creates a fresh user, bases and
 * battle controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GVar
{
	/// <summary>
	/// Hands the campaign table text from CSVInitHelper, with the built-in default passed
	/// alongside, to the campaign parser. The general data and daily mission loaders below follow
	/// the same two-step pattern.
	/// </summary>
	public void InitCampaignData()
	{
		string campaignDataString = CSVInitHelper(CSVType.Campaigns, CSVDefaultValues.campaignsCSV);
		CSVParser.ParseCampaignCSV(campaignDataString);
	}
	
	public void InitGeneralData()
	{
		string generalDataString = CSVInitHelper(CSVType.GeneralData, CSVDefaultValues.generalDataCSV);
		CSVParser.ParseGeneralDataCSV(generalDataString);
	}
	
	/// <summary>
	/// Wraps one mission's limits element and rewards element into a DailyMissionItem and registers
	/// it under its type with Instance.dailyMissionAgent. That agent must already exist when this
	/// runs, which is why LoadCsvAndForceInit creates it before parsing the mission table.
	/// </summary>
	public void InitDailyMissionItem(DailyMissionType dmt, CSVArrayElement limitsElement, CSVArrayElement rewardsElement)
	{
		DailyMissionItem dmi = new DailyMissionItem(limitsElement, rewardsElement);
		Instance.dailyMissionAgent.AddNewDailyMissionToDictionary(dmt, dmi);
	}

    public void InitDailyMissionItems()
	{	
		string dailyMissionsDataString = CSVInitHelper(CSVType.DailyMissions, CSVDefaultValues.dailyMissionsCSV);
		CSVParser.ParseDailyMissionsCSV(dailyMissionsDataString);
	}
	
    /// <summary>
    /// Uses the indexer rather than Add, so a second element set for the same bonus type replaces
    /// the first instead of throwing.
    /// </summary>
    public void InitBlueprintBonusItem(BlueprintBonusType bbt, CSVArrayElement[] elements)
    {
        Instance.blueprintBonusProperties[bbt] = new BlueprintProperties(elements);
	}
	
    public void InitBlueprintBonusProperties()
	{
		string blueprintBonusDataString = CSVInitHelper(CSVType.BlueprintBonus, CSVDefaultValues.blueprintBonusCSV);
		CSVParser.ParseBluePrintCSV(blueprintBonusDataString);
	}
	
	/// <summary>
	/// Decorations always report a maximum level of 1. Types found in neither dictionary report 0.
	/// </summary>
	public byte GetBuildingMaxLevel(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetMaxLevel();
		}
		if(decorationProperties.ContainsKey(buildingType))
		{
			return 1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// hqLevel is 1-based: hqLevel 1 reads the first entry of the max-amount array and hqLevel 3
	/// reads index 2. Building entries are checked before decoration entries.
	/// </summary>
	public byte GetBuildingMaxAmountInHqLevel(Base.BuildingType buildingType, byte hqLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetMaxAmount()[hqLevel - 1];
		}
		if(decorationProperties.ContainsKey(buildingType))
		{
			return decorationProperties[buildingType].GetMaxAmount()[hqLevel - 1];
		}
		
		return 0;
	}
	
	public GameResource.ResourceType GetBuildingCostResourceType(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetCostResourceType();
		}
		if(decorationProperties.ContainsKey(buildingType))
		{
			return decorationProperties[buildingType].GetCostResourceType();
		}
		
		return GameResource.ResourceType.None;
	}
	
	/// <summary>
	/// Only buildingProperties is consulted, so decorations and unknown types both get -1. The
	/// boost time, boost price, upgrade and prerequisite lookups below behave the same way.
	/// </summary>
	public int GetBuildingBuildTimeInSeconds(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBuildTimeInSeconds();
		}
		
		return -1;
	}
	
	/// <summary>
	/// A construction yard's price does not come from the tables. It is the medal cost of the next
	/// yard: with two yards already on playerBase, this asks for the cost of the third.
	/// </summary>
	public int GetBuildingBuildPrice(Base.BuildingType buildingType)
	{
		if(buildingType == Base.BuildingType.ConstructionYard)
		{
			return GetConstructionYardMedalsCost(playerBase.CountConstructionYards() + 1);
		}

		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBuildPrice();
		}
		if(decorationProperties.ContainsKey(buildingType))
		{
			return decorationProperties[buildingType].GetBuildPrice();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Mirrors GetBuildingBuildPrice but returns amount and resource type together. A construction
	/// yard is always priced in Medals at the next yard's cost.
	/// </summary>
	public GameResource GetBuildingBuildCost(Base.BuildingType buildingType)
	{
		if(buildingType == Base.BuildingType.ConstructionYard)
		{
			return new GameResource(GetConstructionYardMedalsCost(playerBase.CountConstructionYards() + 1), GameResource.ResourceType.Medals);
		}

		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBuildCost();
		}
		if(decorationProperties.ContainsKey(buildingType))
		{
			return decorationProperties[buildingType].GetBuildCost();
		}
		
		return GameResource.None();
	}
	
	public byte GetDecorationXpUnlockLevel(Base.BuildingType buildingType)
	{
		if(decorationProperties.ContainsKey(buildingType))
		{
			return decorationProperties[buildingType].GetXpLevelRequirement();
		}
		
		return 0;
	}
	
	public int GetBuildingBoostTimeInSeconds(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBoostTimeInSeconds();
		}
		
		return -1;
	}
	
	public int GetBuildingBoostPrice(Base.BuildingType buildingType, byte buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBoostPrice(buildingLevel);
		}
		
		return 0;
	}
	
	public GameResource GetBuildingBoostCost(Base.BuildingType buildingType, byte buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBoostCost(buildingLevel);
		}
		
		return GameResource.None();
	}
	
	/// <summary>
	/// Returns 0 when the type has no building entry, which also covers decorations.
	/// </summary>
	public byte GetBuildingBuildMinimumHqLevel(Base.BuildingType buildingType)
	{
		byte ret = 0;

		if(buildingProperties.ContainsKey(buildingType))
		{
			ret = buildingProperties[buildingType].GetBuildPrerequisite();
		}
		
		return ret;
	}
	
	public int GetBuildingUpgradeTimeInSeconds(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetUpgradeTimeInSeconds(buildingLevel);
		}
		
		return -1;
	}
	
	public int GetBuildingUpgradePrice(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetUpgradePrice(buildingLevel);
		}
		
		return -1;
	}
	
	public GameResource GetBuildingUpgradeCost(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetUpgradeCost(buildingLevel);
		}
		
		return GameResource.None();
	}
	
	/// <summary>
	/// Looks up the HQ level required to upgrade to the given level. Types without a building
	/// entry, including decorations, report 0.
	/// </summary>
	public byte GetBuildingUpgradeMinimumHqLevel(Base.BuildingType buildingType, int level)
	{
		byte ret = 0;

		if(buildingProperties.ContainsKey(buildingType))
		{
			ret = buildingProperties[buildingType].GetUpgradePrerequisite(level);
		}
		
		return ret;
	}
	
	/// <summary>
	/// Only the four mine types can have a rearm cost. Any other type, or a mine without a building
	/// entry, gets GameResource.None().
	/// </summary>
	public GameResource GetBuildingRearmCost(Base.BuildingType buildingType, int buildingLevel)
	{
		if( buildingType == Base.BuildingType.AAMine || 
			buildingType == Base.BuildingType.APMine || 
			buildingType == Base.BuildingType.ATMine ||
			buildingType == Base.BuildingType.EMPMine)
		{
			if(buildingProperties.ContainsKey(buildingType))
			{
				return buildingProperties[buildingType].GetRearmCost(buildingLevel);
			}
		}
		
		return GameResource.None();
	}
	
	/// <summary>
	/// Only a Tesla has a reload cost, and it scales with how far it is from full. For example, if
	/// teslaLoadedAmountMax were 10, loadedAmount 4 and the full cost 150, the missing ratio is
	/// 6/10 and the result is floor(150 × 0.6) = 90. A fully loaded Tesla costs 0.
	/// </summary>
	public GameResource GetBuildingReloadCost(BuildingBase bb)
	{
		if(bb.buildingType == Base.BuildingType.Tesla)
		{
			if(buildingProperties.ContainsKey(bb.buildingType))
			{
				GameResource fullCost = buildingProperties[bb.buildingType].GetReloadCost(bb.level);
				int loadedAmountCount = teslaLoadedAmountMax - ((Tesla)bb).loadedAmount;
				
				// A loaded amount above the maximum would make the count negative, so the count is
				// clamped to 0 and the cost cannot go below zero.
				if(loadedAmountCount < 0)
					loadedAmountCount = 0;
			
				double remainingCostRatio = (double)loadedAmountCount / ((double)teslaLoadedAmountMax);
				// Flooring rounds partial costs down, so 150 × 0.35 = 52.5 becomes 52.
				fullCost.amount = (int)Math.Floor(fullCost.amount * remainingCostRatio); 
				
				return fullCost;
			}
		}
		
		return GameResource.None();
	}
	
	/// <summary>
	/// Returns the unscaled reload cost for any building type with an entry, regardless of loaded
	/// amount. An unknown type gets a default-constructed GameResource rather than
	/// GameResource.None().
	/// </summary>
	public GameResource GetBuildingFullReloadCost(Base.BuildingType buildingType, int level)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			GameResource fullCost = buildingProperties[buildingType].GetReloadCost(level);
			
			return fullCost;
		}
		
		return new GameResource();
	}
	
	/// <summary>
	/// When halfHitpointsTest is set, every health value is divided by 2, so a table value of 800
	/// becomes 400. GetBuildingMaxHealth applies the same halving.
	/// </summary>
	public float GetBuildingHealth(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			if(halfHitpointsTest)
				return (float)buildingProperties[buildingType].GetHealth(buildingLevel) / 2f;
			else
				return (float)buildingProperties[buildingType].GetHealth(buildingLevel);
		}
		
		return -1f;
	}
	
	/// <summary>
	/// Reads the health at the type's maximum level as reported by GetMaxLevel.
	/// </summary>
	public float GetBuildingMaxHealth(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			if(halfHitpointsTest)
				return (float)buildingProperties[buildingType].GetHealth(buildingProperties[buildingType].GetMaxLevel()) / 2f;
			else
				return (float)buildingProperties[buildingType].GetHealth(buildingProperties[buildingType].GetMaxLevel());
		}
		
		return -1f;
	}
	
	/// <summary>
	/// Damage comes straight from the table for the given level and is not affected by
	/// halfHitpointsTest.
	/// </summary>
	public float GetBuildingDamage(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetDamage(buildingLevel);
		}
		
		return -1f;
	}

	/// <summary>
	/// The max-level variants here and below evaluate their per-level getter at GetMaxLevel().
	/// </summary>
	public float GetBuildingMaxDamage(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetDamage(buildingProperties[buildingType].GetMaxLevel());
		}
		
		return -1f;
	}

	public float GetBuildingSingleTargetDamage(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSingleTargetDamage(buildingLevel);
		}
		
		return -1f;
	}
	
	public float GetBuildingSingleTargetMaxDamage(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSingleTargetDamage(buildingProperties[buildingType].GetMaxLevel());
		}
		
		return -1f;
	}

	public float GetBuildingSingleTargetDamageFactor(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSingleTargetDamageFactor(buildingLevel);
		}
		
		return -1f;
	}
	
	public float GetBuildingSingleTargetDamageMaxFactor(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSingleTargetDamageFactor(buildingProperties[buildingType].GetMaxLevel());
		}
		
		return -1f;
	}
	
	/// <summary>
	/// Unknown types get 0 for cooldowns, shot counts, distance and radius, not -1 like the
	/// level-based lookups.
	/// </summary>
	public float GetBuildingShootingCooldownBetweenShots(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetShootingCooldownBetweenShots();
		}
		
		return 0f;
	}
	
	public int GetBuildingRepeatingFireShotsCount(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetRepeatingFireShotsCount();
		}
		
		return 0;
	}

	public float GetBuildingShootingCooldownBetweenRepeatingFire(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetShootingShootingCooldownBetweenRepeatingFire();
		}
		
		return 0f;
	}
	
	public float GetBuildingShootingDistance(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetShootingDistance();
		}
		
		return 0f;
	}
	
	public float GetBuildingAreaDamageRadius(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetAreaDamageRadius();
		}
		
		return 0f;
	}
	
	/// <summary>
	/// Builds a lookup array on the first call, filled from buildingProperties as they stand at
	/// that moment, then answers every later call from the array. Building properties must
	/// therefore be loaded before the first call. Index 0 and types without an entry map to NONE. A
	/// type whose numeric value is 72 or more falls outside the array and gets NONE from the length
	/// check.
	/// </summary>
	public Base.DamageType GetBuildingDamageType(Base.BuildingType buildingType)
	{
		if(!isBuildingDamageTypeCacheDone)
		{
			buildingDamageTypeCache = new Base.DamageType[72];
			
			buildingDamageTypeCache[0] = Base.DamageType.NONE;
			
			// Starts at 1 because index 0 was set to NONE just above.
			for(int i = 1; i < 72; ++i)
			{
				if(buildingProperties.ContainsKey((Base.BuildingType)i))
				{
					buildingDamageTypeCache[i] = buildingProperties[(Base.BuildingType)i].GetDamageType();
				}
				else
				{
					buildingDamageTypeCache[i] = Base.DamageType.NONE;
				}
			}
			
			isBuildingDamageTypeCacheDone = true;
		}
		
		if(buildingDamageTypeCache.Length > (int)buildingType)
		{
			return buildingDamageTypeCache[(int)buildingType];
		}
		
		return Base.DamageType.NONE;
	}
	
	public int GetBuildingAnimationPlaybackFPSIdle(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetPlaybackFPSIdle();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Unknown types get 10 for shoot playback, while idle playback falls back to -1.
	/// </summary>
	public int GetBuildingAnimationPlaybackFPSShoot(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetPlaybackFPSShoot();
		}
		
		return 10;
	}
	
	/// <summary>
	/// Each texture, sprite and sprite prefix name is split into three parts per level. Every part
	/// getter returns String.Empty for a type without a building entry.
	/// </summary>
	public string GetBuildingTextureStringPart01(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetTextureStringPart01(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpriteStringPart01(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpriteStringPart01(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpritePrefixStringPart01(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpritePrefixStringPart01(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingTextureStringPart02(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetTextureStringPart02(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpriteStringPart02(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpriteStringPart02(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpritePrefixStringPart02(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpritePrefixStringPart02(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingTextureStringPart03(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetTextureStringPart03(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpriteStringPart03(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpriteStringPart03(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public string GetBuildingSpritePrefixStringPart03(Base.BuildingType buildingType, int buildingLevel)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetSpritePrefixStringPart03(buildingLevel);
		}
		
		return String.Empty;
	}
	
	public float GetBuildingShootingLightDistanceFactorFromCenter(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetShootingLightDistanceFactorFromCenter();
		}
		
		return 0.0f;
	}
	
	public Base.ObjectClassType GetBuildingClassType(Base.BuildingType buildingType)
	{
		if(buildingProperties.ContainsKey(buildingType))
		{
			return buildingProperties[buildingType].GetBuildingClassType();
		}
		
		return Base.ObjectClassType.NONE;
	}
	
	/// <summary>
	/// Armour levels run from 1 to 20 and are stored 0-based, so level 1 reads index 0. Anything
	/// outside that range gives 0 points.
	/// </summary>
	public int GetBuildingArmourPoints(int armorLevel)
	{
        if(armorLevel < 1 || armorLevel > 20)
		{
			return 0;
		}
		
		return reinforcementArmourPoints[armorLevel - 1];
	}
	
	/// <summary>
	/// Returns the price of the level after the given one: level 3 reads reinforcementPrice[3], the
	/// price of level 4. At level 20 the next level would be 21, so the result is 0, meaning no
	/// further purchase.
	/// </summary>
	public int GetNextLevelBuildingArmourPrice(byte armorLevel)
	{
		armorLevel++;
        if(armorLevel > 20)
		{
			return 0;
		}
		
		return reinforcementPrice[armorLevel - 1];
	}
	
	/// <summary>
	/// Uses the same 1-to-20 range and 0-based indexing as GetBuildingArmourPoints, with 0 outside
	/// the range.
	/// </summary>
	public byte GetBuildingArmourHqLevelRequirement(byte armorLevel)
	{
        if(armorLevel < 1 || armorLevel > 20)
		{
			return 0;
		}
		
		return reinforcementHqLevelRequirement[armorLevel - 1];
	}
	
	public int GetUnitWeightValue(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetWeightValue();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Like the building damage type cache, this fills a 15-entry array once from unitProperties on
	/// the first call and answers from it afterwards. Units must be loaded first, and types outside
	/// indices 0 to 14 get NONE.
	/// </summary>
	public Base.ObjectClassType GetUnitClassType(UnitBase.UnitType unitType)
	{
		if(!isUnitClassTypeCacheDone)
		{
			unitClassTypeCache = new Base.ObjectClassType[15];
			
			for(int i = 0; i < 15; ++i)
			{
				if(unitProperties.ContainsKey((UnitBase.UnitType)i))
				{
					unitClassTypeCache[i] = unitProperties[(UnitBase.UnitType)i].GetClassType();
				}
				else
				{
					unitClassTypeCache[i] = Base.ObjectClassType.NONE;
				}
			}
			
			isUnitClassTypeCacheDone = true;
		}
		
		if(unitClassTypeCache.Length > (int)unitType)
		{
			return unitClassTypeCache[(int)unitType];
		}
		
		return Base.ObjectClassType.NONE;
	}
	
	public int GetUnitTrainingTimeInSeconds(UnitBase.UnitType unitType, int unitSizeLevel)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetTrainTimeInSeconds();
		}
		
		return -1;
	}
	
	/// <summary>
	/// The maximum size level is the number of training amounts. An unknown type gets the
	/// one-element fallback array, so its maximum is 1.
	/// </summary>
	public byte GetUnitSizeMaxLevel(UnitBase.UnitType unitType)
	{
		return (byte)GetUnitTrainingAmounts(unitType).Length;
	}
	
	/// <summary>
	/// Health grows geometrically per level: base × modifier^(level − 1). Level 1 gives the base
	/// value, and with a modifier of 1.1, level 3 gives base × 1.21. Damage and speed below use the
	/// same formula with their own modifiers.
	/// </summary>
	public float GetUnitHealth(UnitBase.UnitType unitType, int healthLevel)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetBaseHealth() * (float)Math.Pow(unitHealthIncreaseModifier, healthLevel - 1);
		}
		
		return -1f;
	}
	
	public float GetUnitDamage(UnitBase.UnitType unitType, int damageLevel)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetBaseDamage() * (float)Math.Pow(unitDamageIncreaseModifier, damageLevel - 1);
		}
		
		return -1f;
	}
	
	public float GetUnitSpeed(UnitBase.UnitType unitType, int speedLevel)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetBaseMoveSpeed() * (float)Math.Pow(unitSpeedIncreaseModifier, speedLevel - 1);
		}
		
		return -1f;
	}
	
	/// <summary>
	/// Checks unitProperties but reads the value from the training amount list, converted to float.
	/// unitLevel is 1-based, so level 2 reads index 1.
	/// </summary>
	public float GetUnitSize(UnitBase.UnitType unitType, int unitLevel)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return GetUnitTrainingAmounts(unitType)[unitLevel - 1];
		}
		
		return -1f;
	}
	
	public float GetUnitShootingCooldownBetweenShots(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetShootingCooldownBetweenShots();
		}
		
		return 0f;
	}
	
	public int GetUnitRepeatingFireShotsCount(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetRepeatingFireShotsCount();
		}
		
		return 0;
	}

	public float GetUnitShootingCooldownBetweenRepeatingFire(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetShootingCooldownBetweenRepeatingFire();
		}
		
		return 0f;
	}
	
	public float GetUnitShootingDistance(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetShootingDistance();
		}
		
		return 0f;
	}
	
	public float GetUnitAreaDamageRadius(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetAreaDamageRadius();
		}
		
		return 0f;
	}
	
	public Base.DamageType GetUnitDamageType(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetDamageType();
		}
		
		return Base.DamageType.NONE;
	}
	
	public int GetUnitAnimationPlaybackFPSIdle(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetPlaybackFPSIdle();
		}
		
		return 10;
	}
	
	public int GetUnitAnimationPlaybackFPSMove(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetPlaybackFPSMove();
		}
		
		return 10;
	}
	
	public int GetUnitAnimationPlaybackFPSDie(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetPlaybackFPSDie();
		}
		
		return 10;
	}
	
	public int GetUnitAnimationPlaybackFPSShoot(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetPlaybackFPSShoot();
		}
		
		return 10;
	}
	
	public int GetUnitAnimationPlaybackFPSShootWait(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetPlaybackFPSShootWait();
		}
		
		return 10;
	}

	public float GetUnitShootingLightDistanceFactorFromCenter(UnitBase.UnitType unitType)
	{
		if(unitProperties.ContainsKey(unitType))
		{
			return unitProperties[unitType].GetShootingLightDistanceFactorFromCenter();
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// selection is 1-based, so selection 1 reads the first training amount. Unknown types give 0.
	/// </summary>
	public byte GetUnitTrainingAmountInSelection(UnitBase.UnitType unitType, int selection)
	{
		if(unitTrainingAmounts.ContainsKey(unitType))
		{
			return unitTrainingAmounts[unitType][selection - 1];
		}
		
		return 0;
	}
	
	/// <summary>
	/// For an unknown type, returns a new one-element array holding 0 instead of null, so callers
	/// can read Length and index 0 without a null check.
	/// </summary>
	public byte[] GetUnitTrainingAmounts(UnitBase.UnitType unitType)
	{
		if(unitTrainingAmounts.ContainsKey(unitType))
		{
			return unitTrainingAmounts[unitType];
		}
		
		return new byte[1];
	}
	
	/// <summary>
	/// The destruction lookups use destroyableProperties and return None or -1 when a destroyable
	/// type has no entry.
	/// </summary>
	public GameResource.ResourceType GetDestructionCostResourceType(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetCostResourceType();
		}
		
		return GameResource.ResourceType.None;
	}
	
	public int GetDestructionPrice(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetDestructPrice();
		}
		
		return -1;
	}
	
	public int GetDestructionTimeInSeconds(DestroyableBase.DestroyableType destroyableType)
	{
		if(destroyableProperties.ContainsKey(destroyableType))
		{
			return destroyableProperties[destroyableType].GetDestructTimeInSeconds();
		}
		
		return -1;
	}

	/// <summary>
	/// Lays each reward index i out giftBagRewards[i] times, in order, then shuffles the array. For
	/// example, rewards {2, 1} give 0, 0, 1 at the front before shuffling. The array has
	/// maxDestroyableAmount slots, so the reward counts must not add up to more than that. Any
	/// slots left over keep the value 0.
	/// </summary>
	public byte[] GenerateNewGiftBag()
	{
		byte[] newBag = new byte[maxDestroyableAmount];
		
		int count = 0;
		for(byte i = 0; i < giftBagRewards.Length; ++i)
		{
			for(byte j = 0; j < giftBagRewards[i]; ++j)
			{
				newBag[count] = i;
				++count;
			}
		}
		
		EnumHelper.Shuffle<byte>(newBag);
		
		return newBag;
	}
	
	/// <summary>
	/// Removes and returns the front entry by rebuilding the array without it. When the last entry
	/// is taken, the bag is set to null; PickFromGiftBags and InitGiftBagsIfNeeded rely on null to
	/// mean an empty bag. A null or empty input logs a message and returns 0 without changing
	/// anything.
	/// </summary>
	private byte PickFirstItemFromGiftBag(ref byte[] giftBack)
	{
		if(giftBack == null || giftBack.Length < 1)
		{
			DebugText("Nothing left in giftbag, cannot Pick first item!!!");
			return 0;
		}
		
		Queue<byte> tempQueue = new Queue<byte>(giftBack);
		byte returnValue = tempQueue.Dequeue();
		
		if(tempQueue.Count == 0)
		{
			giftBack = null;
			return returnValue;
		}
		
		giftBack = new byte[tempQueue.Count];
		tempQueue.CopyTo(giftBack, 0);
		
		return returnValue;
	}
	
	/// <summary>
	/// Draws from the first bag while it exists, then from the second. With both bags null, it
	/// returns 0.
	/// </summary>
	public byte PickFromGiftBags()
	{
		if(user.firstGiftBag != null)
		{
			return PickFirstItemFromGiftBag(ref user.firstGiftBag);
		}
		else if(user.secondGiftBag != null)
		{
			return PickFirstItemFromGiftBag(ref user.secondGiftBag);
		}
		
		return 0;
	}
	
	/// <summary>
	/// Keeps two bags on hand. If both are missing, it creates two. If only the first is missing,
	/// the second moves up to first and a fresh second bag is generated, so draws keep their
	/// existing order. If only the second is missing, just that one is regenerated.
	/// </summary>
	public void InitGiftBagsIfNeeded()
	{
		if(user.firstGiftBag == null && user.secondGiftBag == null)
		{
			user.firstGiftBag = GenerateNewGiftBag();
			user.secondGiftBag = GenerateNewGiftBag();
		}
		else if(user.firstGiftBag == null && user.secondGiftBag != null)
		{
			user.firstGiftBag = user.secondGiftBag;
			user.secondGiftBag = GenerateNewGiftBag();
		}
		else if(user.firstGiftBag != null && user.secondGiftBag == null)
		{
			user.secondGiftBag = GenerateNewGiftBag();
		}
	}
	
	/// <summary>
	/// Adds one regrown destroyable for each whole eight-hour span since
	/// user.lastTreeGenerationTime: 20 hours gives 2 and 7 hours gives 0. It returns the new
	/// destroyables, and the list is empty when nothing was due.
	/// </summary>
	public List<DestroyableBase> GenerateTreesAndStumps()
	{
		List<DestroyableBase> ret = new List<DestroyableBase>();
		
		TimeSpan diff = DateTime.UtcNow - Instance.user.lastTreeGenerationTime;
		int generationCount = 0;
		
		if(diff.TotalHours > (double)8)
		{
			generationCount = (int)diff.TotalHours / (int)8;
		}
		
        // A single Random is created before the loop and shared by every attempt, so successive
        // attempts in the same call draw different values.
        System.Random random = new System.Random();
        
        for(; generationCount > 0 ; --generationCount)
        {
            // The base's destroyable count is checked on every pass. A pass where the base already
            // holds 50 or more adds nothing.
            if(Instance.playerBase.baseDestroyables.Count < 50)
            {
                DestroyableBase destroyable = TryToCreateRandomRegeneratedDestroyable(random);
                
                // A null result stops all remaining generations for this call. Those generations
                // are not carried over, because the timer below is still moved forward.
                if(destroyable == null)
                {
                    GVar.Instance.DebugText("Couldn't add tree!");
                    break;
                }

                ret.Add(destroyable);
            }
        }
		
		// The timer is set so that the leftover part of the last span still counts. With 20 hours
		// elapsed, the remainder is 4, so lastTreeGenerationTime becomes now minus 4 hours and the
		// next tree is due in 4 hours. The cast to int drops fractions, so a remainder of 4.7
		// moves the timer back 4 hours.
		if(diff.TotalHours > (double)8)
		{
			//Reset the TreeGenerationTimer to when next destroyable would be added
			double remainder = diff.TotalHours % (double)8;
			Instance.user.lastTreeGenerationTime = DateTime.UtcNow + new TimeSpan((int)(-remainder), 0, 0);
			
			Instance.DebugText("Setting tree regeneration timer to: " + Instance.user.lastTreeGenerationTime);
		}
		
		return ret;
	}

	/// <summary>
	/// Skips the NONE card type. Because it uses Dictionary.Add, registering the same card type
	/// twice throws ArgumentException.
	/// </summary>
	public void InitBattleCardProperty(BattleCardBase.CardType ct, CSVArrayElement arrayElement, string[] developmentPrices, string[] upgradePrices, string[] upgradeFactors)
    {
        BattleCardProperties battleCardProperties;

        if (ct == BattleCardBase.CardType.NONE)
            return;

        battleCardProperties = new BattleCardProperties(arrayElement, developmentPrices, upgradePrices, upgradeFactors);

        this.battleCardProperties.Add(ct, battleCardProperties);
    }

    public void InitBattleCardProperties()
    {
        string battleCardsDataString = CSVInitHelper(CSVType.BattleCards, CSVDefaultValues.battleCardsCSV);
        CSVParser.ParseBattleCardCSV(battleCardsDataString);
    }

	/// <summary>
	/// For EMP, Medic, Armour and Assault, level 1 uses the base duration and any higher level uses
	/// that level's upgrade factor, truncated to whole seconds. Every other card returns the base
	/// duration at every level. Like all battle card lookups here, it indexes the dictionary
	/// directly, so a card type without an entry throws KeyNotFoundException.
	/// </summary>
	public int GetBattleCardDurationInSeconds(BattleCardBase.CardType cardType, byte level)
    {
		if( cardType == BattleCardBase.CardType.EMP ||
			cardType == BattleCardBase.CardType.Medic ||
			cardType == BattleCardBase.CardType.Armour ||
			cardType == BattleCardBase.CardType.Assault)
		{
			if(level == 1)
			{
				return battleCardProperties[cardType].GetDurationInSeconds();
			}
			
			return (int)battleCardProperties[cardType].GetUpgradeFactor(level);
		}

		return battleCardProperties[cardType].GetDurationInSeconds();
    }


    public int GetBattleCardDevelopmentTimeInSeconds(BattleCardBase.CardType cardType)
    {
        return battleCardProperties[cardType].GetDevelopmentTimeInSeconds();
    }

    public float GetBattleCardAreaRadius(BattleCardBase.CardType cardType)
    {
        return battleCardProperties[cardType].GetAreaRadius();
    }

    /// <summary>
    /// For Camo, Speed and Nuke, level 1 uses the base effect value and higher levels use that
    /// level's upgrade factor directly. Other cards always return the base value.
    /// </summary>
    public float GetBattleCardEffectValue(BattleCardBase.CardType cardType, byte level)
    {
		if( cardType == BattleCardBase.CardType.Camo ||
			cardType == BattleCardBase.CardType.Speed ||
			cardType == BattleCardBase.CardType.Nuke)
		{
			if(level == 1)
			{
				return battleCardProperties[cardType].GetEffectValue();
			}
			
			return battleCardProperties[cardType].GetUpgradeFactor(level);
		}
		
        return battleCardProperties[cardType].GetEffectValue();
    }

    /// <summary>
    /// The amount is the development price for the given level, and the resource type is the card's
    /// cost type from the same entry.
    /// </summary>
    public GameResource GetBattleCardPrice(BattleCardBase.CardType cardType, byte ofLevel)
    {
        return new GameResource(battleCardProperties[cardType].GetDevelopmentPrice(ofLevel), battleCardProperties[cardType].GetCostResourceType());
    }

    /// <summary>
    /// Priced by the level being upgraded to, using the upgrade price list instead of the
    /// development price list.
    /// </summary>
    public GameResource GetBattleCardUpgradeCost(BattleCardBase.CardType cardType, byte nextLevel)
    {
        return new GameResource(battleCardProperties[cardType].GetUpgradePrice(nextLevel), battleCardProperties[cardType].GetCostResourceType());
    }

    /// <summary>
    /// Only a null argument triggers table loading; with any other value, this step is skipped and
    /// the rest still runs. The achievement and daily mission agents are always recreated and
    /// refilled, and clearing isStarted before calling Init forces a fresh user, bases and battle
    /// controller.
    /// </summary>
    public void LoadCsvAndForceInit(GVar baseGVar)
	{
		if (baseGVar == null) {
			InitBuildingMaxAmount();
			InitBuildingProperties();
			InitUnitProperties();
			
			InitUnitUpdateProperties();
			InitUnitPriceProperties();
			InitDestroyableProperties();
			
			InitGeneralData();
			
			InitBattleCardProperties();
			InitCampaignData();
			
			InitUnitUpgradeHqProperties();

            InitBattleCardUpgradeHqProperties();

            InitDecorationProperties();

            InitLeagueRewardProperties();

            InitReinforcementProperties(); //This must be inited after general data

            InitBlueprintBonusProperties();
        }
		else
		{
		}
		
		// Forces a garbage collection after the tables have been built.
		GC.Collect();
		
		achievementAgent = new AchievementAgent();
		InitAchievementItems();
		
		// The agent must exist before InitDailyMissionItems runs, because InitDailyMissionItem
		// registers each mission with Instance.dailyMissionAgent.
		dailyMissionAgent = new DailyMissionAgent();
		InitDailyMissionItems();
		
		isStarted = false;
		Init();
	}

	/// <summary>
	/// Runs its setup only once while isStarted stays true. Later calls do nothing until
	/// LoadCsvAndForceInit clears the flag.
	/// </summary>
	public void Init()
	{
		if(!isStarted)
		{
			isStarted = true;

			user = new User();
			playerBase = new Base();

			enemyUser = new User();
			enemyBase = new Base();

			battleController = new BattleController();
			
			// timestamp starts at DateTime.MinValue while lastTimestamp takes the current local
			// time, so the two start out different.
			timestamp = DateTime.MinValue;
			lastTimestamp = DateTime.Now;
		}
	}
}
