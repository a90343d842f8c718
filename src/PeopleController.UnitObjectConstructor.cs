/*
 * Builds a battle unit's runtime state from its scene object, its UnitBase and the building it
 * follows. It first chooses where the unit's own BattleRandom gets its seed, based on the map
 * mode. It then reads damage, speed, health and shooting figures from GVar for either the enemy
 * base or the player's base, and applies the tutorial and reserve-boost adjustments. After that it
 * caches child transforms found by fixed hierarchy paths, such as muzzles, trail points, rings and
 * projectile points. Several weapon nodes are moved from Part_01 to Wrapper after their children
 * are looked up, so every lookup by a Part_01 path has to come first. Randomized starting values
 * come from the unit's battleRandom, except the idle-move counter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class PeopleController : MonoBehaviour {
    public partial class UnitObject {
            /// <summary>
            /// Every unit begins in the Move state; the constructor does not change it.
            /// </summary>
            private UnitState unitState = UnitState.Move;

            /// <summary>
            /// Base value that the constructor replaces with a draw from 90% to 110% of itself, so
            /// 1.50 becomes something between 1.35 and 1.65 for each unit.
            /// </summary>
            private float makeNewPathCooldown = 1.50f;
            /// <summary>
            /// Cooldown value for changing the point the troops follow; the constructor leaves it
            /// at 10.
            /// </summary>
            private float cooldownToChangeTroopsFollowToPoint = 10;
            /// <summary>
            /// Cooldown value for the health bonus regeneration; the constructor leaves it as
            /// declared.
            /// </summary>
            private float unitHealthBonusRegenarationCooldown = 0.20f;
            /// <summary>
            /// Reference for the first idle-move wait: the constructor draws the starting counter
            /// from 0.75 to 1.75 times this value, which for 8.0 is 6.0 to 14.0.
            /// </summary>
            private float idleMoveCooldown = 8.0f;
            /// <summary>
            /// Turning skip count; the value 1 stays for any unit type not named in the turning
            /// switch near the end of the constructor.
            /// </summary>
            private int smoothTurningSkipFrames = 1;
            /// <summary>
            /// The five playback rates start at 10, but the constructor overwrites all of them with
            /// per-type values from GVar, so the 10s hold only until then.
            /// </summary>
            private int playbackFPSIdle = 10;
            private int playbackFPSMove = 10;
            private int playbackFPSDie = 10;
            private int playbackFPSShoot = 10;
            private int playbackFPSShootWait = 10;
            /// <summary>
            /// Height limit and vertical speed for jumping; the constructor flags Jetpack units as
            /// jumpers but does not change these two values.
            /// </summary>
            private float jumpMaxYPosition = 2.0f;
            private float jumpChangeYSpeed = 6.25f;
            /// <summary>
            /// Trail tints for a hovercraft at rest and in motion; the steady colour is a slightly
            /// dimmed, slightly transparent white, the moving one is opaque white.
            /// </summary>
            private Color hovercraftTrailsSteadyColor = new Color(0.85f, 0.85f, 0.85f, 0.85f);
            private Color hovercraftTrailsMoveColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            /// <summary>
            /// Selection ring tween settings; the max scale factor is also used at construction,
            /// where a player unit's ring starts at 1.5 times its original scale.
            /// </summary>
            private float selectionRingTweenTime = 0.50f;
            private float selectionRingMaxScaleFactor = 1.50f;
            /// <summary>
            /// Opaque red, applied to an enemy's selection ring, which is shown from the start.
            /// </summary>
            private Color enemySelectionRingColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
            /// <summary>
            /// Rotation, scale and colour change rates for the card effect ring, whose scale bounds
            /// and transparent starting colour are prepared in the constructor.
            /// </summary>
            private float cardEffectRingRotateSpeed = 100.0f;
            private float cardEffectRingScaleSpeed = 2.0f;
            private float cardEffectRingChangeColorSpeed = 1.0f;
            /// <summary>
            /// Interpolation factors for hovering movement of aircraft and hovercraft, both 0.5 and
            /// left unchanged by the constructor.
            /// </summary>
            private float aircraftHoveringMoveLerpValue = 0.50f;
            private float hovercraftHoveringMoveLerpValue = 0.50f;
            /// <summary>
            /// Speed value for the dying physics; the constructor leaves it at 2.5.
            /// </summary>
            private float dyingPhysicsSpeed = 2.5f;
            /// <summary>
            /// Flag for hiding the building during resurrection; it starts true and the constructor
            /// does not change it.
            /// </summary>
            private bool isBuildingHidingInResurrection = true;

            /// <summary>
            /// Takes the unit's scene object, its UnitBase, the building it follows with that
            /// building's id, the side it fights on, the player slot used for upgrade lookups and
            /// whether the reserve boost applies. GVar.Instance must already be set up.
            /// ControllerHelper.peopleController is read for player units in HQ modes and for
            /// missile units.
            /// </summary>
            public UnitObject(GameObject unitGameObject, UnitBase unitBase, GameObject buildingToFollow, int buildingToFollowId, bool isEnemy, int slot, bool isReserveBoosted) {
                // In EnemyHq and ReplayHq modes the seed is taken from a shared source instead of
                // a fresh seed. Enemy units draw it from enemyUnitsBattleRandomForSeedRandom over
                // the whole int range, and player units ask the people controller for one.
                if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq ||
                    GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq) {
                    if (isEnemy) {
                        battleRandom = new BattleRandom(enemyUnitsBattleRandomForSeedRandom.Range(Int32.MinValue, Int32.MaxValue));
                    } else {
                        battleRandom = new BattleRandom(ControllerHelper.peopleController.GetRandomSeedFromBattleRandom());
                    }
                } else {
                    // In any other map mode each unit gets a new seed from
                    // BattleRandom.NewRandomSeed.
                    battleRandom = new BattleRandom(BattleRandom.NewRandomSeed());
                }
                // The base in play is cached here; it is used later to resolve building ids and to
                // decide whether a paratrooper drops in.
                currentBase = GVar.Instance.GetCurrentBase();
                this.isEnemy = isEnemy;
                // Per-unit spread of the path cooldown: 1.50 becomes a value from 1.35 to 1.65, so
                // units built together end up with different rebuild intervals.
                makeNewPathCooldown = battleRandom.Range(makeNewPathCooldown * 0.90f, makeNewPathCooldown * 1.10f);
                // The counter starts at an offset from -0.5 to 0.5 instead of zero, which puts
                // each unit's counter at a different point from its neighbours.
                makeNewPathCooldownCounter = battleRandom.Range(-0.50f, 0.50f);
                shootingTargetUnits = new List<ShootingTargetUnit>();
                this.unitGameObject = unitGameObject;
                // Cached transform; every child lookup below is made relative to it.
                unitTransfom = this.unitGameObject.transform;
                unitUnitBase = unitBase;
                this.buildingToFollow = buildingToFollow;
                this.buildingToFollowId = buildingToFollowId;
                // InitTroopsFollowToPoint is skipped when no building controller exists. It runs
                // only after buildingToFollow and its id are stored just above.
                if (ControllerHelper.buildingController != null) {
                    InitTroopsFollowToPoint();
                }
                // Collected before the paratrooper block deactivates Wrapper.
                // GetComponentsInChildren without includeInactive skips objects that are already
                // inactive, so deactivating parts before this line would drop their sprites from
                // the array.
                spriteScripts = this.unitGameObject.GetComponentsInChildren<Sprite3dAnimated>();
                // Enemy damage and health levels come from GVar.Instance.enemyBase with a fixed 1
                // in place of the slot, so the slot argument only affects player units.
                if (isEnemy) {
                    unitDamage = GVar.Instance.GetUnitDamage(unitUnitBase.unitType, GVar.Instance.enemyBase.GetDamageLevelOfUnit(unitBase.unitType, 1));
                    // Speed is read by unit type alone, with no upgrade level, on both sides.
                    moveSpeed = GVar.Instance.GetUnitSpeedAtLevel(unitUnitBase.unitType);
                    health = GVar.Instance.GetUnitHealth(unitBase.unitType, GVar.Instance.enemyBase.GetHealthLevelOfUnit(unitBase.unitType, 1));
                } else {
                    // Player levels are read from the player's base for the given slot, so the
                    // same unit type can have different damage and health in different slots.
                    unitDamage = GVar.Instance.GetUnitDamage(unitUnitBase.unitType, GVar.Instance.GetPlayerBase().GetDamageLevelOfUnit(unitBase.unitType, slot));
                    moveSpeed = GVar.Instance.GetUnitSpeedAtLevel(unitUnitBase.unitType);
                    // The tutorial branch needs a tutorial object, a Started status and the
                    // OwnBaseAttack2 step all at once; any other combination takes the normal
                    // health path.
                    if (GVar.Instance.user.tutorial != null &&
                        GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started &&
                        GVar.Instance.user.tutorial.currentStep == TutorialStep.OwnBaseAttack2) {
                        // Player becomes too strong. This makes it much more fun!
                        health = GVar.Instance.GetUnitHealth(unitBase.unitType, GVar.Instance.GetPlayerBase().GetHealthLevelOfUnit(unitBase.unitType, slot));
                        // Halving happens before originalHealth is copied, so a unit with 200
                        // health gets 100 as both its current and its original health.
                        health *= 0.5f;
                    } else {
                        health = GVar.Instance.GetUnitHealth(unitBase.unitType, GVar.Instance.GetPlayerBase().GetHealthLevelOfUnit(unitBase.unitType, slot));
                    }
                }
                // Damage type, class type and shooting-light factor depend only on unit type, so
                // both sides get the same values and the reserve boost does not touch them.
                unitDamageType = GVar.Instance.GetUnitDamageType(unitUnitBase.unitType);
                // Together the two factors scale the GVar speed by 0.05, so a table speed of 20
                // becomes 1.0 before any reserve boost.
                moveSpeed *= 0.50f;
                //Employ correct dividing number
                moveSpeed *= 0.10f;
                objectClassType = GVar.Instance.GetUnitClassType(unitUnitBase.unitType);
                shootingLightDistanceFactorFromCenter = GVar.Instance.GetUnitShootingLightDistanceFactorFromCenter(unitUnitBase.unitType);
                // originalHealth is copied before the reserve boost, so a boosted unit's health
                // can exceed it. With 100 health and a boost factor of 1.5, health becomes 150
                // while originalHealth stays 100.
                originalHealth = health;
                if (isReserveBoosted) {
                    //If build boosted
                    health *= GVar.Instance.reserveTroopsBoostFactor;
                    // The same factor also scales damage and the already reduced speed; a speed of
                    // 1.0 with a factor of 1.5 gives 1.5.
                    unitDamage *= GVar.Instance.reserveTroopsBoostFactor;
                    moveSpeed *= GVar.Instance.reserveTroopsBoostFactor;
                }
                // This is the only random draw here that uses UnityEngine.Random instead of the
                // unit's battleRandom, so it does not follow the unit's seed. With the 8.0 base,
                // the first wait lands between 6.0 and 14.0.
                idleMoveCooldownCounter = UnityEngine.Random.Range(idleMoveCooldown * 0.75f, idleMoveCooldown * 1.75f);
                // Each lookup uses a fixed path under the unit's transform; FindChild leaves the
                // field null when that child is absent.
                part_01 = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01");
                part_01SpriteChild = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/SpriteChild");
                part_02 = unitTransfom.FindChild("MovingPlane/Wrapper/Part_02");
                part_03 = unitTransfom.FindChild("MovingPlane/Wrapper/Part_03");
                wrapper = unitTransfom.FindChild("MovingPlane/Wrapper");
                shadow = unitTransfom.FindChild("Shadow");
                ruins = unitTransfom.FindChild("Ruins");
                // The card effect ring sits directly under the root as BoostEffectRing; its colour
                // and scale are prepared a few steps below.
                cardEffectRing = unitTransfom.FindChild("BoostEffectRing");
                part_Bomb = unitTransfom.FindChild("MovingPlane/Wrapper/Part_Bomb");
                // The bomb part's sprite script is fetched only when the bomb part exists.
                if (part_Bomb != null) {
                    part_BombSpriteScript = part_Bomb.GetComponent<Sprite3dAnimated>();
                }
                // The ring starts fully transparent, and its original colour is kept. Reading
                // Renderer.material gives this renderer its own material instance, so the change
                // does not tint other objects sharing the material.
                if (cardEffectRing != null && cardEffectRing.GetComponent<Renderer>() != null) {
                    cardEffectRingOriginalColor = cardEffectRing.GetComponent<Renderer>().material.color;
                    cardEffectRingCurrentColor = cardEffectRingOriginalColor;
                    cardEffectRingCurrentColor.a = 0;
                    cardEffectRing.GetComponent<Renderer>().material.color = cardEffectRingCurrentColor;
                }
                // SetVehicleDust runs after the part and ring lookups above, so those fields are
                // already filled when it is called.
                SetVehicleDust();
                if (cardEffectRing != null) {
                    // Scale bounds are 90% and 110% of the ring's scale at construction; a scale
                    // of (2,2,2) gives (1.8,1.8,1.8) and (2.2,2.2,2.2).
                    cardEffectRingMinScale = cardEffectRing.localScale * 0.90f;
                    cardEffectRingMaxScale = cardEffectRing.localScale * 1.10f;
                }
                // All five arrays are created for every unit with 16 slots, one per compass
                // direction in the order of the child names used below: 0 is N, then clockwise in
                // 22.5 degree steps to 15 at NNW. Types that the switch does not fill keep nulls
                // in every slot.
                muzzleSingleBarrelPositions = new Transform[16];
                muzzleDoubleBarrelPositions_01 = new Transform[16];
                muzzleDoubleBarrelPositions_02 = new Transform[16];
                projectilePositions_01 = new Transform[16];
                projectilePositions_02 = new Transform[16];
                // The switch picks which weapon points to cache for each unit type: single barrel,
                // double barrel or projectile. A type missing from every case skips all of these
                // lookups.
                switch (unitUnitBase.unitType) {
                        //
                        // SINGLE BARREL CANNONS
                        //
                    case UnitBase.UnitType.Rifleman:
                    case UnitBase.UnitType.Paratrooper:
                    case UnitBase.UnitType.LightArmouredCar:
                    case UnitBase.UnitType.ArmouredFightingVehicle:
                    case UnitBase.UnitType.MainBattleTank:
                    case UnitBase.UnitType.Jetpack:
                    case UnitBase.UnitType.Hovercraft: {
                            // Muzzle/Muzzle is tried first. From it, parent.parent is the
                            // MuzzleSingleBarrel node, where FireBurst is looked up, and
                            // parent.parent.parent is Part_01, where the jet trail and its
                            // positions are looked up.
                            muzzleSingleBarrel = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/Muzzle/Muzzle");
                            if (muzzleSingleBarrel != null) {
                                isThereMuzzleSingleBarrel = true;
                                if (muzzleSingleBarrel.parent != null && muzzleSingleBarrel.parent.parent != null) {
                                    //Set the fireburst
                                    fireBurst = muzzleSingleBarrel.parent.parent.Find("FireBurst");
                                }
                                //Set the jet trail
                                if (muzzleSingleBarrel.parent != null && muzzleSingleBarrel.parent.parent != null && muzzleSingleBarrel.parent.parent.parent != null) {
                                    // The jet trail's particle system and its render order
                                    // switcher both come from the JetTrail node under Part_01.
                                    Transform t_JetTrail = muzzleSingleBarrel.parent.parent.parent.Find("JetTrail");
                                    if (t_JetTrail != null) {
                                        jetpackTrailParticle = t_JetTrail.GetComponent<ParticleSystem>();
                                        jetpackTrailParticleRenderOrderSwitcher = t_JetTrail.GetComponent<ParticleRenderOrderSwitcher>();
                                        // The flare and smoke switchers are looked up by name only
                                        // when JetTrail has exactly two children.
                                        if (t_JetTrail.childCount == 2) {
                                            jetpackFlareParticleRenderOrderSwitcher = t_JetTrail.Find("flare").GetComponent<ParticleRenderOrderSwitcher>();
                                            jetpackSmokeParticleRenderOrderSwitcher = t_JetTrail.Find("smoke").GetComponent<ParticleRenderOrderSwitcher>();
                                        }
                                        //Check for jet trail positions. Level save support. 
                                        Transform t_JetTrailPositions = muzzleSingleBarrel.parent.parent.parent.Find("JetTrailPositions");
                                        // jetTrailPositions is created whenever JetTrail exists,
                                        // but its slots stay null unless a JetTrailPositions node
                                        // is present as well.
                                        jetTrailPositions = new Transform[16];
                                        //jetTrailPositions is a transform point which is child of another transform point. 
                                        //It is used for orientation fixing for jetpack jet trail. 
                                        if (t_JetTrailPositions != null) {
                                            // The JetTrailPositions node found above only serves
                                            // as a presence check. Each direction is then fetched
                                            // by its full path from the root, in the same N to NNW
                                            // order as the muzzle arrays.
                                            jetTrailPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/N");
                                            jetTrailPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/NNE");
                                            jetTrailPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/NE");
                                            jetTrailPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/ENE");
                                            jetTrailPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/E");
                                            jetTrailPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/ESE");
                                            jetTrailPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/SE");
                                            jetTrailPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/SSE");
                                            jetTrailPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/S");
                                            jetTrailPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/SSW");
                                            jetTrailPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/SW");
                                            jetTrailPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/WSW");
                                            jetTrailPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/W");
                                            jetTrailPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/WNW");
                                            jetTrailPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/NW");
                                            jetTrailPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/JetTrailPositions/NNW");
                                        }
                                    }
                                }
                            } else {
                                // Fallback when there is no Muzzle/Muzzle: the Muzzle/SpriteChild
                                // path is tried, and a hit also sets up the four hover trails. The
                                // sprite script is read from SpriteChild's parent, which is the
                                // Muzzle node.
                                muzzleSingleBarrel = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/Muzzle/SpriteChild");
                                if (muzzleSingleBarrel != null) {
                                    isThereMuzzleSingleBarrel = true;
                                    muzzleSingleBarrelSprite3dAnimated = muzzleSingleBarrel.parent.GetComponent<Sprite3dAnimated>();
                                    if (muzzleSingleBarrelSprite3dAnimated != null) {
                                        isThereMuzzleSingleBarrelSprite3dAnimatedScript = true;
                                    }
                                    //Create hover trail sprite3Danimated objects
                                    hovercraftHoverTrailsSprite3dAnimated = new Sprite3dAnimated[4];
                                    //FrontLeft
                                    Transform t_HoverTrailFrontLeft = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailFrontLeft");
                                    if (t_HoverTrailFrontLeft != null) {
                                        hovercraftHoverTrailsSprite3dAnimated[0] = t_HoverTrailFrontLeft.GetComponent<Sprite3dAnimated>();
                                    }
                                    Transform t_HoverTrailFrontLeftPositions = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailFrontLeftPositions");
                                    // Each corner's position array is created even when its
                                    // positions node is missing; in that case all 16 slots stay
                                    // null.
                                    hovercraftHoverTrailsFrontLeftPositions = new Transform[16];
                                    if (t_HoverTrailFrontLeftPositions != null) {
                                        hovercraftHoverTrailsFrontLeftPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/N");
                                        hovercraftHoverTrailsFrontLeftPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NNE");
                                        hovercraftHoverTrailsFrontLeftPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NE");
                                        hovercraftHoverTrailsFrontLeftPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/ENE");
                                        hovercraftHoverTrailsFrontLeftPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/E");
                                        hovercraftHoverTrailsFrontLeftPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/ESE");
                                        hovercraftHoverTrailsFrontLeftPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SE");
                                        hovercraftHoverTrailsFrontLeftPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SSE");
                                        hovercraftHoverTrailsFrontLeftPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/S");
                                        hovercraftHoverTrailsFrontLeftPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SSW");
                                        hovercraftHoverTrailsFrontLeftPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/SW");
                                        hovercraftHoverTrailsFrontLeftPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/WSW");
                                        hovercraftHoverTrailsFrontLeftPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/W");
                                        hovercraftHoverTrailsFrontLeftPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/WNW");
                                        hovercraftHoverTrailsFrontLeftPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NW");
                                        hovercraftHoverTrailsFrontLeftPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontLeftPositions/NNW");
                                    }
                                    //FrontRight
                                    t_HoverTrailFrontLeft = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailFrontRight");
                                    if (t_HoverTrailFrontLeft != null) {
                                        hovercraftHoverTrailsSprite3dAnimated[1] = t_HoverTrailFrontLeft.GetComponent<Sprite3dAnimated>();
                                    }
                                    Transform t_HoverTrailFrontLeftPositions2 = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailFrontRightPositions");
                                    hovercraftHoverTrailsFrontRightPositions = new Transform[16];
                                    if (t_HoverTrailFrontLeftPositions2 != null) {
                                        hovercraftHoverTrailsFrontRightPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/N");
                                        hovercraftHoverTrailsFrontRightPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NNE");
                                        hovercraftHoverTrailsFrontRightPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NE");
                                        hovercraftHoverTrailsFrontRightPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/ENE");
                                        hovercraftHoverTrailsFrontRightPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/E");
                                        hovercraftHoverTrailsFrontRightPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/ESE");
                                        hovercraftHoverTrailsFrontRightPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SE");
                                        hovercraftHoverTrailsFrontRightPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SSE");
                                        hovercraftHoverTrailsFrontRightPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/S");
                                        hovercraftHoverTrailsFrontRightPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SSW");
                                        hovercraftHoverTrailsFrontRightPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/SW");
                                        hovercraftHoverTrailsFrontRightPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/WSW");
                                        hovercraftHoverTrailsFrontRightPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/W");
                                        hovercraftHoverTrailsFrontRightPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/WNW");
                                        hovercraftHoverTrailsFrontRightPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NW");
                                        hovercraftHoverTrailsFrontRightPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailFrontRightPositions/NNW");
                                    }
                                    //BackRight
                                    t_HoverTrailFrontLeft = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailBackRight");
                                    if (t_HoverTrailFrontLeft != null) {
                                        hovercraftHoverTrailsSprite3dAnimated[2] = t_HoverTrailFrontLeft.GetComponent<Sprite3dAnimated>();
                                    }
                                    Transform t_HoverTrailFrontLeftPositions3 = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailBackRightPositions");
                                    hovercraftHoverTrailsBackRightPositions = new Transform[16];
                                    if (t_HoverTrailFrontLeftPositions3 != null) {
                                        hovercraftHoverTrailsBackRightPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/N");
                                        hovercraftHoverTrailsBackRightPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NNE");
                                        hovercraftHoverTrailsBackRightPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NE");
                                        hovercraftHoverTrailsBackRightPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/ENE");
                                        hovercraftHoverTrailsBackRightPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/E");
                                        hovercraftHoverTrailsBackRightPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/ESE");
                                        hovercraftHoverTrailsBackRightPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SE");
                                        hovercraftHoverTrailsBackRightPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SSE");
                                        hovercraftHoverTrailsBackRightPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/S");
                                        hovercraftHoverTrailsBackRightPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SSW");
                                        hovercraftHoverTrailsBackRightPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/SW");
                                        hovercraftHoverTrailsBackRightPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/WSW");
                                        hovercraftHoverTrailsBackRightPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/W");
                                        hovercraftHoverTrailsBackRightPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/WNW");
                                        hovercraftHoverTrailsBackRightPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NW");
                                        hovercraftHoverTrailsBackRightPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackRightPositions/NNW");
                                    }
                                    //BackLeft
                                    t_HoverTrailFrontLeft = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailBackLeft");
                                    if (t_HoverTrailFrontLeft != null) {
                                        hovercraftHoverTrailsSprite3dAnimated[3] = t_HoverTrailFrontLeft.GetComponent<Sprite3dAnimated>();
                                    }
                                    Transform t_HoverTrailFrontLeftPositions4 = muzzleSingleBarrel.parent.parent.parent.Find("HoverTrailBackLeftPositions");
                                    hovercraftHoverTrailsBackLeftPositions = new Transform[16];
                                    if (t_HoverTrailFrontLeftPositions4 != null) {
                                        hovercraftHoverTrailsBackLeftPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/N");
                                        hovercraftHoverTrailsBackLeftPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NNE");
                                        hovercraftHoverTrailsBackLeftPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NE");
                                        hovercraftHoverTrailsBackLeftPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/ENE");
                                        hovercraftHoverTrailsBackLeftPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/E");
                                        hovercraftHoverTrailsBackLeftPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/ESE");
                                        hovercraftHoverTrailsBackLeftPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SE");
                                        hovercraftHoverTrailsBackLeftPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SSE");
                                        hovercraftHoverTrailsBackLeftPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/S");
                                        hovercraftHoverTrailsBackLeftPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SSW");
                                        hovercraftHoverTrailsBackLeftPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/SW");
                                        hovercraftHoverTrailsBackLeftPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/WSW");
                                        hovercraftHoverTrailsBackLeftPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/W");
                                        hovercraftHoverTrailsBackLeftPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/WNW");
                                        hovercraftHoverTrailsBackLeftPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NW");
                                        hovercraftHoverTrailsBackLeftPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/HoverTrailBackLeftPositions/NNW");
                                    }
                                }
                            }
                            // These lookups use paths under Part_01, so they must run before the
                            // reparenting just below. That step moves MuzzleSingleBarrel out of
                            // Part_01, and afterwards these paths would no longer resolve.
                            muzzleSingleBarrelPositions[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_N");
                            muzzleSingleBarrelPositions[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_NNE");
                            muzzleSingleBarrelPositions[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_NE");
                            muzzleSingleBarrelPositions[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_ENE");
                            muzzleSingleBarrelPositions[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_E");
                            muzzleSingleBarrelPositions[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_ESE");
                            muzzleSingleBarrelPositions[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_SE");
                            muzzleSingleBarrelPositions[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_SSE");
                            muzzleSingleBarrelPositions[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_S");
                            muzzleSingleBarrelPositions[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_SSW");
                            muzzleSingleBarrelPositions[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_SW");
                            muzzleSingleBarrelPositions[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_WSW");
                            muzzleSingleBarrelPositions[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_W");
                            muzzleSingleBarrelPositions[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_WNW");
                            muzzleSingleBarrelPositions[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_NW");
                            muzzleSingleBarrelPositions[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleSingleBarrel/MuzzlePosition_NNW");
                            // muzzleSingleBarrel.parent.parent is the MuzzleSingleBarrel node, and
                            // this moves it from Part_01 to Wrapper. The parent setter keeps its
                            // world position, so it stays in place now and from then on follows
                            // Wrapper instead of Part_01.
                            if (wrapper != null && muzzleSingleBarrel != null) {
                                muzzleSingleBarrel.parent.parent.parent = wrapper;
                            }
                            // The ground shooting light sits under the root. Its local position at
                            // construction is saved, and the flag records that the light exists.
                            shootingLightGroundSingleBarrel = unitTransfom.FindChild("ShootingLightGroundSingleBarrel");
                            if (shootingLightGroundSingleBarrel != null) {
                                shootingLightGroundSingleBarrelOriginalLocalPosition = shootingLightGroundSingleBarrel.localPosition;
                                isThereShootingLightGroundSingleBarrel = true;
                            }
                            break;
                        }
                        //
                        // DOUBLE BARREL CANNONS
                        //
                    case UnitBase.UnitType.AttackHelicopter:
                    case UnitBase.UnitType.Drone: {
                            // useDoubleBarrel is set for these types even when neither muzzle is
                            // found. isThereMuzzleDoubleBarrel becomes true if either barrel
                            // exists, while the _01 and _02 flags track each barrel separately.
                            useDoubleBarrel = true;
                            muzzleDoubleBarrel_01 = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/Muzzle/Muzzle");
                            if (muzzleDoubleBarrel_01 != null) {
                                isThereMuzzleDoubleBarrel = true;
                                isThereMuzzleDoubleBarrel_01 = true;
                            }
                            // As with the single barrel, the position paths for barrel 1 are read
                            // before its MuzzleDoubleBarrel_01 node is moved under Wrapper.
                            muzzleDoubleBarrelPositions_01[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_N");
                            muzzleDoubleBarrelPositions_01[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_NNE");
                            muzzleDoubleBarrelPositions_01[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_NE");
                            muzzleDoubleBarrelPositions_01[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_ENE");
                            muzzleDoubleBarrelPositions_01[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_E");
                            muzzleDoubleBarrelPositions_01[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_ESE");
                            muzzleDoubleBarrelPositions_01[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_SE");
                            muzzleDoubleBarrelPositions_01[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_SSE");
                            muzzleDoubleBarrelPositions_01[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_S");
                            muzzleDoubleBarrelPositions_01[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_SSW");
                            muzzleDoubleBarrelPositions_01[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_SW");
                            muzzleDoubleBarrelPositions_01[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_WSW");
                            muzzleDoubleBarrelPositions_01[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_W");
                            muzzleDoubleBarrelPositions_01[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_WNW");
                            muzzleDoubleBarrelPositions_01[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_NW");
                            muzzleDoubleBarrelPositions_01[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_01/MuzzlePosition_NNW");
                            if (wrapper != null && muzzleDoubleBarrel_01 != null) {
                                muzzleDoubleBarrel_01.parent.parent.parent = wrapper;
                            }
                            // Barrel 2 repeats the same steps under MuzzleDoubleBarrel_02: muzzle
                            // lookup, flags, positions, then the move to Wrapper.
                            muzzleDoubleBarrel_02 = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/Muzzle/Muzzle");
                            if (muzzleDoubleBarrel_02 != null) {
                                isThereMuzzleDoubleBarrel = true;
                                isThereMuzzleDoubleBarrel_02 = true;
                            }
                            muzzleDoubleBarrelPositions_02[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_N");
                            muzzleDoubleBarrelPositions_02[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_NNE");
                            muzzleDoubleBarrelPositions_02[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_NE");
                            muzzleDoubleBarrelPositions_02[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_ENE");
                            muzzleDoubleBarrelPositions_02[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_E");
                            muzzleDoubleBarrelPositions_02[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_ESE");
                            muzzleDoubleBarrelPositions_02[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_SE");
                            muzzleDoubleBarrelPositions_02[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_SSE");
                            muzzleDoubleBarrelPositions_02[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_S");
                            muzzleDoubleBarrelPositions_02[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_SSW");
                            muzzleDoubleBarrelPositions_02[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_SW");
                            muzzleDoubleBarrelPositions_02[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_WSW");
                            muzzleDoubleBarrelPositions_02[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_W");
                            muzzleDoubleBarrelPositions_02[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_WNW");
                            muzzleDoubleBarrelPositions_02[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_NW");
                            muzzleDoubleBarrelPositions_02[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/MuzzleDoubleBarrel_02/MuzzlePosition_NNW");
                            if (wrapper != null && muzzleDoubleBarrel_02 != null) {
                                muzzleDoubleBarrel_02.parent.parent.parent = wrapper;
                            }
                            // The double-barrel ground light is cached the same way as the
                            // single-barrel one: its original local position is saved and a flag
                            // marks that it exists.
                            shootingLightGroundDoubleBarrel = unitTransfom.FindChild("ShootingLightGroundDoubleBarrel");
                            if (shootingLightGroundDoubleBarrel != null) {
                                shootingLightGroundDoubleBarrelOriginalLocalPosition = shootingLightGroundDoubleBarrel.localPosition;
                                isThereShootingLightGroundDoubleBarrel = true;
                            }
                            break;
                        }
                        //
                        // PROJECTILE CANNONS
                        //
                    case UnitBase.UnitType.Grenadier:
                    case UnitBase.UnitType.MissileTrooper:
                    case UnitBase.UnitType.MissileTank:
                    case UnitBase.UnitType.Gunship: {
                            // All 16 projectile points sit under the Projectile node, which is
                            // moved under Wrapper right after, so every path lookup has to come
                            // before that move.
                            projectilePositions_01[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_N");
                            projectilePositions_01[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_NNE");
                            projectilePositions_01[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_NE");
                            projectilePositions_01[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_ENE");
                            projectilePositions_01[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_E");
                            projectilePositions_01[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_ESE");
                            projectilePositions_01[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_SE");
                            projectilePositions_01[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_SSE");
                            projectilePositions_01[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_S");
                            projectilePositions_01[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_SSW");
                            projectilePositions_01[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_SW");
                            projectilePositions_01[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_WSW");
                            projectilePositions_01[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_W");
                            projectilePositions_01[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_WNW");
                            projectilePositions_01[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_NW");
                            projectilePositions_01[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile/ProjectilePosition_NNW");
                            // Only the N point is checked before the move.
                            // projectilePositions_01[0].parent.parent assigns the parent of the
                            // Projectile node, not of the point itself.
                            if (wrapper != null && projectilePositions_01[0] != null) {
                                projectilePositions_01[0].parent.parent = wrapper;
                            }
                            // The second set under Projectile_02 follows the same order. A prefab
                            // without that node leaves all 16 slots null and skips the move.
                            projectilePositions_02[0] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_N");
                            projectilePositions_02[1] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_NNE");
                            projectilePositions_02[2] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_NE");
                            projectilePositions_02[3] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_ENE");
                            projectilePositions_02[4] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_E");
                            projectilePositions_02[5] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_ESE");
                            projectilePositions_02[6] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_SE");
                            projectilePositions_02[7] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_SSE");
                            projectilePositions_02[8] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_S");
                            projectilePositions_02[9] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_SSW");
                            projectilePositions_02[10] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_SW");
                            projectilePositions_02[11] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_WSW");
                            projectilePositions_02[12] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_W");
                            projectilePositions_02[13] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_WNW");
                            projectilePositions_02[14] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_NW");
                            projectilePositions_02[15] = unitTransfom.FindChild("MovingPlane/Wrapper/Part_01/Projectile_02/ProjectilePosition_NNW");
                            if (wrapper != null && projectilePositions_02[0] != null) {
                                projectilePositions_02[0].parent.parent = wrapper;
                            }
                            break;
                        }
                }
                // Only the three missile types take the people controller's troopMissile as their
                // projectile. Grenadier caches projectile points, but isThereProjectile is not set
                // here for it.
                if (unitUnitBase.unitType == UnitBase.UnitType.MissileTrooper || unitUnitBase.unitType == UnitBase.UnitType.MissileTank || unitUnitBase.unitType == UnitBase.UnitType.Gunship) {
                    projectile = ControllerHelper.peopleController.troopMissile;
                    if (projectile != null) {
                        isThereProjectile = true;
                    }
                }
                // HideMuzzleFlames runs after all the muzzle lookups in the switch, so the muzzle
                // fields are already set when it is called.
                HideMuzzleFlames();
                // The selection ring is looked for under the root first, then under Wrapper.
                selectionRing = unitTransfom.FindChild("SelectionRing");
                if (selectionRing == null) {
                    selectionRing = unitTransfom.FindChild("MovingPlane/Wrapper/SelectionRing");
                }
                // A player unit's ring is scaled to 1.5 times its original scale and hidden, so
                // (1,1,1) becomes (1.5,1.5,1.5). An enemy's ring keeps its scale, is shown and is
                // tinted red on its own material instance. Nothing happens unless the ring has a
                // Renderer.
                if (selectionRing != null && selectionRing.GetComponent<Renderer>() != null) {
                    selectionRingOriginalScale = selectionRing.localScale;
                    if (!isEnemy) {
                        selectionRing.localScale = selectionRingOriginalScale * selectionRingMaxScaleFactor;
                    }
                    if (!isEnemy) {
                        selectionRing.GetComponent<Renderer>().enabled = false;
                    } else {
                        selectionRing.GetComponent<Renderer>().enabled = true;
                        selectionRing.GetComponent<Renderer>().material.color = enemySelectionRingColor;
                    }
                }
                // GVar.Instance.GUITarget gives the child path used as this unit's GUI target
                // point.
                guiTargetPoint = unitTransfom.FindChild(GVar.Instance.GUITarget);
                if (!isEnemy) {
                    //Only Troop Units (No Enemys or Buildings) have to prepare themselvest to shoot at buildings.
                    //Get building shooting target areas
                    buildingAreas = GameObject.FindGameObjectsWithTag("BuildingArea");
                    for (int b = 0; b < buildingAreas.Length; b++) {
                        if (buildingAreas[b] != null && buildingAreas[b].transform.parent != null) {
                            if (buildingAreas[b].transform.parent.CompareTag("NoShootingTarget")) {
                                buildingAreas[b] = null;
                            }
                        }
                    }
                    // Each building id is parsed from the parent name of its area, after
                    // StringHelper.RemoveLetters. Nulled areas, and areas without a parent, get
                    // -1.
                    buildingIds = new int[buildingAreas.Length];
                    for (int b = 0; b < buildingAreas.Length; b++) {
                        if (buildingAreas[b] != null && buildingAreas[b].transform.parent != null) {
                            buildingIds[b] = StringHelper.GetInt(StringHelper.RemoveLetters(buildingAreas[b].transform.parent.name));
                        } else {
                            buildingIds[b] = -1;
                        }
                    }
                    // buildingBases matches buildingIds slot for slot and is looked up on the base
                    // cached earlier. A -1 slot holds whatever GetBuildingWithId returns for -1.
                    buildingBases = new BuildingBase[buildingIds.Length];
                    for (int b = 0; b < buildingIds.Length; b++) {
                        buildingBases[b] = currentBase.GetBuildingWithId(buildingIds[b]);
                    }
                } else {
                    // Enemy units are marked as leaders; for player units isLeader is not set by
                    // the constructor.
                    isLeader = true;
                }
                // Shooting figures are read per unit type from GVar for both sides and, unlike
                // damage and health, take no upgrade level.
                shootingCooldownTimeBetweenShots = GVar.Instance.GetUnitShootingCooldownBetweenShots(unitUnitBase.unitType);
                repeatingFireShotsCount = GVar.Instance.GetUnitRepeatingFireShotsCount(unitUnitBase.unitType);
                shootingCooldownTimeBetweenRepeatingFire = GVar.Instance.GetUnitShootingCooldownBetweenRepeatingFire(unitUnitBase.unitType);
                shootingDistance = GVar.Instance.GetUnitShootingDistance(unitUnitBase.unitType);
                areaDamageRadius = GVar.Instance.GetUnitAreaDamageRadius(unitUnitBase.unitType);
                // Each weapon kind gets its own starting between-shots counter, drawn from 20% to
                // 80% of the cooldown; a 2.0 cooldown gives 0.4 to 1.6. The random-cooldown fields
                // start at the full cooldown, and the repeating-fire counters start at the full
                // repeating-fire cooldown with no randomizing.
                singleBarrelCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownTimeBetweenShots * 0.20f, shootingCooldownTimeBetweenShots * 0.80f);
                singleBarrelRandomCooldownTimeBetweenShots = shootingCooldownTimeBetweenShots;
                singleBarrelCooldownCounterBetweenRepeatingFire = shootingCooldownTimeBetweenRepeatingFire;
                singleBarrelRandomCooldownTimeBetweenRepeatingFire = singleBarrelCooldownCounterBetweenRepeatingFire;
                // Double barrel and projectile counters take separate draws from battleRandom, so
                // their starting points are independent of the single barrel's.
                doubleBarrelCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownTimeBetweenShots * 0.20f, shootingCooldownTimeBetweenShots * 0.80f);
                doubleBarrelRandomCooldownTimeBetweenShots = shootingCooldownTimeBetweenShots;
                doubleBarrelCooldownCounterBetweenRepeatingFire = shootingCooldownTimeBetweenRepeatingFire;
                doubleBarrelRandomCooldownTimeBetweenRepeatingFire = doubleBarrelCooldownCounterBetweenRepeatingFire;
                projectileCooldownCounterBetweenShots = battleRandom.Range(shootingCooldownTimeBetweenShots * 0.20f, shootingCooldownTimeBetweenShots * 0.80f);
                projectileRandomCooldownTimeBetweenShots = shootingCooldownTimeBetweenShots;
                projectileCooldownCounterBetweenRepeatingFire = shootingCooldownTimeBetweenRepeatingFire;
                projectileRandomCooldownTimeBetweenRepeatingFire = projectileCooldownCounterBetweenRepeatingFire;
                // Only units of the Aircraft class type count as airborne. isHover is set to false
                // here for every type, and only Jetpack is flagged as a jumper.
                isAirborne = false;
                if (objectClassType == Base.ObjectClassType.Aircraft) {
                    isAirborne = true;
                }
                isHover = false;
                isJumper = false;
                if (unitUnitBase.unitType == UnitBase.UnitType.Jetpack) {
                    isJumper = true;
                }
                // Both hovering timers start at random points from 0 to 10, so aircraft built at
                // the same moment are out of phase.
                aircraftHoveringRotationTimer = battleRandom.Range(0f, 10f);
                aircraftHoveringMoveTimer = battleRandom.Range(0f, 10f);
                // Per-type animation rates from GVar replace the field defaults of 10.
                playbackFPSIdle = GVar.Instance.GetUnitAnimationPlaybackFPSIdle(unitUnitBase.unitType);
                playbackFPSMove = GVar.Instance.GetUnitAnimationPlaybackFPSMove(unitUnitBase.unitType);
                playbackFPSDie = GVar.Instance.GetUnitAnimationPlaybackFPSDie(unitUnitBase.unitType);
                playbackFPSShoot = GVar.Instance.GetUnitAnimationPlaybackFPSShoot(unitUnitBase.unitType);
                playbackFPSShootWait = GVar.Instance.GetUnitAnimationPlaybackFPSShootWait(unitUnitBase.unitType);
                // Helicopters, drones and the two tanks skip 2 frames, and gunships and hovercraft
                // skip 4. Every other type keeps the field default of 1.
                switch (unitUnitBase.unitType) {
                    case UnitBase.UnitType.AttackHelicopter:
                    case UnitBase.UnitType.Drone:
                        smoothTurningSkipFrames = 2;
                        break;
                    case UnitBase.UnitType.Gunship:
                        smoothTurningSkipFrames = 4;
                        break;
                    case UnitBase.UnitType.MainBattleTank:
                    case UnitBase.UnitType.MissileTank:
                        smoothTurningSkipFrames = 2;
                        break;
                    case UnitBase.UnitType.Hovercraft:
                        smoothTurningSkipFrames = 4;
                        break;
                    default:
                        break;
                }
                // Paratroopers drop in only when the cached base is the enemy base. Each one gets
                // a delay from 0.0 to 0.4 and a landing speed factor from 0.8 to 1.2, and starts
                // with Wrapper and Shadow inactive.
                if (unitUnitBase.unitType == UnitBase.UnitType.Paratrooper && currentBase == GVar.Instance.enemyBase) {
                    paratrooperDelay = battleRandom.Range(0.0f, 0.4f);
                    paratrooperLandingSpeed = battleRandom.Range(0.8f, 1.2f);
                    if (wrapper != null) {
                        wrapper.gameObject.SetActive(false);
                    }
                    if (shadow != null) {
                        shadow.gameObject.SetActive(false);
                    }
                    // Transform lookups still find children of the now inactive Wrapper, so the
                    // parachute part is found after Wrapper has been deactivated.
                    paratrooperParachute = wrapper.FindChild("Part_Parachute");
                }
                //cardEffectRing is used for battle in HQ.
                //Unit becomes stronger when placed to battlefield.
                if (!isEnemy && cardEffectRing != null &&
                    (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq ||
                    GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)) {
                    // shouldCheckBattleCards is set only for player units that have a card effect
                    // ring, and only in EnemyHq or ReplayHq mode; otherwise the constructor leaves
                    // it unchanged.
                    shouldCheckBattleCards = true;
                }
        }
    }
}
