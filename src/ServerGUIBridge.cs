using System;

/// <summary>
/// The hub through which NetClient hands the server's data and events to the GUI. NetClient
/// stores what it received in the fields below and fires the matching event; the GUI registers
/// its handlers with AddListenerTo... / RemoveListenerFrom... and reads the fields. The events are
/// fired on the network thread: handlers only note what changed, the GUI acts in its Update.
/// </summary>
public static class ServerGUIBridge {

	// What the server sent last (myPosition is -1 until the player's rank is known).
	public static UserInfo playerAndAllianceInfo;
	public static UserInfo enemyOrVisitPlayerInfo;
	public static TopListItem[] topList;
	public static int myPosition = -1;
	public static AllianceListMessage allianceListMessage;
	public static AllianceListMessage searchAllianceListMessage;
	public static AllianceUsersUpdate7 allianceUsers;
	public static GetAllianceData allianceData;
	public static AllianceBoardMessageItem[] allianceBoardMessages;
	public static string allianceBoardTopic;
	public static bool allianceJoinFailedBecauseAllianceInWar;
	public static GetWarInfo warInfo;
	public static GetWarInfo warStartedInfo;
	public static GetWarInfo warEndedInfo;
	public static bool showWarMasterPopup;
	public static AnnouncementsMessage announcementsMessage;
	public static AnnouncementsMessage newsAnnouncements;
	public static FriendsData friendsData;
	public static GeneratedDestroyablesMessage newDestroyablesMessage;
	public static DonateTroopsAction troopDonationData;
	public static bool donateSucceeded;
	public static bool donationFailed;
	public static byte donateUnitSlot;
	public static bool maintenanceTriggered;
	public static DateTime maintenanceTime;
	public static bool differentGameCenterGameFound;
	public static long differentGameCenterGameUserId;
	public static long differentGameCenterGameAdditionalId;
	public static bool showDiscountPopup;
	public static bool showFacebookLikePopup;

	private static EventHandler playersTopListUpdated;
	private static EventHandler alliancesTopListUpdated;
	private static EventHandler playerRankReceived;
	private static EventHandler newsItemsReceived;
	private static EventHandler dailyMissionsReceived;
	private static EventHandler playerAndAllianceInfoReceived;
	private static EventHandler playerAllianceDataUpdated;
	private static EventHandler warStarted;
	private static EventHandler warEnded;
	private static EventHandler warInfoReceived;
	private static EventHandler allianceListPlayersUpdated;
	private static EventHandler boardMessagesReceived;
	private static EventHandler friendsListReceived;
	private static EventHandler joinableAllianceListUpdated;
	private static EventHandler playerAllianceChanged;
	private static EventHandler searchAllianceListUpdated;

	public static void AddListenerToPlayersTopListUpdated(EventHandler listener) {
		playersTopListUpdated += listener;
	}

	public static void RemoveListenerFromPlayersTopListUpdated(EventHandler listener) {
		playersTopListUpdated -= listener;
	}

