using System;
using System.Linq;
using Xunit;

// The base model on the game's own tables: a new game (GVar.InitNewGame), then building, upgrading,
// cancelling, finishing with medals, harvesting, training, obstacles and battle cards through
// Base, BuildingBase and GVar as the game calls them.
public class BaseModelTests : IDisposable
{
	private readonly GVar gVar;
	private readonly User user;
	private readonly Base playerBase;

	public BaseModelTests()
	{
		SourceResources.Use();
		GVar.Clean();
		gVar = GVar.Instance;
		gVar.LoadCsvAndForceInit();
		gVar.InitNewGame();
		user = gVar.user;
		playerBase = gVar.playerBase;
	}

	public void Dispose()
	{
		GVar.Clean();
	}

	private void PassTime(double seconds)
	{
		gVar.timestamp = gVar.timestamp.AddSeconds(seconds);
	}

	// The checks GVar.Update runs each frame, without its wall clock.
	private void RunBaseTimers()
	{
		playerBase.CheckBuildingsUpgrade();
		playerBase.CheckBuildingsBuilt();
		playerBase.CheckDestroyables();
		playerBase.gameEventSystem.CheckListAndProcessHappenedEvents(gVar.timestamp);
	}

	private void EndTutorial()
	{
		user.tutorial.tutorialStatus = TutorialStatus.Finished;
		user.tutorial.currentStep = TutorialStep.Ended;
	}

	private void GiveEnoughOfEverything()
	{
		user.coins = user.supplies = user.allianceMoney = 100000;
		playerBase.maxCoinsStorage = playerBase.maxSupplyStorage = playerBase.maxAllianceMoneyStorage = 1000000;
	}

	// Raises the HQ to the level the building's next upgrade asks for.
	private void RaiseHqForUpgradeOf(BuildingBase building)
	{
		BuildingBase hq = playerBase.GetHQ();
		hq.level = Math.Max(hq.level, gVar.GetBuildingUpgradeMinimumHqLevel(building.buildingType, building.level + 1));
	}

	private BuildingBase BuildFinished(Base.BuildingType buildingType)
	{
		playerBase.AddBuildingImmediately(buildingType);
		return playerBase.GetLatestAddedBuilding();
	}

	[Fact]
	public void NewGameGivesTheStartingResourcesBuildingsAndObstacles()
	{
		Assert.Equal(750, user.coins);
		Assert.Equal(750, user.supplies);
		Assert.Equal(500, user.medals);
		Assert.Equal(0, user.allianceMoney);
		Assert.True(user.shieldEndTime > gVar.timestamp.AddDays(1.9));

		Assert.Equal(new[] { Base.BuildingType.ConstructionYard, Base.BuildingType.HQ, Base.BuildingType.AllianceBuilding },
			playerBase.baseBuildings.Select(b => b.buildingType).ToArray());
		Assert.Equal(new[] { 100, 101, 102 }, playerBase.baseBuildings.Select(b => b.id).ToArray());
		Assert.All(playerBase.baseBuildings, b => Assert.False(b.IsBuildingUnderWork()));
		Assert.IsType<ConstructionYard>(playerBase.baseBuildings[0]);

		// The record and the grid agree on where the HQ stands.
		BuildingBaseMapCheck hqCell = playerBase.GetHQ().GetMapCheck();
		Assert.Equal(47, hqCell.xPos);
		Assert.Equal(47, hqCell.yPos);
		Assert.Equal(101, gVar.playerMap.GetCurrentMap().GetBuildingIdAt(new Vector2i(56, 56)));
		Assert.Equal(-1, gVar.playerMap.GetCurrentMap().GetBuildingIdAt(new Vector2i(57, 57)));

		int startObstacles = Enum.GetValues(typeof(DestroyableBase.DestroyableType)).Cast<DestroyableBase.DestroyableType>().Sum(t => gVar.GetDestroyableStartCount(t));
		Assert.True(startObstacles > 0);
		Assert.Equal(startObstacles, playerBase.baseDestroyables.Count);
		foreach (DestroyableBase obstacle in playerBase.baseDestroyables)
		{
			Assert.Equal(HqMap.BlockType.Blockage, gVar.playerMap.GetCurrentMap().GetBlockTypeAt(obstacle.GetMapPosition()));
		}

		Assert.Equal(Base.hqStoreAmount, playerBase.maxCoinsStorage);
		Assert.Equal(gVar.allianceBuildingStoreAmount[0], playerBase.maxAllianceMoneyStorage);
		Assert.Equal(1, playerBase.GetFreeEngineers());
		Assert.Equal(gVar.unitSlotsAmount[0], playerBase.unitSlots.Count);
		Assert.Equal(TutorialStep.Step1, user.tutorial.currentStep);
	}

