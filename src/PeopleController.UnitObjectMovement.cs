/*
 * Drives one battle unit's timed card bonuses and their effect ring, path following, turning
 * animations, targeting and hover offsets. Movement state is shared across methods: `progress`
 * runs from 0 to 1 between `start` and `destination`, and `pathNode` marks the node being walked.
 * `StartNewPath`, `SetNewDestination` and `SetSearchNodeAndDestination` set that state, `Move`
 * advances along it, and `CheckMoveAnimationChange` turns the sprite toward `wantedMoveDirection`.
 * `SetShootingTarget` and `SetShootingTargetUnit` each clear the other kind of target, so a unit
 * holds either a building target or a unit target. Hover and jetpack jump code changes only the
 * wrapper's local position, while `Move` sets the ground position.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class PeopleController : MonoBehaviour
{
	public partial class UnitObject
	{
		/// <summary>
		/// Runs the five bonus timers, then shows, fades or hides the card effect ring. An expiring
		/// bonus clears only its own flag. `isAnyBonusOn` is cleared only when the other four flags
		/// are also off, so the outer branch keeps running while any bonus is left.
		/// </summary>
		private void CheckBattleCards()
		{
			if (isAnyBonusOn)
			{
				// Reset on each call and set again by any bonus whose timer is still non-negative,
				// so the ring stays shown while at least one bonus runs.
				tweenBoostEffectRingFlag = false;
				if (isUnitSpeedBonusOn)
				{
					// The check below is strictly less than zero. For example, 2 s left with a
					// 0.02 s fixed step expires on the 101st call, when the value reaches about
					// -0.02.
					unitSpeedBonusEndDelay -= Time.fixedDeltaTime;
					if (unitSpeedBonusEndDelay < 0f)
					{
						isUnitSpeedBonusOn = false;
						if (!isUnitDamageBonusOn && !isUnitArmourBonusOn && !isUnitFireRateBonusOn && !isUnitHealthBonusOn)
						{
							isAnyBonusOn = false;
						}
					}
					else
					{
						tweenBoostEffectRingFlag = true;
					}
				}
				if (isUnitDamageBonusOn)
				{
					unitDamageBonusEndDelay -= Time.fixedDeltaTime;
					if (unitDamageBonusEndDelay < 0f)
					{
						isUnitDamageBonusOn = false;
						if (!isUnitSpeedBonusOn && !isUnitArmourBonusOn && !isUnitFireRateBonusOn && !isUnitHealthBonusOn)
						{
							isAnyBonusOn = false;
						}
					}
					else
					{
						tweenBoostEffectRingFlag = true;
					}
				}
				if (isUnitArmourBonusOn)
				{
					unitArmourBonusEndDelay -= Time.fixedDeltaTime;
					if (unitArmourBonusEndDelay < 0f)
					{
						isUnitArmourBonusOn = false;
						if (!isUnitSpeedBonusOn && !isUnitDamageBonusOn && !isUnitFireRateBonusOn && !isUnitHealthBonusOn)
						{
							isAnyBonusOn = false;
						}
						// Armour expiry is the only case that also tells the in-game GUI, and only
						// when that controller exists.
						if (ControllerHelper.inGameGUIController != null)
						{
							ControllerHelper.inGameGUIController.EndUnitArmourEffect(unitUnitBase);
						}
					}
					else
					{
						tweenBoostEffectRingFlag = true;
					}
				}
				if (isUnitFireRateBonusOn)
				{
					unitFireRateBonusEndDelay -= Time.fixedDeltaTime;
					if (unitFireRateBonusEndDelay < 0f)
					{
						isUnitFireRateBonusOn = false;
						if (!isUnitSpeedBonusOn && !isUnitDamageBonusOn && !isUnitArmourBonusOn && !isUnitHealthBonusOn)
						{
							isAnyBonusOn = false;
						}
					}
					else
					{
						tweenBoostEffectRingFlag = true;
					}
				}
				if (isUnitHealthBonusOn)
				{
					unitHealthBonusEndDelay -= Time.fixedDeltaTime;
					if (unitHealthBonusEndDelay < 0f)
					{
						isUnitHealthBonusOn = false;
						if (!isUnitSpeedBonusOn && !isUnitDamageBonusOn && !isUnitArmourBonusOn && !isUnitFireRateBonusOn)
						{
							isAnyBonusOn = false;
						}
					}
					else
					{
						tweenBoostEffectRingFlag = true;
					}
				}
				// A living unit with a running bonus gets the ring switched on, faded in, spun
				// about its own forward axis, and a sine phase advanced.
				if (tweenBoostEffectRingFlag && unitState != UnitState.Dead)
				{
					if (!isBoostEffectRingRendererEnabled)
					{
						cardEffectRing.gameObject.SetActive(true);
						isBoostEffectRingRendererEnabled = true;
					}
					// The material's alpha is compared, but the tracked
					// `cardEffectRingCurrentColor` is the value raised and written back. The clamp
					// keeps it from passing the original alpha.
					if (cardEffectRing.GetComponent<Renderer>().material.color.a < cardEffectRingOriginalColor.a)
					{
						cardEffectRingCurrentColor.a += Time.deltaTime * cardEffectRingChangeColorSpeed;
						if (cardEffectRingCurrentColor.a > cardEffectRingOriginalColor.a)
						{
							cardEffectRingCurrentColor.a = cardEffectRingOriginalColor.a;
						}
						cardEffectRing.GetComponent<Renderer>().material.color = cardEffectRingCurrentColor;
					}
					cardEffectRing.RotateAround(cardEffectRing.position, -cardEffectRing.forward, Time.deltaTime * cardEffectRingRotateSpeed);
					// Maps sine from [-1,1] to [0,1]. A time of 0 gives 0.5, and a time of π/2
					// gives 1.
					cardEffectRingLerp = (Mathf.Sin(cardEffectRingTime) + 1f) * 0.5f;
					cardEffectRingTime += Time.deltaTime * cardEffectRingScaleSpeed;
				}
				else if (cardEffectRing.GetComponent<Renderer>().material.color.a > 0f)
				{
					// Reached when bonuses are on but none is running, or the unit is dead. The
					// ring fades out at the same speed it faded in, clamped at zero alpha.
					cardEffectRingCurrentColor.a -= Time.deltaTime * cardEffectRingChangeColorSpeed;
					if (cardEffectRingCurrentColor.a < 0f)
					{
						cardEffectRingCurrentColor.a = 0f;
					}
					cardEffectRing.GetComponent<Renderer>().material.color = cardEffectRingCurrentColor;
				}
				else if (isBoostEffectRingRendererEnabled)
				{
					// The ring is deactivated only once it is fully transparent. A dead unit then
					// stops further bonus checks through `shouldCheckBattleCards`.
					cardEffectRing.gameObject.SetActive(false);
					isBoostEffectRingRendererEnabled = false;
					if (unitState == UnitState.Dead)
					{
						shouldCheckBattleCards = false;
					}
				}
			}
			else if (isBoostEffectRingRendererEnabled)
			{
				// No bonus is left, but the ring is still enabled. It gets the same fade-out, then
				// is deactivated, and dead units stop checking.
				if (cardEffectRing.GetComponent<Renderer>().material.color.a > 0f)
				{
					cardEffectRingCurrentColor.a -= Time.deltaTime * cardEffectRingChangeColorSpeed;
					if (cardEffectRingCurrentColor.a < 0f)
					{
						cardEffectRingCurrentColor.a = 0f;
					}
					cardEffectRing.GetComponent<Renderer>().material.color = cardEffectRingCurrentColor;
				}
				else
				{
					cardEffectRing.gameObject.SetActive(false);
					isBoostEffectRingRendererEnabled = false;
					if (unitState == UnitState.Dead)
					{
						shouldCheckBattleCards = false;
					}
				}
			}
			else if (unitState == UnitState.Dead)
			{
				// A dead unit with no bonus and no visible ring has nothing left to update.
				shouldCheckBattleCards = false;
			}
		}

		/// <summary>
		/// Clears every unit-target field. `SetShootingTarget` calls it so a building target
		/// replaces any unit target.
		/// </summary>
		public void ResetAttackToUnit()
		{
			shootingTargetUnit = null;
			isThereShootingTargetUnit = false;
			shootingTargetUnitWrapper = null;
			shootingTargetUnitUnitObject = null;
		}

		/// <summary>
		/// Counterpart of `ResetAttackToUnit`, called by `SetShootingTargetUnit` so a unit target
		/// replaces any building target.
		/// </summary>
		public void ResetAttackToBuilding()
		{
			shootingTarget = null;
			shootingTargetBuildingArea = null;
			shootingTargetWrapper = null;
			shootingTargetBuildingBase = null;
		}

		public void InitLastDirection(Direction newLastDirection)
		{
			lastDirectionEnum = newLastDirection;
		}

		public void SetProgress(float newValue)
		{
			progress = newValue;
		}

		/// <summary>
		/// The clamp stops the `Lerp` in `Move` at `destination` instead of overshooting it.
		/// </summary>
		public void IncreaseProgress(float addValue)
		{
			progress += addValue;
			if (progress > 1f)
			{
				progress = 1f;
			}
		}

		public void SetStart(Vector2 newValue)
		{
			start = newValue;
		}

		public void SetDestination(Vector2 newValue)
		{
			destination = newValue;
		}

		/// <summary>
		/// A jetpack sets `changeFlyDirection`, so the next animation check snaps straight to the
		/// new heading instead of turning step by step.
		/// </summary>
		public void StartNewPath(AStar.Point3D startPos, AStar.Point3D destPos)
		{
			if (unitUnitBase.unitType == UnitBase.UnitType.Jetpack)
			{
				changeFlyDirection = true;
			}
			progress = 0f;
			// Clamps the goal into cells 0..95 on both axes. For example, (-3, 120) becomes (0,
			// 95).
			if (destPos.X < 0)
			{
				destPos.X = 0;
			}
			if (destPos.Y < 0)
			{
				destPos.Y = 0;
			}
			if (destPos.X >= 96)
			{
				destPos.X = 95;
			}
			if (destPos.Y >= 96)
			{
				destPos.Y = 95;
			}
			AStar.SearchNode searchNode = AStar.PathFinder.FindPath(HqMap.world, startPos, destPos, this.isAirborne, this.isHover, this.isJumper);
			// When no path is found, the unit is placed on the first border cell of the building
			// under its start cell. `start` and `destination` are both set to that point. If there
			// is no border data, the method returns with nothing changed.
			if (searchNode == null)
			{
				Vector2i mapPositionFromPath = Positioner.GetMapPositionFromPath(new Vector2i(startPos.X, startPos.Y));
				int buildingIdAt = GVar.Instance.playerMap.GetCurrentMap().GetBuildingIdAt(mapPositionFromPath);
				Vector3[] buildingBorderArea = ControllerHelper.buildingController.GetBuildingBorderArea(buildingIdAt, new Vector2i(startPos.X, startPos.Y));
				if (buildingBorderArea == null)
				{
					return;
				}
				if (buildingBorderArea.Length == 0)
				{
					return;
				}
				Vector3 borderCell = buildingBorderArea[0];
				Vector3 worldCoordinateFromPathPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i((int)borderCell.x, (int)borderCell.y));
				GetUnitGameObject().transform.position = new Vector3(worldCoordinateFromPathPosition.x, GetUnitGameObject().transform.position.y, worldCoordinateFromPathPosition.z);
				start = new Vector2(worldCoordinateFromPathPosition.x, worldCoordinateFromPathPosition.z);
				destination = new Vector2(worldCoordinateFromPathPosition.x, worldCoordinateFromPathPosition.z);
				shouldCheckSmoothTurningMove = true;
				wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);
				return;
			}
			// The destination is taken two nodes past the search result when that node exists,
			// else one node past. `pathNode` itself advances only one node.
			pathNode = searchNode;
			start = new Vector2(unitTransfom.position.x, unitTransfom.position.z);
			Vector3 worldCoordinateFromPathPosition2 = (searchNode.next.next == null) ? Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(searchNode.next.position.X, searchNode.next.position.Y)) : Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(searchNode.next.next.position.X, searchNode.next.next.position.Y));
			destination = new Vector2(worldCoordinateFromPathPosition2.x, worldCoordinateFromPathPosition2.z);
			pathNode = pathNode.next;
			shouldCheckSmoothTurningMove = true;
			wantedMoveDirection = PeopleController.CalculateNewDirection(start, destination);
		}

		/// <summary>
		/// Counts links after `pathNode.next`. For `pathNode`→A→B→C it steps A→B and B→C and
		/// returns 2. The 9999999 bound stops the walk on an unending chain.
		/// </summary>
		public int GetPathLength()
		{
			int length = 0;
			AStar.SearchNode searchNode = null;
			if (pathNode != null)
			{
				searchNode = pathNode.next;
				if (searchNode != null)
				{
					while (length < 9999999)
					{
						if (searchNode.next != null)
						{
							searchNode = searchNode.next;
							if (searchNode == null)
							{
								break;
							}
							length++;
						}
						else
						{
							break;
						}
					}
				}
			}
			return length;
		}

		/// <summary>
		/// Only the node and destination change. `start` and `progress` keep their current values,
		/// and the new heading is worked out from the existing `start`.
		/// </summary>
		public void SetSearchNodeAndDestination(AStar.SearchNode searchNode, Vector2 destination)
		{
			pathNode = searchNode;
			this.destination = destination;
			shouldCheckSmoothTurningMove = true;
			wantedMoveDirection = PeopleController.CalculateNewDirection(start, this.destination);
		}

		/// <summary>
		/// While the current direction differs from the wanted one, or the last animation was not
		/// Move, the sprite is turned once every `smoothTurningSkipFrames` calls.
		/// `shouldCheckSmoothTurningMove` is cleared once they match, ending the checks until a new
		/// destination sets it again.
		/// </summary>
		private bool CheckMoveAnimationChange()
		{
			bool result = false;
			if (shouldCheckSmoothTurningMove)
			{
				if (lastDirectionEnum != wantedMoveDirection || lastAnimationPrefixPart != Sprite3dAnimated.AnimationPrefixPart.Move)
				{
					smoothTurningFrameCounter++;
					// For example, with a skip of 3, changes happen on counter values 3, 6, 9 and
					// so on.
					if (smoothTurningFrameCounter % smoothTurningSkipFrames == 0)
					{
						Direction direction = lastDirectionEnum;
						direction = Functions.GetNewRotatedDirection(wantedMoveDirection, lastDirectionEnum);
						// A flying jetpack uses the Fly animation. After `StartNewPath` it faces
						// the wanted direction at once, and later calls keep `lastDirectionEnum`.
						// Flying uses `changeFlyDirection` instead of the stepped direction.
						if (unitUnitBase.unitType == UnitBase.UnitType.Jetpack && isJetpackTrailParticlePlaying)
						{
							if (changeFlyDirection)
							{
								direction = wantedMoveDirection;
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Fly, direction, true, playbackFPSMove);
							}
							else
							{
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Fly, lastDirectionEnum, true, playbackFPSMove);
							}
							changeFlyDirection = false;
						}
						else
						{
							ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, direction, true, playbackFPSMove);
						}
					}
					result = false;
				}
				else
				{
					shouldCheckSmoothTurningMove = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Faces the unit toward world (0,0). Infantry uses the Idle animation and other classes
		/// use Move.
		/// </summary>
		public void SetDeployAnimationDirection()
		{
			Direction direction = PeopleController.CalculateNewDirection(new Vector2(unitTransfom.position.x, unitTransfom.position.z), new Vector2(0f, 0f));
			Sprite3dAnimated.AnimationPrefixPart prefixPart = Sprite3dAnimated.AnimationPrefixPart.Idle;
			if (objectClassType != Base.ObjectClassType.Infantry)
			{
				prefixPart = Sprite3dAnimated.AnimationPrefixPart.Move;
			}
			// Stores the next direction value modulo 15, for example 3 gives 4 and 14 gives 0, so
			// the stored direction differs from the one passed to `ChangeAnimation`.
			lastDirectionEnum = (Direction)(((int)direction + 1) % 15);
			ChangeAnimation(prefixPart, direction, true, playbackFPSIdle);
		}

		public float GetShootingDistance()
		{
			return shootingDistance;
		}

		public GameObject GetUnitGameObject()
		{
			return unitGameObject;
		}

		public Transform GetBuildingTroopsFollowToPoint()
		{
			return buildingTroopsFollowToPoint;
		}

		public void ResetIdleMoveCooldownCounter()
		{
			// Random delay in [0, 0.5] seconds.
			idleMoveCooldownCounter = UnityEngine.Random.Range(0f, 0.5f);
		}

		public void SetNewTroopsFollowToPoint(Transform troopsFollowToPoint, bool resetCooldownToFindNewPoint)
		{
			buildingTroopsFollowToPoint = troopsFollowToPoint;
			ResetIdleMoveCooldownCounter();
			if (resetCooldownToFindNewPoint)
			{
				// The cooldown is drawn between the base and twice the base. For example, a base
				// of 4 gives 4..8.
				cooldownCounterToChangeTroopsFollowToPoint = UnityEngine.Random.Range(cooldownToChangeTroopsFollowToPoint, cooldownToChangeTroopsFollowToPoint * 2f);
			}
		}

		public Transform GetWrapper()
		{
			return wrapper;
		}

		public Transform GetPart01()
		{
			return part_01;
		}

		public Transform GetPart01SpriteChild()
		{
			return part_01SpriteChild;
		}

		/// <summary>
		/// Returns null when there are no sprite parts or too few for this index. The Part02 and
		/// Part03 getters follow the same pattern.
		/// </summary>
		public Sprite3dAnimated GetPart01Sprite3dAnimated()
		{
			if (spriteScripts != null && spriteScripts.Length > 0)
			{
				return spriteScripts[0];
			}
			return null;
		}

		public Sprite3dAnimated GetPart02Sprite3dAnimated()
		{
			if (spriteScripts != null && spriteScripts.Length > 1)
			{
				return spriteScripts[1];
			}
			return null;
		}

		public Sprite3dAnimated GetPart03Sprite3dAnimated()
		{
			if (spriteScripts != null && spriteScripts.Length > 2)
			{
				return spriteScripts[2];
			}
			return null;
		}

		public UnitBase GetUnitBase()
		{
			return unitUnitBase;
		}

		public GameObject GetBuildingToFollow()
		{
			return buildingToFollow;
		}

		public int GetBuildingToFollowId()
		{
			return buildingToFollowId;
		}

		public UnitState GetUnitState()
		{
			return unitState;
		}

		public void SetUnitState(UnitState unitState)
		{
			this.unitState = unitState;
		}

		/// <summary>
		/// A dead unit only has its ground light hidden. Otherwise the child transforms are looked
		/// up by path on the target. `FindChild` returns null when a path is missing.
		/// </summary>
		public void SetShootingTarget(GameObject shootingTarget, BuildingBase shootingTargetBuildingBase, bool isLeader)
		{
			if (isThereShootingLightGroundSingleBarrel)
			{
				shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			if (unitState != UnitState.Dead)
			{
				unitState = UnitState.Attack;
				isShooting = false;
				SetLeader(isLeader);
				this.shootingTarget = shootingTarget;
				shootingTargetWrapper = this.shootingTarget.transform.FindChild("MovingPlane/Wrapper");
				shootingTargetBuildingArea = this.shootingTarget.transform.FindChild("Area");
				this.shootingTargetBuildingBase = shootingTargetBuildingBase;
				ResetAttackToUnit();
			}
		}

		public void SetShootingTargetUnit(GameObject shootingTarget, UnitObject shootingTargetUnitObject, bool isLeader)
		{
			if (isThereShootingLightGroundSingleBarrel)
			{
				shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			if (unitState != UnitState.Dead)
			{
				// A landing unit keeps its Landing state and sets a flag to switch to Attack after
				// touchdown.
				if (unitState != UnitState.Landing)
				{
					unitState = UnitState.Attack;
				}
				else
				{
					paratrooperShouldChangeToAttackAfterLanding = true;
				}
				isShooting = false;
				SetLeader(isLeader);
				shootingTargetUnit = shootingTarget;
				// Unity's object-to-bool conversion also treats a destroyed GameObject as false,
				// which clears the wrapper.
				if (shootingTargetUnit)
				{
					isThereShootingTargetUnit = true;
					shootingTargetUnitWrapper = shootingTargetUnit.transform.FindChild("MovingPlane/Wrapper");
				}
				else
				{
					isThereShootingTargetUnit = false;
					shootingTargetUnitWrapper = null;
				}
				shootingTargetUnitUnitObject = shootingTargetUnitObject;
				ResetAttackToBuilding();
			}
		}

		public void SetLeader(bool isLeader)
		{
			this.isLeader = isLeader;
		}

		public bool IsLeader()
		{
			return isLeader;
		}

		public void AddShootingTargetUnit(GameObject shootingTargetGameObject, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase, UnitObject unitObject)
		{
			UnitObject.ShootingTargetUnit item = new UnitObject.ShootingTargetUnit(shootingTargetGameObject, shootingTargetWrapper, shootingTargetUnitBase, unitObject);
			shootingTargetUnits.Add(item);
			// Clears `triedToFindTarget` whenever a candidate is added.
			triedToFindTarget = false;
		}

		private void InitAircraftHovering()
		{
			// Computed once from the wrapper's current local position. The wrapper moves ±
			// `aircraftHoveringMaxMoveFactor` along its own up axis and tilts ±
			// `aircraftHoveringMaxRotateAngle` about its forward axis.
			aircraftHoveringMinMovePosition = wrapper.localPosition + -wrapper.up * aircraftHoveringMaxMoveFactor;
			aircraftHoveringMaxMovePosition = wrapper.localPosition + wrapper.up * aircraftHoveringMaxMoveFactor;
			aircraftHoveringMinQuaternion = Quaternion.AngleAxis(-aircraftHoveringMaxRotateAngle, wrapper.forward);
			aircraftHoveringMaxQuaternion = Quaternion.AngleAxis(aircraftHoveringMaxRotateAngle, wrapper.forward);
			isAircraftHoveringInitialized = true;
		}

		private void InitHovercraftHovering()
		{
			// Uses `battleRandom` to give each hovercraft a starting phase in [0, 10). Its bob
			// runs along world up rather than the wrapper's up.
			hovercraftHoveringMoveTimer = battleRandom.Range(0f, 10f);
			hovercraftHoveringMinMovePosition = wrapper.localPosition + -Vector3.up * hovercraftHoveringMaxMoveFactor;
			hovercraftHoveringMaxMovePosition = wrapper.localPosition + Vector3.up * hovercraftHoveringMaxMoveFactor;
			isHovercraftHoveringInitialized = true;
		}

		private void AircraftHovering()
		{
			if (objectClassType == Base.ObjectClassType.Aircraft)
			{
				if (!isAircraftHoveringInitialized)
				{
					InitAircraftHovering();
				}
				aircraftHoveringRotationTimer += Time.deltaTime * aircraftHoveringRotationSpeed;
				// The sine is mapped to [0,1], so the `Lerp` swings back and forth between the two
				// limits. Rotation and position use separate timers and speeds.
				aircraftHoveringRotationLerpValue = (Mathf.Sin(aircraftHoveringRotationTimer) + 1f) * 0.5f;
				wrapper.localRotation = Quaternion.Lerp(aircraftHoveringMinQuaternion, aircraftHoveringMaxQuaternion, aircraftHoveringRotationLerpValue);
				aircraftHoveringMoveTimer += Time.deltaTime * aircraftHoveringMoveSpeed;
				aircraftHoveringMoveLerpValue = (Mathf.Sin(aircraftHoveringMoveTimer) + 1f) * 0.5f;
				wrapper.localPosition = Vector3.Lerp(aircraftHoveringMinMovePosition, aircraftHoveringMaxMovePosition, aircraftHoveringMoveLerpValue);
			}
			else if (unitUnitBase.unitType == UnitBase.UnitType.Hovercraft)
			{
				if (!isHovercraftHoveringInitialized)
				{
					InitHovercraftHovering();
				}
				hovercraftHoveringMoveTimer += Time.deltaTime * hovercraftHoveringMoveSpeed;
				hovercraftHoveringMoveLerpValue = (Mathf.Sin(hovercraftHoveringMoveTimer) + 1f) * 0.5f;
				wrapper.localPosition = Vector3.Lerp(hovercraftHoveringMinMovePosition, hovercraftHoveringMaxMovePosition, hovercraftHoveringMoveLerpValue);
			}
		}

		/// <summary>
		/// Advances the unit along the current segment. Jetpack units first adjust their wrapper
		/// height for canyon jump bridges.
		/// </summary>
		private void Move()
		{
			float speedFactor = 1f;
			if (isUnitSpeedBonusOn)
			{
				// For example, a speed bonus of 0.25 gives a factor of 1.25.
				speedFactor = 1f + unitSpeedBonus;
			}
			bool isJumping = false;
			if (unitUnitBase.unitType == UnitBase.UnitType.Jetpack && jetpackTrailParticle != null)
			{
				SetWrapperOriginalLocalPosition();
				Vector3 wrapperPosition = wrapper.localPosition;
				if (pathNode != null)
				{
					// On a bridge cell the jetpack climbs until `jumpMaxYPosition` while the next
					// node is also a bridge. It descends toward its original height when the next
					// node is not a bridge or the path ends there.
					if (GVar.Instance.playerMap.GetCurrentMap().IsCanyonJumpBridgeAt(new Vector2i(pathNode.position.X, pathNode.position.Y)))
					{
						isJumping = true;
						if (!isJetpackTrailParticlePlaying)
						{
							jetpackTrailParticle.Play();
							isJetpackTrailParticlePlaying = true;
							ControllerHelper.soundManager.PlaySFX(unitUnitBase.unitType, SoundManager.SoundType.EngineStart, -1);
						}
						if (pathNode.next == null || (pathNode.next != null && !GVar.Instance.playerMap.GetCurrentMap().IsCanyonJumpBridgeAt(new Vector2i(pathNode.next.position.X, pathNode.next.position.Y))))
						{
							wrapperPosition += -Vector3.up * Time.fixedDeltaTime * jumpChangeYSpeed;
							if (wrapperPosition.y < wrapperOriginalLocalPosition.y)
							{
								wrapperPosition = wrapperOriginalLocalPosition;
							}
						}
						else if (wrapperPosition.y < jumpMaxYPosition)
						{
							wrapperPosition += Vector3.up * Time.fixedDeltaTime * jumpChangeYSpeed;
						}
						ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Fly, lastDirectionEnum, true, playbackFPSIdle);
						if (jetpackTrailParticle != null)
						{
							// The trail is placed at the anchor for the current direction and
							// aimed down past the wrapper. Directions 7..13 switch render order
							// with false, and all others with true.
							jetpackTrailParticle.transform.localPosition = jetTrailPositions[(int)lastDirectionEnum].localPosition;
							jetpackTrailParticle.transform.LookAt(wrapper.position + -wrapper.up);
							if ((int)lastDirectionEnum >= 7 && (int)lastDirectionEnum <= 13)
							{
								if (jetpackTrailParticleRenderOrderSwitcher != null)
								{
									jetpackTrailParticleRenderOrderSwitcher.SwitchRenderOrder(false);
								}
								if (jetpackFlareParticleRenderOrderSwitcher != null)
								{
									jetpackFlareParticleRenderOrderSwitcher.SwitchRenderOrder(false);
								}
								if (jetpackSmokeParticleRenderOrderSwitcher != null)
								{
									jetpackSmokeParticleRenderOrderSwitcher.SwitchRenderOrder(false);
								}
							}
							else
							{
								if (jetpackTrailParticleRenderOrderSwitcher != null)
								{
									jetpackTrailParticleRenderOrderSwitcher.SwitchRenderOrder(true);
								}
								if (jetpackFlareParticleRenderOrderSwitcher != null)
								{
									jetpackFlareParticleRenderOrderSwitcher.SwitchRenderOrder(true);
								}
								if (jetpackSmokeParticleRenderOrderSwitcher != null)
								{
									jetpackSmokeParticleRenderOrderSwitcher.SwitchRenderOrder(true);
								}
							}
						}
					}
					else
					{
						// Off a bridge the jetpack sinks at the same speed. On reaching its
						// original height it stops the trail and puts every sprite part back on a
						// looping Move animation.
						wrapperPosition += -Vector3.up * Time.fixedDeltaTime * jumpChangeYSpeed;
						if (wrapperPosition.y < wrapperOriginalLocalPosition.y)
						{
							wrapperPosition = wrapperOriginalLocalPosition;
							if (isJetpackTrailParticlePlaying)
							{
								jetpackTrailParticle.Stop();
								isJetpackTrailParticlePlaying = false;
								for (int i = 0; i < spriteScripts.Length; i++)
								{
									spriteScripts[i].ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Move, Sprite3dAnimated.AnimationLevelPart.NONE, lastDirectionEnum, playbackFPSMove, true, (int)lastDirectionEnum);
									spriteScripts[i].playbackLoop = true;
									spriteScripts[i].Activate();
								}
							}
						}
						else if (wrapperPosition.y > wrapperOriginalLocalPosition.y && !isJetpackTrailParticlePlaying)
						{
							jetpackTrailParticle.Play();
							isJetpackTrailParticlePlaying = true;
						}
					}
				}
				wrapper.localPosition = wrapperPosition;
			}
			// The step is fixedDeltaTime × speed ÷ segment length, so world speed stays constant
			// whatever the segment length. For example, speed 2, factor 1, length 4 and step 0.02
			// add 0.01 per call, reaching the end after 100 calls. `jumpSpeedFactor` applies while
			// on a bridge.
			IncreaseProgress(Time.fixedDeltaTime * (moveSpeed * speedFactor * ((!isJumping) ? 1f : GVar.Instance.jumpSpeedFactor)) / Mathf.Sqrt((destination - start).SqrMagnitude()));
			Vector2 groundPosition = Vector2.Lerp(start, destination, progress);
			unitTransfom.position = new Vector3(groundPosition.x, unitTransfom.position.y, groundPosition.y);
			// Trail colours are written only when they differ from the move colour.
			if (unitUnitBase.unitType == UnitBase.UnitType.Hovercraft && hovercraftHoverTrailsSprite3dAnimated != null && hovercraftHoverTrailsSprite3dAnimated.Length > 0)
			{
				for (int j = 0; j < hovercraftHoverTrailsSprite3dAnimated.Length; j++)
				{
					if (hovercraftHoverTrailsSprite3dAnimated[j] != null && hovercraftHoverTrailsSprite3dAnimated[j].GetColor() != hovercraftTrailsMoveColor)
					{
						hovercraftHoverTrailsSprite3dAnimated[j].SetColor(hovercraftTrailsMoveColor);
					}
				}
			}
		}

		public void BuildingHasMoved()
		{
			unitState = UnitState.Idle;
			// Random pause in [0.1, 1.5] seconds before idle movement resumes.
			idleMoveCooldownCounter = UnityEngine.Random.Range(0.1f, 1.5f);
		}

		private void HideMuzzleFlames()
		{
			if (isThereMuzzleSingleBarrel)
			{
				// A negative counter marks the muzzle cooldown as already run out. Single-barrel
				// and double-barrel flashes, plus their ground lights, are hidden separately.
				muzzleCooldownCounter = -Time.fixedDeltaTime;
				singleBarrelShowMuzzleFlag = false;
				if (!isThereMuzzleSingleBarrelSprite3dAnimatedScript)
				{
					muzzleSingleBarrel.GetComponent<Renderer>().enabled = false;
				}
				shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			if (isThereMuzzleDoubleBarrel)
			{
				muzzleCooldownCounter = -Time.fixedDeltaTime;
				doubleBarrelShowMuzzleFlag = false;
				muzzleDoubleBarrel_01.GetComponent<Renderer>().enabled = false;
				muzzleDoubleBarrel_02.GetComponent<Renderer>().enabled = false;
				if (isThereShootingLightGroundSingleBarrel)
				{
					shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
				}
				if (isThereShootingLightGroundDoubleBarrel)
				{
					shootingLightGroundDoubleBarrel.GetComponent<Renderer>().enabled = false;
				}
			}
		}

		/// <summary>
		/// Showing the ring tweens it back to its original scale with a bounce, unless a tween is
		/// already running. Hiding it sets an enlarged scale, so the next show shrinks from that
		/// size.
		/// </summary>
		public void SetSelectionIndicator(bool isActive)
		{
			if (selectionRing != null && selectionRing.GetComponent<Renderer>() != null)
			{
				selectionRing.GetComponent<Renderer>().enabled = isActive;
				if (isActive)
				{
					if (!LeanTween.isTweening(selectionRing.gameObject))
					{
						Hashtable hashtable = new Hashtable();
						hashtable.Add("ease", LeanTweenType.easeOutBounce);
						LeanTween.scale(selectionRing.gameObject, selectionRingOriginalScale, selectionRingTweenTime, hashtable);
					}
				}
				else
				{
					selectionRing.localScale = selectionRingOriginalScale * selectionRingMaxScaleFactor;
				}
			}
		}

		public Vector3 GetSelectionIndicatorPosition()
		{
			if (selectionRing != null)
			{
				return selectionRing.position;
			}
			return Vector3.zero;
		}

		private void SetNewDestination()
		{
			SetProgress(0f);
			// The `Vector2` is widened to `Vector3` (z = 0) and narrowed back by `SetStart`, so
			// `start` gets the unit's x and z.
			Vector3 v = new Vector2(unitTransfom.position.x, unitTransfom.position.z);
			SetStart(v);
			float randomOffsetRange = 0.2f;
			// Jumps two nodes ahead when possible, else one. The target gets a `battleRandom`
			// offset of up to ±0.2 on each axis, so units sharing a path do not stack. This
			// requires `pathNode.next` to be set.
			if (pathNode.next.next != null)
			{
				Vector3 worldCoordinateFromPathPosition = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.next.position.X, pathNode.next.next.position.Y));
				destination = new Vector2(worldCoordinateFromPathPosition.x + battleRandom.Range(-randomOffsetRange, randomOffsetRange), worldCoordinateFromPathPosition.z + battleRandom.Range(-randomOffsetRange, randomOffsetRange));
				pathNode = pathNode.next.next;
			}
			else
			{
				Vector3 worldCoordinateFromPathPosition2 = Positioner.GetWorldCoordinateFromPathPosition(new Vector2i(pathNode.next.position.X, pathNode.next.position.Y));
				destination = new Vector2(worldCoordinateFromPathPosition2.x + battleRandom.Range(-randomOffsetRange, randomOffsetRange), worldCoordinateFromPathPosition2.z + battleRandom.Range(-randomOffsetRange, randomOffsetRange));
				pathNode = pathNode.next;
			}
			shouldCheckSmoothTurningMove = true;
			wantedMoveDirection = PeopleController.CalculateNewDirection(v, destination);
		}

		/// <summary>
		/// Also sets `lastDirectionEnum` from the direction string as a side effect. Returns true
		/// when any sprite part has the key prefix + direction + "_".
		/// </summary>
		private bool ContainsAnimation(GameObject troop, string prefix, string directionString)
		{
			bool result = false;
			lastDirectionEnum = (Direction)PeopleController.DirectionStringToInt(directionString);
			if (spriteScripts != null)
			{
				for (int i = 0; i < spriteScripts.Length; i++)
				{
					if (spriteScripts[i].ContainsDictionaryIndex(prefix + directionString + "_"))
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same check by enum parts, with no side effect on the direction.
		/// </summary>
		private bool ContainsAnimation(GameObject troop, Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, Sprite3dAnimated.AnimationLevelPart animationLevelPart, Direction animationDirection)
		{
			bool result = false;
			if (spriteScripts != null)
			{
				for (int i = 0; i < spriteScripts.Length; i++)
				{
					if (spriteScripts[i].ContainsDictionaryIndex(animationPrefixPart, animationLevelPart, animationDirection))
					{
						result = true;
					}
				}
			}
			return result;
		}
	}
}
