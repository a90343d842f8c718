using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

// The HUD's screens from the start: the game's scenes as the host registers them, against the server
// stand-in started here, for a new player who has ended the tutorial. Every tap is a click on the
// scene's button (its UIButtonMessage as the host's scene sets it).
public class ScreensTests : IDisposable
{
	private readonly GameStart game = new GameStart();
	private InGameGUIController gui;
	private User user;

	public void Dispose()
	{
		game.Dispose();
	}

	private void StartGame(LocalizationLanguages language = LocalizationLanguages.English)
	{
		gui = game.Load(() =>
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.language, (int)language);
			TextManager.isStarted = false;
		});
		user = GVar.Instance.user;
		Click(gui.tutorialSubMenu.targetParent.transform.Find("Button - EndTutorial"));
	}

	private static string Text(Transform root, string path)
	{
		return root.Find(path).GetComponent<UILabel>().text;
	}

	private bool ServerGot(string command, int parameter)
	{
		return Run(() => game.server.store.players.Single().actions.ToList().Any(a => a.name == "Command"
			&& ProtoBuf.Serializer.Deserialize<Command>(new MemoryStream(a.data)) is Command c && c.name == command && c.parameter == parameter), 10f);
	}

	private void ClickPopupOk()
	{
		Click(gui.finishWithMedalsPopup.targetParent.transform.Find("Button - Ok"));
	}

	#region Loading screen

	[Fact]
	public void WithoutTheServerTheLoadingScreenSaysSoAndItsButtonTriesAgain()
	{
		System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		NetClient.Reset();
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(game.folder, "device");
		GameScenes.Register();
		PlayerPrefs.SetInt("AgeGateValue", 1);
		StandInEngine.LoadFirstScene();
		MainMenuInfoPopup notice = null;
		Assert.True(Run(() => (notice = UnityEngine.Object.FindObjectOfType<MainMenuInfoPopup>()) != null, 60f), "no notice");
		Assert.Equal(TextManager.GetText("COULD_NOT_CONNECT_TOPIC").ToUpper(), notice.topicTextLabel.text);
		Assert.False(Program.IsInOwnBase());

		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + game.server.Port);
		Click(notice.buttonTextLabel.transform);

		Assert.True(Run(Program.IsInOwnBase, 60f), "the base did not load");
	}

	#endregion

	#region Achievements

	[Fact]
	public void ClaimingACompletedAchievementGivesItsMedalsAndXpAndTellsTheServer()
	{
		StartGame();
		AchievementItem chickens = GVar.Instance.achievementAgent.GetAchievementItem(AchievementType.ChickenHIDDEN);
		GVar.Instance.achievementAgent.AddXToAchievement(AchievementType.ChickenHIDDEN, chickens.GetLevelLimit(1));
		int medals = user.medals + chickens.GetCurrentUncollectedMedalReward();
		int xp = user.xp + chickens.GetCurrentUncollectedXpReward();

		Click(gui.playerName.transform.parent.Find("Button - Achievements"));
		AchievementsSubMenu menu = gui.achievementsSubMenu;
		Transform list = menu.clonableAchievementListItem.transform.parent;
		Assert.Equal(InGameGUIController.InGameGUIState.Achievements, gui.GetCurrentState());
		Assert.Equal("10 / 10", Text(list, "Achievement 22/Label - ProgressValue"));

		Click(list.Find("Achievement 00/Button - Claim"));
		Assert.Equal(medals - chickens.GetCurrentUncollectedMedalReward(), user.medals);

		Click(list.Find("Achievement 22/Button - Claim"));

		Assert.Equal(medals, user.medals);
		Assert.Equal(xp, user.xp);
		Assert.Equal("1/3", Text(list, "Achievement 22/Label - Level"));
		Assert.Equal("1/" + GVar.Instance.achievementAgent.CountAllLevels(), menu.overalProgressValue.text);
		Assert.True(ServerGot("ClaimAchievement", (int)AchievementType.ChickenHIDDEN));

		Click(menu.targetParent.transform.Find("Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Assert.False(menu.targetParent.activeSelf);

		// The second opening refreshes every row, the first one ("Achievement 00") too.
		Click(gui.playerName.transform.parent.Find("Button - Achievements"));
		Assert.Equal(InGameGUIController.InGameGUIState.Achievements, gui.GetCurrentState());
		Assert.Equal(TextManager.GetText("ACHIEVEMENT_TITLE_HIGHCOMMAND") + " 1", Text(list, "Achievement 00/Label - Title"));
		Assert.Equal(0, GVar.Instance.achievementAgent.CountUnclaimedAchievements());
	}

	[Fact]
	public void TheGooglePlayButtonOffersTheSignInToAPlayerWhoIsNotSignedIn()
	{
		StartGame();
		Click(gui.playerName.transform.parent.Find("Button - Achievements"));

		Click(gui.achievementsSubMenu.targetParent.transform.Find("Button - GameCenter"));

		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(TextManager.GetText("GOOGLE_PLAY_SIGN_IN_TOPIC").ToUpper(), gui.finishWithMedalsPopup.topicTextLabel.text);
		ClickPopupOk();
		Assert.False(GoogleGamesAgent.IsPlayerLoggedIn());
		Assert.False(gui.IsFinishWithMedalsVisible());
	}

	#endregion

	#region Research center

	private BlueprintProperties OpenResearchCenter(byte level)
	{
		BuildingBase center = AddFinishedBuilding(Base.BuildingType.ResearchCenter);
		center.level = level;
		Tap(center);
		Assert.Equal(center, ControllerHelper.touchClicker.GetLastClickedBuilding());

		Click(ContextButton(gui, "CONTEXT_RESEARCH"));
		Assert.Equal(InGameGUIController.InGameGUIState.Research, gui.GetCurrentState());
		Click(gui.researchCenterSubMenu.targetParent.transform.Find("LeftButtons/Button - " + BlueprintBonusType.GoldMineBoost));
		return GVar.Instance.blueprintBonusProperties[BlueprintBonusType.GoldMineBoost];
	}

	[Fact]
	public void StartingAResearchBoostSpendsItsBlueprintsAndRunsIt()
	{
		StartGame();
		BlueprintProperties bonus = OpenResearchCenter(1);
		Transform menu = gui.researchCenterSubMenu.targetParent.transform;
		Assert.Equal(LocalizationHelper.GetBlueprintBonusTypeTitle(BlueprintBonusType.GoldMineBoost).ToUpper(), Text(menu, "BoostSection/Label - BoostTitle"));

		// Without the blueprints nothing starts.
		Click(menu.Find("BoostSection/Button - StartBoost"));
		Assert.False(user.IsBlueprintBoostActive(BlueprintBonusType.GoldMineBoost, GVar.Instance.timestamp));

		user.AddBlueprint(bonus.GetCostType(), bonus.GetPrice() + 1, false);
		Click(menu.Find("BoostSection/Button - StartBoost"));

		Assert.True(user.IsBlueprintBoostActive(BlueprintBonusType.GoldMineBoost, GVar.Instance.timestamp));
		Assert.Equal(1, user.GetAmountOfBlueprints(bonus.GetCostType()));
		Assert.False(menu.Find("BoostSection/Button - StartBoost").gameObject.activeSelf);
		// Its time left counts down in game time.
		BlueprintBoost boost = user.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost);
		GVar.Instance.timestamp = GVar.Instance.timestamp.AddMinutes(3);
		Wait(0.1f);
		Assert.Equal(TimerHandler.GetStringFromTimeSpan(boost.startTime.AddHours(boost.lengthHours) - GVar.Instance.timestamp, 2), Text(menu, "BoostSection/Label - BoostTime"));
		Assert.True(ServerGot("ActivateBlueprintBoost", (int)BlueprintBonusType.GoldMineBoost));

		Click(menu.Find("Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void UpgradingAResearchBonusTakesItsPriceAndAShortfallIsPaidWithMedals()
	{
		StartGame();
		BlueprintProperties bonus = OpenResearchCenter(4);
		Transform upgrade = gui.researchCenterSubMenu.targetParent.transform.Find("UpgradeParent");
		GameResource price = bonus.GetUpgradeCost(2);
		user.GiveResource(new GameResource(price.amount + 10 - user.GetResourceAmount(price.type), price.type));

		Click(upgrade.Find("Button - RealUpgrade"));

		Assert.Equal(2, user.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost).currentLevel);
		Assert.Equal(10, user.GetResourceAmount(price.type));
		Assert.Equal(TextManager.GetText("LEVEL_CAPITAL") + " 2", Text(upgrade, "Level"));
		Assert.True(ServerGot("UpgradeBlueprintBoost", (int)BlueprintBonusType.GoldMineBoost));

		// Short of the next price: the popup offers the rest for medals, and its OK upgrades.
		price = bonus.GetUpgradeCost(3);
		user.medals = user.CalculateNeededMedalsForResourceBuy(new GameResource(price.amount - 10, price.type));
		Click(upgrade.Find("Button - RealUpgrade"));
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(2, user.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost).currentLevel);
		ClickPopupOk();
		Assert.Equal(3, user.GetBlueprintBoostData(BlueprintBonusType.GoldMineBoost).currentLevel);
		Assert.Equal(0, user.medals);
		Assert.Equal(0, user.GetResourceAmount(price.type));
	}

	[Fact]
	public void TheConverterTurnsBlueprintsOfOneColourIntoAGoldOne()
	{
		StartGame();
		OpenResearchCenter(1);
		Transform menu = gui.researchCenterSubMenu.targetParent.transform;
		user.AddBlueprint(BlueprintType.Blue, GVar.Instance.blueprintsNeededForConvertingToGold + 2, false);

		Click(menu.Find("BlueprintsBottom/Button - Converter"));
		Assert.True(menu.Find("GoldConversion").gameObject.activeSelf);
		Click(menu.Find("GoldConversion/RedConversion/ConvertButton"));
		Click(menu.Find("GoldConversion/BlueConversion/ConvertButton"));

		Assert.Equal(2, user.GetAmountOfBlueprints(BlueprintType.Blue));
		Assert.Equal(1, user.GetAmountOfBlueprints(BlueprintType.Gold));
		Assert.Equal("1", Text(menu, "BlueprintsBottom/GoldAmount"));
		Assert.True(ServerGot("ConvertBlueprintsToGold", (int)BlueprintType.Blue));
	}

	#endregion

	#region Settings and credits

	[Fact]
	public void MutingMusicAndSoundIsStoredAndSilencesTheMusic()
	{
		StartGame();
		SettingsSubMenu settings = gui.settingsSubMenu;
		Click(gui.settingsButton.transform);
		Assert.Equal(InGameGUIController.InGameGUIState.Settings, gui.GetCurrentState());

		Click(settings.musicMuteButton.transform);
		Click(settings.soundsMuteButton.transform);

		Assert.Equal(0f, PlayerPrefs.GetFloat(PlayerPrefsKeys.musicVolume));
		Assert.Equal(0f, PlayerPrefs.GetFloat(PlayerPrefsKeys.sfxVolume));
		AudioSource[] playing = ControllerHelper.soundManager.GetComponents<AudioSource>().Where(a => a.isPlaying).ToArray();
		Assert.NotEmpty(playing);
		Assert.All(playing, a => Assert.Equal(0f, a.volume));
		Assert.Equal(TextManager.GetText("SOUND_MUTED"), Text(settings.musicMuteButton.transform, "Label"));

		Click(settings.musicMuteButton.transform);
		Assert.Equal(1f, PlayerPrefs.GetFloat(PlayerPrefsKeys.musicVolume));
		Assert.Equal(TextManager.GetText("SOUND_ON"), Text(settings.musicMuteButton.transform, "Label"));

		Click(settings.targetParent.transform.Find("Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void LinksOpenOnlyAfterTheExternalLinkWarning()
	{
		StartGame();
		SettingsSubMenu settings = gui.settingsSubMenu;
		Click(gui.settingsButton.transform);

		Click(settings.defaultView.transform.Find("Button - ToS"));
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Empty(StandInEngine.OpenedUrls);
		ClickPopupOk();
		Assert.Equal(new[] { LocalizationHelper.GetTosUrl() }, StandInEngine.OpenedUrls);

		Click(settings.defaultView.transform.Find("Button - Help and Support"));
		Assert.Equal(TextManager.GetText("USER_ID_COLON") + user.userID, settings.userIDLabel.text);
		Click(settings.supportView.transform.Find("Button - FAQ"));
		Click(gui.finishWithMedalsPopup.targetParent.transform.Find("Button - X"));
		Assert.Single(StandInEngine.OpenedUrls);
	}

	[Fact]
	public void ChoosingALanguageLoadsItsTextsStoresItAndRestarts()
	{
		StartGame(LocalizationLanguages.Spanish);
		SettingsSubMenu settings = gui.settingsSubMenu;
		Click(gui.settingsButton.transform);
		Click(settings.defaultView.transform.Find("Button - Language"));

		Click(Find(settings.clonableLanguageItem.transform.parent, "Flag " + (int)LocalizationLanguages.English));
		ClickPopupOk();

		Assert.Equal(LocalizationLanguages.English, TextManager.currentLanguage);
		Assert.Equal((int)LocalizationLanguages.English, PlayerPrefs.GetInt(PlayerPrefsKeys.language));
		Assert.Equal("OK", TextManager.GetText("BUTTON_OK"));
		Assert.True(Run(() => ControllerHelper.inGameGUIController != gui && Program.IsInOwnBase(), 60f), "the game did not restart");
		Assert.Equal(TextManager.GetText("SETTINGS"), Text(ControllerHelper.inGameGUIController.settingsSubMenu.tabButton1.transform, "TabText"));
	}

	[Fact]
	public void CreditsScrollTheirTextAndCloseBackToSettings()
	{
		StartGame();
		CreditsSubMenu credits = gui.creditsSubMenu;
		Click(gui.settingsButton.transform);
		// A few frames only: the blank labels are low, so the text is soon scrolled to its end.
		StandInEngine.ClickObject(gui.settingsSubMenu.defaultView.transform.Find("Button - Credits").gameObject);
		StandInEngine.RunFrame(1f / 30f);

		Assert.Equal(InGameGUIController.InGameGUIState.Credits, gui.GetCurrentState());
		Transform copyright = Find(credits.clonableTexts[0].transform.parent, "COPYRIGHT(Clone)");
		Assert.Equal("All rights reserved.", copyright.GetComponent<UILabel>().text);
		float start = copyright.parent.localPosition.y;
		StandInEngine.RunFrame(1f / 30f);
		StandInEngine.RunFrame(1f / 30f);
		Assert.True(copyright.parent.localPosition.y > start);

		Click(credits.targetParent.transform.Find("Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Settings, gui.GetCurrentState());
	}

	#endregion

	#region Rank timer and attack message

	[Fact]
	public void TheRankTimerShowsTheBattleTimeOfTheRankAndClearsTheRankBadge()
	{
		StartGame();
		user.battleRank = 1500;
		gui.CheckAndUpdateRankBadge();
		Assert.Equal(Color.white, gui.rankBadge.color);

		Click(gui.battleRankParent.transform);

		Assert.Equal(InGameGUIController.InGameGUIState.RankTimer, gui.GetCurrentState());
		Assert.EndsWith(TimerHandler.GetStringFromSecondsInt(GVar.Instance.GetBattleTimeOnRank(1500)), Text(gui.rankTimerSubMenu.targetParent.transform, "Label - BattleTime"));
		Assert.Equal(Color.clear, gui.rankBadge.color);
		Click(gui.rankTimerSubMenu.targetParent.transform.Find("Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void AnAttackWhileAwayIsToldOnComingBackAndItsOkMarksItSeen()
	{
		StartGame();
		user.AddBattleLogEntry(new BattleLogEntry { attackerId = 7, attackerName = "Rival", defenderId = user.userID, attackTime = GVar.Instance.timestamp, rankDelta = -5 });
		GVar.Instance.returningToOwnBase = true;
		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
		Assert.True(Run(() => ControllerHelper.inGameGUIController != gui && Program.IsInOwnBase(), 60f), "the base did not load again");
		gui = ControllerHelper.inGameGUIController;

		Assert.True(gui.messageDialog.targetParent.activeSelf);
		Click(gui.messageDialog.targetParent.transform.Find("Button - Ok"));

		Assert.False(gui.messageDialog.targetParent.activeSelf);
		Assert.False(user.DoesBattleLogContainUnreadMessageLogMessages());
		Assert.True(ServerGot("CloseAttackLog", 0));
	}

	#endregion

	#region Base editor

	[Fact]
	public void TheEditorUnlocksAThemeForMedalsSavesTheLayoutToTheServerAndExitsToTheBase()
	{
		StartGame();
		// The editor button shows from HQ level 3 on, when the own base is loaded again.
		GVar.Instance.playerBase.GetHQ().level = 3;
		GVar.Instance.returningToOwnBase = true;
		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
		Assert.True(Run(() => ControllerHelper.inGameGUIController != gui && Program.IsInOwnBase(), 60f), "the base did not load again");
		gui = ControllerHelper.inGameGUIController;
		Assert.Null(ControllerHelper.GetEditorController());
		Assert.True(gui.editorButton.activeInHierarchy);

		Click(gui.editorButton.transform);
		EditorController editor = ControllerHelper.GetEditorController();
		Transform popupOk = editor.editorPopup.targetParent.transform.Find("Button - Ok");
		Assert.Equal(InGameGUIController.InGameGUIState.Editor, gui.GetCurrentState());
		Assert.Equal(BaseEditorMode.Editor, ControllerHelper.touchClicker.GetBaseEditorMode());

		// A locked theme is put on while the popup asks for its medals; OK pays them and keeps it.
		int medals = user.medals;
		Click(editor.transform.Find("Grass"));
		Assert.Equal(Base.TerrainType.Grass, GVar.Instance.playerBase.terrainType);
		Click(popupOk);
		Assert.Equal(medals - GVar.Instance.terrainPricesInMedals[Base.TerrainType.Grass], user.medals);
		Assert.Contains(Base.TerrainType.Grass, user.unlockedTerrains);

		Click(editor.transform.Find("Button - Save"));
		Click(popupOk);
		Assert.Equal(TextManager.GetText("LAYOUT_SAVED"), editor.whiteNotificationText.text);
		Assert.True(Run(() => game.server.store.players.Single().actions.ToList().Any(a => a.name == "NewLayoutAction"), 10f));

		Click(editor.transform.Find("Button - Exit"));
		Click(popupOk);
		Assert.True(Run(() => ControllerHelper.inGameGUIController != gui && Program.IsInOwnBase(), 60f), "the editor did not exit");
		Assert.Null(ControllerHelper.GetEditorController());
		Assert.Equal(Base.TerrainType.Grass, GVar.Instance.playerBase.terrainType);
	}

	#endregion

	#region Shop

	private Transform OpenShopCategory(ShopSubMenu.ShopCategories category)
	{
		Click(gui.botLeftCorner.transform.Find("Button - Shop"));
		Assert.Equal(InGameGUIController.InGameGUIState.Shop, gui.GetCurrentState());
		Click(Find(gui.shopSubMenu.tabletCategoriesScroll.transform, "Select " + (int)category));
		return gui.shopSubMenu.transform;
	}

	[Fact]
	public void BuyingSteelWithMedalsFillsTheStorage()
	{
		StartGame();
		user.medals = 100;
		Transform shop = OpenShopCategory(ShopSubMenu.ShopCategories.Treasure);
		int steel = GVar.Instance.playerBase.maxSupplyStorage - user.supplies;
		int medals = user.CalculateNeededMedalsForResourceBuy(new GameResource(steel, GameResource.ResourceType.Supplies));

		Click(Find(shop, "Buy " + (int)ShopSubMenu.TreasureItems.BuySteel03));
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(100, user.medals);
		ClickPopupOk();

		Assert.Equal(GVar.Instance.playerBase.maxSupplyStorage, user.supplies);
		Assert.Equal(100 - medals, user.medals);
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(user.supplies), gui.shopSubMenu.supplyLabelShop.text);
		Assert.True(ServerGot("BuySteelWithMedals", steel));

		// A full storage takes no more.
		Click(Find(shop, "Buy " + (int)ShopSubMenu.TreasureItems.BuySteel01));
		Assert.False(gui.IsFinishWithMedalsVisible());
		Assert.Equal(100 - medals, user.medals);
	}

	[Fact]
	public void BuyingAShieldShieldsTheBaseAndStartsItsCooldown()
	{
		StartGame();
		user.medals = 1000;
		Click(gui.shieldIcon.transform);
		Assert.Equal(LocalizationHelper.GetShopCategoryText(ShopSubMenu.ShopCategories.Shield), gui.shopSubMenu.shopTopic.text);
		Transform shop = gui.shopSubMenu.transform;
		DateTime now = GVar.Instance.timestamp;

		Click(Find(shop, "Buy 0"));
		ClickPopupOk();

		Assert.Equal(1000 - GVar.Instance.GetBuyableShieldPrice(0), user.medals);
		Assert.True(user.shieldEndTime >= now.AddDays(GVar.Instance.GetBuyableShieldDuration(0)));
		Assert.Equal(TextManager.GetText("AVAILABLE_AFTER_COLON"), Text(Find(shop, "Buy 0").parent, "ShieldCooldownLabel"));
		Assert.True(ServerGot("BuyShield", 0));

		// On its cooldown it can't be bought again.
		Click(Find(shop, "Buy 0"));
		Assert.False(gui.IsFinishWithMedalsVisible());
		Assert.Equal(1000 - GVar.Instance.GetBuyableShieldPrice(0), user.medals);
	}

	[Fact]
	public void BuyingMedalsThroughBillingCreditsNothing()
	{
		StartGame();
		int medals = user.medals;
		Click(gui.medalIcon.transform);
		Assert.Equal(LocalizationHelper.GetShopCategoryText(ShopSubMenu.ShopCategories.Treasure), gui.shopSubMenu.shopTopic.text);

		Transform buy = Find(gui.shopSubMenu.transform, "Buy " + (int)ShopSubMenu.TreasureItems.BuyMedalsFromIAP01);
		Assert.Equal("-", Text(buy.parent, "PriceReal"));

		Click(buy);
		Wait(2f);

		Assert.Equal(medals, user.medals);
		Assert.False(IAPAgent.IsPurchaseHappening());
		Assert.DoesNotContain(game.server.store.players.Single().actions.ToList(), a => a.name.StartsWith("InAppPurchase"));
	}

	[Fact]
	public void BuyingABuildingPlacesItAndItsOkBuildsIt()
	{
		StartGame();
		user.coins = user.supplies = 1000;
		Transform shop = OpenShopCategory(ShopSubMenu.ShopCategories.Resources);
		int built = GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.OilWell);
		Transform card = Find(shop, "Buy " + (int)Base.BuildingType.OilWell).parent;

		// The card's info button turns it round to the building's description, and back.
		Click(card.Find("InfoButton 0"));
		Assert.False(card.gameObject.activeSelf);
		Assert.Equal(LocalizationHelper.GetLocalizedBuildingDescription(Base.BuildingType.OilWell), Text(card.parent, "back/InfoText"));
		Click(card.parent.Find("back/BackButton 0"));
		Assert.True(card.gameObject.activeSelf);

		Click(card.Find("Buy " + (int)Base.BuildingType.OilWell));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Assert.Equal(TouchClicker.SelectMode.BuildingPlace, ControllerHelper.touchClicker.GetCurrentSelectMode());

		Click(gui.okCancelParent.transform.Find("Button - Ok"));

		Assert.False(gui.okCancelParent.activeSelf);
		Assert.Equal(built + 1, GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.OilWell));
		BuildingBase well = GVar.Instance.playerBase.GetLatestAddedBuilding();
		Assert.True(well.IsBuildingUnderWork());
		GameResource price = GVar.Instance.GetBuildingBuildCost(Base.BuildingType.OilWell);
		Assert.Equal(1000 - price.amount, user.GetResourceAmount(price.type));
		Assert.Equal(2000 - price.amount, user.coins + user.supplies);
		// In the scene: its object (where taps find it), its timer and its harvest button.
		GameObject wellObject = ControllerHelper.buildingController.GetBuildingGameObject(well.id);
		Assert.Equal(GVar.Instance.GetGameObjectNameBuilding(well.id), wellObject.name);
		Assert.Same(wellObject, ControllerHelper.touchClicker.GetBuildingWithId(well.id));
		Assert.NotNull(StandInEngine.FindPath("Timer" + well.id));
		Assert.NotNull(StandInEngine.FindPath("HarvestButton" + well.id));
		Assert.True(Run(() => game.server.store.players.Single().actions.ToList().Any(a => a.name == "NewBuildingBuilt"), 10f));
	}

	// A unit whose training ends while a bought building waits to be placed walks out of its barracks
	// (the waiting building's object has no id in its name yet).
	[Fact]
	public void AUnitTrainedWhileABoughtBuildingWaitsToBePlacedComesOut()
	{
		StartGame();
		Base own = GVar.Instance.playerBase;
		BuildingBase barracks = AddFinishedBuilding(Base.BuildingType.Barracks);
		Assert.Equal(ActionResult.Ok, own.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks));
		Click(Find(OpenShopCategory(ShopSubMenu.ShopCategories.Resources), "Buy " + (int)Base.BuildingType.OilWell));
		Assert.Equal(TouchClicker.SelectMode.BuildingPlace, ControllerHelper.touchClicker.GetCurrentSelectMode());

		own.unitSlots[0].trainingCompletedTime = GVar.Instance.timestamp;
		own.CheckIfTrainingIsDoneAndUpdateIfNeeded(GVar.Instance.timestamp);

		Assert.Equal(own.unitSlots[0].ids.Count, ControllerHelper.peopleController.unitList.Count);
		Assert.NotEmpty(ControllerHelper.peopleController.unitList);
	}

	[Fact]
	public void OkWithTooFewResourcesBuildsNothingAndOffersThemForMedalsOrWithoutMedalsTheShop()
	{
		StartGame();
		user.coins = user.supplies = user.medals = 0;
		Transform shop = OpenShopCategory(ShopSubMenu.ShopCategories.Defence);
		int built = GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.SniperTower);
		Click(Find(shop, "Buy " + (int)Base.BuildingType.SniperTower));

		Click(gui.okCancelParent.transform.Find("Button - Ok"));
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(built, GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.SniperTower));

		// Without the medals its OK turns into the shop's offer.
		ClickPopupOk();
		Assert.Equal(FinishWithMedalsPopup.ActionType.GoToShop, gui.finishWithMedalsPopup.actionType);
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(built, GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.SniperTower));
		Assert.Equal(0, user.coins + user.supplies + user.medals);
	}

	#endregion

	[Fact]
	public void TheFacebookLikePopupGivesItsMedalsOnce()
	{
		StartGame();
		int medals = user.medals;
		int shown = user.howManyTimesFacebookLikeHasBeenShown;
		ServerGUIBridge.showFacebookLikePopup = true;
		Assert.True(Run(() => gui.GetCurrentState() == InGameGUIController.InGameGUIState.FacebookLike, 5f));
		Transform popup = gui.facebookLikeSubMenu.targetParent.transform;
		Assert.Contains(GVar.Instance.likeUsInFacebookRewardMedals.ToString(), Text(popup, "DudeAndBubble/TextWrapper/FacebookLikeText"));

		Click(popup.Find("Button - Like"));

		Assert.Equal(medals + GVar.Instance.likeUsInFacebookRewardMedals, user.medals);
		Assert.Equal(shown + 1, user.howManyTimesFacebookLikeHasBeenShown);
		Assert.Equal(new[] { TextManager.GetText("FACEBOOK_PAGE_URL") }, StandInEngine.OpenedUrls);
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Assert.True(ServerGot("ClaimFacebookLikeBonus", 0));

		ServerGUIBridge.showFacebookLikePopup = true;
		Assert.True(Run(() => gui.GetCurrentState() == InGameGUIController.InGameGUIState.FacebookLike, 5f));
		Click(popup.Find("Button - Like"));
		Assert.Equal(medals + GVar.Instance.likeUsInFacebookRewardMedals, user.medals);
	}
}
