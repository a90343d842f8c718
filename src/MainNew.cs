/*
 * Runs the loading screen shown before the game scene. Awake clears leftover global, network, chat
 * and notification state and scales the UI to the screen height. Start sizes the background,
 * logos, tip and bar from the aspect ratio, starts session tracking and fonts, and calls
 * DelayedStart once the stored age gate value is positive. DelayedStart reads the saved ids,
 * starts analytics and, in release builds, runs StartLevelLoad, which loads the next scene
 * additively and updates gameLoadingPercent for the bar drawn in OnGUI. Update waits for the
 * loaded scene's resource GUI, then hands over the cameras and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainNew : MonoBehaviour
{
	private Int64 userId;
	private Int64 additionalId;
	private string userName = string.Empty;
	private bool levelLoadStarted = false;

	public int gameLoadingPercent;
	public UIProgressBar loadingProgress;
	public MainMenuInfoPopup infoPopup;
	public UILabel tipText;
	public UITexture loadingImage;
	public UISprite ttaLogo;
	public UISprite jalvovikLogo;
	public Transform loadingSectionParent;

	/// <summary>
	/// Set in Awake as a linear function of screen height, where 640 maps to 0.5551 and 1536 to 1.0
	/// (1088 gives about 0.778); other heights extrapolate. The Adjust methods called from Start
	/// read it, so it must be set first.
	/// </summary>
	private float menuScaleFactor = 1.0f;
	
	/// <summary>
	/// Setting the UI root's manualHeight to the screen height makes one UI unit equal to one
	/// pixel, which the pixel-based positions in the Adjust methods rely on.
	/// </summary>
	void Awake()
	{
		// Do clean once more, It is needed so that all past versions of the game are
		// also cleaned before game loads all new content
		GVar.Clean();
		GVar.Instance.Init();
		
		// Reset these on start for being sure
		NetClient.currentOrderNumber = 0;
		NetClient.containerNames = new List<string>();
		NetClient.containerDatas = new ArrayList();
		NetClient.containerOrderNumbers = new List<int>();
		NetClient.backupContainerNames = new List<string>();
		NetClient.backupContainerDatas = new ArrayList();
		NetClient.backupContainerOrderNumbers = new List<int>();
		NetClient.allianceChatMessagesList = new List<AllianceChatMessageItem>();
		NetClient.outOfSyncMessageReceived = false;
		NetClient.outOfSyncMessageText = string.Empty;
		NetClient.lastSyncTime = System.DateTime.UtcNow;
		NetClient.tryingToReconnect = false;
		NetClient.reconnectDns = null;
		NetClient.cheatCheckHasFailed = false;
		IAPAgent.isPurchaseHappening = false;
		ChatSubMenu.allianceChatMessageContents = new List<ChatMessageContents>();
		ChatSubMenu.chatMessageContents = new List<ChatMessageContents>();
		LocalNotificationHandler.areWeReadyForLocalNotifications = false;
		
		// Disable info popup to avoid flicker if info popup is enabled during compilation
		infoPopup.gameObject.SetActive(false);

		// Get the scale of info popup
		menuScaleFactor = 0.5551f + (((float)Screen.height - 640.0f) * (1.0f - 0.5551f) / (1536.0f - 640.0f));

		// Set the background scaling
		GameObject.FindGameObjectWithTag("MainMenuCamera").transform.parent.GetComponent<UIRoot>().manualHeight = Screen.height;
		// Scale the info popup properly
		infoPopup.transform.localScale = new Vector3(menuScaleFactor, menuScaleFactor, 1.0f);

		// Set empty text to tip
		tipText.text = string.Empty;
	}

	void Start()
	{
		// All sizes below use landscape terms: AR is the long side over the short side and
		// pixelHeight is the short side, so 1136x640 gives 1.775 and 640 in either orientation.
		Application.targetFrameRate = 30;

		// Get shared calculation values and calculate aspect ratio
		float deviceWidth = (float)Screen.width;
		float deviceHeight = (float)Screen.height;
		float deviceAR = deviceWidth / deviceHeight;
		int pixelHeight = Screen.height;
		if (deviceHeight > deviceWidth)
		{
			deviceAR = deviceHeight / deviceWidth;
			pixelHeight = Screen.width;
		}

		Debug.Log("At Start() Device AR: " + deviceAR + " pixelheight " + pixelHeight);

		// Adjust all the random images
		AdjustLoadingImage(deviceAR, pixelHeight);
		AdjustLogos(deviceAR, pixelHeight);
		AdjustTipAndLoadingBar(deviceAR, pixelHeight);
		// Start showing images
		gameLoadingPercent = 0;
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(loadingProgress.transform), 0.0f);
		MATSDK.MATBinding.Init("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATSDK.MATBinding.MeasureSession();

		// This really needs to be added to all places that use any kind of text
		Debug.Log(TextManager.GetText("GAME_NAME"));

		// Change the font of image text manually if needed
		GUIHelper.ChangeToAsianFontIfNeeded(tipText, GameObject.Find("AsianFontLoader").GetComponent<AsianFontLoader>().LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(loadingSectionParent.Find("LoadingText").GetComponent<UILabel>(), GameObject.Find("AsianFontLoader").GetComponent<AsianFontLoader>().LoadCorrectAsianFont());
		
		// When the gate has not been passed, nothing loads until something else calls the public
		// DelayedStart.
		int ageGateValue = PlayerPrefs.GetInt("AgeGateValue", 0);

		// Start loading game here if age gate is already passed
		if (ageGateValue > 0)
		{
			DelayedStart();
		}
	}

	private bool delayedStartStarted = false;

	public void DelayedStart()
	{
		// The flag makes the body run only once, however many times DelayedStart is called.
		if (delayedStartStarted == false)
			delayedStartStarted = true;
		else
			return;

		// Missing keys fall back to "0"; Int64.Parse throws if a stored value is not numeric.
		userId = Int64.Parse(PlayerPrefs.GetString(PlayerPrefsKeys.userId, "0"));
		additionalId = Int64.Parse(PlayerPrefs.GetString(PlayerPrefsKeys.additionalId, "0"));
		userName = PlayerPrefs.GetString(PlayerPrefsKeys.userName, string.Empty);

		// Init Flurry
		FlurryAgent.Init();

		if (!Fiksu.initialized) Fiksu.Initialize();

		// Release builds start loading right away; other builds wait for the Play button in OnGUI.
		if (BuildHelper.isReleaseMode)
		{
			// Set game to run as release
			GVar.Instance.comingFromMainMenu = true;
			
			// Load game here
			StartCoroutine(StartLevelLoad());

		}

		// Set the tip for this client
		tipText.text = StringHelper.TutorialAndLoadingTipColorReplace(LocalizationHelper.GetRandomTip(), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextBasic), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextHighlight));
		loadingSectionParent.Find("LoadingText").GetComponent<UILabel>().text = TextManager.GetText("LOADING_TEXT");
	}

	void Update()
	{
		// Resource end.
		if (null != ControllerHelper.resourceGUI)
		{
			// Nothing happens while resourceGUI is null; once its startIsRun flag is set, progress
			// jumps to at least 50.
			if (ControllerHelper.resourceGUI.startIsRun && gameLoadingPercent < 50)
			{
				gameLoadingPercent = 50;
			}

			if (ControllerHelper.resourceGUI.isDelayedStartRun())
			{
				// Destroy main menu background
				GameObject mainMenuCamera = GameObject.FindGameObjectWithTag("MainMenuCamera");
				// The handover happens in this order: remove the loading background, enable the
				// game's GUI camera and input, clear the release flag, warm up the context menu,
				// then destroy this loader.
				UnityEngine.Object.Destroy(mainMenuCamera.transform.parent.gameObject);
				
				// Set nGUI cameras active
				ControllerHelper.resourceGUI.guiCamera.transform.GetComponent<UICamera>().enabled = true;
				ControllerHelper.resourceGUI.guiCamera.enabled = true;
				
				// Set that game is no longer run in release
				GVar.Instance.comingFromMainMenu = false;
				
				// Show context menu once here to get all caching etc. extra glitch done first
				ControllerHelper.inGameGUIController.ShowContextMenu(false);
				ControllerHelper.inGameGUIController.HideContextMenu(false);
				
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	void OnGUI()
	{
		// Play button for the testing
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(loadingProgress.transform), gameLoadingPercent / 100f);

		// Buttons are hidden once a load has started, so a second load cannot be started from
		// here.
		if (false == levelLoadStarted)
		{
			if (!BuildHelper.isReleaseMode)
			{
				if (GUI.Button(new Rect(Screen.width * 0.375f, Screen.height * 0.40f, Screen.width * 0.25f, Screen.height * 0.25f), "Play on server"))
				{
					// Set game to run as not release
					GVar.Instance.comingFromMainMenu = true;
					
					// Load game here
					StartCoroutine(StartLevelLoad());
				}
				
				if (GUI.Button(new Rect(5.0f, 5.0f, 100.0f, 50.0f), "Clear Playerprefs"))
				{
					PlayerPrefs.DeleteKey(PlayerPrefsKeys.userId);
					PlayerPrefs.DeleteKey(PlayerPrefsKeys.userName);
					PlayerPrefs.DeleteKey(PlayerPrefsKeys.googlePlayLogin);
					PlayerPrefs.Save();
				}
			}
		}
	}
					
	/// <summary>
	/// Resets activity and network state and copies the saved ids into GVar before loading, so the
	/// next scene starts with them.
	/// </summary>
	private IEnumerator StartLevelLoad()
	{
		UserActiveCheck.lastActivityTime = System.DateTime.MinValue;
		NetClient.Reset();
			
		GVar.Instance.userId = userId;
		GVar.Instance.additionalId = additionalId;

		NetClient.waitingForGameCenterAuthenticate = false;

		NetClient.waitingForInAppPurchase = false;
		GVar.Instance.loadFromNet = true;
		GVar.Instance.useNewUserIdLoading = true;
					
		levelLoadStarted = true;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(SceneHelper.GetNameOfNextSceneToLoad());
		// With activation held back, Unity stops progress at 0.9 until activation is allowed, so
		// the 0.8 check is reached. The bar shows progress times 40, e.g. 0.9 gives 36.
		async.allowSceneActivation = false;
		while (!async.isDone)
		{
			// Scale this so, only 40% of loading is first scene and rest is this one
			gameLoadingPercent = (int)(async.progress * 0.4f * 100.0f);

			// When 80% is done, enable scene to activate
            if (async.progress >= 0.8f)
			{
				// Activation is allowed one frame after the 0.8 threshold is reached.
				yield return null;
                async.allowSceneActivation = true;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Expects three children with these exact names under the bar.
	/// </summary>
	private UISprite[] GetUISpritesOfThreePartBar(Transform barParent)
	{
		UISprite[] progressBarSprites = new UISprite[3];
		progressBarSprites[0] = barParent.Find("Foreground - 1").GetComponent<UISprite>();
		progressBarSprites[1] = barParent.Find("Foreground - 2").GetComponent<UISprite>();
		progressBarSprites[2] = barParent.Find("Foreground - 3").GetComponent<UISprite>();

		return progressBarSprites;
	}

	
	private void AdjustLoadingImage(float deviceAR, int pixelHeight)
	{

		// Width covers the full long side (AR times short side) and height is three quarters of
		// it; e.g. 1.775 times 640 gives 1136 wide and 852 high, with one extra pixel added to
		// each.
		int texWidth = Mathf.CeilToInt(deviceAR * pixelHeight); // This is width of width scaled to height

		// Calculate aspect ratios of different screen resolutions and set manual sizes accordingly
		int newWidth = Mathf.CeilToInt(texWidth); 
		int newHeight = Mathf.CeilToInt(newWidth*3.0f/4.0f); 

		// All dimensions are now manually set in code so atlases are not needed for loading screen
		loadingImage.width = newWidth + 1;
		loadingImage.height = newHeight + 1;
	}

	private void AdjustLogos(float deviceAR, int pixelHeight)
	{

		// Positions are offsets from the centre in half-screen units. For 1136x640, the half
		// height is 320 and the first logo's x is -568 + 50 = -518, which is 50 in from the left
		// edge and 30 below the top.
		int modifiedPixelHeight = pixelHeight / 2;
		
		int ourXPosition = Mathf.CeilToInt (-deviceAR * modifiedPixelHeight + 50);
		int ourYPosition = modifiedPixelHeight - 30;

		ttaLogo.transform.localPosition = new Vector3(ourXPosition, ourYPosition, 0);

		// The logo size is multiplied by the factor from Awake each time this runs.
		ttaLogo.width = Mathf.CeilToInt(menuScaleFactor * ttaLogo.width);
		ttaLogo.height = Mathf.CeilToInt(menuScaleFactor * ttaLogo.height);
				
		int jalvovikXPosition = Mathf.CeilToInt (deviceAR * modifiedPixelHeight - 40);
		int jalvovikYPosition = -modifiedPixelHeight + 20;
		
		jalvovikLogo.transform.localPosition = new Vector3 (jalvovikXPosition, jalvovikYPosition, 0);

		// Because this compares half of the short side, only screens whose short side is 2160 or
		// more keep the default sprite and size.
		if (modifiedPixelHeight < 1080)
		{
		jalvovikLogo.spriteName = "HD_jalvovik_logo_small";
		jalvovikLogo.width = 113;
		jalvovikLogo.height = 94;


		}
	}

	private void AdjustTipAndLoadingBar(float deviceAR, int pixelHeight)
	{
		// The tip is placed 78% and the loading section 57% of the half height below centre; a 640
		// short side gives -249.6 and -182.4.
		pixelHeight = pixelHeight / 2;
		tipText.transform.parent.localPosition = new Vector3 (0, -pixelHeight*0.78f, 0);
		tipText.transform.parent.localScale = new Vector3 (menuScaleFactor, menuScaleFactor, 1);
		
		loadingSectionParent.localPosition = new Vector3 (0, -pixelHeight*0.57f, 0);
		loadingSectionParent.localScale = new Vector3 (menuScaleFactor, menuScaleFactor, 1);
	}
}