	[Fact]
	public void ABuildingIsBuiltByItsTimerAndGivesExperienceOnTheOwnBase()
	{
		EndTutorial();
		int xp = user.xp;

		BuildingBase well = playerBase.AddBuilding(Base.BuildingType.OilWell);

		Assert.True(well.IsBuildingUnderWork());
		Assert.Equal(0, playerBase.GetFreeEngineers());

		PassTime(gVar.GetBuildingBuildTimeInSeconds(Base.BuildingType.OilWell) + 1);
		RunBaseTimers();

		Assert.False(well.IsBuildingUnderWork());
		Assert.Equal(1, playerBase.GetFreeEngineers());
		Assert.Equal(xp + gVar.GetBuildingExperienceAmount(Base.BuildingType.OilWell, 1), user.xp);
	}

	[Fact]
	public void FinishingAConstructionWithMedalsPaysItsRemainingTime()
	{
		EndTutorial();
		BuildingBase well = playerBase.AddBuilding(Base.BuildingType.OilWell);
		PassTime(10);
		int price = gVar.ConvertTimeToMedals(well.GetBuildTimeRemaining());
		int medals = user.medals;
		Assert.Same(well, playerBase.GetCheapestToFinishBuildingUnderConstruction());

		Assert.Equal(ActionResult.Ok, well.FinishBuildingNow());

		Assert.Equal(medals - price, user.medals);
		Assert.False(well.IsBuildingUnderWork());
		Assert.Null(playerBase.GetCheapestToFinishBuildingUnderConstruction());
	}

	[Fact]
	public void UpgradingPaysCancellingRefundsHalfAndFinishingWithMedalsRaisesTheLevel()
	{
		BuildingBase well = BuildFinished(Base.BuildingType.OilWell);
		GiveEnoughOfEverything();
		RaiseHqForUpgradeOf(well);
		GameResource price = well.GetUpgradeCost();
		Assert.True(price.amount > 1);

		Assert.Equal(ActionResult.Ok, well.Upgrade());
		Assert.Equal(100000 - price.amount, user.GetResourceAmount(price.type));
		Assert.True(well.IsUpgradeUnderWork());

		well.CancelUpgrade();
		Assert.Equal(100000 - price.amount + price.amount / 2, user.GetResourceAmount(price.type));
		Assert.False(well.IsUpgradeUnderWork());
		Assert.Equal(1, well.level);

		Assert.Equal(ActionResult.Ok, well.Upgrade());
		int medals = user.medals;
		int medalPrice = gVar.ConvertTimeToMedals(well.GetUpgradeTimeRemaining());
		Assert.Equal(ActionResult.Ok, well.FinishUpgradeNow());
		Assert.Equal(medals - medalPrice, user.medals);
		Assert.Equal(2, well.level);
		Assert.False(well.IsUpgradeUnderWork());
	}

