using System.Collections.Generic;
using System.Text;

/*
 * The congratulation shown in the player's base after a level up: the HQ reached a new level (and
 * what more may now be built), the player reached an experience level that unlocks decorations, or
 * the player became the warmaster. Showing it records the level, so each level up is shown once.
 */
public class LevelUpSubMenu : SubMenuBase
{
	public enum LevelUpMode
	{
		Level,
		Hq,
		Warmaster
	}

	private LevelUpMode levelUpMode = LevelUpMode.Level;
	private float levelUpSubMenuLastClickTime = 0f;

	public void SetLevelUpMode(LevelUpMode mode)
	{
		levelUpMode = mode;
	}

	protected override void PopulateSubMenu()
	{
		string topic;
		string description;
		Dictionary<Base.BuildingType, byte> unlocked = null;

		switch (levelUpMode)
		{
			case LevelUpMode.Hq:
				int hqLevel = GVar.Instance.playerBase.GetHQ().level;
				GVar.Instance.user.lastHqLevelUpLevel = hqLevel;
				topic = TextManager.GetText("HQ_LEVEL_UP_TOPIC");
				description = string.Format(TextManager.GetText("HQ_LEVEL_UP_DESCRIPTION"), hqLevel);
				unlocked = GVar.Instance.GetBuildingsThatHqUpgradeOpens((byte)hqLevel);
				break;
			case LevelUpMode.Warmaster:
				topic = TextManager.GetText("WARMASTER");
				description = TextManager.GetText("WARMASTER_DESCRIPTION");
				break;
			default:
				GVar.Instance.user.lastLevelUpLevel = GVar.Instance.user.level;
				topic = TextManager.GetText("LEVEL_UP_TOPIC");
				description = string.Format(TextManager.GetText("LEVEL_UP_DESCRIPTION"), GVar.Instance.user.level);
				unlocked = GVar.Instance.GetDecorationsThatExperienceLevelOpens(GVar.Instance.user.level);
				break;
		}

		StringBuilder unlockedText = new StringBuilder();
		if (unlocked != null)
		{
			foreach (KeyValuePair<Base.BuildingType, byte> pair in unlocked)
			{
				unlockedText.Append(pair.Value).Append(" x ").Append(LocalizationHelper.GetLocalizedBuildingType(pair.Key)).Append('\n');
			}
		}

		SetLabelText("Label - Topic", topic.ToUpper());
		SetLabelText("Label - Description", description);
		SetLabelText("Label - Unlocked", unlockedText.ToString().TrimEnd('\n'));
		SetLabelText("Button - Ok/Label", TextManager.GetText("BUTTON_OK"));
	}

	public void CloseLevelUpButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref levelUpSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
