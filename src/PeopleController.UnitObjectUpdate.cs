/*
 * Runs one unit's per-frame behaviour as a state machine over unitState. Before the switch, the
 * update runs the battle card check and advances the fire cooldown counters. It also keeps the
 * unit hidden while its followed building hides during resurrection in our HQ, and applies the
 * health regeneration bonus. An active EMP returns early and freezes everything after it. The
 * states then hand off to each other by assigning unitState or calling SetUnitState: Landing,
 * Idle, Move, AttackIdle, Attack, BombCounting and Dead. They share fields such as pathNode,
 * progress, isShooting and triedToFindTarget across frames, so a state change set in one call
 * takes effect on the next.
 */
using System;
using UnityEngine;

public partial class PeopleController : MonoBehaviour
{
	#region UnitObject class
	public partial class UnitObject
	{
		/// <summary>
		/// Each call advances this unit by one frame. Work outside the switch runs whatever the
		/// state is, except where the EMP block returns early.
		/// </summary>
		public void Update()
		{
			// Do battle cards stuff if needed.
			if(shouldCheckBattleCards)
			{
				CheckBattleCards();
			}
			
			// These three counters only grow here. They sit above the EMP early return, so they
			// keep counting while the unit is frozen.
			singleBarrelCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			doubleBarrelCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			projectileCooldownCounterBetweenRepeatingFire += Time.deltaTime;
			
			#region Check every second if needed to hide the unit (when map is resurrecting)
			// When this is not our HQ, the flag is simply cleared and the hidden objects are left
			// as they are. In our HQ, objects are deactivated only if active, but all of them are
			// reactivated once the building stops hiding.
			if(isBuildingHidingInResurrection)
			{
				if(GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
					if(ControllerHelper.buildingController.IsBuildingHidingInResurrection(buildingToFollowId))
					{
						// Keep the unit hiding...
						if(wrapper != null && wrapper.gameObject.activeSelf)
							wrapper.gameObject.SetActive(false);
						if(shadow != null && shadow.gameObject.activeSelf)
							shadow.gameObject.SetActive(false);
						if(vehicleDustParticleSystem != null && vehicleDustParticleSystem.gameObject.activeSelf)
							vehicleDustParticleSystem.gameObject.SetActive(false);
						if(hoverDustParticleSystem != null && hoverDustParticleSystem.gameObject.activeSelf)
							hoverDustParticleSystem.gameObject.SetActive(false);
					}
					else
					{
						// Show the units again...
						isBuildingHidingInResurrection = false;
						if(wrapper != null)
							wrapper.gameObject.SetActive(true);
						if(shadow != null)
							shadow.gameObject.SetActive(true);
						if(vehicleDustParticleSystem != null)
							vehicleDustParticleSystem.gameObject.SetActive(true);
						if(hoverDustParticleSystem != null)
							hoverDustParticleSystem.gameObject.SetActive(true);
					}
				}
				else
				{
					// Show the units again...
					isBuildingHidingInResurrection = false;
				}
			}
			#endregion
				
			#region Health bonus
			// Healing
			if(isUnitHealthBonusOn)
			{
				// The regeneration counter is advanced by Time.fixedDeltaTime, not by the frame's
				// deltaTime.
				unitHealthBonusRegenerationCooldownCounter += Time.fixedDeltaTime;
				
				if(unitHealthBonusRegenerationCooldownCounter >= unitHealthBonusRegenarationCooldown)
				{
					unitHealthBonusRegenerationCooldownCounter = 0.0f;
					// Heals unitHealthBonus per second of cooldown, since dividing by 1.0f leaves
					// the value unchanged. For example, a bonus of 5 with a 2 second cooldown
					// heals 10 each time the counter reaches 2.
					HealUnit(unitHealthBonus * (unitHealthBonusRegenarationCooldown / 1.0f));
				}
			}
			#endregion
			
			#region EMP
			// Do this every time because it needs to reduce the EMP end delay
			if(isUnitEMPOn)
			{
				// While the delay is not negative and the unit is alive, the return below skips
				// the whole state switch. For example, a delay of 0.5 with frames of 0.2 goes 0.3,
				// 0.1, -0.1, and the unit acts again on the third frame.
				unitEMPEndDelay -= Time.deltaTime;
				if(unitEMPEndDelay < 0 || unitState == UnitState.Dead)
				{
					// Once released, this same call continues into the state switch. That is why
					// the particle is destroyed here and not left for a later frame.
					isUnitEMPOn = false;
					if(empParticle != null)
					{
						Destroy(empParticle);
					}
				}
				else
				{
					return;
				}
			}
			#endregion
			
			// UnitState based stuff
			switch(unitState)
			{
				// Landing does nothing until paratrooperDelay runs out. It then shows the unit and
				// drops it from wrapperLandingLocalPosition to its original position while the
				// shadow grows and recolours. The lerp value rises by deltaTime times
				// paratrooperLandingSpeed, so a speed of 0.5 lands in about 2 seconds.
				case UnitState.Landing:
					//-- Landing
					paratrooperDelay -= Time.deltaTime;
					if(paratrooperDelay <= 0)
					{
						if(!wrapper.gameObject.activeSelf)
							wrapper.gameObject.SetActive(true);
						if(paratrooperParachute != null && !paratrooperParachute.gameObject.activeSelf)
							paratrooperParachute.gameObject.SetActive(true);
						if(shadow != null && !shadow.gameObject.activeSelf)
							shadow.gameObject.SetActive(true);
						if(paratrooperLerpValue < 1f)
						{
							paratrooperLerpValue += Time.deltaTime * paratrooperLandingSpeed;
					
							// The lerp value can exceed 1 on the last step before it is clamped
							// below, but Vector3.Lerp and Color.Lerp clamp t to 0..1, so the end
							// pose is exact.
							wrapper.localPosition = Vector3.Lerp(wrapperLandingLocalPosition, wrapperOriginalLocalPosition, paratrooperLerpValue);
							if(shadow != null)
							{
								shadow.localScale = Vector3.Lerp(shadowLandingLocalScale, shadowOriginalLocalScale, paratrooperLerpValue);
								shadow.GetComponent<Renderer>().material.color = Color.Lerp(shadowLandingColor, shadowOriginalColor, paratrooperLerpValue);
							}
					
							// Stop paradrop playback and remove
							if(paratrooperLerpValue >= 1f)
							{
								// The switch to Attack or AttackIdle happens only inside the
								// parachute branch below. A unit without a parachute that has a
								// Sprite3dAnimated stays in Landing after the lerp reaches 1.
								paratrooperLerpValue = 1f;
								
								// Change the parachute
								if(paratrooperParachute != null)
								{
									Sprite3dAnimated sprite3dAnimatedScript = paratrooperParachute.GetComponent<Sprite3dAnimated>();
									if(sprite3dAnimatedScript != null)
									{
										sprite3dAnimatedScript.ChangeDictionaryIndex("landed", 10, false, 0);
										sprite3dAnimatedScript.destroyAfterPlay = true;
										
										// The flag is consumed here, so an attack order given
										// during the drop is carried out once, after landing.
										if(paratrooperShouldChangeToAttackAfterLanding)
										{
											paratrooperShouldChangeToAttackAfterLanding = false;
											unitState = UnitState.Attack;
										}
										else 
										{
											unitState = UnitState.AttackIdle;
										}
										// Hide the indicator
										int unitSlotId = GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitUnitBase.id);
										if(ControllerHelper.peopleController.CanUnitSlotTakeCommand(unitSlotId) && ControllerHelper.battleSubMenu != null)
										{
											if(ControllerHelper.touchClicker.IsUnitSelectedByMultiSelecting())
											{
												int[] slots = ControllerHelper.touchClicker.GetCurrentUnitSlotNumbers();
												for (int i = 0; i < slots.Length; i++) 
												{
													if(slots[i] == unitSlotId)
													{
														ControllerHelper.peopleController.SetSelectionIndicators(false);
														break;
													}
												}
											}
											else if(ControllerHelper.touchClicker.IsUnitSlotSelectedByDoubleClick())
											{
												if(GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(ControllerHelper.touchClicker.GetCurrentUnitSlotNumber()) == UnitBase.UnitType.Paratrooper)
												{
													ControllerHelper.peopleController.SetSelectionIndicators(false);
												}
											}
											else if(ControllerHelper.touchClicker.GetCurrentUnitSlotNumber() == unitSlotId)
											{
												ControllerHelper.peopleController.SetSelectionIndicators(false);
											}
										}
									}
								}
							}
						}
					}
					break;
				// Idle keeps the unit near buildingTroopsFollowToPoint, picks a new follow point
				// if it leads its troop, and now and then walks to a random spot.
				case UnitState.Idle:
					//-- Idle
					AircraftHovering();
					HideMuzzleFlames();
					
					// Check troops follow to point random change. Only leader in troop check the position change!
					if(isTroopsFollowToPointRandomLeader)
					{
						cooldownCounterToChangeTroopsFollowToPoint -= Time.deltaTime;
						if(cooldownCounterToChangeTroopsFollowToPoint <= 0f)
						{
							// The next follow point change comes after a random delay between one
							// and two times cooldownToChangeTroopsFollowToPoint. The new point is
							// then pushed to every unit in this slot, so the troop moves as one.
							cooldownCounterToChangeTroopsFollowToPoint = UnityEngine.Random.Range(cooldownToChangeTroopsFollowToPoint, cooldownToChangeTroopsFollowToPoint * 2);
							buildingTroopsFollowToPoint = ControllerHelper.buildingController.GetNewRandomTroopsFollowToPoint(buildingToFollowId, currentBase.GetUnitSlotIdFromUnitId(unitUnitBase.id));
							// Set new point for all in the troop
							ControllerHelper.peopleController.SetNewTroopsFollowToPoint(currentBase.GetUnitSlotIdFromUnitId(unitUnitBase.id), buildingTroopsFollowToPoint, false);
						}
					}
					
					// Animations
					if(objectClassType == Base.ObjectClassType.Infantry || unitUnitBase.unitType == UnitBase.UnitType.BombRobot)
					{
						// Infantry and bomb robots have a real Idle animation. Other units reuse
						// their Move animation, played at the idle frame rate.
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, lastDirectionEnum, true, playbackFPSIdle);
					}
					else
					{
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, lastDirectionEnum, true, playbackFPSIdle);
					}
					
