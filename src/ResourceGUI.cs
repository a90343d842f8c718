/*
 * Sets up the scene for one base map and then reacts to shared state on every frame. Start reads
 * trip flags on GVar.Instance and picks one of three paths. It can load a local save, rebuild a
 * replay from stored data, or send a server request whose reply later sets
 * GVar.Instance.netLoaded. Whichever path runs, DelayedStart builds the scene over several frames.
 * It reads the terrain layout, places buildings through AddBuildingToScene or AddBuilding, and
 * refreshes terrain-dependent visuals. Update and OnGUI poll static flags set elsewhere and pass
 * them on to popups, and delayedStartRun marks when live scene changes may be applied.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class ResourceGUI : MonoBehaviour
{
    /// <summary>
    /// Prefab references are set in the Inspector. GetPrefabByType maps each building and
    /// decoration type to one of the fields from allianceBuildingPrefab onward.
    /// civilianControllerPrefab is only used by DelayedStart, and only when it is assigned and the
    /// map is neither a battle nor a replay.
    /// </summary>
    public GameObject civilianControllerPrefab;
    public GameObject allianceBuildingPrefab;
    public GameObject aaBatteryPrefab;
    public GameObject aaMinePrefab;
    public GameObject apMinePrefab;
    public GameObject atGunPrefab;
    public GameObject atMinePrefab;
    public GameObject barracksPrefab;
    public GameObject bunkerPrefab;
    public GameObject constructionYardPrefab;
    public GameObject reservePrefab;
    public GameObject sniperTowerPrefab;
    public GameObject hangarPrefab;
    public GameObject hqPrefab;
    public GameObject militaryAcademyPrefab;
    public GameObject mortarPrefab;
    public GameObject oilWellPrefab;
    public GameObject supplyDepotPrefab;
    public GameObject supplyFactoryPrefab;
    public GameObject technologyCenterPrefab;
    public GameObject turretPrefab;
    public GameObject vaultPrefab;
    public GameObject vehicleFactoryPrefab;
    public GameObject eliteBarracksPrefab;
    public GameObject teslaPrefab;
    public GameObject researchCenterPrefab;
    public GameObject singlePlayerBuildingSmallW;
    public GameObject singlePlayerBuildingSmallS;
    public GameObject singlePlayerBuildingLargeW;
    public GameObject singlePlayerBuildingLargeS;
    public GameObject decorationRock01;
    public GameObject decorationRock02;
    public GameObject decorationRuins01;
    public GameObject decorationTree01;
    public GameObject decorationTree02;
    public GameObject decorationTree03;
    public GameObject decorationTree04;
    public GameObject decorationTreeStump01;
    public GameObject decorationBlackFlag;
    public GameObject decorationFlagAustralia;
    public GameObject decorationFlagBrazil;
    public GameObject decorationFlagCanada;
    public GameObject decorationFlagChina;
    public GameObject decorationFlagFinland;
    public GameObject decorationFlagFrance;
    public GameObject decorationFlagGermany;
    public GameObject decorationFlagHongkong;
    public GameObject decorationFlagItaly;
    public GameObject decorationFlagJapan;
    public GameObject decorationFlagKorea;
    public GameObject decorationFlagNetherlands;
    public GameObject decorationFlagRussia;
    public GameObject decorationFlagSingapore;
    public GameObject decorationFlagSpain;
    public GameObject decorationFlagSweden;
    public GameObject decorationFlagSwitzerland;
    public GameObject decorationFlagTaiwan;
    public GameObject decorationFlagThailand;
    public GameObject decorationFlagUK;
    public GameObject decorationFlagUSA;
    public GameObject decorationBasketball;
    public GameObject decorationFountain;
    public GameObject decorationLightpost;
    public GameObject decorationObelisk;
    public GameObject decorationSign01;
    public GameObject decorationSkeleton;
    public GameObject decorationSkull;
    public GameObject decorationSoldierStatue;
    public GameObject decorationToilet;
    public GameObject decorationTorch;
    public GameObject decorationWindbag;
    public GameObject decorationChickenFlag;
    public GameObject empMinePrefab;
    private OilWell testPump;
    private SupplyFactory testFactory;
    private GameObject oilpumpGO;
    private GameObject supplyfactoryGO;
    private Rect oilButtonPos;
    private Rect supplyButtonPos;
    /// <summary>
    /// When true, DelayedStart fills a base that has no loaded data with a dense fixed grid of
    /// buildings instead of the clean-start layouts. AddBuilding then also skips attaching harvest
    /// buttons and bubbles.
    /// </summary>
    private bool isMaxBuildingCountTest = false;
    /// <summary>
    /// Static so other components can read it. It becomes true once base data for this scene
    /// exists: the result of the local save load, after replay setup, or when the server reply
    /// arrives in Update. Start resets it. DelayedStart checks it together with returningToOwnBase
    /// to choose between rebuilding stored buildings and placing a fixed layout.
    /// </summary>
    public static bool isSaveFileLoaded = false;
    private float debugSaveFileSendTimer = 0.0f;
    private bool wasPaused = false;
    /// <summary>
    /// Set by the tutorial clean start in DelayedStart. The next Update opens the tutorial UI and
    /// clears it.
    /// </summary>
    private bool requestTutorialStart = false;
    /// <summary>
    /// Inspector switch. When set, DelayedStart logs each building's map cell, recomputed from its
    /// world position, so placements can be checked.
    /// </summary>
    public bool debugBuildingPositions = false;
    /// <summary>
    /// Exit-path meshes at the map edges. ReadBaseBlockMap addresses indexes 0 to 7, so the array
    /// needs eight entries. The exit texture is read and replaced only through element 0's shared
    /// material.
    /// </summary>
    public GameObject[] exitAreas;
    WorldCreator3 worldCreator = null;
    SceneChangeCircleAnimation sceneChangeCircleAnimation = null;
    /// <summary>
    /// Set as the last step of Start, after the mode has been chosen and any load request has been
    /// sent.
    /// </summary>
    public bool startIsRun = false;
    /// <summary>
    /// showNoInternet and showServerNotAvailable are set by Start when the first connection cannot
    /// be made. Update then shows the matching popup on every frame, and either one also holds back
    /// the connection-lost popup.
    /// </summary>
    private bool showNoInternet = false;
    private bool showServerNotAvailable = false;
    /// <summary>
    /// Becomes true near the end of DelayedStart. Before that, Update only adds server-sent
    /// destroyables to the base data. Afterwards it also creates their scene objects through
    /// worldCreator.
    /// </summary>
    private bool delayedStartRun = false;
    /// <summary>
    /// Cleared by the second button of the out-of-sync box in OnGUI. After that, out-of-sync
    /// messages are no longer drawn by this component.
    /// </summary>
    private bool processOutOfSyncs = true;
    /// <summary>
    /// The camera on the object tagged SecondCamera, found in Start. When the scene was entered
    /// from the main menu, Update disables it and its UICamera once, and guiCameraDeactivated keeps
    /// that to a single time.
    /// </summary>
    public Camera guiCamera = null;
    /// <summary>
    /// Looked up only when coming from the main menu. Every popup call through it is guarded by the
    /// same comingFromMainMenu check.
    /// </summary>
    public MainNew mainNew = null;
    public bool guiCameraDeactivated = false;
    /// <summary>
    /// Buildings hidden during editing, keyed by GameObject name. The reference is kept here
    /// because GameObject.Find does not return inactive objects, so a hidden building could not be
    /// found again by its name.
    /// </summary>
    Dictionary<string, GameObject> buildingHideDictionary = new Dictionary<string, GameObject>();
    /// <summary>
    /// Stops OnGUI from scheduling more than one RetryLogin from this component while the
    /// locked-user state lasts.
    /// </summary>
    private bool doLoginRetry = false;
    /// <summary>
    /// Holds GVar.Instance.timestamp as it was when InitReplay ran.
    /// </summary>
    public DateTime replayInitTimestamp;
    /// <summary>
    /// Time of the last pause, in UTC. OnApplicationPause compares against it on resume.
    /// ResetPauseTime moves it to now, so the next check measures from that call.
    /// </summary>
    private DateTime pauseTime = DateTime.MinValue;
    /// <summary>
    /// Static, so its value lasts across scene loads within the process. DelayedStart therefore
    /// starts FuseBindings only the first time it completes.
    /// </summary>
    static private bool runOnce = true;

    public void ResetPauseTime()
    {
        pauseTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Lets other scripts wait until DelayedStart has finished before they touch scene objects.
    /// </summary>
    public bool isDelayedStartRun()
    {
        return delayedStartRun;
    }

    /// <summary>
    /// Decides how this scene gets its data. Paths that already have their data start DelayedStart
    /// at once: replay, returning to a base in memory, and local saves. Paths that ask the server
    /// only send the request. Update then starts DelayedStart when GVar.Instance.netLoaded arrives.
    /// Trip flags on GVar.Instance are cleared partly here and partly in DelayedStart.
    /// </summary>
    void Start()
    {
        Debug.Log("ResourceGUI: Start");
        isSaveFileLoaded = false;

        // Restores normal game speed in case the previous scene left time slowed or stopped.
        if (Time.timeScale != 1.0f)
        {
            Time.timeScale = 1.0f;
        }

        Offers.deactivateOffersUI();

        // worldCreator is needed later. DelayedStart uses it for LoadDestroyables and
        // AddDestroyables, and Update uses it to create destroyables live.
        GameObject worldCreatorGameObj = GameObject.FindGameObjectWithTag("WorldCreator");

        if (worldCreatorGameObj != null)
        {
            worldCreator = worldCreatorGameObj.GetComponent<WorldCreator3>();
        }

        // The scene transition animation. When it exists, DelayedStart sets its netLoaded to
        // signal that loading has finished.
        GameObject sceneChangeCircleAnimationGameObj = GameObject.FindGameObjectWithTag("LooneyToonsCircle");

        if (sceneChangeCircleAnimationGameObj != null)
        {
            sceneChangeCircleAnimation = sceneChangeCircleAnimationGameObj.GetComponent<SceneChangeCircleAnimation>();
        }

        // The MainLogic object exists only when the game was entered through the main menu, so
        // MainNew is looked up only then.
        if (GVar.Instance.comingFromMainMenu)
        {
            mainNew = (GameObject.Find("MainLogic").GetComponent<MainNew>());
        }

        // Requires an object tagged SecondCamera that carries a Camera component.
        guiCamera = GameObject.FindGameObjectWithTag("SecondCamera").GetComponent<Camera>();

        // Global state is initialised first. The stored volumes are then applied on top of it when
        // their PlayerPrefs keys exist; otherwise GVar's values stay.
        GVar.Instance.Init();

        if (PlayerPrefs.HasKey(PlayerPrefsKeys.musicVolume))
        {
            GVar.Instance.musicVolume = PlayerPrefs.GetFloat(PlayerPrefsKeys.musicVolume);
        }

        if (PlayerPrefs.HasKey(PlayerPrefsKeys.sfxVolume))
        {
            GVar.Instance.sfxVolume = PlayerPrefs.GetFloat(PlayerPrefsKeys.sfxVolume);
        }

        // No travel, replay or network flag is set, so this is a standalone offline start. Game
        // data is reloaded from CSV, and both sides get fixed starting resources: 750 coins, 750
        // supplies and 500 medals, plus 0 alliance money for the player.
        if (!GVar.Instance.goingToBattle && !GVar.Instance.goingToWarBattle && !GVar.Instance.goingToRevengeBattle && !GVar.Instance.returningToOwnBase && !GVar.Instance.loadFromNet && !GVar.Instance.goingToReplay)
        {
            GVar.Instance.LoadCsvAndForceInit();
            GVar.Instance.user.coins = 750;
            GVar.Instance.user.supplies = 750;
            GVar.Instance.user.allianceMoney = 0;
            GVar.Instance.user.medals = 500;
            GVar.Instance.enemyUser.coins = 750;
            GVar.Instance.enemyUser.supplies = 750;
            GVar.Instance.enemyUser.medals = 500;
        }

        // The map mode is set from the trip flags in this order. A battle flag therefore overrides
        // returningToOwnBase when both are set, and all three battle kinds use EnemyHq.
        if (GVar.Instance.returningToOwnBase)
        {
            GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
        }

        if (GVar.Instance.goingToBattle)
        {
            GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.EnemyHq);
        }

        if (GVar.Instance.goingToWarBattle)
        {
            GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.EnemyHq);
        }

        if (GVar.Instance.goingToRevengeBattle)
        {
            Debug.Log("GOING TO REVENGE BATTLE");
            GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.EnemyHq);
        }

        // Server path. Each branch either sends a load request and waits for Update to see
        // netLoaded, or starts DelayedStart directly. The direct start happens for a replay or for
        // a base already in memory.
        if (GVar.Instance.loadFromNet)
        {
            // A single-player level is requested by user name and level name. The forced name and
            // the battle flag are one-shot and are cleared once the request is sent.
            if (GVar.Instance.singlePlayerBattle)
            {
                NetClient.LoadSinglePlayerLevel(GVar.Instance.user.name, GVar.Instance.forceLoadEnemyName);
                GVar.Instance.forceLoadEnemyName = null;
                GVar.Instance.goingToBattle = false;
            }
            else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
            {
                // Replay data is already stored in the player's base, so no server load is needed
                // and both DelayedStart coroutines start right away.
                InitReplay();
                isSaveFileLoaded = true;
                StartCoroutine(DelayedStart());
                StartCoroutine(ControllerHelper.inGameGUIController.DelayedStart());
            }
            else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq)
            {
                // A visit loads the other player's save by the stored visitPlayerId.
                NetClient.LoadSaveFileWithUserId(GVar.Instance.visitPlayerId, "Visit", false, 0, DateTime.MinValue);
            }
            else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
            {
                Debug.Log("Multiplayer");

                // Revenge battles are free. Other multiplayer searches pay the find-next-enemy
                // price in coins once the request has been sent.
                bool shouldTakeCoins = true;

                // The opponent is chosen in this order: a forced name, then a war battle, then
                // revenge, then a random opponent. Revenge looks up the stored enemy id together
                // with their attack time, rebuilt from ticks. Each branch clears the flag it
                // consumed, so a later scene load does not repeat the search.
                if (GVar.Instance.forceLoadEnemyName != null)
                {
                    NetClient.LoadSaveFile(GVar.Instance.user.name, GVar.Instance.forceLoadEnemyName);
                    GVar.Instance.forceLoadEnemyName = null;
                }
                else if (GVar.Instance.goingToWarBattle)
                {
                    System.Console.WriteLine("Going to war battle");
                    NetClient.LoadSaveFile(GVar.Instance.user.name, "randomWar");
                    GVar.Instance.goingToWarBattle = false;
                }
                else if (GVar.Instance.goingToRevengeBattle)
                {
                    Debug.Log("Going to revenge battle");
                    NetClient.LoadSaveFileWithUserId(GVar.Instance.revengeEnemyId, "Revenge", false, 0, new DateTime(GVar.Instance.revengeEnemyAttackTicks));
                    GVar.Instance.goingToRevengeBattle = false;
                    shouldTakeCoins = false;
                }
                else
                {
                    NetClient.LoadSaveFile(GVar.Instance.user.name, "random");
                    GVar.Instance.goingToBattle = false;
                }

                if (shouldTakeCoins && !GVar.Instance.singlePlayerBattle && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
                {
                    // The price comes from GetPriceOfFindNextEnemy at the moment of the search and
                    // is charged through the player's UseResource.
                    GameResource searchCost = new GameResource(GVar.Instance.GetPriceOfFindNextEnemy(), GameResource.ResourceType.Coins);
                    GVar.Instance.user.UseResource(searchCost);
                }
            }
            else if (!GVar.Instance.returningToOwnBase && !NetClient.IsConnected())
            {
                // Only carrier data or LAN reachability counts as online. Being unreachable sets
                // showNoInternet, a failed Connect sets showServerNotAvailable, and Update turns
                // either into a popup.
                bool hasInternetConnection = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;

                if (hasInternetConnection)
                {
                    bool didConnect = NetClient.Connect();

                    if (didConnect)
                    {
                        // CSV checksums are sent right after connecting, before the player's own
                        // save is requested.
                        NetClient.CheckCsvData(CSVCheckAndUpdateFiles.CalculateCheckSums());

                        // With useNewUserIdLoading the save is requested by numeric id plus
                        // additionalId; otherwise it is requested by name. Update writes a newly
                        // assigned id to PlayerPrefs once the reply arrives.
                        if(GVar.Instance.useNewUserIdLoading)
                        {
                            NetClient.LoadSaveFileWithUserId(GVar.Instance.userId, GVar.Instance.user.name, true, GVar.Instance.additionalId, DateTime.MinValue);
                        }
                        else
                        {
                            NetClient.LoadSaveFile(GVar.Instance.userToLoadFromServer, GVar.Instance.userToLoadFromServer, true);
                        }
                    }
                    else
                    {
                        showServerNotAvailable = true;
                    }
                }
                else
                {
                    showNoInternet = true;
                }
            }
            else
            {
                // This branch runs when already connected or when returning home, and it reuses
                // the base in memory. returningToOwnBase is forced true because isSaveFileLoaded
                // is false here. DelayedStart rebuilds existing buildings only when one of the two
                // is set.
                GVar.Instance.returningToOwnBase = true;
                ResourceGUI.isSaveFileLoaded = false;
                StartCoroutine(DelayedStart());
                StartCoroutine(ControllerHelper.inGameGUIController.DelayedStart());
            }
        }
        else
        {
            // Offline replay. The local reconstruction is the same as on the server path, but
            // DelayedStart is started below by the shared offline code.
            if(GVar.Instance.goingToReplay && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
            {
                InitReplay();
                ResourceGUI.isSaveFileLoaded = true;
            }
            else if (!GVar.Instance.doCleanStart && !GVar.Instance.doDevCleanStart && !GVar.Instance.returningToOwnBase)
            {
                // CSV data is reloaded only for the own base. Load's second argument is true when
                // an enemy map is being loaded. Clean starts and returns skip the load, and
                // DelayedStart then places buildings itself.
                if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
                {
                    Debug.Log("Init CSV");
                    GVar.Instance.LoadCsvAndForceInit();
                }
                
                ResourceGUI.isSaveFileLoaded = GVar.Instance.saveSystem.Load(null, GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq);
            }

            // Offline paths start the scene build at once and clear every one-shot trip flag,
            // since no server reply will follow.
            StartCoroutine(DelayedStart());
            GVar.Instance.goingToBattle = false;
            GVar.Instance.goingToWarBattle = false;
            GVar.Instance.goingToReplay = false;
            GVar.Instance.goingToRevengeBattle = false;
        }

        startIsRun = true;
    }

    /// <summary>
    /// Started by DelayedStart when the player's country code is missing. It fetches an external
    /// IP-echo page and keeps the text after the first ':' up to the next '&lt;'. The result is
    /// logged and, during a server session, sent with NetClient.SendIP. Request errors are only
    /// logged.
    /// </summary>
    public IEnumerator CheckIP()
    {
        WWW myExtIPWWW = new WWW("http://checkip.dyndns.org");

        if (myExtIPWWW == null)
        {
            yield break;
        }

        // Yielding the WWW object suspends the coroutine until the request has finished.
        yield return myExtIPWWW;

        if (string.IsNullOrEmpty(myExtIPWWW.error))
        {
            string myExtIP = myExtIPWWW.text;
            myExtIP = myExtIP.Substring(myExtIP.IndexOf(":") + 1);
            myExtIP = myExtIP.Substring(0, myExtIP.IndexOf("<"));

            Debug.Log("IP: " + myExtIP);

            if (GVar.Instance.loadFromNet)
            {
                NetClient.SendIP(myExtIP);
            }
        }
        else
        {
            Debug.Log("Error getting ip: " + myExtIPWWW.error);
        }
    }

    public float GetTimeSinceLevelLoad()
    {
        return Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Rebuilds both sides of a stored battle from the ReplayObject chosen by playReplayId. The
    /// defender goes into new enemyBase and enemyUser objects, and the attacker into a new
    /// replayPlayerBase. Lists are sorted after copying, so their order depends on ids, indexes or
    /// card types rather than on storage order. If no replay object is found, all three objects
    /// stay new and empty.
    /// </summary>
    private void InitReplay()
    {
        Debug.Log("Going to Replay: " + GVar.Instance.playerBase.playReplayId);

        replayInitTimestamp = GVar.Instance.timestamp;

        ReplayObject replayObject = GVar.Instance.playerBase.GetReplayObject(GVar.Instance.playerBase.playReplayId);

        GVar.Instance.enemyBase = new Base();
        GVar.Instance.enemyUser = new User();
        GVar.Instance.replayPlayerBase = new Base();

        if (replayObject != null)
        {
            //BaseBuildings

            GVar.Instance.enemyBase.baseBuildings = new List<BuildingBase>();

            // timeDifference is the gap between now and the moment the replay was recorded. Adding
            // it to each set timer keeps the timer at the same distance from the start. For
            // example, an upgrade recorded to finish 30 minutes after recording still finishes 30
            // minutes after now. DateTime.MinValue marks an unset timer and is left alone, because
            // shifting it would make it look set.
            for (int i = 0; i < replayObject.targetBaseBuildings.Count; i++)
            {
                BuildingBase copyBuilding = Base.CopyBuilding(replayObject.targetBaseBuildings[i]);
                TimeSpan timeDifference = GVar.Instance.timestamp - replayObject.replayStartedDateTime;

                if (copyBuilding.lastTimeHarvested != DateTime.MinValue)
                {
                    copyBuilding.lastTimeHarvested = copyBuilding.lastTimeHarvested.Add(timeDifference);
                }

                if (copyBuilding.upgradeCompletedTime != DateTime.MinValue)
                {
                    copyBuilding.upgradeCompletedTime = copyBuilding.upgradeCompletedTime.Add(timeDifference);
                }

                if (copyBuilding.upgradeStartedTime != DateTime.MinValue)
                {
                    copyBuilding.upgradeStartedTime = copyBuilding.upgradeStartedTime.Add(timeDifference);
                }

                if (copyBuilding.buildingCompletedTime != DateTime.MinValue)
                {
                    copyBuilding.buildingCompletedTime = copyBuilding.buildingCompletedTime.Add(timeDifference);
                }

                if (copyBuilding.buildingStartedTime != DateTime.MinValue)
                {
                    copyBuilding.buildingStartedTime = copyBuilding.buildingStartedTime.Add(timeDifference);
                }

                if (copyBuilding.boostCompletedTime != DateTime.MinValue)
                {
                    copyBuilding.boostCompletedTime = copyBuilding.boostCompletedTime.Add(timeDifference);
                }

                if (copyBuilding.boostStartedTime != DateTime.MinValue)
                {
                    copyBuilding.boostStartedTime = copyBuilding.boostStartedTime.Add(timeDifference);
                }

                GVar.Instance.enemyBase.baseBuildings.Add(copyBuilding);
            }

            // Buildings are sorted by id first. Then each one's battle stats are initialised for
            // this replay.
            GVar.Instance.enemyBase.baseBuildings.Sort(delegate (BuildingBase a, BuildingBase b)
            { return a.id.CompareTo(b.id); });

            for (int i = 0; i < GVar.Instance.enemyBase.baseBuildings.Count; i++)
            {
                GVar.Instance.enemyBase.baseBuildings[i].battleStats.InitializeForBattle(GVar.Instance.enemyBase.baseBuildings[i]);
            }

            //BaseDestroyables
            GVar.Instance.enemyBase.baseDestroyables = new List<DestroyableBase>();

            for (int i = 0; i < replayObject.targetBaseDestroyables.Count; i++)
            {
                GVar.Instance.enemyBase.baseDestroyables.Add(Base.CopyDestroyable(replayObject.targetBaseDestroyables[i]));
            }

            GVar.Instance.enemyBase.baseDestroyables.Sort(delegate (DestroyableBase a, DestroyableBase b)
            { return a.id.CompareTo(b.id); });

            //BaseUnitLevels
            GVar.Instance.enemyBase.currentUnitLevels = new Base.UnitLevelsEntry[replayObject.targetCurrentUnitLevels.Length];
            for (int i = 0; i < GVar.Instance.enemyBase.currentUnitLevels.Length; i++)
            {
                GVar.Instance.enemyBase.currentUnitLevels[i] = new Base.UnitLevelsEntry(replayObject.targetCurrentUnitLevels[i]);
            }

            //Base terrain
            GVar.Instance.enemyBase.terrainType = replayObject.targetTerrainType;

            //Enemyuser
            GVar.Instance.enemyUser.coins = replayObject.targetCoins;
            // The defender's coins, supplies and alliance money come from the recording. Medals
            // are not set here and keep the new User's value.
            GVar.Instance.enemyUser.supplies = replayObject.targetSupplies;
            GVar.Instance.enemyUser.allianceMoney = replayObject.targetAllianceMoney;

            // DelayedStart passes this layout name to ReadBaseBlockMap in ReplayHq mode.
            GVar.Instance.enemyUser.currentLayout = replayObject.targetCurrentLayout;

            //PlayerBase
            GVar.Instance.replayPlayerBase.baseUnits = new List<UnitBase>();
            for (int i = 0; i < replayObject.attackerBaseUnits.Count; i++)
            {
                GVar.Instance.replayPlayerBase.baseUnits.Add(Base.CopyUnitBase(replayObject.attackerBaseUnits[i]));
            }

            GVar.Instance.replayPlayerBase.baseUnits.Sort(delegate (UnitBase a, UnitBase b)
            { return a.id.CompareTo(b.id); });

            //Unitslots
            GVar.Instance.replayPlayerBase.unitSlots = new List<Base.UnitSlot>();
            for (int i = 0; i < replayObject.attackerUnitSlots.Count; i++)
            {
                GVar.Instance.replayPlayerBase.unitSlots.Add(new Base.UnitSlot(replayObject.attackerUnitSlots[i]));
            }

            // Unit slots and card slots are ordered by their index field. Units are ordered by id
            // and battle cards by card type.
            GVar.Instance.replayPlayerBase.unitSlots.Sort(delegate (Base.UnitSlot a, Base.UnitSlot b)
            { return a.index.CompareTo(b.index); });

            //RequestSlot
            GVar.Instance.replayPlayerBase.requestUnitSlot = new Base.RequestUnitSlot(replayObject.attackerRequestUnitSlot);

            //BattleCards
            GVar.Instance.replayPlayerBase.baseBattleCards = new List<BattleCardBase>();
            for (int i = 0; i < replayObject.attackerBaseBattleCards.Count; i++)
            {
                GVar.Instance.replayPlayerBase.baseBattleCards.Add(Base.CopyBattleCard(replayObject.attackerBaseBattleCards[i]));
            }

            GVar.Instance.replayPlayerBase.baseBattleCards.Sort(delegate (BattleCardBase a, BattleCardBase b)
            { return a.cardType.CompareTo(b.cardType); });

            //Cardslots
            GVar.Instance.replayPlayerBase.cardSlots = new List<Base.CardSlot>();
            for (int i = 0; i < replayObject.attackerCardSlots.Count; i++)
            {
                GVar.Instance.replayPlayerBase.cardSlots.Add(new Base.CardSlot(replayObject.attackerCardSlots[i]));
            }

            GVar.Instance.replayPlayerBase.cardSlots.Sort(delegate (Base.CardSlot a, Base.CardSlot b)
            { return a.index.CompareTo(b.index); });

            //BaseUnitLevels
            GVar.Instance.replayPlayerBase.currentUnitLevels = new Base.UnitLevelsEntry[replayObject.attackerCurrentUnitLevels.Length];
            for (int i = 0; i < GVar.Instance.replayPlayerBase.currentUnitLevels.Length; i++)
            {
                GVar.Instance.replayPlayerBase.currentUnitLevels[i] = new Base.UnitLevelsEntry(replayObject.attackerCurrentUnitLevels[i]);
            }

            //BaseBattleCardLevels
            GVar.Instance.replayPlayerBase.currentBattleCardLevels = new Base.BattleCardLevelsEntry[replayObject.attackerCurrentBattleCardLevels.Length];
            for (int i = 0; i < GVar.Instance.replayPlayerBase.currentBattleCardLevels.Length; i++)
            {
                GVar.Instance.replayPlayerBase.currentBattleCardLevels[i] = new Base.BattleCardLevelsEntry(replayObject.attackerCurrentBattleCardLevels[i]);
            }
        }
    }

    /// <summary>
    /// Runs every frame and consumes one-shot flags set elsewhere. Messages and one-shot flags are
    /// cleared once handled, so each fires once. State flags such as showNoInternet or the
    /// connection checks are re-applied on every frame.
    /// </summary>
    void Update()
    {
        // The Google Games player id is sent at most once per process through a static flag. The
        // flag is set on the first logged-in check even when the id is too short to send.
        if (!GoogleGamesAgent.googleIdSent)
        {
            if (GoogleGamesAgent.IsPlayerLoggedIn())
            {
                string result = GoogleGamesAgent.GetPlayerIdentifier();
                if (result.Length > 1)
                {
                    NetClient.SendGameCenterID(result);
                }

                GoogleGamesAgent.googleIdSent = true;
            }
        }

        if (firstTime)
        {
            firstTime = false;
        }

        if (GVar.Instance.comingFromMainMenu && !guiCameraDeactivated)
        {
            guiCamera.transform.GetComponent<UICamera>().enabled = false;
            guiCamera.enabled = false;
            guiCameraDeactivated = true;
        }

        // Advances global game state each frame, using GVar's own timestamp.
        GVar.Instance.Update(GVar.Instance.timestamp);

        if (requestTutorialStart)
        {
            ControllerHelper.inGameGUIController.ShowTutorial(true);
            requestTutorialStart = false;
        }

        // Server-sent destroyables arrive as parallel arrays (ids, x, y, type) that share one
        // index. Each one is added to the base data, and its scene object is created only once
        // DelayedStart has finished. The message is then cleared so it is handled only once.
        if (ServerGUIBridge.newDestroyablesMessage != null)
        {
            for (int i = 0; i < ServerGUIBridge.newDestroyablesMessage.ids.Length; i++)
            {
                Debug.Log("Create new destroyable");

                Vector2i pos = new Vector2i(ServerGUIBridge.newDestroyablesMessage.x[i], ServerGUIBridge.newDestroyablesMessage.y[i]);
                GVar.Instance.playerBase.AddDestroyable((DestroyableBase.DestroyableType)ServerGUIBridge.newDestroyablesMessage.type[i], ServerGUIBridge.newDestroyablesMessage.ids[i], pos);

                if (delayedStartRun)
                {
                    worldCreator.CreateDestroyable(GVar.Instance.playerBase.GetDestroyableWithId(ServerGUIBridge.newDestroyablesMessage.ids[i]));
                }
            }

            ServerGUIBridge.newDestroyablesMessage = null;
        }

        // This is the server reply to the load requested in Start. netLoaded is cleared at once,
        // so this block runs once per reply. The scene is built only if none of these came back:
        // locked, under attack, outdated, banned or personal break. OnGUI reports those states
        // instead.
        if (GVar.Instance.loadFromNet && GVar.Instance.netLoaded)
        {
            isSaveFileLoaded = true;
            GVar.Instance.netLoaded = false;

            if (GVar.Instance.loadFromNet && !GVar.Instance.lockedUserConnecting && !GVar.Instance.attackedUserConnecting && !GVar.Instance.olderVersionThanServer && !GVar.Instance.bannedUserConnecting && !GVar.Instance.personalBreakActive)
            {
                // A stored value of "0" is the default when the key is missing and means no id has
                // been saved yet. In that case the server-assigned userId and additionalId are
                // written to PlayerPrefs and saved immediately.
                string storedUserId = PlayerPrefs.GetString(PlayerPrefsKeys.userId, "0");
                if (GVar.Instance.useNewUserIdLoading && storedUserId.Equals("0"))
                {
                    Debug.Log("Save new user ID: " + GVar.Instance.userId);
                    PlayerPrefs.SetString(PlayerPrefsKeys.userId, GVar.Instance.userId.ToString());

                    Debug.Log("Save new additionalId: " + GVar.Instance.additionalId);
                    PlayerPrefs.SetString(PlayerPrefsKeys.additionalId, GVar.Instance.additionalId.ToString());

                    PlayerPrefs.Save();
                }

                StartCoroutine(DelayedStart());
                StartCoroutine(ControllerHelper.inGameGUIController.DelayedStart());
            }
        }

        // Donated troops are always added to the base and the flag is always cleared. A
        // notification is shown only when donation details came with it. The count shown is the
        // unit size for the donated size level.
        if (NetClient.troopDonateReceived)
        {
            if (ServerGUIBridge.troopDonationData != null)
            {
                UnitBase.UnitType type = (UnitBase.UnitType)ServerGUIBridge.troopDonationData.unitType;
                int amount = GVar.Instance.GetUnitSizeAtLevel(type, ServerGUIBridge.troopDonationData.sizeLevel);
                string notificationText = string.Format(TextManager.GetText("YOU_RECEIVED_UNITS"), amount, LocalizationHelper.GetLocalizedUnitType(type), ServerGUIBridge.troopDonationData.donatorName);

                ControllerHelper.inGameGUIController.ShowPositiveNotificationText(notificationText, typeof(InGameGUIController).Name, ColorHelper.AlliancePopupText);
            }

            GVar.Instance.playerBase.AddDonatedTroopsToBase();

            NetClient.troopDonateReceived = false;
        }

        // Applied only on the own base. getAllianceJoinBonus is cleared afterwards, so the bonus
        // is received once.
        if (GVar.Instance.user.getAllianceJoinBonus && !GVar.Instance.user.allianceJoinBonusGot && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            GVar.Instance.user.ReceiveAllianceJoinBonus();
            GVar.Instance.user.getAllianceJoinBonus = false;
        }

        // The reconnect countdown belongs to NetClient and only runs down during server sessions.
        if (GVar.Instance.loadFromNet)
        {
            NetClient.reconnectTimer -= Time.deltaTime;
        }

        // The inactivity and personal-break popups wait until base editing is back in Normal mode.
        // The sync-error logout does not wait.
        if (GVar.Instance.tooLongInactive && ControllerHelper.touchClicker.GetBaseEditorMode() == BaseEditorMode.Normal)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetTooLongInactiveAction();
        }

        if (GVar.Instance.syncErrorLogOut)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetSyncErrorLogoutAction();
        }

        if (GVar.Instance.personalBreakJustActivated && ControllerHelper.touchClicker.GetBaseEditorMode() == BaseEditorMode.Normal)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetPersonalBreakJustActivatedAction();
        }

        // These are the connection failures found in Start. They are shown on every frame, on
        // whichever popup the scene has: the main-menu one or the in-game one.
        if (showNoInternet)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.ShowNotConnectedToInternet();
            }
            else
            {
                ControllerHelper.inGameGUIController.finishWithMedalsPopup.ShowNotConnectedToInternet();
            }
        }
        else if (showServerNotAvailable)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.ShowCouldNotConnect();
            }
            else
            {
                ControllerHelper.inGameGUIController.finishWithMedalsPopup.ShowCouldNotConnect();
            }
        }

        // A lost connection is reported only when no other offline reason is already being shown,
        // so a single popup explains the state.
        if (GVar.Instance.loadFromNet && ControllerHelper.touchClicker.GetBaseEditorMode() == BaseEditorMode.Normal)
        {
            bool isConnected = NetClient.IsConnected();

            if (!isConnected 
                && !GVar.Instance.tooLongInactive 
                && !GVar.Instance.syncErrorLogOut
                && !showServerNotAvailable 
                && !showNoInternet 
                && !GVar.Instance.lockedUserConnecting
                && !GVar.Instance.attackedUserConnecting
                && !GVar.Instance.olderVersionThanServer
                && !GVar.Instance.personalBreakJustActivated)
            {
                if (GVar.Instance.comingFromMainMenu)
                {
                    mainNew.infoPopup.SetConnectionLostAction();
                }
                else
                {
                    ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetConnectionLostAction();
                }
            }
        }

        // maintenanceTimer starts at 60, so the warning appears on the first frame after a
        // maintenance notice. It then repeats each time the timer passes 60 seconds again. The
        // number shown is whole minutes left, truncated, so 14.7 minutes shows as 14.
        if (ServerGUIBridge.maintenanceTriggered)
        {
            maintenanceTimer += Time.deltaTime;

            if (maintenanceTimer > 60.0f)
            {
                ControllerHelper.inGameGUIController.ShowRedNotificationText(String.Format(TextManager.GetText("SERVER_MAINTENANCE_IN"), ((int)(ServerGUIBridge.maintenanceTime - System.DateTime.UtcNow).TotalMinutes).ToString("D1")), typeof(InGameGUIController).Name);
                maintenanceTimer = 0.0f;
            }
        }

        // Shown only on the own base, in the basic GUI state, and while neither tutorial popup is
        // visible.
        if (ServerGUIBridge.differentGameCenterGameFound 
            && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq 
            && ControllerHelper.inGameGUIController.GetCurrentState() == InGameGUIController.InGameGUIState.Basic
            && !ControllerHelper.tutorialGUI.additionalinfoPopupVisible
            && !ControllerHelper.tutorialGUI.infoPopupVisible)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.ShowOldGameCenterGameFound();
        }
    }

    /// <summary>
    /// Clears the shared buildings-added flag. The next scene then does not see this scene's value
    /// before its own DelayedStart sets it.
    /// </summary>
    void OnDestroy()
    {
        GVar.Instance.resourceGuiDelayedBuildingsAdded = false;
    }

    /// <summary>
    /// Maps a building or decoration type to its Inspector prefab. Any type without a case falls
    /// back to vehicleFactoryPrefab, so it is instantiated with the vehicle factory model.
    /// </summary>
    public GameObject GetPrefabByType(Base.BuildingType type)
    {
        switch (type)
        {
            case Base.BuildingType.AABattery:
                return aaBatteryPrefab;
            case Base.BuildingType.AAMine:
                return aaMinePrefab;
            case Base.BuildingType.AllianceBuilding:
                return allianceBuildingPrefab;
            case Base.BuildingType.APMine:
                return apMinePrefab;
            case Base.BuildingType.ATGun:
                return atGunPrefab;
            case Base.BuildingType.ATMine:
                return atMinePrefab;
            case Base.BuildingType.Barracks:
                return barracksPrefab;
            case Base.BuildingType.Bunker:
                return bunkerPrefab;
            case Base.BuildingType.ConstructionYard:
                return constructionYardPrefab;
            case Base.BuildingType.Reserve:
                return reservePrefab;
            case Base.BuildingType.SniperTower:
                return sniperTowerPrefab;
            case Base.BuildingType.Hangar:
                return hangarPrefab;
            case Base.BuildingType.HQ:
                return hqPrefab;
            case Base.BuildingType.OilWell:
                return oilWellPrefab;
            case Base.BuildingType.SupplyDepot:
                return supplyDepotPrefab;
            case Base.BuildingType.SupplyFactory:
                return supplyFactoryPrefab;
            case Base.BuildingType.Vault:
                return vaultPrefab;
            case Base.BuildingType.VehicleFactory:
                return vehicleFactoryPrefab;
            case Base.BuildingType.TechnologyCenter:
                return technologyCenterPrefab;
            case Base.BuildingType.Turret:
                return turretPrefab;
            case Base.BuildingType.Mortar:
                return mortarPrefab;
            case Base.BuildingType.SinglePlayerBuildingSmallW:
                return singlePlayerBuildingSmallW;
            case Base.BuildingType.SinglePlayerBuildingSmallS:
                return singlePlayerBuildingSmallS;
            case Base.BuildingType.SinglePlayerBuildingLargeW:
                return singlePlayerBuildingLargeW;
            case Base.BuildingType.SinglePlayerBuildingLargeS:
                return singlePlayerBuildingLargeS;
            case Base.BuildingType.DecorationRock01:
                return decorationRock01;
            case Base.BuildingType.DecorationRock02:
                return decorationRock02;
            case Base.BuildingType.DecorationRuins01:
                return decorationRuins01;
            case Base.BuildingType.DecorationTree01:
                return decorationTree01;
            case Base.BuildingType.DecorationTree02:
                return decorationTree02;
            case Base.BuildingType.DecorationTree03:
                return decorationTree03;
            case Base.BuildingType.DecorationTree04:
                return decorationTree04;
            case Base.BuildingType.DecorationTreeStump01:
                return decorationTreeStump01;
            case Base.BuildingType.DecorationBlackFlag:
                return decorationBlackFlag;
            case Base.BuildingType.DecorationFlagAustralia:
                return decorationFlagAustralia;
            case Base.BuildingType.DecorationFlagBrazil:
                return decorationFlagBrazil;
            case Base.BuildingType.DecorationFlagCanada:
                return decorationFlagCanada;
            case Base.BuildingType.DecorationFlagChina:
                return decorationFlagChina;
            case Base.BuildingType.DecorationFlagFinland:
                return decorationFlagFinland;
            case Base.BuildingType.DecorationFlagFrance:
                return decorationFlagFrance;
            case Base.BuildingType.DecorationFlagGermany:
                return decorationFlagGermany;
            case Base.BuildingType.DecorationFlagHongkong:
                return decorationFlagHongkong;
            case Base.BuildingType.DecorationFlagItaly:
                return decorationFlagItaly;
            case Base.BuildingType.DecorationFlagJapan:
                return decorationFlagJapan;
            case Base.BuildingType.DecorationFlagKorea:
                return decorationFlagKorea;
            case Base.BuildingType.DecorationFlagNetherlands:
                return decorationFlagNetherlands;
            case Base.BuildingType.DecorationFlagRussia:
                return decorationFlagRussia;
            case Base.BuildingType.DecorationFlagSingapore:
                return decorationFlagSingapore;
            case Base.BuildingType.DecorationFlagSpain:
                return decorationFlagSpain;
            case Base.BuildingType.DecorationFlagSweden:
                return decorationFlagSweden;
            case Base.BuildingType.DecorationFlagSwitzerland:
                return decorationFlagSwitzerland;
            case Base.BuildingType.DecorationFlagTaiwan:
                return decorationFlagTaiwan;
            case Base.BuildingType.DecorationFlagThailand:
                return decorationFlagThailand;
            case Base.BuildingType.DecorationFlagUK:
                return decorationFlagUK;
            case Base.BuildingType.DecorationFlagUSA:
                return decorationFlagUSA;
            case Base.BuildingType.DecorationBasketball:
                return decorationBasketball;
            case Base.BuildingType.DecorationFountain:
                return decorationFountain;
            case Base.BuildingType.DecorationLightpost:
                return decorationLightpost;
            case Base.BuildingType.DecorationObelisk:
                return decorationObelisk;
            case Base.BuildingType.DecorationSign01:
                return decorationSign01;
            case Base.BuildingType.DecorationSkeleton:
                return decorationSkeleton;
            case Base.BuildingType.DecorationSkull:
                return decorationSkull;
            case Base.BuildingType.DecorationSoldierStatue:
                return decorationSoldierStatue;
            case Base.BuildingType.DecorationToilet:
                return decorationToilet;
            case Base.BuildingType.DecorationTorch:
                return decorationTorch;
            case Base.BuildingType.DecorationWindbag:
                return decorationWindbag;
            case Base.BuildingType.DecorationChickenFlag:
                return decorationChickenFlag;
            case Base.BuildingType.EMPMine:
                return empMinePrefab;
            case Base.BuildingType.EliteBarracks:
                return eliteBarracksPrefab;
            case Base.BuildingType.Tesla:
                return teslaPrefab;
            case Base.BuildingType.ResearchCenter:
                return researchCenterPrefab;

            default:
                return vehicleFactoryPrefab;
        }
    }

    /// <summary>
    /// Reports whether a building type uses an animated model. Only SupplyFactory returns true;
    /// every other listed or unlisted type returns false.
    /// </summary>
    public bool GetBuildingAnimation(Base.BuildingType type)
    {
        switch (type)
        {
            case Base.BuildingType.AABattery:
                return false;
            case Base.BuildingType.AAMine:
                return false;
            case Base.BuildingType.AllianceBuilding:
                return false;
            case Base.BuildingType.APMine:
                return false;
            case Base.BuildingType.ATGun:
                return false;
            case Base.BuildingType.ATMine:
                return false;
            case Base.BuildingType.Barracks:
                return false;
            case Base.BuildingType.Bunker:
                return false;
            case Base.BuildingType.ConstructionYard:
                return false;
            case Base.BuildingType.Reserve:
                return false;
            case Base.BuildingType.SniperTower:
                return false;
            case Base.BuildingType.Hangar:
                return false;
            case Base.BuildingType.HQ:
                return false;
            case Base.BuildingType.OilWell:
                return false;
            case Base.BuildingType.SupplyDepot:
                return false;
            case Base.BuildingType.SupplyFactory:
                return true;
            case Base.BuildingType.Vault:
                return false;
            case Base.BuildingType.VehicleFactory:
                return false;
            case Base.BuildingType.TechnologyCenter:
                return false;
            case Base.BuildingType.Turret:
                return false;
            case Base.BuildingType.Mortar:
                return false;
            case Base.BuildingType.EMPMine:
                return false;
            case Base.BuildingType.EliteBarracks:
                return false;
            case Base.BuildingType.Tesla:
                return false;
            case Base.BuildingType.ResearchCenter:
                return false;

            default:
                return false;
        }
    }

    /// <summary>
    /// Builds the scene over several frames, yielding between heavy steps. When coming from the
    /// menu it updates mainNew.gameLoadingPercent to 60, 70, 85 and then 100. It reads the path
    /// map, places buildings from the loaded base or from a fixed layout, and then sets up battle
    /// or replay, terrain visuals, the grid and services. The one-shot clean and return flags are
    /// cleared here, so a later load does not repeat them.
    /// </summary>
    IEnumerator DelayedStart()
    {
        System.GC.Collect();

        if (GVar.Instance.comingFromMainMenu)
        {
            mainNew.gameLoadingPercent = 60;
        }

        yield return null;

        // Clean starts always use the default layout name, and ReadBaseBlockMap reads that layout
        // for the own base.
        if (GVar.Instance.doCleanStart || GVar.Instance.doDevCleanStart)
        {
            GVar.Instance.user.currentLayout = "default_level";
        }

        // Enemy, visit and replay views read the other player's layout; the own base reads the
        // player's layout.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq)
        {
            ReadBaseBlockMap(GVar.Instance.enemyUser.currentLayout);
        }
        else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
        {
            ReadBaseBlockMap(GVar.Instance.enemyUser.currentLayout);
        }
        else
        {
            ReadBaseBlockMap(GVar.Instance.user.currentLayout);
        }

        if (GVar.Instance.comingFromMainMenu)
        {
            mainNew.gameLoadingPercent = 70;
        }

        yield return null;

        // Offline only: gift bags are set up, and the list of per-layout random seeds is extended
        // to one seed per base layout. Existing seeds are kept. With 3 stored seeds and 5 layouts,
        // for example, two new seeds are appended for indexes 3 and 4.
        if (!GVar.Instance.loadFromNet)
        {
            GVar.Instance.InitGiftBagsIfNeeded();

            BaseLayout[] baseLayouts = GVar.Instance.GetAllBaseLayouts();

            if (baseLayouts != null)
                if (GVar.Instance.user.baseLayoutRandomSeeds.Count < baseLayouts.Length)
                {
                    System.Random rand = new System.Random();
                    for (int i = GVar.Instance.user.baseLayoutRandomSeeds.Count; i < baseLayouts.Length; i++)
                    {
                        GVar.Instance.user.baseLayoutRandomSeeds.Add(rand.Next());
                    }
                }
        }

        // This branch runs when a base exists (save loaded or returning home) and this is not a
        // clean start. Every stored building is instantiated from its saved position, followed by
        // destroyables and, except in EnemyHq, units.
        if ((isSaveFileLoaded || GVar.Instance.returningToOwnBase) && !GVar.Instance.doCleanStart && !GVar.Instance.doDevCleanStart)
        {
            if (GVar.Instance.wasJustInBattle)
            {
                GVar.Instance.wasJustInBattle = false;
            }

            BuildingBase[] bb = GVar.Instance.GetCurrentBase().GetBuildingsArray();
            UnitBase[] unitBase = GVar.Instance.GetCurrentBase().GetUnitsArray();

            for (int i = 0; i < bb.Length; i++)
            {
                AddBuildingToScene(bb[i]);
            }

            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.gameLoadingPercent = 85;
            }

            yield return null;

            worldCreator.LoadDestroyables();

            GVar.Instance.resourceGuiDelayedBuildingsAdded = true;

            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.gameLoadingPercent = 100;
            }

            yield return null;

            // Units are skipped in EnemyHq. Elsewhere, each unit is placed with the building given
            // by its trainingBuildingId.
            if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq)
            {
                for (int i = 0; i < unitBase.Length; i++)
                {
                    GVar.Instance.AddMovingUnitToBarrack(unitBase[i], unitBase[i].trainingBuildingId, true);
                }
            }

            //ensure correct ordering of unit slots because otherwise trouble will happen
            if (GVar.Instance.playerBase != null)
                if (GVar.Instance.playerBase.unitSlots != null && GVar.Instance.playerBase.cardSlots != null)
                {
                    GVar.Instance.playerBase.unitSlots.Sort(delegate (Base.UnitSlot a, Base.UnitSlot b)
                    { return a.index.CompareTo(b.index); });

                    GVar.Instance.playerBase.cardSlots.Sort(delegate (Base.CardSlot a, Base.CardSlot b)
                    { return a.index.CompareTo(b.index); });

                    GVar.Instance.playerBase.AddEmptyUnitSlotsIfNeeded();
                    GVar.Instance.playerBase.AddEmptyBattleCardSlotsIfNeeded();
                }

            GVar.Instance.user.ForceCleanBattleLogAttackMessagesIfNeeded();
        }
        else
        {
            // No base was loaded, so a fixed layout is placed with AddBuilding, which creates both
            // the data entry and the scene object. The options are the test grid, the tutorial
            // clean start, the developer clean start and the default layout, checked in that
            // order. Only the first matching one is used.
            if (isMaxBuildingCountTest)
            {
                AddBuilding(Base.BuildingType.AABattery, new Vector2i(28, 0));
                AddBuilding(Base.BuildingType.AABattery, new Vector2i(28, 6));
                AddBuilding(Base.BuildingType.AABattery, new Vector2i(28, 18));
                AddBuilding(Base.BuildingType.AABattery, new Vector2i(28, 12));
                AddBuilding(Base.BuildingType.AllianceBuilding, new Vector2i(0, 36));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(8, 0));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(8, 4));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(8, 8));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(8, 12));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(12, 0));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(12, 4));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(12, 8));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(12, 12));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(0, 16));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(6, 16));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(0, 22));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(6, 22));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(0, 0));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(0, 4));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(0, 8));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(0, 12));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(4, 0));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(4, 4));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(4, 8));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(4, 12));
                AddBuilding(Base.BuildingType.Barracks, new Vector2i(34, 0));
                AddBuilding(Base.BuildingType.Barracks, new Vector2i(34, 10));
                AddBuilding(Base.BuildingType.Barracks, new Vector2i(34, 20));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(16, 0));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(16, 6));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(16, 12));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(16, 18));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(22, 0));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(22, 6));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(22, 12));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(22, 18));
                AddBuilding(Base.BuildingType.ConstructionYard, new Vector2i(0, 28));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(60, 20));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(60, 26));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(66, 26));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(66, 20));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 0));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 6));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 12));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 18));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 24));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 30));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 36));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(72, 42));
                AddBuilding(Base.BuildingType.Hangar, new Vector2i(44, 0));
                AddBuilding(Base.BuildingType.Hangar, new Vector2i(44, 10));
                AddBuilding(Base.BuildingType.HQ, new Vector2i(34, 30));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(44, 36));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(50, 36));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(56, 36));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(44, 42));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(50, 42));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(56, 42));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(26, 24));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(26, 32));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(18, 24));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(18, 32));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(8, 30));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(8, 36));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(8, 42));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(14, 40));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(20, 40));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(26, 40));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(44, 20));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(44, 28));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(52, 20));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(52, 28));
                AddBuilding(Base.BuildingType.VehicleFactory, new Vector2i(54, 0));
                AddBuilding(Base.BuildingType.VehicleFactory, new Vector2i(54, 10));
                AddBuilding(Base.BuildingType.Turret, new Vector2i(18, 16));
                AddBuilding(Base.BuildingType.Hangar, new Vector2i(60, 60));

                AddBuilding(Base.BuildingType.Tesla, new Vector2i(70, 70));
            }
            else if (GVar.Instance.doCleanStart)
            {
                // FirstTimeInit is skipped when the clean start happens on an enemy map. The
                // default layout below calls it in every mode.
                if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq)
                {
                    GVar.Instance.GetCurrentBase().FirstTimeInit();
                }

                // Tutorial start: only the construction yard, HQ and alliance building are placed.
                // The tutorial is started in the data now, and the next Update opens its UI
                // through requestTutorialStart.
                AddBuilding(Base.BuildingType.ConstructionYard, new Vector2i(37, 37));
                AddBuilding(Base.BuildingType.HQ, new Vector2i(47, 47));
                AddBuilding(Base.BuildingType.AllianceBuilding, new Vector2i(75, 50));

                GVar.Instance.user.tutorial.StartTutorial();
                
                requestTutorialStart = true;
            }
            else if (GVar.Instance.doDevCleanStart)
            {
                if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq)
                {
                    GVar.Instance.GetCurrentBase().FirstTimeInit();
                }

                // Developer layout: the default building set without decorations. The tutorial is
                // marked finished, so no tutorial UI starts.
                AddBuilding(Base.BuildingType.HQ, new Vector2i(43, 43));

                AddBuilding(Base.BuildingType.AABattery, new Vector2i(38, 55));
                AddBuilding(Base.BuildingType.AAMine, new Vector2i(45, 56));
                AddBuilding(Base.BuildingType.AllianceBuilding, new Vector2i(71, 44));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(49, 54));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(17, 56));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(40, 51));
                AddBuilding(Base.BuildingType.Barracks, new Vector2i(46, 12));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(44, 36));
                AddBuilding(Base.BuildingType.ConstructionYard, new Vector2i(54, 46));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(34, 67));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(36, 41));
                AddBuilding(Base.BuildingType.Hangar, new Vector2i(60, 75));
                AddBuilding(Base.BuildingType.Mortar, new Vector2i(54, 54));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(20, 19));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(36, 20));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(52, 37));
                AddBuilding(Base.BuildingType.Turret, new Vector2i(67, 36));
                AddBuilding(Base.BuildingType.TechnologyCenter, new Vector2i(70, 63));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(61, 18));
                AddBuilding(Base.BuildingType.VehicleFactory, new Vector2i(17, 28));

                AddBuilding(Base.BuildingType.SinglePlayerBuildingSmallW, new Vector2i(8, 80));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingSmallS, new Vector2i(16, 77));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingLargeW, new Vector2i(24, 76));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingLargeS, new Vector2i(36, 76));

                AddBuilding(Base.BuildingType.EMPMine, new Vector2i(36, 51));
                AddBuilding(Base.BuildingType.EliteBarracks, new Vector2i(10, 64));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(21, 64));

                AddBuilding(Base.BuildingType.ResearchCenter, new Vector2i(33, 64));

                GVar.Instance.user.tutorial.currentStep = TutorialStep.Ended;
                GVar.Instance.user.tutorial.tutorialStatus = TutorialStatus.Finished;
            }
            else
            {
                // Default layout for an empty base: the full building set plus one of each
                // decoration, with the tutorial marked finished. Coordinates are map cells passed
                // straight to AddBuilding.
                GVar.Instance.GetCurrentBase().FirstTimeInit();

                AddBuilding(Base.BuildingType.AABattery, new Vector2i(38, 55));
                AddBuilding(Base.BuildingType.AAMine, new Vector2i(45, 56));
                AddBuilding(Base.BuildingType.AllianceBuilding, new Vector2i(71, 44));
                AddBuilding(Base.BuildingType.APMine, new Vector2i(49, 54));
                AddBuilding(Base.BuildingType.ATGun, new Vector2i(17, 56));
                AddBuilding(Base.BuildingType.ATMine, new Vector2i(40, 51));
                AddBuilding(Base.BuildingType.Barracks, new Vector2i(46, 12));
                AddBuilding(Base.BuildingType.Bunker, new Vector2i(44, 36));
                AddBuilding(Base.BuildingType.ConstructionYard, new Vector2i(54, 46));
                AddBuilding(Base.BuildingType.Reserve, new Vector2i(34, 67));
                AddBuilding(Base.BuildingType.SniperTower, new Vector2i(36, 41));
                AddBuilding(Base.BuildingType.Hangar, new Vector2i(60, 75));
                AddBuilding(Base.BuildingType.HQ, new Vector2i(43, 43));
                AddBuilding(Base.BuildingType.Mortar, new Vector2i(54, 54));
                AddBuilding(Base.BuildingType.OilWell, new Vector2i(20, 19));
                AddBuilding(Base.BuildingType.SupplyDepot, new Vector2i(36, 20));
                AddBuilding(Base.BuildingType.SupplyFactory, new Vector2i(52, 37));
                AddBuilding(Base.BuildingType.Turret, new Vector2i(67, 36));
                AddBuilding(Base.BuildingType.TechnologyCenter, new Vector2i(70, 63));
                AddBuilding(Base.BuildingType.Vault, new Vector2i(61, 18));
                AddBuilding(Base.BuildingType.VehicleFactory, new Vector2i(17, 28));

                AddBuilding(Base.BuildingType.SinglePlayerBuildingSmallW, new Vector2i(8, 80));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingSmallS, new Vector2i(16, 77));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingLargeW, new Vector2i(24, 76));
                AddBuilding(Base.BuildingType.SinglePlayerBuildingLargeS, new Vector2i(36, 76));

                //Decorations - just for testing

                AddBuilding(Base.BuildingType.DecorationRock01, new Vector2i(74, 8));
                AddBuilding(Base.BuildingType.DecorationRock02, new Vector2i(70, 8));
                AddBuilding(Base.BuildingType.DecorationRuins01, new Vector2i(65, 8));
                AddBuilding(Base.BuildingType.DecorationTree01, new Vector2i(62, 8));
                AddBuilding(Base.BuildingType.DecorationTree02, new Vector2i(59, 8));
                AddBuilding(Base.BuildingType.DecorationTree03, new Vector2i(55, 8));
                AddBuilding(Base.BuildingType.DecorationTree04, new Vector2i(51, 8));
                AddBuilding(Base.BuildingType.DecorationTreeStump01, new Vector2i(48, 8));

                AddBuilding(Base.BuildingType.DecorationBlackFlag, new Vector2i(83, 52));
                AddBuilding(Base.BuildingType.DecorationFlagAustralia, new Vector2i(79, 8));
                AddBuilding(Base.BuildingType.DecorationFlagBrazil, new Vector2i(79, 12));
                AddBuilding(Base.BuildingType.DecorationFlagCanada, new Vector2i(79, 16));
                AddBuilding(Base.BuildingType.DecorationFlagChina, new Vector2i(83, 80));
                AddBuilding(Base.BuildingType.DecorationFlagFinland, new Vector2i(79, 20));
                AddBuilding(Base.BuildingType.DecorationFlagFrance, new Vector2i(79, 24));
                AddBuilding(Base.BuildingType.DecorationFlagGermany, new Vector2i(79, 28));
                AddBuilding(Base.BuildingType.DecorationFlagHongkong, new Vector2i(79, 32));
                AddBuilding(Base.BuildingType.DecorationFlagItaly, new Vector2i(79, 36));
                AddBuilding(Base.BuildingType.DecorationFlagJapan, new Vector2i(79, 40));
                AddBuilding(Base.BuildingType.DecorationFlagKorea, new Vector2i(79, 44));
                AddBuilding(Base.BuildingType.DecorationFlagNetherlands, new Vector2i(79, 48));
                AddBuilding(Base.BuildingType.DecorationFlagRussia, new Vector2i(79, 52));
                AddBuilding(Base.BuildingType.DecorationFlagSingapore, new Vector2i(79, 56));
                AddBuilding(Base.BuildingType.DecorationFlagSpain, new Vector2i(79, 60));
                AddBuilding(Base.BuildingType.DecorationFlagSweden, new Vector2i(79, 64));
                AddBuilding(Base.BuildingType.DecorationFlagSwitzerland, new Vector2i(79, 68));
                AddBuilding(Base.BuildingType.DecorationFlagTaiwan, new Vector2i(79, 72));
                AddBuilding(Base.BuildingType.DecorationFlagThailand, new Vector2i(79, 76));
                AddBuilding(Base.BuildingType.DecorationFlagUK, new Vector2i(79, 80));
                AddBuilding(Base.BuildingType.DecorationFlagUSA, new Vector2i(79, 84));

                AddBuilding(Base.BuildingType.DecorationBasketball, new Vector2i(83, 8));
                AddBuilding(Base.BuildingType.DecorationFountain, new Vector2i(83, 12));
                AddBuilding(Base.BuildingType.DecorationLightpost, new Vector2i(83, 17));
                AddBuilding(Base.BuildingType.DecorationObelisk, new Vector2i(83, 20));
                AddBuilding(Base.BuildingType.DecorationSign01, new Vector2i(83, 25));
                AddBuilding(Base.BuildingType.DecorationSkeleton, new Vector2i(83, 28));
                AddBuilding(Base.BuildingType.DecorationSkull, new Vector2i(83, 32));
                AddBuilding(Base.BuildingType.DecorationSoldierStatue, new Vector2i(83, 36));
                AddBuilding(Base.BuildingType.DecorationToilet, new Vector2i(83, 41));
                AddBuilding(Base.BuildingType.DecorationTorch, new Vector2i(83, 45));
                AddBuilding(Base.BuildingType.DecorationWindbag, new Vector2i(83, 49));
                AddBuilding(Base.BuildingType.DecorationChickenFlag, new Vector2i(83, 56));

                AddBuilding(Base.BuildingType.EMPMine, new Vector2i(36, 51));
                AddBuilding(Base.BuildingType.EliteBarracks, new Vector2i(10, 64));
                AddBuilding(Base.BuildingType.Tesla, new Vector2i(21, 64));

                AddBuilding(Base.BuildingType.ResearchCenter, new Vector2i(10, 42));

                GVar.Instance.user.tutorial.currentStep = TutorialStep.Ended;
                GVar.Instance.user.tutorial.tutorialStatus = TutorialStatus.Finished;
            }

            // Destroyables are added for a freshly placed layout here. The loaded-base path calls
            // LoadDestroyables instead.
            worldCreator.AddDestroyables();
        }
        
        // Cleared after use so that these flags apply to this build only.
        GVar.Instance.resourceGuiDelayedBuildingsAdded = true;
        GVar.Instance.doCleanStart = false;
        GVar.Instance.doDevCleanStart = false;
        GVar.Instance.returningToOwnBase = false;

        // Battle: every unit slot starts undeployed. Then the people controller, building
        // controller and battle controller enter battle or planning state, each only when present.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
        {
            for (int i = 0; i < GVar.Instance.playerBase.unitSlots.Count; i++)
            {
                GVar.Instance.playerBase.unitSlots[i].isDeployed = false;
            }

            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.StartBattle();
            }

            if (ControllerHelper.buildingController != null)
            {
                ControllerHelper.buildingController.StartBattle();
            }

            if (GVar.Instance.battleController != null)
            {
                GVar.Instance.battleController.StartBattlePlanning();
            }
        }
        else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
        {
            // Replays reuse battle planning, and the people controller's end-of-battle unit state
            // is reset.
            if (GVar.Instance.battleController != null)
            {
                GVar.Instance.battleController.StartBattlePlanning();
                ControllerHelper.peopleController.ResetIsUnitsSetToBattleEndState();
            }
        }

        if (debugBuildingPositions)
        {
            if (ControllerHelper.buildingController != null)
            {
                for (int i = 0; i < ControllerHelper.buildingController.buildingList.Count; i++)
                {
                    // The map cell is recomputed from the world position, so it can be compared
                    // with the coordinates passed to AddBuilding.
                    Vector2i buildingPosition = Positioner.GetMapPositionFromWorldCoordinate(ControllerHelper.buildingController.buildingList[i].GetBuildingGameObject().transform.position);
                    Debug.Log(ControllerHelper.buildingController.buildingList[i].GetBuildingGameObject().name + " : (" + buildingPosition.x + ", " + buildingPosition.y + ")");
                }
            }
        }

        // Civilians are spawned only on peaceful maps, never in battle or replay.
        if (civilianControllerPrefab != null && (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq))
        {
            Instantiate(civilianControllerPrefab, Vector3.zero, civilianControllerPrefab.transform.rotation);
            ControllerHelper.FindCivilianController();
        }

        if (sceneChangeCircleAnimation)
        {
            sceneChangeCircleAnimation.netLoaded = true;
        }

        // Battle and replay maps get the battle particles on top of the common set.
        ControllerHelper.particleManager.InitParticles();

        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
        {
            ControllerHelper.particleManager.InitBattleParticles();
        }

        if (ControllerHelper.soundManager != null)
        {
            ControllerHelper.soundManager.ResetAmbientAndMusic(GVar.Instance.user.tutorial.currentStep == TutorialStep.Step1);
        }

        // Terrain-dependent visuals are applied after all buildings exist, because the ground
        // retexturing finds each building's GameObject by name.
        SetBuildingGroundsRelatedToTerrainType();

        ControllerHelper.touchClicker.SetEdgeFadeColor();

        if (ControllerHelper.isometricCameraJalvovik != null)
        {
            ControllerHelper.isometricCameraJalvovik.SetTerrainParticles();
            ControllerHelper.isometricCameraJalvovik.SetCameraBackgroundColor();
        }

        ControllerHelper.buildingController.SetSnowIfSnowTerrain();
        ControllerHelper.buildingController.SetShadowColorRelatedToTerrain();

        InitGridStuff();
        ControllerHelper.touchClicker.SetBuildingPositioningParticle();

        System.GC.Collect();

        // From here on, Update may create destroyables in the scene directly.
        delayedStartRun = true;

        if (GVar.Instance.comingFromMainMenu)
        {
            mainNew.gameLoadingPercent = 100;
        }

        // The country code counts as missing when it is shorter than two characters or equals
        // "--". CheckIP is then started by name.
        if (GVar.Instance.loadFromNet && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            if (GVar.Instance.user.countryCode.Length < 2 || GVar.Instance.user.countryCode == "--")
            {
                Debug.Log("Countrycode still missing, send ip to server");
                StartCoroutine("CheckIP");
            }
        }

        IAPAgent.InitIfNeeded();

        // Sign-in and the ad check run five seconds later through Invoke, which calls methods by
        // name. Renaming those methods would stop these calls without any compile error.
        Invoke("InitGameCenter", 5.0f);
        Invoke("DoCheckAd", 5.0f);

        // Reports a visit and sets the client id to the user id, on every completed scene build.
        Nanigans.PostData("visit", "dau", string.Empty);
        Fiksu.SetClientID(GVar.Instance.userId.ToString());

        if(runOnce)
        {
            Debug.Log("About to call fusebinding start");

            FuseBindings.Start();

            runOnce = false;
        }

        // Jump bridges are generated after ReadBaseBlockMap has marked canyons and bridges on the
        // current map.
        GVar.Instance.playerMap.GetCurrentMap().GenerateJumpBridges();

        LocalNotificationHandler.areWeReadyForLocalNotifications = true;

        // Daily mission expiry is checked against GVar's timestamp once the scene is ready.
        GVar.Instance.user.CheckIfDailyMissionsTimeHasEndedAndSetNewMode(GVar.Instance.timestamp);
    }

    /// <summary>
    /// Receives the registered Android push id, forwards it to the server, and then records the
    /// fixed marker string under lastAndroidPushIdUpdate.
    /// </summary>
    void PushIdRegistrationWasSuccess(string id)
    {
        NetClient.SendAndroidPushNotificationID(id);
        PlayerPrefs.SetString("lastAndroidPushIdUpdate", "2.3.0.0");
    }

    /// <summary>
    /// The grid is set up only on the own base, and only when the touch handler uses a grid. Its
    /// fade component, if it has one, is reset to the original colour.
    /// </summary>
    public void InitGridStuff()
    {
        if (ControllerHelper.touchClicker.useGrid && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            GameObject grid = ControllerHelper.touchClicker.SetGrid();

            if (grid != null)
            {
                GridFade gridFade = grid.GetComponent<GridFade>();

                if (gridFade != null)
                {
                    gridFade.SetOriginalColor();
                }
            }
        }
    }

    /// <summary>
    /// Runs five seconds after DelayedStart through Invoke. It logs in to Google Games when
    /// automatic login is allowed, sets up Facebook, and sends the device OS to the server as a
    /// one-byte command value.
    /// </summary>
    public void InitGameCenter()
    {
        if (GoogleGamesAgent.ShouldAutoLogin())
        {
            GoogleGamesAgent.LogIn();
        }
        FacebookHandler.Init();

        NetClient.SendCommand("MyDeviceOSVersion", (byte)NetClient.GetCurrentDeviceOs());
    }

    /// <summary>
    /// The ad check is limited to the own base.
    /// </summary>
    public void DoCheckAd()
    {
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            FuseBindings.CheckAd();
        }
    }

    /// <summary>
    /// Instantiates a building that already exists in the base data. bb.pos is one index into a
    /// square map with worldSideSize cells per side: x = pos / size, y = pos % size, and the pair
    /// is swapped into the map position. For side size N, pos = 3N + 5 gives x 3, y 5 and map
    /// position (5, 3). The footprint cells are then marked with the building id, and the building
    /// is registered with the building controller.
    /// </summary>
    public void AddBuildingToScene(BuildingBase bb)
    {
        int bs = GVar.Instance.GetBuildingSize(bb.buildingType);

        int x = bb.pos / HqMap.worldSideSize;
        int y = bb.pos % HqMap.worldSideSize;

        Vector2i mapPosInverted = new Vector2i(y, x);

        Vector3 bPos = Positioner.GetBuildingPlanePosition(mapPosInverted, bb.buildingType);
        GameObject go = Instantiate(GetPrefabByType(bb.buildingType), bPos, Quaternion.identity) as GameObject;

        Functions.SetupBuildingAndTroopsMovingPlane(go, bs);
        Functions.AddAreaFadeScript(go, false);

        // The GameObject name is derived from the building id. HideBuildingInEditorMode and the
        // ground retexturing both find the object again by this name.
        go.name = GVar.Instance.GetGameObjectNameBuilding(bb.id);

        GVar.Instance.playerMap.GetCurrentMap().SetBuilding(mapPosInverted, bs, bb.id);

        //Check special buldings
        if (ControllerHelper.buildingController != null)
        {
            // Bunker, ATGun, AABattery, Turret, SniperTower, Mortar, Reserve and Tesla are
            // registered with the third argument true, and every other type with false.
            // AddBuilding repeats the same list, so both places must stay in step.
            if (bb.buildingType == Base.BuildingType.Bunker || bb.buildingType == Base.BuildingType.ATGun || bb.buildingType == Base.BuildingType.AABattery || bb.buildingType == Base.BuildingType.Turret || bb.buildingType == Base.BuildingType.SniperTower || bb.buildingType == Base.BuildingType.Mortar || bb.buildingType == Base.BuildingType.Reserve || bb.buildingType == Base.BuildingType.Tesla)
            {
                ControllerHelper.buildingController.AddBuilding(go, bb, true, true);
            }
            else
            {
                ControllerHelper.buildingController.AddBuilding(go, bb, false, true);
            }
        }

        // Building areas are searched again after each single building, so placing a whole layout
        // repeats this search once per building.
        if (ControllerHelper.touchClicker != null)
        {
            ControllerHelper.touchClicker.FindBuildingAreas();
        }
    }

    /// <summary>
    /// Adds a new building to the current base data and to the scene. The map cell is used
    /// directly, without the swap done in AddBuildingToScene. GetLatestAddedBuilding and
    /// GetIdOfLatestAddedBuilding must refer to the entry AddBuildingImmediately just created, so
    /// nothing else may add a building between these calls.
    /// </summary>
    public void AddBuilding(Base.BuildingType buildingType, Vector2i mapPosition)
    {
        int bs = GVar.Instance.GetBuildingSize(buildingType);

        GVar.Instance.GetCurrentBase().AddBuildingImmediately(buildingType);

        BuildingBase bb = GVar.Instance.GetCurrentBase().GetLatestAddedBuilding();

        // The position is written into the new base entry before the scene object is placed, using
        // the same map cell.
        GVar.Instance.GetCurrentBase().SetLatestBuildingPos(mapPosition);
        Vector3 pos = Positioner.GetBuildingPlanePosition(mapPosition, buildingType);

        GameObject go = Instantiate(GetPrefabByType(buildingType), pos, Quaternion.identity) as GameObject;

        Functions.SetupBuildingAndTroopsMovingPlane(go, bs);
        Functions.AddAreaFadeScript(go, false);

        go.name = GVar.Instance.GetGameObjectNameBuilding(GVar.Instance.GetCurrentBase().GetIdOfLatestAddedBuilding());

        // The footprint cells of the map are marked with the new building's id.
        GVar.Instance.playerMap.GetCurrentMap().SetBuilding(mapPosition, bs, bb.id);

        //Check special buldings
        if (ControllerHelper.buildingController != null)
        {
            if (buildingType == Base.BuildingType.Bunker || buildingType == Base.BuildingType.ATGun || buildingType == Base.BuildingType.AABattery || buildingType == Base.BuildingType.Turret || buildingType == Base.BuildingType.SniperTower || buildingType == Base.BuildingType.Mortar || bb.buildingType == Base.BuildingType.Reserve || bb.buildingType == Base.BuildingType.Tesla)
            {
                ControllerHelper.buildingController.AddBuilding(go, bb, true, true);
            }
            else
            {
                ControllerHelper.buildingController.AddBuilding(go, bb, false, true);
            }
        }

        if (ControllerHelper.touchClicker != null)
        {
            ControllerHelper.touchClicker.FindBuildingAreas();
        }

        // The harvest button and bubble are attached at the prefab's child named by
        // GVar.Instance.GUITarget, so every building prefab used here needs that child. The
        // max-count test skips this step.
        if (!isMaxBuildingCountTest)
        {
            ControllerHelper.inGameGUIController.SetupHarvestButtonToBuilding(go.transform.FindChild(GVar.Instance.GUITarget).position, GVar.Instance.GetCurrentBase().GetLatestAddedBuilding());
            ControllerHelper.inGameGUIController.SetupBubbleToBuilding(go.transform.FindChild(GVar.Instance.GUITarget).position, GVar.Instance.GetCurrentBase().GetLatestAddedBuilding());
        }
    }

    /// <summary>
    /// Deactivates a building's GameObject while it is being edited and remembers it by name.
    /// Nothing happens if there is no active object with that name, including a building that is
    /// already hidden.
    /// </summary>
    public void HideBuildingInEditorMode(int buildingId)
    {
        string name = GVar.Instance.GetGameObjectNameBuilding(buildingId);
        GameObject buildingInSceneToHide = GameObject.Find(name);

        if (buildingInSceneToHide != null)
        {
            buildingHideDictionary[buildingInSceneToHide.name] = buildingInSceneToHide;
            buildingInSceneToHide.SetActive(false);
        }
    }

    /// <summary>
    /// Reactivates a building hidden by HideBuildingInEditorMode and removes it from the
    /// dictionary. The building must currently be hidden (check IsBuildingHiddenInEditorMode),
    /// because the dictionary indexer throws for a name it does not hold.
    /// </summary>
    public GameObject ShowBuildingInEditorMode(int buildingId)
    {
        string name = GVar.Instance.GetGameObjectNameBuilding(buildingId);
        GameObject building = buildingHideDictionary[name];

        buildingHideDictionary[name].SetActive(true);
        buildingHideDictionary.Remove(name);

        return building;
    }

    public bool IsBuildingHiddenInEditorMode(int buildingId)
    {
        return buildingHideDictionary.ContainsKey(GVar.Instance.GetGameObjectNameBuilding(buildingId));
    }

    /// <summary>
    /// On pause, Android marks the network client paused unless a sign-in, a purchase or
    /// FuseBindings' pause suppression is in progress. Every platform records pauseTime. On resume,
    /// a gap of more than 19 seconds disconnects and reloads the main menu, with the same
    /// exceptions. For example, 25 seconds away resets the game, while 10 seconds continues it.
    /// </summary>
    private void OnApplicationPause(bool didPause)
    {
        if (didPause)
        {
            if (Application.platform == RuntimePlatform.Android && !NetClient.waitingForGameCenterAuthenticate && !NetClient.waitingForInAppPurchase && !FuseBindings.disableAndroidPause)
            {
                Debug.Log("Android paused");
                NetClient.applicationPaused = true;
                NetClient.applicationPauseTime = DateTime.UtcNow;
            }
            pauseTime = DateTime.UtcNow;
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                NetClient.applicationPaused = false;
            }

            if ((DateTime.UtcNow - pauseTime).TotalSeconds > 19 && !NetClient.waitingForGameCenterAuthenticate && !NetClient.waitingForInAppPurchase && !FuseBindings.disableAndroidPause)
            {
                Debug.Log("Too long gone. Reset!");
                NetClient.Disconnect();
                GVar.Instance.LoadMainMenu();
            }
        }
    }

    /// <summary>
    /// Turns a layout into map terrain and edge exits. The generated path map is a 96 by 96 grid
    /// stored by rows, with index = x * 96 + y. It is mirrored into the map, so path cell (x, y)
    /// becomes map cell (95 - x, 95 - y). Value 0 marks a canyon and 2 a bridge; other values leave
    /// the cell unchanged.
    /// </summary>
    public void ReadBaseBlockMap(string layout)
    {
        int[] pathMap = GeneratePathMap.Generate(layout);

        for (int x = 0; x < 96; x++)
        {
            for (int y = 0; y < 96; y++)
            {
                int index = x * 96 + y;

                // Example: path index 0 is cell (0, 0) and marks map cell (95, 95); index 97 is
                // (1, 1) and marks (94, 94).
                if (pathMap[index] == 0)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetCanyon(95 - x, 95 - y, 1);
                }
                else if (pathMap[index] == 2)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetBridge(95 - x, 95 - y, 1);
                }
            }
        }

        // The inner area spans cells 8 to 87. Where a canyon touches path row y = 8 or y = 87, it
        // is continued through the eight outer cells (y 0 to 7, or 88 to 95) so that it reaches
        // the map edge.
        for (int sourceWidth = 8; sourceWidth < 88; sourceWidth++)
        {
            //Create canyon borders
            if (pathMap[sourceWidth * 96 + 8] == 0)
            {
                for (int exit = 0; exit < 8; exit++)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetCanyon(95 - sourceWidth, 95 - exit, 1);
                }
            }

            if (pathMap[sourceWidth * 96 + 87] == 0)
            {
                for (int exit = 88; exit < 96; exit++)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetCanyon(95 - sourceWidth, 95 - exit, 1);
                }
            }
        }

        // The same is done for the other axis. Index sourceHeight + 768 is cell (8, sourceHeight),
        // since 768 = 8 * 96. Index sourceHeight + 8352 is cell (87, sourceHeight), since 8352 =
        // 87 * 96.
        for (int sourceHeight = 8; sourceHeight < 88; sourceHeight++)
        {
            //Create canyon borders
            if (pathMap[sourceHeight + 768] == 0)
            {
                for (int exit = 0; exit < 8; exit++)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetCanyon(95 - exit, 95 - sourceHeight, 1);
                }
            }

            if (pathMap[sourceHeight + 8352] == 0)
            {
                for (int exit = 88; exit < 96; exit++)
                {
                    GVar.Instance.playerMap.GetCurrentMap().SetCanyon(95 - exit, 95 - sourceHeight, 1);
                }
            }
        }

        string cuttedExitTextureJson = string.Empty;

        // The previous exit texture is detached before the one for this terrain is loaded, and
        // UnloadUnusedAssets frees it.
        exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture = null;
        Resources.UnloadUnusedAssets();

        // Each terrain has a JSON frame description and an atlas texture. A terrain type not
        // listed leaves the JSON text empty and the texture cleared.
        switch (GVar.Instance.GetCurrentBase().terrainType)
        {
            case Base.TerrainType.Sand:
                TextAsset tex = Resources.Load("Textures/Terrain/terrain_exit_paths_sprite") as TextAsset;
                if (tex != null)
                    cuttedExitTextureJson = tex.text;

                Texture2D t = Resources.Load("Textures/Terrain/terrain_exit_paths_atlas") as Texture2D;
                if (t != null)
                    exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture = t;
                break;
            case Base.TerrainType.Grass:
                TextAsset tex2 = Resources.Load("Textures/Terrain/terrain_exit_paths_grass_sprite") as TextAsset;
                if (tex2 != null)
                    cuttedExitTextureJson = tex2.text;

                Texture2D t2 = Resources.Load("Textures/Terrain/terrain_exit_paths_grass_atlas") as Texture2D;
                if (t2 != null)
                    exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture = t2;
                break;
            case Base.TerrainType.Snow:
                TextAsset tex3 = Resources.Load("Textures/Terrain/terrain_exit_paths_snow_sprite") as TextAsset;
                if (tex3 != null)
                    cuttedExitTextureJson = tex3.text;

                Texture2D t3 = Resources.Load("Textures/Terrain/terrain_exit_paths_snow_atlas") as Texture2D;
                if (t3 != null)
                    exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture = t3;
                break;
            case Base.TerrainType.City:
                TextAsset tex4 = Resources.Load("Textures/Terrain/terrain_exit_paths_city_sprite") as TextAsset;
                if (tex4 != null)
                    cuttedExitTextureJson = tex4.text;

                Texture2D t4 = Resources.Load("Textures/Terrain/terrain_exit_paths_city_atlas") as Texture2D;
                if (t4 != null)
                    exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture = t4;
                break;
        }

        // Without a decoded frame table nothing more is done, so the exit meshes keep whatever
        // active state they already had.
        Hashtable cuttedExitTextureHash = JsonParser.jsonDecode(cuttedExitTextureJson) as Hashtable;

        if (cuttedExitTextureHash == null)
        {
            return;
        }

        Hashtable framesOnly = (Hashtable)cuttedExitTextureHash["frames"];

        int textureWidth = exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture.width;
        int textureHeight = exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture.height;
        // onePixel is one texel in UV units, based on the texture width. It is used on both axes
        // to inset the UV rectangle.
        float onePixel = 1.0f / exitAreas[0].GetComponent<Renderer>().sharedMaterial.mainTexture.width;

        Dictionary<int, TexturePointsForReadBaseBlockMap> texturePointsPerExitArea = new Dictionary<int, TexturePointsForReadBaseBlockMap>();

        for (int i = 0; i < exitAreas.Length; i++)
        {
            Vector2 textureOffset = Vector2.zero;
            Vector2 textureOffsetOld = Vector2.zero;
            Vector2 textureScale = Vector2.zero;
            Vector2 textureScaleOld = Vector2.zero;

            string key = string.Empty;

            // A frame belongs to an exit area when its key contains the area's name in lower case.
            // If several keys match, the last one enumerated wins, and Hashtable enumeration order
            // is not defined.
            foreach (DictionaryEntry keyValue in framesOnly)
            {
                if (!keyValue.Key.ToString().Contains(exitAreas[i].name.ToLower()))
                {
                    continue;
                }

                key = keyValue.Key.ToString();
            }

            if (key.Length > 0)
            {
                Hashtable tempHash = (Hashtable)framesOnly[key];
                Hashtable innerFrame = (Hashtable)tempHash["frame"];
                int x = int.Parse(innerFrame["x"].ToString());
                int y = int.Parse(innerFrame["y"].ToString());
                int w2 = int.Parse(innerFrame["w"].ToString());
                int h2 = int.Parse(innerFrame["h"].ToString());

                // Frame pixels are measured from the top-left but UVs from the bottom-left, so v
                // is flipped. Example: a 1024 by 1024 atlas with frame x 256, y 0, w 128, h 64
                // gives offset (0.25, 0.9375) and scale (0.125, 0.0625).
                textureOffset = new Vector2((float)x / (float)textureWidth, 1.0f - (float)y / (float)textureHeight - (float)h2 / (float)textureHeight);
                textureScale = new Vector2((float)w2 / (float)textureWidth, (float)h2 / (float)textureHeight);

                TexturePointsForReadBaseBlockMap texturePoints;
                texturePoints.textureOffset = textureOffset;
                texturePoints.textureScale = textureScale;

                texturePointsPerExitArea[i] = texturePoints;
            }
        }

        // Each exit is shown only when its mouth cell on the inner border is canyon. 2888 = 30 *
        // 96 + 8, which is path cell (30, 8), for exit 0. The other exits follow the same rule:
        // (62, 8) for 1, (30, 87) for 5, (62, 87) for 4, (8, 30) for 7, (8, 62) for 6, (87, 30)
        // for 2 and (87, 62) for 3. A shown exit must have a matching frame, because
        // texturePointsPerExitArea is indexed without a fallback.
        if (pathMap[2888] == 0)
        {
            SetExitAreaUvs(0, texturePointsPerExitArea[0], onePixel);
            exitAreas[0].SetActive(true);
        }
        else
        {
            exitAreas[0].SetActive(false);
        }

        if (pathMap[5960] == 0)
        {
            SetExitAreaUvs(1, texturePointsPerExitArea[1], onePixel);
            exitAreas[1].SetActive(true);
        }
        else
        {
            exitAreas[1].SetActive(false);
        }

        if (pathMap[2967] == 0)
        {
            SetExitAreaUvs(5, texturePointsPerExitArea[5], onePixel);
            exitAreas[5].SetActive(true);
        }
        else
        {
            exitAreas[5].SetActive(false);
        }

        if (pathMap[6039] == 0)
        {
            SetExitAreaUvs(4, texturePointsPerExitArea[4], onePixel);
            exitAreas[4].SetActive(true);
        }
        else
        {
            exitAreas[4].SetActive(false);
        }

        if (pathMap[798] == 0)
        {
            SetExitAreaUvs(7, texturePointsPerExitArea[7], onePixel);
            exitAreas[7].SetActive(true);
        }
        else
        {
            exitAreas[7].SetActive(false);
        }

        if (pathMap[830] == 0)
        {
            SetExitAreaUvs(6, texturePointsPerExitArea[6], onePixel);
            exitAreas[6].SetActive(true);
        }
        else
        {
            exitAreas[6].SetActive(false);
        }

        if (pathMap[8382] == 0)
        {
            SetExitAreaUvs(2, texturePointsPerExitArea[2], onePixel);
            exitAreas[2].SetActive(true);
        }
        else
        {
            exitAreas[2].SetActive(false);
        }

        if (pathMap[8414] == 0)
        {
            SetExitAreaUvs(3, texturePointsPerExitArea[3], onePixel);
            exitAreas[3].SetActive(true);
        }
        else
        {
            exitAreas[3].SetActive(false);
        }
    }

    /// <summary>
    /// Points one exit mesh at its frame in the atlas and then places it. The four UVs go
    /// bottom-left, top-right, bottom-right, top-left, so the mesh needs exactly four vertices in
    /// that order. MeshFilter.mesh gives this object its own mesh instance, so the shared mesh
    /// asset is not edited. Position x and y and scale x and y are then set from fixed values per
    /// terrain and exit index. z is kept, and an unknown terrain or index leaves the transform
    /// unchanged.
    /// </summary>
    private void SetExitAreaUvs(int index, TexturePointsForReadBaseBlockMap texturePoints, float onePixelEmpiricalFactor)
    {
        Mesh mesh = exitAreas[index].GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = new Vector2[4];

        // Each side of the frame rectangle is inset by one texel. Example: offset (0.25, 0.9375)
        // and scale (0.125, 0.0625) on a 1024-wide texture give u from 0.25 + 1/1024 to 0.375 -
        // 1/1024, and v from 0.9375 + 1/1024 to 1 - 1/1024.
        uvs[0] = new Vector2(texturePoints.textureOffset.x + onePixelEmpiricalFactor, texturePoints.textureOffset.y + onePixelEmpiricalFactor);
        uvs[1] = new Vector2(texturePoints.textureOffset.x + texturePoints.textureScale.x - onePixelEmpiricalFactor, texturePoints.textureOffset.y + texturePoints.textureScale.y - onePixelEmpiricalFactor);
        uvs[2] = new Vector2(texturePoints.textureOffset.x + texturePoints.textureScale.x - onePixelEmpiricalFactor, texturePoints.textureOffset.y + onePixelEmpiricalFactor);
        uvs[3] = new Vector2(texturePoints.textureOffset.x + onePixelEmpiricalFactor, texturePoints.textureOffset.y + texturePoints.textureScale.y - onePixelEmpiricalFactor);

        mesh.uv = uvs;

        Vector3 newPos = exitAreas[index].transform.localPosition;
        Vector3 newScale = exitAreas[index].transform.localScale;

        switch (GVar.Instance.GetCurrentBase().terrainType)
        {
            case Base.TerrainType.Sand:
                switch (index)
                {
                    case 0:
                        newPos.x = -6.22504f;
                        newPos.y = 2.000001f;
                        newScale.x = 3.452148f;
                        newScale.y = 1.271484f;
                        break;
                    case 1:
                        newPos.x = -6.355038f;
                        newPos.y = -0.9999989f;
                        newScale.x = 3.739294f;
                        newScale.y = 1.264142f;
                        break;
                    case 2:
                        newPos.x = -1.999999f;
                        newPos.y = -4.514349f;
                        newScale.x = 1.271484f;
                        newScale.y = 2.030273f;
                        break;
                    case 3:
                        newPos.x = 1.000001f;
                        newPos.y = -5.020275f;
                        newScale.x = 1.271484f;
                        newScale.y = 3.048828f;
                        break;
                    case 4:
                        newPos.x = 4.777598f;
                        newPos.y = -1.0f;
                        newScale.x = 2.556641f;
                        newScale.y = 1.271484f;
                        break;
                    case 5:
                        newPos.x = 4.350929f;
                        newPos.y = 2.003679f;
                        newScale.x = 1.722656f;
                        newScale.y = 1.260666f;
                        break;
                    case 6:
                        newPos.x = 1.002839f;
                        newPos.y = 5.565291f;
                        newScale.x = 1.26f;
                        newScale.y = 2.132813f;
                        break;
                    case 7:
                        newPos.x = -1.997236f;
                        newPos.y = 5.636637f;
                        newScale.x = 1.26f;
                        newScale.y = 2.290039f;
                        break;
                }
                break;
            case Base.TerrainType.Grass:
                switch (index)
                {
                    case 0:
                        newPos.x = -6.044491f;
                        newPos.y = 1.989325f;
                        newScale.x = 3.11f;
                        newScale.y = 1.26f;
                        break;
                    case 1:
                        newPos.x = -6.205683f;
                        newPos.y = -1.005765f;
                        newScale.x = 3.43f;
                        newScale.y = 1.257092f;
                        break;
                    case 2:
                        newPos.x = -2.010284f;
                        newPos.y = -5.153423f;
                        newScale.x = 1.26f;
                        newScale.y = 3.329102f;
                        break;
                    case 3:
                        newPos.x = 0.996658f;
                        newPos.y = -5.443319f;
                        newScale.x = 1.26f;
                        newScale.y = 3.910156f;
                        break;
                    case 4:
                        newPos.x = 5.059764f;
                        newPos.y = -0.9874957f;
                        newScale.x = 3.12f;
                        newScale.y = 1.271484f;
                        break;
                    case 5:
                        newPos.x = 4.513624f;
                        newPos.y = 2.0f;
                        newScale.x = 2.05f;
                        newScale.y = 1.271484f;
                        break;
                    case 6:
                        newPos.x = 1.037061f;
                        newPos.y = 6.504738f;
                        newScale.x = 1.26f;
                        newScale.y = 4.02f;
                        break;
                    case 7:
                        newPos.x = -1.945303f;
                        newPos.y = 6.066635f;
                        newScale.x = 1.26f;
                        newScale.y = 3.16f;
                        break;
                }
                break;
            case Base.TerrainType.Snow:
                switch (index)
                {
                    case 0:
                        newPos.x = -5.63f;
                        newPos.y = 2.005f;
                        newScale.x = 2.27f;
                        newScale.y = 1.25f;
                        break;
                    case 1:
                        newPos.x = -6.405f;
                        newPos.y = -1.0f;
                        newScale.x = 3.82f;
                        newScale.y = 1.27f;
                        break;
                    case 2:
                        newPos.x = -1.973f;
                        newPos.y = -4.43f;
                        newScale.x = 1.25f;
                        newScale.y = 1.86f;
                        break;
                    case 3:
                        newPos.x = 1.02f;
                        newPos.y = -4.78f;
                        newScale.x = 1.25f;
                        newScale.y = 2.56f;
                        break;
                    case 4:
                        newPos.x = 5.139561f;
                        newPos.y = -1.018011f;
                        newScale.x = 3.28f;
                        newScale.y = 1.256573f;
                        break;
                    case 5:
                        newPos.x = 4.827678f;
                        newPos.y = 1.99569f;
                        newScale.x = 2.66f;
                        newScale.y = 1.26f;
                        break;
                    case 6:
                        newPos.x = 1.02547f;
                        newPos.y = 5.993463f;
                        newScale.x = 1.26f;
                        newScale.y = 2.99f;
                        break;
                    case 7:
                        newPos.x = -1.955038f;
                        newPos.y = 6.075639f;
                        newScale.x = 1.26f;
                        newScale.y = 3.17f;
                        break;
                }
                break;
            case Base.TerrainType.City:
                switch (index)
                {
                    case 0:
                        newPos.x = -6.057859f;
                        newPos.y = 2.02607f;
                        newScale.x = 3.12f;
                        newScale.y = 1.26f;
                        break;
                    case 1:
                        newPos.x = -6.221901f;
                        newPos.y = -0.9816904f;
                        newScale.x = 3.45f;
                        newScale.y = 1.257092f;
                        break;
                    case 2:
                        newPos.x = -1.974913f;
                        newPos.y = -5.161877f;
                        newScale.x = 1.26f;
                        newScale.y = 3.329102f;
                        break;
                    case 3:
                        newPos.x = 1.034788f;
                        newPos.y = -5.44441f;
                        newScale.x = 1.26f;
                        newScale.y = 3.910156f;
                        break;
                    case 4:
                        newPos.x = 5.049333f;
                        newPos.y = -0.9895933f;
                        newScale.x = 3.1f;
                        newScale.y = 1.26f;
                        break;
                    case 5:
                        newPos.x = 4.505626f;
                        newPos.y = 2.011582f;
                        newScale.x = 2.02f;
                        newScale.y = 1.26f;
                        break;
                    case 6:
                        newPos.x = 1.063605f;
                        newPos.y = 6.495935f;
                        newScale.x = 1.26f;
                        newScale.y = 4.0f;
                        break;
                    case 7:
                        newPos.x = -1.922176f;
                        newPos.y = 6.072689f;
                        newScale.x = 1.26f;
                        newScale.y = 3.16f;
                        break;
                }
                break;
        }


        exitAreas[index].transform.localPosition = newPos;
        exitAreas[index].transform.localScale = newScale;
    }

    /// <summary>
    /// Refreshes everything that depends on the base's terrain type after it changes. This covers
    /// animated sprites tagged ShouldChangeWhenTerrainChange, building grounds, the grid colour,
    /// camera particles and background, and ambient sound. It also covers building snow, shadows
    /// and boost particles, vehicle dust, and the touch handler's placement particle and edge fade.
    /// Here the camera script is read from the main camera's parent rather than through
    /// ControllerHelper.
    /// </summary>
    public void ChangeStuffWhenTerrainChange()
    {
        GameObject[] changeStuff = GameObject.FindGameObjectsWithTag("ShouldChangeWhenTerrainChange");

        for (int i = 0; i < changeStuff.Length; i++)
        {
            if (changeStuff[i].GetComponent<Sprite3dAnimated>() != null)
            {
                changeStuff[i].GetComponent<Sprite3dAnimated>().ResetWhenTerrainChange();
            }
        }

        SetBuildingGroundsRelatedToTerrainType();

        GameObject grid = GameObject.FindGameObjectWithTag("Grid");

        if(grid != null)
        {
            GridFade gridFade = grid.GetComponent<GridFade>();

            if(gridFade != null)
            {
                gridFade.SetOriginalColor();
            }
        }        

        if (ControllerHelper.mainCamera != null && ControllerHelper.mainCamera.transform.parent != null)
        {
            IsometricCameraJalvovik evlerex = ControllerHelper.mainCamera.transform.parent.GetComponent<IsometricCameraJalvovik>();

            if (evlerex != null)
            {
                evlerex.SetTerrainParticles();
                evlerex.SetCameraBackgroundColor();
            }
        }

        ControllerHelper.soundManager.SetAmbientWhenTerrainChange();
        ControllerHelper.buildingController.SetSnowIfSnowTerrain();
        ControllerHelper.buildingController.SetShadowColorRelatedToTerrain();
        ControllerHelper.buildingController.ChangeBuildingBoostParticleRelatedToTerrain();
        ControllerHelper.peopleController.ChangeVehicleDust();
        ControllerHelper.touchClicker.SetBuildingPositioningParticle();
        ControllerHelper.touchClicker.SetEdgeFadeColor();
    }

    /// <summary>
    /// Retextures the ground of every building in the current base whose armourLevel is 0.
    /// Buildings are found by their generated GameObject name, so this must run after they have
    /// been instantiated. Unused assets are unloaded and garbage is collected afterwards.
    /// </summary>
    private void SetBuildingGroundsRelatedToTerrainType()
    {
        for (int i = 0; i < GVar.Instance.GetCurrentBase().baseBuildings.Count; i++)
        {
            if (GVar.Instance.GetCurrentBase().baseBuildings[i].armourLevel == 0)
            {
                SetBuildingGroundsRelatedToTerrainType(GameObject.Find(GVar.Instance.GetGameObjectNameBuilding(GVar.Instance.GetCurrentBase().baseBuildings[i].id)), GVar.Instance.GetCurrentBase().baseBuildings[i].buildingType, GVar.Instance.GetCurrentBase().terrainType);
            }
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Chooses the ground tile for a building's footprint and terrain and passes the tile size and
    /// pixel offset to Functions.SetBuildingGround for the child mesh named Ground. Footprints 4
    /// and 5 use 103-pixel tiles, 6 uses 154 and 8 uses 205, all in the row at y 768; 10 uses 256
    /// in the row at y 512. The terrains sit side by side, so for size 8, x is 0, 205, 410 and 615.
    /// Other sizes leave all values at 0.
    /// </summary>
    public static void SetBuildingGroundsRelatedToTerrainType(GameObject building, Base.BuildingType buildingType, Base.TerrainType terrainType)
    {
        if (building != null)
        {
            int textureSize = 0;
            int bs = GVar.Instance.GetBuildingSize(buildingType);
            int textureOffsetX = 0;
            int textureOffsetY = 0;

            switch (bs)
            {
                case 4:
                case 5:
                    textureSize = 103;

                    switch (terrainType)
                    {
                        case Base.TerrainType.Sand:
                            textureOffsetX = 1436;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Grass:
                            textureOffsetX = 1539;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Snow:
                            textureOffsetX = 1642;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.City:
                            textureOffsetX = 1745;
                            textureOffsetY = 768;
                            break;
                    }
                    break;
                case 6:
                    textureSize = 154;

                    switch (terrainType)
                    {
                        case Base.TerrainType.Sand:
                            textureOffsetX = 820;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Grass:
                            textureOffsetX = 974;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Snow:
                            textureOffsetX = 1128;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.City:
                            textureOffsetX = 1282;
                            textureOffsetY = 768;
                            break;
                    }
                    break;
                case 8:
                    textureSize = 205;

                    switch (terrainType)
                    {
                        case Base.TerrainType.Sand:
                            textureOffsetX = 0;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Grass:
                            textureOffsetX = 205;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.Snow:
                            textureOffsetX = 410;
                            textureOffsetY = 768;
                            break;
                        case Base.TerrainType.City:
                            textureOffsetX = 615;
                            textureOffsetY = 768;
                            break;
                    }
                    break;
                case 10:
                    textureSize = 256;

                    switch (terrainType)
                    {
                        case Base.TerrainType.Sand:
                            textureOffsetX = 1024;
                            textureOffsetY = 512;
                            break;
                        case Base.TerrainType.Grass:
                            textureOffsetX = 1280;
                            textureOffsetY = 512;
                            break;
                        case Base.TerrainType.Snow:
                            textureOffsetX = 1536;
                            textureOffsetY = 512;
                            break;
                        case Base.TerrainType.City:
                            textureOffsetX = 1792;
                            textureOffsetY = 512;
                            break;
                    }
                    break;
            }



            if (building != null)
            {
                if (building.transform.Find("Ground") != null)
                {
                    Mesh mesh = building.transform.Find("Ground").GetComponent<MeshFilter>().mesh;
                    Functions.SetBuildingGround(mesh, textureSize, textureOffsetX, textureOffsetY);
                }
            }
        }
    }

    /// <summary>
    /// Unity's immediate-mode GUI may call this several times per frame, and most branches only set
    /// popup actions from server-state flags. The old-version case uses one popup depending on
    /// where the scene was entered from. Locked, under attack, banned and personal break always set
    /// the in-game popup, and also set the menu popup when coming from the main menu.
    /// </summary>
    void OnGUI()
    {
        if (GVar.Instance.loadFromNet && GVar.Instance.olderVersionThanServer)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.SetOldVersionAction();
            }
            else
            {
                ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetOldVersionAction();
            }
        }

        // A locked account is retried twice. While lockedUserRetryCount is 0 or 1, RetryLogin is
        // scheduled two seconds later and the count goes up; at 2, the locked popup is shown
        // instead. doLoginRetry keeps this component from scheduling a second retry.
        if (GVar.Instance.loadFromNet && GVar.Instance.lockedUserConnecting && !doLoginRetry)
        {
            if (GVar.lockedUserRetryCount < 2)
            {
                Invoke("RetryLogin", 2.0f);
                GVar.lockedUserRetryCount++;
                doLoginRetry = true;
            }
            else
            {
                if (GVar.Instance.comingFromMainMenu)
                {
                    mainNew.infoPopup.SetLockedAction();
                }

                ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetLockedAction();
            }
        }

        if (GVar.Instance.loadFromNet && GVar.Instance.attackedUserConnecting)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.SetUnderAttackAction();
            }

            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetUnderAttackAction();
        }

        if (GVar.Instance.loadFromNet && GVar.Instance.bannedUserConnecting)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.SetBannedAction();
            }

            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetBannedAction();
        }

        if (GVar.Instance.loadFromNet && GVar.Instance.personalBreakActive)
        {
            if (GVar.Instance.comingFromMainMenu)
            {
                mainNew.infoPopup.SetPersonalBreakLoginAction();
            }

            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetPersonalBreakLoginAction();
        }

        if (GVar.Instance.loadFromNet && GVar.Instance.noEnemiesFound)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetNoEnemiesAction();
        }

        if (GVar.Instance.loadFromNet && GVar.Instance.revengeEnemyNotAvailable)
        {
            ControllerHelper.inGameGUIController.finishWithMedalsPopup.SetRevengeEnemyNotAvailable();
        }

        // Out-of-sync reports are drawn only in non-release builds. Texts containing "message:"
        // are shown as they are. Other texts get a warning header and a second button that turns
        // these boxes off for this component.
        if (GVar.Instance.loadFromNet && NetClient.outOfSyncMessageReceived && processOutOfSyncs && !BuildHelper.isReleaseMode)
        {
            if (NetClient.outOfSyncMessageText.Contains("message:"))
            {
                GUI.Box(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 75, 400, 150), NetClient.outOfSyncMessageText);

                if (GUI.Button(new Rect((Screen.width / 2) - 200, (Screen.height / 2) + 75, 200, 50), "OK"))
                {
                    NetClient.outOfSyncMessageReceived = false;
                }
            }
            else
            {
                GUI.Box(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 75, 400, 150), "Out of sync with server:\n" + NetClient.outOfSyncMessageText + "\n\n Save won't be in sync when you restart!!");

                if (GUI.Button(new Rect((Screen.width / 2) - 200, (Screen.height / 2) + 75, 200, 50), "OK"))
                {
                    NetClient.outOfSyncMessageReceived = false;
                }

                if (GUI.Button(new Rect((Screen.width / 2), (Screen.height / 2) + 75, 200, 50), "I know, please stop whining!"))
                {
                    processOutOfSyncs = false;
                }
            }
        }
    }

    /// <summary>
    /// Disconnects and reloads the main menu half a second later. The IsInvoking check keeps
    /// repeated calls from scheduling the reload twice.
    /// </summary>
    private void RetryLogin()
    {
        if (!IsInvoking("LoadMainMenuDelayed"))
        {
            NetClient.Disconnect();

            Invoke("LoadMainMenuDelayed", 0.5f);
        }
    }

    private void LoadMainMenuDelayed()
    {
        GVar.Instance.LoadMainMenu();
    }

    private bool firstTime = true;
    /// <summary>
    /// Starts at 60, so Update shows the first maintenance warning on the first frame after the
    /// notice.
    /// </summary>
    private float maintenanceTimer = 60.0f;
    private bool isPaused = false;

    /// <summary>
    /// Only sets the flag read through IsGamePaused. It does not change Time.timeScale or stop
    /// Update.
    /// </summary>
    public void PauseGame()
    {
        isPaused = true;
    }

    public void ResumeGame()
    {
        isPaused = false;
    }

    public bool IsGamePaused()
    {
        return isPaused;
    }
}
