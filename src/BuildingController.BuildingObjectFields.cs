/*
 * Holds the per-building state for BuildingObject, nested inside the partial MonoBehaviour
 * BuildingController; no methods are declared here, only fields. The fields fall into groups:
 * scene references to the building's parts, combat and targeting data, four muzzle styles
 * (randomized, single barrel, double barrel, projectile) each with its own cooldown counters,
 * tesla lightning bolts, resurrection, harvest and storage fill levels, and boost particles.
 * Because BuildingObject is partial, every member declared for it can read and write these private
 * fields. Fields without an initializer start at the language default: null for references and
 * arrays, zero for numbers, false for flags.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
///Takes en enum building type as parameter and visualizes the building
///changes the model of the visualizer based on the building level
///</summary> 
public partial class BuildingController
: UnityEngine.MonoBehaviour
{
    public partial class BuildingObject
    {
        /// <summary>
        /// Explicitly starts at the Zero stage, so no amount stage is recorded before the first
        /// update.
        /// </summary>
        AmountVisualizationStage lastAmountVisualizationStage = AmountVisualizationStage.Zero;

        #region public variables
        /// <summary>
        /// Although the region is labelled public, everything in it except battleRandom is private,
        /// so only code inside BuildingObject can reach these fields, not even the enclosing
        /// BuildingController.
        /// </summary>
        private GameObject buildingGameObject;
        private Transform buildingTransform;
        private BuildingBase buildingBase;
        private int lastBuildingLevel;
        private bool isDefensiveBuilding;

        /// <summary>
        /// Null until assigned; code must create or assign the list before adding targets.
        /// </summary>
        private List<ShootingTarget> shootingTargets;
        private Sprite3dAnimated[] spriteScripts;
        private Sprite3dAnimated[] snowSpriteScripts;
        private float buildingDamage;
        /// <summary>
        /// Every building deals regular damage unless another type is assigned.
        /// </summary>
        private Base.DamageType buildingDamageType = Base.DamageType.regular;
        private PeopleController.Direction lastDirectionEnum;
        private Sprite3dAnimated.AnimationPrefixPart lastAnimationPrefixPart;
        private Sprite3dAnimated.AnimationLevelPart lastAnimationLevelPart;

        /// <summary>
        /// Idle turning starts disabled, and its step counters below start at zero.
        /// </summary>
        private bool canChangeDirection = false;
        private float idleChangeDirectionTimeCounter;
        private int idleStepsDirection = 0;
        private int idleDirectionSteps;
        private int idleDirectionStepsCounter;

        private string[] spritePrefixLevelParts;

        private bool useDoubleBarrel = false;

        /// <summary>
        /// EMP starts off with a zero end delay and no particle object.
        /// </summary>
        private bool isBuildingEMPOn = false;
        private float buildingEMPEndDelay;
        private GameObject empParticle;

        private float shootingCooldownBetweenShots;
        private int repeatingFireShotsCount;
        private float shootingCooldownBetweenRepeatingFire;
        private float shootingDistance;
        private float areaDamageRadius;
        /// <summary>
        /// Initialized to 1.0 rather than the zero a float field would otherwise get.
        /// </summary>
        private float shootingLightDistanceFactorFromCenter = 1.0f;

        private int smoothTurningFrameCounter = 0;
        private GameObject projectile;
        private bool isThereProjectile;

        /// <summary>
        /// Three numbered part transforms, each null until assigned from the building's hierarchy.
        /// </summary>
        private Transform part_01;
        private Transform part_02;
        private Transform part_03;

        private Transform amountVisualization;
        private Sprite3dAnimated amountVisualizationSpriteScript;

        private Transform wrapper;
        private Transform shadow;
        private Transform shadowBuildingSite;
        private Transform ruins;
        private Transform buildingArea;
        private Transform part_hideArea;
        private Transform part_Dynamic01;
        private Transform part_Troop;
        private Transform snowWrapper;
        private Transform partSignUpgrade;
        private Transform partSignArmor;
        private Transform ground;

        private GameObject researchCenterGlowBlue;
        private GameObject researchCenterGlowRed;
        private GameObject researchCenterGlowGreen;
        private GameObject researchCenterGlowGold;
        private float checkResearchCenterGlowsCooldownCounter;

        /// <summary>
        /// In Unity a mesh's UV array holds one Vector2 texture coordinate per vertex, so groundUvs
        /// only lines up with groundMesh when both come from the same mesh.
        /// </summary>
        private Mesh groundMesh;
        private Vector2[] groundUvs;

        /// <summary>
        /// Vector3 is a struct, so this is a copy of the scale at the moment it is stored; later
        /// changes to the transform's scale do not alter it.
        /// </summary>
        private Vector3 partTroopOriginalLocalScale;
        private int[] troopsFollowToPointSlotIds;
        /// <summary>
        /// The spawn point plus eight follow points, one per compass direction from N clockwise to
        /// NW; the slot id array is null until created.
        /// </summary>
        private Transform troopsSpawnPoint;
        private Transform troopsFollowToPoint_N;
        private Transform troopsFollowToPoint_NE;
        private Transform troopsFollowToPoint_E;
        private Transform troopsFollowToPoint_SE;
        private Transform troopsFollowToPoint_S;
        private Transform troopsFollowToPoint_SW;
        private Transform troopsFollowToPoint_W;
        private Transform troopsFollowToPoint_NW;

        private float muzzleCooldownCounter;
        /// <summary>
        /// Eight directional muzzle transforms, each paired with an isThere flag below, plus one
        /// overall flag for the randomized muzzle set.
        /// </summary>
        private Transform muzzleRandomizeN;
        private Transform muzzleRandomizeNE;
        private Transform muzzleRandomizeE;
        private Transform muzzleRandomizeSE;
        private Transform muzzleRandomizeS;
        private Transform muzzleRandomizeSW;
        private Transform muzzleRandomizeW;
        private Transform muzzleRandomizeNW;
        private bool isThereMuzzleRandomize;
        private bool isThereMuzzleRandomizeN;
        private bool isThereMuzzleRandomizeNE;
        private bool isThereMuzzleRandomizeE;
        private bool isThereMuzzleRandomizeSE;
        private bool isThereMuzzleRandomizeS;
        private bool isThereMuzzleRandomizeSW;
        private bool isThereMuzzleRandomizeW;
        private bool isThereMuzzleRandomizeNW;
        private Transform shootingLightGroundRandomize;
        private bool isThereShootingLightGroundRandomize;
        /// <summary>
        /// Both original positions are Vector3 value copies, unaffected by later moves of the
        /// transforms they came from.
        /// </summary>
        private Vector3 shootingLightGroundRandomizeOriginalLocalPosition;
        private Vector3 muzzleOriginalLocalPositionRandomize;
        /// <summary>
        /// Each muzzle style keeps its own counter and random cooldown for single shots and for
        /// repeating fire, a shot count, and a flag for showing the flash, so the styles time their
        /// firing independently.
        /// </summary>
        private float randomizeCooldownCounterBetweenShots;
        private float randomizeRandomCooldownTimeBetweenShots;
        private float randomizeCooldownCounterBetweenRepeatingFire;
        private float randomizeRandomCooldownTimeBetweenRepeatingFire;
        private int shotsCountRandomize;
        private bool randomizeShowMuzzleFlag;

        private Transform muzzleSingleBarrel;
        private bool isThereMuzzleSingleBarrel;
        private Transform[] muzzleSingleBarrelPositions;
        private Transform shootingLightGroundSingleBarrel;
        private bool isThereShootingLightGroundSingleBarrel;
        private Vector3 shootingLightGroundSingleBarrelOriginalLocalPosition;
        private float singleBarrelCooldownCounterBetweenShots;
        private float singleBarrelRandomCooldownTimeBetweenShots;
        private float singleBarrelCooldownCounterBetweenRepeatingFire;
        private float singleBarrelRandomCooldownTimeBetweenRepeatingFire;
        private int shotsCountSingleBarrel;
        private bool singleBarrelShowMuzzleFlag;

        private Transform muzzleDoubleBarrel_01;
        private Sprite3dAnimated muzzleDoubleBarrel_01Sprite3dAnimated;
        private bool isThereMuzzleDoubleBarrel_01Sprite3dAnimatedScript;
        private bool isThereMuzzleDoubleBarrel;
        private bool isThereMuzzleDoubleBarrel_01;
        /// <summary>
        /// Two position arrays, one per barrel, each null until filled.
        /// </summary>
        private Transform[] muzzleDoubleBarrelPositions_01;
        private Transform muzzleDoubleBarrel_02;
        private bool isThereMuzzleDoubleBarrel_02;
        private Sprite3dAnimated muzzleDoubleBarrel_02Sprite3dAnimated;
        private bool isThereMuzzleDoubleBarrel_02Sprite3dAnimatedScript;
        private Transform[] muzzleDoubleBarrelPositions_02;
        private Transform shootingLightGroundDoubleBarrel;
        private bool isThereShootingLightGroundDoubleBarrel;
        private Vector3 shootingLightGroundDoubleBarrelOriginalLocalPosition;
        private float doubleBarrelCooldownCounterBetweenShots;
        private float doubleBarrelRandomCooldownTimeBetweenShots;
        private float doubleBarrelCooldownBetweenRepeatingFire;
        private float doubleBarrelRandomCooldownTimeBetweenRepeatingFire;
        private int shotsCountDoubleBarrel;
        private bool doubleBarrelShowMuzzleFlag;

        private Transform projectileParticle;
        private Transform[] projectileRandomizePositions;
        private Transform[] projectilePositions;
        private float projectileCooldownCounterBetweenShots;
        private float projectileRandomCooldownTimeBetweenShots;
        private float projectileCooldownCounterBetweenRepeatingFire;
        private float projectileRandomCooldownTimeBetweenRepeatingFire;
        private int shotsCountProjectile;

        /// <summary>
        /// Starts off with the counter at zero, so no single-target time builds up until the flag
        /// is set.
        /// </summary>
        private bool shouldIncreaseTeslaSingleTargetTimeCounter = false;
        private float teslaSingleTargetTimeCounter = 0;
        private Vector3 lightningBoltWrapperCalculateAngleDirection;
        private Transform lightningBoltSingle;
        private Transform lightningBoltSingleWrapper;
        private Transform lightningBoltElectricStart;
        private Transform lightningBoltSingleHitLarge;
        /// <summary>
        /// The multiple-bolt arrays are parallel: entries at the same index describe one bolt, its
        /// wrapper, its small hit effect and its repeating-fire cooldown.
        /// </summary>
        private Transform[] lightningBoltMultiple;
        private Transform[] lightningBoltMultipleWrapper;
        private Transform[] lightningBoltMultipleHitSmall;
        private float[] lightningBoltCooldownCounterBetweenRepeatingFire;
        private AudioSource lightningBoltSingleAudio;
        private AudioSource lightningBoltMultipleAudio;

        private Transform guiTargetPoint;

        private Transform partDynamicParticleSystem01;
        private Transform partDynamicParticleSystem02;
        private float partDynamicParticleSystem01EmitCount;
        private float partDynamicParticleSystem02EmitCount;

        /// <summary>
        /// Single-target state; the arrays below hold the same three values per target slot when
        /// multiple targets are used.
        /// </summary>
        private int targetIndex;
        private bool foundTarget;
        private bool firstTimeFoundTarget;

        private bool useMultipleTargets;
        private int[] targetIndexMultiple;
        private bool[] foundTargetMultiple;
        private bool[] firstTimeFoundTargetMultiple;
        private float observeCooldownCounter;

        private bool isAttackLogMessageDialogClosed;

        /// <summary>
        /// Resurrection state: flags for whether it is active, whether its particle still needs
        /// creating and whether its speed is set, plus a lerp value and the health to restore.
        /// </summary>
        private bool isBuildingResurrectionActive;
        private bool shouldInstantiateBuildingResurrectionParticle;
        private bool isBuildingResurrectionSpeedSet;
        private float buildingResurrectionSpeed;
        private float buildingResurrectionLerpValue;
        private float buildingResurrectionOriginalHealth;

        /// <summary>
        /// Harvest and storage fill levels each have an isSet flag that starts false, marking that
        /// no percentage has been computed yet.
        /// </summary>
        private int harvestBuildingMaxCapacity;
        private float harvestPercentage;
        private bool isHarvestPercentageSet = false;
        private bool isEnemyAmountVisualizationSet = false;

        private GameResource baseResources;
        private int storageUseAmount;
        private int maxCapacity;
        private float storagePercentage;
        private bool isStoragePercentageSet = false;

        private bool isBuildingBoostParticleOn;
        private GameObject buildingBoostParticle;
        /// <summary>
        /// Boost particles may be shown from the start, while the particle object itself is null
        /// until created.
        /// </summary>
        private bool canShowBoostParticle = true;
        private float buildingBoostParticleSize;

        //This is used for hide area blocker sprites hiding at the beginning of battle
        private bool isHideDoneWhenBattleStart;

        /// <summary>
        /// The only public field here, so code outside BuildingObject can assign it.
        /// </summary>
        public BattleRandom battleRandom;
        private GameObject brokenMineSmoke;
        private Base currentBase;
        /// <summary>
        /// A short, so it holds values from -32768 to 32767.
        /// </summary>
        private short allianceIconNumber;
        private int lightningBoltCounterForReplayDebug;
        #endregion

        /// <summary>
        /// Uses BasicTypes.Vector3, a different type from UnityEngine.Vector3, so its elements do
        /// not convert implicitly to Unity vectors; the array is null until assigned.
        /// </summary>
        public BasicTypes.Vector3[] buildingBorderAreaForCache;


    }
}