					// Random walk
					idleMoveCooldownCounter -= Time.fixedDeltaTime;
					if(idleMoveCooldownCounter <= 0.0f)	
					{
						// Sets the next random walk between 0.75 and 1.75 times idleMoveCooldown.
						// For example, 4 seconds gives 3 to 7 seconds. The counter is reset even
						// in enemy or replay HQ, where no path is made.
						idleMoveCooldownCounter = UnityEngine.Random.Range(idleMoveCooldown * 0.75f, idleMoveCooldown * 1.75f);
						
						// Only units located in player HQ or practice HQ can do random paths, so we check for those 						
						if(GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq && GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
						{
							AStar.Point3D startPoint;
							AStar.Point3D endPoint;
							
							// The path runs from the unit's current path grid cell to a random
							// destination around the follow point, chosen by unit type.
							// StartNewPath must come before the switch to Move, because Move reads
							// pathNode and progress.
							Vector2i startPoints = Positioner.GetPathPosFromWorldCoordinate(unitTransfom.position);
							startPoint = new AStar.Point3D(startPoints.x, startPoints.y, 0);
							
							Vector2i endPoints = Positioner.GetPathPosFromWorldCoordinate(buildingTroopsFollowToPoint.position);
							
							endPoint = PeopleController.GetRandomDestPoint(endPoints, unitUnitBase.unitType);
							StartNewPath(startPoint, endPoint);
							
							unitState = UnitState.Move;
						}
					}
					
					// For units that can jump, reset the jump position
					ResetJumpPositionY();
				
					break;
				// Move walks the path step by step. When no next node is left, the unit drops back
				// to Idle.
				case UnitState.Move:
					//-- Move
					AircraftHovering();
					HideMuzzleFlames();
					
					bool changed = false;
					//-- Animation selection
					changed = CheckMoveAnimationChange();
					
					if(!changed)
					{
						// This is done here to fix a bug...
						if(progress >= 0.8f)
						{
							if(pathNode != null && pathNode != null && pathNode.next != null)
							{
								Move(); // Move first and then recalculate the path
								SetNewDestination();
								
								if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
								{
									vehicleDustParticleSystem.Play();
								}
							}
							else
							{
								unitState = UnitState.Idle;
								
								if(vehicleDustParticleSystem != null)
								{
									vehicleDustParticleSystem.Stop();
								}
								// Hovercraft trail
								if(unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
								{
									if(hovercraftHoverTrailsSprite3dAnimated != null && hovercraftHoverTrailsSprite3dAnimated.Length > 0)
									{
										for(int i = 0; i < hovercraftHoverTrailsSprite3dAnimated.Length; i++)
										{
											if(hovercraftHoverTrailsSprite3dAnimated[i] != null)
											{
												hovercraftHoverTrailsSprite3dAnimated[i].SetColor(hovercraftTrailsSteadyColor);
											}
										}
									}
								}
							}
						}
						else
						{
							Move();
							
							if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
							{
								vehicleDustParticleSystem.Play();
							}
						}
					}
					break;
				
				// AttackIdle stands still without shooting. Only the leader searches for a target,
				// and only once until triedToFindTarget is cleared again by the Attack or bomb
				// robot paths.
				case UnitState.AttackIdle:
					//-- AttackIdle
					AircraftHovering();
					
					isShooting = false;
					
					HideMuzzleFlames();
					
					// Check if there is a some structure that can be attacked
					if(isLeader && !triedToFindTarget && !isInCommandQueue)
					{
						int buildingAreaCounter = 0;
						// This large value acts as the starting minimum, so any real distance
						// beats it. It is shared by the building loop and the enemy unit loop.
						float minDistance = 9999999.0f;
						bool isBuildingAreaFound = false;
						
						triedToFindTarget = true;
	
						// Building area
						if(buildingAreas != null)
						{
							for(int i = 0; i < buildingAreas.Length; i++)
							{
								if(buildingAreas[i] != null && buildingAreas[i].activeSelf && buildingBases[i] != null && buildingBases[i].GetBuildingState() != BuildingBase.BuildingState.Hiding)
								{
									Vector3 buildingAreaPosition = new Vector3(buildingAreas[i].transform.position.x, buildingAreas[i].transform.parent.position.y, buildingAreas[i].transform.position.z);
									// A building is scored by its distance to the edge of its
									// area: centre distance (taken at the parent's height) minus
									// the area radius. A building at 10 with radius 4 scores 6, so
									// an enemy unit at 5 beats it but one at 7 does not.
									float buildingDistance = Vector3.Distance(buildingAreaPosition, unitTransfom.position) - buildingBases[i].GetBuildingAreaRadius();
						
									if(buildingDistance < minDistance)
									{
										minDistance = buildingDistance;
										buildingAreaCounter = i;
										isBuildingAreaFound = true;
									}
								}
							}
						}
	
						// Enemy units						
						int enemyCounter = 0;
						bool isEnemyFound = false;
						// Enemy units count only if they are alive and this unit deals more than
						// zero damage to their object class. Any enemy that wins the comparison
						// clears isBuildingAreaFound, so a unit target always wins over a building
						// it beat.
						for(int i = 0; i < shootingTargetUnits.Count; i++)
						{
							if(shootingTargetUnits[i].shootingTarget != null)
							{
								if(shootingTargetUnits[i].shootingTargetUnitObject.unitState != UnitState.Dead)
								{
									// Check if target is in damage range
									float damageForTarget = GVar.Instance.GetDamageFromShooterDamageTypeAndTargetObjectType(unitDamage, unitDamageType, shootingTargetUnits[i].shootingTargetUnitObject.objectClassType);
									
									if(damageForTarget > 0f)
									{
										float unitDistance = Vector3.Distance(shootingTargetUnits[i].shootingTarget.transform.position, unitTransfom.position);
										if(unitDistance < minDistance)
										{
											minDistance = unitDistance;
											enemyCounter = i;
											isEnemyFound = true;
											isBuildingAreaFound = false;
										}
									}
								}
							}
						}
							
						// Attack			
						if(isEnemyFound)
						{
							// Enemy-side units and player-side units use different target setters.
							// The player call also needs this unit's slot id.
							if(isEnemy)
							{
								ControllerHelper.peopleController.SetNewShootingTargetUnitToEnemy(shootingTargetUnits[enemyCounter].shootingTarget, shootingTargetUnits[enemyCounter].shootingTargetUnitObject, this);
							}
							else
							{
								ControllerHelper.peopleController.SetNewShootingTargetUnit(shootingTargetUnits[enemyCounter].shootingTarget, shootingTargetUnits[enemyCounter].shootingTargetUnitObject, GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitUnitBase.id), false, false);
							}
						}
						else if(isBuildingAreaFound)
						{
							if(buildingBases[buildingAreaCounter] != null)
							{
								ControllerHelper.peopleController.SetNewShootingTarget(buildingAreas[buildingAreaCounter].transform.parent.gameObject, buildingBases[buildingAreaCounter],GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitUnitBase.id), new Vector2i(0, 0), false, false);
								
								ResetAttackToUnit();
							}
						}
						else
						{
							// When nothing is found, the search flag stays set, so the leader does
							// not scan again on later frames.
							ResetAttackToUnit();
						}
					}
					
