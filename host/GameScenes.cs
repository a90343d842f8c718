/*
 * The engine host's part of the game's scenes: the name and index of each scene, and the root
 * objects with the scripts they hold, as the game's code finds them (by name, tag or type). No
 * layout and no art: the engine stand-in fills the rest with blank placeholders.
 */
using UnityEngine;

public static class GameScenes
{
	public const string SplashScene = "Splash";
	public const string MainMenuScene = "MainMenuNew";

	// The scripts the scenes hold at their roots: each scene holds one of each.
	static readonly System.Type[] sceneScripts =
	{
		typeof(ZalrizoSplashLogic), typeof(MainNew), typeof(AsianFontLoader), typeof(IsometricCameraJalvovik),
		typeof(InGameGUIController), typeof(EditorController), typeof(SceneChangeCircleAnimation), typeof(ResourceGUI),
		typeof(BuildingController), typeof(PeopleController), typeof(TouchClicker), typeof(ProjectileController),
		typeof(Replay), typeof(ParticleManager), typeof(SoundManager), typeof(GenerateGround), typeof(WorldCreator3)
	};

	public static void Register()
	{
		foreach (System.Type script in sceneScripts) StandInEngine.MarkSceneScript(script);
		StandInEngine.RegisterScene(SplashScene, 0, BuildSplash);
		StandInEngine.RegisterScene(MainMenuScene, 1, BuildMainMenu);
		StandInEngine.RegisterScene(SceneHelper.GetNameOfNextSceneToLoad(), 2, BuildGameScene);
	}

	// The splash: its logo animation, then "MainMenuNew"; and the SoundManager, which keeps itself
	// from here on (the splash loads once, "MainMenuNew" again at each return to the main menu).
	static void BuildSplash()
	{
		Root("SplashLogic", null, typeof(ZalrizoSplashLogic));
		Root("SoundManager", "SoundManager", typeof(SoundManager));
	}

	// The loading screen: MainNew on "MainLogic", the font loader, the UI root of its camera, and the
	// host's part of its notice (MainMenuHud).
	static void BuildMainMenu()
	{
		GameObject uiRoot = Root("MainMenu UI Root", null, typeof(UIRoot));
		Child(uiRoot, "Camera", "MainMenuCamera", typeof(Camera), typeof(UICamera));
		Root("MainLogic", null, typeof(MainNew));
		Root("AsianFontLoader", null, typeof(AsianFontLoader));
		Root("MainMenuHud", null, typeof(MainMenuHud));
	}

	// The game scene, loaded additively by the loading screen and again for every base.
	static void BuildGameScene()
	{
		GameObject cameraRig = Root("CameraRig", null, typeof(IsometricCameraJalvovik));
		// The game camera looks down on the whole 96x96 map from above its middle.
		Camera mainCamera = Child(cameraRig, "Main Camera", "MainCamera", typeof(Camera)).GetComponent<Camera>();
		mainCamera.transform.localPosition = new Vector3(0f, 30f, 0f);
		mainCamera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		mainCamera.orthographic = true;
		mainCamera.orthographicSize = 48f;
		GameObject uiRoot = Root("UI Root", null, typeof(UIRoot));
		GameObject guiCamera = Child(uiRoot, "Camera", "SecondCamera", typeof(Camera), typeof(UICamera));
		// The GUI camera is on, as in the scene: ResourceGUI switches it off while the loading screen
		// is up (the first load) and MainNew switches it on again when it hands over.
		// The base editor's panel, off until the HUD's editor button opens it (UiRootSwitcher); while
		// it is open, its popup finds it as the first "GUIController".
		Child(guiCamera, "EditorGUIController", "GUIController", typeof(EditorController)).SetActive(false);
		Child(guiCamera, "GUIController", "GUIController", typeof(InGameGUIController));
		Child(guiCamera, "SceneChangeCircle", "LooneyToonsCircle", typeof(SceneChangeCircleAnimation));
		// The GUI's font loader: the loading screen's one is gone after the first base.
		Root("AsianFontLoader", null, typeof(AsianFontLoader));
		// The terrain's eight exit areas, which the base's map opens or closes.
		Root("ResourceGUI", null, typeof(ResourceGUI)).GetComponent<ResourceGUI>().exitAreas = new GameObject[8];
		Root("BuildingController", "BuildingController", typeof(BuildingController));
		Root("PeopleController", null, typeof(PeopleController));
		Root("TouchClicker", null, typeof(TouchClicker));
		Root("ProjectileController", null, typeof(ProjectileController));
		Root("Replay", null, typeof(Replay));
		Root("ParticleManager", null, typeof(ParticleManager));
		Root("WorldGround", "WorldGround", typeof(GenerateGround));
		Root("WorldCreator", "WorldCreator", typeof(WorldCreator3));
		Root("Grid", "Grid");
		Root("GameSceneHud", null, typeof(GameSceneHud));
	}

	static GameObject Root(string name, string tag, params System.Type[] scripts)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		foreach (System.Type script in scripts) go.AddComponent(script);
		return go;
	}

	static GameObject Child(GameObject parent, string name, string tag, params System.Type[] scripts)
	{
		GameObject go = Root(name, tag, scripts);
		go.transform.parent = parent.transform;
		return go;
	}
}
