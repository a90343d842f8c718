using UnityEngine;

/*
 * The game camera's rig: the parent object of the main camera. Dragging over the map moves the
 * rig (unless the touch is on the GUI or TouchClicker is dragging a building), and the game can
 * move it to centre a point of the map. The camera's background and the rig's weather particles
 * follow the terrain of the base on show.
 */
public class IsometricCameraJalvovik : MonoBehaviour
{
	private Transform myTransform;
	private GameObject secondCamera;

	private bool isPanning = false;
	private Vector3 lastPanGroundPoint;

	private bool isCentralizing = false;
	private Vector3 centralizeStart;
	private Vector3 centralizeEnd;
	private float centralizeTime;
	private float centralizeTimeCounter;
	private bool centralizeWithEasing;

	void Awake()
	{
		myTransform = transform;
	}

	void Update()
	{
		if (isCentralizing)
		{
			centralizeTimeCounter += Time.deltaTime;
			float t = Mathf.Clamp01(centralizeTimeCounter / centralizeTime);
			myTransform.position = Vector3.Lerp(centralizeStart, centralizeEnd, centralizeWithEasing ? t * t * (3f - 2f * t) : t);
			isCentralizing = t < 1.0f;
			return;
		}

		bool isPointerDown = Input.touchCount > 0 || Input.GetMouseButton(0);
		TouchClicker touchClicker = ControllerHelper.touchClicker;

		if (!isPointerDown || IsPointerOnGui() || (touchClicker != null && touchClicker.IsDraggingBuilding()))
		{
			isPanning = false;
			return;
		}

		Vector3 groundPoint = GetGroundPoint(GetPointerPosition());
		if (isPanning)
		{
			// The ground point under the finger stays under it: the rig moves against the drag.
			myTransform.position += lastPanGroundPoint - groundPoint;
		}
		else
		{
			lastPanGroundPoint = groundPoint;
			isPanning = true;
		}
	}

	public void SetSecondCamera(GameObject secondCamera)
	{
		this.secondCamera = secondCamera;
	}

	/// <summary>
	/// Moves the rig so that the camera looks at the position, over the given time (0 at once),
	/// easing in and out when asked.
	/// </summary>
	public void ForceCentralizeToPosition(Vector3 position, float moveTime, bool useEasing)
	{
		Vector3 lookedAt = GetGroundPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		Vector3 target = myTransform.position + new Vector3(position.x - lookedAt.x, 0f, position.z - lookedAt.z);

		isPanning = false;
		if (moveTime <= 0.0f)
		{
			myTransform.position = target;
			isCentralizing = false;
			return;
		}

		centralizeStart = myTransform.position;
		centralizeEnd = target;
		centralizeTime = moveTime;
		centralizeTimeCounter = 0.0f;
		centralizeWithEasing = useEasing;
		isCentralizing = true;
	}

	public void SetCameraBackgroundColor()
	{
		if (ControllerHelper.mainCamera != null)
		{
			ControllerHelper.mainCamera.backgroundColor = GetTerrainColor(GVar.Instance.GetCurrentBase().terrainType);
		}
	}

	/// <summary>
	/// Of the rig's weather particles (children of "TerrainParticles" named after the terrain
	/// types) only the current terrain's one runs.
	/// </summary>
	public void SetTerrainParticles()
	{
		Transform terrainParticles = myTransform.FindChild("TerrainParticles");
		if (terrainParticles == null)
		{
			return;
		}

		string terrainName = GVar.Instance.GetCurrentBase().terrainType.ToString();
		for (int i = 0; i < terrainParticles.childCount; i++)
		{
			Transform child = terrainParticles.GetChild(i);
			child.gameObject.SetActive(child.name == terrainName);
		}
	}

	/// <summary>
	/// The colour around the map for each terrain; the map's edges fade into it.
	/// </summary>
	public static Color GetTerrainColor(Base.TerrainType terrainType)
	{
		switch (terrainType)
		{
			case Base.TerrainType.Grass:
				return new Color(0.35f, 0.52f, 0.24f);
			case Base.TerrainType.Snow:
				return new Color(0.88f, 0.91f, 0.95f);
			case Base.TerrainType.City:
				return new Color(0.42f, 0.42f, 0.44f);
			default:
				return new Color(0.86f, 0.76f, 0.54f);
		}
	}

	/// <summary>
	/// Where the camera's ray through the screen point meets the ground (height 0).
	/// </summary>
	public static Vector3 GetGroundPoint(Vector3 screenPosition)
	{
		Camera camera = ControllerHelper.mainCamera;
		Vector3 near = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 1f));
		Vector3 direction = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 2f)) - near;
		return near - direction * (near.y / direction.y);
	}

	public static Vector3 GetPointerPosition()
	{
		if (Input.touchCount > 0)
		{
			Vector2 touchPosition = Input.GetTouch(0).position;
			return new Vector3(touchPosition.x, touchPosition.y, 0f);
		}
		return Input.mousePosition;
	}

	/// <summary>
	/// A touch that NGUI's camera has under a widget belongs to the GUI, while that camera is on.
	/// </summary>
	private bool IsPointerOnGui()
	{
		return secondCamera != null && secondCamera.activeInHierarchy && UICamera.hoveredObject != null;
	}
}
