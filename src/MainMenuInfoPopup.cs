using UnityEngine;

/*
 * The notice of the loading screen (MainNew) when the game can't go on: no connection, an old
 * version, a locked, attacked or banned account, a personal break. ResourceGUI asks for it every
 * frame while the reason holds, so each notice only fills the popup once. Its button starts the
 * loading screen again, which connects anew.
 */
public class MainMenuInfoPopup : MonoBehaviour
{
	public UILabel topicTextLabel;
	public UILabel bodyTextLabel;
	public UILabel buttonTextLabel;

	private string shownNotice = string.Empty;

	private void ShowNotice(string notice, string topic, string body, string button)
	{
		if (shownNotice == notice)
		{
			return;
		}
		shownNotice = notice;

		gameObject.SetActive(true);
		topicTextLabel.text = topic.ToUpper();
		bodyTextLabel.text = body;
		buttonTextLabel.text = button;
	}

	public void SetBannedAction()
	{
		ShowNotice("SetBannedAction", TextManager.GetText("BANNED_TOPIC"), TextManager.GetText("BANNED_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void SetConnectionLostAction()
	{
		ShowNotice("SetConnectionLostAction", TextManager.GetText("CONNECTION_LOST"), TextManager.GetText("CONNECTION_LOST_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetLockedAction()
	{
		ShowNotice("SetLockedAction", TextManager.GetText("USER_LOCKED_TOPIC"), TextManager.GetText("USER_LOCKED_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetOldVersionAction()
	{
		ShowNotice("SetOldVersionAction", TextManager.GetText("OLD_VERSION_TOPIC"), TextManager.GetText("OLD_VERSION_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void SetPersonalBreakLoginAction()
	{
		ShowNotice("SetPersonalBreakLoginAction", TextManager.GetText("TAKE_BREAK_TOPIC"), TextManager.GetText("TAKE_BREAK_ACTIVE_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetUnderAttackAction()
	{
		ShowNotice("SetUnderAttackAction", TextManager.GetText("UNDER_ATTACK_TOPIC"), TextManager.GetText("UNDER_ATTACK_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void ShowCouldNotConnect()
	{
		ShowNotice("ShowCouldNotConnect", TextManager.GetText("COULD_NOT_CONNECT_TOPIC"), TextManager.GetText("COULD_NOT_CONNECT_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void ShowNotConnectedToInternet()
	{
		ShowNotice("ShowNotConnectedToInternet", TextManager.GetText("NO_INTERNET_TOPIC"), TextManager.GetText("NO_INTERNET_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void InfoPopupButtonClicked()
	{
		NetClient.Disconnect();
		GVar.lockedUserRetryCount = 0;
		GVar.Instance.LoadMainMenu();
	}
}
