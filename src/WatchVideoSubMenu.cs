/*
 * The offer of reward videos: how many the player may still watch today (the server resets the
 * count daily).
 */
public class WatchVideoSubMenu : SubMenuBase
{
	private float watchVideoSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("WATCH_VIDEO_TOPIC").ToUpper());
	}

	protected override void PopulateSubMenu()
	{
		int videosLeft = GVar.Instance.maxVideosPerDay - GVar.Instance.user.videosWatchedToday;
		SetLabelText("Label - VideosLeft", string.Format(TextManager.GetText("VIDEOS_LEFT_TODAY"), videosLeft));
	}

	public void CloseWatchVideoDialog()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref watchVideoSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
