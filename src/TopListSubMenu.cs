/*
 * Runs an in-game leaderboard with two tabs: top players, global or by the user's country, and top
 * alliances, either by alliance rank or by war bullets for a chosen league and division. Server
 * replies come in through ServerGUIBridge listeners that only set dirty flags. Update reads those
 * flags and rebuilds the list for whichever tab is showing, so a reply for a hidden tab waits
 * until that tab is shown. List rows are cloned once from a "Position 01" template and then
 * refilled by wrap components. Context menus open under a clicked row and close on drag or on a
 * click elsewhere. Visiting a player saves the tab and scroll distance in GVar so the list can
 * restore them on return.
 */
using System;
using UnityEngine;

/// <summary>
/// Driven by inspector-bound public handlers. The base class supplies parentScript and calls the
/// PopulateSubMenu and DoAdditionalStepsAfterShowAnimationIsDone overrides. Listeners are
/// registered on populate and removed on close or before a visit.
/// </summary>
public class TopListSubMenu : SubMenuBase
{
    #region Public_Data_Feilds

    [Header("Button References")]
    public GameObject topPlayersButton; //button
    public GameObject topAlliancesButton; //button

    [Header("Tab References")]
    public GameObject topPlayersTab; //collider
    public GameObject topAlliancesTab; //collider
    /// <summary>
    /// War-bullets alliance list, built like the alliance tab but with 11 rows and its own wrap
    /// component.
    /// </summary>
    public GameObject topAlliancesBulletTab; //colider
    /// <summary>
    /// League stand panel. Its "Grid/Item0" template is cloned into rows named "League 00" to
    /// "League 04", and ParseLeagueNumberFromName later parses those names.
    /// </summary>
    public GameObject topAlliancesBulletLeagues; //colider

    [Header("Context Menu References")]
    public GameObject playerContextMenu; //collider
    public GameObject clonablePlayerContextMenuButton; //button
    public GameObject allianceContextMenu; //collider
    public GameObject clonableAllianceContextMenuButton; //button

    [Header("Player And Alliance Button References")]
    public GameObject globalButton; //button
    public GameObject localButton; //button
    public GameObject rankButton; //button
    public GameObject bulletsButton; //button

    [Header("Bullet Info References")]
    public GameObject bulletInfoPanel; //collider
    public UILabel bulletInfoHeaderLabel; //label
    public UILabel bulletInfoLabel; //label
    public UILabel bulletInfoPageLabel; //label
    /// <summary>
    /// Index i lights up for bullet info page i. Pages run 0 to 2.
    /// </summary>
    public GameObject[] scrollDotsSelected; //array of sprites that are on, not off

    [Header("No Results Parent")]
    public GameObject noResultsParent; //parent

    #endregion

    #region Private_Data_Fields

    /// <summary>
    /// Zero-based index into currentTopPlayersList, taken from the clicked row's rank label minus
    /// one. It is -1 until a row is chosen.
    /// </summary>
    private int selectedPlayerIndex = -1;

    private int selectedAllianceIndex = -1;

    /// <summary>
    /// Cycles through 0, 1, 2, wrapping in both directions. The info panel reopens on the last page
    /// viewed.
    /// </summary>
    private int currentBulletInfoPage = 0; //start with the first info

    private bool isPlayerContextMenuVisible = false;

    private bool isAllianceContextMenuVisible = false;

    /// <summary>
    /// Decides which dirty flag Update acts on. It must only change after SwapTabSelection has read
    /// it.
    /// </summary>
    private bool isTopPlayersShowing = true;

    private bool areWeShowingGlobalRanks = true;

    /// <summary>
    /// True shows the alliance rank list, false the war-bullets list. It is not reset when the menu
    /// reopens, so the last choice persists.
    /// </summary>
    private bool areWeShowingAllianceRank = true;

    /// <summary>
    /// 1-based league parsed from a league row name; -1 together with divisionToShow -1 asks the
    /// server for its default league. Divisions run 1 to 3.
    /// </summary>
    private int leagueToShow = -1;

    private int divisionToShow = -1;

    /// <summary>
    /// Screen position of the most recent touch or mouse release. The context menus take their
    /// horizontal position from it.
    /// </summary>
    private Vector2 lastTouchPostion;

    /// <summary>
    /// Set by the bridge listener callbacks and cleared by Update once the data has been drawn.
    /// </summary>
    private bool topPlayersListNeedsUpdate;

    private bool topAlliancesListNeedsUpdate;

    private bool playerRankNeedsUpdate;

    /// <summary>
    /// Reference taken from ServerGUIBridge when a reply is drawn. Context menu and visit handlers
    /// index into it with selectedPlayerIndex.
    /// </summary>
    private TopListItem[] currentTopPlayersList;

    private AllianceListMessage currentTopAlliancesList;

    /// <summary>
    /// Records whether the listeners are registered, so removal only runs once even though both
    /// closing and visiting call it.
    /// </summary>
    private bool topPlayersListenerAdded = false;

    private bool topAlliancesListenerAdded = false;

    /// <summary>
    /// Click debounce timestamp shared by all guarded handlers, so two quick clicks on different
    /// buttons also count as one.
    /// </summary>
    private float topListSubMenuLastClickTime = 0f;

    /// <summary>
    /// Rows are cloned once per component lifetime. Later replies only refill the existing rows.
    /// </summary>
    private bool isTopPlayerItemDuplicated = false;

    private bool isTopAlliancesItemDuplicated = false;

    private bool isTopAlliancesBulletItemDuplicated = false;

    /// <summary>
    /// Cached in Start. Update checks them for dragging, and StartVisitLoad reads the players
    /// scroll position.
    /// </summary>
    private UIScrollView topPlayersScroll;

    private UIScrollView topAlliancesScroll;

    private UIScrollView topAlliancesBulletsScroll;

    /// <summary>
    /// Division button currently showing the highlighted stand sprite. It is null until the first
    /// selection.
    /// </summary>
    private GameObject currentStand;
    
    /// <summary>
    /// Tab and button labels are localized only the first time the menu populates.
    /// </summary>
    private bool isLocalized = false;

    /// <summary>
    /// False until the first list reply is drawn. Until then
    /// DoAdditionalStepsAfterShowAnimationIsDone shows the loading indicator; afterwards each
    /// request shows it itself. Closing resets it.
    /// </summary>
    private bool hasFirstNetLoadCompleted = false;

    // The context menu sits below the clicked row; with two buttons they stand at +/- the button
    // offset and the background is the taller one.
    private Vector3 contextMenuOffset = new Vector3(0f, -90f, 0f);

    private Vector3 contextMenuButtonOffset = new Vector3(0f, 40f, 0f);

    /// <summary>
    /// Background heights for a menu with one button (100) and with two buttons (180).
    /// </summary>
    private int contextMenuBGHeight1 = 100;

    private int contextMenuBGHeight2 = 180;

    // Where the top players list stood before a visit, so the list scrolls back there on return.
    private Vector3 scrollListOriginalLocalPosition;

