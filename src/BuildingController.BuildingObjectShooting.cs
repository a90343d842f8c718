using UnityEngine;
using System.Collections.Generic;

public partial class BuildingController : MonoBehaviour
{
	public partial class BuildingObject
	{
		private float amountVisualizationCooldown = 1.0f;
		private float amountVisualizationCooldownCounter = 0.0f;

		private float buildingResurrectionHideBuildingPercentage = 0.5f;
		private float buildingResurrectionHighHealthSpeed = 0.2f;
		private float buildingResurrectionLowHealthSpeed = 0.5f;

		private float checkResearchCenterGlowsCooldownTime = 1.0f;

		private float idleChangeDirectionTime = 0.1f;
		private float idleCooldown = 4.0f;
		private int idleDirection = 12;
		private int idleDirectionMinSteps = 2;
		private int idleDirectionMaxSteps = 6;
		private string lastDirection = "W";

		private float observeCooldown = 0.25f;

		private float partTroopRiflemanScaleFactor = 1.0f;
		private float partTroopGrenadierScaleFactor = 1.0f;
		private float partTroopMissileTrooperScaleFactor = 1.0f;

		private int playbackFPSIdle = 10;
		private int playbackFPSShoot = 10;

		/// <summary>
		/// How long a muzzle flash stays visible after a shot.
		/// </summary>
		private float muzzleShowTime = 0.1f;