	[Fact]
	public void AnUpgradeNeedsAFreeEngineerAndTheHqLevel()
	{
		BuildingBase well = BuildFinished(Base.BuildingType.OilWell);
		GiveEnoughOfEverything();

		// The first level whose upgrade needs more than HQ level 1: the answer names the HQ level.
		byte level = 1;
		while (gVar.GetBuildingUpgradeMinimumHqLevel(Base.BuildingType.OilWell, (byte)(level + 1)) <= 1)
		{
			level++;
			Assert.True(level < gVar.GetBuildingMaxLevel(Base.BuildingType.OilWell));
		}
		well.level = level;
		byte hqNeeded = gVar.GetBuildingUpgradeMinimumHqLevel(Base.BuildingType.OilWell, (byte)(level + 1));
		Assert.Equal(ActionResult.NotEnoughHQLevel1 + hqNeeded - 1, well.Upgrade());

		well.level = 1;
		RaiseHqForUpgradeOf(well);
		playerBase.AddBuilding(Base.BuildingType.SupplyFactory);
		Assert.Equal(ActionResult.NotEnoughEngineers, well.Upgrade());
		Assert.False(well.IsUpgradeUnderWork());
	}

	[Fact]
	public void HarvestCreditsTheResourceTheBuildingProduces()
	{
		BuildingBase well = BuildFinished(Base.BuildingType.OilWell);
		BuildingBase factory = BuildFinished(Base.BuildingType.SupplyFactory);
		user.coins = 0;
		user.supplies = 0;

		PassTime(3600);
		int expected = Math.Min((int)(3600 * gVar.GetBuildingProductionRatePerSecond(Base.BuildingType.OilWell, 1)), gVar.GetBuildingMaxCapacity(Base.BuildingType.OilWell, 1));
		Assert.True(expected > 0);

		Assert.Equal(Math.Min(expected, playerBase.maxCoinsStorage), well.Harvest());
		Assert.Equal(Math.Min(expected, playerBase.maxCoinsStorage), user.coins);
		Assert.Equal(0, user.supplies);

		factory.Harvest();
		Assert.True(user.supplies > 0);
		Assert.Equal(Math.Min(expected, playerBase.maxCoinsStorage), user.coins);
	}

	[Fact]
	public void ABoostAddsProductionForThePartOfTheHarvestPeriodItCovered()
	{
		BuildingBase well = BuildFinished(Base.BuildingType.OilWell);
		user.allianceMoney = well.GetBoostPrice();
		float rate = gVar.GetBuildingProductionRatePerSecond(Base.BuildingType.OilWell, 1);

		PassTime(1800);
		Assert.Equal(ActionResult.Ok, well.StartBoostNow());
		PassTime(1800);

		int boosted = (int)(3600 * rate) + (int)(Math.Min(1800, gVar.GetBuildingBoostTimeInSeconds(Base.BuildingType.OilWell)) * gVar.productionBuildingBoostFactor * rate);
		Assert.True(boosted < gVar.GetBuildingMaxCapacity(Base.BuildingType.OilWell, 1));
		Assert.Equal(boosted, well.GetHarvestAmount());
		Assert.Equal(0, user.allianceMoney);
	}

	[Fact]
	public void AHarvestBeyondTheStorageStaysInTheBuilding()
	{
		BuildingBase well = BuildFinished(Base.BuildingType.OilWell);
		user.coins = playerBase.maxCoinsStorage - 1;

		PassTime(24 * 3600);
		int produced = well.GetHarvestAmount();
		Assert.True(produced > 1);

		Assert.Equal(1, well.Harvest());
		Assert.Equal(playerBase.maxCoinsStorage, user.coins);
		Assert.Equal(produced - 1, well.uncollectedAmount);
	}

	[Fact]
	public void AVaultRaisesTheCoinStorageAndHoldsItsShareOfTheCoins()
	{
		BuildingBase vault = BuildFinished(Base.BuildingType.Vault);

		Assert.Equal(Base.hqStoreAmount + gVar.vaultStoreAmount[0], playerBase.maxCoinsStorage);
		Assert.Equal(gVar.vaultStoreAmount[0], vault.GetStoreAmount());
		int inVault = playerBase.GetStorageUseInBuilding(vault.id, new GameResource(Base.hqStoreAmount + 10, GameResource.ResourceType.Coins));
		Assert.Equal(Math.Min(10, gVar.vaultStoreAmount[0]), inVault);
		Assert.Equal(0, playerBase.GetStorageUseInBuilding(vault.id, new GameResource(5000, GameResource.ResourceType.Supplies)));
	}