    /// <summary>
    /// The baseline is taken only once, after the first players list is drawn.
    /// </summary>
    private bool isScrollListOriginalLocalPositionSet = false;

    /// <summary>
    /// Ensures the scroll restore after a visit runs at most once per component lifetime.
    /// </summary>
    private bool isAutoScrollDoneAfterReturnFromVisit = false;

    #endregion

    #region Public_Methods

    void Start()
    {
        // Each tab object must have a UIScrollView, otherwise these stay null and the drag checks
        // in Update skip them.
        topPlayersScroll = topPlayersTab.GetComponent<UIScrollView>();
        topAlliancesScroll = topAlliancesTab.GetComponent<UIScrollView>();
        topAlliancesBulletsScroll = topAlliancesBulletTab.GetComponent<UIScrollView>();
    }

    // Update is called once per frame
    void Update()
    {
        //only set it once per update
        if (topPlayersListNeedsUpdate && isTopPlayersShowing)
        {
            // If the players tab is hidden, the flag stays set and the latest reply is drawn as
            // soon as the tab is shown again. Marking the first load here switches loading
            // indicator duties over to the request methods.
            hasFirstNetLoadCompleted = true;
            currentTopPlayersList = ServerGUIBridge.topList;
            PopulateTopPlayersList();

            topPlayersListNeedsUpdate = false;

            // The baseline is read one frame later. StartVisitLoad measures the current scroll
            // against it.
            if (!isScrollListOriginalLocalPositionSet)
            {
                isScrollListOriginalLocalPositionSet = true;
                StartCoroutine(WaitToSetScrollListOriginalLocalPosition(topPlayersScroll));
            }

            if (!isAutoScrollDoneAfterReturnFromVisit && GVar.Instance.shouldDoSomethingInMenuAfterBackFromVisit)
            {
                // The GVar flag is cleared here, not in PopulateSubMenu, so the restore happens
                // after the returning list is drawn. PopulateTopPlayersList has just moved the
                // list to the top, and the one-frame-delayed relative move then brings back the
                // saved offset.
                isAutoScrollDoneAfterReturnFromVisit = true;
                GVar.Instance.shouldDoSomethingInMenuAfterBackFromVisit = false;
                StartCoroutine(WaitToScrollToListItem(topPlayersScroll));
            }
        }

        // The own-rank row is refreshed only while the players tab is visible. Otherwise the flag
        // waits.
        if (playerRankNeedsUpdate && isTopPlayersShowing)
        {
            UpdatePlayersRank();
            playerRankNeedsUpdate = false;
        }
        
        if (topAlliancesListNeedsUpdate && !isTopPlayersShowing)
        {
            hasFirstNetLoadCompleted = true;
            // One reply field feeds both alliance views. Which list gets drawn depends on
            // areWeShowingAllianceRank when the reply is processed.
            currentTopAlliancesList = ServerGUIBridge.allianceListMessage;

            if (areWeShowingAllianceRank)
            {
                PopulateTopAlliancesList();     
            }
            else
            {       
                PopulateTopAlliancesBulletList();
            }

            topAlliancesListNeedsUpdate = false;
        }

        //used to adjust context menu pos
        if (Input.GetMouseButtonUp(0))
        {
            // The point is stored every frame a release happens, and the next context menu opened
            // uses the most recent one.
            lastTouchPostion = Pointer.Position(0);
        }

        //used to hide, dont know why it doesnt scroll correctly
        if (isAllianceContextMenuVisible || isPlayerContextMenuVisible)
        {
            //have to check to see if these are null because they have not loaded stuff yet
            if (topPlayersScroll != null && topPlayersScroll.isDragging)
            {
                // A drag on either list closes that list's menu so it does not float away from its
                // row.
                HidePlayerContextMenu();
            }

            if (topAlliancesScroll != null && topAlliancesScroll.isDragging)
            {
                HideAllianceContextMenu();
            }

            //close the conext menu by clicking elsewhere
            if (Input.GetMouseButtonUp(0) && UICamera.hoveredObject != null
                && UICamera.hoveredObject.transform.name != "Button - Info"
                && UICamera.hoveredObject.transform.name != "VisitButton"
                && UICamera.hoveredObject.transform.name != "ViewAlliance")
            {
                // A release over anything except the objects named "Button - Info", "VisitButton"
                // or "ViewAlliance" closes both menus. Releases over those three are left to their
                // own click handlers.
                HidePlayerContextMenu();
                HideAllianceContextMenu();
            }
        }
    }

    #endregion

    #region Private_Methods

    private void PopulateTopPlayersList()
    {
        // Activated on every reply because HideTabsAndContextMenus deactivates it on tab switches.
        topPlayersTab.SetActive(true);

        if (!isTopPlayerItemDuplicated)
        {
            // A count of 10 yields 9 clones, Position 02 to 10, plus the template: ten reusable
            // rows.
            GenerateEmptyListItems(topPlayersTab.transform, 10, "HD_alliance_row_BG_light");
            
            topPlayersTab.transform.Find("UIGrid").GetComponent<TopPlayersWrap>().SortBasedOnScrollMovement();

            isTopPlayerItemDuplicated = true;
        }
        
        //pass the updated list to the wrapper
        topPlayersTab.transform.Find("UIGrid").GetComponent<TopPlayersWrap>().SetTopListItems(currentTopPlayersList);

        //init them
        topPlayersTab.transform.Find("UIGrid").GetComponent<TopPlayersWrap>().InitTopPlayers();

        //move the scroll back to the top
        topPlayersTab.GetComponent<UIScrollView>().MoveAbsolute(new Vector3(0f, 0.01f, 0f));

        // Any reply that reaches here hides the indicator shown by the request methods.
        parentScript.HideNetLoadingIndicator();
    }

    private void UpdatePlayersRank()
    {
        // Fills the user's own rank row under the list from GVar user data and the bridge's
        // reported position.
        Transform playerOwnPos = topPlayersTab.transform.parent.Find("PlayerOwnPosition");
        playerOwnPos.gameObject.SetActive(true);
        topPlayersTab.transform.parent.Find("YourRank").gameObject.SetActive(true);

        // Stays empty unless the user is a war master. Otherwise it is an NGUI color code prefixed
        // to the name label.
        string colorHex = string.Empty;
        if (ServerGUIBridge.playerAndAllianceInfo != null && ServerGUIBridge.playerAndAllianceInfo.isWarMaster)
        {
            colorHex = ColorHelper.ColorToNguiHex(ColorHelper.warMasterForBlueBGColor);
            playerOwnPos.Find("PlayerHonoraryTitle").GetComponent<UILabel>().text = TextManager.GetText("WARMASTER");
            playerOwnPos.Find("Sprite (HD_hud_level_icon01)").GetComponent<UISprite>().spriteName = "HD_warMaster_XPbadge";
            // The war master badge needs a wider sprite (125) than the normal rank icon (84), so
            // the width is set in both branches.
            playerOwnPos.Find("Sprite (HD_hud_level_icon01)").GetComponent<UISprite>().width = 125;
        }
        else
        {
            playerOwnPos.Find("PlayerHonoraryTitle").GetComponent<UILabel>().text = string.Empty;
            playerOwnPos.Find("Sprite (HD_hud_level_icon01)").GetComponent<UISprite>().spriteName = "HD_hud2_playerRank01";
            playerOwnPos.Find("Sprite (HD_hud_level_icon01)").GetComponent<UISprite>().width = 84;
        }
        
        playerOwnPos.Find("PlayerName").GetComponent<UILabel>().text = colorHex + GVar.Instance.user.name;
        playerOwnPos.Find("PlayerRank").GetComponent<UILabel>().text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.battleRank);

