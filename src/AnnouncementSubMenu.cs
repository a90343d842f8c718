using System.Text;

/*
 * The announcements the server sends at login (topics with their texts), shown once in the base.
 * Closing the message clears them, so the HUD doesn't open them again.
 */
public class AnnouncementSubMenu : SubMenuBase
{
	private float announcementSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - Ok/Label", TextManager.GetText("BUTTON_OK"));
	}

	protected override void PopulateSubMenu()
	{
		AnnouncementsMessage announcements = ServerGUIBridge.announcementsMessage;

		SetLabelText("Label - Topic", announcements.mainTopics[0].ToUpper());

		StringBuilder text = new StringBuilder();
		for (int i = 0; i < announcements.mainTopics.Length; i++)
		{
			if (i > 0)
			{
				text.Append(announcements.mainTopics[i]).Append('\n');
			}
			if (announcements.mainContents != null && i < announcements.mainContents.Length)
			{
				text.Append(announcements.mainContents[i]).Append('\n');
			}
			if (announcements.secondaryContents != null && i < announcements.secondaryContents.Length && announcements.secondaryContents[i].Length > 0)
			{
				text.Append(announcements.secondaryContents[i]).Append('\n');
			}
		}
		SetLabelText("Label - Content", text.ToString().TrimEnd('\n'));
	}

	/// <summary>
	/// Closes the announcements and clears them, so they are shown only once.
	/// </summary>
	public void CloseAndClaimIfNeeded()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref announcementSubMenuLastClickTime))
		{
			return;
		}
		ServerGUIBridge.announcementsMessage = null;
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