		/// <summary>
		/// Finds the parts of the building prefab, reads the building's battle values and picks its
		/// weapon from its type: single barrel (sniper tower, AT gun), double barrel (turret), the
		/// eight bunker muzzles, mortar bombs (mortar), AA missiles (AA battery) or lightning (tesla).
		/// </summary>
		public BuildingObject(GameObject building, BuildingBase buildingBase, bool isDefensiveBuilding)
		{
			buildingGameObject = building;
			buildingTransform = building.transform;
			this.buildingBase = buildingBase;
			this.isDefensiveBuilding = isDefensiveBuilding;
			currentBase = GVar.Instance.GetCurrentBase();
			shootingTargets = new List<ShootingTarget>();

			wrapper = buildingTransform.FindChild("Wrapper");
			part_01 = buildingTransform.FindChild("Wrapper/Part_01");
			part_02 = buildingTransform.FindChild("Wrapper/Part_02");
			part_03 = buildingTransform.FindChild("Wrapper/Part_03");
			amountVisualization = buildingTransform.FindChild("Wrapper/AmountVisualization");
			if (amountVisualization != null)
			{
				amountVisualizationSpriteScript = amountVisualization.GetComponent<Sprite3dAnimated>();
			}
			shadow = buildingTransform.FindChild("Shadow");
			shadowBuildingSite = buildingTransform.FindChild("ShadowBuildingSite");
			ruins = buildingTransform.FindChild("Ruins");
			buildingArea = buildingTransform.FindChild("Area");
			part_hideArea = buildingTransform.FindChild("Wrapper/Part_HideArea");
			part_Dynamic01 = buildingTransform.FindChild("Wrapper/Part_Dynamic01");
			part_Troop = buildingTransform.FindChild("Wrapper/Part_Troop");
			snowWrapper = buildingTransform.FindChild("Wrapper/SnowWrapper");
			partSignUpgrade = buildingTransform.FindChild("Wrapper/Part_Sign_Upgrade");
			partSignArmor = buildingTransform.FindChild("Wrapper/Part_Sign_Armor");
			ground = buildingTransform.FindChild("Ground");
			partDynamicParticleSystem01 = buildingTransform.FindChild("Wrapper/Part_Dynamic_ParticleSystem01");
			partDynamicParticleSystem02 = buildingTransform.FindChild("Wrapper/Part_Dynamic_ParticleSystem02");
			guiTargetPoint = buildingTransform.FindChild(GVar.Instance.GUITarget);

			spriteScripts = new Sprite3dAnimated[3];
			if (part_01 != null)
			{
				spriteScripts[0] = part_01.GetComponent<Sprite3dAnimated>();
			}
			if (part_02 != null)
			{
				spriteScripts[1] = part_02.GetComponent<Sprite3dAnimated>();
			}
			if (part_03 != null)
			{
				spriteScripts[2] = part_03.GetComponent<Sprite3dAnimated>();
			}
			snowSpriteScripts = snowWrapper != null ? snowWrapper.GetComponentsInChildren<Sprite3dAnimated>(true) : new Sprite3dAnimated[0];

			if (part_Troop != null)
			{
				partTroopOriginalLocalScale = part_Troop.localScale;
			}

			if (ruins != null)
			{
				ruins.gameObject.SetActive(false);
			}

			if (buildingBase.buildingType == Base.BuildingType.ResearchCenter)
			{
				researchCenterGlowBlue = buildingTransform.FindChild("Wrapper/GlowBlue").gameObject;
				researchCenterGlowRed = buildingTransform.FindChild("Wrapper/GlowRed").gameObject;
				researchCenterGlowGreen = buildingTransform.FindChild("Wrapper/GlowGreen").gameObject;
				researchCenterGlowGold = buildingTransform.FindChild("Wrapper/GlowGold").gameObject;
			}

			// Troops of barracks, hangars... wait at eight points around the building
			troopsSpawnPoint = buildingTransform.FindChild("SpawnPoint");
			troopsFollowToPoint_N = buildingTransform.FindChild("TroopsFollowToPoints/N");
			troopsFollowToPoint_NE = buildingTransform.FindChild("TroopsFollowToPoints/NE");
			troopsFollowToPoint_E = buildingTransform.FindChild("TroopsFollowToPoints/E");
			troopsFollowToPoint_SE = buildingTransform.FindChild("TroopsFollowToPoints/SE");
			troopsFollowToPoint_S = buildingTransform.FindChild("TroopsFollowToPoints/S");
			troopsFollowToPoint_SW = buildingTransform.FindChild("TroopsFollowToPoints/SW");
			troopsFollowToPoint_W = buildingTransform.FindChild("TroopsFollowToPoints/W");
			troopsFollowToPoint_NW = buildingTransform.FindChild("TroopsFollowToPoints/NW");
			troopsFollowToPointSlotIds = new int[8];
			ResetTroopsFollowToPoints();

			// Battle values
			buildingDamage = GVar.Instance.GetBuildingDamage(buildingBase.buildingType, buildingBase.level);
			buildingDamageType = GVar.Instance.GetBuildingDamageType(buildingBase.buildingType);
			shootingCooldownBetweenShots = GVar.Instance.GetBuildingShootingCooldownBetweenShots(buildingBase.buildingType);
			repeatingFireShotsCount = GVar.Instance.GetBuildingRepeatingFireShotsCount(buildingBase.buildingType);
			shootingCooldownBetweenRepeatingFire = GVar.Instance.GetBuildingShootingCooldownBetweenRepeatingFire(buildingBase.buildingType);
			shootingDistance = GVar.Instance.GetBuildingShootingDistance(buildingBase.buildingType);
			areaDamageRadius = GVar.Instance.GetBuildingAreaDamageRadius(buildingBase.buildingType);
			shootingLightDistanceFactorFromCenter = GVar.Instance.GetBuildingShootingLightDistanceFactorFromCenter(buildingBase.buildingType);
			playbackFPSIdle = GVar.Instance.GetBuildingAnimationPlaybackFPSIdle(buildingBase.buildingType);
			playbackFPSShoot = GVar.Instance.GetBuildingAnimationPlaybackFPSShoot(buildingBase.buildingType);

			singleBarrelRandomCooldownTimeBetweenShots = shootingCooldownBetweenShots;
			doubleBarrelRandomCooldownTimeBetweenShots = shootingCooldownBetweenShots;
			projectileRandomCooldownTimeBetweenShots = shootingCooldownBetweenShots;
			randomizeRandomCooldownTimeBetweenShots = shootingCooldownBetweenShots;
			singleBarrelRandomCooldownTimeBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			doubleBarrelRandomCooldownTimeBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			projectileRandomCooldownTimeBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			randomizeRandomCooldownTimeBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			singleBarrelCooldownCounterBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			doubleBarrelCooldownBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			projectileCooldownCounterBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
			randomizeCooldownCounterBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;

			muzzleSingleBarrelPositions = new Transform[16];
			muzzleDoubleBarrelPositions_01 = new Transform[16];
			muzzleDoubleBarrelPositions_02 = new Transform[16];
			projectileRandomizePositions = new Transform[16];
			projectilePositions = new Transform[16];

			int lightningBoltsCount = GVar.Instance.teslaMultipleLightningBoltsCount;
			lightningBoltCooldownCounterBetweenRepeatingFire = new float[lightningBoltsCount];
			targetIndexMultiple = new int[lightningBoltsCount];
			foundTargetMultiple = new bool[lightningBoltsCount];
			firstTimeFoundTargetMultiple = new bool[lightningBoltsCount];

			switch (buildingBase.buildingType)
			{
				case Base.BuildingType.SniperTower:
				case Base.BuildingType.ATGun:
					muzzleSingleBarrel = buildingTransform.FindChild("Wrapper/Part_01/MuzzleSingleBarrel/Muzzle");
					isThereMuzzleSingleBarrel = muzzleSingleBarrel != null;
					FindDirectionPositions(muzzleSingleBarrelPositions, "Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_");
					shootingLightGroundSingleBarrel = buildingTransform.FindChild("ShootingLightGroundSingleBarrel");
					if (shootingLightGroundSingleBarrel != null)
					{
						isThereShootingLightGroundSingleBarrel = true;
						shootingLightGroundSingleBarrelOriginalLocalPosition = shootingLightGroundSingleBarrel.localPosition;
					}
					break;

				case Base.BuildingType.Turret:
					useDoubleBarrel = true;
					muzzleDoubleBarrel_01 = buildingTransform.FindChild("Wrapper/Part_01/MuzzleDoubleBarrel_01/Muzzle");
					muzzleDoubleBarrel_02 = buildingTransform.FindChild("Wrapper/Part_01/MuzzleDoubleBarrel_02/Muzzle");
					isThereMuzzleDoubleBarrel_01 = muzzleDoubleBarrel_01 != null;
					isThereMuzzleDoubleBarrel_02 = muzzleDoubleBarrel_02 != null;
					isThereMuzzleDoubleBarrel = isThereMuzzleDoubleBarrel_01 && isThereMuzzleDoubleBarrel_02;
					if (isThereMuzzleDoubleBarrel)
					{
						muzzleDoubleBarrel_01Sprite3dAnimated = muzzleDoubleBarrel_01.GetComponent<Sprite3dAnimated>();
						isThereMuzzleDoubleBarrel_01Sprite3dAnimatedScript = muzzleDoubleBarrel_01Sprite3dAnimated != null;
						muzzleDoubleBarrel_02Sprite3dAnimated = muzzleDoubleBarrel_02.GetComponent<Sprite3dAnimated>();
						isThereMuzzleDoubleBarrel_02Sprite3dAnimatedScript = muzzleDoubleBarrel_02Sprite3dAnimated != null;
					}
					FindDirectionPositions(muzzleDoubleBarrelPositions_01, "Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_");
					FindDirectionPositions(muzzleDoubleBarrelPositions_02, "Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_");
					shootingLightGroundDoubleBarrel = buildingTransform.FindChild("ShootingLightGroundDoubleBarrel");
					if (shootingLightGroundDoubleBarrel != null)
					{
						isThereShootingLightGroundDoubleBarrel = true;
						shootingLightGroundDoubleBarrelOriginalLocalPosition = shootingLightGroundDoubleBarrel.localPosition;
					}
					break;

				case Base.BuildingType.Bunker:
					muzzleRandomizeN = buildingTransform.FindChild("Wrapper/MuzzleRandomize/N");
					muzzleRandomizeNE = buildingTransform.FindChild("Wrapper/MuzzleRandomize/NE");
					muzzleRandomizeE = buildingTransform.FindChild("Wrapper/MuzzleRandomize/E");
					muzzleRandomizeSE = buildingTransform.FindChild("Wrapper/MuzzleRandomize/SE");
					muzzleRandomizeS = buildingTransform.FindChild("Wrapper/MuzzleRandomize/S");
					muzzleRandomizeSW = buildingTransform.FindChild("Wrapper/MuzzleRandomize/SW");
					muzzleRandomizeW = buildingTransform.FindChild("Wrapper/MuzzleRandomize/W");
					muzzleRandomizeNW = buildingTransform.FindChild("Wrapper/MuzzleRandomize/NW");
					isThereMuzzleRandomizeN = muzzleRandomizeN != null;
					isThereMuzzleRandomizeNE = muzzleRandomizeNE != null;
					isThereMuzzleRandomizeE = muzzleRandomizeE != null;
					isThereMuzzleRandomizeSE = muzzleRandomizeSE != null;
					isThereMuzzleRandomizeS = muzzleRandomizeS != null;
					isThereMuzzleRandomizeSW = muzzleRandomizeSW != null;
					isThereMuzzleRandomizeW = muzzleRandomizeW != null;
					isThereMuzzleRandomizeNW = muzzleRandomizeNW != null;
					isThereMuzzleRandomize = isThereMuzzleRandomizeN || isThereMuzzleRandomizeNE || isThereMuzzleRandomizeE || isThereMuzzleRandomizeSE
						|| isThereMuzzleRandomizeS || isThereMuzzleRandomizeSW || isThereMuzzleRandomizeW || isThereMuzzleRandomizeNW;
					shootingLightGroundRandomize = buildingTransform.FindChild("ShootingLightGroundRandomize");
					if (shootingLightGroundRandomize != null)
					{
						isThereShootingLightGroundRandomize = true;
						shootingLightGroundRandomizeOriginalLocalPosition = shootingLightGroundRandomize.localPosition;
					}
					break;

				case Base.BuildingType.Mortar:
					projectile = ControllerHelper.buildingController.projectileMortarBomb;
					isThereProjectile = projectile != null;
					FindDirectionPositions(projectilePositions, "Wrapper/Part_01/Projectile/ProjectilePosition_");
					break;

				case Base.BuildingType.AABattery:
				case Base.BuildingType.AAMissileLauncher:
					projectile = ControllerHelper.buildingController.projectileAAMissile;
					isThereProjectile = projectile != null;
					FindDirectionPositions(projectilePositions, "Wrapper/Part_01/Projectile/ProjectilePosition_");
					FindDirectionPositions(projectileRandomizePositions, "Wrapper/Part_01/Projectile_02/ProjectilePosition_");
					break;

				case Base.BuildingType.Tesla:
					useMultipleTargets = ((Tesla)buildingBase).singleOrMultipleFlag;
					lightningBoltElectricStart = buildingTransform.FindChild("Wrapper/LightningBoltElectricStart");
					lightningBoltSingle = buildingTransform.FindChild("Wrapper/LightningBoltSingle");
					lightningBoltSingleWrapper = buildingTransform.FindChild("Wrapper/LightningBoltSingle/Wrapper");
					lightningBoltSingleHitLarge = buildingTransform.FindChild("Wrapper/LightningBoltSingle/HitLarge");
					lightningBoltSingleAudio = lightningBoltSingle.GetComponent<AudioSource>();
					lightningBoltWrapperCalculateAngleDirection = lightningBoltSingleWrapper.up;
					lightningBoltMultiple = new Transform[lightningBoltsCount];
					lightningBoltMultipleWrapper = new Transform[lightningBoltsCount];
					lightningBoltMultipleHitSmall = new Transform[lightningBoltsCount];
					for (int i = 0; i < lightningBoltsCount; i++)
					{
						lightningBoltMultiple[i] = buildingTransform.FindChild("Wrapper/LightningBoltMultiple_" + i.ToString("D2"));
						lightningBoltMultipleWrapper[i] = lightningBoltMultiple[i].FindChild("Wrapper");
						lightningBoltMultipleHitSmall[i] = lightningBoltMultiple[i].FindChild("HitSmall");
						lightningBoltMultiple[i].gameObject.SetActive(false);
					}
					if (lightningBoltsCount > 0)
					{
						lightningBoltMultipleAudio = lightningBoltMultiple[0].GetComponent<AudioSource>();
					}
					lightningBoltElectricStart.gameObject.SetActive(false);
					lightningBoltSingle.gameObject.SetActive(false);
					break;
			}

			switch (buildingBase.buildingType)
			{
				case Base.BuildingType.SniperTower:
				case Base.BuildingType.Turret:
				case Base.BuildingType.Mortar:
				case Base.BuildingType.AABattery:
				case Base.BuildingType.ATGun:
					canChangeDirection = true;
					break;
			}

			lastDirectionEnum = PeopleController.Direction.W;
			idleChangeDirectionTimeCounter = UnityEngine.Random.Range(idleCooldown * 0.5f, idleCooldown * 1.5f);
			idleDirectionSteps = UnityEngine.Random.Range(idleDirectionMinSteps, idleDirectionMaxSteps);
			idleStepsDirection = UnityEngine.Random.Range(0, 2) * 2 - 1;

			// A building damaged in the last defence rises again in the own base once the attack log is seen
			buildingResurrectionOriginalHealth = GVar.Instance.GetBuildingHealth(buildingBase.buildingType, buildingBase.level);
			if (currentBase == GVar.Instance.playerBase && buildingBase.battleStats.healthAfterBattle < buildingResurrectionOriginalHealth)
			{
				isBuildingResurrectionActive = true;
				isAttackLogMessageDialogClosed = !GVar.Instance.user.DoesBattleLogContainUnreadMessageLogMessages();
				if (buildingBase.battleStats.healthAfterBattle < buildingResurrectionOriginalHealth * buildingResurrectionHideBuildingPercentage)
				{
					shouldInstantiateBuildingResurrectionParticle = true;
					if (wrapper != null)
					{
						wrapper.gameObject.SetActive(false);
					}
					if (shadow != null)
					{
						shadow.gameObject.SetActive(false);
					}
					if (shadowBuildingSite != null)
					{
						shadowBuildingSite.gameObject.SetActive(false);
					}
					if (ruins != null)
					{
						ruins.gameObject.SetActive(true);
					}
				}
			}

			HideMuzzleFlames();
			UpdateBuildingBorderAreaCache();
		}

