using System.Text;

/*
 * Tells the member of an alliance that a war has started (with the alliances in it) or has ended
 * (with the alliance's place and the player's share of the rewards, which closing the message
 * gives to the player). Closing it clears the news, so each one shows once.
 */
public class WarStartedEndedSubMenu : SubMenuBase
{
	private bool isWarStarted;
	private float warStartedEndedSubMenuLastClickTime = 0f;

	public void SetMode(bool warStarted)
	{
		isWarStarted = warStarted;
	}

	protected override void PopulateSubMenu()
	{
		if (isWarStarted)
		{
			GetWarInfo warInfo = ServerGUIBridge.warStartedInfo;
			SetLabelText("Label - Topic", TextManager.GetText("WAR_STARTED_TOPIC").ToUpper());

			StringBuilder alliances = new StringBuilder();
			for (int i = 0; warInfo.allianceNames != null && i < warInfo.allianceNames.Length; i++)
			{
				alliances.Append(warInfo.allianceNames[i]).Append('\n');
			}
			SetLabelText("Label - Description", alliances.ToString().TrimEnd('\n'));
			SetLabelText("Button - Ok/Label", TextManager.GetText("BUTTON_OK"));
		}
		else
		{
			User user = GVar.Instance.user;
			user.CalculateMyWarRewards(ServerGUIBridge.warEndedInfo);
			SetLabelText("Label - Topic", TextManager.GetText("WAR_ENDED_TOPIC").ToUpper());
			SetLabelText("Label - Description", string.Format(TextManager.GetText("WAR_ENDED_DESCRIPTION"), user.lastWarScore,
				StringHelper.GetSpaceToResourceAmount(user.lastWarMedals) + StringHelper.medalsTag,
				StringHelper.GetSpaceToResourceAmount(user.lastWarAllianceTokens) + StringHelper.allianceTag));
			SetLabelText("Button - Ok/Label", TextManager.GetText("BUTTON_CLAIM_REWARD"));
		}
	}

	public void CloseWarStartedEnded()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref warStartedEndedSubMenuLastClickTime))
		{
			return;
		}

		if (isWarStarted)
		{
			ServerGUIBridge.warStartedInfo = null;
		}
		else
		{
			GVar.Instance.user.ClaimWarRewards();
			ServerGUIBridge.warEndedInfo = null;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
