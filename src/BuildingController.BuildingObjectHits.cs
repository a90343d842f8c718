/*
 * Drives a building's battle reactions and some of its cosmetic state. TakeHit passes damage to
 * the building's battle stats, then either refreshes the health bar and blink indicator or, once
 * the stats report death, runs DestroyBuilding, which shows any stolen resources through
 * InstantiateCollectParticle before hiding the model and revealing the ruins. ShootLightningBolt
 * aims and stretches a lightning sprite at a jittered point on the target, applies damage there
 * and spends Tesla charge. TakeEMPHit, DestroyBuilding and HandleBuildingInEnd all end by calling
 * DeactivateLightningBolt, so no bolt stays visible on a disabled building. The remaining methods
 * set particle bursts, fill sprites, snow, shadow tint, boost particles, upgrade signs and ground
 * from the building's type, level and the current base's terrain.
 */
using UnityEngine;
using System;

public partial class BuildingController : MonoBehaviour
{
	public partial class BuildingObject
	{
		/// <summary>
		/// Fires only when this bolt's cooldown counter has reached
		/// shootingCooldownBetweenRepeatingFire, and zeroes that counter after a shot, so the next
		/// shot waits until the counter climbs back. It returns true whether or not a shot
		/// happened. Each shot subtracts the Tesla's per-hit charge from loadedAmount, so
		/// buildingBase must be a Tesla or the cast throws.
		/// </summary>
		private bool ShootLightningBolt(Transform lightningBolt, Transform lightningBoltWrapper, Transform hitTransform, GameObject shootingTarget, Transform shootingTargetWrapper, PeopleController.Direction direction, 
			string directionString, int multipleTargetLightningIndex)
		{
			if (lightningBoltCooldownCounterBetweenRepeatingFire[multipleTargetLightningIndex] >= shootingCooldownBetweenRepeatingFire)
			{
                if (!lightningBolt.gameObject.activeSelf)
                {
                    lightningBolt.gameObject.SetActive(true);
                }

                if (!lightningBoltElectricStart.gameObject.activeSelf)
                {
                    lightningBoltElectricStart.gameObject.SetActive(true);
                }
				
				// The bolt origin is pushed 0.2 units along the target's backward axis, and the
				// hit point is then set at the origin's depth on the line through the target
				// center.
				Vector3 hitTransformDestination = Vector3.zero;
				
				hitTransformDestination = lightningBolt.position;
				Vector3 wrapperV = lightningBolt.position;
				wrapperV += (-shootingTargetWrapper.parent.forward) * 0.2f;
				
				Vector3 centerV = shootingTargetWrapper.position;
				// Angle between the backward axis and the vector from the target center to the
				// pushed origin. It is used below to project that vector onto the axis.
				float angle = Vector3.Angle((-shootingTargetWrapper.parent.forward), (wrapperV - centerV));
				
				hitTransformDestination = centerV;
				// cos(angle) times the distance is the length of that projection. Example: an
				// offset of (3, 0, 4) with axis (0, 0, 1) has distance 5 and cos 0.8, so the point
				// moves 4 units along the axis from the center.
				hitTransformDestination += (-shootingTargetWrapper.parent.forward) * (Mathf.Cos((angle * Mathf.Deg2Rad))) * Vector3.Distance(wrapperV, centerV);

				// Spins the target's right vector by a random angle of 0 to 359 degrees about the
				// backward axis, then scales it to a random length of 0 to 0.25. Repeated shots
				// therefore land in a small disc around the projected point instead of on one
				// spot.
				Quaternion rotation = Quaternion.AngleAxis((battleRandom.Range(0.0f, 359.0f)), (-shootingTargetWrapper.parent.forward));
				Vector3 randompos = rotation * shootingTargetWrapper.right;
				randompos = randompos.normalized;
				randompos *= battleRandom.Range(0.0f, 0.25f);
				hitTransformDestination += randompos;
				
				hitTransform.position = hitTransformDestination;
				
				if(!hitTransform.gameObject.activeSelf)
				{
					hitTransform.gameObject.SetActive(true);
				}
				
				// Turns the bolt wrapper about its z axis so the sprite points from the wrapper to
				// the hit point.
				Vector3 originalDir = hitTransformDestination - lightningBoltWrapper.position;
                
                float angle01 = Vector3.Angle(lightningBoltWrapperCalculateAngleDirection, originalDir);
                // Vector3.Angle only gives 0 to 180 degrees. The sign of the cross product
                // measured against the wrapper's forward tells the turn direction, so totalAngle
                // spans -180 to 180. Mathf.Sign returns 1 for a zero dot product, so a degenerate
                // case rotates the positive way.
                float dirNum = Mathf.Sign(Vector3.Dot(lightningBoltWrapper.forward, Vector3.Cross(lightningBoltWrapperCalculateAngleDirection, originalDir)));

                float totalAngle = angle01 * dirNum;
                Vector3 eulerAngles = lightningBoltWrapper.eulerAngles;
                eulerAngles.z = totalAngle;
                lightningBoltWrapper.eulerAngles = eulerAngles;
                // The sprite is stretched along y in proportion to the distance. Example: a
                // distance of 7.372 gives a y scale of 2.
                float dist = Vector3.Distance(lightningBoltWrapper.position, hitTransformDestination);
                Vector3 localScale = lightningBoltWrapper.localScale;
                localScale.y = dist /3.686f;
                lightningBoltWrapper.localScale = localScale;				
		
				// Do simple damage to a position
				ControllerHelper.projectileController.DoDamageToPeopleCausedByBuilding(0.0f, buildingGameObject, buildingArea, buildingBase, shootingTarget,
					hitTransformDestination, areaDamageRadius, teslaSingleTargetTimeCounter);
				
				((Tesla)this.buildingBase).loadedAmount -= useMultipleTargets? GVar.Instance.teslaMultipleHitLoadDecrease : GVar.Instance.teslaSingleHitLoadDecrease;
					
				// Damage has already been applied at the jittered hit point with areaDamageRadius,
				// not at the target's center. The sound matches the charge just spent: the
				// multi-target clip goes with the multiple-hit decrease, the single clip with the
				// single-hit one. A clip that is already playing is not restarted, and nothing
				// plays when SFX volume is zero.
				if (useMultipleTargets)
				{
					if (GVar.Instance.sfxVolume > 0.0f && lightningBoltMultipleAudio != null && !lightningBoltMultipleAudio.isPlaying)
					{
						lightningBoltMultipleAudio.Play();
					}
				}
				else
				{
					if (GVar.Instance.sfxVolume > 0.0f && lightningBoltSingleAudio != null && !lightningBoltSingleAudio.isPlaying)
					{
						lightningBoltSingleAudio.Play();
					}
				}
				
				// Resetting only this index lets each multi-target bolt keep its own firing
				// rhythm.
				lightningBoltCooldownCounterBetweenRepeatingFire[multipleTargetLightningIndex] = 0.0f;
				
			}
			
			return true;
			
		}
		
