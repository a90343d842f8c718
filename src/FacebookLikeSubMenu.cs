/*
 * Shows a localized prompt to like the game's Facebook page, counting each showing and reporting
 * it to the server when the game loads from the network. The like button hands off to the friends
 * submenu, and both buttons return the in-game GUI to its basic state.
 */
using System;
using UnityEngine;


public class FacebookLikeSubMenu : SubMenuBase
{
    private bool isLocalized = false;
    private float facebookLikeSubMenuLastClickTime = 0f;

    protected override void PopulateSubMenu()
    {
        // Labels are found by hierarchy path and localized only on the first populate. Renaming
        // those child objects makes Find return null, so GetComponent throws.
        if (!isLocalized)
        {
            UILabel mainLabel = targetParent.transform.Find("DudeAndBubble/TextWrapper/FacebookLikeText").GetComponent<UILabel>();
            GUIHelper.ChangeToAsianFontIfNeeded(mainLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
            mainLabel.text = String.Format(TextManager.GetText("FACEBOOK_LIKE_DESCRIPTION"), GVar.Instance.likeUsInFacebookRewardMedals);

            UILabel buttonLabel = targetParent.transform.Find("Button - Like/Label").GetComponent<UILabel>();
            GUIHelper.ChangeToAsianFontIfNeeded(buttonLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
            buttonLabel.text = TextManager.GetText("FACEBOOK_LIKE_BUTTON");

            isLocalized = true;
        }

        // The counter rises on every populate, not only the first.
        GVar.Instance.user.howManyTimesFacebookLikeHasBeenShown++;

        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendCommand("FacebookLikePopupShown", 0);
        }
    }

    public void FacebookLikePopupButtonClicked()
    {
        // Both buttons share one last-click field passed by ref, so click timing is judged across
        // the two buttons together.
        if (!GUIHelper.IsGoodClickTimeFor(ref facebookLikeSubMenuLastClickTime))
            return;

        // the OpenFacebookPageButtonAction method from FriendsSubMenu class does all the work
        parentScript.friendsSubMenu.OpenFacebookPageButtonAction();

        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
    }

    public void CloseFacebookLikeDialog()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref facebookLikeSubMenuLastClickTime))
            return;

        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
    }
}
