using UnityEngine;

/*
 * Gameplay helpers shared by the controllers: the medal prices of resources and of time, the
 * geometry of area damage and its fall-off, the centre points of buildings and units, smooth
 * turning between the sixteen directions, and the setup of building and unit objects.
 *
 * Medal prices grow more slowly than the amount they buy: between the listed points the price is
 * interpolated linearly, past the last point it goes on at the last rate, and it is rounded to the
 * nearest whole medal, at least 1 for any positive amount.
 */
public static class Functions
{
	// Amount (seconds, or resources) and its price in medals.
	private static readonly int[,] timeToMedals = { { 0, 0 }, { 60, 1 }, { 3600, 20 }, { 86400, 260 }, { 604800, 1000 } };
	private static readonly int[,] resourcesToMedals = { { 0, 0 }, { 100, 1 }, { 1000, 5 }, { 10000, 25 }, { 100000, 125 }, { 1000000, 600 }, { 10000000, 3000 } };
	private static readonly int[,] allianceMoneyToMedals = { { 0, 0 }, { 10, 1 }, { 100, 5 }, { 1000, 25 }, { 10000, 125 } };

	private const int groundAtlasSize = 2048;
	private const float paratrooperDropHeightPerSecond = 6.0f;
	private const float paratrooperShadowScaleAtDrop = 0.2f;

	public static int CalculateTimeToMedals(int seconds)
	{
		return Interpolate(timeToMedals, seconds);
	}

	public static int CalculateResourcesToMedals(int amount)
	{
		return Interpolate(resourcesToMedals, amount);
	}

	public static int CalculateAllianceMoneyToMedals(int amount)
	{
		return Interpolate(allianceMoneyToMedals, amount);
	}

	private static int Interpolate(int[,] points, int amount)
	{
		if (amount <= 0)
		{
			return 0;
		}

		int last = points.GetLength(0) - 1;
		int i = 1;
		while (i < last && amount > points[i, 0])
		{
			i++;
		}

		float fromAmount = points[i - 1, 0];
		float fromMedals = points[i - 1, 1];
		float rate = (points[i, 1] - fromMedals) / (points[i, 0] - fromAmount);
		return Mathf.Max(1, Mathf.RoundToInt(fromMedals + (amount - fromAmount) * rate));
	}

	/// <summary>
	/// A building stands on the corner of its first cell; its centre is half its size further in.
	/// </summary>
	public static Vector3 GetBuildingCenterPoint(Vector3 buildingPosition, Base.BuildingType buildingType)
	{
		float halfSize = GVar.Instance.GetBuildingSize(buildingType) * 0.5f;
		return new Vector3(buildingPosition.x + halfSize, buildingPosition.y, buildingPosition.z + halfSize);
	}

	/// <summary>
	/// A unit stands on its own centre.
	/// </summary>
	public static Vector3 GetUnitCenterPoint(Vector3 unitPosition, UnitBase.UnitType unitType)
	{
		return unitPosition;
	}