		/// <summary>
		/// Decorations, destroyed buildings and the four mine types ignore EMP. Any other building
		/// gets the EMP flag and an end delay equal to duration, and its lightning bolt is switched
		/// off even when it has no part_01 to carry the effect.
		/// </summary>
		public void TakeEMPHit(float duration)
		{
			if(!this.buildingBase.isDecoration
			&& this.buildingBase.GetBuildingState() != BuildingBase.BuildingState.Destroyed
			&& this.buildingBase.buildingType != Base.BuildingType.APMine
			&& this.buildingBase.buildingType != Base.BuildingType.ATMine
			&& this.buildingBase.buildingType != Base.BuildingType.AAMine
			&& this.buildingBase.buildingType != Base.BuildingType.EMPMine)
			{				
				this.isBuildingEMPOn = true;
				this.buildingEMPEndDelay = duration;

				if(this.part_01 != null)
				{
					GameObject lightPrefab = null;
					// Picks the effect size by building type. Small goes to Turret, AABattery,
					// Mortar, Tesla and the small single-player buildings. Large goes to HQ,
					// Barracks, EliteBarracks, VehicleFactory and Hangar. Everything else,
					// including unlisted types, gets medium.
					switch(this.buildingBase.buildingType)
					{
						case Base.BuildingType.Turret:
						case Base.BuildingType.AABattery:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveSmall) as GameObject;
							break;
						case Base.BuildingType.Mortar:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveSmall) as GameObject;
							break;
						case Base.BuildingType.AAMissileLauncher:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;
						case Base.BuildingType.ATGun:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;
						case Base.BuildingType.Tesla:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveSmall) as GameObject;
							break;
						case Base.BuildingType.HQ:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveLarge) as GameObject;
							break;
						case Base.BuildingType.OilWell:
						case Base.BuildingType.Vault:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;
						case Base.BuildingType.SupplyFactory:
						case Base.BuildingType.SupplyDepot:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;						
						case Base.BuildingType.Barracks:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveLarge) as GameObject;
							break;
						case Base.BuildingType.EliteBarracks:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveLarge) as GameObject;
							break;	
						case Base.BuildingType.ConstructionYard:
						case Base.BuildingType.Reserve:
						case Base.BuildingType.Bunker:
						case Base.BuildingType.SniperTower:	
						case Base.BuildingType.AllianceBuilding:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;	
						case Base.BuildingType.VehicleFactory:
						case Base.BuildingType.Hangar:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveLarge) as GameObject;
							break;							
						case Base.BuildingType.TechnologyCenter:
						case Base.BuildingType.ResearchCenter:						
						case Base.BuildingType.SinglePlayerBuildingLargeW:
						case Base.BuildingType.SinglePlayerBuildingLargeS:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;
							break;
						case Base.BuildingType.SinglePlayerBuildingSmallW:
						case Base.BuildingType.SinglePlayerBuildingSmallS:
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveSmall) as GameObject;
							break;
						default:	
							lightPrefab = Resources.Load(ParticleManager.battleCardEMPActiveMedium) as GameObject;							
							break;
					}
					if(lightPrefab != null)
					{
						// Each EMP hit spawns a new effect half a unit behind part_01 and
						// schedules it to die after duration. empParticle keeps only the latest
						// one, which DestroyBuilding removes early if the building falls.
						empParticle = Instantiate(lightPrefab, (this.part_01.position) + (-this.part_01.forward * 0.5f), lightPrefab.transform.rotation) as GameObject;
						if(empParticle != null)
						{
							Destroy(empParticle, duration);
						}	
					}
				}
				
				this.DeactivateLightningBolt();
			}
		}
			
		/// <summary>
		/// battleStats.TakeHit applies the damage and reports death. A living building, one neither
		/// dead nor already in the Destroyed state, gets its health and armour bars refreshed from
		/// current-to-original ratios and blinks again. A dead one goes through DestroyBuilding.
		/// </summary>
		public void TakeHit (UnitBase unitBase, PeopleController.Direction direction, BattleController battleController, float damageBonus, BattleCardBase.CardType cardType = BattleCardBase.CardType.NONE, float damageReduction = -1)
		{
			bool isDead = this.buildingBase.battleStats.TakeHit(unitBase, damageBonus, cardType, damageReduction);
			if(!(this.buildingBase.GetBuildingState() == BuildingBase.BuildingState.Destroyed) && !isDead)
			{
				// Setup the bar above the building
				if(ControllerHelper.inGameGUIController != null && this.guiTargetPoint != null)
					ControllerHelper.inGameGUIController.SetupBarToBuilding(this.guiTargetPoint, this.buildingBase,
						this.buildingBase.battleStats.GetHealth() / this.buildingBase.battleStats.GetOriginalHealth(),
						this.buildingBase.battleStats.GetArmor() / this.buildingBase.battleStats.GetOriginalArmor());
				// The building blinks: a fresh indicator for each hit, as one blinks only once
				AttackIndicator attackScript = this.buildingGameObject.GetComponent<AttackIndicator>();
				// Removing the old indicator before adding a new one restarts the blink on every
				// hit instead of stacking indicators.
				if(attackScript != null)
					attackScript.RemoveAttackIndicatorScript();
				this.buildingGameObject.AddComponent<AttackIndicator>().MyStart();
			}
			
			if(isDead)
			{
				this.DestroyBuilding();
			}
		}
		
		/// <summary>
		/// Runs the destruction presentation: stolen-resource numbers and particles, sounds, camera
		/// shake, removal of the health bar and indicator, the explosion effect, hiding the model
		/// and shadows, showing ruins and clearing effects. It does not change the building's
		/// battle stats.
		/// </summary>
		private void DestroyBuilding()
		{
			// Display the number flying if some resources has been stolen
			if(this.buildingBase.buildingType == Base.BuildingType.HQ)
			{
				// The HQ reports coins and supplies separately. Supplies use the first delay and
				// coins the second, so the two floating numbers appear one after the other. Their
				// steal sounds use variants 0 and 1.
				if(this.buildingBase.battleStats.coinsStolenInMostRecentAttack > 0.0f)
				{
					this.InstantiateCollectParticle(GameResource.ResourceType.Coins, this.buildingBase.battleStats.coinsStolenInMostRecentAttack);
					if(ControllerHelper.inGameGUIController != null)
					{
						// F0 rounds to a whole number, so 12.6 stolen coins shows as 13.
						ControllerHelper.inGameGUIController.SetupHarvestAmountAfterDelay(this.buildingBase.battleStats.coinsStolenInMostRecentAttack.ToString("F0"),
							ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(this.buildingBase.id).position, ColorHelper.GetColorFromResource(GameResource.ResourceType.Coins), 
							GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration, GUIHelper.secondBattleCollectAmountDelay);
					}					
					ControllerHelper.soundManager.PlaySFX(this.buildingBase.buildingType, SoundManager.SoundType.StealResources, 0);
				}
				
				if(this.buildingBase.battleStats.suppliesStolenInMostRecentAttack > 0.0f)
				{
					this.InstantiateCollectParticle(GameResource.ResourceType.Supplies, this.buildingBase.battleStats.suppliesStolenInMostRecentAttack);
					if(ControllerHelper.inGameGUIController != null)
					{
						ControllerHelper.inGameGUIController.SetupHarvestAmountAfterDelay(this.buildingBase.battleStats.suppliesStolenInMostRecentAttack.ToString("F0"),
							ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(this.buildingBase.id).position, ColorHelper.GetColorFromResource(GameResource.ResourceType.Supplies), 
							GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration, GUIHelper.firstBattleCollectAmountDelay);
					}
					ControllerHelper.soundManager.PlaySFX(this.buildingBase.buildingType, SoundManager.SoundType.StealResources, 1);
				}
			}
			else
			{
				// Other buildings report a single general amount. The resource is chosen by type:
				// AllianceBuilding gives alliance money, OilWell and Vault give coins, and every
				// other type gives supplies.
				if(this.buildingBase.battleStats.generalStolenInMostRecentAttack > 0.0f)
				{
					if(this.buildingBase.buildingType == Base.BuildingType.AllianceBuilding)
					{
						this.InstantiateCollectParticle(GameResource.ResourceType.AllianceMoney, this.buildingBase.battleStats.generalStolenInMostRecentAttack);
						if(ControllerHelper.inGameGUIController != null)
						{
							ControllerHelper.inGameGUIController.SetupHarvestAmountAfterDelay(this.buildingBase.battleStats.generalStolenInMostRecentAttack.ToString("F0"),
								ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(this.buildingBase.id).position, ColorHelper.GetColorFromResource(GameResource.ResourceType.AllianceMoney), 
								GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration, GUIHelper.firstBattleCollectAmountDelay);
						}
					}
					else if(this.buildingBase.buildingType == Base.BuildingType.OilWell || this.buildingBase.buildingType == Base.BuildingType.Vault)
					{					
						this.InstantiateCollectParticle(GameResource.ResourceType.Coins, this.buildingBase.battleStats.generalStolenInMostRecentAttack);
						if(ControllerHelper.inGameGUIController != null)
						{
							ControllerHelper.inGameGUIController.SetupHarvestAmountAfterDelay(this.buildingBase.battleStats.generalStolenInMostRecentAttack.ToString("F0"),
								ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(this.buildingBase.id).position, ColorHelper.GetColorFromResource(GameResource.ResourceType.Coins), 
								GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration, GUIHelper.firstBattleCollectAmountDelay);						
						}
					}
					else
					{					
						this.InstantiateCollectParticle(GameResource.ResourceType.Supplies, this.buildingBase.battleStats.generalStolenInMostRecentAttack);
						if(ControllerHelper.inGameGUIController != null)
						{
							ControllerHelper.inGameGUIController.SetupHarvestAmountAfterDelay(this.buildingBase.battleStats.generalStolenInMostRecentAttack.ToString("F0"),
								ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(this.buildingBase.id).position, ColorHelper.GetColorFromResource(GameResource.ResourceType.Supplies), 
								GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration, GUIHelper.firstBattleCollectAmountDelay);
						}
					}	
					
					ControllerHelper.soundManager.PlaySFX(this.buildingBase.buildingType, SoundManager.SoundType.StealResources, -1);
				}
			}
			
			ControllerHelper.soundManager.PlaySFX(this.buildingBase.buildingType, SoundManager.SoundType.Die, -1);
			
			// Do a controller cam shake
			Functions.ShakeCamera(ControllerHelper.mainCamera.gameObject, 0.4f, 1.0f);
			
			// Remove the health bar from the building
			if(ControllerHelper.inGameGUIController != null && this.guiTargetPoint != null)
				ControllerHelper.inGameGUIController.RemoveBarFromBuilding(this.buildingBase.id);
			
			// Stop the attackIndicator stuff
			AttackIndicator attackScript = this.buildingGameObject.GetComponentInChildren<AttackIndicator>();
			if(attackScript != null)
			{			
				attackScript.RemoveAttackIndicatorScript();
			}
			
			if(this.part_01 != null)
			{
				// The explosion effect comes from the particle manager by building type and plays
				// at part_01. It is skipped when part_01 is missing.
				ParticleSetInactive particleScript = ControllerHelper.particleManager.GetBuildingExplosionParticle(this.buildingBase.buildingType);
				if(particleScript != null)
				{
					particleScript.PlayNormalParticle(this.part_01.position);
				}
			}
			
			if(this.wrapper != null)
			{
				// For resource buildings the dynamic particle systems are unparented before the
				// wrapper's children are deactivated. Once out of the wrapper's hierarchy they are
				// not switched off with the model and can keep playing.
				if(this.buildingBase.buildingType == Base.BuildingType.HQ
				|| this.buildingBase.buildingType == Base.BuildingType.OilWell
				|| this.buildingBase.buildingType == Base.BuildingType.SupplyFactory
				|| this.buildingBase.buildingType == Base.BuildingType.Vault
				|| this.buildingBase.buildingType == Base.BuildingType.SupplyDepot)
				{
					if(this.partDynamicParticleSystem01 != null)
					{
						this.partDynamicParticleSystem01.parent = null;
					}
					if(this.partDynamicParticleSystem02 != null)
					{
						this.partDynamicParticleSystem02.parent = null;
					}
				}
				// Only the wrapper's direct children are deactivated. The wrapper itself stays
				// active.
				for(int i = 0; i < this.wrapper.childCount; i++)
				{
					this.wrapper.GetChild(i).gameObject.SetActive(false);
				}
			}
			
			if(this.shadow != null)
				this.shadow.gameObject.SetActive(false);
				
			if(this.shadowBuildingSite != null)
				this.shadowBuildingSite.gameObject.SetActive(false);
			
			// Ruins replace the hidden model and shadows.
			if(this.ruins != null)
				this.ruins.gameObject.SetActive(true);
			
			if(this.buildingBoostParticle != null)
			{
				Destroy(this.buildingBoostParticle);
			}
			
			this.HideMuzzleFlames();
			this.DeactivateLightningBolt();
			
			// Remove the shooting ground if there
			if(this.isThereShootingLightGroundRandomize)			
				this.shootingLightGroundRandomize.GetComponent<Renderer>().enabled = false;
			
			// Each isThere flag guards a ground light whose Renderer is disabled rather than its
			// GameObject.
			if(this.isThereShootingLightGroundSingleBarrel)			
				this.shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			
			if(this.isThereShootingLightGroundDoubleBarrel)			
				this.shootingLightGroundDoubleBarrel.GetComponent<Renderer>().enabled = false;
			
			if(this.buildingArea != null)			
				this.buildingArea.gameObject.SetActive(false);
			
			// Clears an EMP effect that would otherwise outlive the building until its timed
			// destroy.
			if(this.empParticle != null)
			{
				Destroy(this.empParticle);
			}
		}
		
		/// <summary>
		/// Accumulates a tenth of emitCount per call, clamped to 0..30, and emits the whole part
		/// once the total reaches 1. Example: emitCount 4 adds 0.4, so the third call reaches 1.2,
		/// emits 1 and resets. The leftover 0.2 is lost. emitCount 500 is clamped to 30 and emits
		/// 30 at once. It returns true only when particles were emitted.
		/// </summary>
		public bool ActivateBuildingDynamicParticleSystem01(float emitCount)
		{
			bool returnBool = false;
			if(emitCount > 0.0f)
			{
				this.partDynamicParticleSystem01EmitCount += Mathf.Clamp(emitCount / 10.0f, 0.0f, 30.0f);
				if(this.partDynamicParticleSystem01EmitCount >= 1.0f)
				{	
					if(this.partDynamicParticleSystem01 != null && this.partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null)
					{
						this.partDynamicParticleSystem01.GetComponent<ParticleSystem>().Emit((int)(this.partDynamicParticleSystem01EmitCount));
						returnBool = true;
					}
					// The total resets even when there is no ParticleSystem, so that burst is
					// dropped, not kept for later.
					this.partDynamicParticleSystem01EmitCount = 0.0f;
				}
			}
			return returnBool;
		}

		/// <summary>
		/// Same accumulate-and-emit rule as ActivateBuildingDynamicParticleSystem01, using the
		/// second system and its own counter.
		/// </summary>
		public bool ActivateBuildingDynamicParticleSystem02(float emitCount)
		{
			bool returnBool = false;
			if(emitCount > 0.0f)
			{
				this.partDynamicParticleSystem02EmitCount += Mathf.Clamp(emitCount / 10.0f, 0.0f, 30.0f);
				if(this.partDynamicParticleSystem02EmitCount >= 1.0f)
				{	
					if(this.partDynamicParticleSystem02 != null && this.partDynamicParticleSystem02.GetComponent<ParticleSystem>() != null)
					{
						this.partDynamicParticleSystem02.GetComponent<ParticleSystem>().Emit((int)(this.partDynamicParticleSystem02EmitCount));
						returnBool = true;
					}
					this.partDynamicParticleSystem02EmitCount = 0.0f;
				}
			}
			return returnBool;
		}
						
		/// <summary>
		/// Emits a collect effect at part_01 whose fill fraction reflects how much of the
		/// building's capacity the amount represents. Nothing happens without part_01 or without a
		/// particle manager effect that has a ParticleSystem.
		/// </summary>
		public void InstantiateCollectParticle(GameResource.ResourceType resourceType, float amount)
		{
			if(this.part_01 != null)
			{
				ParticleSetInactive prefabBase = ControllerHelper.particleManager.GetCollectParticle(resourceType);
				if(prefabBase != null && prefabBase.gameObject.GetComponent<ParticleSystem>() != null)
				{
					// Shifts the effect 5 world units toward the camera along the camera's
					// backward direction.
					prefabBase.transform.Translate(-ControllerHelper.mainCamera.transform.forward * 5.0f, Space.World);
					// Buildings that neither harvest nor store keep this 0.5 fraction.
					float maxCapacity = 0.5f;
					if (this.buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest))
					{
						// Also records the max capacity in harvestBuildingMaxCapacity as a side
						// effect.
						harvestBuildingMaxCapacity = GVar.Instance.GetBuildingMaxCapacity(this.buildingBase.buildingType, this.buildingBase.level);
						float currentProduction = GVar.Instance.GetBuildingMaxCapacity(this.buildingBase.buildingType, this.buildingBase.level);
						// On any base other than the player's, capacity is halved, which doubles
						// the fraction. Example: capacity 1000 becomes 500, so 400 stolen gives
						// 0.8.
						if (this.currentBase != GVar.Instance.playerBase)
						{
							currentProduction = currentProduction / 2.0f;
						}

		               	maxCapacity = amount / currentProduction;
					}
					else if (this.buildingBase.DoesSupport(BuildingBase.BuildingActions.Store))
					{
						float maxStoreAmount = this.buildingBase.GetStoreAmount();
						if (this.currentBase != GVar.Instance.playerBase)
						{
							maxStoreAmount = maxStoreAmount / 2.0f;
						}

						maxCapacity = amount / maxStoreAmount;
					}

		            // Fractions of 0.75 and above snap to full. A zero capacity with a positive
		            // amount gives infinity, which also snaps to 1.
		            if (maxCapacity >= 0.75f)
		            {
		                maxCapacity = 1.0f;
		            }
					
					prefabBase.EmitAmount(this.part_01.position, maxCapacity);
				}
			}
		}

		/// <summary>
		/// Shows the container fill sprite for a stage and records it in
		/// lastAmountVisualizationStage. Any stage other than the four handled changes nothing. The
		/// sprite level part is level minus one, so level 1 maps to the enum's value 0. OilWell and
		/// SupplyFactory always use NONE.
		/// </summary>
		private void UpdateAmountVisualization(AmountVisualizationStage amountVizualizationStage)
		{
			if (this.amountVisualization != null && this.amountVisualizationSpriteScript != null)
			{
				Sprite3dAnimated.AnimationLevelPart animationLevelPart = (Sprite3dAnimated.AnimationLevelPart)(this.buildingBase.level - 1);
				if(this.buildingBase.buildingType == Base.BuildingType.OilWell || this.buildingBase.buildingType == Base.BuildingType.SupplyFactory)
				{
					animationLevelPart = Sprite3dAnimated.AnimationLevelPart.NONE;
				}
			
				switch (amountVizualizationStage)
				{
					// Empty still sets the sprite frame before hiding the object, so it does not
					// show a stale frame when it is reactivated.
					case AmountVisualizationStage.Empty:
						// Show empty
						this.amountVisualizationSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Amount, 
							animationLevelPart, PeopleController.Direction.N, 1, true, 0);
						this.amountVisualization.gameObject.SetActive(false);
						this.lastAmountVisualizationStage = AmountVisualizationStage.Empty;
						break;
				
				// The direction argument selects the fill frame. Low and Empty share N, Medium
				// uses NNE and High uses NE.
				case AmountVisualizationStage.Low:
					if (!this.amountVisualization.gameObject.activeSelf)
					{
						this.amountVisualization.gameObject.SetActive(true);
					}
					
					// Show 1/4 filled tiny container
					this.amountVisualizationSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Amount, 
						animationLevelPart, PeopleController.Direction.N, 1, true, 0);
					this.lastAmountVisualizationStage = AmountVisualizationStage.Low;
					break;
				
				case AmountVisualizationStage.Medium:
					if (!this.amountVisualization.gameObject.activeSelf)
					{
						this.amountVisualization.gameObject.SetActive(true);
					}
					
					// Show 1/2 filled tiny container
					this.amountVisualizationSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Amount, 
						animationLevelPart, PeopleController.Direction.NNE, 1, true, 0);
					this.lastAmountVisualizationStage = AmountVisualizationStage.Medium;
					break;
				
				case AmountVisualizationStage.High:
					if (!this.amountVisualization.gameObject.activeSelf)
					{
						this.amountVisualization.gameObject.SetActive(true);
					}
					
					// Show Full tiny container
					this.amountVisualizationSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Amount, 
						animationLevelPart, PeopleController.Direction.NE, 1, true, 0);
					this.lastAmountVisualizationStage = AmountVisualizationStage.High;
					break;
				}
			}
		}
		
		/// <summary>
		/// Removes the health bar and switches off the muzzle flames and lightning bolt, leaving
		/// the model as it is.
		/// </summary>
		public void HandleBuildingInEnd(InGameGUIController inGameGUIController)
		{
			if(inGameGUIController != null && this.guiTargetPoint != null)
				inGameGUIController.RemoveBarFromBuilding(this.buildingBase.id);
			
			this.HideMuzzleFlames();
			this.DeactivateLightningBolt();
		}	
		
		/// <summary>
		/// part_01 is dereferenced whenever the rearm effect exists, so the mine must have it. The
		/// sound plays and the broken-mine smoke is destroyed regardless.
		/// </summary>
		public void RearmMine()
		{
			if(ControllerHelper.particleManager.rearmMine != null)
			{
				Instantiate(ControllerHelper.particleManager.rearmMine, this.part_01.position, ControllerHelper.particleManager.rearmMine.transform.rotation);
			}
				
			ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.RearmMine, -1);
			
			if(this.brokenMineSmoke != null)
			{
				Destroy(this.brokenMineSmoke);
			}
		}
		
		/// <summary>
		/// Buildings under work skip the snow update and keep their current snow state.
		/// </summary>
		public void SetSnowIfSnowTerrain()
		{
			if (!this.buildingBase.IsBuildingUnderWork())
				SetSnowToBuildingIfSnowTerrain(this.snowWrapper);
		}
		
		/// <summary>
		/// Shows the snow layer only on a snow-terrain base and hides it otherwise. A null wrapper
		/// is ignored.
		/// </summary>
		public static void SetSnowToBuildingIfSnowTerrain(Transform snowWrapperTemp)
		{
			if(snowWrapperTemp != null)
			{
				if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
					snowWrapperTemp.gameObject.SetActive(true);
				else
					snowWrapperTemp.gameObject.SetActive(false);
			}
		}
		
		public void SetShadowColorRelatedToTerrain()
		{
			SetShadowColor(this.shadow);
		}		
		
		/// <summary>
		/// Tints every vertex of the shadow mesh white, with alpha 0.75 on snow and 1 on other
		/// terrain. Unlisted terrain keeps Color.white, which is also alpha 1.
		/// </summary>
		public static void SetShadowColor(Transform shadowTemp)
		{
			Color newColor = Color.white;
			switch (GVar.Instance.GetCurrentBase().terrainType)
			{
				case Base.TerrainType.Sand:
					newColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					break;
				
				case Base.TerrainType.Grass:
					newColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					break;
				
				case Base.TerrainType.Snow:
					newColor = new Color(1.0f, 1.0f, 1.0f, 0.75f);
					break;
				
				case Base.TerrainType.City:
					newColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					break;
			}
			
			if (shadowTemp != null && shadowTemp.GetComponent<Renderer>() != null)
			{
				// MeshFilter.mesh gives this object its own mesh instance, so the vertex colours
				// do not alter other objects sharing the asset.
				Mesh mesh = shadowTemp.GetComponent<MeshFilter>().mesh;
				if (mesh != null)
				{
					Vector3[] vertices = mesh.vertices;
					Color[] colors = new Color[vertices.Length];
					for (int i = 0; i < colors.Length; i++)
						colors[i] = newColor;
					
					mesh.colors = colors;	
				}
			}
		}
		
		/// <summary>
		/// Acts only while the boost is on, its particle exists and the editor is in Normal mode.
		/// All children are switched off first, so exactly the terrain's child, BuildingBoostSnow
		/// or BuildingBoost, plays. If that child is missing, none show.
		/// </summary>
		public void ChangeBuildingBoostParticleRelatedToTerrain()
		{
			if (this.isBuildingBoostParticleOn && this.buildingBoostParticle != null 
			    && ControllerHelper.touchClicker.GetBaseEditorMode() == BaseEditorMode.Normal)
			{
				for(int i = 0; i < this.buildingBoostParticle.transform.childCount; i++)
				{
					this.buildingBoostParticle.transform.GetChild(i).gameObject.SetActive(false);
				}
				
				Transform childTransform = null;
				
				if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
				{
					childTransform = this.buildingBoostParticle.transform.Find("BuildingBoostSnow");
					if(childTransform != null)
					{
						childTransform.gameObject.SetActive(true);
                        childTransform.GetComponent<ParticleSystem>().startSize = this.buildingBoostParticleSize;
						childTransform.GetComponent<ParticleSystem>().Play();
					}
				}
				else
				{
					childTransform = this.buildingBoostParticle.transform.Find("BuildingBoost");
					if(childTransform != null)
					{
						childTransform.gameObject.SetActive(true);
                        childTransform.GetComponent<ParticleSystem>().startSize = this.buildingBoostParticleSize;
						childTransform.GetComponent<ParticleSystem>().Play();
					}
				}
			}
		}
		
		/// <summary>
		/// Unlike showing, hiding also requires canShowBoostParticle. It only deactivates the
		/// children and leaves the boost flag untouched.
		/// </summary>
		public void HideBoostParticle()
		{
			if(this.buildingBoostParticle != null && this.canShowBoostParticle && this.isBuildingBoostParticleOn)
			{
				for(int i = 0; i < this.buildingBoostParticle.transform.childCount; i++)
				{
					this.buildingBoostParticle.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Showing goes through the terrain check, so the same mode and flag conditions apply.
		/// </summary>
		public void ShowBoostParticle()
		{
			this.ChangeBuildingBoostParticleRelatedToTerrain();
		}
		
		/// <summary>
		/// The upgrade and armour signs can only appear in the OurHq map mode. In any other mode
		/// both are hidden.
		/// </summary>
		public void CheckBuildingSingUpgradeAndArmor()
		{
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
			{
				if (this.partSignUpgrade != null)
				{
					// The upgrade sign needs all of these: no resurrection, no build or upgrade in
					// progress, a free engineer, enough funds, the HQ level required for level +
					// 1, and a level below the type's maximum.
					if (!this.isBuildingResurrectionActive && !this.buildingBase.IsBuildingUnderWork() 
						&& !this.buildingBase.IsUpgradeUnderWork() && GVar.Instance.playerBase.GetFreeEngineers() > 0 
						&& GVar.Instance.user.CanAfford(this.buildingBase.GetUpgradeCost()) 
						&& GVar.Instance.GetCurrentBase().IsBuildingUpgradePrerequisiteMet(
							GVar.Instance.GetBuildingUpgradeMinimumHqLevel(this.buildingBase.buildingType, this.buildingBase.level + 1))
						&& this.buildingBase.level < GVar.Instance.GetBuildingMaxLevel(this.buildingBase.buildingType))
					{
						this.partSignUpgrade.gameObject.SetActive(true);
					}
					else
					{
						this.partSignUpgrade.gameObject.SetActive(false);
					}
				}
				
				if (this.partSignArmor != null)
				{
					// The armour sign uses the same work and engineer checks, plus funds for the
					// next armour step, an existing HQ, the HQ requirement for armourLevel + 1,
					// and armour not yet at its maximum.
					if (!this.isBuildingResurrectionActive && !this.buildingBase.IsBuildingUnderWork() 
						&& !this.buildingBase.IsUpgradeUnderWork()&& GVar.Instance.playerBase.GetFreeEngineers() > 0 
						&& GVar.Instance.user.CanAfford(this.buildingBase.GetNextArmourUpdateCost()) 
						&& GVar.Instance.GetCurrentBase().GetHQ() != null
						&& GVar.Instance.GetCurrentBase().IsBuildingArmourUpgradePrerequisiteMet(
							GVar.Instance.GetBuildingArmourHqLevelRequirement((byte)(this.buildingBase.armourLevel + 1)))
						&& !this.buildingBase.HasBuildingReachedMaxArmourLevel())
					{
						this.partSignArmor.gameObject.SetActive(true);
					}
					else
					{
						this.partSignArmor.gameObject.SetActive(false);
					}
				}
			}
			else // mapmode is not normal anymore
			{
				if (this.partSignUpgrade != null)
				{
                    this.partSignUpgrade.gameObject.SetActive(false);
				}
				
				if (this.partSignArmor != null)
				{
					this.partSignArmor.gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Without armour the ground follows the terrain type. With armour the static overload
		/// picks the ground from the armour level instead.
		/// </summary>
		public void SetBuildingGroundRelatedToArmorLevel()
		{
			if (this.buildingBase.armourLevel == (int)GVar.BuildingArmourLevel.NONE)
            {
                ResourceGUI.SetBuildingGroundsRelatedToTerrainType(this.buildingGameObject, this.buildingBase.buildingType, GVar.Instance.GetCurrentBase().terrainType);
            }
			else
			{
				BuildingObject.SetBuildingGroundRelatedToArmorLevel(this.ground, this.buildingBase.buildingType, (int)this.buildingBase.armourLevel);
			}
		}
	}
}
