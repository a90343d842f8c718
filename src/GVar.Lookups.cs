/*
 * Answers game-data queries from shared property tables for buildings, decorations, units,
 * destroyables, battle cards and blueprint bonuses, and keeps some per-player state: two reward
 * bags for cleared obstacles and a timer that regrows trees and stumps. Most building lookups try
 * the building table first, then the decoration table, and fall back to a sentinel (0, -1, None or
 * an empty string) that differs from method to method, so callers must know which one to test for.
 * LoadCsvAndForceInit must run before any lookup: it fills the tables from CSV, rebuilds the
 * achievement and daily-mission agents and then forces Init to create fresh user, base, enemy and
 * battle controller objects. The building damage-type and unit class-type lookups build lazy array
 * caches on first use, so they depend on the tables already being loaded.
 */
using System;
using System.Collections.Generic;

/**
 * Here we can find:
 *   - Data mainly from CSVs file
 *   - Formulas to accessory object specific properties
 */
public partial class GVar
{
    #region DailyMissions
    /// <summary>
    /// Fetches the DailyMissions CSV text through CSVInitHelper, passing the table type and
    /// CSVDefaultValues.dailyMissionsCSV, and hands the text to CSVParser.
    /// </summary>
    public void InitDailyMissionItems()
    {
		// parse csv content of DailyMissions
		string csvContent = this.CSVInitHelper(CSVType.DailyMissions, CSVDefaultValues.dailyMissionsCSV);
		CSVParser.ParseDailyMissionsCSV(csvContent);
    }
    #endregion

    #region Blueprint Bonus

    /// <summary>
    /// Stores one blueprint bonus entry under its type; because this assigns through the indexer, a
    /// repeated type overwrites the earlier entry instead of throwing.
    /// </summary>
    public void InitBlueprintBonusItem(BlueprintBonusType bbt, CSVArrayElement[] elements)
    {
        GVar.Instance.blueprintBonusProperties[bbt] = new BlueprintProperties(elements);
    }

    /// <summary>
    /// Same CSVInitHelper-then-CSVParser pattern as the daily missions, here for the blueprint
    /// bonus table.
    /// </summary>
    public void InitBlueprintBonusProperties()
    {
        // parse csv content of blueprintBonus
		string csvContent = this.CSVInitHelper(CSVType.BlueprintBonus, CSVDefaultValues.blueprintBonusCSV);
		CSVParser.ParseBluePrintCSV(csvContent);    
    }
    #endregion

    /// <summary>
    /// Decorations have no entry in buildingProperties, so they are reported as max level 1; a type
    /// in neither table gives 0.
    /// </summary>
    public byte GetBuildingMaxLevel(Base.BuildingType buildingType)
    {
        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetMaxLevel();
        }
        
        // try decorations
        if (decorationProperties.ContainsKey(buildingType))
        {
        	// Presumption: all decorations only have level 1
            return 1;
        }

