using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*
 * The chat: the global chat that every player sees and, for a member of an alliance, the alliance's
 * own chat. New global messages come in one by one through NetClient.newChatMessages; the alliance
 * chat comes as a whole list (NetClient.allianceChatMessagesList), which is asked for again after
 * the player has written to it. Both are kept in the static lists so they outlive the scene. The
 * alliance chat is asked for when the GUI starts too: the server's count of the messages the player
 * hasn't seen goes to the HUD's chat badge while the chat is closed. In the alliance chat a member
 * asks the alliance for troops (a request line, once in requestUnitsCooldownInHours), and another
 * member's request line, while it is newer than requestUnitsVisibilityInChatInHours, offers a Donate
 * button (row "Requests/Request n") that gives one of the player's ready unit slots.
 */
public class ChatSubMenu : SubMenuBase
{
	public static List<ChatMessageContents> chatMessageContents = new List<ChatMessageContents>();
	public static List<ChatMessageContents> allianceChatMessageContents = new List<ChatMessageContents>();

	public const int shownMessageCount = 20;

	private bool isAllianceChatShowing = false;
	private List<AllianceChatMessageItem> lastAllianceChatList;
	private readonly List<ChatMessageContents> shownRequests = new List<ChatMessageContents>();
	private float chatSubMenuLastClickTime = 0f;

	private void Update()
	{
		bool changed = false;

		if (NetClient.newChatMessages.Count > 0)
		{
			for (int i = 0; i < NetClient.newChatMessages.Count; i++)
			{
				ChatMessage message = NetClient.newChatMessages[i];
				chatMessageContents.Add(new ChatMessageContents(message.id, message.allianceId, message, GVar.Instance.timestamp));
			}
			NetClient.newChatMessages.Clear();
			changed = true;
		}

		if (NetClient.allianceChatMessagesList != lastAllianceChatList)
		{
			lastAllianceChatList = NetClient.allianceChatMessagesList;
			List<ChatMessageContents> previous = new List<ChatMessageContents>(allianceChatMessageContents);
			allianceChatMessageContents.Clear();
			for (int i = 0; i < lastAllianceChatList.Count; i++)
			{
				ChatMessage message = lastAllianceChatList[i].message;
				ChatMessageContents contents = new ChatMessageContents(message.id, message.allianceId, message, lastAllianceChatList[i].timeStamp);
				// A request the player has donated to keeps its Donate button disabled.
				contents.donateButtonDisabled = previous.Exists(c => c.donateButtonDisabled && c.playerId == contents.playerId && c.timeStamp == contents.timeStamp);
				allianceChatMessageContents.Add(contents);
			}
			if (!isVisible && parentScript != null)
			{
				parentScript.SetChatBadgeNumber(NetClient.newAllianceChatMessagesAmount);
			}
			changed = true;
		}

		if (ServerGUIBridge.donateSucceeded)
		{
			ServerGUIBridge.donateSucceeded = false;
			GiveAwayDonatedSlot(ServerGUIBridge.donateUnitSlot);
		}
		if (ServerGUIBridge.donationFailed)
		{
			ServerGUIBridge.donationFailed = false;
			parentScript.ShowRedNotificationText(TextManager.GetText("DONATION_FAILED"), typeof(ChatSubMenu).Name);
		}

		if (changed && isVisible)
		{
			ShowMessages();
		}
	}

	/// <summary>
	/// The donated slot's units leave the base, and the donor gets the donation's experience and
	/// alliance tokens.
	/// </summary>
	private void GiveAwayDonatedSlot(int slot)
	{
		Base playerBase = GVar.Instance.playerBase;
		UnitBase.UnitType unitType = playerBase.GetUnitTypeInSlot(slot);
		foreach (int unitId in playerBase.GetUnitIdsFromSlot(slot))
		{
			playerBase.RemoveUnit(unitId);
			GVar.Instance.RemoveUnitFromBarrack(unitId);
		}
		playerBase.unitSlots[slot - 1].Empty();
		playerBase.ForceUnitSlotsReorder();
		GVar.Instance.user.GiveXp(GVar.Instance.GetDonateExperienceAmount(unitType));
		GVar.Instance.user.GiveResource(new GameResource(GVar.Instance.GetDonateAllianceMoneyAmount(unitType), GameResource.ResourceType.AllianceMoney));
	}