	[Fact]
	public void AnObstacleIsRemovedByItsTimerWithExperienceAndTheGiftBagsMedals()
	{
		EndTutorial();
		user.coins = user.supplies = 100000;
		playerBase.maxCoinsStorage = playerBase.maxSupplyStorage = 1000000;
		DestroyableBase obstacle = playerBase.baseDestroyables[0];
		int xp = user.xp;

		Assert.Equal(ActionResult.Ok, obstacle.Destruct());
		Assert.Equal(ActionResult.NotEnoughEngineers, playerBase.baseDestroyables[1].Destruct());
		int medals = user.medals;

		PassTime(gVar.GetDestructionTimeInSeconds(obstacle.destroyableType) + 1);
		RunBaseTimers();

		Assert.Null(playerBase.GetDestroyableWithId(obstacle.id));
		Assert.Equal(HqMap.BlockType.Empty, gVar.playerMap.GetCurrentMap().GetBlockTypeAt(obstacle.GetMapPosition()));
		Assert.Equal(xp + gVar.GetDestroyableExperienceAmount(obstacle.destroyableType), user.xp);
		Assert.Equal(medals + obstacle.medalsGotFromDestroyable, user.medals);
	}

	[Fact]
	public void CancellingAnObstacleRemovalGivesBackHalfItsPrice()
	{
		user.coins = user.supplies = 100000;
		playerBase.maxCoinsStorage = playerBase.maxSupplyStorage = 1000000;
		DestroyableBase obstacle = playerBase.baseDestroyables[0];
		GameResource price = obstacle.GetDestructCost();

		Assert.Equal(ActionResult.Ok, obstacle.Destruct());
		obstacle.CancelDestruct();

		Assert.Equal(100000 - price.amount + (int)(price.amount * 0.5f), user.GetResourceAmount(price.type));
		Assert.False(obstacle.IsDestructionUnderWork());
		Assert.Equal(1, playerBase.GetFreeEngineers());
	}