        // A myPosition of -1 means the user has no placing, shown as "-". Any other value is shown
        // with space formatting.
        if (ServerGUIBridge.myPosition == -1)
        {
            playerOwnPos.Find("PlayerPosition").GetComponent<UILabel>().text = "-";
        }
        else
        {
            playerOwnPos.Find("PlayerPosition").GetComponent<UILabel>().text = StringHelper.GetSpaceToResourceAmount(ServerGUIBridge.myPosition);
        }

        playerOwnPos.Find("SomeNumber").GetComponent<UILabel>().text = GVar.Instance.user.level.ToString();

        // An allianceId of 0 means the user has no alliance. Its labels and sprites are blanked so
        // values from an earlier population do not linger.
        if (GVar.Instance.user.allianceId != 0)
        {
            playerOwnPos.Find("PlayerAlliance").GetComponent<UILabel>().text = GVar.Instance.user.allianceName;
            playerOwnPos.Find("PlayerTitle").GetComponent<UILabel>().text = LocalizationHelper.GetPlayerTitle(GVar.Instance.user.allianceStatus);
            playerOwnPos.Find("Sprite - AllianceFrame").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetAllianceFrameSmallSpriteName(GVar.Instance.user.allianceFrameNumber);
            playerOwnPos.Find("Sprite - Banner").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetAllianceBannerSpriteName(GVar.Instance.user.allianceBannerNumber);
        }
        else
        {
            playerOwnPos.Find("PlayerAlliance").GetComponent<UILabel>().text = string.Empty;
            playerOwnPos.Find("PlayerTitle").GetComponent<UILabel>().text = string.Empty;

            playerOwnPos.Find("Sprite - AllianceFrame").GetComponent<UISprite>().spriteName = string.Empty;
            playerOwnPos.Find("Sprite - Banner").GetComponent<UISprite>().spriteName = string.Empty;
        }
        
    }

    private void PopulateTopAlliancesList()
    {
        topAlliancesTab.SetActive(true);

        // The template's members label is localized before cloning so all 12 rows copy that text.
        // 12 yields Position 02 to 12 plus the template.
        if (!isTopAlliancesItemDuplicated)
        {
            //need to localize the number of members
            topAlliancesTab.transform.Find("UIGrid/Position 01/MembersText").GetComponent<UILabel>().text = TextManager.GetText("MEMBERS_CAPITAL_COLON");

            GenerateEmptyListItems(topAlliancesTab.transform, 12, "HD_alliance_row_BG_light");

            topAlliancesTab.transform.Find("UIGrid").GetComponent<TopAlliancesWrap>().SortBasedOnScrollMovement();

            isTopAlliancesItemDuplicated = true;
        }
        
        //pass the updated list to the wrapper
        topAlliancesTab.transform.Find("UIGrid").GetComponent<TopAlliancesWrap>().SetTopListItems(currentTopAlliancesList);

        //init them
        topAlliancesTab.transform.Find("UIGrid").GetComponent<TopAlliancesWrap>().InitTopAlliances(parentScript.asianFontLoader.LoadCorrectAsianFont());

        //move the scroll back to the top
        topAlliancesTab.GetComponent<UIScrollView>().MoveAbsolute(new Vector3(0f, 0.01f, 0f));

        parentScript.HideNetLoadingIndicator();
    }

    private void PopulateTopAlliancesBulletList()
    {
        // The league stand panel is shown together with the list because it picks which league the
        // list covers.
        topAlliancesBulletTab.SetActive(true);
        topAlliancesBulletLeagues.SetActive(true);

        if (!isTopAlliancesBulletItemDuplicated)
        {
            //need to localize the number of members
            topAlliancesBulletTab.transform.Find("UIGrid/Position 01/MembersText").GetComponent<UILabel>().text = TextManager.GetText("MEMBERS_CAPITAL_COLON");

            // 11 rows, using a war-list background for the even-numbered ones.
            GenerateEmptyListItems(topAlliancesBulletTab.transform, 11, "HD_warlist_row_light");

            topAlliancesBulletTab.transform.Find("UIGrid").GetComponent<TopAlliancesBulletWrap>().SortBasedOnScrollMovement();

            GameObject topLeague = topAlliancesBulletLeagues.transform.Find("Grid/Item0").gameObject;
            // Builds five league rows, "League 00" to "League 04", from the Item0 template. Row i
            // shows league sprite i + 1, matching the 1-based number ParseLeagueNumberFromName
            // returns.
            for (int i = 0; i < 5; i++)
            {
                GameObject imp = NGUITools.AddChild(topLeague.transform.parent.gameObject, topLeague);
                imp.name = "League " + i.ToString("D2");
                GUIHelper.ChangeToAsianFontIfNeeded(imp.transform.Find("Label - Title").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
                imp.transform.Find("Label - Title").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedLeagueTopLevelName(i);

                GUIHelper.ChangeToAsianFontIfNeeded(imp.transform.Find("Label - Divisions").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
                imp.transform.Find("Label - Divisions").GetComponent<UILabel>().text = TextManager.GetText("DIVISONS_COLON");

                imp.transform.Find("Sprite - Symbol").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetLeagueSpriteName(i + 1);

                // The fifth league has a single division. Its button 1 moves to button 3's
                // position, and buttons 2 and 3 are hidden. RequestRightAllianceTopList maps
                // league 5 to request number 12.
                if (i == 4)
                {
                    imp.transform.Find("Divisions/Button - Divisons 1").localPosition = imp.transform.Find("Divisions/Button - Divisons 3").localPosition;
                    imp.transform.Find("Divisions/Button - Divisons 2").gameObject.SetActive(false);
                    imp.transform.Find("Divisions/Button - Divisons 3").gameObject.SetActive(false);
                }

                int amountOfMovement = -368;
                if (AspectRatioHelper.IsUIRootIphoneHeight())
                {
                    amountOfMovement = -158;
                }
                // With movement -368, row i sits at template y + 368 * (i - 1). Row 0 is 368 below
                // the template, row 1 is on it, row 2 is 368 above. On iPhone-height roots the
                // step is 158.
                imp.transform.localPosition = topLeague.transform.localPosition - new Vector3(0, amountOfMovement * (i - 1));
            }
            // The template is hidden and only the five clones stay visible.
            topLeague.SetActive(false);

            isTopAlliancesBulletItemDuplicated = true;
        }
        
        // Only a reply with at least one alliance name refills the list. A null or empty reply
        // hides it and shows the localized no-results label.
        if (currentTopAlliancesList != null && currentTopAlliancesList.names != null && currentTopAlliancesList.names.Length > 0)
        {
            //pass the updated list to the wrapper
            topAlliancesBulletTab.transform.Find("UIGrid").GetComponent<TopAlliancesBulletWrap>().SetTopListItems(currentTopAlliancesList);

            //init them
            topAlliancesBulletTab.transform.Find("UIGrid").GetComponent<TopAlliancesBulletWrap>().InitTopAlliances(parentScript.asianFontLoader.LoadCorrectAsianFont());

            //move the scroll back to the top
            topAlliancesBulletTab.GetComponent<UIScrollView>().MoveAbsolute(new Vector3(0f, 0.01f, 0f));
        }
        else
        {
            topAlliancesBulletTab.SetActive(false);
            noResultsParent.SetActive(true);

            GUIHelper.ChangeToAsianFontIfNeeded(noResultsParent.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            noResultsParent.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("NO_ALLIANCES_IN_LEAGUE");
        }

        //make sure the first stand is properly set only if something has not been set
        if (leagueToShow < 0 && divisionToShow < 0)
        {
            Transform tempStand = topAlliancesBulletLeagues.transform.Find("Grid/League " + (currentTopAlliancesList.warLeague/3).ToString("D2") + "/Divisions/Button - Divisons " + ((currentTopAlliancesList.warLeague % 3) + 1));

            // If no such button is found, the current highlight is left unchanged.
            if (tempStand != null)
            {
                SwapLeagueStand(currentStand, tempStand.gameObject);
                currentStand = tempStand.gameObject;   
            }
        }

        parentScript.HideNetLoadingIndicator();
    }

    /// <summary>
    /// Clones the "UIGrid/Position 01" template amount - 1 times as Position 02 to Position amount.
    /// Even-numbered clones get the alternate background, and odd ones keep the template's.
    /// </summary>
    private void GenerateEmptyListItems(Transform tabParent, int amount, string alternateSpriteName)
    {
        //position 01 is always under the YourPosition GO on the top players
        GameObject firstPosition = tabParent.Find("UIGrid/Position 01").gameObject;
        // Incremented so the loop bound includes the last row number. With amount 10, i runs 2 to
        // 10.
        amount++;
        for (int i = 2; i < amount; i++)
        {
            GameObject imp = NGUITools.AddChild(firstPosition.transform.parent.gameObject, firstPosition);
            imp.name = "Position " + i.ToString("D2");

            // Each clone is placed at template y + 115 * (i - 1). For example, Position 03 lands
            // at template y + 230.
            imp.transform.localPosition = firstPosition.transform.localPosition - new Vector3(0, -115 * (i - 1)); //less hardcoded

            if (i % 2 == 0)
            {
                imp.transform.Find("Sprite - BG").GetComponent<UISprite>().spriteName = alternateSpriteName;
            }
        }
    }

    #endregion

    #region Override_Methods

    protected override void PopulateSubMenu()
    {
        //this is needed, otherwise it will mess up the swap tab (order might be diff than how designers set it up)
        isTopPlayersShowing = false;
        // With the flag forced to false, SwapTabSelection greys the alliances tab and highlights
        // the players tab, whatever state the menu was left in. The flag is then set to true to
        // match.
        SwapTabSelection();
        isTopPlayersShowing = true;

        ShowGlobalAndLocalButtons();
        HideTabsAndContextMenus();
        // Listeners are registered on every open. Close and StartVisitLoad remove them, and the
        // added flags make the removal safe to repeat.
        AddListenerForPlayersTopListUpdate();
        AddListenerForAlliancesTopListUpdate();

        // After a visit, the global or local choice saved by StartVisitLoad is restored. The GVar
        // flag itself is cleared in Update once the scroll has been restored.
        if (GVar.Instance.shouldDoSomethingInMenuAfterBackFromVisit)
        {
            if (GVar.Instance.backFromVisitTabFlag)
            {
                areWeShowingGlobalRanks = true;
            }
            else
            {
                areWeShowingGlobalRanks = false;    
            }
        }

        // No request is sent unless GVar.loadFromNet is set. In that case the list waits for a
        // reply that comes some other way.
        if (GVar.Instance.loadFromNet)
        {
            RequestRightPlayerTopList();    
        }

        // Syncs both button pairs with the stored modes even though the alliance pair is hidden
        // right away, so they are correct when that tab is shown.
        UpdateGlobalAndLocalButtons();
        UpdateAllianceRankAndWarBulletsButtons();

        HideAllianceRankAndWarBulletButtons();

        // Clears any division picked earlier, so the next war-bullets request asks for the default
        // league and the stand is taken from the reply.
        leagueToShow = -1;
        divisionToShow = -1;

        // The local ranking label has the user's country code appended after the localized text.
        if (!isLocalized)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(topPlayersButton.transform.Find("TabText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            topPlayersButton.transform.Find("TabText").GetComponent<UILabel>().text = TextManager.GetText("TOP_PLAYERS");

            GUIHelper.ChangeToAsianFontIfNeeded(topAlliancesButton.transform.Find("TabText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            topAlliancesButton.transform.Find("TabText").GetComponent<UILabel>().text = TextManager.GetText("TOP_ALLIANCES");

            GUIHelper.ChangeToAsianFontIfNeeded(globalButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            globalButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("GLOBAL_RANKING");

            GUIHelper.ChangeToAsianFontIfNeeded(localButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            localButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("LOCAL_RANKING_COLON") + GVar.Instance.user.countryCode;

            GUIHelper.ChangeToAsianFontIfNeeded(rankButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            rankButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("ALLIANCE_RANK");

            GUIHelper.ChangeToAsianFontIfNeeded(bulletsButton.transform.Find("Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            bulletsButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("WAR_BULLETS");
            
            GUIHelper.ChangeToAsianFontIfNeeded(topPlayersTab.transform.parent.Find("YourRank/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
            topPlayersTab.transform.parent.Find("YourRank/Label").GetComponent<UILabel>().text = TextManager.GetText("YOUR_RANK_COLON").ToUpper();

            isLocalized = true;
        }
    }

    protected override void DoAdditionalStepsAfterShowAnimationIsDone()
    {
        // Before the first reply has been drawn, the indicator is shown once the opening animation
        // ends. The Populate methods hide it again.
        if (!hasFirstNetLoadCompleted)
        {
            parentScript.ShowNetLoadingIndicator();
        }
    }

    #endregion

    #region Public_Called_From_Inspector

    public void CloseTopListClicked()
    {
        // Reset so the next opening shows the loading indicator again until fresh data arrives.
        // Removing the listeners stops late replies from setting flags while the menu is closed.
        hasFirstNetLoadCompleted = false;
        RemovePlayersTopListListenersIfNeeded();
        RemoveAlliancesTopListListenersIfNeeded();
        parentScript.HideNetLoadingIndicator();
        noResultsParent.SetActive(false);
        parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
    }

    public void TopListTabButtonClicked(GameObject caller)
    {
        // A click within the debounce window of any guarded button is ignored.
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        //check to make sure the top players tab is not showing and that it has been selected - order may change
        if (caller.name.Contains("1") && !isTopPlayersShowing)
        {
            // A caller name containing "1" means the players tab and "2" means the alliances tab.
            // Clicking the tab that is already active does nothing. SwapTabSelection reads
            // isTopPlayersShowing, so the flag is flipped only at the end of each branch.
            SwapTabSelection();
            HideTabsAndContextMenus();

            if (GVar.Instance.loadFromNet)
            {
                RequestRightPlayerTopList();
            }

            ShowGlobalAndLocalButtons();
            HideAllianceRankAndWarBulletButtons();
            noResultsParent.SetActive(false);
            isTopPlayersShowing = true;
        }
        //check to make sure the top players tab is showing and that top alliances has been selected - order may change
        else if (caller.name.Contains("2") && isTopPlayersShowing)
        {
            // The alliance list is not redrawn here. It appears when the requested reply reaches
            // Update while this tab is showing.
            SwapTabSelection();
            HideTabsAndContextMenus();

            if (GVar.Instance.loadFromNet)
            {
                RequestRightAllianceTopList();
                
                if (hasFirstNetLoadCompleted)
                {
                    parentScript.ShowNetLoadingIndicator();
                }
            }

            HideGlobalAndLocalButtons();
            ShowAllianceRankAndWarBulletButtons();
            isTopPlayersShowing = false;
        }
    }

    public void GlobalButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        // Acts only when switching modes, which flips the mode and sends a new request.
        if (!areWeShowingGlobalRanks)
        {
            SwitchBetweenGlobalAndLocal();           
        }
    }

    public void LocalButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        if (areWeShowingGlobalRanks)
        {
            SwitchBetweenGlobalAndLocal();
        }
    }

    public void AllianceRankButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        if (!areWeShowingAllianceRank)
        {
            // The war-bullets widgets are hidden at once. The rank list appears when the new reply
            // arrives.
            topAlliancesBulletTab.SetActive(false);
            topAlliancesBulletLeagues.SetActive(false);
            noResultsParent.SetActive(false);
            SwitchBetweenAllianceRankAndWarBullets();
        }
    }

    public void WarBulletsButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        if (areWeShowingAllianceRank)
        {
            // Only the rank list is hidden here. The war-bullets list and league panel are
            // activated when the reply is drawn.
            topAlliancesTab.SetActive(false);
            SwitchBetweenAllianceRankAndWarBullets();
        }
    }

    public void Division1Clicked(GameObject caller)
    {
        // The caller's grandparent is the league row, for example "League 02", which gives league
        // 3. Division 1 there leads to request number (3 - 1) * 3 + 0 = 6.
        leagueToShow = ParseLeagueNumberFromName(caller.transform.parent.parent.name);
        divisionToShow = 1;

        SelectLeagueViaStand(caller);
    }

    public void Division2Clicked(GameObject caller)
    {
        leagueToShow = ParseLeagueNumberFromName(caller.transform.parent.parent.name);
        divisionToShow = 2;

        SelectLeagueViaStand(caller);
    }

    public void Division3Clicked(GameObject caller)
    {
        leagueToShow = ParseLeagueNumberFromName(caller.transform.parent.parent.name);
        divisionToShow = 3;

        SelectLeagueViaStand(caller);
    }

    public void AllianceTopListWarBulletsInfoClicked()
    {
        // Opens on whatever page was viewed last and refreshes its texts and dots.
        bulletInfoPanel.SetActive(true);
        UpdateBulletInfo();
    }

    public void TopListPlayerInfoClicked(GameObject caller)
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        string objectName = caller.transform.parent.name;
        // The user's own row is named "PlayerOwnPosition", so this filter lets through only the
        // cloned list rows.
        if (objectName.StartsWith("Position"))
        {
            int oldSelectedPlayerIndex = selectedPlayerIndex;
           
            // The row's PlayerPosition label holds the 1-based rank, so rank 1 maps to index 0. An
            // index outside the current list is rejected and the previous selection is kept.
            selectedPlayerIndex = int.Parse(caller.transform.parent.Find("PlayerPosition").GetComponent<UILabel>().text) - 1;
            if (selectedPlayerIndex < 0 || selectedPlayerIndex >= currentTopPlayersList.Length)
            {
                Debug.Log("Player index " + selectedPlayerIndex + " isn't valid!");
                selectedPlayerIndex = oldSelectedPlayerIndex;
                return;
            }

            // Clicking the row whose menu is open closes it. Clicking any other row moves the menu
            // to that row.
            if (isPlayerContextMenuVisible && oldSelectedPlayerIndex == selectedPlayerIndex)
            {
                HidePlayerContextMenu();
            }
            else
            {   
                ShowPlayerContextMenu(caller.transform.position);
            }
        }
    }

    public void TopListAllianceInfoClicked(GameObject caller)
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        string objectName = caller.transform.parent.name;
        if (objectName.StartsWith("Position"))
        {
            int oldSelectedAllianceIndex = selectedAllianceIndex;

            selectedAllianceIndex = int.Parse(caller.transform.parent.Find("AlliancePosition").GetComponent<UILabel>().text) - 1;
            if (selectedAllianceIndex < 0 || selectedAllianceIndex >= currentTopAlliancesList.names.Length)
            {
                Debug.Log("Alliance index " + selectedAllianceIndex + " isn't valid!");
                selectedAllianceIndex = oldSelectedAllianceIndex;
                return;
            }

            if (isAllianceContextMenuVisible && oldSelectedAllianceIndex == selectedAllianceIndex)
            {
                HideAllianceContextMenu();
            }
            else
            {
                ShowAllianceContextMenu(caller.transform.position);
            }
        }
    }

    public void TopListVisitButtonClicked()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        // Uses the row chosen when the context menu last opened. Ids of 0 or below and the user's
        // own id are refused.
        long playerId = currentTopPlayersList[selectedPlayerIndex].id;
        if (playerId <= 0)
        {
            //not valid id
            Debug.Log("Not valid id!");
            return;
        }

        if (playerId == GVar.Instance.user.userID)
        {
            //probably should not happen
            Debug.Log("Cannot visit own base!");
            return;
        }

        // The fade time from the parent controller is the delay before the visit level loads.
        StartVisitLoad(parentScript.GetSceneChangeFadeInTime(), playerId); //goes back to the game state

    }

    public void TopListViewAlliance()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        // Opens alliance info for the selected player's alliance. An id of 0 means no alliance and
        // does nothing.
        long currentAllianceId = currentTopPlayersList[selectedPlayerIndex].allianceId;
        if (currentAllianceId != 0L)
        {
            parentScript.allianceInfoSubMenu.SetAllianceIdToShow(currentAllianceId);
            parentScript.ForceChangeStateToWithOutAnimation(InGameGUIController.InGameGUIState.AllianceInfo);
        }
    }

    public void TopListViewAllianceAlliance()
    {
        if (!GUIHelper.IsGoodClickTimeFor(ref topListSubMenuLastClickTime))
        {
            return;
        }

        // The ids array is indexed in parallel with names, which selectedAllianceIndex was checked
        // against.
        long currentAllianceId = currentTopAlliancesList.ids[selectedAllianceIndex];
        if (currentAllianceId != 0L)
        {
            parentScript.allianceInfoSubMenu.SetAllianceIdToShow(currentAllianceId);
            parentScript.ForceChangeStateToWithOutAnimation(InGameGUIController.InGameGUIState.AllianceInfo);
        }
    }

    public void CloseBulletInfoClicked()
    {
        bulletInfoPanel.SetActive(false);
    }

    public void NextBulletInfoText()
    {
        // Three pages: going forward from 2 wraps to 0, and going back from 0 wraps to 2.
        currentBulletInfoPage += 1;

        //reset back to beginning
        if (currentBulletInfoPage > 2)
        {
            currentBulletInfoPage = 0;
        }

        UpdateBulletInfo();
    }
    public void PreviousBulletInfoText()
    {
        currentBulletInfoPage -= 1;

        //wrap around to the last page
        if (currentBulletInfoPage < 0)
        {
            currentBulletInfoPage = 2;
        }

        UpdateBulletInfo();
    }

    #endregion
    
    #region Utility_Methods

    private void StartVisitLoad(float fadeTime, long playerId)
    {
        // Listeners are removed before leaving so replies during the visit are not queued into
        // this menu.
        RemovePlayersTopListListenersIfNeeded();
        RemoveAlliancesTopListListenersIfNeeded();

        GVar.Instance.shouldOpenMenuAfterVisit = true;
        // Tells the game to reopen the top list, with this tab and scroll state, when the visit
        // ends.
        GVar.Instance.backFromVisitInGameGUIState = InGameGUIController.InGameGUIState.TopList;

        GVar.Instance.shouldDoSomethingInMenuAfterBackFromVisit = true;
        GVar.Instance.backFromVisitTabFlag = areWeShowingGlobalRanks;
        // Negated so WaitToScrollToListItem can move by minus this value. For example, with a
        // baseline y of 100 and a current y of 400 the distance is -300, and on return the list
        // moves up by 300.
        GVar.Instance.scrollListPositionDistance = (topPlayersScroll.transform.localPosition.y - scrollListOriginalLocalPosition.y) * -1;

        parentScript.FadeInBlackClouds(true);

        StartCoroutine(parentScript.LoadVisitLevelAfterDelay(fadeTime, playerId));
    }

    private System.Collections.IEnumerator WaitToSetScrollListOriginalLocalPosition(UIScrollView scrollView)
    {
        // Waits one frame before taking the list's position as the scroll baseline.
        yield return null;
        scrollListOriginalLocalPosition = scrollView.transform.localPosition;
    }

    private System.Collections.IEnumerator WaitToScrollToListItem(UIScrollView scrollView)
    {
        yield return null;
        // Reapplies the saved offset one frame after the returning list was drawn and moved to the
        // top.
        scrollView.MoveRelative(new Vector3(0f, -GVar.Instance.scrollListPositionDistance, 0f));
    }

    private void SelectLeagueViaStand(GameObject newSelectionButton)
    {
        // The highlight moves and the list is hidden right away. The new list appears when the
        // requested reply is drawn.
        Debug.Log (leagueToShow + " " + divisionToShow);

        SwapLeagueStand(currentStand, newSelectionButton);
        currentStand = newSelectionButton;

        topAlliancesBulletTab.SetActive(false);

        RequestRightAllianceTopList();
    }

    private void SwapLeagueStand(GameObject oldButton, GameObject newButton)
    {
        // Both the button's normalSprite and its Background sprite are changed so hover and press
        // states return to the right look. A null button, as on the first selection, is skipped.
        if (oldButton != null)
        {
            oldButton.GetComponent<UIButton>().normalSprite = "league_stand_division";
            //The the active off the stand
            oldButton.transform.Find("Background").GetComponent<UISprite>().spriteName = "league_stand_division";
        }

        if (newButton != null)
        {
            newButton.GetComponent<UIButton>().normalSprite = "league_stand_division_current";
            newButton.transform.Find("Background").GetComponent<UISprite>().spriteName = "league_stand_division_current";
        }
    }

    private void PlayerTopListUpdated()
    {
        // Callbacks only set flags. The actual UI work happens in Update.
        topPlayersListNeedsUpdate = true;
    }

    private void AllianceTopListUpdated()
    {
        topAlliancesListNeedsUpdate = true;
    }

    private void PlayerRankUpdated()
    {
        playerRankNeedsUpdate = true;
    }

    private void AddListenerForPlayersTopListUpdate()
    {
        // Both player listeners are added and removed as a pair under one flag.
        ServerGUIBridge.AddListenerToPlayersTopListUpdated(PlayerTopListUpdated); 
        ServerGUIBridge.AddListenerToPlayerRankReceived(PlayerRankUpdated);
        topPlayersListenerAdded = true;
    }

    private void AddListenerForAlliancesTopListUpdate()
    {
        ServerGUIBridge.AddListenerToAlliancesTopListUpdated(AllianceTopListUpdated);
        topAlliancesListenerAdded = true;
    }

    private void RemovePlayersTopListListenersIfNeeded()
    {
        // Close and StartVisitLoad both call this. The flag makes a second call, or a call before
        // registering, a no-op.
        if (topPlayersListenerAdded) // extra protection
        {
            ServerGUIBridge.RemoveListenerFromPlayersTopListUpdated(PlayerTopListUpdated);
            ServerGUIBridge.RemoveListenerFromPlayerRankReceived(PlayerRankUpdated);
            topPlayersListenerAdded = false;
        }
    }

    private void RemoveAlliancesTopListListenersIfNeeded()
    {
        if (topAlliancesListenerAdded) // extra protection
        {
            ServerGUIBridge.RemoveListenerFromAlliancesTopListUpdated(AllianceTopListUpdated);
            topAlliancesListenerAdded = false;
        }
    }

    private void HideTabsAndContextMenus()
    {
        // Hides every list, the own-rank row and both menus. Each list reappears only when its
        // next reply is drawn.
        topPlayersTab.SetActive(false);
        topPlayersTab.transform.parent.Find("PlayerOwnPosition").gameObject.SetActive(false);
        topPlayersTab.transform.parent.Find("YourRank").gameObject.SetActive(false);

        topAlliancesTab.SetActive(false);
        topAlliancesBulletTab.SetActive(false);
        topAlliancesBulletLeagues.SetActive(false);

        HidePlayerContextMenu();
        HideAllianceContextMenu();
    }

    private void SwapTabSelection()
    {
        // Greys the tab that matches the current isTopPlayersShowing and highlights the other one.
        // Callers must flip the flag afterwards. Depth 13 places the active tab above the greyed
        // one at 12.
        UISprite currentTabSprite = null;
        UIButton currentTabButton = null;

        if (isTopPlayersShowing)
        {
            currentTabSprite = topPlayersButton.transform.Find("Background").GetComponent<UISprite>();
            currentTabButton = topPlayersButton.GetComponent<UIButton>();
        }
        else
        {
            currentTabSprite = topAlliancesButton.transform.Find("Background").GetComponent<UISprite>();
            currentTabButton = topAlliancesButton.GetComponent<UIButton>();
        }

        if (currentTabSprite != null)
        {
            currentTabButton.normalSprite = GUIHelper.transparentTabSpriteName;
            currentTabSprite.spriteName = GUIHelper.transparentTabSpriteName;

            currentTabSprite.height = GUIHelper.nonActiveTabSpriteHeight;
            currentTabSprite.depth = 12;
        }

        if (!isTopPlayersShowing)
        {
            currentTabSprite = topPlayersButton.transform.Find("Background").GetComponent<UISprite>();
            currentTabButton = topPlayersButton.GetComponent<UIButton>();
        }
        else
        {
            currentTabSprite = topAlliancesButton.transform.Find("Background").GetComponent<UISprite>();
            currentTabButton = topAlliancesButton.GetComponent<UIButton>();
        }

        if (currentTabSprite != null)
        {
            currentTabButton.normalSprite = GUIHelper.visibleTabSpriteName;
            currentTabSprite.spriteName = GUIHelper.visibleTabSpriteName;

            currentTabSprite.height = GUIHelper.activeTabSpriteHeight;
            currentTabSprite.depth = 13;
        }
    }

    private void SwitchBetweenGlobalAndLocal()
    {
        // The flag is flipped before the buttons are synced and the request is built, since both
        // read it.
        areWeShowingGlobalRanks = !areWeShowingGlobalRanks;
        UpdateGlobalAndLocalButtons();
        RequestRightPlayerTopList();
    }

    private void UpdateGlobalAndLocalButtons()
    {
        if (areWeShowingGlobalRanks)
        {
            // The button for the current mode is disabled, so only the other mode can be pressed.
            globalButton.GetComponent<UIButton>().isEnabled = false;
            localButton.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            globalButton.GetComponent<UIButton>().isEnabled = true;
            localButton.GetComponent<UIButton>().isEnabled = false;
        }
    }

    private void SwitchBetweenAllianceRankAndWarBullets()
    {
        areWeShowingAllianceRank = !areWeShowingAllianceRank;
        UpdateAllianceRankAndWarBulletsButtons();
        RequestRightAllianceTopList();
    }

    private void UpdateAllianceRankAndWarBulletsButtons()
    {
        if (areWeShowingAllianceRank)
        {
            // Same pattern: the bullets button is enabled while rank is shown, and the other way
            // round.
            bulletsButton.GetComponent<UIButton>().isEnabled = true;
            rankButton.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            bulletsButton.GetComponent<UIButton>().isEnabled = false;
            rankButton.GetComponent<UIButton>().isEnabled = true;
        }
    }

    private void RequestRightPlayerTopList()
    {
        if (areWeShowingGlobalRanks)
        {
            // Global rankings use the "Global" key, and local ones use the user's country code.
            NetClient.RequestPlayerTopList("Global");
        }
        else
        {
            NetClient.RequestPlayerTopList(GVar.Instance.user.countryCode);
        }

        if (hasFirstNetLoadCompleted)
        {
            parentScript.ShowNetLoadingIndicator();
        }
    }

    private void RequestRightAllianceTopList()
    {
        if (areWeShowingAllianceRank)
        {
            NetClient.SendCommand("RequestAllianceTopList", 0);
        }
        else
        {
            // The war request number is -1 for the server default, 12 for the single-division
            // fifth league, and otherwise (league - 1) * 3 + (division - 1). For example, league 2
            // division 3 gives 5, so leagues 1 to 4 cover 0 to 11.
            int finalNumber = 0;

            //box/stand from the top right
            if (leagueToShow < 0 && divisionToShow < 0)
            {
                finalNumber = -1; //default
            }
            //box/stand from the list
            else
            {
                if (leagueToShow == 5)
                {
                    finalNumber = 12;
                }
                else
                {
                    finalNumber = (leagueToShow - 1) * 3 + (divisionToShow - 1);
                }
            }

            Debug.Log("final Number: " + finalNumber);

            NetClient.SendCommand("RequestWarTopList", finalNumber);
        }

        // The no-results label is hidden until the new reply decides whether it is needed.
        noResultsParent.SetActive(false);

        if (hasFirstNetLoadCompleted)
        {
            parentScript.ShowNetLoadingIndicator();
        }
    }

    private void ShowGlobalAndLocalButtons()
    {
        // Hiding the shared parent hides both the global and local buttons.
        globalButton.transform.parent.gameObject.SetActive(true);
    }

    private void HideGlobalAndLocalButtons()
    {
        globalButton.transform.parent.gameObject.SetActive(false);
    }

    private void ShowAllianceRankAndWarBulletButtons()
    {
        bulletsButton.transform.parent.gameObject.SetActive(true);
    }

    private void HideAllianceRankAndWarBulletButtons()
    {
        bulletsButton.transform.parent.gameObject.SetActive(false);
    }

    private void ShowPlayerContextMenu(Vector3 pos)
    {
        isPlayerContextMenuVisible = true;

        playerContextMenu.SetActive(true);
        // The vertical position comes from the clicked row and the horizontal position from the
        // last release point converted to world space. The fixed local offset then drops the menu
        // below the row.
        playerContextMenu.transform.position = pos;
        Vector3 tempScreenToWorld = UICamera.currentCamera.ScreenToWorldPoint(lastTouchPostion);

        //keep the click on the same side as the menu
        playerContextMenu.transform.position = new Vector3(tempScreenToWorld.x, playerContextMenu.transform.position.y, playerContextMenu.transform.position.z);
        playerContextMenu.transform.localPosition = playerContextMenu.transform.localPosition + contextMenuOffset;
        // The menu's local x is clamped to at least -400 on iPhone-height roots and -860
        // otherwise, so it does not leave the left edge.
        if (AspectRatioHelper.IsUIRootIphoneHeight())
        {
            if (playerContextMenu.transform.localPosition.x < -400f)
            {
                //keep the context menu on the screen in iphone land
                playerContextMenu.transform.localPosition = new Vector3(-400f, playerContextMenu.transform.localPosition.y, playerContextMenu.transform.localPosition.z);
            }
        }
        else
        {
            if (playerContextMenu.transform.localPosition.x < -860f)
            {
                //keep the context menu on the screen in ipad land
                playerContextMenu.transform.localPosition = new Vector3(-860f, playerContextMenu.transform.localPosition.y, playerContextMenu.transform.localPosition.z);
            }
        }

        //decide what buttons to show
        if (currentTopPlayersList[selectedPlayerIndex].allianceId != 0)
        {
            if (currentTopPlayersList[selectedPlayerIndex].id == GVar.Instance.user.userID)
            {
                if (playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName) == null)
                {
                    //add the view alliance button
                    GUIHelper.CreateButtonForContextMenu(clonablePlayerContextMenuButton, GUIHelper.viewAllianceButtonName, "TopListViewAlliance", 
                        TextManager.GetText("BUTTON_ALLIANCE_INFO"), parentScript.asianFontLoader.LoadCorrectAsianFont());
                }
                // A single button is centred. A leftover visit button from an earlier row is
                // destroyed below.
                playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName).localPosition = Vector3.zero; //since only has one button

                //remove (if applicable) the visit button
                if (playerContextMenu.transform.Find(GUIHelper.visitButtonName) != null)
                {
                    Destroy(playerContextMenu.transform.Find(GUIHelper.visitButtonName).gameObject);
                }

                playerContextMenu.transform.Find("BG").GetComponent<UISprite>().height = contextMenuBGHeight1; //sets the size to not < two
            }
            else
            {
                if (playerContextMenu.transform.Find(GUIHelper.visitButtonName) == null)
                {
                    //add the visit button
                    GUIHelper.CreateButtonForContextMenu(clonablePlayerContextMenuButton, GUIHelper.visitButtonName, "TopListVisitButtonClicked",
                        TextManager.GetText("BUTTON_VISIT"), parentScript.asianFontLoader.LoadCorrectAsianFont());
                }
                playerContextMenu.transform.Find(GUIHelper.visitButtonName).localPosition = contextMenuButtonOffset; //since has two buttons

                if (playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName) == null)
                {
                    //add the view alliance
                    GUIHelper.CreateButtonForContextMenu(clonablePlayerContextMenuButton, GUIHelper.viewAllianceButtonName, "TopListViewAlliance", 
                        TextManager.GetText("BUTTON_ALLIANCE_INFO"), parentScript.asianFontLoader.LoadCorrectAsianFont());
                }
                playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName).localPosition = -contextMenuButtonOffset;

                playerContextMenu.transform.Find("BG").GetComponent<UISprite>().height = contextMenuBGHeight2; //sets the size to not < two
            }
        }
        else
        {
            if (playerContextMenu.transform.Find(GUIHelper.visitButtonName) == null)
            {
                //add the visit button
                GUIHelper.CreateButtonForContextMenu(clonablePlayerContextMenuButton, GUIHelper.visitButtonName, "TopListVisitButtonClicked",
                    TextManager.GetText("BUTTON_VISIT"), parentScript.asianFontLoader.LoadCorrectAsianFont());
            }
            playerContextMenu.transform.Find(GUIHelper.visitButtonName).localPosition = Vector3.zero; //since only has one button

            //remove (if applicable) the view alliance button
            if (playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName) != null)
            {
                Destroy(playerContextMenu.transform.Find(GUIHelper.viewAllianceButtonName).gameObject);
            }

            playerContextMenu.transform.Find("BG").GetComponent<UISprite>().height = contextMenuBGHeight1; //sets the size to not < two
        }
    }

    private void HidePlayerContextMenu()
    {
        // The visibility flag is reset along with the object so Update stops its close checks.
        playerContextMenu.SetActive(false);
        isPlayerContextMenuVisible = false;
    }

    private void ShowAllianceContextMenu(Vector3 pos)
    {
        isAllianceContextMenuVisible = true;

        allianceContextMenu.SetActive(true);
        allianceContextMenu.transform.position = pos;
        // Positioned the same way as the player menu, including the same left-edge clamps.
        Vector3 tempScreenToWorld = UICamera.currentCamera.ScreenToWorldPoint(lastTouchPostion);

        //keep the click on the same side as the menu
        allianceContextMenu.transform.position = new Vector3(tempScreenToWorld.x, allianceContextMenu.transform.position.y, allianceContextMenu.transform.position.z);
        allianceContextMenu.transform.localPosition = allianceContextMenu.transform.localPosition + contextMenuOffset;
        if (AspectRatioHelper.IsUIRootIphoneHeight())
        {
            if (allianceContextMenu.transform.localPosition.x < -400f)
            {
                //keep the context menu on the screen in iphone land
                allianceContextMenu.transform.localPosition = new Vector3(-400f, allianceContextMenu.transform.localPosition.y, allianceContextMenu.transform.localPosition.z);
            }
        }
        else
        {
            if (allianceContextMenu.transform.localPosition.x < -860f)
            {
                //keep the context menu on the screen in ipad land
                allianceContextMenu.transform.localPosition = new Vector3(-860f, allianceContextMenu.transform.localPosition.y, allianceContextMenu.transform.localPosition.z);
            }
        }
        
        //see if the view alliance button has already been added or not
        if (allianceContextMenu.transform.Find(GUIHelper.viewAllianceButtonName) == null)
        {
            //add the view alliance button
            GUIHelper.CreateButtonForContextMenu(clonableAllianceContextMenuButton, GUIHelper.viewAllianceButtonName, "TopListViewAllianceAlliance",
                TextManager.GetText("BUTTON_ALLIANCE_INFO"), parentScript.asianFontLoader.LoadCorrectAsianFont());
        }

        // Alliance rows always get just the alliance info button, created once and then reused.
        allianceContextMenu.transform.Find(GUIHelper.viewAllianceButtonName).localPosition = Vector3.zero; //since only has one button
        allianceContextMenu.transform.Find("BG").GetComponent<UISprite>().height = contextMenuBGHeight1; //sets the size to not < two
    }

    private void HideAllianceContextMenu()
    {
        allianceContextMenu.SetActive(false);
        isAllianceContextMenuVisible = false;
    }

    private int ParseLeagueNumberFromName(string leagueName)
    {
        // Parses the number after the space in a league row name and adds one. For example,
        // "League 03" gives league 4. It relies on the "League " + D2 names created in
        // PopulateTopAlliancesBulletList.
        return int.Parse(leagueName.Split(' ')[1]) + 1;
    }

    private void UpdateBulletInfo()
    {
        // Shows the page as "n/3", for example page index 1 is shown as "2/3". Only the dot whose
        // index equals the page is left active.
        bulletInfoPageLabel.text = (currentBulletInfoPage + 1) + "/3";
        GUIHelper.ChangeToAsianFontIfNeeded(bulletInfoLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
        bulletInfoLabel.text = LocalizationHelper.GetBulletInfoText(currentBulletInfoPage);
        GUIHelper.ChangeToAsianFontIfNeeded(bulletInfoHeaderLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
        bulletInfoHeaderLabel.text = LocalizationHelper.GetBulletInfoHeader(currentBulletInfoPage);

        for (int i = 0; i < scrollDotsSelected.Length; i++)
        {
            if (i == currentBulletInfoPage)
            {
                scrollDotsSelected[i].SetActive(true);
            }
            else
            {
                scrollDotsSelected[i].SetActive(false);
            }
        }
    }

    public void HandleAndroidBackButton()
    {
        // The Android back button closes the bullet info panel first if it is open, and otherwise
        // closes the whole menu.
        if (bulletInfoPanel.activeSelf)
        {
            CloseBulletInfoClicked();
        }
        else
        {
            CloseTopListClicked();
        }
    }

    #endregion
}
