using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's built-in data: a fresh install loads every balance table from CSVDefaultValues
// (GVar.LoadCsvAndForceInit through CSVInitHelper), a cached download replaces its default, the
// parsers handle the bad rows they check for as they say, and the English texts answer their keys.
public class GameDataTests : IDisposable
{
	private readonly List<string> movedCacheFiles = new List<string>();

	public GameDataTests()
	{
		SourceResources.Use();
		// A fresh install: no cached table (earlier runs may have left some; they come back after).
		// The cache folder is the device storage of the first test that ran; it may be gone since.
		Directory.CreateDirectory(Path.GetDirectoryName(CSVNameHelper.cacheFileDictionary[CSVType.Reinforcement]));
		foreach (string cacheFile in CSVNameHelper.cacheFileDictionary.Values)
		{
			if (File.Exists(cacheFile))
			{
				File.Move(cacheFile, cacheFile + ".moved", true);
				movedCacheFiles.Add(cacheFile);
			}
		}
		GVar.Clean();
	}

	public void Dispose()
	{
		File.Delete(CSVNameHelper.cacheFileDictionary[CSVType.Reinforcement]);
		foreach (string cacheFile in movedCacheFiles)
		{
			File.Move(cacheFile + ".moved", cacheFile, true);
		}
		GVar.Clean();
	}

	private static IEnumerable<T> Values<T>(params T[] except)
	{
		return Enum.GetValues(typeof(T)).Cast<T>().Where(v => !except.Contains(v));
	}