	[Fact]
	public void TrainingFillsSlotsInTurnAndTurnsThemIntoUnits()
	{
		user.supplies = 100000;
		playerBase.maxSupplyStorage = 1000000;
		BuildingBase barracks = BuildFinished(Base.BuildingType.Barracks);
		Assert.True(playerBase.unitSlots.Count >= 2);
		int price = gVar.GetUnitTrainingPriceAtLevel(UnitBase.UnitType.Rifleman, 1);
		int trainTime = gVar.GetUnitTrainingTimeInSeconds(UnitBase.UnitType.Rifleman, 1);

		Assert.Equal(ActionResult.Ok, playerBase.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks));
		Assert.Equal(ActionResult.Ok, playerBase.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks));
		Assert.Equal(100000 - 2 * price, user.supplies);
		Assert.Equal(gVar.timestamp.AddSeconds(2 * trainTime), playerBase.FindHighestTrainingTimeOfBuilding(barracks.id, gVar.timestamp));

		PassTime(trainTime + 1);
		RunBaseTimers();

		int size = gVar.GetUnitSizeAtLevel(UnitBase.UnitType.Rifleman, 1);
		Assert.Equal(size, playerBase.UnitAmountInSlot(1));
		Assert.Equal(0, playerBase.UnitAmountInSlot(2));
		Assert.True(playerBase.GetIsTrainingCompletedOfSlot(1));
		Assert.All(playerBase.baseUnits, u => Assert.IsType<Rifleman>(u));
		Assert.Equal(1, playerBase.GetUnitSlotIdFromUnitId(playerBase.GetUnitIdsFromSlot(1)[0]));

		PassTime(trainTime);
		RunBaseTimers();
		Assert.Equal(size, playerBase.UnitAmountInSlot(2));
	}

	[Fact]
	public void EmptiedUnitSlotsMoveBehindTheFilledOnes()
	{
		user.supplies = 100000;
		playerBase.maxSupplyStorage = 1000000;
		BuildingBase barracks = BuildFinished(Base.BuildingType.Barracks);
		playerBase.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks);
		playerBase.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks);
		PassTime(2 * gVar.GetUnitTrainingTimeInSeconds(UnitBase.UnitType.Rifleman, 1) + 1);
		RunBaseTimers();
		int[] secondSlotIds = playerBase.GetUnitIdsFromSlot(2);

		playerBase.unitSlots[0].Empty();
		playerBase.ForceUnitSlotsReorder();

		Assert.Equal(secondSlotIds, playerBase.GetUnitIdsFromSlot(1));
		Assert.Equal(UnitBase.UnitType.NONE, playerBase.GetUnitTypeInSlot(2));
		Assert.Equal(1, playerBase.baseUnits.First(u => u.id == secondSlotIds[0]).slot);
	}

	[Fact]
	public void ABattleCardCostsItsTablePriceAndIsReadyAfterItsDevelopmentTime()
	{
		BuildFinished(Base.BuildingType.TechnologyCenter);
		Assert.Equal(gVar.battleCardSlotsAmount[0], playerBase.cardSlots.Count);
		GameResource price = gVar.GetBattleCardPrice(BattleCardBase.CardType.Medic, 1);
		Assert.Equal(gVar.battleCardProperties[BattleCardBase.CardType.Medic].GetDevelopmentPrice(1), price.amount);
		user.coins = 100000;
		user.supplies = 100000;
		user.medals = 100000;
		int before = user.GetResourceAmount(price.type);

		Assert.Equal(ActionResult.Ok, playerBase.DevelopBattleCard(BattleCardBase.CardType.Medic));
		Assert.Equal(before - price.amount, user.GetResourceAmount(price.type));
		Assert.Equal(BattleCardBase.CardType.Medic, playerBase.cardSlots[0].cardType);
		Assert.False(playerBase.cardSlots[0].isCardCompleted);

		PassTime(gVar.GetBattleCardDevelopmentTimeInSeconds(BattleCardBase.CardType.Medic) + 1);
		RunBaseTimers();

		Assert.True(playerBase.cardSlots[0].isCardCompleted);
		Assert.Contains(playerBase.baseBattleCards, c => c.cardType == BattleCardBase.CardType.Medic);
	}

	[Fact]
	public void AnUpgradedCardTakesItsEffectFromItsUpgradeRow()
	{
		BattleCardProperties nuke = gVar.battleCardProperties[BattleCardBase.CardType.Nuke];

		Assert.Equal(nuke.GetEffectValue(), gVar.GetBattleCardEffectValue(BattleCardBase.CardType.Nuke, 1));
		Assert.Equal(nuke.GetUpgradeFactor(2), gVar.GetBattleCardEffectValue(BattleCardBase.CardType.Nuke, 2));
		Assert.NotEqual(nuke.GetEffectValue(), nuke.GetUpgradeFactor(2));
	}

	[Fact]
	public void EachArtilleryShellDoesItsShareOfTheCardsDamage()
	{
		BuildingBase hq = playerBase.GetHQ();
		hq.battleStats.InitializeForBattle(hq);
		float health = hq.battleStats.GetHealth() + hq.battleStats.GetArmor();
		float shell = gVar.GetBattleCardEffectValue(BattleCardBase.CardType.ArtilleryStrike, 1) / gVar.artilleryStrikeShellCount;
		Assert.True(shell > 0 && shell < health);

		hq.battleStats.TakeHit(null, 0, BattleCardBase.CardType.ArtilleryStrike, -1);

		Assert.Equal(health - shell, hq.battleStats.GetHealth() + hq.battleStats.GetArmor(), 2);
	}
}
