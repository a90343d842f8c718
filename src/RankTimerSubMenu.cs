/*
 * The battle time of the player's battle rank: a higher rank gives less time for a battle. Opening
 * it records the rank as seen, which clears the rank badge until the battle time changes again.
 */
public class RankTimerSubMenu : SubMenuBase
{
	private float rankTimerSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("RANK_TIMER_TOPIC").ToUpper());
	}

	protected override void PopulateSubMenu()
	{
		User user = GVar.Instance.user;
		SetLabelText("Label - BattleRank", TextManager.GetText("HUD_BATTLERANK_COLON") + " " + StringHelper.GetSpaceToResourceAmount(user.battleRank));
		SetLabelText("Label - BattleTime", TextManager.GetText("BATTLE_TIME_COLON") + " " + TimerHandler.GetStringFromSecondsInt(GVar.Instance.GetBattleTimeOnRank(user.battleRank)));

		user.lastSeenBattleRankViewRank = user.battleRank;
		parentScript.CheckAndUpdateRankBadge();
	}

	public void CloseRankTimerButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref rankTimerSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
