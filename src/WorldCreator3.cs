using UnityEngine;

/*
 * Puts the obstacles (destroyables) of the base on screen into the scene. A clean start scatters
 * the starting obstacles first; loading a base marks each obstacle on the grid and, on the own base
 * when playing offline, lets trees regrow. Every obstacle becomes an object named after its id
 * (GVar.GetGameObjectNameDestroyable), placed on its map cell, under this object.
 */
public class WorldCreator3 : MonoBehaviour
{
	private const string destroyablePrefabFolder = "Prefabs/Destroyables/";

	// A new game's obstacles: each type's start count on free spots of the own base.
	public void AddDestroyables()
	{
		foreach (DestroyableBase.DestroyableType destroyableType in System.Enum.GetValues(typeof(DestroyableBase.DestroyableType)))
		{
			GVar.Instance.CreateDestroyable(destroyableType, -1);
		}
		CreateAllDestroyables();
	}

	public void LoadDestroyables()
	{
		Base currentBase = GVar.Instance.GetCurrentBase();
		for (int i = 0; i < currentBase.baseDestroyables.Count; i++)
		{
			DestroyableBase destroyable = currentBase.baseDestroyables[i];
			Vector2i mapPosition = destroyable.GetMapPosition();
			GVar.Instance.playerMap.GetCurrentMap().SetBlockage(mapPosition.x, mapPosition.y, GVar.Instance.GetDestroyableSize(destroyable.destroyableType), destroyable.id);
		}

		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && !GVar.Instance.loadFromNet)
		{
			GVar.Instance.GenerateTreesAndStumps();
		}
		CreateAllDestroyables();
	}

	private void CreateAllDestroyables()
	{
		Base currentBase = GVar.Instance.GetCurrentBase();
		for (int i = 0; i < currentBase.baseDestroyables.Count; i++)
		{
			CreateDestroyable(currentBase.baseDestroyables[i]);
		}
	}

	public void CreateDestroyable(DestroyableBase destroyable)
	{
		GameObject prefab = Resources.Load(destroyablePrefabFolder + destroyable.destroyableType) as GameObject;
		if (prefab == null)
		{
			return;
		}
		Vector3 position = Positioner.GetWorldCoordinateFromMapPosition(destroyable.GetMapPosition());
		GameObject destroyableObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
		destroyableObject.name = GVar.Instance.GetGameObjectNameDestroyable(destroyable.id);
		destroyableObject.transform.parent = transform;
	}
}