		private void FindDirectionPositions(Transform[] positions, string pathStart)
		{
			for (int i = 0; i < positions.Length; i++)
			{
				positions[i] = buildingTransform.FindChild(pathStart + PeopleController.DirectionEnumToString((PeopleController.Direction)i));
			}
		}

		/// <summary>
		/// The sprite name prefixes of the three parts at the building's current level.
		/// </summary>
		private void UpdateSpritePrefixLevelPart()
		{
			spritePrefixLevelParts = new string[]
			{
				GVar.Instance.GetBuildingSpritePrefixStringPart01(buildingBase.buildingType, buildingBase.level),
				GVar.Instance.GetBuildingSpritePrefixStringPart02(buildingBase.buildingType, buildingBase.level),
				GVar.Instance.GetBuildingSpritePrefixStringPart03(buildingBase.buildingType, buildingBase.level)
			};
		}

		/// <summary>
		/// Fires the building's weapon at a unit it faces: the tesla's lightning, or in bursts
		/// (repeatingFireShotsCount shots apart by the shot cooldown, bursts apart by the repeating fire
		/// cooldown) a barrel shot with muzzle flash, a mortar bomb or an AA missile. Barrel shots hurt
		/// the unit through the projectile controller; bombs and missiles hurt where they land.
		/// </summary>
		private void ShootTargetHelper(PeopleController.Direction newDirection, GameObject shootingTarget, Transform shootingTargetWrapper, UnitBase shootingTargetUnitBase,
			string prefix, Sprite3dAnimated.AnimationPrefixPart prefixPart, Transform muzzleSingleBarrelPosition, Transform muzzleDoubleBarrelPosition_01,
			Transform muzzleDoubleBarrelPosition_02, Transform projectileRandomizePosition, Transform projectilePosition, int multipleTargetLightningIndex)
		{
			string directionString = PeopleController.DirectionEnumToString(newDirection);

			if (buildingBase.buildingType == Base.BuildingType.Tesla)
			{
				if (useMultipleTargets)
				{
					ShootLightningBolt(lightningBoltMultiple[multipleTargetLightningIndex], lightningBoltMultipleWrapper[multipleTargetLightningIndex], lightningBoltMultipleHitSmall[multipleTargetLightningIndex],
						shootingTarget, shootingTargetWrapper, newDirection, directionString, multipleTargetLightningIndex);
				}
				else
				{
					ShootLightningBolt(lightningBoltSingle, lightningBoltSingleWrapper, lightningBoltSingleHitLarge, shootingTarget, shootingTargetWrapper, newDirection, directionString, 0);
				}
				return;
			}

			if (muzzleCooldownCounter > 0.0f)
			{
				muzzleCooldownCounter -= Time.deltaTime;
				if (muzzleCooldownCounter <= 0.0f)
				{
					HideMuzzleFlames();
				}
			}

			bool isShot = false;
			if (isThereMuzzleDoubleBarrel)
			{
				isShot = IsShotReady(ref doubleBarrelCooldownCounterBetweenShots, ref doubleBarrelRandomCooldownTimeBetweenShots,
					ref doubleBarrelCooldownBetweenRepeatingFire, ref doubleBarrelRandomCooldownTimeBetweenRepeatingFire, ref shotsCountDoubleBarrel);
			}
			else if (isThereMuzzleSingleBarrel)
			{
				isShot = IsShotReady(ref singleBarrelCooldownCounterBetweenShots, ref singleBarrelRandomCooldownTimeBetweenShots,
					ref singleBarrelCooldownCounterBetweenRepeatingFire, ref singleBarrelRandomCooldownTimeBetweenRepeatingFire, ref shotsCountSingleBarrel);
			}
			else if (isThereProjectile)
			{
				isShot = IsShotReady(ref projectileCooldownCounterBetweenShots, ref projectileRandomCooldownTimeBetweenShots,
					ref projectileCooldownCounterBetweenRepeatingFire, ref projectileRandomCooldownTimeBetweenRepeatingFire, ref shotsCountProjectile);
			}

			if (!isShot)
			{
				return;
			}

			ChangeAnimation(prefixPart, (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), directionString, false, playbackFPSShoot, (int)newDirection);
			ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.Shoot, -1);