        // no match
        return 0;
    }

    /// <summary>
    /// hqLevel is 1-based: HQ level 1 reads index 0 of the max-amount array, and a level of 0 or
    /// beyond the array length throws IndexOutOfRangeException. A type in neither table returns 0,
    /// which callers cannot tell apart from a table value of 0.
    /// </summary>
    public byte GetBuildingMaxAmountInHqLevel(Base.BuildingType buildingType, byte hqLevel)
    {
        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetMaxAmount()[hqLevel - 1];
        }
        
        // try decorations
        if (decorationProperties.ContainsKey(buildingType))
        {
            return decorationProperties[buildingType].GetMaxAmount()[hqLevel - 1];
        }

        // no match
        return 0;
    }

    /// <summary>
    /// Same building-then-decoration lookup; GameResource.ResourceType.None when neither table has
    /// the type.
    /// </summary>
    public GameResource.ResourceType GetBuildingCostResourceType(Base.BuildingType buildingType)
    {
        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetCostResourceType();
        }

        // try decorations
        if (decorationProperties.ContainsKey(buildingType))
        {
            return decorationProperties[buildingType].GetCostResourceType();
        }

        // no match
        return GameResource.ResourceType.None;
    }

    /// <summary>
    /// Only the building table holds build times, so decorations and unknown types both get -1.
    /// </summary>
    public int GetBuildingBuildTimeInSeconds(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetBuildTimeInSeconds();

        return -1;
    }

    /// <summary>
    /// ConstructionYard is checked before the tables because its medal price grows with the number
    /// already built. Example: with 2 yards in playerBase the price asked for is
    /// GetConstructionYardMedalsCost(3). Other types use the building or decoration table, or -1 on
    /// no match.
    /// </summary>
    public int GetBuildingBuildPrice(Base.BuildingType buildingType)
    {
        // special case for ConstructionYard
        if (buildingType == Base.BuildingType.ConstructionYard)
        {
            return GetConstructionYardMedalsCost(playerBase.CountConstructionYards() + 1); //CountConstructionYards: returns actual count of yards -> in the price calculation it needs to count plus the yard we want to build.
        }
        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetBuildPrice();
        }

        // try decorations
        if (decorationProperties.ContainsKey(buildingType))
        {
            return decorationProperties[buildingType].GetBuildPrice();
        }

        // no match
        return -1;
    }

    /// <summary>
    /// Same ConstructionYard rule as GetBuildingBuildPrice, with the price paired with the Medals
    /// resource type; other types take their cost from the building or decoration table, or
    /// GameResource.None().
    /// </summary>
    public GameResource GetBuildingBuildCost(Base.BuildingType buildingType)
    {
        // special case for ConstructionYard
        if (buildingType == Base.BuildingType.ConstructionYard)
        {
            return new GameResource(GetConstructionYardMedalsCost(playerBase.CountConstructionYards() + 1), GameResource.ResourceType.Medals); //CountConstructionYards: returns actual count of yards -> in the price calculation it needs to count plus the yard we want to build.
        }
        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetBuildCost();
        }

        // try decorations
        if (decorationProperties.ContainsKey(buildingType))
        {
            return decorationProperties[buildingType].GetBuildCost();
        }

        // no match
        return GameResource.None();
    }

    /// <summary>
    /// Retrieves the xp level required to unlock a decoration
    /// </summary>
    /// <param name="buildingType">The type of the decoration</param>
    /// <returns>The required xp level</returns>
    public byte GetDecorationXpUnlockLevel(Base.BuildingType buildingType)
    {
        // Ordinary buildings have no entry in decorationProperties and so also return 0.
        if (decorationProperties.ContainsKey(buildingType))
            return decorationProperties[buildingType].GetXpLevelRequirement();

        return 0;
    }

    /**
     * Building boost related from BuildingProperties
     */
    public int GetBuildingBoostTimeInSeconds(Base.BuildingType buildingType)
    {
        // Decorations and unknown types both get -1 here.
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetBoostTimeInSeconds();

        return -1;
    }

    public int GetBuildingBoostPrice(Base.BuildingType buildingType, byte buildingLevel)
    {
        // Unlike the boost time, a type without a building entry gets a price of 0, not -1.
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetBoostPrice(buildingLevel);

        return 0;
    }

    public GameResource GetBuildingBoostCost(Base.BuildingType buildingType, byte buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetBoostCost(buildingLevel);

        return GameResource.None();
    }

    /**
     * Building build prerequisite in general
     */
    public byte GetBuildingBuildMinimumHqLevel(Base.BuildingType buildingType)
    {
        // Decorations and unknown types both leave the requirement at 0.
        byte buildPrerequisite = 0;

        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            buildPrerequisite = buildingProperties[buildingType].GetBuildPrerequisite();
        }

        return buildPrerequisite;
    }

    /**
     * Building upgrade related from BuildingProperties
     */
    public int GetBuildingUpgradeTimeInSeconds(Base.BuildingType buildingType, int buildingLevel)
    {
        // buildingLevel is passed through unchanged to the building table; -1 when the type has no
        // building entry.
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetUpgradeTimeInSeconds(buildingLevel);

        return -1;
    }

    /// <summary>
    /// Same pattern as the upgrade time, -1 on no match.
    /// </summary>
    public int GetBuildingUpgradePrice(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
            return buildingProperties[buildingType].GetUpgradePrice(buildingLevel);

        return -1;
    }

    /// <summary>
    /// Get the cost to upgrade the given building given the different requirements
    /// </summary>
    /// <param name="buildingType">The building type</param>
    /// <param name="buildingLevel">The building level</param>
    /// <returns>The cost to visualize in the game preview</returns>
    public GameResource GetBuildingUpgradeCost(Base.BuildingType buildingType, int buildingLevel)
    {

        // Decorations and unknown types get GameResource.None().
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetUpgradeCost(buildingLevel);
        }

        return GameResource.None();
    }

    /**
     * Building upgrade prerequisite in general
     */
    /// <summary>
    /// For a given building type, and the next level, return the prerequisite to upgrade the buildings
    /// </summary>
    /// <param name="buildingType">The building type</param>
    /// <param name="level">The next level</param>
    /// <remarks> Mainly an accessor</remarks>
    /// <returns>The required HQ level to upgrade the next level building</returns>
    public byte GetBuildingUpgradeMinimumHqLevel(Base.BuildingType buildingType, int level)
    {
        // Starts at 0, which is also what decorations and unknown types return.
        byte updateReq = 0;

        // try buildings
        if (buildingProperties.ContainsKey(buildingType))
        {
            updateReq = buildingProperties[buildingType].GetUpgradePrerequisite(level);
        }

        return updateReq;
    }

    /// <summary>
    /// Returns the cost of the rearm action for the given building at the given level
    /// </summary>
    /// <param name="buildingType">The building type</param>
    /// <param name="buildingLevel">The current building level</param>
    /// <returns>The cost of the rearm action for the given building</returns>
    public GameResource GetBuildingRearmCost(Base.BuildingType buildingType, int buildingLevel)
    {
        // Only the four mine types have a rearm cost; every other type returns GameResource.None()
        // even when it has a building entry.
        if (buildingType == Base.BuildingType.AAMine || buildingType == Base.BuildingType.APMine
            || buildingType == Base.BuildingType.ATMine || buildingType == Base.BuildingType.EMPMine)
        {
            if (buildingProperties.ContainsKey(buildingType))
            {
                return buildingProperties[buildingType].GetRearmCost(buildingLevel);
            }
        }

        return GameResource.None();
    }

    /// <summary>
    /// Return the cost to reload the given building
    /// </summary>
    /// <param name="bb">The building</param>
    /// <remarks>
    /// Try to make this method building independent (to minimize the instance convert)
    /// </remarks>
    /// <returns>The reload cost of the building</returns>
    public GameResource GetBuildingReloadCost(BuildingBase bb)
    {
        // Only Tesla buildings are priced here, and the cast to Tesla below relies on this type
        // check; every other building returns GameResource.None().
        if (bb.buildingType == Base.BuildingType.Tesla && buildingProperties.ContainsKey(bb.buildingType))
        {
            // Get the full reload costs
            var result = buildingProperties[bb.buildingType].GetReloadCost(bb.level);

            // Get the missing count
            int missingCount = teslaLoadedAmountMax - ((Tesla)bb).loadedAmount;

            // If we have less than 0 then turn into 0
            if (missingCount < 0)
                missingCount = 0;

            // Divide both parts and calculate the reload cost
            double civizCost = (double)missingCount / (double)teslaLoadedAmountMax;

            // Reduce the reload cost and return
            result.amount = (int)Math.Floor(result.amount*civizCost);
            // The amount returned is floor(full cost × missing charges / teslaLoadedAmountMax).
            // Example: teslaLoadedAmountMax 10, loadedAmount 4 and a full cost of 250 give
            // missingCount 6, factor 0.6 and 150; a loadedAmount above the maximum is clamped to a
            // cost of 0.
            return result;
        }

        return GameResource.None();
    }

    /// <summary>
    /// Gets the full reload cost of a given building
    /// </summary>
    /// <param name="buildingType">The type of the building</param>
    /// <param name="level">The building level</param>
    /// <returns>The reload cost</returns>
    public GameResource GetBuildingFullReloadCost(Base.BuildingType buildingType, int level)
    {
        // Unlike GetBuildingReloadCost this ignores the charge state and building type and returns
        // the level's full reload cost; a miss gives a default-constructed GameResource rather
        // than GameResource.None().
        if (buildingProperties.ContainsKey(buildingType))
        {
            var result = buildingProperties[buildingType].GetReloadCost(level);
            return result;
        }

        return new GameResource();
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingHealth(Base.BuildingType buildingType, int buildingLevel)
    {
        // While halfHitpointsTest is set every building reports half its table health, e.g. 1000
        // becomes 500.
        if (buildingProperties.ContainsKey(buildingType))
        {
            // DEBUG: halfing the hitpoints
            if (halfHitpointsTest)
            {
                return buildingProperties[buildingType].GetHealth(buildingLevel) / 2.0f;
            }

            return buildingProperties[buildingType].GetHealth(buildingLevel);
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingMaxHealth(Base.BuildingType buildingType)
    {
        // Max health is the health at the level from GetMaxLevel, halved under the same
        // halfHitpointsTest flag.
        if (buildingProperties.ContainsKey(buildingType))
        {
            // DEBUG: halfing the hitpoints
            if (halfHitpointsTest)
            {
                return buildingProperties[buildingType].GetHealth((buildingProperties[buildingType].GetMaxLevel())) / 2.0f;
            }

            return buildingProperties[buildingType].GetHealth((buildingProperties[buildingType].GetMaxLevel()));
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingDamage(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetDamage(buildingLevel);
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingMaxDamage(Base.BuildingType buildingType)
    {
        // Damage at the type's maximum level; unlike health, no halfHitpointsTest halving applies.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetDamage((buildingProperties[buildingType].GetMaxLevel()));
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingSingleTargetDamage(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSingleTargetDamage(buildingLevel);
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingSingleTargetMaxDamage(Base.BuildingType buildingType)
    {
        // Same max-level lookup as GetBuildingMaxDamage, for single-target damage.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSingleTargetDamage((buildingProperties[buildingType].GetMaxLevel()));
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingSingleTargetDamageFactor(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSingleTargetDamageFactor(buildingLevel);
        }

        return -1;
    }

    // Type: float, -1: no match, n: <normal value>
    public float GetBuildingSingleTargetDamageMaxFactor(Base.BuildingType buildingType)
    {
        // Same max-level lookup, for the single-target damage factor.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSingleTargetDamageFactor((buildingProperties[buildingType].GetMaxLevel()));
        }

        return -1;
    }

    // Type: float
    public float GetBuildingShootingCooldownBetweenShots(Base.BuildingType buildingType)
    {
        // The firing stats below read 0 for decorations and unknown types, so those behave as
        // having no cooldown, shot count, range or area radius.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetShootingCooldownBetweenShots();
        }

        return 0;
    }

    // Type: int
    public int GetBuildingRepeatingFireShotsCount(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetRepeatingFireShotsCount();
        }

        return 0;
    }

    // Type: float
    public float GetBuildingShootingCooldownBetweenRepeatingFire(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetShootingShootingCooldownBetweenRepeatingFire();
        }

        return 0;
    }

    // Type: float
    public float GetBuildingShootingDistance(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetShootingDistance();
        }

        return 0;
    }

    // Type: float
    public float GetBuildingAreaDamageRadius(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetAreaDamageRadius();
        }

        return 0;
    }

    // Type: Base.DamageType
    public Base.DamageType GetBuildingDamageType(Base.BuildingType buildingType)
    {
        // On the first call a lookup array is filled from buildingProperties, so this must not run
        // before the building table is loaded; entries added to the table afterwards are not
        // picked up. Index 0 and types without a building entry map to NONE.
        if (!isBuildingDamageTypeCacheDone)
        {
            buildingDamageTypeCache = new Base.DamageType[72];
            buildingDamageTypeCache[0] = Base.DamageType.NONE;

            for (int i = 1; i < (int)72; ++i)
            {
                if (buildingProperties.ContainsKey((Base.BuildingType)i))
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

        // A type whose numeric value is past the end of the cache falls back to NONE instead of
        // throwing.
        if (buildingDamageTypeCache.Length > (int)buildingType)
        {
            return buildingDamageTypeCache[(int)buildingType];
        }

        return Base.DamageType.NONE;
    }

    // Type: int
    public int GetBuildingAnimationPlaybackFPSIdle(Base.BuildingType buildingType)
    {
        // Idle FPS falls back to -1 for an unknown type, while the shoot FPS below falls back to
        // 10.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetPlaybackFPSIdle();
        }

        return -1;
    }

    // Type: int
    public int GetBuildingAnimationPlaybackFPSShoot(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetPlaybackFPSShoot();
        }

        return 10;
    }

    // Type: string, empty: no match, '<dir>/xxx': texture path
    public string GetBuildingTextureStringPart01(Base.BuildingType buildingType, int buildingLevel)
    {
        // This and the eight getters below read texture, sprite and sprite-prefix strings for
        // parts 01 to 03 at the given level; each returns String.Empty for a type with no building
        // entry.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetTextureStringPart01(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, '<dir>/xxx': sprite path, 'xxxx/yyyy[0:5]': sprite path
    public string GetBuildingSpriteStringPart01(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpriteStringPart01(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, 'vvvvvv': sprite prefix
    public string GetBuildingSpritePrefixStringPart01(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpritePrefixStringPart01(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, '<dir>/xxx': texture path
    public string GetBuildingTextureStringPart02(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetTextureStringPart02(buildingLevel);
        }

        return String.Empty;
    }

    //  Type: string, empty: no match, '<dir>/xxx': sprite path, 'xxxx/yyyy[0:5]': sprite path
    public string GetBuildingSpriteStringPart02(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpriteStringPart02(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, 'vvvvvv': sprite prefix
    public string GetBuildingSpritePrefixStringPart02(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpritePrefixStringPart02(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, '<dir>/xxx': texture path
    public string GetBuildingTextureStringPart03(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetTextureStringPart03(buildingLevel);
        }

        return String.Empty;
    }

    //  Type: string, empty: no match, '<dir>/xxx': sprite path, 'xxxx/yyyy[0:5]': sprite path
    public string GetBuildingSpriteStringPart03(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpriteStringPart03(buildingLevel);
        }

        return String.Empty;
    }

    // Type: string, empty: no match, 'vvvvvv': sprite prefix
    public string GetBuildingSpritePrefixStringPart03(Base.BuildingType buildingType, int buildingLevel)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetSpritePrefixStringPart03(buildingLevel);
        }

        return String.Empty;
    }

    // Type: float
    public float GetBuildingShootingLightDistanceFactorFromCenter(Base.BuildingType buildingType)
    {
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetShootingLightDistanceFactorFromCenter();
        }

        return 0;
    }

    // Type: Base.ObjectClassType
    public Base.ObjectClassType GetBuildingClassType(Base.BuildingType buildingType)
    {
        // NONE for decorations and unknown types.
        if (buildingProperties.ContainsKey(buildingType))
        {
            return buildingProperties[buildingType].GetBuildingClassType();
        }

        return Base.ObjectClassType.NONE;
    }

    // Type: integer, armorLevel: 1-20
    public int GetBuildingArmourPoints(int armorLevel)
    {
        // Level n reads index n - 1 of reinforcementArmourPoints, so level 1 reads index 0; levels
        // outside the range read 0 points.
        if (armorLevel < 1 || armorLevel > 20)
        {
            return 0;
        }
        return this.reinforcementArmourPoints[armorLevel - 1];
    }

    // Type: int, gem price, armorLevel: the current armor level then we calculate the price for the next level if it's >20 then max level already reached
    //  so return the price is 0
    public int GetNextLevelBuildingArmourPrice(byte armorLevel)
    {
        // The argument is the current level, so the price of level n + 1 is read. Example: a
        // current level of 0 reads reinforcementPrice[0]; a current level of 20 becomes 21 and
        // returns 0.
        armorLevel++; //current level +1 = next level
        if (armorLevel > 20)
        {
            return 0;
        }
        return this.reinforcementPrice[armorLevel - 1];
    }

    // Type: byte, hq level, armor level
    public byte GetBuildingArmourHqLevelRequirement(byte armorLevel)
    {
        // Same range and index mapping as GetBuildingArmourPoints; outside the range the HQ
        // requirement is 0.
        if (armorLevel < 1 || armorLevel > 20)
        {
            return 0;
        }
        return this.reinforcementHqLevelRequirement[armorLevel - 1];
    }

    // Type: integer, amount required for transport
    public int GetUnitWeightValue(UnitBase.UnitType unitType)
    {
        // -1 when the unit type has no entry.
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetWeightValue();
        }

        return -1;
    }

    // Type: Base.ObjectClassType
    public Base.ObjectClassType GetUnitClassType(UnitBase.UnitType unitType)
    {
        // On the first call a class-type array for unit type values 0 to 14 is filled from
        // unitProperties, so that table must be loaded by then; later changes to it are not
        // reflected in the cache.
        if (!isUnitClassTypeCacheDone)
        {
            unitClassTypeCache = new Base.ObjectClassType[15]; // 14 + 1(MAX)

            for (int i = 0; i < (int)15; ++i)
            {
                if (unitProperties.ContainsKey((UnitBase.UnitType)i))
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

        // A unit type whose value is past the end of the cache falls back to NONE.
        if (unitClassTypeCache.Length > (int)unitType)
        {
            return unitClassTypeCache[(int)unitType];
        }

        return Base.ObjectClassType.NONE;
    }

    // Type: int, seconds of training, -1: no match
    public int GetUnitTrainingTimeInSeconds(UnitBase.UnitType unitType, int unitSizeLevel)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetTrainTimeInSeconds();
        }

        return -1;
    }

    // Type: byte, number of unit size levels
	public byte GetUnitSizeMaxLevel(UnitBase.UnitType unitType)
	{
		// Uses the length of the training-amount array, so a type with no entry reports 1, the
		// length of the one-element fallback in GetUnitTrainingAmounts.
		return (byte)this.GetUnitTrainingAmounts(unitType).Length;
	}

    // Type: float, hitpoints: normal value, -1f: no match
    public float GetUnitHealth(UnitBase.UnitType unitType, int healthLevel)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            // Health grows geometrically per level: base × unitHealthIncreaseModifier^(level - 1).
            // Example: base 100, modifier 1.1 and level 3 give 100 × 1.21 = 121; level 1 gives the
            // base value.
            return unitProperties[unitType].GetBaseHealth() * (float)Math.Pow(unitHealthIncreaseModifier, healthLevel - 1);
        }

        return -1f;
    }

    // Type: float, damage: normal value, -1f: no match
    public float GetUnitDamage(UnitBase.UnitType unitType, int damageLevel)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            // Same geometric growth as health, using unitDamageIncreaseModifier.
            return unitProperties[unitType].GetBaseDamage() * (float)Math.Pow(unitDamageIncreaseModifier, damageLevel - 1);
        }

        return -1f;
    }

    // Type: float, speed: normal value, -1f: no match
    public float GetUnitSpeed(UnitBase.UnitType unitType, int speedLevel)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            // Same geometric growth as health, using unitSpeedIncreaseModifier.
            return unitProperties[unitType].GetBaseMoveSpeed() * (float)Math.Pow(unitSpeedIncreaseModifier, speedLevel - 1);
        }

        return -1f;
    }

    /// <summary>
    /// The type is checked against unitProperties, but the size is read from unitTrainingAmounts at
    /// the 1-based unitLevel; a level of 0 or past the array end throws.
    /// </summary>
    public float GetUnitSize(UnitBase.UnitType unitType, int unitLevel)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return this.GetUnitTrainingAmounts(unitType)[unitLevel - 1]; 
        }

        return -1f;
    }

    // Type: float
    public float GetUnitShootingCooldownBetweenShots(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetShootingCooldownBetweenShots();
        }

        return 0;
    }

    // Type: int
    public int GetUnitRepeatingFireShotsCount(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetRepeatingFireShotsCount();
        }

        return 0;
    }

    // Type: float
    public float GetUnitShootingCooldownBetweenRepeatingFire(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetShootingCooldownBetweenRepeatingFire();
        }

        return 0;
    }

    // Type: float
    public float GetUnitShootingDistance(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetShootingDistance();
        }

        return 0;
    }

    // Type: float
    public float GetUnitAreaDamageRadius(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetAreaDamageRadius();
        }

        return 0;
    }

    // Type: Base.DamageType
    public Base.DamageType GetUnitDamageType(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetDamageType();
        }

        return Base.DamageType.NONE;
    }

    // Type: int
    public int GetUnitAnimationPlaybackFPSIdle(UnitBase.UnitType unitType)
    {
        // Every unit animation FPS getter falls back to 10 for an unknown type.
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetPlaybackFPSIdle();
        }

        return 10;
    }

    // Type: int
    public int GetUnitAnimationPlaybackFPSMove(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetPlaybackFPSMove();
        }
		
        return 10;
    }

    // Type: int
    public int GetUnitAnimationPlaybackFPSDie(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetPlaybackFPSDie();
        }

        return 10;
    }

    // Type: int
    public int GetUnitAnimationPlaybackFPSShoot(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetPlaybackFPSShoot();
        }

        return 10;
    }

    // Type: int
    public int GetUnitAnimationPlaybackFPSShootWait(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetPlaybackFPSShootWait();
        }

        return 10;
    }

    // Type: float
    public float GetUnitShootingLightDistanceFactorFromCenter(UnitBase.UnitType unitType)
    {
        if (unitProperties.ContainsKey(unitType))
        {
            return unitProperties[unitType].GetShootingLightDistanceFactorFromCenter();
        }

        return 0;
    }

	/// <summary>
	/// selection is 1-based; a selection of 0 or past the array end throws, while an unknown type
	/// returns 0.
	/// </summary>
	public byte GetUnitTrainingAmountInSelection(UnitBase.UnitType unitType, int selection)
	{
		if (this.unitTrainingAmounts.ContainsKey(unitType))
		{
			return this.unitTrainingAmounts[unitType][selection-1];
		}
		else
		{
			return 0;
		}
	}

	public byte[] GetUnitTrainingAmounts(UnitBase.UnitType unitType)
	{
		// An unknown type gets a new one-element array holding 0, so callers always receive a
		// non-null array with at least one element.
		if (this.unitTrainingAmounts.ContainsKey(unitType))
		{
			return this.unitTrainingAmounts[unitType];
		}
		else
		{
			return new byte[1];
		}
	}

    /// <summary>
    /// The destroyable lookups return None, or -1 for price and time, when the type has no entry.
    /// </summary>
    public GameResource.ResourceType GetDestructionCostResourceType(DestroyableBase.DestroyableType destroyableType)
    {
        if (destroyableProperties.ContainsKey(destroyableType))
        {
            return destroyableProperties[destroyableType].GetCostResourceType();
        }

        return GameResource.ResourceType.None;
    }

    // Type: int
    public int GetDestructionPrice(DestroyableBase.DestroyableType destroyableType)
    {
        if (destroyableProperties.ContainsKey(destroyableType))
        {
            return destroyableProperties[destroyableType].GetDestructPrice();
        }

        return -1;
    }

    // Type: int, seconds of destruct
    public int GetDestructionTimeInSeconds(DestroyableBase.DestroyableType destroyableType)
    {
        if (destroyableProperties.ContainsKey(destroyableType))
        {
            return destroyableProperties[destroyableType].GetDestructTimeInSeconds();
        }

        return -1;
    }

    #region giftbag
    /// <summary>
    /// Builds a bag of maxDestroyableAmount slots. For each reward index i, giftBagRewards[i]
    /// copies of i are written in order, and the whole array is then shuffled. Example:
    /// giftBagRewards {3, 1} writes 0, 0, 0, 1 before the shuffle. The counts must not add up to
    /// more than maxDestroyableAmount, and any slots left over stay 0, which reads the same as
    /// reward index 0.
    /// </summary>
    public byte[] GenerateNewGiftBag()
    {
        byte[] result = new byte[maxDestroyableAmount];
        int index = 0;

        for (byte i = 0; i < giftBagRewards.Length; i++)
			for (byte j = 0; j < giftBagRewards[i]; j++)
            {
            	result[index] = i;
            
            	index++;
            }

        // shuffle
        EnumHelper.Shuffle(result);

        return result;
    }

    /// <summary>
    /// Removes and returns the front entry by loading the bag into the Queue azok, dequeuing once
    /// and copying the rest into a new array that is assigned back through ref. A null or empty bag
    /// logs a message, returns 0 and leaves the reference unchanged.
    /// </summary>
    private byte PickFirstItemFromGiftBag(ref byte[] giftBack)
    {
        if (giftBack == null || giftBack.Length < 1)
        {
            DebugText("Nothing left in giftbag, cannot Pick first item!!!");
            return 0;
        }

        Queue<byte> azok = new Queue<byte>(giftBack);
        byte first = azok.Dequeue();

        // Setting the reference to null rather than to an empty array marks the bag as used up;
        // PickFromGiftBags and InitGiftBagsIfNeeded both test for null.
        if (azok.Count == 0)
        {
            giftBack = null;
            return first;
        }

        giftBack = new byte[azok.Count];
        azok.CopyTo(giftBack, 0);

        return first;
    }

    /// <summary>
    /// Draws from the first bag until it becomes null, then from the second; with both null it
    /// returns 0.
    /// </summary>
    public byte PickFromGiftBags()
    {
        if (user.firstGiftBag != null)
        {
            return PickFirstItemFromGiftBag(ref user.firstGiftBag);
        }
        else if (user.secondGiftBag != null)
        {
            return PickFirstItemFromGiftBag(ref user.secondGiftBag);
        }
        else
        {
            // cannot pick back up, both of gift bags are null
            return 0;
        }
    }

    /// <summary>
    /// Initializes the gift bag if needed.
    /// </summary>
    public void InitGiftBagsIfNeeded()
    {
        // Keeps two bags ready. If both are null, two new bags are made. If only the first is
        // null, the second moves into its place and a new second bag is made, so draws continue
        // from the older bag. If only the second is null, it alone is regenerated. With both
        // present nothing changes.
        if (user.firstGiftBag == null && user.secondGiftBag == null)
        {
            // set both
            user.firstGiftBag = GenerateNewGiftBag();
            // Each bag is generated and shuffled on its own, so the two bags hold independent
            // orders.
            user.secondGiftBag = GenerateNewGiftBag();
        }
        else if (user.firstGiftBag == null && user.secondGiftBag != null)
        {
            // update first
            user.firstGiftBag = user.secondGiftBag;
            user.secondGiftBag = GenerateNewGiftBag();
        }
        else if (user.firstGiftBag != null && user.secondGiftBag == null)
        {
            // update second
            user.secondGiftBag = GenerateNewGiftBag();
        }
    } 
    #endregion

	#region Regenerating Destroyables

	/// <summary>
	/// Generates the 8 hours passed treesAndStumps.
	/// </summary>
	/// <returns>The generated treesAndStumps</returns>
	public List<DestroyableBase> GenerateTreesAndStumps()
	{
		List<DestroyableBase> newTreesStumps = new List<DestroyableBase>();
		
		// Elapsed time since lastTreeGenerationTime is measured on the UTC clock and cut into
		// whole 8-hour steps; each step tries to add one regrown destroyable.
		TimeSpan span = System.DateTime.UtcNow - GVar.Instance.user.lastTreeGenerationTime;
		int tree8HourDivision = 0;
		// The (int) cast applies to TotalHours before the division: 19.5 hours gives 19 / 8 = 2
		// steps, and exactly 8 hours gives none.
		if (span.TotalHours > 8) tree8HourDivision = (int)span.TotalHours / 8;
		// One Random instance serves every step of this call.
		System.Random rand = new System.Random();

		while(tree8HourDivision > 0)
		{
			// Steps taken while the base already holds 50 or more destroyables still count down,
			// so they add nothing.
			if(GVar.Instance.playerBase.baseDestroyables.Count < 50)
			{
                DestroyableBase newDestroyable = TryToCreateRandomRegeneratedDestroyable(rand);
				// When TryToCreateRandomRegeneratedDestroyable returns null the loop stops early,
				// and the timer below is still moved forward.
				if(newDestroyable == null)
				{
					GVar.Instance.DebugText("Couldn't add tree!");
					break;
				}

				newTreesStumps.Add(newDestroyable);
			}
			
			tree8HourDivision--;
		}

		// The timer moves only when more than 8 hours have passed, so shorter gaps keep
		// accumulating. Leftover hours, cut to whole hours, are kept by backdating the timer: with
		// 19.5 hours elapsed the remainder 3.5 becomes 3, and lastTreeGenerationTime is set to now
		// minus 3 hours.
		if (span.TotalHours > 8)
		{
			double reminder = span.TotalHours % 8;
			// The rest of hours will be kept for the next time
			GVar.Instance.user.lastTreeGenerationTime = System.DateTime.UtcNow 
					+ new TimeSpan(-(int)reminder, 0, 0);
			
			GVar.Instance.DebugText("Setting tree regeneration timer to: " + GVar.Instance.user.lastTreeGenerationTime);
		}

		return newTreesStumps;
	}
	#endregion

    #region Battle Cards

    /// <summary>
    /// NONE rows are skipped. Dictionary.Add throws ArgumentException if the same card type is
    /// added twice, so each type can be loaded only once.
    /// </summary>
    public void InitBattleCardProperty(BattleCardBase.CardType ct, CSVArrayElement arrayElement, string[] developmentPrices, string[] upgradePrices, string[] upgradeFactors)
    {
        if (ct == BattleCardBase.CardType.NONE)
        {
            return;
        }
        battleCardProperties.Add(ct, new BattleCardProperties(arrayElement, developmentPrices, upgradePrices, upgradeFactors));
    }


    public void InitBattleCardProperties()
    {
		// parse csv content of BattleCards
		string csvContent = this.CSVInitHelper(CSVType.BattleCards, CSVDefaultValues.battleCardsCSV);
		CSVParser.ParseBattleCardCSV(csvContent);
    }

    #region Battle Cards Property Getters

    public int GetBattleCardDurationInSeconds(BattleCardBase.CardType cardType, byte level)
    {
        // For EMP, Medic, Armour and Assault, levels above 1 take the duration from the upgrade
        // factor, truncated to int (12.7 becomes 12); level 1 and all other cards use the base
        // duration whatever the level. Every battle-card getter indexes battleCardProperties
        // directly, so a card type that was never loaded throws KeyNotFoundException.
        if (cardType == BattleCardBase.CardType.EMP || cardType == BattleCardBase.CardType.Medic
            || cardType == BattleCardBase.CardType.Armour || cardType == BattleCardBase.CardType.Assault)
        {
            if (level == 1)
            {
                return battleCardProperties[cardType].GetDurationInSeconds();
            }
            else
            {
                return (int)battleCardProperties[cardType].GetUpgradeFactor(level);
            }
        }
        else
        {
            return battleCardProperties[cardType].GetDurationInSeconds();
        }
    }

    public int GetBattleCardDevelopmentTimeInSeconds(BattleCardBase.CardType cardType)
    {
        return battleCardProperties[cardType].GetDevelopmentTimeInSeconds();
    }

    public float GetBattleCardAreaRadius(BattleCardBase.CardType cardType)
    {
        return battleCardProperties[cardType].GetAreaRadius();
    }

    public float GetBattleCardEffectValue(BattleCardBase.CardType cardType, byte level)
    {
       // For ScanJam, Speed and Nuke, levels above 1 use the upgrade factor as the effect value;
       // all other cards always use the base effect value.
       if (cardType == BattleCardBase.CardType.ScanJam || cardType == BattleCardBase.CardType.Speed
            || cardType == BattleCardBase.CardType.Nuke)
        {
            if (level == 1)
            {
                return battleCardProperties[cardType].GetEffectValue();
            }
            else
            {
                return battleCardProperties[cardType].GetUpgradeFactor(level);
            }
        }
        else
        {
            return battleCardProperties[cardType].GetEffectValue();
        }

    }

    public GameResource GetBattleCardPrice(BattleCardBase.CardType cardType, byte ofLevel)
    {
        // Pairs the development price for the given level with the card's cost resource type.
        return new GameResource(battleCardProperties[cardType].GetDevelopmentPrice(ofLevel), battleCardProperties[cardType].GetCostResourceType());
    }

    public GameResource GetBattleCardUpgradeCost(BattleCardBase.CardType cardType, byte nextLevel)
    {
        // Same pairing, using the upgrade price of the level being reached.
        return new GameResource(battleCardProperties[cardType].GetUpgradePrice(nextLevel), battleCardProperties[cardType].GetCostResourceType());
    }
    #endregion

    #endregion

    /// <summary>
    /// With a null baseGVar every table is loaded from CSV in the order below; with a non-null one
    /// loading is skipped and the tables already held are kept. In both cases the agents are
    /// rebuilt and Init is forced to recreate session state.
    /// </summary>
    public void LoadCsvAndForceInit(GVar baseGVar = null)
    {
        if (baseGVar == null)
        {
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
            InitReinforcementProperties();
            InitBlueprintBonusProperties();
        }
        else
        {
            /**
             * No need to duplicate the dictionaries anymore!
             * They are not destroyed, they are just loaded from CSV, once!
             */
        }

        // Cleanup from properties loading (Blueprint bonus had plenty of temporary objects)
        System.GC.Collect();
        
        // A new AchievementAgent replaces any earlier one before InitAchievementItems runs; the
        // daily missions below follow the same order.
        achievementAgent = new AchievementAgent();
        InitAchievementItems();

        dailyMissionAgent = new DailyMissionAgent();
        InitDailyMissionItems();

        // Clearing isStarted makes the Init call below rebuild user, base, enemy and battle
        // controller even if Init has run before.
        isStarted = false;
        Init();
    }

    /// <summary>
    /// The body runs once per isStarted reset; repeated calls do nothing until LoadCsvAndForceInit
    /// clears the flag.
    /// </summary>
    public void Init()
    {
        if (!isStarted)
        {
            isStarted = true;

            user = new User();

            playerBase = new Base();

            enemyUser = new User();
            enemyBase = new Base();

            battleController = new BattleController();

            // timestamp starts at DateTime.MinValue, while lastTimestamp takes the current local
            // time from DateTime.Now, unlike the UTC clock used for tree regeneration.
            timestamp = DateTime.MinValue;

            lastTimestamp = DateTime.Now;
        }
    }
}
