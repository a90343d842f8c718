/*
 * Drives one building's per-frame behaviour: resurrection after a battle, research-centre glows,
 * resource fill visuals, boost particles, weapon cooldown timers, and a state machine over the
 * building's battle state. Update is meant to run every frame and reads and writes fields shared
 * with the rest of BuildingObject. InitBattleRandom must run before a battle, because the Idle
 * case moves a building into battle only once battleRandom exists, and the Active case draws its
 * observe timings from it. In the Active and tutorial states, a periodic observe timer picks the
 * nearest live, damageable target in range. Between those checks, the chosen target keeps being
 * fired on every frame.
 */
using UnityEngine;
using System;

public partial class BuildingController : MonoBehaviour {

	/* Inner classes */
	public partial class BuildingObject {
		/// <summary>
		/// Refreshes the cached border area for this building, looked up by its base id from the
		/// current map.
		/// </summary>
		public void UpdateBuildingBorderAreaCache() {
			buildingBorderAreaForCache = GVar.Instance.playerMap.GetCurrentMap().GetBuildingBorderAreaForCache(buildingBase.id);
		}		

		/// <summary>
		/// Enemy and replay HQ modes seed from the building controller's seed source, so these
		/// draws follow that seed instead of a freshly made one. Other modes get a new seed.
		/// </summary>
		public void InitBattleRandom() {
			if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
				battleRandom = new BattleRandom(ControllerHelper.buildingController.GetRandomSeedFromBattleRandom());
			} else {
				battleRandom = new BattleRandom(BattleRandom.NewRandomSeed());
			}
						
