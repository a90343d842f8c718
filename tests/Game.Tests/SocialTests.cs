using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static GameStart;

// The social jobs from the start: the game's scenes as the host registers them (with the host's
// button wiring), against the server stand-in started here. Each player is a device of its own
// (a folder of PlayerPrefs); a new player skips the tutorial, and its name is the one the server
// holds for it.
public class SocialTests : IDisposable
{
	private readonly GameStart game = new GameStart();
	private GameServer server => game.server;
	private InGameGUIController gui;

	public void Dispose()
	{
		game.Dispose();
	}

	private void StartGame(string playerName)
	{
		gui = game.Load(null, playerName);
		Wait(1f);
		Click(gui.tutorialSubMenu, "Button - EndTutorial");
		GVar.Instance.user.name = playerName;
		lock (server.store)
		{
			server.store.Find(GVar.Instance.user.userID).name = playerName;
		}
		Wait(1f);
	}

	private static void Wait(float seconds)
	{
		Run(() => false, seconds);
	}

	private static void Click(GameObject button)
	{
		StandInEngine.ClickObject(button);
		Wait(0.5f);
	}

	private static void Click(SubMenuBase menu, string path)
	{
		Click(menu.targetParent.transform.Find(path).gameObject);
	}

	private static void Type(SubMenuBase menu, string path, string text)
	{
		menu.targetParent.transform.Find(path).GetComponent<UIInput>().value = text;
	}

	private static string Label(Transform parent, string path)
	{
		return parent.Find(path).GetComponent<UILabel>().text;
	}

	private static string Label(SubMenuBase menu, string path)
	{
		return Label(menu.targetParent.transform, path);
	}

	private static void AssertShows(SubMenuBase menu, string path, string text)
	{
		AssertShows(menu.targetParent.transform, path, text);
	}

	private static void AssertShows(Transform parent, string path, string text)
	{
		Run(() => Label(parent, path) == text);
		Assert.Equal(text, Label(parent, path));
	}