	/// <summary>
	/// Distance on the ground from the point to the nearest cell of the building's footprint, 0
	/// inside it.
	/// </summary>
	private static float GetDistanceToBuilding(Vector3 point, GameObject building, BuildingBase buildingBase)
	{
		Vector3 corner = building.transform.position;
		int size = GVar.Instance.GetBuildingSize(buildingBase.buildingType);
		float dx = Mathf.Max(Mathf.Max(corner.x - point.x, 0f), point.x - (corner.x + size));
		float dz = Mathf.Max(Mathf.Max(corner.z - point.z, 0f), point.z - (corner.z + size));
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static bool IsBuildingInAreaHit(Vector3 centerPoint, GameObject building, BuildingBase buildingBase, float radius)
	{
		return GetDistanceToBuilding(centerPoint, building, buildingBase) <= radius;
	}

	/// <summary>
	/// The damage factor of an area hit: 1 when it lands on the building, falling to 0 at the edge
	/// of the radius.
	/// </summary>
	public static float GetDamageReductionFromBuildingDistance(Vector3 centerPoint, GameObject building, BuildingBase buildingBase, float radius)
	{
		return Mathf.Clamp01(1f - GetDistanceToBuilding(centerPoint, building, buildingBase) / radius);
	}

	public static bool IsUnitInAreaHit(Vector3 centerPoint, GameObject unit, UnitBase unitBase, float radius)
	{
		Vector3 unitCenter = GetUnitCenterPoint(unit.transform.position, unitBase.unitType);
		return GetGroundDistance(centerPoint, unitCenter) <= radius;
	}

	/// <summary>
	/// 1 at the centre of the hit, 0 at the edge of the radius. A hit on the ground measures along
	/// the ground; a hit higher up also counts the height of the unit's part.
	/// </summary>
	public static float GetDamageReductionFromUnitDistance(Vector3 centerPoint, GameObject unitPart, Base.AreaDamageHitPositionLevel hitPositionLevel, float radius)
	{
		float distance = hitPositionLevel == Base.AreaDamageHitPositionLevel.GroundLevel
			? GetGroundDistance(centerPoint, unitPart.transform.position)
			: Vector3.Distance(centerPoint, unitPart.transform.position);
		return Mathf.Clamp01(1f - distance / radius);
	}

	private static float GetGroundDistance(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	/// <summary>
	/// The Tesla's single-target bolt grows stronger the longer it stays on the same target.
	/// </summary>
	public static float GetTeslaDamageFromShootingTimeCounter(float shootingTimeCounter, float singleTargetDamage, float singleTargetDamageFactor)
	{
		return singleTargetDamage * (1f + singleTargetDamageFactor * shootingTimeCounter);
	}

	/// <summary>
	/// Turns one step of the sixteen directions from the last one towards the wanted one, the
	/// shorter way round. Z (no direction) on either side gives the wanted direction.
	/// </summary>
	public static PeopleController.Direction GetNewRotatedDirection(PeopleController.Direction wantedDirection, PeopleController.Direction lastDirection)
	{
		if (wantedDirection == PeopleController.Direction.Z || lastDirection == PeopleController.Direction.Z || wantedDirection == lastDirection)
		{
			return wantedDirection;
		}

		int difference = ((int)wantedDirection - (int)lastDirection + 16) % 16;
		int step = difference <= 8 ? 1 : -1;
		return (PeopleController.Direction)(((int)lastDirection + step + 16) % 16);
	}

	/// <summary>
	/// This build runs on Android, where there is no low iPhone generation to spare.
	/// </summary>
	public static bool IsLowiPhoneGeneration()
	{
		return false;
	}

	public static void ShakeCamera(GameObject cameraObject, float strength, float duration)
	{
		iTween.ShakePosition(cameraObject, new Vector3(strength * 0.5f, strength * 0.5f, 0f), duration);
	}

	/// <summary>
	/// The sprite plane of a building or a unit faces the camera; a building's plane also stands in
	/// the middle of its footprint.
	/// </summary>
	public static void SetupBuildingAndTroopsMovingPlane(GameObject go, int size)
	{
		Transform movingPlane = SetupBuildingAndTroopsMovingPlane(go);
		if (movingPlane != null)
		{
			movingPlane.localPosition = new Vector3(size * 0.5f, movingPlane.localPosition.y, size * 0.5f);
		}
	}

	public static Transform SetupBuildingAndTroopsMovingPlane(GameObject go)
	{
		Transform movingPlane = go.transform.FindChild("MovingPlane");
		if (movingPlane != null && ControllerHelper.mainCamera != null)
		{
			movingPlane.rotation = ControllerHelper.mainCamera.transform.rotation;
		}
		return movingPlane;
	}

	/// <summary>
	/// Gives the building's ground area a fade for the placement grid; with fadeIn it starts
	/// showing at once.
	/// </summary>
	public static void AddAreaFadeScript(GameObject building, bool fadeIn)
	{
		Transform area = building.transform.FindChild("Area");
		if (area == null)
		{
			return;
		}

		GridFade areaFade = area.GetComponent<GridFade>();
		if (areaFade == null)
		{
			areaFade = area.gameObject.AddComponent<GridFade>();
		}

		if (fadeIn)
		{
			areaFade.SetOriginalColor();
			Color showColor = areaFade.GetColor();
			showColor.a = GridFade.alphaValueShow;
			areaFade.SetColor(showColor, true, false, null);
		}
	}

	/// <summary>
	/// Maps the ground quad of a building onto the square of the ground atlas (2048 pixels, counted
	/// from the top left) at the given pixel offset and size.
	/// </summary>
	public static void SetBuildingGround(Mesh mesh, int textureSize, int textureOffsetX, int textureOffsetY)
	{
		Vector3[] vertices = mesh.vertices;
		if (vertices.Length == 0)
		{
			return;
		}

		Vector3 min = vertices[0];
		Vector3 max = vertices[0];
		for (int i = 1; i < vertices.Length; i++)
		{
			min = new Vector3(Mathf.Min(min.x, vertices[i].x), Mathf.Min(min.y, vertices[i].y), Mathf.Min(min.z, vertices[i].z));
			max = new Vector3(Mathf.Max(max.x, vertices[i].x), Mathf.Max(max.y, vertices[i].y), Mathf.Max(max.z, vertices[i].z));
		}
		Vector3 size = max - min;

		Vector2[] uv = new Vector2[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			float u = size.x > 0f ? (vertices[i].x - min.x) / size.x : 0f;
			float v = size.z > 0f ? (vertices[i].z - min.z) / size.z : (size.y > 0f ? (vertices[i].y - min.y) / size.y : 0f);
			uv[i] = new Vector2(
				(textureOffsetX + u * textureSize) / groundAtlasSize,
				1f - (textureOffsetY + (1f - v) * textureSize) / groundAtlasSize);
		}
		mesh.uv = uv;
	}

	/// <summary>
	/// Lifts the paratrooper's sprite as high as it falls in the given time and shrinks its shadow;
	/// the landing brings both back to where they were.
	/// </summary>
	public static void SetParatrooperBeforeDrop(GameObject unit, float fallDuration, out Vector3 wrapperDropLocalPosition, out Vector3 shadowDropLocalScale)
	{
		Transform wrapper = unit.transform.FindChild("MovingPlane/Wrapper");
		Transform shadow = unit.transform.FindChild("Shadow");

		wrapperDropLocalPosition = Vector3.zero;
		shadowDropLocalScale = Vector3.zero;

		if (wrapper != null)
		{
			wrapperDropLocalPosition = wrapper.localPosition + Vector3.up * (fallDuration * paratrooperDropHeightPerSecond);
			wrapper.localPosition = wrapperDropLocalPosition;
		}
		if (shadow != null)
		{
			shadowDropLocalScale = shadow.localScale * paratrooperShadowScaleAtDrop;
			shadow.localScale = shadowDropLocalScale;
		}
	}

	/// <summary>
	/// A copy of the building's prefab for a shop card; a building that cannot be bought is shown
	/// greyed out.
	/// </summary>
	public static GameObject InstantiateBuildingToUI(Vector3 position, Base.BuildingType buildingType, int level, bool forceDisable)
	{
		GameObject prefab = ControllerHelper.resourceGUI.GetPrefabByType(buildingType);
		if (prefab == null)
		{
			return null;
		}

		GameObject image = Object.Instantiate(prefab, position, prefab.transform.rotation) as GameObject;

		if (forceDisable)
		{
			foreach (Renderer renderer in image.GetComponentsInChildren<Renderer>())
			{
				renderer.material.color = Color.grey;
			}
		}
		return image;
	}
}