			Vector3 hitPoint = Functions.GetUnitCenterPoint(shootingTarget.transform.position, shootingTargetUnitBase.unitType);

			if (isThereMuzzleDoubleBarrel || isThereMuzzleSingleBarrel)
			{
				if (isThereMuzzleDoubleBarrel && shotsCountDoubleBarrel % 2 == 0)
				{
					ShowMuzzleFlash(muzzleDoubleBarrel_01, muzzleDoubleBarrel_01Sprite3dAnimated, muzzleDoubleBarrelPosition_01, shootingLightGroundDoubleBarrel, prefix + directionString, newDirection);
					doubleBarrelShowMuzzleFlag = true;
				}
				else if (isThereMuzzleDoubleBarrel)
				{
					ShowMuzzleFlash(muzzleDoubleBarrel_02, muzzleDoubleBarrel_02Sprite3dAnimated, muzzleDoubleBarrelPosition_02, shootingLightGroundDoubleBarrel, prefix + directionString, newDirection);
					doubleBarrelShowMuzzleFlag = true;
				}
				else
				{
					ShowMuzzleFlash(muzzleSingleBarrel, null, muzzleSingleBarrelPosition, shootingLightGroundSingleBarrel, prefix + directionString, newDirection);
					singleBarrelShowMuzzleFlag = true;
				}

				ControllerHelper.projectileController.DoDamageToPeopleCausedByBuilding(0.0f, buildingGameObject, buildingArea, buildingBase, shootingTarget,
					hitPoint, areaDamageRadius, 0.0f);
			}
			else
			{
				Transform launchPosition = projectilePosition;
				if (shotsCountProjectile % 2 == 1 && projectileRandomizePosition != null)
				{
					launchPosition = projectileRandomizePosition;
				}
				Vector3 launchPoint = launchPosition != null ? launchPosition.position : Functions.GetBuildingCenterPoint(buildingTransform.position, buildingBase.buildingType);

				GameObject projectileGameObject = Instantiate(projectile, launchPoint, projectile.transform.rotation) as GameObject;
				if (buildingBase.buildingType == Base.BuildingType.Mortar)
				{
					projectileGameObject.GetComponent<MortarBomb>().IgniteMortarBomb(shootingTargetWrapper, buildingGameObject, buildingBase, areaDamageRadius);
				}
				else
				{
					projectileGameObject.transform.LookAt(hitPoint);
					projectileGameObject.GetComponent<AAMissile>().IgniteMissile(shootingTargetWrapper, buildingGameObject, buildingBase, areaDamageRadius, battleRandom.Range(int.MinValue, int.MaxValue));
				}
			}
		}