			// Each barrel type starts at a random point between 20% and 80% of the shot cooldown,
			// so towers don't fire in step. For example, a cooldown of 2 gives a start between 0.4
			// and 1.6.
			randomizeCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownBetweenShots * 0.2f, shootingCooldownBetweenShots * 0.8f);
			singleBarrelCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownBetweenShots * 0.2f, shootingCooldownBetweenShots * 0.8f);
			doubleBarrelCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownBetweenShots * 0.2f, shootingCooldownBetweenShots * 0.8f);
			projectileCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownBetweenShots * 0.2f, shootingCooldownBetweenShots * 0.8f);
			
			// The first observe check falls between 80% and 120% of observeCooldown.
			observeCooldownCounter = battleRandom.Range(observeCooldown * 0.8f, observeCooldown * 1.2f);
		}
				
		public void Update() {
			// Resurrection waits until the attack log dialog is closed, then rebuilds health from
			// 0 back up to the stored original health.
			if (isAttackLogMessageDialogClosed && isBuildingResurrectionActive) {
				// The speed is computed once per resurrection.
				if (!isBuildingResurrectionSpeedSet) {
					isBuildingResurrectionSpeedSet = true;
					// Weaker buildings rebuild faster. With high speed 0.5, low speed 2 and a
					// health fraction of 0.25, the speed is 0.5 + 0.75 * 1.5 = 1.625, so the lerp
					// takes about 0.62 s. The clamp expects the high-health speed to be no larger
					// than the low-health speed.
					var buildingResurrectionPercentageHealth = buildingResurrectionOriginalHealth / ControllerHelper.buildingController.GetResurrectionBuildingsMaxHealth();
					buildingResurrectionSpeed = Mathf.Clamp(buildingResurrectionHighHealthSpeed + (1 - buildingResurrectionPercentageHealth) * (buildingResurrectionLowHealthSpeed - buildingResurrectionHighHealthSpeed), buildingResurrectionHighHealthSpeed, buildingResurrectionLowHealthSpeed);
				}
				if (buildingBase.battleStats.healthAfterBattle < buildingResurrectionOriginalHealth) {
					buildingResurrectionLerpValue += Time.deltaTime * buildingResurrectionSpeed;
					// Once the lerp reaches 1, the target becomes 1.0. Mathf.Lerp clamps t, so
					// health then equals the target exactly, and the next frame takes the
					// finishing branch below.
					if (buildingResurrectionLerpValue >= 1.0f) {
						buildingResurrectionOriginalHealth = 1.0f;
					}
					
					buildingBase.battleStats.healthAfterBattle = Mathf.Lerp(0, buildingResurrectionOriginalHealth, buildingResurrectionLerpValue);
					
					// This block runs once per resurrection. When health passes the hide
					// percentage of the target, the intact building replaces the ruins.
					if (shouldInstantiateBuildingResurrectionParticle) {
						if (buildingBase.battleStats.healthAfterBattle >= buildingResurrectionOriginalHealth * buildingResurrectionHideBuildingPercentage) {													
							var buildingInStartParticle = Resources.Load(ParticleManager.fixBuildingInStart) as GameObject;							
							if (buildingInStartParticle != null && part_01 != null) {
								var tempGO = Instantiate(buildingInStartParticle, part_01.position, buildingInStartParticle.transform.rotation) as GameObject;
								// Moves the particle two units back along the camera's view,
								// toward the camera, so it draws in front of the building.
								tempGO.transform.Translate(-ControllerHelper.mainCamera.transform.forward * 2.0f, Space.World);						    						    
							}						
							
							if (wrapper != null) {
								wrapper.gameObject.SetActive(true);
							}
							// Shows the building-site shadow for buildings under work, and the
							// normal shadow otherwise.
							if (buildingBase.IsBuildingUnderWork()) {
								if (shadowBuildingSite != null) {
									shadowBuildingSite.gameObject.SetActive(true);
								}
							} else {
								if (shadow != null) {
									shadow.gameObject.SetActive(true);
								}
							}
							
							if (ruins != null) {
								ruins.gameObject.SetActive(false);
							}
				
							if (partSignUpgrade != null) {
								partSignUpgrade.gameObject.SetActive(false);
							}

							if (partSignArmor != null) {
								partSignArmor.gameObject.SetActive(false);
							}
		
							// Clearing the flag stops this swap from running again on later
							// frames.
							shouldInstantiateBuildingResurrectionParticle = false;
						}
					}				
					
					if (ControllerHelper.inGameGUIController != null && guiTargetPoint != null) {
						// The fix bar shows progress as current health over the target, from 0 up
						// to 1.
						ControllerHelper.inGameGUIController.SetupFixBarToBuilding(guiTargetPoint, buildingBase, buildingBase.battleStats.healthAfterBattle / buildingResurrectionOriginalHealth);
					}					
				} else {
					// Health has reached the target: the bar is removed, resurrection ends, and
					// the upgrade and armor signs hidden earlier are checked again.
					buildingBase.battleStats.healthAfterBattle = 999999;
					if (ControllerHelper.inGameGUIController != null) {
						ControllerHelper.inGameGUIController.RemoveFixBarFromBuilding(buildingBase);
					}
					
					isBuildingResurrectionActive = false;
					
					CheckBuildingSingUpgradeAndArmor();
				}
			}
		
			// Only the player's own, non-destroyed research centre polls the blueprint boosts. The
			// poll runs once per checkResearchCenterGlowsCooldownTime, not every frame.
			if (currentBase == GVar.Instance.playerBase && buildingBase.buildingType == Base.BuildingType.ResearchCenter && GetBuildingState() != BuildingBase.BuildingState.Destroyed) {
				checkResearchCenterGlowsCooldownCounter -= Time.deltaTime;
				
				if (checkResearchCenterGlowsCooldownCounter <= 0) {
					checkResearchCenterGlowsCooldownCounter = checkResearchCenterGlowsCooldownTime;
					
					// Each of the four colour glows follows whether a boost of that blueprint
					// colour is active. SetActive is called only when the glow's state has to
					// change.
					if (GVar.Instance.user.IsAnyBlueprintBoostOfBlueprintColorActive(BlueprintType.Blue)) {
						if (researchCenterGlowBlue.activeSelf == false) {
							researchCenterGlowBlue.SetActive(true);
						}					
					} else {
						if (researchCenterGlowBlue.activeSelf == true) {
							researchCenterGlowBlue.SetActive(false);
						}
					}
					
					if (GVar.Instance.user.IsAnyBlueprintBoostOfBlueprintColorActive(BlueprintType.Red)) {
						if (researchCenterGlowRed.activeSelf == false) {
							researchCenterGlowRed.SetActive(true);
						}
					} else {
						if (researchCenterGlowRed.activeSelf == true) {
							if (researchCenterGlowRed.activeSelf == true) {
								researchCenterGlowRed.SetActive(false);
							}
						}
					}
					
					if (GVar.Instance.user.IsAnyBlueprintBoostOfBlueprintColorActive(BlueprintType.Green)) {
						if (researchCenterGlowGreen.activeSelf == false) {
							researchCenterGlowGreen.SetActive(true);
						}
					} else {
						if (researchCenterGlowGreen.activeSelf == true) {
							if (researchCenterGlowGreen.activeSelf == true) {
								researchCenterGlowGreen.SetActive(false);
							}
						}
					}
					
					if (GVar.Instance.user.IsAnyBlueprintBoostOfBlueprintColorActive(BlueprintType.Gold)) {
						if (researchCenterGlowGold.activeSelf == false) {
							researchCenterGlowGold.SetActive(true);
						}
					} else {
						if (researchCenterGlowGold.activeSelf == true) {
							if (researchCenterGlowGold.activeSelf == true) {
								researchCenterGlowGold.SetActive(false);
							}
						}
					}
				}				
			}
			
			// The player's base counts down every frame. An enemy base counts down only after
			// battle planning is done, and a visited HQ counts down right away. In both of those
			// cases the countdown stops once the visualization has been set.
			if (currentBase == GVar.Instance.playerBase) {
				amountVisualizationCooldownCounter -= Time.deltaTime;
			} else if (currentBase == GVar.Instance.enemyBase && !isEnemyAmountVisualizationSet && GVar.Instance.battleController.IsStartBattlePlanningDone()) {
				amountVisualizationCooldownCounter -= Time.deltaTime;
			} else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq && !isEnemyAmountVisualizationSet) {
				amountVisualizationCooldownCounter -= Time.deltaTime;
			}			
			
			// The flag is set as soon as the timer expires. The timer is re-armed only for Idle,
			// Active, or Inactive-while-upgrading buildings, so other states leave it at zero or
			// below.
			if (amountVisualizationCooldownCounter <= 0.0f) {
				isEnemyAmountVisualizationSet = true;
				if ((buildingBase.GetBuildingState() == BuildingBase.BuildingState.Idle) || (buildingBase.GetBuildingState() == BuildingBase.BuildingState.Active || (buildingBase.GetBuildingState() == BuildingBase.BuildingState.Inactive && buildingBase.IsUpgradeUnderWork()))) {					
					// The next refresh comes after 80% to 120% of amountVisualizationCooldown.
					amountVisualizationCooldownCounter = UnityEngine.Random.Range(amountVisualizationCooldown * 0.8f, amountVisualizationCooldown * 1.2f);
					if (buildingBase.GetBuildingState() != BuildingBase.BuildingState.Destroyed) {
						if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Harvest)) {
							// The player's own buildings recompute the fill every refresh. Other
							// bases recompute only while the "set" flag is false.
							if (currentBase == GVar.Instance.playerBase) {
								SetHarvestPercentage();
							} else {
								if (!isHarvestPercentageSet) {
									SetHarvestPercentage();
								}
							}
		
							// Buildings that hide the harvest button, and all single-player
							// battles, show Empty. Otherwise 0 to 0.33 is Low, above 0.33 up to
							// 0.66 is Medium, and anything else is High. For example, 0.5 shows
							// Medium.
							if (!buildingBase.ShouldShowHarvestButton() || GVar.Instance.singlePlayerBattle) {
								// Each stage compares against the last shown stage, so
								// UpdateAmountVisualization runs only when the stage changes.
								if (lastAmountVisualizationStage != AmountVisualizationStage.Empty) {
									UpdateAmountVisualization(AmountVisualizationStage.Empty);
								}
							} else if (harvestPercentage >= 0.0f && harvestPercentage <= 0.33f) {
								if (lastAmountVisualizationStage != AmountVisualizationStage.Low) {
									UpdateAmountVisualization(AmountVisualizationStage.Low);	
								}
							} else if (harvestPercentage > 0.33f && harvestPercentage <= 0.66f) {
								if (lastAmountVisualizationStage != AmountVisualizationStage.Medium) {
									UpdateAmountVisualization(AmountVisualizationStage.Medium);
								}
							} else {
								if (lastAmountVisualizationStage != AmountVisualizationStage.High) {
									UpdateAmountVisualization(AmountVisualizationStage.High);	
								}
							}
							
						} else if (buildingBase.DoesSupport(BuildingBase.BuildingActions.Store)) {	
							if (currentBase == GVar.Instance.playerBase) {
								SetStoragePercentage();
							} else {
								if (!isStoragePercentageSet) {
									SetStoragePercentage();
								}
							}						
							
							// Storage uses the same thresholds, except that only exactly 0 shows
							// Empty. Any value not caught by the first three tests, including
							// values above 0.66, shows High.
							if (storagePercentage == 0.0f) {
								if (lastAmountVisualizationStage != AmountVisualizationStage.Empty) {
									UpdateAmountVisualization(AmountVisualizationStage.Empty);
								}
							} else if (storagePercentage > 0.0f && storagePercentage <= 0.33f) {
								if (lastAmountVisualizationStage != AmountVisualizationStage.Low) {
									UpdateAmountVisualization(AmountVisualizationStage.Low);
								}
							} else if (storagePercentage > 0.33f && storagePercentage <= 0.66f) {
								if (lastAmountVisualizationStage != AmountVisualizationStage.Medium) {
									UpdateAmountVisualization(AmountVisualizationStage.Medium);
								}	
							} else {
								if (lastAmountVisualizationStage != AmountVisualizationStage.High) {
									UpdateAmountVisualization(AmountVisualizationStage.High);
								}
							}
						}	
					}
				}
			}
			
			// The boost particle is added when showing it is allowed and a boost is active. It is
			// removed as soon as either condition stops holding.
			if (canShowBoostParticle && buildingBase.IsBoostActive()) {
				if (!isBuildingBoostParticleOn) {
					AddBuildingBoostParticle();
				}
			} else {
				if (isBuildingBoostParticleOn) {
					RemoveBuildingBoostParticle();
				}
			}
		
			// These repeating-fire timers count up every frame, whatever the building's state.
			randomizeCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			singleBarrelCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			doubleBarrelCooldownBetweenRepeatingFire += Time.deltaTime;
			projectileCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			
			// This loop requires lightningBoltCooldownCounterBetweenRepeatingFire to hold at least
			// teslaMultipleLightningBoltsCount entries.
			for (int i = 0; i < GVar.Instance.teslaMultipleLightningBoltsCount; i++) {
				lightningBoltCooldownCounterBetweenRepeatingFire[i] += Time.deltaTime;
			}
			
			// The texture is changed whenever the shown level differs from the building's current
			// level.
			if (lastBuildingLevel != buildingBase.level) {
				ChangeBuildingTexture();
			}	
		
			// Change Tesla state if it has 0/0 missiles loaded
			if (buildingBase.buildingType == Base.BuildingType.Tesla) {
				if (buildingBase.GetBuildingState() != BuildingBase.BuildingState.Inactive) {
					// A Tesla with no charge is switched to Inactive in both the data and the
					// visual state, and its bolt is turned off.
					if (((Tesla)buildingBase).loadedAmount <= 0) {
						buildingBase.SetBuildingState(BuildingBase.BuildingState.Inactive);
						SetBuildingState(BuildingBase.BuildingState.Inactive);
						DeactivateLightningBolt();
					}
				
					// Single-target time builds up only while a Tesla is locked on one target. The
					// Active case resets it whenever that target is lost.
					if (shouldIncreaseTeslaSingleTargetTimeCounter && !useMultipleTargets) {
						teslaSingleTargetTimeCounter += Time.fixedDeltaTime;
					}
				}
			}

			switch (buildingBase.GetBuildingState()) {
				case BuildingBase.BuildingState.Idle:
					// Idle buildings that can turn rotate through 16 directions, _00 to _15, and
					// wrap at both ends. For example, 15 + 1 gives 16, which wraps to 0.
					if (canChangeDirection) {
						idleChangeDirectionTimeCounter -= Time.fixedDeltaTime;
						if (idleChangeDirectionTimeCounter <= 0.0f) {
							idleDirectionStepsCounter++;
							idleDirection += idleStepsDirection;
							if (idleDirection > (int)Sprite3dAnimated.AnimationDirectionPart._15) {
								idleDirection = (int)Sprite3dAnimated.AnimationDirectionPart._00;
							} else if (idleDirection < (int)Sprite3dAnimated.AnimationDirectionPart._00) {
								idleDirection = (int)Sprite3dAnimated.AnimationDirectionPart._15;
							}
							
							// After a run of steps, the building rests for 50% to 150% of
							// idleCooldown. It then picks a new step count and a new direction, +1
							// or -1. The upper bounds of Unity's integer Random.Range are
							// exclusive, so Range(0, 2) gives 0 or 1.
							if (idleDirectionStepsCounter >= idleDirectionSteps) {
								idleChangeDirectionTimeCounter = UnityEngine.Random.Range(idleCooldown * 0.5f, idleCooldown * 1.5f);
								idleDirectionStepsCounter = 0;
								idleDirectionSteps = UnityEngine.Random.Range(idleDirectionMinSteps, idleDirectionMaxSteps);
								idleStepsDirection = UnityEngine.Random.Range(0, 2) * 2 - 1;
							} else {
								idleChangeDirectionTimeCounter = idleChangeDirectionTime;
							}
							// Animation level parts are zero-based, so level 1 uses the first
							// entry.
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), PeopleController.DirectionEnumToString((PeopleController.Direction)idleDirection), true, playbackFPSIdle, idleDirection);
						} else {
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), lastDirection, true, playbackFPSIdle, idleDirection);
						}
					} else {
						if (!buildingBase.needRearming) {
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), lastDirection, true, playbackFPSIdle, idleDirection);
						} 
					}
				
					// battleRandom exists only after InitBattleRandom. In enemy and replay HQs the
					// building then becomes Active. In a visited HQ it only hides.
					if (battleRandom != null) {
						if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
							buildingBase.SetBuildingState(BuildingBase.BuildingState.Active);						
							HideWhenBattleStart();
						} else if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq) {
							HideWhenBattleStart();
						}
					}
					break;
					
				case BuildingBase.BuildingState.Active:
					bool animationIdleChanged = true;
					
					// The EMP delay counts down every frame while Active. Targeting goes ahead
					// when the battle has started with no EMP, or when an active EMP's delay has
					// run out, which also clears the EMP.
					buildingEMPEndDelay -= Time.deltaTime;
					if ((GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Started && !isBuildingEMPOn) ||
					    (isBuildingEMPOn && buildingEMPEndDelay < 0.0f)) {
						isBuildingEMPOn = false;
						if (isDefensiveBuilding) {
							observeCooldownCounter -= Time.deltaTime;
							if (observeCooldownCounter <= 0.0f) {
								observeCooldownCounter = battleRandom.Range(observeCooldown * 0.8f, observeCooldown * 1.2f);				
								var buildingCenterPoint = Functions.GetBuildingCenterPoint(buildingTransform.position, buildingBase.buildingType);							
								// In multi-target mode, each bolt slot keeps its target while that
								// target is alive, in range and damageable. Other slots are freed
								// and refilled.
								if (useMultipleTargets) {
									foundTarget = false;
									
									// Indexing here assumes that targetIndexMultiple and the slot
									// flag arrays are no longer than
									// teslaMultipleLightningBoltsCount.
									var targetsToRewriteUsingMultipleTesla = new bool[GVar.Instance.teslaMultipleLightningBoltsCount];
									
									// Check if the prior targets are still alive
									for (int j = 0; j < targetIndexMultiple.Length; j++) {
										if (firstTimeFoundTargetMultiple[j] && foundTargetMultiple[j] && shootingTargets[targetIndexMultiple[j]].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead && Vector3.Distance(buildingCenterPoint, shootingTargets[targetIndexMultiple[j]].shootingTarget.transform.position) < shootingDistance && GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[targetIndexMultiple[j]].unitObject.objectClassType) > 0.0f) { 
											targetsToRewriteUsingMultipleTesla[j] = false;
											foundTarget = true;
										} else {
											targetsToRewriteUsingMultipleTesla[j] = true;
											targetIndexMultiple[j] = 0;
											foundTargetMultiple[j] = false;
										}
									}							
									
									// Each freed slot takes the nearest valid target that no found
									// slot already holds, matched by unit id. A slot filled here
									// is counted as found, so later slots pass over its target,
									// and the slots end up on different units.
									for (int i = 0; i < targetsToRewriteUsingMultipleTesla.Length; i++) {							
										if (targetsToRewriteUsingMultipleTesla[i]) {
											// The search starts from a distance above any real
											// one. A candidate must also be within
											// shootingDistance, so the first valid target always
											// beats this value.
											var minDistanceMultiple = 9999999.0f;
											for (var j = 0; j < shootingTargets.Count; j++) {
												bool shouldSkip = false;
												for (int k = 0; k < targetIndexMultiple.Length; k++) {
													if (foundTargetMultiple[k] && shootingTargets[targetIndexMultiple[k]].unitObject.unitUnitBase.id == shootingTargets[j].unitObject.unitUnitBase.id) {
														shouldSkip = true;
														break;
													}
												}
												
												if (!shouldSkip) {
													if (shootingTargets[j].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
														float tempDamageMultiple = GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[j].unitObject.objectClassType);
														float tempDistanceMultiple = Vector3.Distance(buildingCenterPoint, shootingTargets[j].shootingTarget.transform.position);
														if (tempDamageMultiple > 0.0f && tempDistanceMultiple < minDistanceMultiple && tempDistanceMultiple < shootingDistance) {
															minDistanceMultiple = tempDistanceMultiple;
															targetIndexMultiple[i] = j;
															foundTargetMultiple[i] = true;
															firstTimeFoundTargetMultiple[i] = true;
															foundTarget = true;
														}
													}										
												}
											}
										}
									}
								} else {
									var doesBuildingHaveAlreadyFixedTarget = false;
									// A single-target building keeps its current target if it is
									// still valid. Otherwise the Tesla lock-on time is reset and
									// the nearest search runs. The check relies on targetIndex
									// still pointing into shootingTargets once a target has been
									// found.
									if (firstTimeFoundTarget && shootingTargets[targetIndex].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead && Vector3.Distance(buildingCenterPoint, shootingTargets[targetIndex].shootingTarget.transform.position) < shootingDistance && GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[targetIndex].unitObject.objectClassType) > 0.0f) { 
										doesBuildingHaveAlreadyFixedTarget = true;
										foundTarget = true;
									} else {
										targetIndex = 0;									
										foundTarget = false;
										teslaSingleTargetTimeCounter = 0.0f;
									}
									
									if (!doesBuildingHaveAlreadyFixedTarget) {	
										targetIndex = 0;
										var minDistance = 9999999.0f;	
										foundTarget = false;
										for (var i = 0; i < shootingTargets.Count; i++) {	
											if (shootingTargets[i].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
												float tempDamage = GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[i].unitObject.objectClassType);
												float tempDistance = Vector3.Distance(buildingCenterPoint, shootingTargets[i].shootingTarget.transform.position);								
												if (tempDamage > 0.0f && tempDistance < minDistance && tempDistance < shootingDistance) {									
													minDistance = tempDistance;
													targetIndex = i;
													foundTarget = true;
													firstTimeFoundTarget = true;
												}
											}
										}							
									}
								}
							}
							// foundTarget keeps its value between observe checks. A building
							// therefore keeps shooting the same target every frame until the next
							// check changes the choice.
							if (foundTarget) {
								animationIdleChanged = false;
								// Reserve buildings spawn units instead of shooting.
								if (buildingBase.buildingType == Base.BuildingType.Reserve) {
									SpawnUnits();	
								} else {
									if (useMultipleTargets) {
										for (var i = 0; i < targetIndexMultiple.Length; i++) {
											if (foundTargetMultiple[i]) {
												ShootTarget(shootingTargets[targetIndexMultiple[i]].shootingTarget, shootingTargets[targetIndexMultiple[i]].shootingTargetWrapper, shootingTargets[targetIndexMultiple[i]].shootingTargetUnitBase, i);
											} else {	
												// Bolt slots with no target have their bolt hidden.
												lightningBoltMultiple[i].gameObject.SetActive(false);
											}							
										}
									} else {
										ShootTarget(shootingTargets[targetIndex].shootingTarget, shootingTargets[targetIndex].shootingTargetWrapper, shootingTargets[targetIndex].shootingTargetUnitBase);
									}
									
									shouldIncreaseTeslaSingleTargetTimeCounter = true;
								}
								// The boost particle becomes allowed only once a defence-boost
								// building with an active boost has found a target.
								if (!canShowBoostParticle && buildingBase.IsDefenceBoostBuilding() && buildingBase.IsBoostActive()) {
									canShowBoostParticle = true;
								}
							} else {
								teslaSingleTargetTimeCounter = 0.0f;
								shouldIncreaseTeslaSingleTargetTimeCounter = false;
							}
						}
					}					
					// While the EMP is on, the weapon buildings listed below hold their idle pose
					// in their last direction, and other buildings play the Inactive animation.
					if (isBuildingEMPOn) {
						switch (buildingBase.buildingType) {
						case Base.BuildingType.SniperTower:
						case Base.BuildingType.Turret:
						case Base.BuildingType.Mortar:
						case Base.BuildingType.AABattery:
						case Base.BuildingType.ATGun:
						case Base.BuildingType.Tesla:
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), lastDirection, true, playbackFPSIdle, (int)lastDirectionEnum);
							break;
						default:					
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Inactive, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), true, playbackFPSIdle);
							break;
						}
					} else if (animationIdleChanged) {
						HideMuzzleFlames();
						DeactivateLightningBolt();
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), lastDirection, true, playbackFPSIdle, (int)lastDirectionEnum);
					}
				
					// In the player's own HQ, Active and Hiding buildings go back to Idle.
					if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
						buildingBase.SetBuildingState(BuildingBase.BuildingState.Idle);
					}
					break;
				case BuildingBase.BuildingState.Hiding:
					if (GVar.Instance.battleController.currentBattleState != BattleController.BattleState.NotStarted) {
						observeCooldownCounter -= Time.deltaTime;
						if (observeCooldownCounter <= 0.0f) {
							// Hiding buildings check on a fixed observeCooldown, with no random
							// spread.
							observeCooldownCounter = observeCooldown;
							
							if (!buildingBase.needRearming && !buildingBase.IsUpgradeUnderWork()) {
								// A mine that isn't rearming or upgrading goes off on the first
								// in-range, damageable target that is not a hovercraft. It marks
								// itself Destroyed, ignites, plays its sound, and stops scanning.
								if (buildingBase.buildingType == Base.BuildingType.APMine || buildingBase.buildingType == Base.BuildingType.ATMine || buildingBase.buildingType == Base.BuildingType.AAMine || buildingBase.buildingType == Base.BuildingType.EMPMine) {
									for (var i = 0; i < shootingTargets.Count; i++) {
										if (shootingTargets[i].shootingTarget != null) {
											if (shootingTargets[i].unitObject.unitUnitBase.unitType != UnitBase.UnitType.Hovercraft) {
							   					if (Vector3.Distance(shootingTargets[i].shootingTarget.transform.position, buildingTransform.position) <= shootingDistance) { 
								       				if (GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[i].unitObject.objectClassType) > 0.0f) { 
								       					buildingBase.SetBuildingState(BuildingBase.BuildingState.Destroyed);
								       				
														var mine = buildingGameObject.GetComponent<Mine>();
														if (mine != null) {
															mine.IgniteMine(buildingBase.buildingType == Base.BuildingType.AAMine ? true : false, shootingTargets[i].shootingTarget);	
														}
														
														ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.BuildingActivateInBattle);
														break;
													}
												}
											}									
										}					
									}
								} 	
							}
						
							// A hidden turret rises once enough buildings are destroyed, or once a
							// target comes within a scaled share of its range. Both tests are
							// inside the target loop, so with no shooting targets the turret stays
							// hidden.
							if (buildingBase.buildingType == Base.BuildingType.Turret) {
								for (var i = 0; i < shootingTargets.Count; i++) {							
									if (GVar.Instance.battleController.buildingsDestroyedPercentage >= GVar.Instance.turretActivatePercentageFromBuildingDestroyed || (shootingTargets[i].shootingTarget != null && Vector3.Distance(shootingTargets[i].shootingTarget.transform.position, buildingTransform.position) <= shootingDistance * GVar.Instance.turretActivateDistanceFactorFromShootingDistance)) {
										var tempGOTurretAriseParticle = ControllerHelper.particleManager.GetTurretAriseParticle();
										if (tempGOTurretAriseParticle != null) {
											tempGOTurretAriseParticle.PlayNormalParticle(part_01.position);
										}
																		
										// The turret switches to Active, and a TurretArise
										// component is added to animate its parts and shadow.
										buildingBase.SetBuildingState(BuildingBase.BuildingState.Active, true);
										
										if (part_01 != null) {					
											part_01.gameObject.AddComponent<TurretArise>();
											var turretAriseComponent = part_01.GetComponent<TurretArise>();
											if (turretAriseComponent != null) {
												turretAriseComponent.ActivateTurret(part_01, part_02, part_03, shadow);
											}
										}
			
										ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.BuildingActivateInBattle);
										
										break;									
									}
								}
							}
						}
						
					}
				
					if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
						buildingBase.SetBuildingState(BuildingBase.BuildingState.Idle);
					}
					break;


				case BuildingBase.BuildingState.TutorialOwnBaseAttack:
					// The tutorial state retargets on a randomly spread observe timer drawn from
					// UnityEngine.Random, not from battleRandom.
					bool animationIdleChangedTutorial = true;
					observeCooldownCounter -= Time.deltaTime;
							if (observeCooldownCounter <= 0.0f) {
								observeCooldownCounter = UnityEngine.Random.Range(observeCooldown * 0.8f, observeCooldown * 1.2f);				
								var buildingCenterPoint = Functions.GetBuildingCenterPoint(buildingTransform.position, buildingBase.buildingType);							

								// The previous target is remembered, and the nearest search runs
								// first.
								var tempLastTarget = targetIndex; 
								targetIndex = 0;
								var minDistance = 9999999.0f;	
								foundTarget = false;
								for (var i = 0; i < shootingTargets.Count; i++) {	
									if (shootingTargets[i].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead) {
										float tempDamage = GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(buildingDamage, buildingDamageType, shootingTargets[i].unitObject.objectClassType);
										float tempDistance = Vector3.Distance(buildingCenterPoint, shootingTargets[i].shootingTarget.transform.position);								
										if (tempDamage > 0.0f && tempDistance < minDistance && tempDistance < shootingDistance) {									
											minDistance = tempDistance;
											targetIndex = i;
											foundTarget = true;
											firstTimeFoundTarget = true;
										}
									}
								}

								// The previous target is kept instead of the nearest one if it is
								// still alive, in range, and of the same object class as the new
								// pick.
								if (firstTimeFoundTarget && shootingTargets[tempLastTarget].unitObject.GetUnitState() != PeopleController.UnitObject.UnitState.Dead && shootingTargets[targetIndex].unitObject.objectClassType == shootingTargets[tempLastTarget].unitObject.objectClassType && Vector3.Distance(buildingCenterPoint, shootingTargets[tempLastTarget].shootingTarget.transform.position) < shootingDistance) { 
									targetIndex = tempLastTarget;
								} 
							}
							if (foundTarget) {
								animationIdleChangedTutorial = false;							
								ShootTarget(shootingTargets[targetIndex].shootingTarget, shootingTargets[targetIndex].shootingTargetWrapper, shootingTargets[targetIndex].shootingTargetUnitBase);
							} 
	
							// Without a target, the tutorial building goes back to idle.
							if (animationIdleChangedTutorial) {
								HideMuzzleFlames();
								DeactivateLightningBolt();
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), lastDirection, true, playbackFPSIdle, (int)lastDirectionEnum);
							}
					break;
			} 
			
			
			// In the player's HQ, the alliance building refreshes its icon when the user's banner
			// number differs from the one shown. With no alliance (id 0), it refreshes when the
			// shown icon number isn't 0.
			if (buildingBase.buildingType == Base.BuildingType.AllianceBuilding && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq) {
				if (GVar.Instance.user.allianceId != 0) {
					if (allianceIconNumber != GVar.Instance.user.allianceBannerNumber) {
						ChangeAllianceIconInAllianceBuilding();
					}
				} else {
					if (allianceIconNumber != 0) {
						ChangeAllianceIconInAllianceBuilding();
					}	
				}
			}
			
		}
	}
}
