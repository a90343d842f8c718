/*
 * Maps a building's size and armor level to a spot in a ground texture atlas and applies it to the
 * building's ground mesh. It also spawns a colored particle effect and plays a sound when a
 * blueprint is found, and defines a struct that groups the references kept for one shooting
 * target. The UV logic is static and works only on the Transform passed in. The particle method
 * uses the instance's part_01 position.
 */
using UnityEngine;
using static Base;

public partial class BuildingController : MonoBehaviour
{
	public partial class BuildingObject
	{
		/// <summary>
		/// Zero and Empty are separate members, so code using this enum can tell the two states
		/// apart.
		/// </summary>
		private enum AmountVisualizationStage
		{
			Zero,
			Empty,
			Low,
			Medium,
			High
		};
		/// <summary>
		/// Picks the column u and row v for the texture tile, then passes them with the tile step
		/// to Functions.SetBuildingGround. Levels share a tile in pairs from 1 to 18, while 19 and
		/// 20 each get their own tile, and any level above 20 reuses the level-20 tile. That gives
		/// eleven tiles per size. For example, size 6 at armor 9 gives u=0, v=1228, the first tile
		/// of the second row.
		/// </summary>
		public static void SetBuildingGroundRelatedToArmorLevel(Transform ground, BuildingType buildingType, int armorLevel)
		{
			// Turrets and the mine types leave their ground untouched.
			if (ground != null && (buildingType == BuildingType.Turret || buildingType == BuildingType.APMine || buildingType == BuildingType.ATMine || buildingType == BuildingType.AAMine || buildingType == BuildingType.EMPMine))
			{
				return;
			}

			if(ground != null)
			{
				// For every size, offset equals the step between neighboring u values: 103, 154,
				// 205 or 256.
				int offset = 0; // offset for UV to position the start location of texture
				int buildingSize = GVar.Instance.GetBuildingSize(buildingType);
				int u = 0;
				int v = 0;
				// A size other than 4, 6, 8 or 10, or an armor level of zero or below, matches no
				// case. The mesh is then still updated, with offset, u and v all at 0.
				switch(buildingSize)
				{
				// All eleven size-4 tiles sit in one row at v=1279, with u running from 768 to
				// 1798 in steps of 103.
				case 4:
					offset = 103;
					if(armorLevel > 20)
					{
						u = 1798;
						v = 1279;
					}
					else
					{
						switch(armorLevel)
						{
						case 1:
						case 2:
							u = 768;
							v = 1279;
							break;
						case 3:
						case 4:
							u = 871;
							v = 1279;
							break;
						case 5:
						case 6:
							u = 974;
							v = 1279;
							break;
						case 7:
						case 8:
							u = 1077;
							v = 1279;
							break;
						case 9:
						case 10:
							u = 1180;
							v = 1279;
							break;
						case 11:
						case 12:
							u = 1283;
							v = 1279;
							break;
						case 13:
						case 14:
							u = 1386;
							v = 1279;
							break;
						case 15:
						case 16:
							u = 1489;
							v = 1279;
							break;
						case 17:
						case 18:
							u = 1592;
							v = 1279;
							break;
						case 19:
							u = 1695;
							v = 1279;
							break;
						case 20:
							u = 1798;
							v = 1279;
							break;
						}
					}
					break;
				// Size-6 tiles wrap four per row, and v drops by 154 for each new row: 1382, then
				// 1228, then 1074.
				case 6:
					offset = 154;
					if(armorLevel > 20)
					{
						u = 308;
						v = 1074;
					}
					else
					{
						switch(armorLevel)
						{
						case 1:
						case 2:
							u = 0;
							v = 1382;
							break;
						case 3:
						case 4:
							u = 154;
							v = 1382;
							break;
						case 5:
						case 6:
							u = 308;
							v = 1382;
							break;
						case 7:
						case 8:
							u = 462;
							v = 1382;
							break;
						case 9:
						case 10:
							u = 0;
							v = 1228;
							break;
						case 11:
						case 12:
							u = 154;
							v = 1228;
							break;
						case 13:
						case 14:
							u = 308;
							v = 1228;
							break;
						case 15:
						case 16:
							u = 462;
							v = 1228;
							break;
						case 17:
						case 18:
							u = 0;
							v = 1074;
							break;
						case 19:
							u = 154;
							v = 1074;
							break;
						case 20:
							u = 308;
							v = 1074;
							break;
						}
					}
					break;
				// Size-8 tiles wrap six per row, dropping from v=1587 to v=1382 after level 12.
				case 8:
					offset = 205;
					if(armorLevel > 20)
					{
						u = 1588;
						v = 1382;
					}
					else
					{
						switch(armorLevel)
						{
						case 1:
						case 2:
							u = 768;
							v = 1587;
							break;
						case 3:
						case 4:
							u = 973;
							v = 1587;
							break;
						case 5:
						case 6:
							u = 1178;
							v = 1587;
							break;
						case 7:
						case 8:
							u = 1383;
							v = 1587;
							break;
						case 9:
						case 10:
							u = 1588;
							v = 1587;
							break;
						case 11:
						case 12:
							u = 1793;
							v = 1587;
							break;
						case 13:
						case 14:
							u = 768;
							v = 1382;
							break;
						case 15:
						case 16:
							u = 973;
							v = 1382;
							break;
						case 17:
						case 18:
							u = 1178;
							v = 1382;
							break;
						case 19:
							u = 1383;
							v = 1382;
							break;
						case 20:
							u = 1588;
							v = 1382;
							break;
						}
					}
					break;
				// Size-10 tiles wrap eight per row, dropping from v=1792 to v=1536 after level 16.
				case 10:
					offset = 256;
					if(armorLevel > 20)
					{
						u = 512;
						v = 1536;
					}
					else
					{
						switch(armorLevel)
						{
						case 1:
						case 2:
							u = 0;
							v = 1792;
							break;
						case 3:
						case 4:
							u = 256;
							v = 1792;
							break;
						case 5:
						case 6:
							u = 512;
							v = 1792;
							break;
						case 7:
						case 8:
							u = 768;
							v = 1792;
							break;
						case 9:
						case 10:
							u = 1024;
							v = 1792;
							break;
						case 11:
						case 12:
							u = 1280;
							v = 1792;
							break;
						case 13:
						case 14:
							u = 1536;
							v = 1792;
							break;
						case 15:
						case 16:
							u = 1792;
							v = 1792;
							break;
						case 17:
						case 18:
							u = 0;
							v = 1536;
							break;
						case 19:
							u = 256;
							v = 1536;
							break;
						case 20:
							u = 512;
							v = 1536;
							break;
						}
					}
					break;
				}
				// MeshFilter.mesh gives this object its own mesh instance, so the UV change does
				// not reach other buildings that share the asset.
				Mesh mesh = ground.GetComponent<MeshFilter>().mesh;
				Functions.SetBuildingGround(mesh, offset, u, v);
			}
		}
		/// <summary>
		/// Each prefab is spawned at part_01 with the prefab's own rotation. A color whose prefab
		/// is not assigned spawns nothing. The sound plays after the switch whatever the type.
		/// </summary>
		public void DoBlueprintParticle(BlueprintType blueprintType)
		{
			switch(blueprintType)
			{
			case BlueprintType.Blue:
				if(ControllerHelper.particleManager.blueprintFoundBluePrefab != null)
				{
					GameObject.Instantiate(ControllerHelper.particleManager.blueprintFoundBluePrefab, part_01.position, ControllerHelper.particleManager.blueprintFoundBluePrefab.transform.rotation);
				}
				break;
			case BlueprintType.Gold:
				if(ControllerHelper.particleManager.blueprintFoundGoldPrefab != null)
				{
					GameObject.Instantiate(ControllerHelper.particleManager.blueprintFoundGoldPrefab, part_01.position, ControllerHelper.particleManager.blueprintFoundGoldPrefab.transform.rotation);
				}
				break;
			case BlueprintType.Green:
				if(ControllerHelper.particleManager.blueprintFoundGreenPrefab != null)
				{
					GameObject.Instantiate(ControllerHelper.particleManager.blueprintFoundGreenPrefab, part_01.position, ControllerHelper.particleManager.blueprintFoundGreenPrefab.transform.rotation);
				}
				break;
			case BlueprintType.Red:
				if(ControllerHelper.particleManager.blueprintFoundRedPrefab != null)
				{
					GameObject.Instantiate(ControllerHelper.particleManager.blueprintFoundRedPrefab, part_01.position, ControllerHelper.particleManager.blueprintFoundRedPrefab.transform.rotation);
				}
				break;
			}
			ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.BlueprintFound, -1);
		}
		/// <summary>
		/// Keeps together the target's GameObject, its wrapper Transform, its UnitBase and its
		/// PeopleController unit entry. The constructor sets all four fields.
		/// </summary>
		private struct ShootingTarget
		{
			public GameObject shootingTarget;
			public Transform shootingTargetWrapper;
			public UnitBase shootingTargetUnitBase;
			public PeopleController.UnitObject unitObject;
			public ShootingTarget(GameObject shootingTarget, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase, PeopleController.UnitObject unitObject)
			{
				this.shootingTarget = shootingTarget;
				this.shootingTargetWrapper = shootingTargetWrapper;
				this.shootingTargetUnitBase = shootingTargetUnitBase;
				this.unitObject = unitObject;
			}
		}
	}
}