		/// <summary>
		/// The bunker fires through the muzzle on the side that faces the target.
		/// </summary>
		private void ShootWithRandomize(Transform muzzle, GameObject shootingTarget, Transform shootingTargetWrapper, PeopleController.Direction direction, string directionString)
		{
			if (!isThereMuzzleRandomize || muzzle == null)
			{
				return;
			}

			if (!IsShotReady(ref randomizeCooldownCounterBetweenShots, ref randomizeRandomCooldownTimeBetweenShots,
				ref randomizeCooldownCounterBetweenRepeatingFire, ref randomizeRandomCooldownTimeBetweenRepeatingFire, ref shotsCountRandomize))
			{
				return;
			}

			ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.Shoot, -1);

			ShowMuzzleFlash(muzzle, null, null, shootingLightGroundRandomize, directionString, direction);
			randomizeShowMuzzleFlag = true;

			ControllerHelper.projectileController.DoDamageToPeopleCausedByBuilding(0.0f, buildingGameObject, buildingArea, buildingBase, shootingTarget,
				shootingTargetWrapper.position, areaDamageRadius, 0.0f);
		}

		/// <summary>
		/// True when a shot is due: the burst pause is over and the time between shots has passed.
		/// After the last shot of a burst the pause starts again.
		/// </summary>
		private bool IsShotReady(ref float cooldownCounterBetweenShots, ref float randomCooldownTimeBetweenShots,
			ref float cooldownCounterBetweenRepeatingFire, ref float randomCooldownTimeBetweenRepeatingFire, ref int shotsCount)
		{
			if (cooldownCounterBetweenRepeatingFire < randomCooldownTimeBetweenRepeatingFire)
			{
				return false;
			}

			cooldownCounterBetweenShots += Time.deltaTime;
			if (cooldownCounterBetweenShots < randomCooldownTimeBetweenShots)
			{
				return false;
			}

			cooldownCounterBetweenShots = 0.0f;
			randomCooldownTimeBetweenShots = battleRandom.Range(shootingCooldownBetweenShots * 0.9f, shootingCooldownBetweenShots * 1.1f);

			shotsCount++;
			if (shotsCount >= repeatingFireShotsCount)
			{
				shotsCount = 0;
				cooldownCounterBetweenRepeatingFire = 0.0f;
				randomCooldownTimeBetweenRepeatingFire = battleRandom.Range(shootingCooldownBetweenRepeatingFire * 0.9f, shootingCooldownBetweenRepeatingFire * 1.1f);
			}
			return true;
		}

		private void ShowMuzzleFlash(Transform muzzle, Sprite3dAnimated muzzleSprite3dAnimated, Transform muzzlePosition, Transform shootingLightGround,
			string muzzleAnimationName, PeopleController.Direction direction)
		{
			if (muzzlePosition != null)
			{
				muzzle.position = muzzlePosition.position;
			}

			if (muzzleSprite3dAnimated != null)
			{
				muzzleSprite3dAnimated.ChangeDictionaryIndex(muzzleAnimationName, GVar.Instance.muzzleAnimationPlaybackFPS, true, (int)direction);
			}
			else
			{
				SetRenderer(muzzle, true);
			}

			if (shootingLightGround != null)
			{
				Vector3 buildingCenterPoint = Functions.GetBuildingCenterPoint(buildingTransform.position, buildingBase.buildingType);
				Vector3 lightPosition = buildingCenterPoint + (muzzle.position - buildingCenterPoint) * shootingLightDistanceFactorFromCenter;
				shootingLightGround.position = new Vector3(lightPosition.x, shootingLightGround.position.y, lightPosition.z);
				SetRenderer(shootingLightGround, true);
			}

			muzzleCooldownCounter = muzzleShowTime;
		}
	}
}
