/*
 * Keeps one building's visuals and combat state in step with its data. It reloads the textures and
 * atlas data for each part by level and picks the alliance banner icon. It hides muzzle flashes
 * and tesla bolts, adds and removes upgrade-boost particles, hands out the eight follow-to points
 * around the building to troop slots, and turns a defensive building toward its target before it
 * fires. These methods share BuildingObject fields such as spriteScripts, playbackFPSIdle,
 * troopsFollowToPointSlotIds and shootingTargets. AddBuildingBoostParticle multiplies
 * playbackFPSIdle, and RemoveBuildingBoostParticle divides it back only when a boost particle
 * object exists, so the two calls are meant to be paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BuildingController : MonoBehaviour {
	public partial class BuildingObject {
		// UPDATES THE BUILDING TEXTURE - when a building is built or is rearmed - called when the building is built
		public void ChangeBuildingTexture() {
 
			// The level is recorded before the decoration early return, so lastBuildingLevel
			// matches the data even for decorations that skip all sprite work.
			lastBuildingLevel = buildingBase.level;
			if (buildingBase.isDecoration) {
				return;
			}

			// Looks at the building level, and updates the particular IDLE animation lag time
			UpdateSpritePrefixLevelPart ();
			
			// Parts 1 to 3 each follow the same steps. GVar returns a texture path and an atlas
			// path for the type and level. An empty path or a failed Resources.Load leaves the
			// previous asset in place. ResetJson then rebuilds the sprite for the current level. A
			// part is skipped when its transform is null or spriteScripts has no script at that
			// index.
			if (part_01 != null) {
				if (spriteScripts != null && spriteScripts.Length > 0) {
					if (spriteScripts [0] != null) {
						string buildingTextureStringPart01 = GVar.Instance.GetBuildingTextureStringPart01 (buildingBase.buildingType, buildingBase.level);
						if (buildingTextureStringPart01.Length > 0) {
							Texture2D newBuildingTexture01 = Resources.Load ("Textures/Buildings/" + buildingTextureStringPart01) as Texture2D;
							if (newBuildingTexture01 != null) {
								spriteScripts [0].SetTexture (newBuildingTexture01);
							}
						}
	
						string newBuildingTextureAtlasStringPart01 = GVar.Instance.GetBuildingSpriteStringPart01 (buildingBase.buildingType, buildingBase.level);
						if (newBuildingTextureAtlasStringPart01.Length > 0) {
							TextAsset newBuildingTextureAtlasPart01 = Resources.Load ("Textures/Buildings/" + newBuildingTextureAtlasStringPart01) as TextAsset;
							if (newBuildingTextureAtlasPart01 != null) {
								spriteScripts [0].atlasCoordinates = newBuildingTextureAtlasPart01;
							}
						}
						// Facing is reset to west in three matching forms (idleDirection,
						// lastDirection, lastDirectionEnum), so later direction comparisons in
						// ShootTarget start from W after every texture change.
						spriteScripts [0].ResetJson (buildingBase.level);
						idleDirection = 12;
						lastDirection = "W";
						lastDirectionEnum = PeopleController.Direction.W;
						// Building levels are 1-based and the AnimationLevelPart cast is 0-based,
						// so level 1 maps to enum value 0 and level 3 maps to value 2.
						lastAnimationLevelPart = (Sprite3dAnimated.AnimationLevelPart)(lastBuildingLevel - 1);
						// A building that needs rearming shows the Broken animation on part 1
						// only. It also gets a smoke particle parented to part_01 and moved one
						// unit toward the camera in world space, so the smoke draws in front of
						// the sprite.
						if (buildingBase.needRearming) {
							spriteScripts [0].ChangeDictionaryIndex (Sprite3dAnimated.AnimationPrefixPart.Broken, (Sprite3dAnimated.AnimationLevelPart)(lastBuildingLevel - 1), PeopleController.Direction.W, playbackFPSIdle, true);
							lastAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Broken;
							if (ControllerHelper.particleManager != null && ControllerHelper.particleManager.brokenMineSmoke != null) {
								brokenMineSmoke = Instantiate (ControllerHelper.particleManager.brokenMineSmoke, part_01.position, ControllerHelper.particleManager.brokenMineSmoke.transform.rotation) as GameObject;
								brokenMineSmoke.transform.parent = part_01;
								brokenMineSmoke.transform.Translate (-ControllerHelper.mainCamera.transform.forward * 1f, Space.World);
							}
						} else {
							spriteScripts [0].ChangeDictionaryIndex (Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(lastBuildingLevel - 1), PeopleController.Direction.W, playbackFPSIdle, true);
							lastAnimationPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Idle;
						}
					}
				}
			}

			if (part_02 != null) {
				// Only the HQ forces part_02 active here. For other types, part_02 keeps whatever
				// active state it already had.
				if (buildingBase.buildingType == Base.BuildingType.HQ) {
					part_02.gameObject.SetActive (true);
				}
				if (spriteScripts != null && spriteScripts.Length > 1) {
					if (spriteScripts [1] != null) {
						string buildingTextureStringPart02 = GVar.Instance.GetBuildingTextureStringPart02 (buildingBase.buildingType, buildingBase.level);
						if (buildingTextureStringPart02.Length > 0) {
							Texture2D newBuildingTexture02 = Resources.Load ("Textures/Buildings/" + buildingTextureStringPart02) as Texture2D;
							if (newBuildingTexture02 != null) {
								spriteScripts [1].SetTexture (newBuildingTexture02);
							}
						}
	
						string newBuildingTextureAtlasStringPart02 = GVar.Instance.GetBuildingSpriteStringPart02 (buildingBase.buildingType, buildingBase.level);
						if (newBuildingTextureAtlasStringPart02.Length > 0) {
							TextAsset newBuildingTextureAtlasPart02 = Resources.Load ("Textures/Buildings/" + newBuildingTextureAtlasStringPart02) as TextAsset;
							if (newBuildingTextureAtlasPart02 != null) {
								spriteScripts [1].atlasCoordinates = newBuildingTextureAtlasPart02;
							}
						}
						spriteScripts [1].ResetJson (buildingBase.level);
						// Parts 2 and 3 always switch to Idle, even when the building needs
						// rearming, because only part 1 carries the Broken state.
						spriteScripts [1].ChangeDictionaryIndex (Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(lastBuildingLevel - 1), PeopleController.Direction.W, playbackFPSIdle, true);
					}
				}
			}

			if (part_03 != null) {
				if (spriteScripts != null && spriteScripts.Length > 2) {
					if (spriteScripts [2] != null) {
						string buildingTextureStringPart03 = GVar.Instance.GetBuildingTextureStringPart03 (buildingBase.buildingType, buildingBase.level);
						if (buildingTextureStringPart03.Length > 0) {
							Texture2D newBuildingTexture03 = Resources.Load ("Textures/Buildings/" + buildingTextureStringPart03) as Texture2D;
							if (newBuildingTexture03 != null) {
								spriteScripts [2].SetTexture (newBuildingTexture03);
							}
						}

						string newBuildingTextureAtlasStringPart03 = GVar.Instance.GetBuildingSpriteStringPart03 (buildingBase.buildingType, buildingBase.level);
						if (newBuildingTextureAtlasStringPart03.Length > 0) {
							TextAsset newBuildingTextureAtlasPart03 = Resources.Load ("Textures/Buildings/" + newBuildingTextureAtlasStringPart03) as TextAsset;
							if (newBuildingTextureAtlasPart03 != null) {
								spriteScripts [2].atlasCoordinates = newBuildingTextureAtlasPart03;
							}
						}
						spriteScripts [2].ResetJson (buildingBase.level);
						spriteScripts [2].ChangeDictionaryIndex (Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(lastBuildingLevel - 1), PeopleController.Direction.W, playbackFPSIdle, true);
					}
				}
			}

			

			// Snow
			if (snowSpriteScripts != null && snowSpriteScripts.Length > 0) {
				// Each snow overlay receives the level so it can match the building's current
				// look.
				for (int i = 0; i < snowSpriteScripts.Length; i++) {
					snowSpriteScripts [i].SetLevelRelatedStuff (buildingBase.level);
				}
			}

			// Alliance Building
			if (buildingBase.buildingType == Base.BuildingType.AllianceBuilding) {
				if (wrapper != null) {
					Transform allianceIconFrameTransform = wrapper.Find ("Part_AllianceIconParent/Part_AllianceIconFrame");
					if (allianceIconFrameTransform != null) {
						Sprite3dAnimated frameScript = allianceIconFrameTransform.GetComponent<Sprite3dAnimated>();
						if (frameScript != null) {
							// The frame depends on the level: 1 to 3 use frames1, 4 to 6 use
							// frames2, and 7 or more use frames3. For example, level 5 fails the
							// first test, passes the second and gets frames2. Levels of 0 or below
							// fall into frames1.
							if (buildingBase.level < 4) {
								frameScript.ChangeDictionaryIndex ("frames1", 1, true);
							} else if (buildingBase.level > 3 && buildingBase.level < 7) {
								frameScript.ChangeDictionaryIndex ("frames2", 1, true);
							} else {
								frameScript.ChangeDictionaryIndex ("frames3", 1, true);
							}
						}
					}
				}

				// The banner icon is refreshed only on this alliance-building path, after the
				// frame is chosen.
				ChangeAllianceIconInAllianceBuilding ();
			}
		}

		public void ChangeAllianceIconInAllianceBuilding() {
			// The banner source depends on the map mode. A replay uses the defender in the
			// battle-log entry matching the replay id, our own HQ uses the user, and any other
			// mode uses enemyUser. An alliance id of 0 forces icon 0. In replay mode with no
			// matching entry, allianceIconNumber keeps its previous value.
			if (GVar.Instance.playerMap.GetCurrentMapMode () == PlayerMap.MapMode.ReplayHq) {
				BattleLogEntry battleLogEntry 	= GVar.Instance.user.FindBattleLogEntryWithReplayId (GVar.Instance.playerBase.playReplayId);
				if (battleLogEntry != null) {
					allianceIconNumber			= battleLogEntry.defenderAllianceBanner;
					if (battleLogEntry.defenderAllianceId == 0) {
						allianceIconNumber		= 0;
					}
				}
			} else if (GVar.Instance.playerMap.GetCurrentMapMode () == PlayerMap.MapMode.OurHq) {
				allianceIconNumber 				= GVar.Instance.user.allianceBannerNumber;
				if (GVar.Instance.user.allianceId == 0) {
					allianceIconNumber			= 0;
				}
			} else {
				allianceIconNumber				= GVar.Instance.enemyUser.allianceBannerNumber;
				if (GVar.Instance.enemyUser.allianceId == 0) {
					allianceIconNumber			= 0;
				}
			}

			if (wrapper != null) {
				Transform iconTransform = wrapper.Find ("Part_AllianceIconParent/Part_AllianceIcon");
				if (iconTransform != null) {
					Sprite3dAnimated iconScript = iconTransform.GetComponent<Sprite3dAnimated>();
					if (iconScript != null) {
						// The dictionary key is built from the number padded to two digits: 7
						// gives "icon07", 12 gives "icon12", and 0 gives "iconEmpty".
						iconScript.ChangeDictionaryIndex ("icon" + (allianceIconNumber == 0 ? "Empty" : allianceIconNumber.ToString("D2")), 1, true);
					}
				}
			}
		}

		// Disables lightning tesla bolt
		private void DeactivateLightningBolt() {
			// This acts only on Tesla buildings whose start bolt is currently active, so a second
			// call does nothing. useMultipleTargets decides whether the single bolt or every bolt
			// in lightningBoltMultiple is hidden, together with the matching audio source.
			if (buildingBase.buildingType == Base.BuildingType.Tesla) {
				if (lightningBoltElectricStart.gameObject.activeSelf) {
					lightningBoltElectricStart.gameObject.SetActive(false);
					if (!useMultipleTargets) {
						lightningBoltSingle.gameObject.SetActive(false);
						if (lightningBoltSingleAudio != null) {
							lightningBoltSingleAudio.Stop();
						}
					} else {
						for (int i=0; i<lightningBoltMultiple.Length; i++) {
							lightningBoltMultiple[i].gameObject.SetActive(false);
						}
						if (lightningBoltMultipleAudio != null) {
							lightningBoltMultipleAudio.Stop();
						}
					}
				}
			}
		}
		
		// common
		public void HideMuzzleFlames() {
			// Each muzzle group that exists sets the shared muzzleCooldownCounter to minus one
			// fixed timestep and turns its flash renderers off. Groups that are not flagged as
			// present are left untouched.
			if (isThereMuzzleSingleBarrel) {
				muzzleCooldownCounter = -Time.fixedDeltaTime;
				singleBarrelShowMuzzleFlag = false;
				muzzleSingleBarrel.GetComponent <Renderer>().enabled = false;
				if (isThereShootingLightGroundSingleBarrel) {
					shootingLightGroundSingleBarrel.GetComponent <Renderer>().enabled = false;
				}
			}
			if (isThereMuzzleDoubleBarrel) {
				muzzleCooldownCounter = -Time.fixedDeltaTime;
				doubleBarrelShowMuzzleFlag = false;
				// Double-barrel muzzles flagged with
				// isThereMuzzleDoubleBarrel_01Sprite3dAnimatedScript or its _02 counterpart keep
				// their renderer enabled. The branch also turns off the single-barrel ground light
				// when that light is present.
				if (!isThereMuzzleDoubleBarrel_01Sprite3dAnimatedScript) {
					muzzleDoubleBarrel_01.GetComponent <Renderer>().enabled = false;
				}
				if (!isThereMuzzleDoubleBarrel_02Sprite3dAnimatedScript) {
					muzzleDoubleBarrel_02.GetComponent <Renderer>().enabled = false;
				}
				if (isThereShootingLightGroundSingleBarrel) {
					shootingLightGroundSingleBarrel.GetComponent <Renderer>().enabled = false;
				}
				if (isThereShootingLightGroundDoubleBarrel) {
					shootingLightGroundDoubleBarrel.GetComponent <Renderer>().enabled = false;
				}
			}
			if (isThereMuzzleRandomize) {
				muzzleCooldownCounter = -Time.fixedDeltaTime;
				if (isThereMuzzleRandomizeN) {
					muzzleRandomizeN.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeNE) {
					muzzleRandomizeNE.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeE) {
					muzzleRandomizeE.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeSE) {
					muzzleRandomizeSE.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeS) {
					muzzleRandomizeS.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeSW) {
					muzzleRandomizeSW.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeW) {
					muzzleRandomizeW.GetComponent <Renderer>().enabled = false;
				}
				if (isThereMuzzleRandomizeNW) {
					muzzleRandomizeNW.GetComponent <Renderer>().enabled = false;
				}
				if (isThereShootingLightGroundRandomize) {
					shootingLightGroundRandomize.GetComponent <Renderer>().enabled = false;
				}
			}
		}

		/// <summary>
		/// Enables or disables a renderer without failing. It does nothing when the transform is
		/// null or has no Renderer component.
		/// </summary>
		private void SetRenderer(Transform target, bool flag) {
			if (target != null) {
				if (target.GetComponent<Renderer>() != null) {
					target.GetComponent<Renderer>().enabled = flag;
				}
			}
		}
		

		// UPGRADES - show upgrade particle at the start of the upgrade
		#region BUILDING_BOOST_PARTICLE
		public void AddBuildingStartBoostParticle() {
			// Loads the start-boost prefab and spawns it at buildingArea. It scales the startSize
			// of the root and of every direct child by the type factor, for example 1 × 15 = 15
			// for the default. It plays the effect, shifts it half a unit toward the camera in
			// local space and parents it to buildingTransform. Every direct child is expected to
			// carry a ParticleSystem. The start-boost sound plays even when the prefab or
			// buildingArea is missing.
			string particlePath = ParticleManager.buildingStartBoost;
			float particleSize 	= GetBuildingBoostParticleSize();
			GameObject buildingBoostParticlePrefab = Resources.Load(particlePath) as GameObject;
			if (buildingBoostParticlePrefab != null && buildingArea != null) {
				buildingBoostParticle = Instantiate(buildingBoostParticlePrefab, buildingArea.position, buildingBoostParticlePrefab.transform.rotation) as GameObject;
				if (buildingBoostParticle != null) {
					buildingBoostParticle.GetComponent<ParticleSystem>().startSize = buildingBoostParticle.GetComponent<ParticleSystem>().startSize * particleSize;
					// Go through all particle children and scale them
					for (int i=0; i<buildingBoostParticle.transform.childCount; i++) {
						buildingBoostParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startSize = buildingBoostParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startSize * particleSize;
					}
					buildingBoostParticle.GetComponent<ParticleSystem>().Play();
					canShowBoostParticle = true;
					isBuildingBoostParticleOn = true;
					buildingBoostParticle.transform.Translate(-ControllerHelper.mainCamera.transform.forward * 0.5f);
					buildingBoostParticle.transform.parent = buildingTransform;
				}
			}
			ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.StartBoost);
		}

		/// <summary>
		/// The continuous boost particle picks its "BuildingBoostSnow" or "BuildingBoost" child
		/// from the current base's terrain. It activates and scales only that child and stores the
		/// scaled size in buildingBoostParticleSize. The child's parent, which is the spawned root,
		/// is moved toward the camera and attached to buildingTransform.
		/// </summary>
		public void AddBuildingBoostParticle() {
			string particlePath = ParticleManager.buildingBoost;
			float particleSize 	= GetBuildingBoostParticleSize();
			GameObject buildingBoostParticlePrefab = Resources.Load(particlePath) as GameObject;
			if (buildingBoostParticlePrefab != null && buildingArea != null) {
				buildingBoostParticle = Instantiate(buildingBoostParticlePrefab, buildingArea.position, buildingBoostParticlePrefab.transform.rotation) as GameObject;
				if (buildingBoostParticle != null) {
					canShowBoostParticle = true;
					isBuildingBoostParticleOn = true;

					Transform buildingBoostTransform = null;
					if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow) {
						buildingBoostTransform = buildingBoostParticle.transform.Find ("BuildingBoostSnow");
					} else {
						buildingBoostTransform = buildingBoostParticle.transform.Find ("BuildingBoost");
					}

					if (buildingBoostTransform != null) {
						buildingBoostTransform.gameObject.SetActive (true);
						buildingBoostTransform.GetComponent<ParticleSystem>().startSize = buildingBoostTransform.GetComponent<ParticleSystem>().startSize * particleSize;
						buildingBoostParticleSize = buildingBoostTransform.GetComponent<ParticleSystem>().startSize;
						buildingBoostTransform.GetComponent<ParticleSystem>().Play();
						buildingBoostTransform.transform.parent.Translate(-ControllerHelper.mainCamera.transform.forward * 0.5f);
						buildingBoostTransform.transform.parent.parent = buildingTransform;
					}
				}
			}

			// The idle speed-up is applied even when no particle was created. With a factor of 2,
			// playbackFPSIdle 10 becomes 20, and RemoveBuildingBoostParticle divides it back to
			// 10.
			playbackFPSIdle 				= playbackFPSIdle * GVar.Instance.buildingBoostFastAnimationFactor;
			// light production - animation
			if (buildingBase.buildingType == Base.BuildingType.OilWell || buildingBase.buildingType == Base.BuildingType.SupplyFactory) {
				// For OilWell and SupplyFactory, the new rate is pushed to sprite scripts 1 and 2.
				// This happens only when the array has at least three entries. With fewer, part 2
				// keeps its old rate even if it exists.
				if (spriteScripts != null && spriteScripts.Length > 2) {
					if (spriteScripts [2] != null) {
						spriteScripts[2].SetPlaybackFPS(playbackFPSIdle);
						if (spriteScripts [1] != null) {
							spriteScripts[1].SetPlaybackFPS(playbackFPSIdle);
						}
					} else if (spriteScripts[1] != null) {
						spriteScripts[1].SetPlaybackFPS(playbackFPSIdle);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the multiplier applied to the boost particle's startSize. Building types not
		/// listed here, such as the HQ, use 15.
		/// </summary>
		private float GetBuildingBoostParticleSize() {
			switch (buildingBase.buildingType) {
				case Base.BuildingType.AABattery: 			return ParticleManager.buildingBoostStartSizeAABattery;
				case Base.BuildingType.Mortar: 				return ParticleManager.buildingBoostStartSizeMortar;
				case Base.BuildingType.SniperTower: 		return ParticleManager.buildingBoostStartSizeSniperTower;
				case Base.BuildingType.Turret: 				return ParticleManager.buildingBoostStartSizeTurret;
				case Base.BuildingType.ATGun: 				return ParticleManager.buildingBoostStartSizeATGun;
				case Base.BuildingType.Bunker: 				return ParticleManager.buildingBoostStartSizeBunker;
				case Base.BuildingType.OilWell: 			return ParticleManager.buildingBoostStartSizeOilWell;
				case Base.BuildingType.Reserve: 			return ParticleManager.buildingBoostStartSizeReserve;
				case Base.BuildingType.SupplyFactory: 		return ParticleManager.buildingBoostStartSizeSupplyFactory;
				
				case Base.BuildingType.Barracks: 			return ParticleManager.buildingBoostStartSizeBarracks;
				case Base.BuildingType.Hangar: 				return ParticleManager.buildingBoostStartSizeHangar;
				case Base.BuildingType.TechnologyCenter: 	return ParticleManager.buildingBoostStartSizeTechnologyCenter;
				case Base.BuildingType.VehicleFactory: 		return ParticleManager.buildingBoostStartSizeVehicleFactory;
				case Base.BuildingType.EliteBarracks: 		return ParticleManager.buildingBoostStartSizeEliteBarracks;
				case Base.BuildingType.Tesla: 				return ParticleManager.buildingBoostStartSizeTesla;
				default: 									return 15.0f;
			}
		}
		
		/// <summary>
		/// Does nothing unless a boost particle object exists. Otherwise it destroys the particle,
		/// clears isBuildingBoostParticleOn and undoes the playbackFPSIdle multiplication for the
		/// production sprites.
		/// </summary>
		public void RemoveBuildingBoostParticle() {
			if (buildingBoostParticle != null) {
				Destroy(buildingBoostParticle);
				isBuildingBoostParticleOn	=  false;
				// light production - animation
				playbackFPSIdle 			= playbackFPSIdle / GVar.Instance.buildingBoostFastAnimationFactor;
				if (buildingBase.buildingType == Base.BuildingType.OilWell || buildingBase.buildingType == Base.BuildingType.SupplyFactory) {
					if (spriteScripts != null && spriteScripts.Length > 2) {
						if (spriteScripts [2] != null) {
							spriteScripts[2].SetPlaybackFPS(playbackFPSIdle);
							if (spriteScripts [1] != null) {
								spriteScripts[1].SetPlaybackFPS(playbackFPSIdle);
							}
						} else if (spriteScripts[1] != null) {
							spriteScripts[1].SetPlaybackFPS(playbackFPSIdle);
						}
					}
				}
			}
		}
		#endregion

    	#region GET COMPONENTS
		public GameObject GetBuildingGameObject() {
			return buildingGameObject;
		}
		public Transform GetWrapper() {
			return wrapper;
		}
		public Transform GetPart01() {
			return part_01;
		}
		public Transform GetBuildingArea() {
			return buildingArea;
		}
		public BuildingBase GetBuildingBase() {
			return buildingBase;
		}

		public bool IsBuildingResurrectionActive() {
			return isBuildingResurrectionActive;
		}
		public bool IsBuildingHidingInResurrection() {
			// The building counts as hiding only while resurrection is active and the resurrection
			// particle is still waiting to be created.
			return isBuildingResurrectionActive && shouldInstantiateBuildingResurrectionParticle;
		}
		#endregion

		#region TROOPS
		public bool IsDefensiveBuilding() {
			return isDefensiveBuilding;
		}
		
		/// <summary>
		/// A value of -1 marks a free point. Indexes 0 to 7 map to the compass points in
		/// GetFollowToPointReturnTransform.
		/// </summary>
		public void ResetTroopsFollowToPoints() {
			if (troopsFollowToPointSlotIds != null) {
				for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
					troopsFollowToPointSlotIds[i] = -1;
				}
			}
		}
		/// <summary>
		/// Frees only the first point held by slotId. Other entries with the same id stay taken.
		/// </summary>
		public void FreeTroopsFollowToPoint(int slotId) {
			for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
				if (troopsFollowToPointSlotIds[i] == slotId) {
					troopsFollowToPointSlotIds[i] = -1;
					break;
				}
			}
		}
		/// <summary>
		/// A slot that already holds a point gets the same point back. Otherwise it gets a random
		/// free point, and isRandomPointLeader becomes true. For example, with entries [-1, 5, -1,
		/// ...], a request for slot 5 returns index 1, the NE point. If the array is null or full,
		/// the spawn point is returned and nothing is recorded.
		/// </summary>
		public Transform GetTroopsFollowToPoint(int slotId, out bool isRandomPointLeader) {
			isRandomPointLeader 				= false;
			Transform returnTransform 			= troopsSpawnPoint;
			int indexForTroopsFollowToPoints 	= -1;
			if (troopsFollowToPointSlotIds != null) {
				for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
					if (troopsFollowToPointSlotIds[i] == slotId) {
						indexForTroopsFollowToPoints = i;
						break;
					}
				}

				if (indexForTroopsFollowToPoints < 0) {
					List<int> freeFollowToPointIndexList = new List<int>();
					for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
						if (troopsFollowToPointSlotIds[i] == -1) {
							freeFollowToPointIndexList.Add(i);
						}
					}
					if (freeFollowToPointIndexList.Count > 0) {
						int randomIndexFromList = UnityEngine.Random.Range(0, freeFollowToPointIndexList.Count);
						indexForTroopsFollowToPoints = freeFollowToPointIndexList[randomIndexFromList];
						isRandomPointLeader = true;
					}
				}

				if (indexForTroopsFollowToPoints >= 0 && indexForTroopsFollowToPoints < troopsFollowToPointSlotIds.Length) {
					troopsFollowToPointSlotIds[indexForTroopsFollowToPoints] = slotId;
					returnTransform				= GetFollowToPointReturnTransform(indexForTroopsFollowToPoints);
				}
			}
			return returnTransform;
		}
		
		/// <summary>
		/// Moves a slot to a different point. When a point is free, a random free one is chosen and
		/// the slot's old entry is cleared. When all points are taken, the slot swaps with the
		/// occupant of a random point other than its own. For example, with slot 5 at index 2 and
		/// random index 6 held by id 9, index 2 becomes 9 and peopleController is told id 9 now
		/// follows the E point. Index 6 then becomes 5, giving the W point.
		/// </summary>
		public Transform GetNewRandomTroopsFollowToPoint(int slotId) {
			Transform returnTransform 			= troopsSpawnPoint;
			int indexForTroopsFollowToPoints 	= -1;
			List<int> freeFollowToPointIndexList = new List<int>();
			for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
				if (troopsFollowToPointSlotIds[i] == -1) {
					freeFollowToPointIndexList.Add(i);
				}
			}
			if (freeFollowToPointIndexList.Count > 0) {
				int randomIndexFromList = UnityEngine.Random.Range(0, freeFollowToPointIndexList.Count);
				indexForTroopsFollowToPoints = freeFollowToPointIndexList[randomIndexFromList];
			} else {
				// Get the old index that needs to be changed
				int oldSlotIndex		= 0;
				for (int i=0; i<troopsFollowToPointSlotIds.Length; i++) {
					if (troopsFollowToPointSlotIds[i] == slotId) {
						oldSlotIndex 	= i;
						break;
					}
				}
				// Set new random unit
				while(true) {
					// This draws again until the random index differs from the caller's current
					// index, so a swap never picks the slot's own point.
					indexForTroopsFollowToPoints 			= UnityEngine.Random.Range(0, troopsFollowToPointSlotIds.Length);
					if (indexForTroopsFollowToPoints != oldSlotIndex) {
						break;
					}
				}
				troopsFollowToPointSlotIds[oldSlotIndex]	= troopsFollowToPointSlotIds[indexForTroopsFollowToPoints];
				ControllerHelper.peopleController.SetNewTroopsFollowToPoint(troopsFollowToPointSlotIds[oldSlotIndex], GetFollowToPointReturnTransform(oldSlotIndex), true);
			}
			FreeTroopsFollowToPoint(slotId);
			if (indexForTroopsFollowToPoints >= 0 && indexForTroopsFollowToPoints < troopsFollowToPointSlotIds.Length) {
				troopsFollowToPointSlotIds[indexForTroopsFollowToPoints] = slotId;
				returnTransform				= GetFollowToPointReturnTransform(indexForTroopsFollowToPoints);
			}
			return returnTransform;
		}

		// Internal function
		private Transform GetFollowToPointReturnTransform(int index) {
			// Indexes 0 to 7 run clockwise from N to NW. Any other index falls back to the spawn
			// point.
			switch (index) {
				case 0: return troopsFollowToPoint_N;
				case 1: return troopsFollowToPoint_NE;
				case 2: return troopsFollowToPoint_E;
				case 3: return troopsFollowToPoint_SE;
				case 4: return troopsFollowToPoint_S;
				case 5: return troopsFollowToPoint_SW;
				case 6: return troopsFollowToPoint_W;
				case 7: return troopsFollowToPoint_NW;
				default:return troopsSpawnPoint;
			}
		}
		#endregion

		#region SHOOT
		// used to shoot single target or called from the multiple target controller
		public void AddShootingTarget(GameObject shootingTargetGameObject, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase, PeopleController.UnitObject unitObject) {
			// Appends a target without checking for duplicates. RemoveShootingTarget removes only
			// the first entry whose GameObject matches.
			ShootingTarget shootingTarget 	= new ShootingTarget(shootingTargetGameObject, shootingTargetWrapper, shootingTargetUnitBase, unitObject);
			shootingTargets.Add(shootingTarget);
		}
		public void RemoveShootingTarget(GameObject shootingTargetGameObject) {
			for (int i = 0; i < shootingTargets.Count; i++) {
				if (shootingTargets[i].shootingTarget == shootingTargetGameObject) {
					shootingTargets.RemoveAt(i);
					break;
				}
			}
		}
		#endregion
		#region SHOOT DEFENSIVE
		public BuildingBase.BuildingState GetBuildingState() {
			return GetBuildingBase().GetBuildingState();
		}
		
		/// <summary>
		/// Non-Tesla buildings turn before firing. While the target's direction differs from
		/// lastDirectionEnum, every third call rotates one step via GetNewRotatedDirection and
		/// plays Idle facing that way, and the method returns without shooting. For example, calls
		/// 1 and 2 do nothing and call 3 turns. Tesla fires at once from any facing.
		/// </summary>
		private void ShootTarget(GameObject shootingTarget, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase, int multipleTargetLightningIndex = 0) {
			if (shootingTarget != null) {
				Vector3 startPoint		= Functions.GetBuildingCenterPoint(buildingTransform.position, buildingBase.buildingType);
				PeopleController.Direction newDirection 	= PeopleController.CalculateNewDirectionZ(startPoint, Functions.GetUnitCenterPoint(shootingTarget.transform.position, shootingTargetUnitBase.unitType));
				string prefix			= GVar.Instance.animationShootString;
				Sprite3dAnimated.AnimationPrefixPart prefixPart 	= Sprite3dAnimated.AnimationPrefixPart.Shoot;

				if (buildingBase.buildingType != Base.BuildingType.Tesla) {
					if (lastDirectionEnum != newDirection) {
						// The counter is never reset, so the every-third-call spacing carries over
						// between targets and turns.
						smoothTurningFrameCounter++;
						if (smoothTurningFrameCounter % 3 == 0) {
							PeopleController.Direction newSmoothDirection = lastDirectionEnum;
							newSmoothDirection = Functions.GetNewRotatedDirection(newDirection, lastDirectionEnum);
							ChangeAnimationIfNotActiveOrLooping (Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), PeopleController.DirectionEnumToString(newSmoothDirection), true, playbackFPSIdle, (int)newSmoothDirection);
						}
						return;
					}
				}

				#region SHOOT (START)
				// The muzzle and projectile position arrays are indexed by the direction's enum
				// value, so each needs an entry for every direction that can be returned.
				ShootTargetHelper(newDirection, shootingTarget, shootingTargetWrapper, shootingTargetUnitBase, prefix, prefixPart, muzzleSingleBarrelPositions[(int)newDirection], muzzleDoubleBarrelPositions_01[(int)newDirection], muzzleDoubleBarrelPositions_02[(int)newDirection], projectileRandomizePositions[(int)newDirection], projectilePositions[(int)newDirection], multipleTargetLightningIndex);
				#endregion

				#region SHOOT (MULTIROTATION_BEAM)
				// Directions are grouped onto six of the randomize muzzles. N and S share the NW
				// and SE muzzles, so muzzleRandomizeN and muzzleRandomizeS are never chosen here.
				switch (newDirection) {
					case PeopleController.Direction.N:
					case PeopleController.Direction.NW:
					case PeopleController.Direction.NNW: 
					{
						ShootWithRandomize(muzzleRandomizeNW, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;

					case PeopleController.Direction.NNE:
					case PeopleController.Direction.NE:
					case PeopleController.Direction.ENE: 
					{
						ShootWithRandomize(muzzleRandomizeNE, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;

					case PeopleController.Direction.E:
					case PeopleController.Direction.ESE:	
					{	
						ShootWithRandomize(muzzleRandomizeE, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;
					
					case PeopleController.Direction.SE:
					case PeopleController.Direction.SSE:
					case PeopleController.Direction.S: 
					{
						ShootWithRandomize(muzzleRandomizeSE, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;

					case PeopleController.Direction.SSW:
					case PeopleController.Direction.SW:
					case PeopleController.Direction.WSW: 
					{
						ShootWithRandomize(muzzleRandomizeSW, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;

					case PeopleController.Direction.W: 
					case PeopleController.Direction.WNW: 
					{	
						ShootWithRandomize(muzzleRandomizeW, shootingTarget, shootingTargetWrapper, newDirection, PeopleController.DirectionEnumToString(newDirection));
					}
					break;
				}
				#endregion
			}
		}
		#endregion
	}
}