	[Fact]
	public void DefaultTablesFillEveryTableTheGameReads()
	{
		GVar gVar = GVar.Instance;
		gVar.LoadCsvAndForceInit();

		// Buildings, their levels (the caps GVar.cs fixes) and their counts per HQ level.
		var maxLevels = new Dictionary<Base.BuildingType, int>
		{
			{ Base.BuildingType.HQ, GVar.hqMaximumLevel }, { Base.BuildingType.ConstructionYard, GVar.constructionYardMaximumLevel },
			{ Base.BuildingType.AllianceBuilding, GVar.allianceBuildingMaximumLevel }, { Base.BuildingType.OilWell, GVar.oilWellMaximumLevel },
			{ Base.BuildingType.SupplyFactory, GVar.supplyFactoryMaximumLevel }, { Base.BuildingType.Vault, GVar.vaultMaximumLevel },
			{ Base.BuildingType.SupplyDepot, GVar.supplyDepotMaximumLevel }, { Base.BuildingType.Barracks, GVar.barracksMaximumLevel },
			{ Base.BuildingType.VehicleFactory, GVar.vehicleFactoryMaximumLevel }, { Base.BuildingType.Hangar, GVar.hangarMaximumLevel },
			{ Base.BuildingType.EliteBarracks, GVar.eliteBarracksMaximumLevel }, { Base.BuildingType.TechnologyCenter, GVar.technologyCenterMaximumLevel },
			{ Base.BuildingType.ResearchCenter, GVar.researchCenterMaximumLevel }, { Base.BuildingType.Reserve, GVar.reserveMaximumLevel },
			{ Base.BuildingType.Bunker, GVar.bunkerMaximumLevel }, { Base.BuildingType.Turret, GVar.turretMaximumLevel },
			{ Base.BuildingType.SniperTower, GVar.sniperTowerMaximumLevel }, { Base.BuildingType.ATGun, GVar.atGunMaximumLevel },
			{ Base.BuildingType.Mortar, GVar.mortarMaximumLevel }, { Base.BuildingType.AABattery, GVar.aaBatteryMaximumLevel },
			{ Base.BuildingType.Tesla, GVar.teslaMaximumLevel }, { Base.BuildingType.APMine, GVar.apMineMaximumLevel },
			{ Base.BuildingType.ATMine, GVar.atMineMaximumLevel }, { Base.BuildingType.AAMine, GVar.aaMineMaximumLevel },
			{ Base.BuildingType.EMPMine, GVar.empMineMaximumLevel },
			{ Base.BuildingType.SinglePlayerBuildingSmallW, GVar.singlePlayerBuildingSmallWLevel }, { Base.BuildingType.SinglePlayerBuildingSmallS, GVar.singlePlayerBuildingSmallSLevel },
			{ Base.BuildingType.SinglePlayerBuildingLargeW, GVar.singlePlayerBuildingLargeWLevel }, { Base.BuildingType.SinglePlayerBuildingLargeS, GVar.singlePlayerBuildingLargeSLevel }
		};
		foreach (KeyValuePair<Base.BuildingType, int> building in maxLevels)
		{
			Assert.Equal(building.Value, gVar.GetBuildingMaxLevel(building.Key));
			Assert.True(gVar.GetBuildingHealth(building.Key, building.Value) > 0, building.Key.ToString());
			Assert.Equal(10, gVar.buildingMaximumAmount[building.Key].Length);
		}
		Assert.True(gVar.GetBuildingUpgradePrice(Base.BuildingType.Vault, 2) > gVar.GetBuildingUpgradePrice(Base.BuildingType.Vault, 1));
		Assert.True(gVar.GetBuildingDamage(Base.BuildingType.Bunker, 2) > gVar.GetBuildingDamage(Base.BuildingType.Bunker, 1));
		Assert.Equal(Base.DamageType.AAMissile, gVar.GetBuildingDamageType(Base.BuildingType.AABattery));
		Assert.Equal(GameResource.ResourceType.Supplies, gVar.GetBuildingCostResourceType(Base.BuildingType.OilWell));

		foreach (Base.BuildingType decoration in Values<Base.BuildingType>().Where(bt => bt.ToString().StartsWith("Decoration")))
		{
			Assert.True(gVar.decorationProperties.ContainsKey(decoration), decoration.ToString());
			Assert.True(gVar.GetDecorationXpUnlockLevel(decoration) > 1, decoration.ToString());
			Assert.True(gVar.buildingMaximumAmount[decoration][0] > 0, decoration.ToString());
		}

		// Units, their update levels and prices, obstacles and cards.
		foreach (UnitBase.UnitType unitType in Values(UnitBase.UnitType.NONE, UnitBase.UnitType.Raider))
		{
			Assert.NotEqual(Base.ObjectClassType.NONE, gVar.GetUnitClassType(unitType));
			Assert.True(gVar.GetUnitHealth(unitType, 2) > gVar.GetUnitHealth(unitType, 1), unitType.ToString());
			Assert.Equal(GVar.maxUnitTrainingSizeSteps, gVar.GetUnitSizeMaxLevel(unitType));
			Assert.True(gVar.GetUnitTrainingPriceAtLevel(unitType, 2) > gVar.GetUnitTrainingPriceAtLevel(unitType, 1), unitType.ToString());
			Assert.True(gVar.GetUnitShootingDistance(unitType) > 0, unitType.ToString());
		}
		foreach (DestroyableBase.DestroyableType destroyable in Values<DestroyableBase.DestroyableType>())
		{
			Assert.True(gVar.GetDestroyableSize(destroyable) > 0, destroyable.ToString());
		}
		foreach (BattleCardBase.CardType card in Values(BattleCardBase.CardType.NONE, BattleCardBase.CardType.ScanJam))
		{
			Assert.True(gVar.GetBattleCardUpgradeCost(card, GVar.battleCardMaxUpgradeLevel).amount > 0, card.ToString());
		}
		Assert.True(gVar.GetBattleCardDurationInSeconds(BattleCardBase.CardType.Medic, 3) > gVar.GetBattleCardDurationInSeconds(BattleCardBase.CardType.Medic, 1));

		// Campaigns, achievements, leagues, reinforcement and blueprint bonuses.
		Assert.Equal(6, gVar.GetCampaignsCount());
		Assert.Equal(10, gVar.GetCampaignProperties(5).missions.Length);
		foreach (AchievementType achievement in Values<AchievementType>())
		{
			Assert.True(gVar.achievementAgent.GetAchievementItem(achievement).GetLevelLimit(3) > 0, achievement.ToString());
		}
		Assert.True(gVar.GetWarLeagueRewards(12).battleRankRequirement > gVar.GetWarLeagueRewards(0).battleRankRequirement);
		Assert.True(gVar.GetBuildingArmourPoints(GVar.reinforcementArmorMaxLevel) > gVar.GetBuildingArmourPoints(1));
		Assert.Equal(3, gVar.blueprintBonusProperties[BlueprintBonusType.GoldMineBoost].GetMaxLevel());
		Assert.Equal(1, gVar.blueprintBonusProperties[BlueprintBonusType.DoubleBattleRank].GetMaxLevel());
		Assert.Equal(BlueprintType.Gold, gVar.blueprintBonusProperties[BlueprintBonusType.DoubleBattleRank].GetCostType());

		// General data, from the first block to the last key.
		Assert.True(gVar.GetBuildingMaxCapacity(Base.BuildingType.OilWell, 10) > gVar.GetBuildingMaxCapacity(Base.BuildingType.OilWell, 1));
		Assert.Equal(gVar.GetBuildingProductionRatePerHour(Base.BuildingType.SupplyFactory, 1) / 3600f, gVar.GetBuildingProductionRatePerSecond(Base.BuildingType.SupplyFactory, 1), 5);
		Assert.True(gVar.GetConstructionYardMedalsCost(gVar.constructionYardPrices.Length) > gVar.GetConstructionYardMedalsCost(2));
		Assert.True(gVar.GetBattleTimeOnRank(0) > 0);
		Assert.Equal(1, gVar.GetReserveUnitUnlockLevel(UnitBase.UnitType.Rifleman));
		Assert.True(gVar.GetDamageFromShooterDamageTypeAndTargetObjectType(10f, Base.DamageType.AAMissile, Base.ObjectClassType.Aircraft) > 0);
		Assert.True(gVar.dyingPhysicsHeightFactorLightningBolt > 0);
	}