	public override void Init()
	{
		base.Init();
		RequestAllianceChatIfMember();
	}

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - Global/Label", TextManager.GetText("CHAT_GLOBAL"));
		SetLabelText("Button - Alliance/Label", TextManager.GetText("CHAT_ALLIANCE"));
		SetLabelText("Button - Send/Label", TextManager.GetText("BUTTON_SEND"));
		SetLabelText("Button - Request/Label", TextManager.GetText("BUTTON_REQUEST_TROOPS"));
		for (int n = 1; n <= shownMessageCount; n++)
		{
			SetLabelText("Requests/Request " + n + "/Button - Donate/Label", TextManager.GetText("BUTTON_DONATE"));
		}
	}

	protected override void PopulateSubMenu()
	{
		if (GVar.Instance.user.allianceId <= 0)
		{
			isAllianceChatShowing = false;
		}
		targetParent.transform.Find("Button - Alliance").gameObject.SetActive(GVar.Instance.user.allianceId > 0);

		RequestAllianceChatIfMember();
		parentScript.SetChatBadgeNumber(0);
		ShowMessages();
	}

	private void RequestAllianceChatIfMember()
	{
		if (GVar.Instance.loadFromNet && GVar.Instance.user.allianceId > 0)
		{
			NetClient.RequestAllianceChatMessages(GVar.Instance.user.allianceId);
		}
	}

	/// <summary>
	/// The last messages of the chosen chat, one a line: "name: message"; in the alliance chat the
	/// request button, and a Donate row for each other member's request line that is still shown.
	/// </summary>
	private void ShowMessages()
	{
		List<ChatMessageContents> messages = isAllianceChatShowing ? allianceChatMessageContents : chatMessageContents;

		StringBuilder text = new StringBuilder();
		shownRequests.Clear();
		for (int i = Mathf.Max(0, messages.Count - shownMessageCount); i < messages.Count; i++)
		{
			text.Append(messages[i].message.name).Append(": ").Append(messages[i].message.message).Append('\n');
			if (isAllianceChatShowing && IsTroopRequest(messages[i]) && messages[i].playerId != GVar.Instance.user.userID
			    && messages[i].timeStamp > GVar.Instance.timestamp.AddHours(-GVar.Instance.requestUnitsVisibilityInChatInHours))
			{
				shownRequests.Add(messages[i]);
			}
		}

		SetLabelText("Label - Topic", TextManager.GetText(isAllianceChatShowing ? "CHAT_ALLIANCE" : "CHAT_GLOBAL").ToUpper());
		SetLabelText("Label - Messages", text.ToString().TrimEnd('\n'));
		targetParent.transform.Find("Button - Request").gameObject.SetActive(isAllianceChatShowing);
		for (int n = 1; n <= shownMessageCount; n++)
		{
			string row = "Requests/Request " + n;
			targetParent.transform.Find(row).gameObject.SetActive(n <= shownRequests.Count);
			if (n <= shownRequests.Count)
			{
				SetLabelText(row + "/Label - Name", shownRequests[n - 1].message.name);
				targetParent.transform.Find(row + "/Button - Donate").GetComponent<UIButton>().isEnabled = !shownRequests[n - 1].donateButtonDisabled;
			}
		}
	}

	private static bool IsTroopRequest(ChatMessageContents contents)
	{
		return contents.message.message == TextManager.GetText("CHAT_TROOP_REQUEST");
	}

	public void ChatSendButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref chatSubMenuLastClickTime))
		{
			return;
		}

		UIInput input = targetParent.transform.Find("Input - Message").GetComponent<UIInput>();
		string text = input.value.Trim();
		if (text.Length == 0)
		{
			return;
		}

		if (isAllianceChatShowing)
		{
			NetClient.SendAllianceChatMessage(text);
			RequestAllianceChatIfMember();
		}
		else
		{
			NetClient.SendChatMessage(text);
		}
		input.value = string.Empty;
	}

	/// <summary>
	/// The request button of the alliance chat: the request slot waits for a donation, and the
	/// request goes to the alliance chat as its line. A second request within the cooldown is refused.
	/// </summary>
	public void RequestTroopsClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref chatSubMenuLastClickTime) || !isAllianceChatShowing)
		{
			return;
		}

		User user = GVar.Instance.user;
		ChatMessageContents lastRequest = allianceChatMessageContents.FindLast(c => c.playerId == user.userID && IsTroopRequest(c));
		TimeSpan cooldownLeft = lastRequest != null ? lastRequest.timeStamp.AddHours(GVar.Instance.requestUnitsCooldownInHours) - GVar.Instance.timestamp : TimeSpan.Zero;
		if (cooldownLeft > TimeSpan.Zero)
		{
			parentScript.ShowRedNotificationText(string.Format(TextManager.GetText("TROOP_REQUEST_COOLDOWN"), TimerHandler.GetStringFromTimeSpan(cooldownLeft, 2)), typeof(ChatSubMenu).Name);
			return;
		}

		string text = TextManager.GetText("CHAT_TROOP_REQUEST");
		GVar.Instance.playerBase.requestUnitSlot.SetRequestState(Base.RequestUnitSlot.RequestState.Requested);
		NetClient.SendAllianceChatMessage(text);
		RequestAllianceChatIfMember();
		// The line shows at once, and counts for the cooldown until the alliance chat comes back with it.
		allianceChatMessageContents.Add(new ChatMessageContents(user.userID, user.allianceId, new ChatMessage(user.name, user.userID, string.Empty, user.allianceId, text), GVar.Instance.timestamp));
		ShowMessages();
	}

	/// <summary>
	/// The Donate button of a request row: the first of the player's ready unit slots goes to the
	/// member who asked (the server answers with the result). With no ready troops nothing is given.
	/// </summary>
	public void DonateTroopsClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref chatSubMenuLastClickTime))
		{
			return;
		}

		ChatMessageContents request = shownRequests[int.Parse(caller.transform.parent.name.Substring("Request ".Length)) - 1];
		Base.UnitSlot slot = GVar.Instance.playerBase.unitSlots.Find(s => s.isTrainingCompleted && !s.isDeployed && s.ids.Count > 0);
		if (slot == null)
		{
			return;
		}

		NetClient.donatedTroopValue = slot.trainPrice;
		NetClient.SendDonateTroopsCommand((byte)slot.index, slot.unitType, GVar.Instance.user.userID, request.playerId);
		request.donateButtonDisabled = true;
		ShowMessages();
	}

	public void ChatGlobalTabClicked()
	{
		isAllianceChatShowing = false;
		ShowMessages();
	}

	public void ChatAllianceTabClicked()
	{
		if (GVar.Instance.user.allianceId > 0)
		{
			isAllianceChatShowing = true;
			ShowMessages();
		}
	}

	public void CloseChatButtonClicked()
	{
		parentScript.HideChatMenu(true);
	}
}
