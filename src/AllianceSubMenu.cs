using System.Text;
using UnityEngine;

/*
 * The alliance menu. A member sees the alliance (name, description, members with their battle ranks)
 * and can leave it; a player without an alliance sees the alliances open to join (row
 * "Alliances/Alliance <n>", n from 1) and can join one or found one under a name of their own. The
 * data comes from the server through ServerGUIBridge.
 */
public class AllianceSubMenu : SubMenuBase
{
	public const int maxShownAlliances = 20;

	private bool listenersAdded = false;
	private bool allianceChanged = false;
	private bool allianceDataReceived = false;
	private bool membersReceived = false;
	private bool joinableListReceived = false;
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
		if (allianceDataReceived || membersReceived || joinableListReceived)
		{
			allianceDataReceived = false;
			membersReceived = false;
			joinableListReceived = false;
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
		AllianceUsersUpdate7 users = ServerGUIBridge.allianceUsers;
		if (users != null && users.allianceId == GVar.Instance.user.allianceId)
		{
			for (int i = 0; i < users.ids.Length; i++)
			{
				members.Append(users.names[i]).Append(" - ").Append(LocalizationHelper.GetPlayerTitle(users.allianceStatuses[i]))
					.Append(" - ").Append(StringHelper.GetSpaceToResourceAmount(users.battleRanks[i])).Append('\n');
			}
		}
		SetLabelText("Member/Label - Members", members.ToString().TrimEnd('\n'));
	}

	private void ShowJoinableAlliances()
	{
		SetLabelText("Label - Topic", TextManager.GetText("JOIN_ALLIANCE_TOPIC").ToUpper());

		AllianceListMessage alliances = ServerGUIBridge.allianceListMessage;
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
		NetClient.SendRequestJoinAlliance(ServerGUIBridge.allianceListMessage.ids[n - 1]);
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
