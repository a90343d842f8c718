using System.Text;

/*
 * The message the player gets on coming back to the base after being attacked: who attacked, how
 * well they did and what they took. It lists the battle log entries not yet seen in this message;
 * closing it (InGameGUIController.CloseMessageDialogButtonClicked) marks them seen.
 */
public class MessageDialog : SubMenuBase
{
	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("YOU_WERE_ATTACKED_TOPIC").ToUpper());
		SetLabelText("Button - Ok/Label", TextManager.GetText("BUTTON_OK"));
	}

	/// <summary>
	/// Fills the message from the defences in the battle log that the message hasn't shown yet.
	/// </summary>
	public void RequestMessageLogUpdateInfoFromBattleLogs()
	{
		StringBuilder attacks = new StringBuilder();
		int coinsLost = 0;
		int suppliesLost = 0;

		for (int i = 0; i < GVar.Instance.user.battleLog.Count; i++)
		{
			BattleLogEntry entry = GVar.Instance.user.battleLog[i];
			if (entry.isCheckedInMessageLog || entry.defenderId != GVar.Instance.user.userID)
			{
				continue;
			}
			attacks.Append(entry.attackerName).Append(" (").Append(entry.victoryPercentage).Append("%)\n");
			coinsLost += entry.coinsStolen;
			suppliesLost += entry.suppliesStolen;
		}

		SetLabelText("Label - Attacks", attacks.ToString().TrimEnd('\n'));
		SetLabelText("Label - Lost", TextManager.GetText("LOOT_STOLEN_COLON") + " "
			+ StringHelper.GetSpaceToResourceAmount(coinsLost) + StringHelper.coinsTag + " "
			+ StringHelper.GetSpaceToResourceAmount(suppliesLost) + StringHelper.steelTag);
	}
}
