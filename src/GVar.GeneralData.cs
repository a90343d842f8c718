/*
 * Reads game tuning values from a parsed table into GVar fields. Each row is a string array, and
 * each value is found by its key string in column 0. Block values sit in the rows after their key
 * row, one value per row. Single values sit in column 1 of the key row. FindLineNumber shares the
 * lastReadGeneralDataLine cursor across lookups, so keys listed in the same order as the reads are
 * found by checking only the next two rows. The rest keeps campaign definitions in a list, sends
 * table text to CSVParser and registers daily mission items with the mission agent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class GVar
{
    /// <summary>
    /// Fills every tuning field from one parsed table. Block values are read only when their key is
    /// found, so a missing block leaves its newly allocated array at zeros. The single values
    /// further down are read without that check. Lookups run in a fixed order, and when the table
    /// lists keys in that same order, FindLineNumber finds each one within two rows of the previous
    /// hit.
    /// </summary>
    public void InitGeneralDataProperties(List<string[]> inputList)
    {


        // Each call allocates new arrays, so values from an earlier load are dropped, not merged.
        // The sizes fix how many data rows below each key are read: ten for capacities, rates and
        // slots, nine for the store amounts and five for the reserve building.
        oilWellMaxCapacity = new int[10];
        supplyFactoryMaxCapacity = new int[10];

        // The hourly and per-second arrays are filled from the same cell further down, so they
        // always agree for a given position.
        oilWellProductionRatePerSecond = new float[10];
		oilWellProductionRatePerHour = new int[10];
        supplyFactoryProductionRatePerSecond = new float[10];
		supplyFactoryProductionRatePerHour = new int[10];

		vaultStoreAmount = new int[9];
		supplyDepotStoreAmount = new int[9];
		allianceBuildingStoreAmount = new int[9];

		battleCardSlotsAmount = new int[10];
        unitSlotsAmount = new int[10];

        // The length comes from the first element stored for the construction yard in
        // buildingMaximumAmount, cast to int. The price block needs at least that many rows after
        // its key, or the loop reading it indexes past the end of inputList.
        constructionYardPrices = new int[(int)buildingMaximumAmount[Base.BuildingType.ConstructionYard][0]];

        reserveBuildingRiflemanAmount = new byte[5];
        reserveBuildingGrenadierAmount = new byte[5];
        reserveBuildingMissileTrooperAmount = new byte[5];



        // Block pattern: value i sits in column 0 of row index + 1 + i, so a key at row 20 yields
        // values from rows 21 through 30. These loops never move lastReadGeneralDataLine. The next
        // key, eleven rows on, is therefore outside the two-row fast check and is found by the
        // full scan.
        int index = FindLineNumber(inputList, "oilWellMaxCapacity");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.oilWellMaxCapacity[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
            }
        }
        index = FindLineNumber(inputList, "supplyFactoryMaxCapacity");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.supplyFactoryMaxCapacity[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
            }
        }
		index = FindLineNumber(inputList, "oilWellProductionRatePerHour");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
				this.oilWellProductionRatePerHour[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
                // The cell is parsed twice. GetInt keeps the whole hourly amount, and GetFloat
                // divided by 3600f gives the per-second rate, so 7200 per hour becomes 2.0 per
                // second. The float literal keeps the division from truncating small rates to
                // zero.
                this.oilWellProductionRatePerSecond[i] = StringHelper.GetFloat(inputList[i + index + 1][0]) / 3600f;
            }
        }
		index = FindLineNumber(inputList, "supplyFactoryProductionRatePerHour");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
				this.supplyFactoryProductionRatePerHour[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
                this.supplyFactoryProductionRatePerSecond[i] = StringHelper.GetFloat(inputList[i + index + 1][0]) / 3600f;
            }
        }
		// Only nine store rows are read, one fewer than the production blocks, matching the
		// nine-element arrays allocated above.
		index = FindLineNumber(inputList, "vaultStoreAmount");
		if (index > -1) {
			for (int i = 0; i < 9; i++) {
				this.vaultStoreAmount [i] = StringHelper.GetInt (inputList [i + index + 1] [0]);
			}
		}
		index = FindLineNumber(inputList, "supplyDepotStoreAmount");
		if (index > -1) {
			for (int i = 0; i < 9; i++) {
				this.supplyDepotStoreAmount [i] = StringHelper.GetInt (inputList [i + index + 1] [0]);
			}
		}
		index = FindLineNumber(inputList, "allianceBuildingStoreAmount");
		if (index > -1) {
			for (int i = 0; i < 9; i++) {
				this.allianceBuildingStoreAmount [i] = StringHelper.GetInt (inputList [i + index + 1] [0]);
			}
		}
        // These two percentage arrays are not allocated in this method but filled in place, so
        // their existing length must be at least ten.
        index = FindLineNumber(inputList, "oilWellShowCollectButtonPercentage");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.oilWellShowCollectButtonPercentage[i] = StringHelper.GetFloat(inputList[i + index + 1][0]);
            }
        }
        index = FindLineNumber(inputList, "supplyFactoryShowCollectButtonPercentage");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.supplyFactoryShowCollectButtonPercentage[i] = StringHelper.GetFloat(inputList[i + index + 1][0]);
            }
        }

        // The loop bound is the array length set above, not a constant, so the number of rows read
        // follows the construction yard's maximum amount.
        index = FindLineNumber(inputList, "Construction yard price in medals");
        if (index > -1)
        {
            for (int i = 0; i < constructionYardPrices.Length; i++)
            {
                this.constructionYardPrices[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
            }
        }

        // Each row has two columns: column 0 goes into the limits array and column 1 into the
        // steps array at the same position. The row count is taken from the steps array, so the
        // limits array must be at least as long.
        index = FindLineNumber(inputList, "BattleTimeOn battle rank");
        if (index > -1)
        {
            for (int i = 0; i < battleTimeDependingOnBattleRankSteps.Length; i++)
            {
                this.battleTimeDependingOnBattleRankLimits[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
                this.battleTimeDependingOnBattleRankSteps[i] = StringHelper.GetInt(inputList[i + index + 1][1]);
            }
        }

        // Column 1 holds the price and column 0 of these rows is not read. The row count is the
        // existing length of priceOfFindNextEnemy.
        index = FindLineNumber(inputList, "Price Of Find Next Enemy on HQ Level");
        if (index > -1)
        {
            for (int i = 0; i < priceOfFindNextEnemy.Length; i++)
            {
                this.priceOfFindNextEnemy[i] = StringHelper.GetInt(inputList[i + index + 1][1]);
            }
        }
        // Reads as many rows as the dictionary already has entries. Column 0 is parsed as an int
        // and cast to Base.TerrainType to pick the key, and column 1 is the medal price. A row
        // starting with 2 therefore overwrites the price of the terrain type whose underlying
        // value is 2.
        index = FindLineNumber(inputList, "Terrain price");
        if (index > -1)
        {
            for (int i = 0; i < terrainPricesInMedals.Count; i++)
            {
                terrainPricesInMedals[(Base.TerrainType)StringHelper.GetInt(inputList[i + index + 1][0])] = StringHelper.GetInt(inputList[i + index + 1][1]);
            }
        }

        index = FindLineNumber(inputList, "battleCardSlotsAmount");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.battleCardSlotsAmount[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
            }
        }
        index = FindLineNumber(inputList, "unitSlotsAmount");
        if (index > -1)
        {
            for (int i = 0; i < 10; i++)
            {
                this.unitSlotsAmount[i] = StringHelper.GetInt(inputList[i + index + 1][0]);
            }
        }
        // Rows are counted from zero but the setters take HQ levels counted from one. Row index +
        // 1 goes to level 1 and row index + 10 to level 10.
        index = FindLineNumber(inputList, "storageStealPercentageOnHqLevel");
		if (index > -1)
		{
			for (int i = 0; i < 10; i++)
			{
				SetStorageStealPercentageOnHqLevel(i + 1,StringHelper.GetFloat(inputList[i + index + 1][0]));
			}
		}
		index = FindLineNumber(inputList, "storageStealCapOnHqLevel");
		if (index > -1)
		{
			for (int i = 0; i < 10; i++)
			{
				SetStorageStealCapOnHqLevel(i + 1,StringHelper.GetInt(inputList[i + index + 1][0]));
			}
		}

		// Unlike the other blocks, this loop starts at 1 and reads row index + i, so element 1
		// comes from the row right after the key. Element 0 is never written here, and one row
		// fewer than the array's length is read.
		index = FindLineNumber(inputList, "War battle steel return percent");
		if (index > -1)
		{
			for (int i = 1; i < warBattleSteelReturnPercent.Length; i++)
			{
				warBattleSteelReturnPercent[i] = StringHelper.GetInt(inputList[i + index][0]);
			}
		}

        // Columns 1, 2 and 3 of each of the five rows feed the rifleman, grenadier and missile
        // trooper arrays, parsed as bytes. Column 0 is not read.
        index = FindLineNumber(inputList, "Reserve building level");
        if (index > -1)
        {
            for (int i = 0; i < 5; i++)
            {
                this.reserveBuildingRiflemanAmount[i] = StringHelper.GetByte(inputList[i + index + 1][1]);
                this.reserveBuildingGrenadierAmount[i] = StringHelper.GetByte(inputList[i + index + 1][2]);
                this.reserveBuildingMissileTrooperAmount[i] = StringHelper.GetByte(inputList[i + index + 1][3]);
            }
        }




        // From here, single values sit in column 1 of the key row itself. None of these lookups
        // checks for -1, so each key must be present. A missing key makes inputList[-1] throw
        // ArgumentOutOfRangeException, and every field after it is left unread.
        index = FindLineNumber(inputList, "priceToCreateAlliance");
		Instance.priceToCreateAlliance = StringHelper.GetInt (inputList [index][1]);
		
		index = FindLineNumber(inputList, "likeUsInFacebookRewardMedals");
		Instance.likeUsInFacebookRewardMedals = StringHelper.GetInt (inputList [index][1]);
		
		index = FindLineNumber(inputList, "personalBreakTimeoutInMinutes");
		Instance.personalBreakTimeoutInMinutes = StringHelper.GetInt (inputList [index][1]);
		
		index = FindLineNumber(inputList, "rewardMedalsByVideo");
		Instance.rewardMedalsByVideo = StringHelper.GetInt (inputList [index][1]);

		index = FindLineNumber(inputList, "maxVideosPerDay");
		Instance.maxVideosPerDay = StringHelper.GetInt (inputList [index][1]);

        // The flag is true only when the cell parses to exactly 1; 0, 2 or any other number gives
        // false.
        index = FindLineNumber(inputList, "useOldBuildingDamageCommands");
        Instance.useOldBuildingDamageCommands = (1 == StringHelper.GetInt(inputList[index][1]));

        // The delay and the health factor are parsed as floats, unlike the integer amounts and
        // limits around them.
        index = FindLineNumber(inputList, "Battle End Delay");
		Instance.battleEndDelay = StringHelper.GetFloat (inputList [index][1]);
		
		index = FindLineNumber(inputList, "ReserveTroopsHealthFactor");
		Instance.reserveTroopsHealthFactor = StringHelper.GetFloat (inputList [index][1]);




        // Both experience amounts are whole numbers; the multiplayer and single-player keys are
        // looked up one after the other, so adjacent rows keep both on the fast path.
        index = FindLineNumber(inputList, "achieving3BulletVictoryInMultiPlayerExperienceAmount");
        Instance.achieving3BulletVictoryInMultiPlayerExperienceAmount = StringHelper.GetInt(inputList[index][1]);

        index = FindLineNumber(inputList, "achieving3BulletVictoryInSinglePlayerExperienceAmount");
        Instance.achieving3BulletVictoryInSinglePlayerExperienceAmount = StringHelper.GetInt(inputList[index][1]);

        index = FindLineNumber(inputList, "muzzleAnimationPlaybackFPS");
        Instance.muzzleAnimationPlaybackFPS = StringHelper.GetInt(inputList[index][1]);

        index = FindLineNumber(inputList, "unitsObservationDistance");
        this.unitsObservationDistance = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "paratroopersResourceBuildingDamageFactor");
        this.paratroopersResourceBuildingDamageFactor = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "droneResourceBuildingDamageFactor");
        this.droneResourceBuildingDamageFactor = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "jetPackResourceBuildingDamageFactor");
        this.jetPackResourceBuildingDamageFactor = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "jetpackDefenceBuildingDamageFactor");
        this.jetpackDefenceBuildingDamageFactor = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "jumpSpeedFactor");
        Instance.jumpSpeedFactor = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "teslaSingleHitLoadDecrease");
        Instance.teslaSingleHitLoadDecrease = StringHelper.GetInt(inputList[index][1]);

        index = FindLineNumber(inputList, "teslaMultipleHitLoadDecrease");
        Instance.teslaMultipleHitLoadDecrease = StringHelper.GetInt(inputList[index][1]);

        index = FindLineNumber(inputList, "teslaLoadedAmountMax");
        Instance.teslaLoadedAmountMax = StringHelper.GetInt(inputList[index][1]);

        // FindIntFromList reads column 1. Unlike the direct reads above, it leaves the field
        // unchanged when the key is absent, so whatever value the field held before this call
        // survives.
        this.FindIntFromList(inputList, "maxBlueprintsInBattle", ref Instance.maxBlueprintsInBattle, 1);
        this.FindIntFromList(inputList, "normalBuildingBlueprintProbability", ref Instance.normalBuildingBlueprintProbability, 1);
        this.FindIntFromList(inputList, "hqBlueprintProbability", ref Instance.hqBlueprintProbability, 1);
        this.FindIntFromList(inputList, "blueprintsNeededForConvertingToGold", ref Instance.blueprintsNeededForConvertingToGold, 1);
        this.FindIntFromList(inputList, "goldBlueprintProbability", ref Instance.goldBlueprintProbability, 1);
        this.FindIntFromList(inputList, "dailyMissionsLengthHours", ref Instance.dailyMissionsLengthHours, 1);
        this.FindIntFromList(inputList, "dailyMissionsCooldownHours", ref Instance.dailyMissionsCooldownHours, 1);
        this.FindIntFromList(inputList, "cooldownBRBoostInHours", ref Instance.cooldownBRBoostInHours, 1);









        /*************************************************************************************************************
			Damage configuration
		*************************************************************************************************************/
        index = FindLineNumber(inputList, "damageFactorBulletToInfantry");
        // The damage factors form a grid: the same seventeen weapon kinds repeat for infantry,
        // vehicle, aircraft and building targets. Each is a float from column 1 of its key row,
        // and every key is required, with no -1 check.
        damageFactorBulletToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTurretBulletToInfantry");
        damageFactorTurretBulletToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAntiTankToInfantry");
        damageFactorAntiTankToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSniperBulletToInfantry");
        damageFactorSniperBulletToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorMortarBombToInfantry");
        damageFactorMortarBombToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMineToInfantry");
        damageFactorAAMineToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAPMineToInfantry");
        damageFactorAPMineToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorATMineToInfantry");
        damageFactorATMineToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMissileToInfantry");
        damageFactorAAMissileToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSpawnEnemyToInfantry");
        damageFactorSpawnEnemyToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopMissileToInfantry");
        damageFactorTroopMissileToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopGrenadeToInfantry");
        damageFactorTroopGrenadeToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopShellToInfantry");
        damageFactorTroopShellToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorBombRobotExplosionToInfantry");
        damageFactorBombRobotExplosionToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorHelicopterBulletToInfantry");
        damageFactorHelicopterBulletToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorFireToInfantry");
        damageFactorFireToInfantry = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorLightningBoltToInfantry");
        damageFactorLightningBoltToInfantry = StringHelper.GetFloat(inputList[index][1]);


        //vehicle target

        index = FindLineNumber(inputList, "damageFactorBulletToVehicle");
        // Vehicle group: same weapon keys in the same order as the infantry group, each with its
        // own row.
        damageFactorBulletToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTurretBulletToVehicle");
        damageFactorTurretBulletToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAntiTankToVehicle");
        damageFactorAntiTankToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSniperBulletToVehicle");
        damageFactorSniperBulletToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorMortarBombToVehicle");
        damageFactorMortarBombToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMineToVehicle");
        damageFactorAAMineToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAPMineToVehicle");
        damageFactorAPMineToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorATMineToVehicle");
        damageFactorATMineToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMissileToVehicle");
        damageFactorAAMissileToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSpawnEnemyToVehicle");
        damageFactorSpawnEnemyToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopMissileToVehicle");
        damageFactorTroopMissileToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopGrenadeToVehicle");
        damageFactorTroopGrenadeToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopShellToVehicle");
        damageFactorTroopShellToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorBombRobotExplosionToVehicle");
        damageFactorBombRobotExplosionToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorHelicopterBulletToVehicle");
        damageFactorHelicopterBulletToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorFireToVehicle");
        damageFactorFireToVehicle = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorLightningBoltToVehicle");
        damageFactorLightningBoltToVehicle = StringHelper.GetFloat(inputList[index][1]);


        //aircraft target

        index = FindLineNumber(inputList, "damageFactorBulletToAircraft");
        // Aircraft group, again in the same weapon order, so each key follows the previous one
        // directly when the table keeps this layout.
        damageFactorBulletToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTurretBulletToAircraft");
        damageFactorTurretBulletToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAntiTankToAircraft");
        damageFactorAntiTankToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSniperBulletToAircraft");
        damageFactorSniperBulletToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorMortarBombToAircraft");
        damageFactorMortarBombToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMineToAircraft");
        damageFactorAAMineToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAPMineToAircraft");
        damageFactorAPMineToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorATMineToAircraft");
        damageFactorATMineToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMissileToAircraft");
        damageFactorAAMissileToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSpawnEnemyToAircraft");
        damageFactorSpawnEnemyToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopMissileToAircraft");
        damageFactorTroopMissileToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopGrenadeToAircraft");
        damageFactorTroopGrenadeToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopShellToAircraft");
        damageFactorTroopShellToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorBombRobotExplosionToAircraft");
        damageFactorBombRobotExplosionToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorHelicopterBulletToAircraft");
        damageFactorHelicopterBulletToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorFireToAircraft");
        damageFactorFireToAircraft = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorLightningBoltToAircraft");
        damageFactorLightningBoltToAircraft = StringHelper.GetFloat(inputList[index][1]);


        //building target

        index = FindLineNumber(inputList, "damageFactorBulletToBuilding");
        // Building group, the last of the four; its values are separate fields from the earlier
        // groups and are not derived from them.
        damageFactorBulletToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTurretBulletToBuilding");
        damageFactorTurretBulletToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAntiTankToBuilding");
        damageFactorAntiTankToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSniperBulletToBuilding");
        damageFactorSniperBulletToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorMortarBombToBuilding");
        damageFactorMortarBombToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMineToBuilding");
        damageFactorAAMineToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAPMineToBuilding");
        damageFactorAPMineToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorATMineToBuilding");
        damageFactorATMineToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorAAMissileToBuilding");
        damageFactorAAMissileToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorSpawnEnemyToBuilding");
        damageFactorSpawnEnemyToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopMissileToBuilding");
        damageFactorTroopMissileToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopGrenadeToBuilding");
        damageFactorTroopGrenadeToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorTroopShellToBuilding");
        damageFactorTroopShellToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorBombRobotExplosionToBuilding");
        damageFactorBombRobotExplosionToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorHelicopterBulletToBuilding");
        damageFactorHelicopterBulletToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorFireToBuilding");
        damageFactorFireToBuilding = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "damageFactorLightningBoltToBuilding");
        damageFactorLightningBoltToBuilding = StringHelper.GetFloat(inputList[index][1]);




        /*************************************************************************************************************
			Dying physics configuration
		*************************************************************************************************************/
        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAntiTank");
        // Death physics uses two float factors per weapon kind: the distance factors here and the
        // height factors below. Each set also has a Default entry, and every key is required and
        // read from column 1.
        dyingPhysicsDistanceFactorAntiTank = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorBullet");
        dyingPhysicsDistanceFactorBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAAMine");
        dyingPhysicsDistanceFactorAAMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAPMine");
        dyingPhysicsDistanceFactorAPMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorATMine");
        dyingPhysicsDistanceFactorATMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTurretBullet");
        dyingPhysicsDistanceFactorTurretBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorSniperBullet");
        dyingPhysicsDistanceFactorSniperBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorMortarBomb");
        dyingPhysicsDistanceFactorMortarBomb = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopMissile");
        dyingPhysicsDistanceFactorTroopMissile = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopGrenade");
        dyingPhysicsDistanceFactorTroopGrenade = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopShell");
        dyingPhysicsDistanceFactorTroopShell = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorHelicopterBullet");
        dyingPhysicsDistanceFactorHelicopterBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorBombRobot");
        dyingPhysicsDistanceFactorBombRobot = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorDefault");
        dyingPhysicsDistanceFactorDefault = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorFire");
        dyingPhysicsDistanceFactorFire = StringHelper.GetFloat(inputList[index][1]);
        index = FindLineNumber(inputList, "dyingPhysicsDistanceFactorLightningBolt");
        dyingPhysicsDistanceFactorLightningBolt = StringHelper.GetFloat(inputList[index][1]);


        // The height factors repeat the distance set's sixteen keys in the same order, so a table
        // laid out this way keeps every lookup on the fast path.
        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorAntiTank");
        dyingPhysicsHeightFactorAntiTank = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorBullet");
        dyingPhysicsHeightFactorBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorAAMine");
        dyingPhysicsHeightFactorAAMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorAPMine");
        dyingPhysicsHeightFactorAPMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorATMine");
        dyingPhysicsHeightFactorATMine = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorTurretBullet");
        dyingPhysicsHeightFactorTurretBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorSniperBullet");
        dyingPhysicsHeightFactorSniperBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorMortarBomb");
        dyingPhysicsHeightFactorMortarBomb = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopMissile");
        dyingPhysicsHeightFactorTroopMissile = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopGrenade");
        dyingPhysicsHeightFactorTroopGrenade = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopShell");
        dyingPhysicsHeightFactorTroopShell = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorHelicopterBullet");
        dyingPhysicsHeightFactorHelicopterBullet = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorBombRobot");
        dyingPhysicsHeightFactorBombRobot = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorDefault");
        dyingPhysicsHeightFactorDefault = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorFire");
        dyingPhysicsHeightFactorFire = StringHelper.GetFloat(inputList[index][1]);

        index = FindLineNumber(inputList, "dyingPhysicsHeightFactorLightningBolt");
        dyingPhysicsHeightFactorLightningBolt = StringHelper.GetFloat(inputList[index][1]);

    }

    /// <summary>
    /// Returns the first row whose trimmed column 0 equals search, or -1 when none does. It checks
    /// the two rows after the previous result first, then falls back to a scan from row 0. Every
    /// call stores its result, including -1, in lastReadGeneralDataLine, and that field is the only
    /// state linking consecutive lookups.
    /// </summary>
    private int FindLineNumber(List<string[]> inputList, string search)
    {
        int index = -1;
        // The guard requires both look-ahead rows to exist. With 50 rows and the last hit at 47,
        // rows 48 and 49 are checked. With the last hit at 48, the fast path is skipped and only
        // the scan runs.
        if (lastReadGeneralDataLine + 2 < inputList.Count)
        {
            // After a miss the cursor holds -1, so this starts at row 0 and the fast path checks
            // rows 0 and 1.
            int tmep = lastReadGeneralDataLine + 1;

			if (inputList[tmep][0].Trim () == search)
            {
                index = tmep;
            }
			// Both rows are tested and the second assignment wins, so a key present in both
			// look-ahead rows resolves to the later row.
			tmep++;

			if (inputList[tmep][0].Trim () == search)
            {
                index = tmep;
            }
        }
        // The scan runs whenever the fast path found nothing, so a key anywhere in the table is
        // still found, at the cost of a full pass. The scan stops at the earliest matching row,
        // while the fast path may pick a later duplicate.
        if (index == -1)
        {
            for (int i = 0; i < inputList.Count; i++)
            {
				if (inputList [i][0].Trim () == search)
                {
                    index = i;
                    break;
                }
            }
        }
        // The result is stored even on a miss, which resets the next fast path to rows 0 and 1.
        lastReadGeneralDataLine = index;
        return index;
    }

    /// <summary>
    /// Same as FindIntFromList but parsed with GetFloat. The field keeps its previous value when
    /// the key is absent, and the last argument selects the column of the key row to read.
    /// </summary>
    private void FindFloatFromList(List<string[]> inputList, string search, ref float variable, int zeroBasedLineIndex)
    {
        int index = FindLineNumber(inputList, search);
        if (index != -1)
        {
            variable = StringHelper.GetFloat(inputList[index][zeroBasedLineIndex]);
        }
    }

    /// <summary>
    /// Writes the parsed int into the referenced field only when the key is found. The last
    /// argument is a column index within the key row, and every call in this method passes 1.
    /// </summary>
    private void FindIntFromList(List<string[]> inputList, string search, ref int variable, int zeroBasedLineIndex)
    {
        int index = FindLineNumber(inputList, search);
        if (index != -1)
        {
            variable = StringHelper.GetInt(inputList[index][zeroBasedLineIndex]);
        }
    }


	/// <summary>
	/// Appends a new CampaignProperties built from the name and elements. Names are not checked for
	/// duplicates, and a campaign's index is its position in the order of adding.
	/// </summary>
	public void InitCampaignProperty(string campaignName, CSVArrayElement[] csvArrayElements)
	{
		this.campaignProperties.Add(new CampaignProperties(campaignName, csvArrayElements));
	}

	public int GetCampaignsCount()
	{
		return campaignProperties.Count;
	}
    /// <summary>
    /// Returns null for any index outside 0 to Count - 1 instead of throwing, so callers must check
    /// the result before use.
    /// </summary>
    public GVar.CampaignProperties GetCampaignProperties(int index)
    {
		if (index >= 0 && index < campaignProperties.Count) {
			return campaignProperties [index];
		}
		return null;
    }

	/// <summary>
	/// Empties the list, so a later load starts again from index 0 instead of appending after old
	/// entries.
	/// </summary>
	public void ClearCampaignProperties()
	{
		campaignProperties.Clear();
	}

    public void InitCampaignData()
    {
		// CSVInitHelper receives both the table type and the built-in default text, and returns
		// the text that is then parsed. InitGeneralData below follows the same two steps.
		string csvLines = CSVInitHelper (CSVType.Campaigns, CSVDefaultValues.campaignsCSV);
		CSVParser.ParseCampaignCSV (csvLines);
    }

    public void InitGeneralData()
    {
		string csvLines = CSVInitHelper (CSVType.GeneralData, CSVDefaultValues.generalDataCSV);
        CSVParser.ParseGeneralDataCSV(csvLines);
    }

    /// <summary>
    /// Builds one item from its limits and rewards elements and registers it under dmt with the
    /// daily mission agent reached through Instance.
    /// </summary>
    public void InitDailyMissionItem(DailyMissionType dmt, CSVArrayElement limitsElement, CSVArrayElement rewardsElement)
    {
        DailyMissionItem tmp = new DailyMissionItem(limitsElement, rewardsElement);
        Instance.dailyMissionAgent.AddNewDailyMissionToDictionary(dmt, tmp);
    }


}
