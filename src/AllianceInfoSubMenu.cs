using System.Text;

/*
 * The info page of any alliance (chosen from the top list or a visited base): its flag, name,
 * description, join type and members. A player without an alliance can join it from here. Closing
 * it returns to the screen it was opened from.
 */
public class AllianceInfoSubMenu : SubMenuBase
{
	private long allianceIdToShow;
	private InGameGUIController.InGameGUIState returnState = InGameGUIController.InGameGUIState.Basic;
	private bool listenersAdded = false;
	private bool dataReceived = false;
	private float allianceInfoSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - Join/Label", TextManager.GetText("BUTTON_JOIN_ALLIANCE"));
	}

	public void SetAllianceIdToShow(long allianceId)
	{
		allianceIdToShow = allianceId;
		returnState = parentScript.GetCurrentState();
	}

	protected override void PopulateSubMenu()
	{
		if (!listenersAdded)
		{
			ServerGUIBridge.AddListenerToPlayerAllianceDataReceived(DataReceived);
			ServerGUIBridge.AddListenerToAllianceListPlayersUpdated(DataReceived);
			listenersAdded = true;
		}

		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendGetAllianceData(allianceIdToShow);
			NetClient.SendRequestAllianceUserList(allianceIdToShow);
		}
		ShowAllianceInfo();
	}

	private void DataReceived()
	{
		dataReceived = true;
	}

	private void Update()
	{
		if (isVisible && dataReceived)
		{
			dataReceived = false;
			ShowAllianceInfo();
		}
	}

	private void ShowAllianceInfo()
	{
		GetAllianceData data = ServerGUIBridge.allianceData;
		bool hasData = data != null && data.allianceId == allianceIdToShow;
		SetLabelText("Label - Topic", hasData ? data.name.ToUpper() : string.Empty);
		SetLabelText("Label - Description", hasData ? data.description : string.Empty);
		SetLabelText("Label - JoinType", hasData ? LocalizationHelper.GetJoinTypeAsString((AllianceJoinType)data.lockType) : string.Empty);
		SetLabelText("Label - MemberCount", hasData ? TextManager.GetText("MEMBERS_CAPITAL_COLON") + " " + data.memberCount + "/50" : string.Empty);
		if (hasData)
		{
			GUIHelper.SetBannerAndFrame(targetParent.transform.Find("Sprite - Banner").GetComponent<UISprite>(), targetParent.transform.Find("Sprite - Frame").GetComponent<UISprite>(), data.flagBanner, data.flagFrame, true);
		}

		StringBuilder members = new StringBuilder();
		AllianceUsersUpdate7 users = ServerGUIBridge.allianceUsers;
		if (users != null && users.allianceId == allianceIdToShow)
		{
			for (int i = 0; i < users.ids.Length; i++)
			{
				members.Append(users.names[i]).Append(" - ").Append(StringHelper.GetSpaceToResourceAmount(users.battleRanks[i])).Append('\n');
			}
		}
		SetLabelText("Label - Members", members.ToString().TrimEnd('\n'));

		targetParent.transform.Find("Button - Join").gameObject.SetActive(GVar.Instance.user.allianceId <= 0 && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq);
	}

	public void JoinAllianceClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceInfoSubMenuLastClickTime))
		{
			return;
		}
		NetClient.SendRequestJoinAlliance(allianceIdToShow);
	}

	public void CloseAllianceInfo()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceInfoSubMenuLastClickTime))
		{
			return;
		}
		if (listenersAdded)
		{
			ServerGUIBridge.RemoveListenerFromPlayerAllianceDataReceived(DataReceived);
			ServerGUIBridge.RemoveListenerFromAllianceListPlayersUpdated(DataReceived);
			listenersAdded = false;
		}
		parentScript.ForceChangeStateToWithOutAnimation(returnState);
	}
}
