using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*
 * The chat: the global chat that every player sees and, for a member of an alliance, the alliance's
 * own chat. New global messages come in one by one through NetClient.newChatMessages; the alliance
 * chat comes as a whole list (NetClient.allianceChatMessagesList), which is asked for again after
 * the player has written to it. Both are kept in the static lists so they outlive the scene. The
 * alliance chat is asked for when the GUI starts too: the server's count of the messages the player
 * hasn't seen goes to the HUD's chat badge while the chat is closed.
 */
public class ChatSubMenu : SubMenuBase
{
	public static List<ChatMessageContents> chatMessageContents = new List<ChatMessageContents>();
	public static List<ChatMessageContents> allianceChatMessageContents = new List<ChatMessageContents>();

	public const int shownMessageCount = 20;

	private bool isAllianceChatShowing = false;
	private List<AllianceChatMessageItem> lastAllianceChatList;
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
			allianceChatMessageContents.Clear();
			for (int i = 0; i < lastAllianceChatList.Count; i++)
			{
				ChatMessage message = lastAllianceChatList[i].message;
				allianceChatMessageContents.Add(new ChatMessageContents(message.id, message.allianceId, message, lastAllianceChatList[i].timeStamp));
			}
			if (!isVisible && parentScript != null)
			{
				parentScript.SetChatBadgeNumber(NetClient.newAllianceChatMessagesAmount);
			}
			changed = true;
		}

		if (changed && isVisible)
		{
			ShowMessages();
		}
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
	/// The last messages of the chosen chat, one a line: "name: message".
	/// </summary>
	private void ShowMessages()
	{
		List<ChatMessageContents> messages = isAllianceChatShowing ? allianceChatMessageContents : chatMessageContents;

		StringBuilder text = new StringBuilder();
		for (int i = Mathf.Max(0, messages.Count - shownMessageCount); i < messages.Count; i++)
		{
			text.Append(messages[i].message.name).Append(": ").Append(messages[i].message.message).Append('\n');
		}

		SetLabelText("Label - Topic", TextManager.GetText(isAllianceChatShowing ? "CHAT_ALLIANCE" : "CHAT_GLOBAL").ToUpper());
		SetLabelText("Label - Messages", text.ToString().TrimEnd('\n'));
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
