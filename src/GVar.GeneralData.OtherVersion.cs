/*
 * Fills GVar's balance settings from a table that has already been split into rows of string
 * cells. Each setting is found by matching a label against the trimmed first cell of a row. Single
 * settings sit in column 1 of the label's own row, while per-level settings fill the rows directly
 * under a header label, one row per level. FindLineNumber does every lookup and remembers its last
 * match in lastReadGeneralDataLine, so labels requested in table order are usually found by
 * peeking one or two rows ahead instead of scanning. The typed Find helpers wrap a lookup plus a
 * parse, and the campaign methods keep a separate list of CampaignProperties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public partial class GVar
{

	/// <summary>
	/// Runs every lookup in one fixed pass: per-level arrays and blocks first, then single values,
	/// damage factors and death physics. Per-level blocks are guarded by a found-label check, so a
	/// missing block leaves its array as it was. Keeping these statements in the same order as the
	/// labels in the table lets FindLineNumber answer from its look-ahead. Reordering them changes
	/// no value unless a label repeats, but it forces more full scans.
	/// </summary>
	public void InitGeneralDataProperties(List<string[]> inputList)
	{
		//prepare
		oilWellMaxCapacity									= new int[10];
		// These arrays are allocated fresh on every call. Any array whose block label is missing
		// therefore ends up all zeros rather than keeping values from an earlier load. Index 0 is
		// the first level, with ten entries per producing building.
		supplyFactoryMaxCapacity							= new int[10];
		oilWellProductionRatePerSecond						= new float[10];
		oilWellProductionRatePerHour						= new int[10];
		supplyFactoryProductionRatePerSecond				= new float[10];
		supplyFactoryProductionRatePerHour					= new int[10];
		// The three storage arrays hold nine entries, one fewer than the production arrays, and
		// their read loops below take exactly nine rows.
		vaultStoreAmount									= new int[9];
		supplyDepotStoreAmount								= new int[9];
		allianceBuildingStoreAmount							= new int[9];
		battleCardSlotsAmount								= new int[10];
		unitSlotsAmount										= new int[10];
		// Sized from the first entry of the construction yard's buildingMaximumAmount entry, cast
		// to int. That table must be filled before this call, and the price block must offer at
		// least that many rows.
		constructionYardPrices								= new int[ (int)buildingMaximumAmount[Base.BuildingType.ConstructionYard][0] ];
		// One byte per reserve level for each of three troop types, filled from the five rows of
		// the Reserve building level block.
		reserveBuildingRiflemanAmount						= new byte[5];
		reserveBuildingGrenadierAmount						= new byte[5];
		reserveBuildingMissileTrooperAmount					= new byte[5];

		//Set values from test file
		//2.1 general data
		int lineIndex = 0;
		// Each block reads a fixed number of rows starting just under its header, taking column 0.
		// A block with fewer rows than the loop expects throws from the list indexer partway
		// through, leaving later settings unread.
		lineIndex = FindLineNumber( inputList, "oilWellMaxCapacity" );		if( lineIndex > -1 ){	for( int i = 0; i < 10; i++ ){	oilWellMaxCapacity[i] = 				StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] );			} }
		lineIndex = FindLineNumber( inputList, "supplyFactoryMaxCapacity" );if( lineIndex > -1 ){	for( int i = 0; i < 10; i++ ){	supplyFactoryMaxCapacity[i] = 			StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] );			} }
		// The same cell feeds both arrays. It is parsed as int for the hourly rate and as float
		// divided by 3600 for the per-second rate, so 1800 per hour gives 0.5 per second.
		lineIndex = FindLineNumber( inputList, "oilWellProductionRatePerHour");if( lineIndex > -1 ){for( int i = 0; i < 10; i++ ){	oilWellProductionRatePerHour[i] = 		StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] );	oilWellProductionRatePerSecond[i] = 	StringHelper.GetFloat( 	inputList[ i + lineIndex + 1 ][0] ) / 3600f; } }
		lineIndex = FindLineNumber( inputList, "supplyFactoryProductionRatePerHour");if( lineIndex > -1 ){for( int i = 0; i < 10; i++ ){	supplyFactoryProductionRatePerHour[i] = StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] );	supplyFactoryProductionRatePerSecond[i] = 	StringHelper.GetFloat( 	inputList[ i + lineIndex + 1 ][0] ) / 3600f; } }
		lineIndex = FindLineNumber( inputList, "vaultStoreAmount" );		if( lineIndex > -1 ){	for( int i = 0; i < 9; i++ ){		vaultStoreAmount[i] = 					StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0]);}}
		lineIndex = FindLineNumber( inputList, "supplyDepotStoreAmount" );	if( lineIndex > -1 ){	for( int i = 0; i < 9; i++ ){		supplyDepotStoreAmount[i] = 			StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0]);}}
		lineIndex = FindLineNumber( inputList, "allianceBuildingStoreAmount" );if( lineIndex > -1 ){for( int i = 0; i < 9; i++ ){		allianceBuildingStoreAmount[i] = 		StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0]);}}
		// These two arrays are not allocated in this method, so they must already hold ten
		// entries. A missing label leaves their earlier contents untouched.
		lineIndex = FindLineNumber( inputList, "oilWellShowCollectButtonPercentage" );		if( lineIndex > -1 ){ for( int i = 0; i < 10; i++ ) {	oilWellShowCollectButtonPercentage[i] = 	StringHelper.GetFloat( 	inputList[ i + lineIndex + 1 ][0] );		} }
		lineIndex = FindLineNumber( inputList, "supplyFactoryShowCollectButtonPercentage" );if( lineIndex > -1 ){ for( int i = 0; i < 10; i++ ) {	supplyFactoryShowCollectButtonPercentage[i] = 	StringHelper.GetFloat( 	inputList[ i + lineIndex + 1 ][0] );	} }
		// The row count follows constructionYardPrices.Length, so a yard maximum of 3 reads the
		// three rows under the header.
		lineIndex = FindLineNumber( inputList, "Construction yard price in medals" );		if( lineIndex > -1 ){ for( int i = 0; i < constructionYardPrices.Length; i++ ) {	constructionYardPrices[i] = 	StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] );	} }
		
		lineIndex = FindLineNumber( inputList, "BattleTimeOn battle rank" );
		if( lineIndex > -1 )
		{
			// The loop length comes from the steps array, so the limits array must be at least as
			// long. Each row carries a rank limit in column 0 and its step in column 1, kept at
			// the same index in both arrays.
			for( int i = 0; i < GVar.battleTimeDependingOnBattleRankSteps.Length; i++ )
			{
				battleTimeDependingOnBattleRankLimits[i] = StringHelper.GetInt(inputList[ i + lineIndex + 1 ][0] );
				battleTimeDependingOnBattleRankSteps[i] = StringHelper.GetInt(inputList[ i + lineIndex + 1 ][1] );
			}
		}
		
		lineIndex = FindLineNumber( inputList, "Price Of Find Next Enemy on HQ Level" );
		if( lineIndex > -1 )
		{
			// Only column 1 is read, so column 0 of each row is ignored. The row count follows the
			// length of the preallocated priceOfFindNextEnemy.
			for( int i = 0; i < priceOfFindNextEnemy.Length; i++ )
			{
				priceOfFindNextEnemy[i] = StringHelper.GetInt(inputList[ i + lineIndex + 1 ][1] );
			}
		}
		
		lineIndex = FindLineNumber( inputList, "Terrain price" );
		if( lineIndex > -1 )
		{
			// Loops once per entry already in terrainPricesInMedals. Each row names its terrain by
			// the integer in column 0, cast to Base.TerrainType, and the price in column 1 is
			// stored under that key, so rows need not follow the enum order.
			for( int i = 0; i < terrainPricesInMedals.Count; i++ )
			{
				terrainPricesInMedals[ (Base.TerrainType)StringHelper.GetInt(inputList[ i + lineIndex + 1 ][0] ) ] = 	StringHelper.GetInt(	inputList[ i + lineIndex + 1 ][1] );
			}
		}
		
		
		// Slot counts per level, ten rows each, read from column 0 into the arrays allocated at
		// the top of this method.
		lineIndex = FindLineNumber( inputList, "battleCardSlotsAmount" );		if( lineIndex > -1 ){ for( int i = 0; i < 10; i++ ) {	battleCardSlotsAmount[i] = 	StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] ); } }
		lineIndex = FindLineNumber( inputList, "unitSlotsAmount" );				if( lineIndex > -1 ){ for( int i = 0; i < 10; i++ ) {	unitSlotsAmount[i] = 		StringHelper.GetInt( 	inputList[ i + lineIndex + 1 ][0] ); } }
		
		lineIndex = FindLineNumber( inputList, "storageStealPercentageOnHqLevel" );	if( lineIndex > -1 )
		{
			for( int i = 0; i < 10; i++ )
			{
				// Row i sets HQ level i + 1, so the first row under the header is level 1 and the
				// tenth is level 10. The setter receives a level, not an array index.
				SetStorageStealPercentageOnHqLevel( i+1, StringHelper.GetFloat( inputList[ i + lineIndex + 1 ][0] ) );
			}
		}
		
		lineIndex = FindLineNumber( inputList, "storageStealCapOnHqLevel" );	if( lineIndex > -1 )
		{
		for( int i = 0; i < 10; i++ )
		{
			// Same level mapping as the percentages above, but each value is parsed as int.
			SetStorageStealCapOnHqLevel( i+1, StringHelper.GetInt( inputList[ i + lineIndex + 1 ][0] ) );
		}
		}
		
		lineIndex = FindLineNumber( inputList, "War battle steel return percent" );
		if( lineIndex > -1 )
		{
			// Starts at 1 and indexes with i + lineIndex rather than i + lineIndex + 1, so element
			// 1 comes from the first row under the header and element 0 is never written here.
			// With Length 4, the rows from header+1 to header+3 fill elements 1 to 3.
			for( int i = 1; i < warBattleSteelReturnPercent.Length; i++ )
			{
				warBattleSteelReturnPercent[i] = StringHelper.GetInt( inputList[ i + lineIndex ][0] );
			}
		}
		
							lineIndex = FindLineNumber( inputList, "Reserve building level" );	if( lineIndex > -1 ){ for( int i = 0; i < 5; i++ )
							{	
								// Five rows, one per reserve building level. Column 0 is not read,
								// and columns 1, 2 and 3 give the rifleman, grenadier and missile
								// trooper counts in that order.
								reserveBuildingRiflemanAmount[i] =			StringHelper.GetByte( inputList[ i + lineIndex + 1 ][1] );
							    reserveBuildingGrenadierAmount[i] =			StringHelper.GetByte( inputList[ i + lineIndex + 1 ][2] );
								reserveBuildingMissileTrooperAmount[i] =	StringHelper.GetByte( inputList[ i + lineIndex + 1 ][3] );
							} 								}
		
		//2.2 elements
		lineIndex = FindLineNumber( inputList, "priceToCreateAlliance" );				Instance.priceToCreateAlliance = 						StringHelper.GetInt( 	inputList[lineIndex][1] );
		// Single values read with a direct FindLineNumber call index the returned row without
		// checking for -1. Their labels are therefore required, and their values sit in column 1
		// of the label's own row.
		lineIndex = FindLineNumber( inputList, "likeUsInFacebookRewardMedals" );		Instance.likeUsInFacebookRewardMedals = 				StringHelper.GetInt( 	inputList[lineIndex][1] );
							 	  	  // FindIntFromList instead leaves the target at its current
							 	  	  // value when the label is absent, which makes these settings
							 	  	  // optional. The final 1 selects column 1.
							 	  	  FindIntFromList(			inputList, "giftBoxRewardMedals", 					ref Instance.giftBoxRewardMedals, 						1);
							 	  	  FindIntFromList(			inputList, "cooldownBRBoostInHours", 				ref Instance.cooldownBRBoostInHours, 					1);
		lineIndex = FindLineNumber( inputList, "personalBreakTimeoutInMinutes" );		Instance.personalBreakTimeoutInMinutes = 				StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "rewardMedalsByVideo" );					Instance.rewardMedalsByVideo = 							StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "maxVideosPerDay" );						Instance.maxVideosPerDay = 								StringHelper.GetInt( 	inputList[lineIndex][1] );
		// The table label carries an Android suffix but sets useOldBuildingDamageCommands. Only
		// the integer 1 turns it on, and any other number turns it off.
		lineIndex = FindLineNumber( inputList, "useOldBuildingDamageCommandsAndroid" );	Instance.useOldBuildingDamageCommands = 	1 == StringHelper.GetInt( 	inputList[lineIndex][1] );
							 	  	  // Same rule, where only 1 means true, and an absent label
							 	  	  // keeps the current doubleDonateReward value.
							 	  	  FindBoolFromList(			inputList, "doubleRewardForDonate", 				ref Instance.doubleDonateReward, 						1);
		lineIndex = FindLineNumber( inputList, "Battle End Delay" );     				Instance.battleEndDelay = 								StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "ReserveTroopsHealthFactor" );			Instance.reserveTroopsHealthFactor = 					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "achieving3BulletVictoryInMultiPlayerExperienceAmount" );	Instance.achieving3BulletVictoryInMultiPlayerExperienceAmount = 	StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "achieving3BulletVictoryInSinglePlayerExperienceAmount" );	Instance.achieving3BulletVictoryInSinglePlayerExperienceAmount = 	StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "muzzleAnimationPlaybackFPS" );			Instance.muzzleAnimationPlaybackFPS = 		            StringHelper.GetInt( 	inputList[lineIndex][1] );
		// From here some targets are static GVar fields and others are members reached through
		// Instance. Both kinds are filled the same way, from column 1.
		lineIndex = FindLineNumber( inputList, "unitsObservationDistance" );			GVar.unitsObservationDistance = 		            	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "paratroopersResourceBuildingDamageFactor" );GVar.paratroopersResourceBuildingDamageFactor = 	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "droneResourceBuildingDamageFactor" );	GVar.droneResourceBuildingDamageFactor = 	            StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "jetPackResourceBuildingDamageFactor" );	GVar.jetPackResourceBuildingDamageFactor = 	            StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "jetpackDefenceBuildingDamageFactor" );	GVar.jetpackDefenceBuildingDamageFactor = 	            StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "jumpSpeedFactor" );						Instance.jumpSpeedFactor = 			                	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "teslaSingleHitLoadDecrease" );			Instance.teslaSingleHitLoadDecrease = 		            StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "teslaMultipleHitLoadDecrease" );		Instance.teslaMultipleHitLoadDecrease = 	            StringHelper.GetInt( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber( inputList, "teslaLoadedAmountMax" );				Instance.teslaLoadedAmountMax = 			            StringHelper.GetInt( 	inputList[lineIndex][1] );
							 	  	  // The blueprint and daily mission settings are all optional
							 	  	  // reads, so values already present survive when the table
							 	  	  // omits them.
							 	  	  FindIntFromList(			inputList, "maxBlueprintsInBattle", 				ref Instance.maxBlueprintsInBattle, 					1);
							 	  	  FindIntFromList(			inputList, "normalBuildingBlueprintProbability", 	ref Instance.normalBuildingBlueprintProbability, 		1);
							 	  	  FindIntFromList(			inputList, "hqBlueprintProbability", 				ref Instance.hqBlueprintProbability, 					1);
							 	  	  FindIntFromList(			inputList, "blueprintsNeededForConvertingToGold", 	ref Instance.blueprintsNeededForConvertingToGold,		1);
							 	  	  FindIntFromList(			inputList, "goldBlueprintProbability", 				ref Instance.goldBlueprintProbability, 					1);
							 	  	  FindIntFromList(			inputList, "dailyMissionsLengthHours", 				ref Instance.dailyMissionsLengthHours, 					1);
							 	  	  FindIntFromList(			inputList, "dailyMissionsCooldownHours", 			ref Instance.dailyMissionsCooldownHours, 				1);
		
		//2.3 damage factors
		lineIndex = FindLineNumber(inputList, "damageFactorBulletToInfantry");			GVar.damageFactorBulletToInfantry =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		// Damage multipliers form a grid of seventeen weapon kinds against four target classes:
		// infantry, vehicle, aircraft and building. Each value is in column 1 of its own row, and
		// every label is required. Each target group lists the weapons in the same order.
		lineIndex = FindLineNumber(inputList, "damageFactorTurretBulletToInfantry");	GVar.damageFactorTurretBulletToInfantry = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAntiTankToInfantry");		GVar.damageFactorAntiTankToInfantry = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSniperBulletToInfantry");	GVar.damageFactorSniperBulletToInfantry =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorMortarBombToInfantry");		GVar.damageFactorMortarBombToInfantry =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMineToInfantry");			GVar.damageFactorAAMineToInfantry = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAPMineToInfantry");			GVar.damageFactorAPMineToInfantry =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorATMineToInfantry");			GVar.damageFactorATMineToInfantry =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMissileToInfantry");		GVar.damageFactorAAMissileToInfantry =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSpawnEnemyToInfantry");		GVar.damageFactorSpawnEnemyToInfantry =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopMissileToInfantry");	GVar.damageFactorTroopMissileToInfantry =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopGrenadeToInfantry");	GVar.damageFactorTroopGrenadeToInfantry =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopShellToInfantry");		GVar.damageFactorTroopShellToInfantry =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBombRobotExplosionToInfantry");GVar.damageFactorBombRobotExplosionToInfantry = StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorHelicopterBulletToInfantry");GVar.damageFactorHelicopterBulletToInfantry = 	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorFireToInfantry");			GVar.damageFactorFireToInfantry =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorLightningBoltToInfantry");	GVar.damageFactorLightningBoltToInfantry = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		// Vehicle group, with the same seventeen weapons in the same order as the infantry group.
		// Aircraft and building follow the same pattern.
		lineIndex = FindLineNumber(inputList, "damageFactorBulletToVehicle");			GVar.damageFactorBulletToVehicle =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTurretBulletToVehicle");		GVar.damageFactorTurretBulletToVehicle = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAntiTankToVehicle");			GVar.damageFactorAntiTankToVehicle = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSniperBulletToVehicle");		GVar.damageFactorSniperBulletToVehicle =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorMortarBombToVehicle");		GVar.damageFactorMortarBombToVehicle =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMineToVehicle");			GVar.damageFactorAAMineToVehicle = 				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAPMineToVehicle");			GVar.damageFactorAPMineToVehicle =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorATMineToVehicle");			GVar.damageFactorATMineToVehicle =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMissileToVehicle");		GVar.damageFactorAAMissileToVehicle =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSpawnEnemyToVehicle");		GVar.damageFactorSpawnEnemyToVehicle =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopMissileToVehicle");		GVar.damageFactorTroopMissileToVehicle =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopGrenadeToVehicle");		GVar.damageFactorTroopGrenadeToVehicle =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopShellToVehicle");		GVar.damageFactorTroopShellToVehicle =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBombRobotExplosionToVehicle");GVar.damageFactorBombRobotExplosionToVehicle = StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorHelicopterBulletToVehicle");GVar.damageFactorHelicopterBulletToVehicle = 	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorFireToVehicle");				GVar.damageFactorFireToVehicle =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorLightningBoltToVehicle");	GVar.damageFactorLightningBoltToVehicle = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBulletToAircraft");			GVar.damageFactorBulletToAircraft =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTurretBulletToAircraft");	GVar.damageFactorTurretBulletToAircraft = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAntiTankToAircraft");		GVar.damageFactorAntiTankToAircraft = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSniperBulletToAircraft");	GVar.damageFactorSniperBulletToAircraft =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorMortarBombToAircraft");		GVar.damageFactorMortarBombToAircraft =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMineToAircraft");			GVar.damageFactorAAMineToAircraft = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAPMineToAircraft");			GVar.damageFactorAPMineToAircraft =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorATMineToAircraft");			GVar.damageFactorATMineToAircraft =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMissileToAircraft");		GVar.damageFactorAAMissileToAircraft =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSpawnEnemyToAircraft");		GVar.damageFactorSpawnEnemyToAircraft =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopMissileToAircraft");	GVar.damageFactorTroopMissileToAircraft =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopGrenadeToAircraft");	GVar.damageFactorTroopGrenadeToAircraft =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopShellToAircraft");		GVar.damageFactorTroopShellToAircraft =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBombRobotExplosionToAircraft");GVar.damageFactorBombRobotExplosionToAircraft =StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorHelicopterBulletToAircraft");GVar.damageFactorHelicopterBulletToAircraft = 	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorFireToAircraft");			GVar.damageFactorFireToAircraft =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorLightningBoltToAircraft");	GVar.damageFactorLightningBoltToAircraft = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBulletToBuilding");			GVar.damageFactorBulletToBuilding =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTurretBulletToBuilding");	GVar.damageFactorTurretBulletToBuilding = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAntiTankToBuilding");		GVar.damageFactorAntiTankToBuilding = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSniperBulletToBuilding");	GVar.damageFactorSniperBulletToBuilding =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorMortarBombToBuilding");		GVar.damageFactorMortarBombToBuilding =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMineToBuilding");			GVar.damageFactorAAMineToBuilding = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAPMineToBuilding");			GVar.damageFactorAPMineToBuilding =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorATMineToBuilding");			GVar.damageFactorATMineToBuilding =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorAAMissileToBuilding");		GVar.damageFactorAAMissileToBuilding =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorSpawnEnemyToBuilding");		GVar.damageFactorSpawnEnemyToBuilding =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopMissileToBuilding");	GVar.damageFactorTroopMissileToBuilding =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopGrenadeToBuilding");	GVar.damageFactorTroopGrenadeToBuilding =		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorTroopShellToBuilding");		GVar.damageFactorTroopShellToBuilding =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorBombRobotExplosionToBuilding");GVar.damageFactorBombRobotExplosionToBuilding =StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorHelicopterBulletToBuilding");GVar.damageFactorHelicopterBulletToBuilding = 	StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorFireToBuilding");			GVar.damageFactorFireToBuilding =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "damageFactorLightningBoltToBuilding");	GVar.damageFactorLightningBoltToBuilding = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );

		//2.4 dying physics
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAntiTank");			GVar.dyingPhysicsDistanceFactorAntiTank =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		// Death physics uses two factors per weapon kind, a distance factor and a height factor,
		// sixteen of each including a Default entry. All are required labels read from column 1.
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorBullet");				GVar.dyingPhysicsDistanceFactorBullet =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAAMine");				GVar.dyingPhysicsDistanceFactorAAMine = 				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorAPMine");				GVar.dyingPhysicsDistanceFactorAPMine =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorATMine");				GVar.dyingPhysicsDistanceFactorATMine =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTurretBullet");		GVar.dyingPhysicsDistanceFactorTurretBullet = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorSniperBullet");		GVar.dyingPhysicsDistanceFactorSniperBullet =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorMortarBomb");			GVar.dyingPhysicsDistanceFactorMortarBomb =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopMissile");		GVar.dyingPhysicsDistanceFactorTroopMissile =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopGrenade");		GVar.dyingPhysicsDistanceFactorTroopGrenade =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorTroopShell");			GVar.dyingPhysicsDistanceFactorTroopShell =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorHelicopterBullet");	GVar.dyingPhysicsDistanceFactorHelicopterBullet = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorBombRobot");			GVar.dyingPhysicsDistanceFactorBombRobot =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorDefault");				GVar.dyingPhysicsDistanceFactorDefault =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorFire");				GVar.dyingPhysicsDistanceFactorFire =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsDistanceFactorLightningBolt");		GVar.dyingPhysicsDistanceFactorLightningBolt =		StringHelper.GetFloat( 	inputList[lineIndex][1] );

		// Height factors repeat the distance list in the same order. A missing or misspelled label
		// here throws and leaves the rest of the list unset.
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorAntiTank");			GVar.dyingPhysicsHeightFactorAntiTank =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorBullet");			GVar.dyingPhysicsHeightFactorBullet =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorAAMine");			GVar.dyingPhysicsHeightFactorAAMine = 					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorAPMine");			GVar.dyingPhysicsHeightFactorAPMine =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorATMine");			GVar.dyingPhysicsHeightFactorATMine =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorTurretBullet");		GVar.dyingPhysicsHeightFactorTurretBullet = 			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorSniperBullet");		GVar.dyingPhysicsHeightFactorSniperBullet =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorMortarBomb");		GVar.dyingPhysicsHeightFactorMortarBomb =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopMissile");		GVar.dyingPhysicsHeightFactorTroopMissile =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopGrenade");		GVar.dyingPhysicsHeightFactorTroopGrenade =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorTroopShell");		GVar.dyingPhysicsHeightFactorTroopShell =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorHelicopterBullet");	GVar.dyingPhysicsHeightFactorHelicopterBullet = 		StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorBombRobot");			GVar.dyingPhysicsHeightFactorBombRobot =				StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorDefault");			GVar.dyingPhysicsHeightFactorDefault =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorFire");				GVar.dyingPhysicsHeightFactorFire =					StringHelper.GetFloat( 	inputList[lineIndex][1] );
		lineIndex = FindLineNumber(inputList, "dyingPhysicsHeightFactorLightningBolt");		GVar.dyingPhysicsHeightFactorLightningBolt =			StringHelper.GetFloat( 	inputList[lineIndex][1] );
	}

	/// <summary>
	/// Returns the index of the first row whose trimmed first cell equals search, ignoring case, or
	/// -1 when none does. It records the answer in lastReadGeneralDataLine for the next call. Only
	/// the ends of the cell are trimmed, and search is compared as given.
	/// </summary>
	private int FindLineNumber(List<string[]> inputList, string search)
	{
		// Optimization: we will look at the last read line and +2 to find a given string 
		int result = -1;
		// The quick path runs only when both look-ahead rows exist. A stored -1 from a failed
		// lookup makes it check rows 0 and 1. After a block header the next two rows hold data, so
		// the look-ahead usually misses there and the scan below runs.
		if (lastReadGeneralDataLine+2 < inputList.Count)
		{
			// Looks at the two rows after the last match: with a previous match at row 20, rows 21
			// and 22 are compared.
			int checkIndex = lastReadGeneralDataLine + 1;
			if (string.Equals(inputList[checkIndex][0].Trim(), search, StringComparison.OrdinalIgnoreCase))
			{
				result = checkIndex;
			}
			checkIndex++;
			// The second row is tested even after a hit on the first, so if both match, the later
			// row is returned.
			if (string.Equals(inputList[checkIndex][0].Trim(), search, StringComparison.OrdinalIgnoreCase))
			{
				result = checkIndex;
			}
		}

		// Scans from row 0 and stops at the first match. If a label appears twice, the quick path
		// can return a later copy near the previous match, while this scan returns the earliest
		// one.
		if (result == -1)
		{ 
			// Little slower general search
			for (int i = 0; i < inputList.Count; ++i)
			{
				if (string.Equals(inputList[i][0].Trim(), search, StringComparison.OrdinalIgnoreCase))
				{
					result = i;
					break;
				}
			}
		}

		// A miss is stored too, which points the next look-ahead at the top of the table.
		lastReadGeneralDataLine = result;
		return result;
	}

	/// <summary>
	/// zeroBasedLineIndex picks the column within the matched row. When the label is missing, the
	/// variable keeps its incoming value, and the ref parameter lets callers pass a field to be set
	/// in place.
	/// </summary>
	private void FindFloatFromList(List<string[]> inputList, string search, ref float variable, int zeroBasedLineIndex)
	{
		int lineIndex = FindLineNumber( inputList, search ); if( lineIndex != -1 ) { variable = StringHelper.GetFloat( inputList[lineIndex][zeroBasedLineIndex] ); }
	}

	/// <summary>
	/// Same lookup-then-parse pattern as FindFloatFromList, parsing the selected cell as an int.
	/// </summary>
	private void FindIntFromList(List<string[]> inputList, string search, ref int variable, int zeroBasedLineIndex)
	{
		int lineIndex = FindLineNumber( inputList, search ); 
		
		if( lineIndex != -1 ) 
		{ 
			// Parsing runs only after a successful lookup. A column past the end of the row still
			// throws from the array index.
			variable = StringHelper.GetInt( inputList[lineIndex][zeroBasedLineIndex] ); 
		}
	}
	
	/// <summary>
	/// The selected cell is read as an integer, and a missing label leaves the bool as it was.
	/// </summary>
	private void FindBoolFromList(List<string[]> inputList, string search, ref bool variable, int zeroBasedLineIndex)
	{
		int lineIndex = FindLineNumber( inputList, search ); 
		
		if( lineIndex != -1 ) 
		{ 
			// Any integer other than 1, including 0 and negative values, yields false.
			variable = (1 == StringHelper.GetInt( inputList[lineIndex][zeroBasedLineIndex] )); 
		}
	}

	/// <summary>
	/// Appends without checking names, so calling it twice with one name gives two entries. The
	/// order of calls sets the indices that GetCampaignProperties uses.
	/// </summary>
	public void InitCampaignProperty( string campaignName, CSVArrayElement[] csvArrayElements )
	{
		campaignProperties.Add( new CampaignProperties( campaignName, csvArrayElements ) );
	}

	public int GetCampaignsCount()
	{
		return campaignProperties.Count;
	}

	/// <summary>
	/// Returns null for any index outside 0 to Count - 1 instead of throwing, so callers must check
	/// the result.
	/// </summary>
	public CampaignProperties GetCampaignProperties( int index )
	{
		if( 0 <= index && index < campaignProperties.Count )
		{
			return campaignProperties[index];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Empties the list, after which GetCampaignsCount returns 0 and every index returns null until
	/// InitCampaignProperty adds entries again.
	/// </summary>
	public void ClearCampaignProperties()
	{
		campaignProperties.Clear();
	}
}
