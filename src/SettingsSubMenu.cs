/*
 * Runs a two-tab settings panel, Settings and News, as a sub-menu of a parent GUI controller.
 * PopulateSubMenu opens the Settings tab on its default view, refreshes the flag, mute buttons and
 * sign-in text, reworks the sign-in button once, and subscribes to news arrival.
 * ChangeSettingsToView switches among the default, languages and support views, and the language
 * grid is built only when first needed. Opening News asks the server for announcements; the
 * callback only sets a flag, and Update builds the items on a later frame. ActualCloseAction
 * clears the grid, unsubscribes and returns the parent to its basic state, and most tap handlers
 * share one click-time field for debouncing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsSubMenu : SubMenuBase
{
    /// <summary>
    /// Which tab is shown. None is the starting value of currentState, so the first SwapToState to
    /// Settings or News always counts as a change.
    /// </summary>
    public enum SettingsMenuState
    {
        None,
        Settings,
        News
    }

    /// <summary>
    /// Sub-pages of the Settings tab. Default is the zero value, so currentView starts as Default
    /// before any switch.
    /// </summary>
    public enum SettingsView
    {
        Default,
        Languages,
        Support
    }

    /// <summary>
    /// Section roots that SwapToState turns on and off as a pair.
    /// </summary>
    public GameObject settingsSectionParent;
    public GameObject newsSectionParent;

    /// <summary>
    /// Tab buttons restyled by SetTabSelection; SettingsTabButtonClicked tells taps apart only by
    /// whether the caller's name contains "1" or "2".
    /// </summary>
    public GameObject tabButton1;
    public GameObject tabButton2;

    public GameObject defaultView;
    public GameObject languagesView;
    public GameObject supportView;
    public GameObject musicMuteButton;
    public GameObject soundsMuteButton;

    public GameObject returnToDefaultViewButton;
    /// <summary>
    /// Template row with left, mid and right flag slots; its parent carries a UIGrid and its
    /// grandparent a UIScrollView, both used after rows are cloned.
    /// </summary>
    public GameObject clonableLanguageItem;

    public UILabel userIDLabel;

    private SettingsView currentView;
    /// <summary>
    /// Holds one entry per cloned row, not per flag button; ClearLanguageListIfNeeded destroys each
    /// entry.
    /// </summary>
    private List<GameObject> languageButtonsList = new List<GameObject>(); 
    /// <summary>
    /// Starts true so the first Update snaps the news scroll back; PopulateNewsItems sets it again
    /// so one more reset runs on the next frame.
    /// </summary>
    private bool doWeNewsSectionResetPosition = true;
    /// <summary>
    /// While false, GetLocalizationLanguages drops the Gibberish entry from the grid.
    /// </summary>
    private bool showGibberish = false;
    /// <summary>
    /// Passed by ref to GUIHelper.IsGoodClickTimeFor by every debounced handler, so a tap on one
    /// button also delays a quick tap on another.
    /// </summary>
    private float settingsSubMenuLastClickTime;
    private bool isLanguageListPopulated;
    private SettingsMenuState currentState;
    /// <summary>
    /// Once true, FillOutNewsItems sends no further request.
    /// </summary>
    private bool isNewsSectionFilled;
    /// <summary>
    /// Set from the server callback and consumed in Update, so the news items are built inside the
    /// frame loop instead of inside the callback.
    /// </summary>
    private bool newsItemsReceived;
    /// <summary>
    /// Makes the sign-in button rework in PopulateSubMenu run once; a second run would clone
    /// another sprite and shift the button again.
    /// </summary>
    private bool isGameCenterButtonChangedForAndroid;

    /// <summary>
    /// Vertical gap added after each news item: 5 on the iPhone-height layout, 40 otherwise.
    /// </summary>
    private int distanceBetweenNewsItems
    {
        get { return AspectRatioHelper.IsUIRootIphoneHeight() == true ? 5 : 40; }
    }

    /// <summary>
    /// Lowest height the news content background may take: 154 on the iPhone-height layout, 310
    /// otherwise.
    /// </summary>
    private int newsContentBGminHeight
    {
        get { return AspectRatioHelper.IsUIRootIphoneHeight() == true ? 154 : 310; }
    }

    /// <summary>
    /// Padding added to label heights when sizing the news background: 30 or 60.
    /// </summary>
    private int newsContentBGSafetyZones
    {
        get { return AspectRatioHelper.IsUIRootIphoneHeight() == true ? 30 : 60; }
    }
    
    void Start()
    {

    }

    void Update()
    {
        if (doWeNewsSectionResetPosition)
        {
            // ResetPosition moves the scroll view back to its starting offset; the path is looked
            // up on each reset.
            newsSectionParent.transform.Find("NewsScroll").GetComponent<UIScrollView>().ResetPosition();
            doWeNewsSectionResetPosition = false;
        }

        if (newsItemsReceived)
        {
            // The flag is cleared after building, so one callback causes one build.
            PopulateNewsItems();
            newsItemsReceived = false;
        }
    }

    /// <summary>
    /// SubMenuBase hook that prepares the panel each time it is populated.
    /// </summary>
    protected override void PopulateSubMenu()
    {
        // The tab switch comes first so the settings section is active. ChangeSettingsToView hides
        // whatever view was current and shows Default, which also hides the return button.
        SwapToState(SettingsMenuState.Settings);
        ChangeSettingsToView(SettingsView.Default);

        // UIButton swaps its sprite from normalSprite on hover and press, so the button and its
        // background sprite are both set or the old flag would come back.
        defaultView.transform.Find("Button - Language").GetComponent<UIButton>().normalSprite = "HD_language_" + LocalizationHelper.GetFlagCode(TextManager.currentLanguage);
        defaultView.transform.Find("Button - Language/Background").GetComponent<UISprite>().spriteName = "HD_language_" + LocalizationHelper.GetFlagCode(TextManager.currentLanguage);



        UpdateMusicMuteStatus();
        UpdateSoundMuteStatus();


        // One-time rework of the sign-in button: new icon, scale by device class, and a copy of
        // the EULA background placed under it.
        if (!isGameCenterButtonChangedForAndroid)
        {
            targetParent.transform.Find("Settings section/Button - GameCenter").GetComponent<UIButton>().normalSprite = "HD_androidLogIn_icon";
            Transform background = targetParent.transform.Find("Settings section/Button - GameCenter/Background");
            background.GetComponent<UISprite>().spriteName = "HD_androidLogIn_icon";
            background.GetComponent<UISprite>().MakePixelPerfect();

            // The icon is made pixel-perfect first, then scaled: 1.6 on tablets and high-res
            // phones, 0.7 otherwise.
            if(AspectRatioHelper.IsTabletOrHighResPhone())
            {
                background.localScale = new Vector3(1.6f, 1.6f, 1.0f);
            }
            else
            {
                background.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            }


            // The clone takes the icon's parent and local position, so it sits on the same spot
            // and at depth 3.
            GameObject eulaButton = (GameObject)Object.Instantiate(targetParent.transform.Find("Settings section/DefaultView/Button - EULA/Background").gameObject);
            eulaButton.transform.parent = background.parent;
            eulaButton.transform.localPosition = background.localPosition;
            eulaButton.GetComponent<UISprite>().depth = 3;


            // Size and offset of the clone per device class; the starting 0.1 scale is always
            // replaced by one of the branches.
            int goodWidth = 0;
            int goodheight = 0;
            int distanceFromLabel = 0;
            float scale = 0.1f;

            if(AspectRatioHelper.IsTabletOrHighResPhone())
            {
                goodWidth = 170;
                goodheight = 114;
                distanceFromLabel = -20;
                scale = 1.0f;
            }
            else
            {
                goodWidth = 180;
                goodheight = 110;
                distanceFromLabel = -15;
                scale = 0.45f;
            }

            eulaButton.transform.localScale = new Vector3(scale, scale, scale);
            eulaButton.GetComponent<UISprite>().width = goodWidth;
            eulaButton.GetComponent<UISprite>().height = goodheight;
            // Moves the whole button, not only the clone, left by 20 or 15 units.
            eulaButton.transform.parent.localPosition += new Vector3(distanceFromLabel, 0, 0);

            // The collider follows the clone's size times (scale + 0.1): on tablets 170×114×1.1
            // gives 187×125.4, on other phones 180×110×0.55 gives 99×60.5, centred on the button.
            eulaButton.transform.parent.GetComponent<BoxCollider>().size = (new Vector3(goodWidth, goodheight, 1) * (scale + 0.1f));
            eulaButton.transform.parent.GetComponent<BoxCollider>().center = Vector3.zero;
            isGameCenterButtonChangedForAndroid = true;
        }


        // A signed-in player sees the CURRENT_USER text formatted with their name; otherwise the
        // generic description is shown.
        if (GoogleGamesAgent.IsPlayerLoggedIn())
        {
            defaultView.transform.parent.Find("Label - GameCenter description").GetComponent<UILabel>().text = string.Format(TextManager.GetText("CURRENT_USER"), GoogleGamesAgent.GetPlayerUserName());
        }
        else
        {
            defaultView.transform.parent.Find("Label - GameCenter description").GetComponent<UILabel>().text = TextManager.GetText("SETTINGS_GOOGLEPLAYGAMES_DESCRIPTION");
        }
       


        // Subscribed on each populate and removed in ActualCloseAction, so opening and closing
        // keep the subscription count balanced.
        ServerGUIBridge.AddListenerToNewsItemsReceived(NewsItemsReceived);
    }

    /// <summary>
    /// Deactivates the object of currentView, activates the one for newView, then records it.
    /// Asking for the current view again hides it and shows it again.
    /// </summary>
    public void ChangeSettingsToView(SettingsView newView)
    {
        switch (currentView)
        {
            case SettingsView.Default:
                defaultView.SetActive(false);
                break;
            case SettingsView.Languages:
                languagesView.SetActive(false);
                break;
            case SettingsView.Support:
                supportView.SetActive(false);
                break;
        }

        switch (newView)
        {
            case SettingsView.Default:
                defaultView.SetActive(true);
                HideReturnToDefaultViewButton();
                break;
            case SettingsView.Languages:
                languagesView.SetActive(true);

                // The grid is built only on the first visit to Languages after a clear.
                if(!isLanguageListPopulated)
                {
                    PopulateLanguageList();
                }

                ShowReturnToDefaultViewButton();
                break;
            case SettingsView.Support:
                supportView.SetActive(true);
                ShowReturnToDefaultViewButton();


                // The support view refreshes its font and user ID text on every visit.
                GUIHelper.ChangeToAsianFontIfNeeded(userIDLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
                userIDLabel.text = TextManager.GetText("USER_ID_COLON") + GVar.Instance.user.userID; 
                break;
        }

        // Stored last so the next call knows which object to deactivate.
        currentView = newView;
    }

    /// <summary>
    /// Turns off all three views without touching currentView.
    /// </summary>
    private void HideAllViews()
    {
        defaultView.SetActive(false);
        languagesView.SetActive(false);
        supportView.SetActive(false);
    }

    /// <summary>
    /// Lays the languages out three per row by cloning the template row. With 8 languages, indices
    /// 0, 3 and 6 start rows, giving three rows; the last index 7 lands in the mid slot, so the
    /// third row's right slot is hidden.
    /// </summary>
    private void PopulateLanguageList()
    {
        languagesView.transform.Find("Label - Select language").GetComponent<UILabel>().text = TextManager.GetText("SETTINGS_SELECT_LANGUAGE");

        LocalizationLanguages[] languages = GetLocalizationLanguages();
        // The template is active while cloned so the copies start active, and it is turned off
        // again once the loop ends.
        clonableLanguageItem.SetActive(true);

        const string bLeft = "Left";
        const string bMid = "Mid";
        const string bRight = "Right";
        const string bigB = "Button - Flag ";
        const string bigL = "Label - Flag ";

        const string leftB = bigB + bLeft;
        const string midB = bigB + bMid;
        const string rightB = bigB + bRight;

        const string leftL = bigL + bLeft;
        const string midL = bigL + bMid;
        const string rightL = bigL + bRight;

        string lastAddedColumn = string.Empty;

        GameObject languageItemRow = null;
        for (int i = 0; i < languages.Length; i++)
        {
            // A remainder of 0 opens a new row under the grid; remainders 1 and 2 fill the mid and
            // right slots of that same row.
            if (i % 3 == 0)
            {
                languageItemRow = NGUITools.AddChild(clonableLanguageItem.transform.parent.gameObject, clonableLanguageItem);
                languageItemRow.name = "Language " + (i / 2 + 1);
                languageItemRow.transform.Find(leftB).GetComponent<UIButton>().normalSprite = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                languageItemRow.transform.Find(leftB + "/Sprite").GetComponent<UISprite>().spriteName = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                // The rename must follow the two lookups by leftB above. The "Flag N" name is what
                // LanguageButtonClicked parses back into a language.
                languageItemRow.transform.Find(leftB).name = "Flag " + (int)languages[i];
                languageItemRow.transform.Find(leftL).GetComponent<UILabel>().text = TextManager.GetLanguageName(languages[i]);
                lastAddedColumn = bLeft;
                // Only rows are tracked, one entry per three languages.
                languageButtonsList.Add(languageItemRow);
            }
            else if (i % 3 == 1)
            {
                languageItemRow.transform.Find(midB).GetComponent<UIButton>().normalSprite = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                languageItemRow.transform.Find(midB + "/Sprite").GetComponent<UISprite>().spriteName = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                languageItemRow.transform.Find(midB).name = "Flag " + (int)languages[i];
                languageItemRow.transform.Find(midL).GetComponent<UILabel>().text = TextManager.GetLanguageName(languages[i]);
                lastAddedColumn = bMid;
            }
            else
            {
                languageItemRow.transform.Find(rightB).GetComponent<UIButton>().normalSprite = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                languageItemRow.transform.Find(rightB + "/Sprite").GetComponent<UISprite>().spriteName = "HD_language_" + LocalizationHelper.GetFlagCode(languages[i]);
                languageItemRow.transform.Find(rightB).name = "Flag " + (int)languages[i];
                languageItemRow.transform.Find(rightL).GetComponent<UILabel>().text = TextManager.GetLanguageName(languages[i]);
                lastAddedColumn = bRight;
            }
        }

        // Blanks and hides the unused slots of a partial last row. With no languages the loop
        // never runs, lastAddedColumn stays empty and neither branch runs.
        if (lastAddedColumn == bLeft)
        {
            languageItemRow.transform.Find(midL).GetComponent<UILabel>().text = string.Empty;
            languageItemRow.transform.Find(midB).gameObject.SetActive(false);
            languageItemRow.transform.Find(rightL).GetComponent<UILabel>().text = string.Empty;
            languageItemRow.transform.Find(rightB).gameObject.SetActive(false);

        }
        else if(lastAddedColumn == bMid)
        {
            languageItemRow.transform.Find(rightL).GetComponent<UILabel>().text = string.Empty;
            languageItemRow.transform.Find(rightB).gameObject.SetActive(false);
        }

        clonableLanguageItem.SetActive(false);
        // The grid is laid out and the scroll view reset once the template is inactive again.
        clonableLanguageItem.transform.parent.GetComponent<UIGrid>().Reposition();
        clonableLanguageItem.transform.parent.parent.GetComponent<UIScrollView>().ResetPosition();

        isLanguageListPopulated = true;
    }

    /// <summary>
    /// Destroys the cloned rows so the next visit to Languages rebuilds them; it does nothing when
    /// no grid was built.
    /// </summary>
    private void ClearLanguageListIfNeeded()
    {
        if (!isLanguageListPopulated)
        {
            return;
        }

        // The view is turned on for the teardown and always left off afterwards, whatever its
        // earlier state.
        languagesView.SetActive(true);

        for (int i = 0; i < languageButtonsList.Count; i++)
        {
            NGUITools.Destroy(languageButtonsList[i]);
        }

        languageButtonsList.Clear();
        clonableLanguageItem.SetActive(false);

        languagesView.SetActive(false);

        isLanguageListPopulated = false;
    }

    /// <summary>
    /// Server callback; it only raises the flag that Update acts on.
    /// </summary>
    private void NewsItemsReceived()
    {
        newsItemsReceived = true;
    }


    /// <summary>
    /// A caller whose name contains "1" is checked first, so a name with both digits opens
    /// Settings. News sends the request before the tab switch, and the switch to News does not hide
    /// the loading indicator.
    /// </summary>
    public void SettingsTabButtonClicked(GameObject caller)
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        if(caller.name.Contains("1"))
        {
            SwapToState(SettingsMenuState.Settings);
            ChangeSettingsToView(SettingsView.Default);
        }
        else if(caller.name.Contains("2"))
        {
            FillOutNewsItems();

            SwapToState(SettingsMenuState.News);
            HideReturnToDefaultViewButton();
        }
    }

    /// <summary>
    /// Returns the parent controller to its Settings state.
    /// </summary>
    public void CloseFBInfoButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Settings);
    }

    public void CloseSettingsButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        ActualCloseAction();
    }

    /// <summary>
    /// The sign-out path closes without the click-time check.
    /// </summary>
    public void GooglePlaySignOutHappened()
    {
        ActualCloseAction();
    }

    /// <summary>
    /// Teardown clears the language grid, hides any pending loading indicator and unsubscribes
    /// before the parent leaves this menu.
    /// </summary>
    private void ActualCloseAction()
    {
        ClearLanguageListIfNeeded();

        parentScript.HideNetLoadingIndicator();
        ServerGUIBridge.RemoveListenerFromNewsItemsReceived(NewsItemsReceived);
        
        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
    }

    /// <summary>
    /// Volume above 0.9 counts as on and becomes 0; any other value, such as 0.5, becomes 1. The
    /// preference and the live value are both written.
    /// </summary>
    public void SoundMuteButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        if(GVar.Instance.sfxVolume > 0.9f)
        {
            PlayerPrefs.SetFloat(PlayerPrefsKeys.sfxVolume, 0f);
            GVar.Instance.sfxVolume = 0f;
        }
        else
        {
            PlayerPrefs.SetFloat(PlayerPrefsKeys.sfxVolume, 1f);
            GVar.Instance.sfxVolume = 1f;
        }

        // Writes the changed preference to storage at once instead of waiting for the application
        // to quit.
        PlayerPrefs.Save();

        UpdateSoundMuteStatus();
    }

    public void MusicMuteButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        // Same on/off rule as sound effects; music changes also push the music and ambient volume
        // to the sound manager when one exists.
        if (GVar.Instance.musicVolume > 0.9f)
        {
            PlayerPrefs.SetFloat(PlayerPrefsKeys.musicVolume, 0f);
            GVar.Instance.musicVolume = 0f;

            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.UpdateMusicVolume();
            }
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.UpdateAmbientVolume();
            }
        }
        else
        {
            PlayerPrefs.SetFloat(PlayerPrefsKeys.musicVolume, 1f);
            GVar.Instance.musicVolume = 1f;

            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.UpdateMusicVolume();
            }
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.UpdateAmbientVolume();
            }
        }

        PlayerPrefs.Save();

        UpdateMusicMuteStatus();
    }

    /// <summary>
    /// Opens the language grid, building it if it has not been built yet.
    /// </summary>
    public void SelectLanguageButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        ChangeSettingsToView(SettingsView.Languages);
    }

    /// <summary>
    /// Opens the support view and its user ID text.
    /// </summary>
    public void HelpSupportButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        ChangeSettingsToView(SettingsView.Support);
    }

    public void PrivacyButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        // Link buttons go through the external-link warning popup, which is handed the method that
        // opens the page.
        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(PrivacyButtonAction);
    }

    private bool PrivacyButtonAction()
    {
        Application.OpenURL(LocalizationHelper.GetPrivacyPolicyUrl());
        return false;
    }

    public void TosButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(TosButtonAction);
    }

    private bool TosButtonAction()
    {
        Application.OpenURL(LocalizationHelper.GetTosUrl());
        return false;
    }

    public void EulaButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(EulaButtonAction);
    }

    private bool EulaButtonAction()
    {
        Application.OpenURL(LocalizationHelper.GetEulaUrl());
        return false;
    }

    public void TrustButton()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(TrustButtonAction);
    }
    private bool TrustButtonAction()
    {
        Application.OpenURL(LocalizationHelper.GetTrustUrl());
        return false;
    }

    /// <summary>
    /// Returns false on both paths, whether or not the tap passed the click-time check.
    /// </summary>
    public bool FaqButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return false;


        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(FaqButtonAction);
        return false;
    }

    private bool FaqButtonAction()
    {
        Application.OpenURL("http://studio.example/ttafaq_android.php");
        return false;
    }

    public void ForumsButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        parentScript.finishWithMedalsPopup.ExternalLinkWarningPopup(ForumsButtonAction);
    }

    private bool ForumsButtonAction()
    {
        Application.OpenURL("http://studio.example/ttaforum.php");
        return false;
    }

    public void ReportPlayerButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;


    }

    public void ContactUsButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

    }

    /// <summary>
    /// Handles taps on the grid buttons named "Flag N" in PopulateLanguageList: N is parsed back to
    /// the enum. A tap on the current language does nothing; any other language opens the popup
    /// with its name and flag sprite.
    /// </summary>
    public void LanguageButtonClicked(GameObject caller)
    {
        if (caller.name.StartsWith("Flag "))
        {
            string[] parts = caller.name.Split(' ');
            // int.Parse throws on a second part that is not an integer.
            int flagInt = int.Parse(parts[1]);
            LocalizationLanguages languageToSwitchTo = (LocalizationLanguages)flagInt;

            if (languageToSwitchTo != TextManager.currentLanguage)
            {
                parentScript.finishWithMedalsPopup.ChangeLanguage(languageToSwitchTo, TextManager.GetLanguageName(languageToSwitchTo), "HD_language_" + LocalizationHelper.GetFlagCode(languageToSwitchTo));
            }
        }
    }

    /// <summary>
    /// Loads the language straight away, without the confirmation popup.
    /// </summary>
    public void ChangeLanguage(LocalizationLanguages ll)
    {
        TextManager.LoadLanguage(ll);
    }

    /// <summary>
    /// Opens credits without the click-time check.
    /// </summary>
    public void CreditsButtonClicked()
    {
        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Credits);
    }

    public void ReturnToDefaultViewButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref settingsSubMenuLastClickTime))
            return;

        ChangeSettingsToView(SettingsView.Default);
    }

    private void HideReturnToDefaultViewButton()
    {
        returnToDefaultViewButton.SetActive(false);
    }

    private void ShowReturnToDefaultViewButton()
    {
        returnToDefaultViewButton.SetActive(true);
    }

    /// <summary>
    /// Uses the same 0.9 threshold as the toggle, so the blue SOUND_ON or red SOUND_MUTED label
    /// always matches what a tap will do next.
    /// </summary>
    private void UpdateMusicMuteStatus()
    {
        if (GVar.Instance.musicVolume > 0.9f)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(musicMuteButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            musicMuteButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("SOUND_ON");
            // Button and background sprite are set together so hover and press states keep the
            // colour.
            musicMuteButton.GetComponent<UIButton>().normalSprite = SpriteNameHelper.blueButtonSpriteName;
            musicMuteButton.transform.Find("Background").GetComponent<UISprite>().spriteName = SpriteNameHelper.blueButtonSpriteName;
        }
        else
        {
            GUIHelper.ChangeToAsianFontIfNeeded(musicMuteButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            musicMuteButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("SOUND_MUTED");
            musicMuteButton.GetComponent<UIButton>().normalSprite = SpriteNameHelper.redButtonSpriteName;
            musicMuteButton.transform.Find("Background").GetComponent<UISprite>().spriteName = SpriteNameHelper.redButtonSpriteName;
        }
    }

    /// <summary>
    /// Mirror of UpdateMusicMuteStatus for the sound-effects volume.
    /// </summary>
    private void UpdateSoundMuteStatus()
    {
        if (GVar.Instance.sfxVolume > 0.9f)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(soundsMuteButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            soundsMuteButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("SOUND_ON");
            soundsMuteButton.GetComponent<UIButton>().normalSprite = SpriteNameHelper.blueButtonSpriteName;
            soundsMuteButton.transform.Find("Background").GetComponent<UISprite>().spriteName = SpriteNameHelper.blueButtonSpriteName;
        }
        else
        {
            GUIHelper.ChangeToAsianFontIfNeeded(soundsMuteButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            soundsMuteButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("SOUND_MUTED");
            soundsMuteButton.GetComponent<UIButton>().normalSprite = SpriteNameHelper.redButtonSpriteName;
            soundsMuteButton.transform.Find("Background").GetComponent<UISprite>().spriteName = SpriteNameHelper.redButtonSpriteName;
        }
    }

    /// <summary>
    /// Every LocalizationLanguages value in the order Enum.GetValues gives them, which is by
    /// underlying value, minus Gibberish unless showGibberish is set.
    /// </summary>
    private LocalizationLanguages[] GetLocalizationLanguages()
    {
        List<LocalizationLanguages> allLangs = new List<LocalizationLanguages>((LocalizationLanguages[])System.Enum.GetValues(typeof(LocalizationLanguages)));

        if (!showGibberish)
        {
            allLangs.Remove(LocalizationLanguages.Gibberish);
        }

        return allLangs.ToArray();
    }

    /// <summary>
    /// Sets fonts and texts for the tabs and all three views, then shrinks some labels for certain
    /// languages and screen sizes, and finally hides every view.
    /// </summary>
    protected override void LocalizeNeededSubMenuElements()
    {
        GUIHelper.ChangeToAsianFontIfNeeded(tabButton1.transform.Find("TabText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        tabButton1.transform.Find("TabText").GetComponent<UILabel>().text = TextManager.GetText("SETTINGS");
        GUIHelper.ChangeToAsianFontIfNeeded(tabButton2.transform.Find("TabText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        // The news tab text is upper-cased here; the settings tab text is used as given.
        tabButton2.transform.Find("TabText").GetComponent<UILabel>().text = TextManager.GetText("NEWS_TAB").ToUpper();


        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Button - Credits/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Button - Credits/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_CREDITS");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Button - EULA/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Button - EULA/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_PRIVACY_AND_COOKIE_POLICY");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Button - Help and Support/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Button - Help and Support/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_HELP_SLASH_SUPPORT");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Button - Privacy/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Button - Privacy/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_EULA");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Button - ToS/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Button - ToS/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_TERMS_OF_SERVICE");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Label - Language").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Label - Language").GetComponent<UILabel>().text = TextManager.GetText("LANGUAGE_COLON");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Label - Music").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Label - Music").GetComponent<UILabel>().text = TextManager.GetText("MUSIC_COLON");

        GUIHelper.ChangeToAsianFontIfNeeded(defaultView.transform.Find("Label - Sound Effects").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        defaultView.transform.Find("Label - Sound Effects").GetComponent<UILabel>().text = TextManager.GetText("SOUND_EFFECTS_COLON");


        GUIHelper.ChangeToAsianFontIfNeeded(supportView.transform.Find("Button - FAQ/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        supportView.transform.Find("Button - FAQ/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_FAQ");

        GUIHelper.ChangeToAsianFontIfNeeded(supportView.transform.Find("Button - Forums/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        supportView.transform.Find("Button - Forums/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_FORUMS");

        GUIHelper.ChangeToAsianFontIfNeeded(supportView.transform.Find("Label - Help and support").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        supportView.transform.Find("Label - Help and support").GetComponent<UILabel>().text = TextManager.GetText("HELP_SLASH_SUPPORT_TOPIC");

        // Only the font is set here; this label's text is filled in by PopulateLanguageList.
        GUIHelper.ChangeToAsianFontIfNeeded(languagesView.transform.Find("Label - Select language").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());

        // Japanese on the larger layout gets a fixed 500-unit width on the help label.
        if(TextManager.currentLanguage == LocalizationLanguages.Japanese && !AspectRatioHelper.IsUIRootIphoneHeight())
        {
            defaultView.transform.Find("Button - Help and Support/Label").GetComponent<UILabel>().width = 500;
        }

        if(TextManager.IsAsianLanguage() && !AspectRatioHelper.IsUIRootIphoneHeight())
        {
            userIDLabel.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        }

        // Asian languages are checked first, so the Russian and English shrinks apply only to
        // languages that are not Asian, and only on the iPhone-height layout.
        if(TextManager.IsAsianLanguage() && AspectRatioHelper.IsUIRootIphoneHeight())
        {
            defaultView.transform.Find("Button - ToS/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            defaultView.transform.Find("Button - Privacy/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            defaultView.transform.Find("Button - EULA/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        else if(TextManager.currentLanguage == LocalizationLanguages.Russian && AspectRatioHelper.IsUIRootIphoneHeight())
        {
            defaultView.transform.Find("Button - ToS/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            defaultView.transform.Find("Button - Privacy/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        else if (TextManager.currentLanguage == LocalizationLanguages.English && AspectRatioHelper.IsUIRootIphoneHeight())
        {
            defaultView.transform.Find("Button - Privacy/Label").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        // All views end hidden while currentView stays unchanged; the next ChangeSettingsToView
        // turns that view off again, which has no visible effect.
        HideAllViews();
    }

    /// <summary>
    /// Switches between the settings and news sections and restyles the tabs; a request for the
    /// current state only logs.
    /// </summary>
    private void SwapToState(SettingsMenuState newState)
    {
        if (newState == currentState)
        {
            Debug.Log("No state change since NEW is same as CURRENT");
            return;
        }

        if (newState == SettingsMenuState.Settings)
        {
            settingsSectionParent.SetActive(true);
            newsSectionParent.SetActive(false);

            // Returning to Settings hides the loading indicator a pending news request may have
            // shown.
            parentScript.HideNetLoadingIndicator();
        }
        else if (newState == SettingsMenuState.News)
        {
            settingsSectionParent.SetActive(false);
            newsSectionParent.SetActive(true);
            // The template news item is kept hidden whenever the news section opens.
            newsSectionParent.transform.Find("NewsScroll/CloneableNewsItem").gameObject.SetActive(false);
        }

        // Runs before currentState is overwritten because it needs the old state to restyle the
        // old tab.
        SetTabSelection(currentState, newState);

        currentState = newState;

        return;
    }

    /// <summary>
    /// Turns the old tab transparent and low, and the new tab visible and tall. Depth 14 against 13
    /// draws the active tab over the inactive one.
    /// </summary>
    private void SetTabSelection(SettingsMenuState oldState, SettingsMenuState newState)
    {
        if (oldState == newState)
        {
            return;
        }

        UISprite topLevelTabSprite = null;
        UIButton topLevelTabButton = null;

        int lowDepth = 13;
        int highDepth = 14; 

        if (oldState == SettingsMenuState.Settings)
        {
            topLevelTabSprite = tabButton1.transform.Find("Background").GetComponent<UISprite>();
            topLevelTabButton = tabButton1.GetComponent<UIButton>();
        }
        else if (oldState == SettingsMenuState.News)
        {
            topLevelTabSprite = tabButton2.transform.Find("Background").GetComponent<UISprite>();
            topLevelTabButton = tabButton2.GetComponent<UIButton>();
        }

        // The sprite is still null only when the old state was None, as on the first switch, so
        // there is no tab to dim.
        if (topLevelTabSprite != null)
        {
            topLevelTabButton.normalSprite = GUIHelper.transparentTabSpriteName;
            topLevelTabSprite.spriteName = GUIHelper.transparentTabSpriteName;
            topLevelTabSprite.height = GUIHelper.nonActiveTabSpriteHeight;
            topLevelTabSprite.depth = lowDepth;
        }

        if (newState == SettingsMenuState.Settings)
        {
            topLevelTabSprite = tabButton1.transform.Find("Background").GetComponent<UISprite>();
            topLevelTabButton = tabButton1.GetComponent<UIButton>();
        }
        else if (newState == SettingsMenuState.News)
        {
            topLevelTabSprite = tabButton2.transform.Find("Background").GetComponent<UISprite>();
            topLevelTabButton = tabButton2.GetComponent<UIButton>();
        }

        if (topLevelTabSprite != null)
        {
            topLevelTabButton.normalSprite = GUIHelper.visibleTabSpriteName;
            topLevelTabSprite.spriteName = GUIHelper.visibleTabSpriteName;
            topLevelTabSprite.height = GUIHelper.activeTabSpriteHeight;
            topLevelTabSprite.depth = highDepth;
        }
    }

    /// <summary>
    /// Sends the announcements request only while loadFromNet is set; otherwise no indicator
    /// appears and the news section stays empty.
    /// </summary>
    private void FillOutNewsItems()
    {
        if (isNewsSectionFilled)
        {
            return;
        }

        if (GVar.Instance.loadFromNet)
        {
            parentScript.ShowNetLoadingIndicator();
            NetClient.SendCommand("GetLatestAnnouncements", 0);
        }
    }

    /// <summary>
    /// The indicator is hidden before the data check, so an empty response still clears it.
    /// Returning early leaves isNewsSectionFilled false, so the next visit to News asks again.
    /// </summary>
    private void PopulateNewsItems()
    {
        parentScript.HideNetLoadingIndicator();

        if (ServerGUIBridge.newsAnnouncements == null || ServerGUIBridge.newsAnnouncements.mainTopics == null || ServerGUIBridge.newsAnnouncements.mainTopics.Length < 1)
        {
            return;
        }

        GameObject newsClonable = newsSectionParent.transform.Find("NewsScroll/CloneableNewsItem").gameObject;
        newsClonable.SetActive(true);

        int height = 0;

        // Walks the topics from last to first, adding each item's height plus the gap to a running
        // total used as its y position. With two items of 300 and 200 and a gap of 40, item 1 sits
        // at 340 and item 0 at 580, so index 0 ends up highest.
        for (int i = ServerGUIBridge.newsAnnouncements.mainTopics.Length - 1; i >= 0; i--)
        {
            GameObject newsItem = NGUITools.AddChild(newsClonable.transform.parent.gameObject, newsClonable);
            // mainContents, secondaryContents and iconIds are read at the same index as
            // mainTopics. Icon ids are padded to two digits, so 7 gives "HD_news_image07".
            height += EditNewsItem(newsItem.transform, "News_" + i, ServerGUIBridge.newsAnnouncements.mainTopics[i], ServerGUIBridge.newsAnnouncements.mainContents[i], ServerGUIBridge.newsAnnouncements.secondaryContents[i], ("HD_news_image" + ServerGUIBridge.newsAnnouncements.iconIds[i].ToString("D2"))) + distanceBetweenNewsItems;
            newsItem.transform.localPosition = new Vector3(0f, height, 0f);
        }

        newsClonable.SetActive(false);

        newsClonable.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        // The flag requests one more scroll reset in Update on the next frame, after this one.
        doWeNewsSectionResetPosition = true;
        isNewsSectionFilled = true;
    }

    /// <summary>
    /// Fills one cloned news item, sizes its content background, and returns the vertical space it
    /// takes: the scaled background height plus the topic background height.
    /// </summary>
    private int EditNewsItem(Transform toEdit, string goName, string topic, string content, string additionalContent, string spriteName)
    {
        toEdit.Find("News Topic").GetComponent<UILabel>().text = topic;
        UILabel mainContentLabel =  toEdit.Find("News Content").GetComponent<UILabel>();
        mainContentLabel.text = content;
        // ProcessText makes the label work out its layout now, so its height below reflects the
        // new text.
        mainContentLabel.ProcessText();

        bool additionalContentEmpty = false;

        UILabel additionalContentLabel = toEdit.Find("News ContentExtra").GetComponent<UILabel>();
        // Extra content that is null or shorter than two characters is treated as empty, and the
        // extra label is left blank.
        if (additionalContent == null || additionalContent.Length < 2)
        {
            additionalContent = string.Empty;
            additionalContentLabel.text = string.Empty;
            additionalContentEmpty = true;
        }
        else
        {
            additionalContentLabel.text = additionalContent;
            additionalContentLabel.ProcessText();
            // Places the extra text below the main text: 4 units right and (height + fontSize)
            // down, so a 120-high label with font size 24 puts it 144 lower.
            additionalContentLabel.transform.localPosition = mainContentLabel.transform.localPosition + (new Vector3(4, -(mainContentLabel.height + mainContentLabel.fontSize)));
        }

        toEdit.Find("news image").GetComponent<UISprite>().spriteName = spriteName;

        UISprite newsContentBG = toEdit.Find("BG Content").GetComponent<UISprite>();

        if (additionalContentEmpty)
        {
            // Only the main text counts here: on the iPhone-height layout a 100-high label plus 30
            // padding gives 130, and the 154 minimum wins.
            newsContentBG.height = Mathf.Max(newsContentBGminHeight, mainContentLabel.height + newsContentBGSafetyZones);
        }
        else
        {
            // Main text, one line gap, padding and extra text: 120 + 24 + 60 + 80 gives 284, which
            // is below the 310 minimum on the larger layout.
            int goodHeight = mainContentLabel.height + mainContentLabel.fontSize + newsContentBGSafetyZones + additionalContentLabel.height;

            newsContentBG.height = Mathf.Max(newsContentBGminHeight, goodHeight);
        }

        if (AspectRatioHelper.IsUIRootIphoneHeight())
        {
            // On the iPhone-height layout the height is divided by the sprite's y scale. At scale
            // 0.5, a height of 200 becomes 400, which still displays as 200.
            newsContentBG.height = Mathf.RoundToInt(newsContentBG.height / newsContentBG.transform.localScale.y);
        }

        toEdit.name = goName;

        // Multiplying by the y scale again gives the height as displayed, so the caller spaces
        // items by what is seen.
        return Mathf.RoundToInt(newsContentBG.height * newsContentBG.transform.localScale.y) + toEdit.Find("BG Topic").GetComponent<UISprite>().height;
    }
}