	public static void CallPlayersTopListUpdated() {
		EventHandler listeners = playersTopListUpdated;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToAlliancesTopListUpdated(EventHandler listener) {
		alliancesTopListUpdated += listener;
	}

	public static void RemoveListenerFromAlliancesTopListUpdated(EventHandler listener) {
		alliancesTopListUpdated -= listener;
	}

	public static void CallAlliancesTopListUpdated() {
		EventHandler listeners = alliancesTopListUpdated;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToPlayerRankReceived(EventHandler listener) {
		playerRankReceived += listener;
	}

	public static void RemoveListenerFromPlayerRankReceived(EventHandler listener) {
		playerRankReceived -= listener;
	}

	public static void CallPlayerRankReceived() {
		EventHandler listeners = playerRankReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToNewsItemsReceived(EventHandler listener) {
		newsItemsReceived += listener;
	}

	public static void RemoveListenerFromNewsItemsReceived(EventHandler listener) {
		newsItemsReceived -= listener;
	}

	public static void CallNewsItemsReceived() {
		EventHandler listeners = newsItemsReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToDailyMissionsReceived(EventHandler listener) {
		dailyMissionsReceived += listener;
	}

	public static void RemoveListenerFromDailyMissionsReceived(EventHandler listener) {
		dailyMissionsReceived -= listener;
	}

	public static void CallDailyMissionsReceived() {
		EventHandler listeners = dailyMissionsReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToPlayerAndAllianceInfoReceived(EventHandler listener) {
		playerAndAllianceInfoReceived += listener;
	}

	public static void RemoveListenerFromPlayerAndAllianceInfoReceived(EventHandler listener) {
		playerAndAllianceInfoReceived -= listener;
	}

	public static void CallPlayerAndAllianceInfoReceived() {
		EventHandler listeners = playerAndAllianceInfoReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToPlayerAllianceDataReceived(EventHandler listener) {
		playerAllianceDataUpdated += listener;
	}

	public static void RemoveListenerFromPlayerAllianceDataReceived(EventHandler listener) {
		playerAllianceDataUpdated -= listener;
	}

	public static void CallPlayerAllianceDataUpdated() {
		EventHandler listeners = playerAllianceDataUpdated;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToWarStarted(EventHandler listener) {
		warStarted += listener;
	}

	public static void RemoveListenerFromWarStarted(EventHandler listener) {
		warStarted -= listener;
	}

	public static void CallWarStarted() {
		EventHandler listeners = warStarted;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToWarEnded(EventHandler listener) {
		warEnded += listener;
	}

	public static void RemoveListenerFromWarEnded(EventHandler listener) {
		warEnded -= listener;
	}

	public static void CallWarEnded() {
		EventHandler listeners = warEnded;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToWarInfoReceived(EventHandler listener) {
		warInfoReceived += listener;
	}

	public static void RemoveListenerFromWarInfoReceived(EventHandler listener) {
		warInfoReceived -= listener;
	}

	public static void CallWarInfoReceived() {
		EventHandler listeners = warInfoReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToAllianceListPlayersUpdated(EventHandler listener) {
		allianceListPlayersUpdated += listener;
	}

	public static void RemoveListenerFromAllianceListPlayersUpdated(EventHandler listener) {
		allianceListPlayersUpdated -= listener;
	}

	public static void CallAllianceListPlayersUpdated() {
		EventHandler listeners = allianceListPlayersUpdated;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToBoardMessagesReceived(EventHandler listener) {
		boardMessagesReceived += listener;
	}

	public static void RemoveListenerFromBoardMessagesReceived(EventHandler listener) {
		boardMessagesReceived -= listener;
	}

	public static void CallBoardMessagesReceived() {
		EventHandler listeners = boardMessagesReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToFriendsListReceived(EventHandler listener) {
		friendsListReceived += listener;
	}

	public static void RemoveListenerFromFriendsListReceived(EventHandler listener) {
		friendsListReceived -= listener;
	}

	public static void CallFriendsListReceived() {
		EventHandler listeners = friendsListReceived;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToJoinableAllianceListUpdated(EventHandler listener) {
		joinableAllianceListUpdated += listener;
	}

	public static void RemoveListenerFromJoinableAllianceListUpdated(EventHandler listener) {
		joinableAllianceListUpdated -= listener;
	}

	public static void CallJoinableAllianceListUpdated() {
		EventHandler listeners = joinableAllianceListUpdated;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToPlayerAllianceChanged(EventHandler listener) {
		playerAllianceChanged += listener;
	}

	public static void RemoveListenerFromPlayerAllianceChanged(EventHandler listener) {
		playerAllianceChanged -= listener;
	}

	public static void CallPlayerAllianceChanged() {
		EventHandler listeners = playerAllianceChanged;
		if(listeners != null) {
			listeners();
		}
	}

	public static void AddListenerToSearchAllianceListUpdated(EventHandler listener) {
		searchAllianceListUpdated += listener;
	}

	public static void RemoveListenerFromSearchAllianceListUpdated(EventHandler listener) {
		searchAllianceListUpdated -= listener;
	}

	public static void CallSearchAllianceListUpdated() {
		EventHandler listeners = searchAllianceListUpdated;
		if(listeners != null) {
			listeners();
		}
	}
}
