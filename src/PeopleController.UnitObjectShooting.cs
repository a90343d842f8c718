using UnityEngine;

public partial class PeopleController : MonoBehaviour
{
	public partial class UnitObject
	{
		/// <summary>
		/// How long a muzzle flash stays visible after a shot.
		/// </summary>
		private float muzzleShowTime = 0.1f;

		/// <summary>
		/// Switches every sprite of the unit to the animation of this prefix and direction. A looping
		/// animation that already plays is left alone; a one-shot animation always restarts.
		/// </summary>
		private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart, Direction direction, bool loop, int animationPlaybackFPS)
		{
			bool changeDone = false;

			if(!loop || lastDirectionEnum != direction || lastAnimationPrefixPart != animationPrefixPart)
			{
				lastDirectionEnum = direction;
				lastAnimationPrefixPart = animationPrefixPart;

				for(int i = 0; i < spriteScripts.Length; i++)
				{
					if(spriteScripts[i] != null && spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart, Sprite3dAnimated.AnimationLevelPart.NONE, direction, animationPlaybackFPS, false, (int)direction))
					{
						spriteScripts[i].playbackLoop = loop;

						if(!loop)
						{
							spriteScripts[i].Reset();
						}
						else
						{
							spriteScripts[i].Activate();
						}

						changeDone = true;
					}
				}
			}
			return changeDone;
		}

		/// <summary>
		/// The enemy unit this unit fought is dead: the nearest living unit of the same defender group
		/// becomes the new target; when none is left the unit waits for a new target.
		/// </summary>
		private void CheckEnemyGroup()
		{
			GameObject nextTarget = null;

			if(shootingTargetUnitUnitObject != null)
			{
				nextTarget = ControllerHelper.peopleController.GetEnemyUnitFromRange(unitTransfom.position, 9999999.0f, shootingTargetUnitUnitObject.GetBuildingToFollowId());
			}

			if(nextTarget != null)
			{
				SetShootingTargetUnit(nextTarget, ControllerHelper.peopleController.GetEnemyUnitObject(nextTarget), isLeader);
				ControllerHelper.peopleController.MakePathToUnit(this, nextTarget);
			}
			else
			{
				ResetAttackToUnit();
				unitState = UnitState.AttackIdle;
				triedToFindTarget = false;
			}
		}

		/// <summary>
		/// Gives back health, at most up to the unit's full health, and updates its bar.
		/// </summary>
		private void HealUnit(float amount)
		{
			if(unitState == UnitState.Dead)
			{
				return;
			}

			health = Mathf.Min(health + amount, originalHealth);

			if(ControllerHelper.inGameGUIController != null && guiTargetPoint != null)
			{
				ControllerHelper.inGameGUIController.SetupBarToUnit(guiTargetPoint, unitUnitBase, isUnitArmourBonusOn, health / originalHealth);
			}
		}

		#region Battle card bonuses
		/// <summary>
		/// Medic card: the unit regains healthPerSecond every second for the duration.
		/// </summary>
		public void HealthBonusToUnit(float healthPerSecond, int duration)
		{
			isAnyBonusOn = true;
			isUnitHealthBonusOn = true;
			unitHealthBonus = healthPerSecond;
			unitHealthBonusEndDelay = duration;
			unitHealthBonusRegenerationCooldownCounter = 0.0f;
		}

		/// <summary>
		/// Assault card: the unit's hits do damageBonus (a factor, 0.5 = +50 %) more damage.
		/// </summary>
		public void ChargeBonusToUnit(float damageBonus, int duration)
		{
			isAnyBonusOn = true;
			isUnitDamageBonusOn = true;
			unitDamageBonus = damageBonus;
			unitDamageBonusEndDelay = duration;
		}

		/// <summary>
		/// Speed card: the unit moves speedBonus (a factor) faster.
		/// </summary>
		public void SpeedBonusToUnit(float speedBonus, int duration)
		{
			isAnyBonusOn = true;
			isUnitSpeedBonusOn = true;
			unitSpeedBonus = speedBonus;
			unitSpeedBonusEndDelay = duration;
		}

		/// <summary>
		/// Armour card: hits on the unit do armourBonus (a factor) less damage; the bar shows the
		/// armour effect.
		/// </summary>
		public void ArmorBonusToUnit(float armourBonus, int duration)
		{
			isAnyBonusOn = true;
			isUnitArmourBonusOn = true;
			unitArmourBonus = armourBonus;
			unitArmourBonusEndDelay = duration;

			if(ControllerHelper.inGameGUIController != null && guiTargetPoint != null && unitState != UnitState.Dead)
			{
				ControllerHelper.inGameGUIController.SetupBarToUnit(guiTargetPoint, unitUnitBase, true, health / originalHealth);
			}
		}
		#endregion

		#region Shooting
		/// <summary>
		/// Called every frame while the target is in range: turns the unit towards it, then fires in
		/// bursts (repeatingFireShotsCount shots apart by the shot cooldown, bursts apart by the repeating
		/// fire cooldown) with muzzle flash, sound and damage.
		/// </summary>
		private void ShootTarget(GameObject target, Transform targetWrapper)
		{
			if(target == null)
			{
				return;
			}

			if((isThereShootingTargetUnit && shootingTargetUnitUnitObject != null && shootingTargetUnitUnitObject.GetUnitState() == UnitState.Dead) ||
				(!isThereShootingTargetUnit && shootingTargetBuildingBase != null && shootingTargetBuildingBase.GetBuildingState() == BuildingBase.BuildingState.Destroyed))
			{
				HideMuzzleFlames();
				// The target is gone: the unit takes the next one, as the Attack state does out of range
				isShooting = false;
				if(isThereShootingTargetUnit && !isEnemy)
				{
					CheckEnemyGroup();
				}
				else
				{
					ResetAttackToUnit();
					unitState = UnitState.AttackIdle;
					triedToFindTarget = false;
				}
				return;
			}

			Vector3 targetPoint = target.transform.position;
			if(!isThereShootingTargetUnit && shootingTargetBuildingArea != null)
			{
				targetPoint = new Vector3(shootingTargetBuildingArea.position.x, target.transform.position.y, shootingTargetBuildingArea.position.z);
			}

			Direction newDirection = PeopleController.CalculateNewDirectionZ(unitTransfom.position, targetPoint);

			// Turn first, a step every few frames
			if(lastDirectionEnum != newDirection)
			{
				smoothTurningFrameCounter++;
				if(smoothTurningFrameCounter % smoothTurningSkipFrames == 0)
				{
					Sprite3dAnimated.AnimationPrefixPart turnPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Move;
					if(objectClassType == Base.ObjectClassType.Infantry)
					{
						turnPrefixPart = Sprite3dAnimated.AnimationPrefixPart.Idle;
					}
					ChangeAnimation(turnPrefixPart, Functions.GetNewRotatedDirection(newDirection, lastDirectionEnum), true, playbackFPSIdle);
				}
				return;
			}

			if(muzzleCooldownCounter > 0.0f)
			{
				muzzleCooldownCounter -= Time.deltaTime;
				if(muzzleCooldownCounter <= 0.0f)
				{
					HideMuzzleFlames();
				}
			}

			bool isShot = false;
			if(useDoubleBarrel)
			{
				isShot = IsShotReady(ref doubleBarrelCooldownCounterBetweenShots, ref doubleBarrelRandomCooldownTimeBetweenShots,
					ref doubleBarrelCooldownCounterBetweenRepeatingFire, ref doubleBarrelRandomCooldownTimeBetweenRepeatingFire, ref shotsCountDoubleBarrel);
			}
			else if(isThereMuzzleSingleBarrel)
			{
				isShot = IsShotReady(ref singleBarrelCooldownCounterBetweenShots, ref singleBarrelRandomCooldownTimeBetweenShots,
					ref singleBarrelCooldownCounterBetweenRepeatingFire, ref singleBarrelRandomCooldownTimeBetweenRepeatingFire, ref shotsCountSingleBarrel);
			}
			else
			{
				isShot = IsShotReady(ref projectileCooldownCounterBetweenShots, ref projectileRandomCooldownTimeBetweenShots,
					ref projectileCooldownCounterBetweenRepeatingFire, ref projectileRandomCooldownTimeBetweenRepeatingFire, ref shotsCountProjectile);
			}

			if(!isShot)
			{
				ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.ShootWait, newDirection, true, playbackFPSShootWait);
				return;
			}

			ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Shoot, newDirection, false, playbackFPSShoot);

			if(ControllerHelper.soundManager != null)
			{
				ControllerHelper.soundManager.PlaySFX(unitUnitBase.unitType, SoundManager.SoundType.Shoot, -1);
			}

			int directionIndex = (int)newDirection;
			if(useDoubleBarrel)
			{
				if(shotsCountDoubleBarrel % 2 == 0)
				{
					ShowMuzzleFlash(muzzleDoubleBarrel_01, muzzleDoubleBarrelPositions_01[directionIndex], shootingLightGroundDoubleBarrel);
				}
				else
				{
					ShowMuzzleFlash(muzzleDoubleBarrel_02, muzzleDoubleBarrelPositions_02[directionIndex], shootingLightGroundDoubleBarrel);
				}
				doubleBarrelShowMuzzleFlag = true;
			}
			else if(isThereMuzzleSingleBarrel)
			{
				if(isThereMuzzleSingleBarrelSprite3dAnimatedScript)
				{
					muzzleSingleBarrelSprite3dAnimated.ChangeDictionaryIndex(Sprite3dAnimated.AnimationPrefixPart.Shoot, Sprite3dAnimated.AnimationLevelPart.NONE, newDirection, GVar.Instance.muzzleAnimationPlaybackFPS, false, directionIndex);
					muzzleSingleBarrelSprite3dAnimated.playbackLoop = false;
					muzzleSingleBarrelSprite3dAnimated.Reset();
				}
				ShowMuzzleFlash(muzzleSingleBarrel, muzzleSingleBarrelPositions[directionIndex], shootingLightGroundSingleBarrel);
				singleBarrelShowMuzzleFlag = true;
			}
			else
			{
				Transform projectilePosition = projectilePositions_01[directionIndex];
				if(shotsCountProjectile % 2 == 1 && projectilePositions_02[directionIndex] != null)
				{
					projectilePosition = projectilePositions_02[directionIndex];
				}
				Vector3 startPoint = projectilePosition != null ? projectilePosition.position : unitTransfom.position;

				if(unitUnitBase.unitType == UnitBase.UnitType.Grenadier && ControllerHelper.peopleController.troopGrenade != null)
				{
					GameObject grenade = Instantiate(ControllerHelper.peopleController.troopGrenade, startPoint, Quaternion.identity) as GameObject;
					float flyTime = grenade.GetComponent<TroopGrenade>().IgniteGrenade(startPoint, targetPoint);
					Destroy(grenade, flyTime + 0.1f);
				}
				else if(isThereProjectile)
				{
					GameObject missile = Instantiate(projectile, startPoint, Quaternion.LookRotation(targetPoint - startPoint)) as GameObject;
					Destroy(missile, Vector3.Distance(startPoint, targetPoint) / 20.0f);
				}
			}

			DoShotDamage(target, targetPoint);
		}

		/// <summary>
		/// True when a shot is due: the burst pause is over and the time between shots has passed.
		/// After the last shot of a burst the pause starts again.
		/// </summary>
		private bool IsShotReady(ref float cooldownCounterBetweenShots, ref float randomCooldownTimeBetweenShots,
			ref float cooldownCounterBetweenRepeatingFire, ref float randomCooldownTimeBetweenRepeatingFire, ref int shotsCount)
		{
			if(cooldownCounterBetweenRepeatingFire < randomCooldownTimeBetweenRepeatingFire)
			{
				return false;
			}

			cooldownCounterBetweenShots += Time.deltaTime;
			if(cooldownCounterBetweenShots < randomCooldownTimeBetweenShots)
			{
				return false;
			}

			cooldownCounterBetweenShots = 0.0f;
			randomCooldownTimeBetweenShots = battleRandom.Range(shootingCooldownTimeBetweenShots * 0.9f, shootingCooldownTimeBetweenShots * 1.1f);

			shotsCount++;
			if(shotsCount >= repeatingFireShotsCount)
			{
				shotsCount = 0;
				cooldownCounterBetweenRepeatingFire = 0.0f;
				randomCooldownTimeBetweenRepeatingFire = battleRandom.Range(shootingCooldownTimeBetweenRepeatingFire * 0.9f, shootingCooldownTimeBetweenRepeatingFire * 1.1f);
			}
			return true;
		}

		private void ShowMuzzleFlash(Transform muzzle, Transform muzzlePosition, Transform shootingLightGround)
		{
			if(muzzle == null)
			{
				return;
			}

			if(muzzlePosition != null)
			{
				muzzle.parent.position = muzzlePosition.position;
			}

			if(muzzle.GetComponent<Renderer>() != null)
			{
				muzzle.GetComponent<Renderer>().enabled = true;
			}

			if(shootingLightGround != null && shootingLightGround.GetComponent<Renderer>() != null)
			{
				Vector3 lightPosition = unitTransfom.position + (muzzle.position - unitTransfom.position) * shootingLightDistanceFactorFromCenter;
				shootingLightGround.position = new Vector3(lightPosition.x, shootingLightGround.position.y, lightPosition.z);
				shootingLightGround.GetComponent<Renderer>().enabled = true;
			}

			muzzleCooldownCounter = muzzleShowTime;
		}

		/// <summary>
		/// A unit target takes the hit (or the area around it for area damage units); a building target
		/// takes it through the building controller. The Assault card bonus adds to the damage.
		/// </summary>
		private void DoShotDamage(GameObject target, Vector3 targetPoint)
		{
			float damageBonus = 0.0f;
			if(isUnitDamageBonusOn)
			{
				damageBonus = unitDamageBonus;
			}

			if(isThereShootingTargetUnit)
			{
				if(areaDamageRadius > 0.0f)
				{
					ControllerHelper.peopleController.TakeAreaHitFromPeople(unitGameObject, unitUnitBase, targetPoint, areaDamageRadius, Base.AreaDamageHitPositionLevel.GroundLevel, isEnemy, damageBonus);
				}
				else
				{
					ControllerHelper.peopleController.TakeHitFromPeople(unitGameObject, unitUnitBase, target, damageBonus);
				}
			}
			else if(shootingTargetBuildingBase != null)
			{
				if(areaDamageRadius > 0.0f)
				{
					ControllerHelper.buildingController.TakeAreaHit(unitGameObject, unitUnitBase, targetPoint, areaDamageRadius, Base.AreaDamageHitPositionLevel.GroundLevel, isEnemy, damageBonus);
				}
				else
				{
					ControllerHelper.buildingController.TakeHit(unitGameObject, unitUnitBase, shootingTargetBuildingBase.id, damageBonus);
				}
			}
		}
		#endregion
	}
}