					// Animations					
					if(objectClassType == Base.ObjectClassType.Infantry || unitUnitBase.unitType == UnitBase.UnitType.BombRobot)
					{
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, lastDirectionEnum, true, playbackFPSIdle);
					}
					else
					{
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, lastDirectionEnum, true, playbackFPSIdle);
					}
					
					// For units that can jump, reset the jump position
					ResetJumpPositionY();
					
					break;
				// Attack chases the target until it is in range and then shoots. It rebuilds the
				// path on a timer in case the target has moved.
				case UnitState.Attack:
					//-- Attack
					AircraftHovering();
					
					// Make new paths every couple of seconds if the targets are moving
					makeNewPathCooldownCounter += Time.fixedDeltaTime;
					// The repath timer grows by fixedDeltaTime. The range test allows
					// shootingDistance + 1 from a building's area edge, or shootingDistance + 3
					// from a unit's centre. Since && binds tighter than ||, it is two separate
					// cases. With shootingDistance 5, a unit 8.5 away triggers a repath.
					if(makeNewPathCooldownCounter >= makeNewPathCooldown)
					{
						makeNewPathCooldownCounter = 0f;
						if(!isThereShootingTargetUnit && shootingTargetBuildingArea != null && Vector3.Distance(unitTransfom.position, shootingTargetBuildingArea.position) - shootingTargetBuildingBase.GetBuildingAreaRadius() > shootingDistance + 1 ||
						   isThereShootingTargetUnit && Vector3.Distance(unitTransfom.position, shootingTargetUnit.transform.position) > shootingDistance + 3)
						{
							isShooting = false;
							
							if(isThereShootingTargetUnit)
							{
								// If the target unit is dead, player units look for a new one
								// through CheckEnemyGroup. Enemy units reset, go back to
								// AttackIdle and re-arm the search.
								if(shootingTargetUnitUnitObject.unitState != PeopleController.UnitObject.UnitState.Dead)
								{
									ControllerHelper.peopleController.MakePathToUnit(this, shootingTargetUnit);
								}
								else
								{
									if(!isEnemy)
									{
										CheckEnemyGroup();
									}
									else
									{ 
										ResetAttackToUnit();
										unitState = UnitState.AttackIdle;
										triedToFindTarget = false;
									}
								}
							}
							else
							{
								if(shootingTargetBuildingBase.GetBuildingState() == BuildingBase.BuildingState.Destroyed)
								{
									unitState = UnitState.AttackIdle;
									triedToFindTarget = false;
								}
							}
						}
					}
					
					// Shooting
					if(isShooting)
					{
						// A unit target takes priority over the building target when choosing what
						// to fire at.
						if(isThereShootingTargetUnit)
						{
							ShootTarget(shootingTargetUnit, shootingTargetUnitWrapper);
						}
						else
						{
							ShootTarget(shootingTarget, shootingTargetWrapper);
						}
					}
					else
					{
						// Hide muzzle flashes if they are still running after cancel...
						HideMuzzleFlames();
						
						bool changedInAttack = false;
						//-- Animation selection
						changedInAttack = CheckMoveAnimationChange();
						
						if(!changedInAttack)
						{
							// Move until the target is in firing range
							if(progress > 0.98f)
							{
								if(unitUnitBase.unitType == UnitBase.UnitType.BombRobot)
								{
									// Halt the bomb robot to self destruct if the target is building
									if(shootingTargetBuildingBase != null && shootingTargetBuildingBase.GetBuildingState() != BuildingBase.BuildingState.Destroyed)
									{
										// True when the remaining path from pathNode has at most
										// four nodes, or there is none. The bomb robot then stops
										// short of the building, faces its area centre, arms the
										// bomb and switches to BombCounting.
										if(pathNode == null || (pathNode != null && pathNode.next == null) ||
										   (pathNode != null && pathNode.next != null && pathNode.next.next == null) ||
										   (pathNode != null && pathNode.next != null && pathNode.next.next != null && pathNode.next.next.next == null) ||
										   (pathNode != null && pathNode.next != null && pathNode.next.next != null && pathNode.next.next.next != null && pathNode.next.next.next.next == null))
										{
											if(shootingTarget != null && shootingTargetBuildingArea != null)
											{
												Direction newDir = PeopleController.CalculateNewDirectionZ(unitTransfom.position, new Vector3(shootingTargetBuildingArea.position.x, shootingTarget.transform.position.y, shootingTargetBuildingArea.position.z));
												
												if(part_Bomb != null && part_BombSpriteScript != null)
												{
													part_BombSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Shoot, Sprite3dAnimated.AnimationLevelPart.NONE, newDir, playbackFPSDie, false, (int)newDir);
													part_Bomb.gameObject.SetActive(true);
													part_BombSpriteScript.ActivateBombRobot();
                                                    ControllerHelper.soundManager.PlaySFX(this.unitUnitBase.unitType, SoundManager.SoundType.SelfDestruction);
												}
												SetUnitState(UnitState.BombCounting);
												// If the target building is missing or destroyed,
												// the bomb robot returns to AttackIdle and re-arms
												// the search.
												SetSelectionIndicator(false);
											}
										}
										else if(pathNode != null && pathNode.next != null)
										{
											Move();
											SetNewDestination();
											isShooting = false;
											
											if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
											{
												vehicleDustParticleSystem.Play();
											}
										}
									}
									else
									{
										SetUnitState(UnitState.AttackIdle);
										triedToFindTarget = false;
									}
								}
								else
								{
									// Other units keep walking while path nodes remain and the
									// target is still outside the same range used by the repath
									// timer.
									if(pathNode != null && pathNode.next != null &&
									   (!isThereShootingTargetUnit && shootingTargetBuildingArea != null && Vector3.Distance(unitTransfom.position, shootingTargetBuildingArea.position) - shootingTargetBuildingBase.GetBuildingAreaRadius() > shootingDistance + 1 ||
									    isThereShootingTargetUnit && Vector3.Distance(unitTransfom.position, shootingTargetUnit.transform.position) > shootingDistance + 3))
									{
										Move();
										SetNewDestination();
										isShooting = false;
										
										if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
										{
											vehicleDustParticleSystem.Play();
										}
									}
									else 
									{
										// If the path has ended but a building is still out of
										// range, a fresh path to it is requested instead of
										// firing.
										if(!isThereShootingTargetUnit && shootingTargetBuildingArea != null && Vector3.Distance(unitTransfom.position, shootingTargetBuildingArea.position) - shootingTargetBuildingBase.GetBuildingAreaRadius() > shootingDistance + 1)
										{
											isShooting = false;
											
											ControllerHelper.peopleController.MakePathToBuilding(this, shootingTargetBuildingBase, false);
										}
										else if(unitUnitBase.unitType == UnitBase.UnitType.Jetpack)
										{
											// A jetpack standing on a Canyon block keeps moving
											// while it still has path, and fires only once its
											// path has run out. On any other block it fires at
											// once, and its trail stops either way.
											HqMap.BlockType blockType = GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(Positioner.GetMapPositionFromWorldCoordinate(unitTransfom.position));
											if(blockType == HqMap.BlockType.Canyon)
											{
												if(pathNode != null && pathNode.next != null)
												{
													Move();
													SetNewDestination();
													isShooting = false;
												}
												else
												{
													isShooting = true;
													
													if(unitUnitBase.unitType == UnitBase.UnitType.Jetpack && jetpackTrailParticle != null)
													{
														jetpackTrailParticle.Stop();
														isJetpackTrailParticlePlaying = false;
													}
												}
											}
											else
											{
												isShooting = true;
												
												if(unitUnitBase.unitType == UnitBase.UnitType.Jetpack && jetpackTrailParticle != null)
												{
													jetpackTrailParticle.Stop();
													isJetpackTrailParticlePlaying = false;
												}
											}
										}
										else
										{
											// Ground units that are in range start shooting. Dust
											// stops and hovercraft trails turn steady, the same as
											// at the end of a Move path.
											isShooting = true;
											
											if(vehicleDustParticleSystem != null)
											{
												vehicleDustParticleSystem.Stop();
											}
											
											// Hovercraft trail
											if(unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
											{
												if(hovercraftHoverTrailsSprite3dAnimated != null && hovercraftHoverTrailsSprite3dAnimated.Length > 0)
												{
													for(int i = 0; i < hovercraftHoverTrailsSprite3dAnimated.Length; i++)
													{
														if(hovercraftHoverTrailsSprite3dAnimated[i] != null)
														{
															hovercraftHoverTrailsSprite3dAnimated[i].SetColor(hovercraftTrailsSteadyColor);
														}
													}
												}
											}
										}
									}
								}
							
								// For units that can jump, reset the jump position
								ResetJumpPositionY();
							}
							else
							{
								Move();
								isShooting = false;
								
								if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
								{
									vehicleDustParticleSystem.Play();
								}
							}
						}
					}
					break;
				
				// BombCounting walks the bomb robot along any path left, plays its bomb animation
				// every frame, and detonates at the path end.
				case UnitState.BombCounting:
					//-- BombCounting an area and dying
					bool changed1 = false;
					//-- Animation selection
					changed1 = CheckMoveAnimationChange();
					
					// Keep playing the bomb animation in the last direction
					if(part_BombSpriteScript != null)
					{
						// This is re-applied every frame in lastDirectionEnum, so the bomb
						// animation follows the direction of the walk.
						part_BombSpriteScript.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Shoot, Sprite3dAnimated.AnimationLevelPart.NONE, lastDirectionEnum, playbackFPSDie, false, (int)lastDirectionEnum);
					}
					
					if(!changed1)
					{
						// Move until the target is in firing range
						if(progress > 0.98f)
						{
							if(pathNode != null && pathNode.next != null)
							{
								Move();
								SetNewDestination();
								
								if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
								{
									vehicleDustParticleSystem.Play();
								}
							}
							else if(part_BombSpriteScript != null && part_BombSpriteScript.GetBombRobotFlashCounter() > 10f)
							{
								// The state becomes Dead before the area damage, so the robot is
								// already dead when its own blast is dealt.
								SetUnitState(UnitState.Dead);
								ControllerHelper.inGameGUIController.RemoveBarFromUnit(unitUnitBase);
								// Play SFX
								ControllerHelper.soundManager.PlaySFX(this.unitUnitBase.unitType, SoundManager.SoundType.Shoot);
								
								// Damage area/units targets, has both area hits, because when the robot dies it has to hit buildings and units in same radius...
								float extraDamageMultiplierArea = 0f;
								
								if(isUnitDamageBonusOn)
								{
									// The damage bonus multiplier is 0 unless the damage bonus is
									// on.
									extraDamageMultiplierArea = unitDamageBonus;
								}
								
								// The same centre point, radius and ground level are used for both
								// the building hit and the unit hit, so the blast reaches
								// buildings and people in the same circle.
								ControllerHelper.buildingController.TakeAreaHit(unitGameObject, unitUnitBase, Functions.GetUnitCenterPoint(unitTransfom.position, unitUnitBase.unitType), areaDamageRadius, Base.AreaDamageHitPositionLevel.GroundLevel, false, extraDamageMultiplierArea);
								ControllerHelper.peopleController.TakeAreaHitFromPeople(unitGameObject, unitUnitBase, Functions.GetUnitCenterPoint(unitTransfom.position, unitUnitBase.unitType), areaDamageRadius, Base.AreaDamageHitPositionLevel.GroundLevel, false, extraDamageMultiplierArea);
								
								if(part_01 != null)
								{
									ParticleSetInactive particleSetInactiveComponent = ControllerHelper.particleManager.GetUnitExplosionParticle(UnitBase.UnitType.BombRobot);
									if(particleSetInactiveComponent != null)
									{
										particleSetInactiveComponent.PlayNormalParticle(part_01.position);
									}
								}
								
								if(wrapper != null)
								{
									// Only the wrapper's children are hidden, not the wrapper
									// itself. The shadow and ring are hidden and the ruins are
									// shown in their place.
									for(int i = 0; i < wrapper.childCount; i++)
									{
										wrapper.GetChild(i).gameObject.SetActive(false);
									}
								}
								
							   	if(shadow != null)
							   	{
							   		shadow.gameObject.SetActive(false);
							   	}
						
								if(selectionRing != null)
							   	{
							   		selectionRing.gameObject.SetActive(false);
							   	}
						
								if(ruins != null)
							   	{
									ruins.gameObject.SetActive(true);
							   	}
							   	if(vehicleDustParticleSystem != null)
							   	{
							   		vehicleDustParticleSystem.Stop();
							   	}
							}
							else
							{
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, lastDirectionEnum, true, playbackFPSIdle);
							}
						}
						else
						{
							Move();
							
							if(vehicleDustParticleSystem != null && !vehicleDustParticleSystem.isPlaying)
							{
								vehicleDustParticleSystem.Play();
							}
						}
					}
					break;
				// Dead plays an optional knockback tween. It runs until
				// dyingPhysicsTweenLerpValue, which grows by fixedDeltaTime times
				// dyingPhysicsSpeed, reaches 1.
				case UnitState.Dead:
					//-- Dead
					if(doDyingPhysics)
					{
						dyingPhysicsTweenLerpValue += Time.fixedDeltaTime * dyingPhysicsSpeed;
						
						// The wrapper rises for the first half of t and falls for the second half.
						// Each half is rescaled to 0..1: t = 0.25 gives halfway up, and t = 0.75
						// gives halfway back down.
						if(dyingPhysicsTweenLerpValue < 0.5f)
						{
							dyingPhysicsWrapperLocalPosition = wrapper.localPosition;
							dyingPhysicsWrapperLocalPosition.y = Mathf.Lerp(dyingPhysicsUnitWrapperOriginalLocalY, dyingPhysicsUnitWrapperTweenToLocalY, dyingPhysicsTweenLerpValue * 2.0f);
							wrapper.localPosition = dyingPhysicsWrapperLocalPosition;
						}
						else if(dyingPhysicsTweenLerpValue >= 0.5f)
						{
							dyingPhysicsWrapperLocalPosition = wrapper.localPosition;
							dyingPhysicsWrapperLocalPosition.y = Mathf.Lerp(dyingPhysicsUnitWrapperTweenToLocalY, dyingPhysicsUnitWrapperOriginalLocalY, (dyingPhysicsTweenLerpValue - 0.5f) * 2.0f);
							wrapper.localPosition = dyingPhysicsWrapperLocalPosition;
						}
						
						// The unit's root slides along the whole tween in a straight line, while
						// the wrapper's height makes the arc.
						unitTransfom.position = Vector3.Lerp(dyingPhysicsUnitGameObjectOriginalPosition, dyingPhysicsUnitGameObjectTweenToPosition, dyingPhysicsTweenLerpValue);
						
						// At the end, the wrapper height and position are snapped to their exact
						// final values, and the tween is switched off so later calls leave the
						// body still.
						if(dyingPhysicsTweenLerpValue >= 1f)
						{
							dyingPhysicsWrapperLocalPosition = wrapper.localPosition;
							dyingPhysicsWrapperLocalPosition.y = dyingPhysicsUnitWrapperOriginalLocalY;
							wrapper.localPosition = dyingPhysicsWrapperLocalPosition;
							
							unitTransfom.position = dyingPhysicsUnitGameObjectTweenToPosition;
							
							doDyingPhysics = false;
						}
					}
					break;
			}
		}
	}
	
	#endregion
}