	[Fact]
	public void NewGameCanAffordTheTutorialsFirstBuildings()
	{
		GVar gVar = GVar.Instance;
		gVar.LoadCsvAndForceInit();
		gVar.InitNewGame();

		// The tutorial has the player build these in this order at HQ level 1, from the start money.
		int coins = gVar.user.coins;
		int supplies = gVar.user.supplies;
		foreach (Base.BuildingType building in new[] { Base.BuildingType.OilWell, Base.BuildingType.SupplyFactory, Base.BuildingType.SniperTower, Base.BuildingType.Barracks })
		{
			Assert.True(gVar.GetBuildingMaxAmountInHqLevel(building, 1) > 0, building.ToString());
			Assert.Equal(1, gVar.GetBuildingBuildMinimumHqLevel(building));
			GameResource cost = gVar.GetBuildingBuildCost(building);
			if (cost.type == GameResource.ResourceType.Coins)
			{
				coins -= cost.amount;
			}
			else
			{
				supplies -= cost.amount;
			}
		}
		Assert.True(coins >= 0 && supplies >= 0);
		Assert.True(gVar.GetBuildingBuildPrice(Base.BuildingType.ConstructionYard) <= gVar.user.medals);
		Assert.True(gVar.GetUnitTrainingPriceAtLevel(UnitBase.UnitType.Rifleman, 1) <= supplies);
	}

	[Fact]
	public void CachedTableReplacesItsDefault()
	{
		string cached = CSVDefaultValues.reinforcementCSV.Replace("\n1,1,100,5\n", "\n1,1,100,7\n");
		Assert.NotEqual(CSVDefaultValues.reinforcementCSV, cached);
		string cacheFile = CSVNameHelper.cacheFileDictionary[CSVType.Reinforcement];
		Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
		File.WriteAllText(cacheFile, cached);

		GVar.Instance.LoadCsvAndForceInit();

		Assert.Equal(7, GVar.Instance.GetNextLevelBuildingArmourPrice(0));
	}

	[Fact]
	public void ParsersHandleTheBadRowsTheyCheckFor()
	{
		GVar gVar = GVar.Instance;
		gVar.LoadCsvAndForceInit();

		// Text without a header throws before the stored buildings are cleared.
		Assert.Throws<NullReferenceException>(() => CSVParser.ParseBuildingCSV("no table here"));
		Assert.Equal(GVar.hqMaximumLevel, gVar.GetBuildingMaxLevel(Base.BuildingType.HQ));

		// A level row with a blank Build cost (sixth cell) ends the building's block.
		string[] lines = CSVDefaultValues.buildingsCSV.Split('\n');
		int hqLevel10 = Array.IndexOf(lines, "HQ") + 12;
		string[] cells = lines[hqLevel10].Split(',');
		Assert.Equal("10", cells[0]);
		cells[5] = string.Empty;
		lines[hqLevel10] = string.Join(",", cells);
		CSVParser.ParseBuildingCSV(string.Join("\n", lines));
		Assert.Equal(GVar.hqMaximumLevel - 1, gVar.GetBuildingMaxLevel(Base.BuildingType.HQ));
		Assert.Equal(1, gVar.GetBuildingMaxLevel(Base.BuildingType.ConstructionYard));

		// A card is stored only once its Upgrade 9 row has been read.
		string cards = string.Join("\n", CSVDefaultValues.battleCardsCSV.Split('\n').Where(line => line != CSVDefaultValues.battleCardsCSV.Split('\n').Last(l => l.StartsWith("Upgrade 9"))));
		CSVParser.ParseBattleCardCSV(cards);
		Assert.True(gVar.battleCardProperties.ContainsKey(BattleCardBase.CardType.Speed));
		Assert.False(gVar.battleCardProperties.ContainsKey(BattleCardBase.CardType.Nuke));
	}

	[Fact]
	public void EnglishTextsAnswerTheKeysTheGameAsks()
	{
		Assert.True(TextManager.LoadLanguage(LocalizationLanguages.English));

		foreach (Base.BuildingType building in Values(Base.BuildingType.NONE))
		{
			Assert.NotEmpty(LocalizationHelper.GetLocalizedBuildingType(building));
			Assert.NotEmpty(LocalizationHelper.GetLocalizedBuildingDescription(building));
		}
		foreach (UnitBase.UnitType unitType in Values(UnitBase.UnitType.NONE))
		{
			Assert.NotEmpty(LocalizationHelper.GetLocalizedUnitType(unitType));
		}
		foreach (TutorialStep step in Values<TutorialStep>())
		{
			Assert.NotEmpty(TextManager.GetText("TUTORIAL_" + step.ToString().ToUpper()));
		}
		foreach (AchievementType achievement in Values<AchievementType>())
		{
			Assert.Contains("{0}", LocalizationHelper.GetLocalizedAchievementDescriptionString(achievement, 0));
		}
	}
}
