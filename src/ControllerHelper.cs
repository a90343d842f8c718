using UnityEngine;

/*
 * The registry of the game scene's singletons. Each one is looked up in the loaded scene the first
 * time it is asked for, and again whenever the one held was destroyed (a scene change): Init finds
 * them all at once, FindCivilianController finds the civilian controller that ResourceGUI creates
 * after the scene has started. The sub-menus live on InGameGUIController and are read from there.
 */
public static class ControllerHelper
{
	private static Camera mainCameraField;
	private static IsometricCameraJalvovik isometricCameraJalvovikField;
	private static InGameGUIController inGameGUIControllerField;
	private static ResourceGUI resourceGUIField;
	private static BuildingController buildingControllerField;
	private static PeopleController peopleControllerField;
	private static ParticleManager particleManagerField;
	private static SoundManager soundManagerField;
	private static TouchClicker touchClickerField;
	private static Replay replayField;
	private static ProjectileController projectileControllerField;
	private static GenerateGround generateGroundField;
	private static AtlasHandler atlasHandlerField;

	public static CivilianController civilianController;

	public static void Init()
	{
		mainCameraField = Camera.main;
		isometricCameraJalvovikField = FindIsometricCamera();
		inGameGUIControllerField = Object.FindObjectOfType<InGameGUIController>();
		resourceGUIField = Object.FindObjectOfType<ResourceGUI>();
		buildingControllerField = Object.FindObjectOfType<BuildingController>();
		peopleControllerField = Object.FindObjectOfType<PeopleController>();
		particleManagerField = Object.FindObjectOfType<ParticleManager>();
		soundManagerField = Object.FindObjectOfType<SoundManager>();
		touchClickerField = Object.FindObjectOfType<TouchClicker>();
		replayField = Object.FindObjectOfType<Replay>();
		projectileControllerField = Object.FindObjectOfType<ProjectileController>();
		generateGroundField = Object.FindObjectOfType<GenerateGround>();
		FindCivilianController();
	}

	public static void FindCivilianController()
	{
		civilianController = Object.FindObjectOfType<CivilianController>();
	}

	public static EditorController GetEditorController()
	{
		return Object.FindObjectOfType<EditorController>();
	}

	public static Camera mainCamera
	{
		get
		{
			if (mainCameraField == null)
			{
				mainCameraField = Camera.main;
			}
			return mainCameraField;
		}
	}

	public static IsometricCameraJalvovik isometricCameraJalvovik
	{
		get
		{
			if (isometricCameraJalvovikField == null)
			{
				isometricCameraJalvovikField = FindIsometricCamera();
			}
			return isometricCameraJalvovikField;
		}
	}

	public static InGameGUIController inGameGUIController
	{
		get { return Find(ref inGameGUIControllerField); }
	}

	public static ResourceGUI resourceGUI
	{
		get { return Find(ref resourceGUIField); }
	}

	public static BuildingController buildingController
	{
		get { return Find(ref buildingControllerField); }
	}

	public static PeopleController peopleController
	{
		get { return Find(ref peopleControllerField); }
	}

	public static ParticleManager particleManager
	{
		get { return Find(ref particleManagerField); }
	}

	public static SoundManager soundManager
	{
		get { return Find(ref soundManagerField); }
		set { soundManagerField = value; }
	}

	public static TouchClicker touchClicker
	{
		get { return Find(ref touchClickerField); }
	}

	public static Replay replay
	{
		get { return Find(ref replayField); }
	}

	public static ProjectileController projectileController
	{
		get { return Find(ref projectileControllerField); }
	}

	public static GenerateGround generateGround
	{
		get { return Find(ref generateGroundField); }
	}

	public static BattleSubMenu battleSubMenu
	{
		get { return inGameGUIController != null ? inGameGUIController.battleSubMenu : null; }
	}

	public static TutorialSubMenu tutorialGUI
	{
		get { return inGameGUIController != null ? inGameGUIController.tutorialSubMenu : null; }
	}

	public static AtlasHandler atlasHandler
	{
		get
		{
			if (atlasHandlerField == null)
			{
				atlasHandlerField = new AtlasHandler();
			}
			return atlasHandlerField;
		}
	}

	private static T Find<T>(ref T field) where T : Object
	{
		if (field == null)
		{
			field = Object.FindObjectOfType<T>();
		}
		return field;
	}

	/// <summary>
	/// The game camera's controller sits on the parent of the main camera.
	/// </summary>
	private static IsometricCameraJalvovik FindIsometricCamera()
	{
		if (mainCamera != null && mainCamera.transform.parent != null)
		{
			return mainCamera.transform.parent.GetComponent<IsometricCameraJalvovik>();
		}
		return null;
	}
}