	// The alliance menu's join list shows the alliance first; its join button.
	private void JoinTheListedAlliance(string allianceName)
	{
		OpenAllianceMenu();
		AssertShows(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Label - Name", allianceName);
		Click(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Button - Join");
	}

	private long StoredAlliance(string allianceName, params int[] memberRanks)
	{
		lock (server.store)
		{
			AllianceRecord alliance = server.store.CreateAlliance();
			alliance.name = allianceName;
			for (int i = 0; i < memberRanks.Length; i++)
			{
				PlayerRecord member = server.store.Create(0, 0, allianceName + " member " + (i + 1));
				member.battleRank = memberRanks[i];
				member.allianceId = alliance.id;
			}
			return alliance.id;
		}
	}

	private void CreateAlliance(string allianceName)
	{
		OpenAllianceMenu();
		Type(gui.allianceSubMenu, "NoAlliance/Input - Name", allianceName);
		Click(gui.allianceSubMenu, "NoAlliance/Button - Create");
		Assert.True(Run(() => GVar.Instance.user.allianceId != 0));
	}

	private void SendChat(bool toAlliance, string text)
	{
		Click(gui.chatButton);
		Click(gui.chatSubMenu, toAlliance ? "Button - Alliance" : "Button - Global");
		Type(gui.chatSubMenu, "Input - Message", text);
		Click(gui.chatSubMenu, "Button - Send");
	}

	// A tap on the alliance building, then its "Alliance" context button: how a player without an
	// alliance reaches the alliance menu.
	private void OpenAllianceMenu()
	{
		BuildingBase building = GVar.Instance.playerBase.GetBuildingsArray().First(b => b.buildingType == Base.BuildingType.AllianceBuilding);
		int size = GVar.Instance.GetBuildingSize(building.buildingType);
		Vector3 world = Positioner.GetWorldCoordinateFromMapPosition(new Vector2i(building.pos % HqMap.worldSideSize + size / 2, building.pos / HqMap.worldSideSize + size / 2));
		Vector3 screen = Camera.main.WorldToScreenPoint(world + new Vector3(0.5f, 0f, 0.5f));
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
		StandInEngine.MouseButton(0, true);
		Wait(0.1f);
		StandInEngine.MouseButton(0, false);
		Wait(0.5f);
		for (int i = 1; i <= 7; i++)
		{
			Transform button = gui.contextMenuParent.transform.Find("Button - Context " + i);
			if (button.gameObject.activeSelf && Label(button, "Label - Bot") == TextManager.GetText("CONTEXT_ALLIANCE"))
			{
				Click(button.gameObject);
			}
		}
		Assert.Equal(InGameGUIController.InGameGUIState.Alliance, gui.GetCurrentState());
	}

	[Fact]
	public void ChatMessageSentByOnePlayerReachesAnother()
	{
		StartGame("Ann");
		SendChat(false, "hello");
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: hello");

		StartGame("Bob");
		Click(gui.chatButton);
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: hello");
		Assert.False(gui.chatSubMenu.targetParent.transform.Find("Button - Alliance").gameObject.activeSelf);
	}

	[Fact]
	public void AllianceChatReachesTheMembersAndItsUnseenMessagesShowOnTheChatBadge()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		SendChat(true, "hi team");
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: hi team");

		StartGame("Bob");
		OpenAllianceMenu();
		Run(() => Label(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Label - Name") == "Wolves");
		Click(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Button - Join");
		Assert.True(Run(() => GVar.Instance.user.allianceId != 0));
		Click(gui.allianceSubMenu, "Button - X");
		SendChat(true, "hello Ann");
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: hi team\nBob: hello Ann");

		StartGame("Ann");
		Run(() => gui.chatBadgeNumber.text == "1");
		Assert.Equal("1", gui.chatBadgeNumber.text);
		Click(gui.chatButton);
		Click(gui.chatSubMenu, "Button - Alliance");
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: hi team\nBob: hello Ann");
		Assert.Equal(string.Empty, gui.chatBadgeNumber.text);
	}

	private void OpenAllianceChat()
	{
		Click(gui.chatButton);
		Click(gui.chatSubMenu, "Button - Alliance");
	}

	[Fact]
	public void TroopsRequestedInTheAllianceChatAreDonatedByAnotherMemberIntoTheRequestSlot()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		OpenAllianceChat();
		Click(gui.chatSubMenu, "Button - Request");
		Assert.Equal(Base.RequestUnitSlot.RequestState.Requested, GVar.Instance.playerBase.requestUnitSlot.currentState);
		AssertShows(gui.chatSubMenu, "Label - Messages", "Ann: " + TextManager.GetText("CHAT_TROOP_REQUEST"));

		StartGame("Bob");
		JoinTheListedAlliance("Wolves");
		Base bobBase = GVar.Instance.playerBase;
		Assert.Equal(ActionResult.Ok, bobBase.AddUnitToTraining(UnitBase.UnitType.Rifleman, AddFinishedBuilding(Base.BuildingType.Barracks)));
		bobBase.unitSlots[0].trainingCompletedTime = GVar.Instance.timestamp;
		bobBase.CheckIfTrainingIsDoneAndUpdateIfNeeded(GVar.Instance.timestamp);
		int units = bobBase.unitSlots[0].ids.Count, tokens = GVar.Instance.user.allianceMoney, xp = GVar.Instance.user.xp;
		Click(gui.allianceSubMenu, "Button - X");
		OpenAllianceChat();
		AssertShows(gui.chatSubMenu, "Requests/Request 1/Label - Name", "Ann");
		Click(gui.chatSubMenu, "Requests/Request 1/Button - Donate");

		Assert.True(Run(() => bobBase.unitSlots[0].ids.Count == 0));
		Assert.Equal(UnitBase.UnitType.NONE, bobBase.unitSlots[0].unitType);
		Assert.Equal(tokens + GVar.Instance.GetDonateAllianceMoneyAmount(UnitBase.UnitType.Rifleman), GVar.Instance.user.allianceMoney);
		Assert.Equal(xp + GVar.Instance.GetDonateExperienceAmount(UnitBase.UnitType.Rifleman), GVar.Instance.user.xp);
		Assert.False(gui.chatSubMenu.targetParent.transform.Find("Requests/Request 1/Button - Donate").GetComponent<UIButton>().isEnabled);

		// Ann was away: the donation reaches her once her base is in.
		StartGame("Ann");
		Base.RequestUnitSlot requestSlot = GVar.Instance.playerBase.requestUnitSlot;
		Assert.True(Run(() => requestSlot.ids.Count == units));
		Assert.Equal(UnitBase.UnitType.Rifleman, requestSlot.unitType);
		Assert.Equal(Base.RequestUnitSlot.RequestState.RequestReceived, requestSlot.currentState);
		Assert.Equal(units, GVar.Instance.playerBase.GetUnitsArray().Count(u => requestSlot.ids.Contains(u.id)));
		Assert.True(GVar.Instance.playerBase.IsThereAtLeastOneTrainedUnitSlot());
	}

	[Fact]
	public void ASecondTroopRequestWithinTheCooldownIsRefused()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		OpenAllianceChat();
		Click(gui.chatSubMenu, "Button - Request");
		Click(gui.chatSubMenu, "Button - Request");

		Func<UILabel> notice = () => gui.notificationParent.transform.Cast<Transform>()
			.Where(t => t.name == gui.redNotificationText.name + typeof(ChatSubMenu).Name).Select(t => t.GetComponent<UILabel>()).FirstOrDefault();
		Assert.NotNull(notice());
		Assert.StartsWith(TextManager.GetText("TROOP_REQUEST_COOLDOWN").Split('{')[0], notice().text);
		Wait(1.5f);
		lock (server.store)
		{
			Assert.Single(server.store.alliances.Single().chat);
		}
	}

	[Fact]
	public void CreatedAllianceShowsTheJoinedPlayerInItsMemberListUntilHeLeaves()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		AssertShows(gui.allianceSubMenu, "Member/Label - Members", "Ann - Leader - 0");

		StartGame("Bob");
		JoinTheListedAlliance("Wolves");
		AssertShows(gui.allianceSubMenu, "Member/Label - Members", "Ann - Leader - 0\nBob - Member - 0");
		Assert.Equal("WOLVES", Label(gui.allianceSubMenu, "Label - Topic"));

		Click(gui.allianceSubMenu, "Member/Button - Leave");
		Assert.True(Run(() => GVar.Instance.user.allianceId == 0));
		Wait(0.5f);
		Assert.True(gui.allianceSubMenu.targetParent.transform.Find("NoAlliance").gameObject.activeSelf);
		Assert.False(gui.allianceSubMenu.targetParent.transform.Find("Member").gameObject.activeSelf);
	}

	[Fact]
	public void SearchListsTheAlliancesWhoseNamesHoldTheTextAndJoinsTheOneChosen()
	{
		StoredAlliance("Ants", 100);
		long wolves = StoredAlliance("Wolves", 100);
		StartGame("Eve");
		OpenAllianceMenu();
		AssertShows(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Label - Name", "Ants");

		Type(gui.allianceSubMenu, "NoAlliance/Input - Search", "olv");
		Click(gui.allianceSubMenu, "NoAlliance/Button - Search");
		AssertShows(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Label - Name", "Wolves");
		Assert.False(gui.allianceSubMenu.targetParent.transform.Find("NoAlliance/Alliances/Alliance 2").gameObject.activeSelf);
		Click(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Button - Join");
		Assert.True(Run(() => GVar.Instance.user.allianceId == wolves));
	}

	[Fact]
	public void BoardMessagePostedByOneMemberShowsForAnother()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		Type(gui.allianceSubMenu, "Member/Board/Input - Topic", "Plan");
		Type(gui.allianceSubMenu, "Member/Board/Input - Text", "attack at dawn");
		Click(gui.allianceSubMenu, "Member/Board/Button - Post");
		AssertShows(gui.allianceSubMenu, "Member/Board/Message 1/Label - Text", "attack at dawn");
		Assert.True(gui.allianceSubMenu.targetParent.transform.Find("Member/Board/Message 1/Button - Delete").gameObject.activeSelf);

		StartGame("Bob");
		JoinTheListedAlliance("Wolves");
		AssertShows(gui.allianceSubMenu, "Member/Board/Message 1/Label - Poster", "Ann");
		Assert.Equal("Plan", Label(gui.allianceSubMenu, "Member/Board/Message 1/Label - Topic"));
		Assert.Equal("attack at dawn", Label(gui.allianceSubMenu, "Member/Board/Message 1/Label - Text"));
		Assert.False(gui.allianceSubMenu.targetParent.transform.Find("Member/Board/Message 1/Button - Delete").gameObject.activeSelf);
	}

	[Fact]
	public void TopListShowsTheStoredPlayersInRankOrderWithTheOwnRank()
	{
		lock (server.store)
		{
			server.store.Create(0, 0, "Cid").battleRank = 300;
			server.store.Create(0, 0, "Dee").battleRank = 1200;
		}
		StartGame("Eve");
		Click(gui.leaderBoardButton);

		TopListSubMenu topList = gui.topListSubmenu;
		Transform ownRow = topList.topPlayersTab.transform.parent.Find("PlayerOwnPosition");
		Run(() => Label(ownRow, "PlayerPosition") == "3");
		Assert.Equal("3", Label(ownRow, "PlayerPosition"));
		Transform rows = topList.topPlayersTab.transform.Find("UIGrid");
		Assert.Equal(new[] { "Dee", "Cid", "Eve" }, new[] { 1, 2, 3 }.Select(n => Label(rows, "Position 0" + n + "/PlayerName")));
		Assert.Equal("1 200", Label(rows, "Position 01/PlayerRank"));
	}

	[Fact]
	public void AllianceTopListOpensAnotherAlliancesInfoWhereAPlayerCanJoinIt()
	{
		StoredAlliance("Ants", 100);
		long bears = StoredAlliance("Bears", 300, 200);
		StartGame("Eve");
		Click(gui.leaderBoardButton);
		TopListSubMenu topList = gui.topListSubmenu;
		Click(topList.topAlliancesButton);
		Transform rows = topList.topAlliancesTab.transform.Find("UIGrid");
		Run(() => Label(rows, "Position 01/AllianceName") == "Bears");
		Assert.Equal("Ants", Label(rows, "Position 02/AllianceName"));

		Click(rows.Find("Position 01/Button - Info").gameObject);
		Click(topList.allianceContextMenu.transform.Find("ViewAlliance").gameObject);
		Assert.Equal(InGameGUIController.InGameGUIState.AllianceInfo, gui.GetCurrentState());
		AssertShows(gui.allianceInfoSubMenu, "Label - Members", "Bears member 1 - 300\nBears member 2 - 200");
		Assert.Equal("BEARS", Label(gui.allianceInfoSubMenu, "Label - Topic"));

		Click(gui.allianceInfoSubMenu, "Button - Join");
		Assert.True(Run(() => GVar.Instance.user.allianceId == bears));
		Click(gui.allianceInfoSubMenu, "Button - X");
		Assert.Equal(InGameGUIController.InGameGUIState.TopList, gui.GetCurrentState());
	}

	[Fact]
	public void AllianceTopListOfAServerWithNoAllianceOpensEmpty()
	{
		StartGame("Eve");
		Click(gui.leaderBoardButton);
		TopListSubMenu topList = gui.topListSubmenu;
		int errors = StandInEngine.Errors.Count;
		Click(topList.topAlliancesButton);
		Wait(1f);

		Assert.Equal(errors, StandInEngine.Errors.Count);
		Assert.Empty(ServerGUIBridge.allianceListMessage.names);
	}

	[Fact]
	public void WarBulletsListTheAlliancesOfTheChosenLeague()
	{
		StoredAlliance("Rookies", 100);
		StoredAlliance("Bronzes", 1000);
		StartGame("Eve");
		Click(gui.leaderBoardButton);
		TopListSubMenu topList = gui.topListSubmenu;
		Click(topList.topAlliancesButton);
		Click(topList.bulletsButton);
		Transform rows = topList.topAlliancesBulletTab.transform.Find("UIGrid");
		AssertShows(rows, "Position 01/AllianceName", "Rookies");

		// Bronze league (the second), division 2: from a rank of 1000.
		Click(topList.topAlliancesBulletLeagues.transform.Find("Grid/League 01/Divisions/Button - Divisons 2").gameObject);
		AssertShows(rows, "Position 01/AllianceName", "Bronzes");
	}

	[Fact]
	public void WarStartAndEndAreToldToTheMembersAndTheWarMenuShowsTheScores()
	{
		StartGame("Ann");
		CreateAlliance("Wolves");
		long wolves = GVar.Instance.user.allianceId;
		long bears = StoredAlliance("Bears", 300);
		WarRecord war = new WarRecord
		{
			id = 7, allianceIds = new[] { bears, wolves }, allianceScores = new[] { 25, 40 },
			playerScores = new[] { GVar.Instance.user.userID + "," + wolves + ",0,40," },
			startTime = DateTime.UtcNow.AddMinutes(-1), endTime = DateTime.UtcNow.AddHours(1)
		};
		Click(gui.allianceSubMenu, "Button - X");
		lock (server.store)
		{
			server.store.wars.Add(war);
		}
		Run(() => gui.GetCurrentState() == InGameGUIController.InGameGUIState.WarStartedEnded);
		AssertShows(gui.warStartedEndedSubMenu, "Label - Description", "Bears\nWolves");
		Click(gui.warStartedEndedSubMenu, "Button - Ok");

		Click(gui.warButton);
		AssertShows(gui.allianceWarSubMenu, "Label - Scores", "1. Wolves - 40\n2. Bears - 25");
		Click(gui.allianceWarSubMenu, "Button - X");

		int medals = GVar.Instance.user.medals;
		lock (server.store)
		{
			war.endTime = DateTime.UtcNow;
		}
		Run(() => gui.GetCurrentState() == InGameGUIController.InGameGUIState.WarStartedEnded);
		Assert.Equal(TextManager.GetText("WAR_ENDED_TOPIC").ToUpper(), Label(gui.warStartedEndedSubMenu, "Label - Topic"));
		int reward = GVar.Instance.user.lastWarMedals;
		Click(gui.warStartedEndedSubMenu, "Button - Ok");
		Assert.True(reward > 0);
		Assert.Equal(medals + reward, GVar.Instance.user.medals);
		Assert.False(gui.warButton.activeSelf);
	}

	[Fact]
	public void JoiningAnAllianceAtWarIsRefusedWithANotice()
	{
		long bears = StoredAlliance("Bears", 300);
		lock (server.store)
		{
			server.store.wars.Add(new WarRecord { id = 1, allianceIds = new[] { bears }, allianceScores = new[] { 0 }, startTime = DateTime.UtcNow.AddMinutes(-1), endTime = DateTime.UtcNow.AddHours(1) });
		}
		StartGame("Eve");
		OpenAllianceMenu();
		AssertShows(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Label - Name", "Bears");
		Click(gui.allianceSubMenu, "NoAlliance/Alliances/Alliance 1/Button - Join");

		// The red notice is a clone of its template beside the others.
		Func<UILabel> notice = () => gui.notificationParent.transform.Cast<Transform>()
			.Where(t => t.name == gui.redNotificationText.name + typeof(InGameGUIController)).Select(t => t.GetComponent<UILabel>()).FirstOrDefault();
		Assert.True(Run(() => notice() != null));
		Assert.Equal(TextManager.GetText("CANNOT_JOIN_ALLIANCE_WAR"), notice().text);
		Assert.Equal(0, GVar.Instance.user.allianceId);
	}

	[Fact]
	public void NewsAreAnnouncedOnceAtLoginAndListedInTheSettingsNewsTab()
	{
		lock (server.store)
		{
			server.store.news.Add(new NewsItem { topic = "Update", content = "New units" });
		}
		StartGame("Ann");
		Assert.Equal(InGameGUIController.InGameGUIState.Announcement, gui.GetCurrentState());
		Assert.Equal("UPDATE", Label(gui.announcementSubMenu, "Label - Topic"));
		Assert.Equal("New units", Label(gui.announcementSubMenu, "Label - Content"));
		Click(gui.announcementSubMenu, "Button - Ok");
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());

		Click(gui.settingsButton);
		Click(gui.settingsSubMenu.tabButton2);
		// The news item is cloned beside its template when the news arrive.
		Transform newsScroll = gui.settingsSubMenu.newsSectionParent.transform.Find("NewsScroll");
		Assert.True(Run(() => newsScroll.childCount > 1));
		Assert.Equal("Update", Label(gui.settingsSubMenu.newsSectionParent.transform, "NewsScroll/News_0/News Topic"));

		StartGame("Ann");
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void DailyMissionsFromTheServerStartWhenTheyAreFirstSeen()
	{
		StartGame("Ann");
		User user = GVar.Instance.user;
		Assert.Equal(DailyMissionsState.MissionsGenerated, user.currentDailyMissionState);
		Assert.Equal(3, user.currentDailyMissionTasks.Select(t => t.taskType).Distinct().Count());
		Assert.Equal(SpriteNameHelper.GetExclamationRedBadgeSpriteName(), gui.dailyMissionsBadge.spriteName);

		// The daily tasks button shows from HQ level 3.
		GVar.Instance.playerBase.GetHQ().level = 3;
		gui.DailyTasksButtonClicked();
		Wait(0.5f);
		DailyMissionTask first = user.currentDailyMissionTasks[0];
		Assert.Equal(TextManager.GetText("DAILY_MISSION_" + first.taskType.ToString().ToUpper()), Label(gui.dailyTasksSubMenu, "Tasks/Task 1/Label - Description"));
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(first.counter), Label(gui.dailyTasksSubMenu, "Tasks/Task 1/Label - Left"));
		Assert.Equal(DailyMissionsState.MissionsStarted, user.currentDailyMissionState);
		Assert.Equal(Color.clear, gui.dailyMissionsBadge.color);
	}

	[Fact]
	public void FriendsMenuOffersTheFacebookLoginThatAnswersNotSignedIn()
	{
		StartGame("Ann");
		Click(gui.friendsButton);
		Assert.Equal(TextManager.GetText("NO_FRIENDS_PLAYING"), Label(gui.friendsSubMenu, "Label - NoFriends"));
		Assert.Equal(TextManager.GetText("LOGIN_TO_FACEBOOK"), gui.friendsSubMenu.facebookButtonText.text);

		Click(gui.friendsSubMenu.facebookButtonText.transform.parent.gameObject);
		Assert.False(FacebookHandler.IsPlayerAuthenticated());
		Assert.Equal(TextManager.GetText("LOGIN_TO_FACEBOOK"), gui.friendsSubMenu.facebookButtonText.text);
	}
}
