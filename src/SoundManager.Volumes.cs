/*
 * Declares the volume settings and fixed audio settings of SoundManager. For ambience, music, each
 * unit action, building event, battle card and interface cue there is a public float volume, all
 * initialised to 1.0f. Private asset paths name the music and ambient tracks for each screen,
 * followed by fade-in and fade-out speeds and timing windows for fading the base music.
 * SoundManager is a MonoBehaviour, so Unity serializes every public float here: values saved with
 * a scene or prefab and edited in the Inspector replace these initializers on load. The private
 * strings and speeds stay at their initializer values. No methods are declared alongside these
 * fields.
 */
using UnityEngine;

public partial class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Ambient and music volumes are the two scene-wide channels; everything after them is per
    /// event. Like every public float in this class they start at 1.0f. Once a scene or prefab
    /// saves the component, that saved number is what loads, so changing the 1.0f here later does
    /// not touch instances already saved. No Range attribute bounds any of these volumes, so the
    /// Inspector will store whatever float is typed in, negative or above one included.
    /// </summary>
    public float ambientVolume = 1.0f;
    public float musicVolume = 1.0f;

    #region sound fx for each unit
    #region rifleman
    /// <summary>
    /// Every unit block starts with the same six events in the same order: Deploy, Select,
    /// AttackTo, MoveTo, Shoot and Die. Unity matches saved values to fields by name, so renaming
    /// any field here drops the value saved for it unless the old name is kept with
    /// FormerlySerializedAs. Moving fields, reordering them or changing the region they sit in
    /// loses nothing, because regions only fold code in the editor and field order plays no part in
    /// matching.
    /// </summary>
    public float riflemanDeployVolume = 1.0f;
    public float riflemanSelectVolume = 1.0f;
    public float riflemanAttackToVolume = 1.0f;
    public float riflemanMoveToVolume = 1.0f;
    public float riflemanShootVolume = 1.0f;
    public float riflemanDieVolume = 1.0f;
    #endregion
    #region grenadier
    public float grenadierDeployVolume = 1.0f;
    public float grenadierSelectVolume = 1.0f;
    public float grenadierAttackToVolume = 1.0f;
    public float grenadierMoveToVolume = 1.0f;
    public float grenadierShootVolume = 1.0f;
    public float grenadierDieVolume = 1.0f;
    /// <summary>
    /// Grenadier is the first unit with a seventh field, ProjectileExplosion. Rifleman and
    /// paratrooper have no such field. An explosion volume therefore exists only for units whose
    /// block declares one: grenadier, missile trooper, armoured fighting vehicle, main battle tank,
    /// missile tank, gunship, jetpack and hovercraft.
    /// </summary>
    public float grenadierProjectileExplosionVolume = 1.0f;
    #endregion
    #region missile trooper
    public float missileTrooperDeployVolume = 1.0f;
    public float missileTrooperSelectVolume = 1.0f;
    public float missileTrooperAttackToVolume = 1.0f;
    public float missileTrooperMoveToVolume = 1.0f;
    public float missileTrooperShootVolume = 1.0f;
    public float missileTrooperDieVolume = 1.0f;
    public float missileTrooperProjectileExplosionVolume = 1.0f;
    #endregion
    #region paratrooper
    /// <summary>
    /// Paratrooper keeps exactly the six shared unit fields, the same shape as rifleman, with no
    /// explosion or other extra event.
    /// </summary>
    public float paratrooperDeployVolume = 1.0f;
    public float paratrooperSelectVolume = 1.0f;
    public float paratrooperAttackToVolume = 1.0f;
    public float paratrooperMoveToVolume = 1.0f;
    public float paratrooperShootVolume = 1.0f;
    public float paratrooperDieVolume = 1.0f;
    #endregion
    #region light armoured car
    /// <summary>
    /// The first vehicle block has no ProjectileExplosion field, unlike armoured fighting vehicle,
    /// main battle tank and missile tank below. Adding one later means adding a new serialized
    /// field, which starts at its 1.0f initializer on every saved instance until someone sets it in
    /// the Inspector.
    /// </summary>
    public float lightArmouredCarDeployVolume = 1.0f;
    public float lightArmouredCarSelectVolume = 1.0f;
    public float lightArmouredCarAttackToVolume = 1.0f;
    public float lightArmouredCarMoveToVolume = 1.0f;
    public float lightArmouredCarShootVolume = 1.0f;
    public float lightArmouredCarDieVolume = 1.0f;
    #endregion
    #region armoured fighting vehicle
    public float armouredFightingVehicleDeployVolume = 1.0f;
    public float armouredFightingVehicleSelectVolume = 1.0f;
    public float armouredFightingVehicleAttackToVolume = 1.0f;
    public float armouredFightingVehicleMoveToVolume = 1.0f;
    public float armouredFightingVehicleShootVolume = 1.0f;
    public float armouredFightingVehicleDieVolume = 1.0f;
    public float armouredFightingVehicleProjectileExplosionVolume = 1.0f;
    #endregion
    #region bomb robot
    /// <summary>
    /// Bomb robot keeps the six shared fields and then adds SelfDestruction instead of
    /// ProjectileExplosion. No other block in the class has a SelfDestruction volume.
    /// </summary>
    public float bombRobotDeployVolume = 1.0f;
    public float bombRobotSelectVolume = 1.0f;
    public float bombRobotAttackToVolume = 1.0f;
    public float bombRobotMoveToVolume = 1.0f;
    public float bombRobotShootVolume = 1.0f;
    public float bombRobotDieVolume = 1.0f;
    public float bombRobotSelfDestructionVolume = 1.0f;
    #endregion
    #region main battle tank
    public float mainBattleTankDeployVolume = 1.0f;
    public float mainBattleTankSelectVolume = 1.0f;
    public float mainBattleTankAttackToVolume = 1.0f;
    public float mainBattleTankMoveToVolume = 1.0f;
    public float mainBattleTankShootVolume = 1.0f;
    public float mainBattleTankDieVolume = 1.0f;
    public float mainBattleTankProjectileExplosionVolume = 1.0f;
    #endregion
    #region missile tank
    public float missileTankDeployVolume = 1.0f;
    public float missileTankSelectVolume = 1.0f;
    public float missileTankAttackToVolume = 1.0f;
    public float missileTankMoveToVolume = 1.0f;
    public float missileTankShootVolume = 1.0f;
    public float missileTankDieVolume = 1.0f;
    public float missileTankProjectileExplosionVolume = 1.0f;
    #endregion
    #region attack helicopter
    /// <summary>
    /// Attack helicopter, like drone and light armoured car, stops at the six shared unit fields.
    /// The flying gunship and jetpack below both add an explosion volume.
    /// </summary>
    public float attackHelicopterDeployVolume = 1.0f;
    public float attackHelicopterSelectVolume = 1.0f;
    public float attackHelicopterAttackToVolume = 1.0f;
    public float attackHelicopterMoveToVolume = 1.0f;
    public float attackHelicopterShootVolume = 1.0f;
    public float attackHelicopterDieVolume = 1.0f;
    #endregion
    #region drone
    public float droneDeployVolume = 1.0f;
    public float droneSelectVolume = 1.0f;
    public float droneAttackToVolume = 1.0f;
    public float droneMoveToVolume = 1.0f;
    public float droneShootVolume = 1.0f;
    public float droneDieVolume = 1.0f;
    #endregion
    #region gunship
    public float gunshipDeployVolume = 1.0f;
    public float gunshipSelectVolume = 1.0f;
    public float gunshipAttackToVolume = 1.0f;
    public float gunshipMoveToVolume = 1.0f;
    public float gunshipShootVolume = 1.0f;
    public float gunshipDieVolume = 1.0f;
    public float gunshipProjectileExplosionVolume = 1.0f;
    #endregion
    #region jetpack
    public float jetpackDeployVolume = 1.0f;
    public float jetpackSelectVolume = 1.0f;
    public float jetpackAttackToVolume = 1.0f;
    public float jetpackMoveToVolume = 1.0f;
    public float jetpackShootVolume = 1.0f;
    public float jetpackDieVolume = 1.0f;
    public float jetpackProjectileExplosionVolume = 1.0f;
    /// <summary>
    /// EngineStart exists only on jetpack. It makes this the longest unit block, at eight fields,
    /// one more than the seven-field blocks that add only an explosion volume.
    /// </summary>
    public float jetpackEngineStartVolume = 1.0f;
    #endregion
    #region hovercraft
    /// <summary>
    /// Hovercraft closes the unit section with the six shared fields plus ProjectileExplosion.
    /// After it, the naming switches to building events such as SelectBuilding and BuildBuilding,
    /// so unit and building volumes for similar actions are distinct fields and never shared.
    /// </summary>
    public float hovercraftDeployVolume = 1.0f;
    public float hovercraftSelectVolume = 1.0f;
    public float hovercraftAttackToVolume = 1.0f;
    public float hovercraftMoveToVolume = 1.0f;
    public float hovercraftShootVolume = 1.0f;
    public float hovercraftDieVolume = 1.0f;
    public float hovercraftProjectileExplosionVolume = 1.0f;
    #endregion
    #endregion

    #region sound fx for each aa battery building
    /// <summary>
    /// Building blocks share a core of seven events: Die, SelectBuilding, BuildBuilding,
    /// BuildingReady, the Correct and Wrong Positioning pair, and MoveBuilding. Defensive blocks
    /// put combat fields in front of that core. Here Shoot, Die and ProjectileExplosion come first,
    /// so Die sits among the combat fields, and the rest of the core follows from SelectBuilding
    /// on.
    /// </summary>
    public float aaBatteryShootVolume = 1.0f;
    public float aaBatteryDieVolume = 1.0f;
    public float aaBatteryProjectileExplosionVolume = 1.0f;
    public float aaBatterySelectBuildingVolume = 1.0f;
    public float aaBatteryBuildBuildingVolume = 1.0f;
    public float aaBatteryBuildingReadyVolume = 1.0f;
    /// <summary>
    /// The placement cues for a correct and a wrong location are separate volumes, so the two
    /// feedback sounds heard while positioning this building can be balanced independently of each
    /// other and of MoveBuilding.
    /// </summary>
    public float aaBatteryPositioningBuildingCorrectLocationVolume = 1.0f;
    public float aaBatteryPositioningBuildingWrongLocationVolume = 1.0f;
    public float aaBatteryMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each aa mine building
    /// <summary>
    /// Mine blocks have no Shoot field. They lead with ProjectileExplosion, then Die and the rest
    /// of the core, and end with BuildingActivateInBattle. The same nine-field layout repeats for
    /// the ap mine, at mine and emp mine blocks.
    /// </summary>
    public float aaMineProjectileExplosionVolume = 1.0f;
    public float aaMineDieVolume = 1.0f;
    public float aaMineSelectBuildingVolume = 1.0f;
    public float aaMineBuildBuildingVolume = 1.0f;
    public float aaMineBuildingReadyVolume = 1.0f;
    public float aaMinePositioningBuildingCorrectLocationVolume = 1.0f;
    public float aaMinePositioningBuildingWrongLocationVolume = 1.0f;
    public float aaMineMoveBuildingVolume = 1.0f;
    public float aaMineBuildingActivateInBattleVolume = 1.0f;
    #endregion
    #region sound fx for each alliance building
    /// <summary>
    /// Alliance building has no combat fields. After the core it adds both CollectResources and
    /// StealResources. Oil well and supply factory carry the same pair in the same order, while
    /// head quarters, supply depot and vault carry StealResources alone.
    /// </summary>
    public float allianceBuildingDieVolume = 1.0f;
    public float allianceBuildingSelectBuildingVolume = 1.0f;
    public float allianceBuildingBuildBuildingVolume = 1.0f;
    public float allianceBuildingBuildingReadyVolume = 1.0f;
    public float allianceBuildingPositioningBuildingCorrectLocationVolume = 1.0f;
    public float allianceBuildingPositioningBuildingWrongLocationVolume = 1.0f;
    public float allianceBuildingMoveBuildingVolume = 1.0f;
    public float allianceBuildingCollectResourcesVolume = 1.0f;
    public float allianceBuildingStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each ap mine building
    public float apMineProjectileExplosionVolume = 1.0f;
    public float apMineDieVolume = 1.0f;
    public float apMineSelectBuildingVolume = 1.0f;
    public float apMineBuildBuildingVolume = 1.0f;
    public float apMineBuildingReadyVolume = 1.0f;
    public float apMinePositioningBuildingCorrectLocationVolume = 1.0f;
    public float apMinePositioningBuildingWrongLocationVolume = 1.0f;
    public float apMineMoveBuildingVolume = 1.0f;
    public float apMineBuildingActivateInBattleVolume = 1.0f;
    #endregion
    #region sound fx for each at gun building
    /// <summary>
    /// At gun repeats the aa battery layout field for field: Shoot, Die, ProjectileExplosion, then
    /// the core from SelectBuilding to MoveBuilding. Mortar further down uses the same nine fields.
    /// </summary>
    public float atGunShootVolume = 1.0f;
    public float atGunDieVolume = 1.0f;
    public float atGunProjectileExplosionVolume = 1.0f;
    public float atGunSelectBuildingVolume = 1.0f;
    public float atGunBuildBuildingVolume = 1.0f;
    public float atGunBuildingReadyVolume = 1.0f;
    public float atGunPositioningBuildingCorrectLocationVolume = 1.0f;
    public float atGunPositioningBuildingWrongLocationVolume = 1.0f;
    public float atGunMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each at mine building
    public float atMineProjectileExplosionVolume = 1.0f;
    public float atMineDieVolume = 1.0f;
    public float atMineSelectBuildingVolume = 1.0f;
    public float atMineBuildBuildingVolume = 1.0f;
    public float atMineBuildingReadyVolume = 1.0f;
    public float atMinePositioningBuildingCorrectLocationVolume = 1.0f;
    public float atMinePositioningBuildingWrongLocationVolume = 1.0f;
    public float atMineMoveBuildingVolume = 1.0f;
    public float atMineBuildingActivateInBattleVolume = 1.0f;
    #endregion
    #region sound fx for each barracks building
    /// <summary>
    /// Barracks is the core seven plus UnitReady. UnitReady appears on exactly four blocks:
    /// barracks, hangar, vehicle factory and elite barracks.
    /// </summary>
    public float barracksDieVolume = 1.0f;
    public float barracksSelectBuildingVolume = 1.0f;
    public float barracksBuildBuildingVolume = 1.0f;
    public float barracksBuildingReadyVolume = 1.0f;
    public float barracksPositioningBuildingCorrectLocationVolume = 1.0f;
    public float barracksPositioningBuildingWrongLocationVolume = 1.0f;
    public float barracksMoveBuildingVolume = 1.0f;
    public float barracksUnitReadyVolume = 1.0f;
    #endregion
    #region sound fx for each bunker building
    /// <summary>
    /// Bunker adds Shoot but has no explosion volume. Sniper tower and tesla have the same eight
    /// fields; turret has them too, plus a closing BuildingActivateInBattle.
    /// </summary>
    public float bunkerShootVolume = 1.0f;
    public float bunkerDieVolume = 1.0f;
    public float bunkerSelectBuildingVolume = 1.0f;
    public float bunkerBuildBuildingVolume = 1.0f;
    public float bunkerBuildingReadyVolume = 1.0f;
    public float bunkerPositioningBuildingCorrectLocationVolume = 1.0f;
    public float bunkerPositioningBuildingWrongLocationVolume = 1.0f;
    public float bunkerMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each construction yard building
    /// <summary>
    /// Construction yard holds only the seven core fields, with no combat, resource or production
    /// extras. Military academy, research center and the four single player building shapes share
    /// this minimal set.
    /// </summary>
    public float constructionYardDieVolume = 1.0f;
    public float constructionYardSelectBuildingVolume = 1.0f;
    public float constructionYardBuildBuildingVolume = 1.0f;
    public float constructionYardBuildingReadyVolume = 1.0f;
    public float constructionYardPositioningBuildingCorrectLocationVolume = 1.0f;
    public float constructionYardPositioningBuildingWrongLocationVolume = 1.0f;
    public float constructionYardMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each hangar building
    public float hangarDieVolume = 1.0f;
    public float hangarSelectBuildingVolume = 1.0f;
    public float hangarBuildBuildingVolume = 1.0f;
    public float hangarBuildingReadyVolume = 1.0f;
    public float hangarPositioningBuildingCorrectLocationVolume = 1.0f;
    public float hangarPositioningBuildingWrongLocationVolume = 1.0f;
    public float hangarMoveBuildingVolume = 1.0f;
    public float hangarUnitReadyVolume = 1.0f;
    #endregion
    #region sound fx for each head quarters building
    /// <summary>
    /// The head quarters block is the core seven plus StealResources. It has no CollectResources,
    /// unlike the alliance building, oil well and supply factory.
    /// </summary>
    public float hqDieVolume = 1.0f;
    public float hqSelectBuildingVolume = 1.0f;
    public float hqBuildBuildingVolume = 1.0f;
    public float hqBuildingReadyVolume = 1.0f;
    public float hqPositioningBuildingCorrectLocationVolume = 1.0f;
    public float hqPositioningBuildingWrongLocationVolume = 1.0f;
    public float hqMoveBuildingVolume = 1.0f;
    public float hqStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each military academy building
    public float militaryAcademyDieVolume = 1.0f;
    public float militaryAcademySelectBuildingVolume = 1.0f;
    public float militaryAcademyBuildBuildingVolume = 1.0f;
    public float militaryAcademyBuildingReadyVolume = 1.0f;
    public float militaryAcademyPositioningBuildingCorrectLocationVolume = 1.0f;
    public float militaryAcademyPositioningBuildingWrongLocationVolume = 1.0f;
    public float militaryAcademyMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each mortar building
    /// <summary>
    /// Mortar is the third block with the Shoot, Die, ProjectileExplosion lead, after aa battery
    /// and at gun, and like them it has no BuildingActivateInBattle.
    /// </summary>
    public float mortarShootVolume = 1.0f;
    public float mortarDieVolume = 1.0f;
    public float mortarProjectileExplosionVolume = 1.0f;
    public float mortarSelectBuildingVolume = 1.0f;
    public float mortarBuildBuildingVolume = 1.0f;
    public float mortarBuildingReadyVolume = 1.0f;
    public float mortarPositioningBuildingCorrectLocationVolume = 1.0f;
    public float mortarPositioningBuildingWrongLocationVolume = 1.0f;
    public float mortarMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each oil well building
    public float oilWellDieVolume = 1.0f;
    public float oilWellSelectBuildingVolume = 1.0f;
    public float oilWellBuildBuildingVolume = 1.0f;
    public float oilWellBuildingReadyVolume = 1.0f;
    public float oilWellPositioningBuildingCorrectLocationVolume = 1.0f;
    public float oilWellPositioningBuildingWrongLocationVolume = 1.0f;
    public float oilWellMoveBuildingVolume = 1.0f;
    public float oilWellCollectResourcesVolume = 1.0f;
    public float oilWellStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each reserve building
    /// <summary>
    /// BuildingActivateInBattle is declared for the four mines, reserve and turret. Reserve is the
    /// only one of these with no Shoot or ProjectileExplosion field: its block is the core seven
    /// plus that single activation volume.
    /// </summary>
    public float reserveDieVolume = 1.0f;
    public float reserveSelectBuildingVolume = 1.0f;
    public float reserveBuildBuildingVolume = 1.0f;
    public float reserveBuildingReadyVolume = 1.0f;
    public float reservePositioningBuildingCorrectLocationVolume = 1.0f;
    public float reservePositioningBuildingWrongLocationVolume = 1.0f;
    public float reserveMoveBuildingVolume = 1.0f;
    public float reserveBuildingActivateInBattleVolume = 1.0f;
    #endregion
    #region sound fx for each sniper tower building
    public float sniperTowerShootVolume = 1.0f;
    public float sniperTowerDieVolume = 1.0f;
    public float sniperTowerSelectBuildingVolume = 1.0f;
    public float sniperTowerBuildBuildingVolume = 1.0f;
    public float sniperTowerBuildingReadyVolume = 1.0f;
    public float sniperTowerPositioningBuildingCorrectLocationVolume = 1.0f;
    public float sniperTowerPositioningBuildingWrongLocationVolume = 1.0f;
    public float sniperTowerMoveBuildingVolume = 1.0f;
    #endregion
    #region sound fx for each supply depot building
    /// <summary>
    /// Supply depot carries StealResources but not CollectResources, while supply factory, next,
    /// carries both. The two are separate blocks even though their names differ by one word.
    /// </summary>
    public float supplyDepotDieVolume = 1.0f;
    public float supplyDepotSelectBuildingVolume = 1.0f;
    public float supplyDepotBuildBuildingVolume = 1.0f;
    public float supplyDepotBuildingReadyVolume = 1.0f;
    public float supplyDepotPositioningBuildingCorrectLocationVolume = 1.0f;
    public float supplyDepotPositioningBuildingWrongLocationVolume = 1.0f;
    public float supplyDepotMoveBuildingVolume = 1.0f;
    public float supplyDepotStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each supply factory building
    public float supplyFactoryDieVolume = 1.0f;
    public float supplyFactorySelectBuildingVolume = 1.0f;
    public float supplyFactoryBuildBuildingVolume = 1.0f;
    public float supplyFactoryBuildingReadyVolume = 1.0f;
    public float supplyFactoryPositioningBuildingCorrectLocationVolume = 1.0f;
    public float supplyFactoryPositioningBuildingWrongLocationVolume = 1.0f;
    public float supplyFactoryMoveBuildingVolume = 1.0f;
    public float supplyFactoryCollectResourcesVolume = 1.0f;
    public float supplyFactoryStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each technology center building
    /// <summary>
    /// Technology center is the core seven plus CardReady. No other block in the class declares
    /// CardReady.
    /// </summary>
    public float technologyCenterDieVolume = 1.0f;
    public float technologyCenterSelectBuildingVolume = 1.0f;
    public float technologyCenterBuildBuildingVolume = 1.0f;
    public float technologyCenterBuildingReadyVolume = 1.0f;
    public float technologyCenterPositioningBuildingCorrectLocationVolume = 1.0f;
    public float technologyCenterPositioningBuildingWrongLocationVolume = 1.0f;
    public float technologyCenterMoveBuildingVolume = 1.0f;
    public float technologyCenterCardReadyVolume = 1.0f;
    #endregion
    #region sound fx for each turret building
    /// <summary>
    /// Turret has the most building extras among the non-mines: Shoot before the core and
    /// BuildingActivateInBattle after it, nine fields in all.
    /// </summary>
    public float turretShootVolume = 1.0f;
    public float turretDieVolume = 1.0f;
    public float turretSelectBuildingVolume = 1.0f;
    public float turretBuildBuildingVolume = 1.0f;
    public float turretBuildingReadyVolume = 1.0f;
    public float turretPositioningBuildingCorrectLocationVolume = 1.0f;
    public float turretPositioningBuildingWrongLocationVolume = 1.0f;
    public float turretMoveBuildingVolume = 1.0f;
    public float turretBuildingActivateInBattleVolume = 1.0f;
    #endregion
    #region sound fx for each vault building
    public float vaultDieVolume = 1.0f;
    public float vaultSelectBuildingVolume = 1.0f;
    public float vaultBuildBuildingVolume = 1.0f;
    public float vaultBuildingReadyVolume = 1.0f;
    public float vaultPositioningBuildingCorrectLocationVolume = 1.0f;
    public float vaultPositioningBuildingWrongLocationVolume = 1.0f;
    public float vaultMoveBuildingVolume = 1.0f;
    public float vaultStealResourcesVolume = 1.0f;
    #endregion
    #region sound fx for each vehicle factory building
    /// <summary>
    /// Vehicle factory, the last regular building, pairs the core seven with UnitReady, the same
    /// shape as barracks and hangar.
    /// </summary>
    public float vehicleFactoryDieVolume = 1.0f;
    public float vehicleFactorySelectBuildingVolume = 1.0f;
    public float vehicleFactoryBuildBuildingVolume = 1.0f;
    public float vehicleFactoryBuildingReadyVolume = 1.0f;
    public float vehicleFactoryPositioningBuildingCorrectLocationVolume = 1.0f;
    public float vehicleFactoryPositioningBuildingWrongLocationVolume = 1.0f;
    public float vehicleFactoryMoveBuildingVolume = 1.0f;
    public float vehicleFactoryUnitReadyVolume = 1.0f;
    #endregion
    #region sound fx for each unique building
    #region singe player building
    #region small wide use
    /// <summary>
    /// The four single player building shapes differ only by the SmallW, SmallS, LargeW and LargeS
    /// infix. Each keeps exactly the core seven fields. Because the infix is part of each
    /// serialized name, the four shapes keep separate saved values.
    /// </summary>
    public float singlePlayerBuildingSmallWDieVolume = 1.0f;
    public float singlePlayerBuildingSmallWSelectBuildingVolume = 1.0f;
    public float singlePlayerBuildingSmallWBuildBuildingVolume = 1.0f;
    public float singlePlayerBuildingSmallWBuildingReadyVolume = 1.0f;
    public float singlePlayerBuildingSmallWPositioningBuildingCorrectLocationVolume = 1.0f;
    public float singlePlayerBuildingSmallWPositioningBuildingWrongLocationVolume = 1.0f;
    public float singlePlayerBuildingSmallWMoveBuildingVolume = 1.0f;
    #endregion
    #region small square use
    public float singlePlayerBuildingSmallSDieVolume = 1.0f;
    public float singlePlayerBuildingSmallSSelectBuildingVolume = 1.0f;
    public float singlePlayerBuildingSmallSBuildBuildingVolume = 1.0f;
    public float singlePlayerBuildingSmallSBuildingReadyVolume = 1.0f;
    public float singlePlayerBuildingSmallSPositioningBuildingCorrectLocationVolume = 1.0f;
    public float singlePlayerBuildingSmallSPositioningBuildingWrongLocationVolume = 1.0f;
    public float singlePlayerBuildingSmallSMoveBuildingVolume = 1.0f;
    #endregion
    #region large wide use
    public float singlePlayerBuildingLargeWDieVolume = 1.0f;
    public float singlePlayerBuildingLargeWSelectBuildingVolume = 1.0f;
    public float singlePlayerBuildingLargeWBuildBuildingVolume = 1.0f;
    public float singlePlayerBuildingLargeWBuildingReadyVolume = 1.0f;
    public float singlePlayerBuildingLargeWPositioningBuildingCorrectLocationVolume = 1.0f;
    public float singlePlayerBuildingLargeWPositioningBuildingWrongLocationVolume = 1.0f;
    public float singlePlayerBuildingLargeWMoveBuildingVolume = 1.0f;
    #endregion
    #region large square use
    public float singlePlayerBuildingLargeSDieVolume = 1.0f;
    public float singlePlayerBuildingLargeSSelectBuildingVolume = 1.0f;
    public float singlePlayerBuildingLargeSBuildBuildingVolume = 1.0f;
    public float singlePlayerBuildingLargeSBuildingReadyVolume = 1.0f;
    public float singlePlayerBuildingLargeSPositioningBuildingCorrectLocationVolume = 1.0f;
    public float singlePlayerBuildingLargeSPositioningBuildingWrongLocationVolume = 1.0f;
    public float singlePlayerBuildingLargeSMoveBuildingVolume = 1.0f;
    #endregion
    #endregion
    #region decoration building
    #region decoration black flag
    /// <summary>
    /// Decoration blocks drop Die and keep six fields: the core seven without Die, in the same
    /// order. Every decoration block from here down to the chicken flag follows that order. A new
    /// decoration can copy any block and change only the name infix, and its fields load at 1.0f
    /// until set in the Inspector.
    /// </summary>
    public float decorationBlackFlagSelectBuildingVolume = 1.0f;
    public float decorationBlackFlagBuildBuildingVolume = 1.0f;
    public float decorationBlackFlagBuildingReadyVolume = 1.0f;
    public float decorationBlackFlagPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationBlackFlagPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationBlackFlagMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Australia
    /// <summary>
    /// Country flag infixes are spelled exactly as written, such as Hongkong, UK and USA. Unity
    /// matches serialized names case-sensitively, so changing the casing of an infix counts as a
    /// rename and drops the saved values.
    /// </summary>
    public float decorationFlagAustraliaSelectBuildingVolume = 1.0f;
    public float decorationFlagAustraliaBuildBuildingVolume = 1.0f;
    public float decorationFlagAustraliaBuildingReadyVolume = 1.0f;
    public float decorationFlagAustraliaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagAustraliaPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagAustraliaMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Brazil
    public float decorationFlagBrazilSelectBuildingVolume = 1.0f;
    public float decorationFlagBrazilBuildBuildingVolume = 1.0f;
    public float decorationFlagBrazilBuildingReadyVolume = 1.0f;
    public float decorationFlagBrazilPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagBrazilPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagBrazilMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Canada
    public float decorationFlagCanadaSelectBuildingVolume = 1.0f;
    public float decorationFlagCanadaBuildBuildingVolume = 1.0f;
    public float decorationFlagCanadaBuildingReadyVolume = 1.0f;
    public float decorationFlagCanadaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagCanadaPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagCanadaMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag China
    public float decorationFlagChinaSelectBuildingVolume = 1.0f;
    public float decorationFlagChinaBuildBuildingVolume = 1.0f;
    public float decorationFlagChinaBuildingReadyVolume = 1.0f;
    public float decorationFlagChinaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagChinaPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagChinaMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Finland
    public float decorationFlagFinlandSelectBuildingVolume = 1.0f;
    public float decorationFlagFinlandBuildBuildingVolume = 1.0f;
    public float decorationFlagFinlandBuildingReadyVolume = 1.0f;
    public float decorationFlagFinlandPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagFinlandPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagFinlandMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag France
    public float decorationFlagFranceSelectBuildingVolume = 1.0f;
    public float decorationFlagFranceBuildBuildingVolume = 1.0f;
    public float decorationFlagFranceBuildingReadyVolume = 1.0f;
    public float decorationFlagFrancePositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagFrancePositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagFranceMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Germany
    public float decorationFlagGermanySelectBuildingVolume = 1.0f;
    public float decorationFlagGermanyBuildBuildingVolume = 1.0f;
    public float decorationFlagGermanyBuildingReadyVolume = 1.0f;
    public float decorationFlagGermanyPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagGermanyPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagGermanyMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Hongkong
    public float decorationFlagHongkongSelectBuildingVolume = 1.0f;
    public float decorationFlagHongkongBuildBuildingVolume = 1.0f;
    public float decorationFlagHongkongBuildingReadyVolume = 1.0f;
    public float decorationFlagHongkongPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagHongkongPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagHongkongMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Italy
    public float decorationFlagItalySelectBuildingVolume = 1.0f;
    public float decorationFlagItalyBuildBuildingVolume = 1.0f;
    public float decorationFlagItalyBuildingReadyVolume = 1.0f;
    public float decorationFlagItalyPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagItalyPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagItalyMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Japan
    public float decorationFlagJapanSelectBuildingVolume = 1.0f;
    public float decorationFlagJapanBuildBuildingVolume = 1.0f;
    public float decorationFlagJapanBuildingReadyVolume = 1.0f;
    public float decorationFlagJapanPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagJapanPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagJapanMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Korea
    public float decorationFlagKoreaSelectBuildingVolume = 1.0f;
    public float decorationFlagKoreaBuildBuildingVolume = 1.0f;
    public float decorationFlagKoreaBuildingReadyVolume = 1.0f;
    public float decorationFlagKoreaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagKoreaPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagKoreaMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Netherlands
    public float decorationFlagNetherlandsSelectBuildingVolume = 1.0f;
    public float decorationFlagNetherlandsBuildBuildingVolume = 1.0f;
    public float decorationFlagNetherlandsBuildingReadyVolume = 1.0f;
    public float decorationFlagNetherlandsPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagNetherlandsPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagNetherlandsMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Russia
    public float decorationFlagRussiaSelectBuildingVolume = 1.0f;
    public float decorationFlagRussiaBuildBuildingVolume = 1.0f;
    public float decorationFlagRussiaBuildingReadyVolume = 1.0f;
    public float decorationFlagRussiaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagRussiaPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagRussiaMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Singapore
    public float decorationFlagSingaporeSelectBuildingVolume = 1.0f;
    public float decorationFlagSingaporeBuildBuildingVolume = 1.0f;
    public float decorationFlagSingaporeBuildingReadyVolume = 1.0f;
    public float decorationFlagSingaporePositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagSingaporePositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagSingaporeMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Spain
    public float decorationFlagSpainSelectBuildingVolume = 1.0f;
    public float decorationFlagSpainBuildBuildingVolume = 1.0f;
    public float decorationFlagSpainBuildingReadyVolume = 1.0f;
    public float decorationFlagSpainPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagSpainPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagSpainMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Sweden
    public float decorationFlagSwedenSelectBuildingVolume = 1.0f;
    public float decorationFlagSwedenBuildBuildingVolume = 1.0f;
    public float decorationFlagSwedenBuildingReadyVolume = 1.0f;
    public float decorationFlagSwedenPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagSwedenPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagSwedenMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Switzerland
    public float decorationFlagSwitzerlandSelectBuildingVolume = 1.0f;
    public float decorationFlagSwitzerlandBuildBuildingVolume = 1.0f;
    public float decorationFlagSwitzerlandBuildingReadyVolume = 1.0f;
    public float decorationFlagSwitzerlandPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagSwitzerlandPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagSwitzerlandMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Taiwan
    public float decorationFlagTaiwanSelectBuildingVolume = 1.0f;
    public float decorationFlagTaiwanBuildBuildingVolume = 1.0f;
    public float decorationFlagTaiwanBuildingReadyVolume = 1.0f;
    public float decorationFlagTaiwanPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagTaiwanPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagTaiwanMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag Thailand
    public float decorationFlagThailandSelectBuildingVolume = 1.0f;
    public float decorationFlagThailandBuildBuildingVolume = 1.0f;
    public float decorationFlagThailandBuildingReadyVolume = 1.0f;
    public float decorationFlagThailandPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagThailandPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagThailandMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag UK
    public float decorationFlagUKSelectBuildingVolume = 1.0f;
    public float decorationFlagUKBuildBuildingVolume = 1.0f;
    public float decorationFlagUKBuildingReadyVolume = 1.0f;
    public float decorationFlagUKPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagUKPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagUKMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration flag USA
    public float decorationFlagUSASelectBuildingVolume = 1.0f;
    public float decorationFlagUSABuildBuildingVolume = 1.0f;
    public float decorationFlagUSABuildingReadyVolume = 1.0f;
    public float decorationFlagUSAPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFlagUSAPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFlagUSAMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration basketball
    /// <summary>
    /// The non-flag decorations from basketball onward use the same six-field layout as the flags.
    /// Nothing in their fields separates flags from other decorations; only the names do.
    /// </summary>
    public float decorationBasketballSelectBuildingVolume = 1.0f;
    public float decorationBasketballBuildBuildingVolume = 1.0f;
    public float decorationBasketballBuildingReadyVolume = 1.0f;
    public float decorationBasketballPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationBasketballPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationBasketballMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration fountain
    public float decorationFountainSelectBuildingVolume = 1.0f;
    public float decorationFountainBuildBuildingVolume = 1.0f;
    public float decorationFountainBuildingReadyVolume = 1.0f;
    public float decorationFountainPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationFountainPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationFountainMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration lightpost
    public float decorationLightpostSelectBuildingVolume = 1.0f;
    public float decorationLightpostBuildBuildingVolume = 1.0f;
    public float decorationLightpostBuildingReadyVolume = 1.0f;
    public float decorationLightpostPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationLightpostPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationLightpostMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration obelisk
    public float decorationObeliskSelectBuildingVolume = 1.0f;
    public float decorationObeliskBuildBuildingVolume = 1.0f;
    public float decorationObeliskBuildingReadyVolume = 1.0f;
    public float decorationObeliskPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationObeliskPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationObeliskMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration sign 01
    public float decorationSign01SelectBuildingVolume = 1.0f;
    public float decorationSign01BuildBuildingVolume = 1.0f;
    public float decorationSign01BuildingReadyVolume = 1.0f;
    public float decorationSign01PositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationSign01PositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationSign01MoveBuildingVolume = 1.0f;
    #endregion
    #region decoration skeleton
    public float decorationSkeletonSelectBuildingVolume = 1.0f;
    public float decorationSkeletonBuildBuildingVolume = 1.0f;
    public float decorationSkeletonBuildingReadyVolume = 1.0f;
    public float decorationSkeletonPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationSkeletonPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationSkeletonMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration skull
    public float decorationSkullSelectBuildingVolume = 1.0f;
    public float decorationSkullBuildBuildingVolume = 1.0f;
    public float decorationSkullBuildingReadyVolume = 1.0f;
    public float decorationSkullPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationSkullPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationSkullMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration soldier statue
    public float decorationSoldierStatueSelectBuildingVolume = 1.0f;
    public float decorationSoldierStatueBuildBuildingVolume = 1.0f;
    public float decorationSoldierStatueBuildingReadyVolume = 1.0f;
    public float decorationSoldierStatuePositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationSoldierStatuePositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationSoldierStatueMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration toilet
    public float decorationToiletSelectBuildingVolume = 1.0f;
    public float decorationToiletBuildBuildingVolume = 1.0f;
    public float decorationToiletBuildingReadyVolume = 1.0f;
    public float decorationToiletPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationToiletPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationToiletMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration torch
    public float decorationTorchSelectBuildingVolume = 1.0f;
    public float decorationTorchBuildBuildingVolume = 1.0f;
    public float decorationTorchBuildingReadyVolume = 1.0f;
    public float decorationTorchPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationTorchPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationTorchMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration windbag
    public float decorationWindbagSelectBuildingVolume = 1.0f;
    public float decorationWindbagBuildBuildingVolume = 1.0f;
    public float decorationWindbagBuildingReadyVolume = 1.0f;
    public float decorationWindbagPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationWindbagPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationWindbagMoveBuildingVolume = 1.0f;
    #endregion
    #region decoration chicken flag
    /// <summary>
    /// Chicken flag comes after the other decorations rather than beside the country flags. Its
    /// position has no effect on serialization, which goes by name alone.
    /// </summary>
    public float decorationChickenFlagSelectBuildingVolume = 1.0f;
    public float decorationChickenFlagBuildBuildingVolume = 1.0f;
    public float decorationChickenFlagBuildingReadyVolume = 1.0f;
    public float decorationChickenFlagPositioningBuildingCorrectLocationVolume = 1.0f;
    public float decorationChickenFlagPositioningBuildingWrongLocationVolume = 1.0f;
    public float decorationChickenFlagMoveBuildingVolume = 1.0f;
    #endregion
    #endregion
    #endregion

    #region sound fx for each warlord ability building
    /// <summary>
    /// The warlord ability region lists four buildings one after another, with no inner regions:
    /// emp mine, elite barracks, tesla and research center. Emp mine copies the nine-field mine
    /// layout, ending with BuildingActivateInBattle.
    /// </summary>
    public float empMineProjectileExplosionVolume = 1.0f;
    public float empMineDieVolume = 1.0f;
    public float empMineSelectBuildingVolume = 1.0f;
    public float empMineBuildBuildingVolume = 1.0f;
    public float empMineBuildingReadyVolume = 1.0f;
    public float empMinePositioningBuildingCorrectLocationVolume = 1.0f;
    public float empMinePositioningBuildingWrongLocationVolume = 1.0f;
    public float empMineMoveBuildingVolume = 1.0f;
    public float empMineBuildingActivateInBattleVolume = 1.0f;
    /// <summary>
    /// Elite barracks mirrors barracks exactly, the core seven plus UnitReady, but under its own
    /// names. The two therefore never share a saved volume.
    /// </summary>
    public float eliteBarracksDieVolume = 1.0f;
    public float eliteBarracksSelectBuildingVolume = 1.0f;
    public float eliteBarracksBuildBuildingVolume = 1.0f;
    public float eliteBarracksBuildingReadyVolume = 1.0f;
    public float eliteBarracksPositioningBuildingCorrectLocationVolume = 1.0f;
    public float eliteBarracksPositioningBuildingWrongLocationVolume = 1.0f;
    public float eliteBarracksMoveBuildingVolume = 1.0f;
    public float eliteBarracksUnitReadyVolume = 1.0f;
    /// <summary>
    /// Tesla follows the bunker shape: Shoot before the core and no explosion or activation field.
    /// </summary>
    public float teslaShootVolume = 1.0f;
    public float teslaDieVolume = 1.0f;
    public float teslaSelectBuildingVolume = 1.0f;
    public float teslaBuildBuildingVolume = 1.0f;
    public float teslaBuildingReadyVolume = 1.0f;
    public float teslaPositioningBuildingCorrectLocationVolume = 1.0f;
    public float teslaPositioningBuildingWrongLocationVolume = 1.0f;
    public float teslaMoveBuildingVolume = 1.0f;
    /// <summary>
    /// Research center ends the warlord group with only the core seven, the same as technology
    /// center without CardReady.
    /// </summary>
    public float researchCenterDieVolume = 1.0f;
    public float researchCenterSelectBuildingVolume = 1.0f;
    public float researchCenterBuildBuildingVolume = 1.0f;
    public float researchCenterBuildingReadyVolume = 1.0f;
    public float researchCenterPositioningBuildingCorrectLocationVolume = 1.0f;
    public float researchCenterPositioningBuildingWrongLocationVolume = 1.0f;
    public float researchCenterMoveBuildingVolume = 1.0f;
    #endregion

    #region sound fx for each battle card
    #region action
    /// <summary>
    /// Each battle card has a single field, named for what the card produces. Armour, assault,
    /// medic and speed have Activate volumes; artillery strike, emp and nuke have Explosion
    /// volumes. The emp card volume is separate from the emp mine volumes above.
    /// </summary>
    public float armourBattleCardActivateVolume = 1.0f;
    public float artilleryStrikeBattleCardExplosionVolume = 1.0f;
    public float assaultBattleCardActivateVolume = 1.0f;
    public float empBattleCardExplosionVolume = 1.0f;
    public float medicBattleCardActivateVolume = 1.0f;
    public float nukeBattleCardExplosionVolume = 1.0f;
    public float speedBattleCardActivateVolume = 1.0f;
    #endregion
    #region action
    /// <summary>
    /// Dragging a card has one shared volume instead of one per card, unlike the activate and
    /// explosion fields above it.
    /// </summary>
    public float dragBattleCardVolume = 1.0f;
    #endregion
    #endregion

    #region sound fx for each ui element
    /// <summary>
    /// Interface cues have one volume each, with no split by unit or building. They default to 1.0f
    /// like the rest and are saved by name in the same way.
    /// </summary>
    public float battleEndBulletsVolume = 1.0f;
    public float destroyableSelectVolume = 1.0f;
    public float destroyableStartDestructVolume = 1.0f;
    public float destroyableRemovedVolume = 1.0f;
    public float medalFoundVolume = 1.0f;
    public float startBoostVolume = 1.0f;
    public float claimRewardVolume = 1.0f;
    public float unitUpgradeVolume = 1.0f;
    public float rearmMineVolume = 1.0f;
    public float levelUpVolume = 1.0f;
    public float cancelBuildUpgradeOrDestructionVolume = 1.0f;
    public float sellDecorationVolume = 1.0f;
    /// <summary>
    /// The timer has two volumes: one for the regular beep and one for the beep marking the end of
    /// deploy. The final cue can therefore be set louder or quieter than the countdown before it.
    /// </summary>
    public float timerBeepVolume = 1.0f;
    public float timerBeepDeployEndVolume = 1.0f;
    /// <summary>
    /// Scaring a chicken and scaring a penguin are separate volumes even though the events are
    /// parallel, so each can be tuned on its own.
    /// </summary>
    public float scareChickenVolume = 1.0f;
    public float scarePenguinVolume = 1.0f;
    public float removeBuildingVolume = 1.0f;
    /// <summary>
    /// levelUpBigVolume is separate from levelUpVolume, so the two level-up cues are balanced
    /// independently.
    /// </summary>
    public float levelUpBigVolume = 1.0f;
    public float armorUpgradeVolume = 1.0f;
    public float blueprintFoundVolume = 1.0f;
    #endregion

    #region sound for each screen
    /// <summary>
    /// These track locations are private strings with no file extension, and none of them is marked
    /// SerializeField. Unity neither shows nor saves them, so they cannot be changed from the
    /// Inspector and always take these initializer values. Moving or renaming an audio asset means
    /// editing the matching string here, because a string path is not checked when the code
    /// compiles.
    /// </summary>
    private string ownBaseMusic = "Audio/music/AllianceBaseMusic";
    private string attackMusic = "Audio/music/The_Macabre_Full";
    private string attackPlanningMusic = "Audio/music/AllianceBattlePlanning";
    private string victoryMusic = "Audio/music/BattleWonFanfare";
    private string defeatMusic = "Audio/music/BattleLostMusic";
    /// <summary>
    /// The terrain lives in the field name, not in the file name. The Sand variant points at a file
    /// named ambient_new and the Snow variant at ambient_ice. When replacing these assets, search
    /// by the path string rather than by the terrain word.
    /// </summary>
    private string ownBaseAmbientSand = "Audio/SFX/ambient_new";
    private string ownBaseAmbientGrass = "Audio/SFX/ambient_grass";
    private string ownBaseAmbientSnow = "Audio/SFX/ambient_ice";
    #endregion

    #region fade speed
    /// <summary>
    /// Like the paths, the fade speeds are private and unserialized, so only these initializers set
    /// them. The fade-in values are 0.75, 0.25, 0.2, 0.1 and 0.05. In and out speeds are equal at
    /// the Fastest, Fast, Medium and Slow tiers.
    /// </summary>
    private float fadeInSpeedFastest = 0.25f;
    /// <summary>
    /// The FastestThanFastest tier is the largest fade-in value, three times Fastest: 0.75 against
    /// 0.25.
    /// </summary>
    private float fadeInSpeedFastestThanFastest = 0.75f;
    private float fadeInSpeedFast = 0.2f;
    private float fadeInSpeedMedium = 0.1f;
    private float fadeInSpeedSlow = 0.05f;

    private float fadeOutSpeedFastest = 0.25f;
    /// <summary>
    /// The FastestThanFastest fade-out is 0.5, double Fastest's 0.25 rather than triple as on the
    /// fade-in side. It is the only tier where the in and out speeds differ.
    /// </summary>
    private float fadeOutSpeedFastestThanFastest = 0.5f;
    private float fadeOutSpeedFast = 0.2f;
    private float fadeOutSpeedMedium = 0.1f;
    private float fadeOutSpeedSlow = 0.05f;
    #endregion

    #region for random fade out
    /// <summary>
    /// These timing windows are public, so Inspector values saved with the scene replace them. Each
    /// pair reads as a range, so keep the min at or below the max when editing. The first-time
    /// window, 20 to 30, is far shorter than the repeating window that follows it.
    /// </summary>
    public float minTimeToFadeOwnBaseMusicOnFirstTime = 20.0f;
    public float maxTimeToFadeOwnBaseMusicOnFirstTime = 30.0f;
    /// <summary>
    /// The repeating window, 150 to 200, starts at five times the upper bound of the first-time
    /// window (150 against 30). It is also wider: 50 units against 10.
    /// </summary>
    public float minTimeToFadeOwnBaseMusicOn = 150.0f;
    public float maxTimeToFadeOwnBaseMusicOn = 200.0f;
    /// <summary>
    /// The field name is spelled timeBeforeToStartAmbiendFadeIn. Its default is 4.0, and it is
    /// public and serialized like the windows above, so renaming it drops any value saved in the
    /// Inspector unless the old name is preserved.
    /// </summary>
    public float timeBeforeToStartAmbiendFadeIn = 4.0f;
    #endregion
}
