using System.Text;
using UnityEngine;

/*
 * The alliance menu. A member sees the alliance (name, description, members with their battle ranks)
 * and its board, and can leave it; a player without an alliance sees the alliances open to join (row
 * "Alliances/Alliance <n>", n from 1), or those whose names hold the text searched for, and can join
 * one or found one under a name of their own. The board lists its messages newest first (row
 * "Board/Message <n>"): a member posts a message, edits and deletes their own, and the leader sets the
 * board's topic. The data comes from the server through ServerGUIBridge.
 */
public class AllianceSubMenu : SubMenuBase
{
	public const int maxShownAlliances = 20;
	public const int maxShownBoardMessages = 10;

	private bool listenersAdded = false;
	private bool allianceChanged = false;
	private bool allianceDataReceived = false;
	private bool membersReceived = false;
	private bool joinableListReceived = false;
	private bool searchListReceived = false;
	private bool boardMessagesReceived = false;
	// The alliances the join list shows: the joinable ones, or the last search's.
	private AllianceListMessage shownAlliances;
	private float allianceSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Member/Button - Leave/Label", TextManager.GetText("BUTTON_LEAVE_ALLIANCE"));
		SetLabelText("NoAlliance/Button - Create/Label", TextManager.GetText("BUTTON_CREATE_ALLIANCE"));
	}

	/// <summary>
	/// Called by the HUD's alliance button before the menu opens: the menu listens to the server's
	/// alliance answers from now until it is closed.
	/// </summary>
	public void OpenedFromHudButton()
	{
		AddListenersIfNeeded();
	}

	protected override void PopulateSubMenu()
	{
		AddListenersIfNeeded();
		RequestAllianceData();
		ShowCurrentView();
	}

	private void AddListenersIfNeeded()
	{
		if (listenersAdded)
		{
			return;
		}
		ServerGUIBridge.AddListenerToPlayerAllianceChanged(AllianceChanged);
		ServerGUIBridge.AddListenerToPlayerAllianceDataReceived(AllianceDataReceived);
		ServerGUIBridge.AddListenerToAllianceListPlayersUpdated(MembersReceived);
		ServerGUIBridge.AddListenerToJoinableAllianceListUpdated(JoinableListReceived);
		ServerGUIBridge.AddListenerToSearchAllianceListUpdated(SearchListReceived);
		ServerGUIBridge.AddListenerToBoardMessagesReceived(BoardMessagesReceived);
		listenersAdded = true;
	}

	private void RemoveListenersIfNeeded()
	{
		if (!listenersAdded)
		{
			return;
		}
		ServerGUIBridge.RemoveListenerFromPlayerAllianceChanged(AllianceChanged);
		ServerGUIBridge.RemoveListenerFromPlayerAllianceDataReceived(AllianceDataReceived);
		ServerGUIBridge.RemoveListenerFromAllianceListPlayersUpdated(MembersReceived);
		ServerGUIBridge.RemoveListenerFromJoinableAllianceListUpdated(JoinableListReceived);
		ServerGUIBridge.RemoveListenerFromSearchAllianceListUpdated(SearchListReceived);
		ServerGUIBridge.RemoveListenerFromBoardMessagesReceived(BoardMessagesReceived);
		listenersAdded = false;
	}

	private void OnDestroy()
	{
		RemoveListenersIfNeeded();
	}

	// As in TopListSubMenu, the server's answers only raise flags; the menu updates in Update.
	private void AllianceChanged() { allianceChanged = true; }
	private void AllianceDataReceived() { allianceDataReceived = true; }
	private void MembersReceived() { membersReceived = true; }
	private void JoinableListReceived() { joinableListReceived = true; }
	private void SearchListReceived() { searchListReceived = true; }
	private void BoardMessagesReceived() { boardMessagesReceived = true; }

	private void Update()
	{
		if (!isVisible)
		{
			return;
		}
		if (allianceChanged)
		{
			allianceChanged = false;
			RequestAllianceData();
			ShowCurrentView();
		}
		if (allianceDataReceived || membersReceived || joinableListReceived || searchListReceived || boardMessagesReceived)
		{
			if (joinableListReceived)
			{
				shownAlliances = ServerGUIBridge.allianceListMessage;
			}
			if (searchListReceived)
			{
				shownAlliances = ServerGUIBridge.searchAllianceListMessage;
			}
			allianceDataReceived = false;
			membersReceived = false;
			joinableListReceived = false;
			searchListReceived = false;
			boardMessagesReceived = false;
			ShowCurrentView();
		}
	}

	private void RequestAllianceData()
	{
		if (!GVar.Instance.loadFromNet)
		{
			return;
		}
		if (GVar.Instance.user.allianceId > 0)
		{
			NetClient.SendGetAllianceData(GVar.Instance.user.allianceId);
			NetClient.SendRequestAllianceUserList(GVar.Instance.user.allianceId);
			// The board shows what the server sends now, not another alliance's or session's.
			ServerGUIBridge.allianceBoardMessages = null;
			NetClient.RequestBoardMessages();
		}
		else
		{
			NetClient.SendRequestAlliancesList();
		}
	}

	private void ShowCurrentView()
	{
		bool isMember = GVar.Instance.user.allianceId > 0;
		targetParent.transform.Find("Member").gameObject.SetActive(isMember);
		targetParent.transform.Find("NoAlliance").gameObject.SetActive(!isMember);

		if (isMember)
		{
			ShowOwnAlliance();
		}
		else
		{
			ShowJoinableAlliances();
		}
	}

	private void ShowOwnAlliance()
	{
		SetLabelText("Label - Topic", GVar.Instance.user.allianceName.ToUpper());

		GetAllianceData data = ServerGUIBridge.allianceData;
		bool hasData = data != null && data.allianceId == GVar.Instance.user.allianceId;
		SetLabelText("Member/Label - Description", hasData ? data.description : string.Empty);
		SetLabelText("Member/Label - MemberCount", TextManager.GetText("MEMBERS_CAPITAL_COLON") + " " + GVar.Instance.user.allianceMemberCount);

		StringBuilder members = new StringBuilder();
		bool isLeader = false;
		AllianceUsersUpdate7 users = ServerGUIBridge.allianceUsers;
		if (users != null && users.allianceId == GVar.Instance.user.allianceId)
		{
			for (int i = 0; i < users.ids.Length; i++)
			{
				if (users.ids[i] == GVar.Instance.user.userID)
				{
					isLeader = users.allianceStatuses[i] == (byte)AllianceAction.PromotionStatusType.Leader;
				}
				members.Append(users.names[i]).Append(" - ").Append(LocalizationHelper.GetPlayerTitle(users.allianceStatuses[i]))
					.Append(" - ").Append(StringHelper.GetSpaceToResourceAmount(users.battleRanks[i])).Append('\n');
			}
		}
		SetLabelText("Member/Label - Members", members.ToString().TrimEnd('\n'));
		ShowBoard(isLeader);
	}

	// The board's topic and its newest messages; the player's own have their edit and delete buttons,
	// the leader the topic's. The messages shown are marked seen.
	private void ShowBoard(bool isLeader)
	{
		SetLabelText("Member/Board/Label - Topic", ServerGUIBridge.allianceBoardTopic ?? string.Empty);
		targetParent.transform.Find("Member/Board/Button - EditTopic").gameObject.SetActive(isLeader);

		AllianceBoardMessageItem[] messages = ServerGUIBridge.allianceBoardMessages;
		int count = messages != null ? Mathf.Min(messages.Length, maxShownBoardMessages) : 0;
		for (int n = 1; n <= maxShownBoardMessages; n++)
		{
			string row = "Member/Board/Message " + n;
			targetParent.transform.Find(row).gameObject.SetActive(n <= count);
			if (n > count)
			{
				continue;
			}
			AllianceBoardMessageItem message = messages[n - 1];
			SetLabelText(row + "/Label - Poster", message.posterName);
			SetLabelText(row + "/Label - Topic", message.messageTopic);
			SetLabelText(row + "/Label - Text", message.messageContent);
			bool isOwn = message.posterId == GVar.Instance.user.userID;
			targetParent.transform.Find(row + "/Button - Edit").gameObject.SetActive(isOwn);
			targetParent.transform.Find(row + "/Button - Delete").gameObject.SetActive(isOwn);
			if (!GVar.Instance.user.readBoardMessageTicks.Contains(message.timeStamp))
			{
				GVar.Instance.user.readBoardMessageTicks.Add(message.timeStamp);
				NetClient.AllianceBoardMessageSeen(message.timeStamp);
			}
		}
	}

	private void ShowJoinableAlliances()
	{
		SetLabelText("Label - Topic", TextManager.GetText("JOIN_ALLIANCE_TOPIC").ToUpper());

		AllianceListMessage alliances = shownAlliances;
		int count = alliances != null && alliances.names != null ? Mathf.Min(alliances.names.Length, maxShownAlliances) : 0;
		for (int n = 1; n <= maxShownAlliances; n++)
		{
			string row = "NoAlliance/Alliances/Alliance " + n;
			targetParent.transform.Find(row).gameObject.SetActive(n <= count);
			if (n > count)
			{
				continue;
			}
			SetLabelText(row + "/Label - Name", alliances.names[n - 1]);
			SetLabelText(row + "/Label - Members", alliances.playerCounts[n - 1] + "/50");
			SetLabelText(row + "/Label - Rank", StringHelper.GetSpaceToResourceAmount(alliances.battleRanks[n - 1]));
			SetLabelText(row + "/Label - JoinType", LocalizationHelper.GetJoinTypeAsString((AllianceJoinType)alliances.types[n - 1]));
		}
	}

	/// <summary>
	/// The join button of an alliance row.
	/// </summary>
	public void JoinAllianceClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		int n = int.Parse(caller.transform.parent.name.Substring("Alliance ".Length));
		NetClient.SendRequestJoinAlliance(shownAlliances.ids[n - 1]);
	}

	/// <summary>
	/// Lists the alliances whose names hold the text typed in.
	/// </summary>
	public void SearchAllianceClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		NetClient.SearchAlliance(GetInputText("NoAlliance/Input - Search"));
	}

	/// <summary>
	/// Posts the topic and the text typed in as a new board message.
	/// </summary>
	public void PostBoardMessageClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		NetClient.CreateNewBoardMessage(TypedBoardMessage(0, 0));
		NetClient.RequestBoardMessages();
	}

	/// <summary>
	/// The edit button of one of the player's own board messages: it gets the topic and the text typed in.
	/// </summary>
	public void EditBoardMessageClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		NetClient.EditBoardMessage(TypedBoardMessage(1, RowTimeStamp(caller)));
		NetClient.RequestBoardMessages();
	}

	/// <summary>
	/// The delete button of one of the player's own board messages.
	/// </summary>
	public void DeleteBoardMessageClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		AllianceBoardMessageItem message = new AllianceBoardMessageItem();
		message.timeStamp = RowTimeStamp(caller);
		message.actionType = 2;
		NetClient.DeleteBoardMessage(message);
		NetClient.RequestBoardMessages();
	}

	// A board message with the topic and the text typed in (actionType 0 new, 1 edit).
	private AllianceBoardMessageItem TypedBoardMessage(int actionType, long timeStamp)
	{
		AllianceBoardMessageItem message = new AllianceBoardMessageItem();
		message.messageTopic = GetInputText("Member/Board/Input - Topic");
		message.messageContent = GetInputText("Member/Board/Input - Text");
		message.timeStamp = timeStamp;
		message.actionType = actionType;
		return message;
	}

	// The time stamp (the id) of the message in the caller's row "Message <n>".
	private long RowTimeStamp(GameObject caller)
	{
		int n = int.Parse(caller.transform.parent.name.Substring("Message ".Length));
		return ServerGUIBridge.allianceBoardMessages[n - 1].timeStamp;
	}

	/// <summary>
	/// The leader's button: the text typed in becomes the board's topic.
	/// </summary>
	public void EditBoardTopicClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		NetClient.EditBoardTopic(GetInputText("Member/Board/Input - BoardTopic"));
		NetClient.RequestBoardMessages();
	}

	private string GetInputText(string path)
	{
		return targetParent.transform.Find(path).GetComponent<UIInput>().value.Trim();
	}

	/// <summary>
	/// Founds an alliance under the name typed in; anyone may join it and it gets the first flag.
	/// </summary>
	public void CreateAllianceClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		string allianceName = targetParent.transform.Find("NoAlliance/Input - Name").GetComponent<UIInput>().value.Trim();
		if (allianceName.Length < 2)
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("ALLIANCE_NAME_TOO_SHORT"), typeof(AllianceSubMenu).Name);
			return;
		}
		NetClient.SendRequestCreateAlliance(allianceName, 0, 0, 1, 1, string.Empty);
		GVar.Instance.user.allianceName = allianceName;
	}

	public void LeaveAllianceClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		NetClient.SendRequestLeaveFromAlliance();
	}

	public void CloseAlliance()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceSubMenuLastClickTime))
		{
			return;
		}
		RemoveListenersIfNeeded();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
