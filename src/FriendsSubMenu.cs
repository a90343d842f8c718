using System.Text;
using UnityEngine;

/*
 * The friends menu: the player's Facebook friends who play the game (the server matches their ids,
 * row "Friends/Friend <n>", n from 1), each with a visit button, and the Facebook log in/out button
 * (FacebookHandler writes its text). The game's Facebook page is opened from here, which also claims
 * the one-time bonus for liking it.
 */
public class FriendsSubMenu : SubMenuBase
{
	public const int maxShownFriends = 20;

	public UILabel facebookButtonText;

	private bool listenerAdded = false;
	private bool friendsReceived = false;
	private float friendsSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("FRIENDS_TOPIC").ToUpper());
		SetLabelText("Button - FacebookPage/Label", TextManager.GetText("FACEBOOK_LIKE_BUTTON"));
	}

	protected override void PopulateSubMenu()
	{
		GUIHelper.ChangeToAsianFontIfNeeded(facebookButtonText, parentScript.asianFontLoader.LoadCorrectAsianFont());
		facebookButtonText.text = TextManager.GetText(FacebookHandler.IsPlayerAuthenticated() ? "LOGOUT_FROM_FACEBOOK" : "LOGIN_TO_FACEBOOK");

		if (!listenerAdded)
		{
			ServerGUIBridge.AddListenerToFriendsListReceived(FriendsReceived);
			listenerAdded = true;
		}
		if (GVar.Instance.loadFromNet)
		{
			NetClient.RequestFriendsFromOurServer();
		}
		ShowFriends();
	}

	private void FriendsReceived()
	{
		friendsReceived = true;
	}

	private void Update()
	{
		if (isVisible && friendsReceived)
		{
			friendsReceived = false;
			ShowFriends();
		}
	}

	private void ShowFriends()
	{
		FriendsData friends = ServerGUIBridge.friendsData;
		int count = friends != null && friends.names != null ? Mathf.Min(friends.names.Length, maxShownFriends) : 0;
		for (int n = 1; n <= maxShownFriends; n++)
		{
			string row = "Friends/Friend " + n;
			targetParent.transform.Find(row).gameObject.SetActive(n <= count);
			if (n <= count)
			{
				SetLabelText(row + "/Label - Name", friends.names[n - 1]);
			}
		}
		SetLabelText("Label - NoFriends", count == 0 ? TextManager.GetText("NO_FRIENDS_PLAYING") : string.Empty);
	}

	/// <summary>
	/// The visit button of a friend row: the friend's base is loaded for a visit.
	/// </summary>
	public void VisitFriendClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref friendsSubMenuLastClickTime))
		{
			return;
		}
		int n = int.Parse(caller.transform.parent.name.Substring("Friend ".Length));
		long friendId = ServerGUIBridge.friendsData.userIds[n - 1];

		GVar.Instance.shouldOpenMenuAfterVisit = true;
		GVar.Instance.backFromVisitInGameGUIState = InGameGUIController.InGameGUIState.Friends;
		parentScript.FadeInBlackClouds(true);
		StartCoroutine(parentScript.LoadVisitLevelAfterDelay(parentScript.GetSceneChangeFadeInTime(), friendId));
	}

	public void FacebookLoginButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref friendsSubMenuLastClickTime))
		{
			return;
		}
		if (FacebookHandler.IsPlayerAuthenticated())
		{
			FacebookHandler.Logout();
			facebookButtonText.text = TextManager.GetText("LOGIN_TO_FACEBOOK");
		}
		else
		{
			FacebookHandler.Login();
		}
	}

	/// <summary>
	/// Opens the game's Facebook page and gives the one-time bonus for liking it.
	/// </summary>
	public void OpenFacebookPageButtonAction()
	{
		Application.OpenURL(TextManager.GetText("FACEBOOK_PAGE_URL"));
		if (GVar.Instance.user.TryToClaimFacebookLikeBonus())
		{
			parentScript.ShowPositiveNotificationText(string.Format(TextManager.GetText("YOU_GOT_MEDALS"), GVar.Instance.likeUsInFacebookRewardMedals), typeof(FriendsSubMenu).Name, ColorHelper.positivePopupText);
		}
	}

	public void CloseFriendsButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref friendsSubMenuLastClickTime))
		{
			return;
		}
		if (listenerAdded)
		{
			ServerGUIBridge.RemoveListenerFromFriendsListReceived(FriendsReceived);
			listenerAdded = false;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
