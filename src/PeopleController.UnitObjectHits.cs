/*
 * Handles hits and state changes for one unit: EMP stuns on some vehicle types, damage from a
 * building, a unit or a battle card, death effects, reset, battle-end idling and regrouping around
 * a follow point. TakeHit works in two stages. It first computes one damage figure from whichever
 * shooter is given, then applies boosts, bonuses, armour and reductions in a fixed order. It then
 * subtracts that from health and, once health reaches zero, runs the death handling. Death
 * handling sets unitState to Dead, which makes later hits skip damage. Infantry get a knockback
 * tween target stored in the dyingPhysics fields, while other units explode and hide their parts.
 * ResetUnit later restores health, state and visible parts.
 */
using UnityEngine;

/// <summary>
/// People controller.
/// </summary>
public partial class PeopleController : MonoBehaviour
{
	public partial class UnitObject
	{
		/// <summary>
		/// Only live units of four vehicle types react. One value from GetBuildingDamage, for the
		/// EMP building's type and level, is stored as unitEMPEndDelay and also passed to Destroy
		/// as the particle's lifetime in seconds, so the stun delay and the effect share one
		/// number.
		/// </summary>
		public void TakeEMPHit(BuildingBase buildingBase)
		{
			if(unitState != UnitState.Dead)
			{
				if(unitUnitBase.unitType == UnitBase.UnitType.LightArmouredCar ||
					unitUnitBase.unitType == UnitBase.UnitType.ArmouredFightingVehicle ||
					unitUnitBase.unitType == UnitBase.UnitType.BombRobot || 
					unitUnitBase.unitType == UnitBase.UnitType.MissileTank)
				{
					isUnitEMPOn = true;
					unitEMPEndDelay = GVar.Instance.GetBuildingDamage(buildingBase.buildingType,
						buildingBase.level);
					
					// Each muzzle renderer is checked for null on its own, so a unit holding any
					// subset of the three barrel objects is handled.
					if(muzzleSingleBarrel != null && muzzleSingleBarrel.GetComponent<Renderer>() != null)
					{
						muzzleSingleBarrel.GetComponent<Renderer>().enabled = false;
					}
					
					if(muzzleDoubleBarrel_01 != null && muzzleDoubleBarrel_01.GetComponent<Renderer>() != null)
					{
						muzzleDoubleBarrel_01.GetComponent<Renderer>().enabled = false;
					}
					
					if(muzzleDoubleBarrel_02 != null && muzzleDoubleBarrel_02.GetComponent<Renderer>() != null)
					{
						muzzleDoubleBarrel_02.GetComponent<Renderer>().enabled = false;
					}
					
					// The renderer here is not null-checked, so
					// isThereShootingLightGroundSingleBarrel must only be true when that light
					// object exists.
					if(isThereShootingLightGroundSingleBarrel)
					{
						shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
					}
					
					// The effect spawns 0.5 units behind part_01, opposite its forward vector, and
					// keeps the prefab's own rotation rather than the unit's.
					if(part_01 != null && ControllerHelper.particleManager.empEffectOnUnitPrefab != null)
					{
						empParticle = GameObject.Instantiate(ControllerHelper.
							particleManager.empEffectOnUnitPrefab,
							part_01.position + -part_01.forward * 0.5f,
							ControllerHelper.particleManager.empEffectOnUnitPrefab.transform.rotation) as GameObject;
						
						if(empParticle != null)
						{
							GameObject.Destroy(empParticle, GVar.Instance.GetBuildingDamage(
								buildingBase.buildingType, buildingBase.level));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The damage source is picked in order: building if non-null, else unit, else the battle
		/// card given by cardType. damageReduction of -1 means no reduction.
		/// lightningBoltSingleTimeCounter matters only for a single-target Tesla. Damage that comes
		/// out zero or less changes no health.
		/// </summary>
		public void TakeHit(BuildingBase buildingBase, UnitBase unitBase, Direction direction,
			InGameGUIController inGameGUIController, float damageBonus, 
			BattleCardBase.CardType cardType = BattleCardBase.CardType.NONE,
			float damageReduction = -1, float lightningBoltSingleTimeCounter = 0)
		{
			float damageWithArmourBonus = 0;
			
			if(buildingBase != null)
			{
				float damage = GVar.Instance.
					GetBuildingDamage(buildingBase.buildingType, buildingBase.level);
				
				// A Tesla with singleOrMultipleFlag false drops the flat building damage and uses
				// a value derived from how long the bolt has fired, together with its
				// single-target damage and factor.
				if(buildingBase.buildingType == Base.BuildingType.Tesla &&
					((Tesla)buildingBase).singleOrMultipleFlag == false)
				{
					damage = Functions.GetTeslaDamageFromShootingTimeCounter(
						lightningBoltSingleTimeCounter, GVar.Instance.
						GetBuildingSingleTargetDamage(buildingBase.buildingType,
						buildingBase.level),
						GVar.Instance.
						GetBuildingSingleTargetDamageFactor(buildingBase.buildingType,
						buildingBase.level));
				}
				
				// The building boost replaces the factor of 1, and the defence blueprint adds
				// bonusFactor percent on top. With a boost factor of 1.5 and a bonus of 20, the
				// result is 1.5 + 0.2 = 1.7. With no building boost, the same bonus gives 1.2.
				float damageBoostFactor = 1;
				if(buildingBase.IsBoostActive() == true)
				{
					damageBoostFactor = GVar.Instance.defenceBuildingDamageBoostFactor;
				}
				
				// The defence blueprint is applied only when this unit is not flagged isEnemy.
				if(isEnemy == false)
				{
					if(GVar.Instance.battleController.
						IsBluePrintBoostOn(BlueprintBonusType.DefenceBoost) == true)
					{
						BlueprintBoost blueprintBoost = GVar.Instance.user.
							GetBlueprintBoostData(BlueprintBonusType.DefenceBoost);
						if(blueprintBoost != null)
						{
							damageBoostFactor += blueprintBoost.bonusFactor * 0.01f;
						}
					}
				}
				
				// The factor is applied only above 1, so a configured factor below 1 never weakens
				// building damage.
				if(damageBoostFactor > 1)
				{
					damage *= damageBoostFactor;
				}
				
				// The boosted damage is converted by matching the building's damage type against
				// this unit's objectClassType.
				damageWithArmourBonus = GVar.Instance.
					GetDamageFromShooterDamageTypeAndTargetObjectType(
					damage,
					GVar.Instance.GetBuildingDamageType(
					buildingBase.buildingType),
					objectClassType);
				
				// ATGun and SniperTower hits are halved after the type conversion.
				if(buildingBase.buildingType == Base.BuildingType.ATGun ||
					buildingBase.buildingType == Base.BuildingType.SniperTower)
				{
					// this fix is for killing jet quicker
					damageWithArmourBonus *= 0.5f;
				}
			}
			else if(unitBase != null)
			{
				// Unit shooters use damage for their type at GetUnitDamageLevel(), converted by
				// damage type against this target's class.
				damageWithArmourBonus = GVar.Instance.
					GetDamageFromShooterDamageTypeAndTargetObjectType(GVar.Instance.
					GetUnitDamage(unitBase.unitType,
					unitBase.GetUnitDamageLevel()),
					GVar.Instance.GetUnitDamageType(unitBase.unitType),
					objectClassType);
				
				// These four shooter types are halved before the attack blueprint, so a 100-point
				// hit becomes 50 and then 62.5 with a 25% bonus.
				if(unitBase.unitType == UnitBase.UnitType.Drone ||
					unitBase.unitType == UnitBase.UnitType.AttackHelicopter ||
					unitBase.unitType == UnitBase.UnitType.Gunship ||
					unitBase.unitType == UnitBase.UnitType.MissileTank)
				{
					// this fix is for killing jet quicker
					damageWithArmourBonus *= 0.5f;
				}
				
				// The attack blueprint scales damage only when the target is flagged isEnemy. For
				// example, 80 damage with a bonusFactor of 25 gives 80 × 1.25 = 100.
				if(isEnemy == true)
				{
					if(GVar.Instance.battleController.
						IsBluePrintBoostOn(BlueprintBonusType.AttackBoost) == true)
					{
						BlueprintBoost blueprintBoost = GVar.Instance.user.
							GetBlueprintBoostData(BlueprintBonusType.AttackBoost);
						if(blueprintBoost != null)
						{
							damageWithArmourBonus *= 1 + 0.01f *
								blueprintBoost.bonusFactor;
						}
					}
				}
			}
			else if(unitBase == null && buildingBase == null)
			{
				// With no shooter, damage is the card's effect value at the player's current level
				// for that card.
				damageWithArmourBonus = GVar.Instance.
					GetBattleCardEffectValue(cardType, GVar.Instance.GetPlayerBase().
					GetBattleCardLevel(cardType));
				
				// check for artillery strike
				if(cardType == BattleCardBase.CardType.ArtilleryStrike)
				{
					// Artillery damage is split evenly across the shells. A card value of 300 with
					// 6 shells gives 50 per hit.
					damageWithArmourBonus *= 1.0f / GVar.Instance.artilleryStrikeShellCount;
				}
			}
			
			// Here are flexible damage bonuses (not only building/unit bonuses)
			if(damageBonus > 0.0f)
			{
				// damageBonus is a fraction, so 0.25 turns 40 into 50. Zero or negative values are
				// ignored.
				damageWithArmourBonus *= 1.0f + damageBonus;
			}
			
			// check armour card bonus (for units)
			if(isUnitArmourBonusOn == true)
			{
				// unitArmourBonus is the fraction of damage absorbed: 0.3 turns 50 into 35. A
				// bonus above 1 would go negative, hence the clamp to zero.
				damageWithArmourBonus *= 1.0f - unitArmourBonus;
				
				if(damageWithArmourBonus < 0)
				{
					damageWithArmourBonus = 0;
				}
			}
			
			// check reduce damage option (by lightning call card)
			if(damageReduction >= 0)
			{
				// damageReduction multiplies rather than subtracts. A value of 0 cancels the hit
				// entirely and sends control to the else branch below.
				damageWithArmourBonus *= damageReduction;
			}
			
			// Only positive damage on a live unit reaches health. Zero damage, such as a fully
			// absorbed or cancelled hit, only refreshes the bar further down.
			if(damageWithArmourBonus > 0)
			{
				if(unitState != UnitState.Dead)
				{
					// The debug popup shows the final figure after every modifier above.
					if(BuildHelper.useHitDamageDebug == true)
					{
						ControllerHelper.inGameGUIController.DebugHitDamage(
							damageWithArmourBonus.ToString(),
							guiTargetPoint.position,
							GUIHelper.debugHitColor,
							GUIHelper.debugHitEndAlpha,
							GUIHelper.debugHitDuration,
							0);
					}
					
					// Health can drop below zero here. Only the <= 0 check below reacts to that.
					health -= damageWithArmourBonus;
					
					if(inGameGUIController != null)
					{
						// The slot flash is looked up through the player base's slot for this
						// unit's id.
						inGameGUIController.battleSubMenu.ShowTakingHitEffectInSlot(
							GVar.Instance.GetPlayerBase().GetUnitSlotIdFromUnitId(unitUnitBase.id));
					}
					
					if(inGameGUIController != null && guiTargetPoint != null
						&& unitState != UnitState.Dead)
					{
						// The bar fill is the fraction health / originalHealth, with the armour
						// flag passed so the bar can reflect it.
						inGameGUIController.SetupBarToUnit(guiTargetPoint,
							unitUnitBase, isUnitArmourBonusOn,
							health / originalHealth);
					}
					
					// Death handling runs once health is at or below zero. Infantry other than
					// Jetpack take the knockback path, and everything else takes the explosion
					// path.
					if(health <= 0)
					{
						// do drone, bomb robot and jet kamikaze effects here
						if(unitUnitBase.unitType == UnitBase.UnitType.BombRobot)
						{
							// for drone, goliath, bomb robot
							ControllerHelper.buildingController.TakeAreaHit(
								unitGameObject,unitUnitBase,
								Functions.GetUnitCenterPoint(unitTransfom.
								position, unitUnitBase.unitType),
								areaDamageRadius,
								Base.AreaDamageHitPositionLevel.GroundLevel,
								false,
								damageBonus);
							
							// A dying BombRobot deals area damage to buildings (the call above)
							// and then to people, both from its own center point within
							// areaDamageRadius, passing on the same damageBonus.
							ControllerHelper.peopleController.TakeAreaHitFromPeople(
								unitGameObject,unitUnitBase,
								Functions.GetUnitCenterPoint(unitTransfom.
								position, unitUnitBase.unitType),
								areaDamageRadius,
								Base.AreaDamageHitPositionLevel.GroundLevel,
								false,
								damageBonus);
						}
						
						// Dead is set only after the area blasts, and from here on the unitState
						// checks at the top of the damage stage skip further hits.
						unitState = UnitState.Dead;
						
						// The death sound plays only for units not flagged isEnemy.
						if(isEnemy == false && ControllerHelper.soundManager != null)
						{
							ControllerHelper.soundManager.
								PlaySFX(unitUnitBase.unitType, SoundManager.SoundType.Die, -1);
						}
						
						SetSelectionIndicator(false);
						
						// Flames and the ground light are turned off so a dead unit shows no
						// firing.
						HideMuzzleFlames();
						
						if(isThereShootingLightGroundSingleBarrel)
						{
							shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
						}
						
						if(inGameGUIController != null && guiTargetPoint != null)
						{
							inGameGUIController.RemoveBarFromUnit(unitUnitBase);
						}
						
						// An enemy leader hands leadership over through its buildingToFollowId. A
						// player leader clears its own flag before ChangeLeader is given its slot
						// id.
						if(isLeader == true)
						{
							if(isEnemy == true)
							{
								ControllerHelper.peopleController.
									ChangeEnemyLeader(buildingToFollowId);
							}
							else
							{
								isLeader = false;
								
								ControllerHelper.peopleController.
									ChangeLeader(GVar.Instance.GetPlayerBase().
									GetUnitSlotIdFromUnitId(unitUnitBase.id));
							}
						}
						
						if(objectClassType == Base.ObjectClassType.Infantry &&
							unitUnitBase.unitType != UnitBase.UnitType.Jetpack)
						{
							// The knockback distance is scaled by a factor for the shooter's
							// damage type. Card kills keep the base dyingPhysicsDistance.
							float dyingPhysicsDistanceWithDamageReflection = dyingPhysicsDistance;
							if(buildingBase != null)
							{
								dyingPhysicsDistanceWithDamageReflection *= 
									GVar.Instance.GetDyingPhysicsDistanceFactor(GVar.Instance.
									GetBuildingDamageType(buildingBase.buildingType));
							}
							else if(unitBase != null)
							{
								dyingPhysicsDistanceWithDamageReflection *= 
									GVar.Instance.GetDyingPhysicsDistanceFactor(GVar.Instance.
									GetUnitDamageType(unitBase.unitType));
							}
							
							if(wrapper != null)
							{
								// The tween target is the wrapper's current local Y times
								// dyingPhysicsHeight times a damage-type factor: 0.5 × 2 × 1.5 =
								// 1.5. For card kills the target Y keeps whatever value it held
								// before.
								dyingPhysicsUnitWrapperOriginalLocalY = wrapper.localPosition.y;
								
								if(buildingBase != null)
								{
									dyingPhysicsUnitWrapperTweenToLocalY = 
										dyingPhysicsUnitWrapperOriginalLocalY * dyingPhysicsHeight *
										GVar.Instance.GetDyingPhysicsHeightFactor(GVar.Instance.
										GetBuildingDamageType(buildingBase.buildingType));
								}
								else if(unitBase != null)
								{
									dyingPhysicsUnitWrapperTweenToLocalY =
										dyingPhysicsUnitWrapperOriginalLocalY * dyingPhysicsHeight *
										GVar.Instance.GetDyingPhysicsHeightFactor(GVar.Instance.
										GetUnitDamageType(unitBase.unitType));
								}
							}
							
							// for velocity for infantry movement alias where is dead infantry
							// will be moved (because of background flying explosion)
							
							Vector3 velocity = Vector3.zero;
							
							// Each case plays the Die animation for the hit direction and sets a
							// knockback target from the current position along a normalized
							// vector. For NE, (-1, 0, -1) normalizes to about (-0.707, 0, -0.707),
							// so a distance of 2 moves about 1.41 on both x and z.
							switch(direction)
							{
							case PeopleController.Direction.N:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.N, false, playbackFPSDie);
								
								// velocity stays zero in the N case. The canyon probe below then
								// samples the target itself, and a canyon there snaps the target
								// back onto the current position.
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ -Vector3.forward * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.NNE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.NNE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-0.5f,
									0f, -1f).normalized;
								
								// Normalizing keeps the travel equal to the scaled distance even
								// for off-axis vectors such as (-0.5, 0, -1).
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.NE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.NE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-1,
									0f, -1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.ENE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.ENE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-1,
									0, -0.5f).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.E:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.E, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-1, 0, 0).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.ESE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.ESE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-0.5f,
									0, 1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.SE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.SE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-1,
									0, 1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.SSE:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.SSE, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(-1,
									0, 0.5f).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.S:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.S, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(0, 0, 1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.SSW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.SSW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(0.5f,
									0, 1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.SW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.SW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1, 0, 1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.WSW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.WSW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1, 0, 0.5f).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.W:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.W, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1, 0, 0).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.WNW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.WNW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1,
									0, -0.5f).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
								
							case PeopleController.Direction.NW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.NW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1,
									0, -1).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							case PeopleController.Direction.NNW:
								ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Die, 
									Direction.NNW, false, playbackFPSDie);
								
								dyingPhysicsUnitGameObjectOriginalPosition = unitTransfom.position;
								
								velocity = new Vector3(1,
									0, -0.5f).normalized;
								
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * dyingPhysicsDistanceWithDamageReflection;
								break;
							}
							
							// check if people are on canyon
							// acording to velocity there is test placed
							Vector2i pos = Positioner.GetMapPositionFromWorldCoordinate(
								dyingPhysicsUnitGameObjectTweenToPosition + velocity * 0.5f);
							// The map cell is probed 0.5 units beyond the target along velocity.
							// If it is canyon, the knockback shrinks to 0.5 units from the current
							// position so the body does not land in it.
							if (GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(pos.x, pos.y))
							{
								dyingPhysicsUnitGameObjectTweenToPosition = unitTransfom.position
									+ velocity * 0.5f;
							}
							
							// A paratrooper gets dying physics only once paratrooperLerpValue has
							// reached 1. Its parachute switches to the "landed" animation and is
							// destroyed after playing.
							if(unitUnitBase.unitType == UnitBase.UnitType.Paratrooper)
							{
								if(paratrooperLerpValue >= 1.0f)
								{
									doDyingPhysics = true;
								}
								if(paratrooperParachute != null)
								{
									Sprite3dAnimated sprite3dAnimated = paratrooperParachute.
										GetComponent<Sprite3dAnimated>();
									
									if(sprite3dAnimated != null)
									{
										sprite3dAnimated.ChangeDictionaryIndex(
											"landed", 10, false, 0);
										
										sprite3dAnimated.destroyAfterPlay = true;
									}
								}
							}
							else
							{
								doDyingPhysics = true;
							}
							
							if(unitUnitBase.unitType == UnitBase.UnitType.Jetpack)
							{
								if(jetpackTrailParticle != null)
								{
									if(jetpackTrailParticle != null)
									{
										jetpackTrailParticle.Stop();
										isJetpackTrailParticlePlaying = false;
									}
								}
							}
						}
						else
						{
							// Non-infantry units and Jetpack play a type-specific explosion at
							// part_01 and then hide their visuals rather than playing a death
							// animation.
							if(part_01 != null)
							{
								ParticleSetInactive particleSetInactive = ControllerHelper.particleManager.
									GetUnitExplosionParticle(unitUnitBase.unitType);
								if(particleSetInactive != null)
								{
									particleSetInactive.PlayNormalParticle(part_01.position);
								}
							}
							
							if(wrapper != null)
							{
								// The wrapper's children are deactivated one by one while the
								// wrapper stays active. ResetUnit does not re-enable these
								// children.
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
							
							if(vehicleDustParticleSystem != null)
							{
								vehicleDustParticleSystem.Stop();
							}
							
							if(hoverDustParticleSystem != null)
							{
								hoverDustParticleSystem.Stop();
							}
							
							// Hovercraft trails are set to the steady color instead of being
							// hidden.
							if(unitUnitBase.unitType == UnitBase.UnitType.Hovercraft &&
								hovercraftHoverTrailsSprite3dAnimated != null &&
								hovercraftHoverTrailsSprite3dAnimated.Length > 0)
							{
								for(int i = 0; i < hovercraftHoverTrailsSprite3dAnimated.Length;
									i++)
								{
									if(hovercraftHoverTrailsSprite3dAnimated[i] != null)
									{
										hovercraftHoverTrailsSprite3dAnimated[i].
											SetColor(hovercraftTrailsSteadyColor);
									}
								}
							}
							
							if(unitUnitBase.unitType == UnitBase.UnitType.Jetpack)
							{
								if(jetpackTrailParticle != null)
								{
									// isJetpackTrailParticlePlaying is cleared alongside Stop so
									// the flag matches the particle state.
									jetpackTrailParticle.Stop();
									isJetpackTrailParticlePlaying = false;
								}
							}
							
							if(objectClassType == Base.ObjectClassType.Vehicle &&
								ruins != null)
							{
								// Only vehicles show ruins, with a random yaw between 0 and 360
								// degrees about the up axis.
								ruins.gameObject.SetActive(true);
								ruins.transform.Rotate(
									Vector3.up, Random.Range(0.0f, 360.0f));
							}
						}
					}
				}
			}
			else
			{
				// effect for armoured car have sense - they are getting in back if they are hit
				if(isUnitArmourBonusOn == true && inGameGUIController != null &&
					guiTargetPoint != null && unitState != UnitState.Dead)
				{
					// On a zero-damage hit, a unit with the armour bonus still gets its bar
					// refreshed with the unchanged health ratio.
					inGameGUIController.SetupBarToUnit(guiTargetPoint,
						unitUnitBase, isUnitArmourBonusOn,
						health / originalHealth);
				}
			}
		}
		
		/// <summary>
		/// Brings a unit back to full originalHealth and Idle, removes its bar, and reactivates
		/// parts 1 to 3 and the shadow. Ruins are hidden. Fields such as the EMP flag and the
		/// dyingPhysics values are left as they are.
		/// </summary>
		public void ResetUnit(InGameGUIController inGameGUIController)
		{
			health = originalHealth;
			
			unitState = UnitState.Idle;
			
			if(inGameGUIController != null && guiTargetPoint != null)
			{
				inGameGUIController.RemoveBarFromUnit(unitUnitBase);
			}
			
			if(isThereShootingLightGroundSingleBarrel)
			{
				shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			
			if(part_01 != null)
			{
				part_01.gameObject.SetActive(true);
			}
			
			if(part_02 != null)
			{
				part_02.gameObject.SetActive(true);
			}
			
			if(part_03 != null)
			{
				part_03.gameObject.SetActive(true);
			}
			
			if(shadow != null)
			{
				shadow.gameObject.SetActive(true);
			}
			
			if(selectionRing != null)
			{
				// The ring's renderer is disabled before the object is activated, so the unit
				// comes back active but unselected.
				selectionRing.GetComponent<Renderer>().enabled = false;
				selectionRing.gameObject.SetActive(true);
			}
			
			if(ruins != null)
			{
				ruins.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Ends a battle for this unit without touching health. It sets Idle, removes the bar,
		/// hides muzzle and ground lights, resets the selection ring and restores the hovercraft
		/// trail color.
		/// </summary>
		public void SetUnitToBattleEndState(InGameGUIController inGameGUIController)
		{
			unitState = UnitState.Idle;
			
			if(inGameGUIController != null && guiTargetPoint != null)
			{
				inGameGUIController.RemoveBarFromUnit(unitUnitBase);
			}
			
			if(muzzleSingleBarrel != null && muzzleSingleBarrel.GetComponent<Renderer>() != null)
			{
				muzzleSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			
			if(muzzleDoubleBarrel_01 != null && muzzleDoubleBarrel_01.GetComponent<Renderer>() != null)
			{
				muzzleDoubleBarrel_01.GetComponent<Renderer>().enabled = false;
			}
			
			if(muzzleDoubleBarrel_02 != null && muzzleDoubleBarrel_02.GetComponent<Renderer>() != null)
			{
				muzzleDoubleBarrel_02.GetComponent<Renderer>().enabled = false;
			}
			
			if(isThereShootingLightGroundSingleBarrel)
			{
				shootingLightGroundSingleBarrel.GetComponent<Renderer>().enabled = false;
			}
			
			if(selectionRing != null)
			{
				selectionRing.GetComponent<Renderer>().enabled = false;
				selectionRing.gameObject.SetActive(true);
			}
			
			if(unitUnitBase.unitType == UnitBase.UnitType.Hovercraft &&
				hovercraftHoverTrailsSprite3dAnimated != null &&
				hovercraftHoverTrailsSprite3dAnimated.Length > 0)
			{
				for(int i = 0; i < hovercraftHoverTrailsSprite3dAnimated.Length;
					i++)
				{
					if(hovercraftHoverTrailsSprite3dAnimated[i] != null)
					{
						hovercraftHoverTrailsSprite3dAnimated[i].
							SetColor(hovercraftTrailsSteadyColor);
					}
				}
			}
			
			// Infantry and BombRobot loop their Idle animation. Other units loop their Move
			// animation, but at playbackFPSIdle, facing lastDirectionEnum.
			if(objectClassType == Base.ObjectClassType.Infantry ||
				unitUnitBase.unitType == UnitBase.UnitType.BombRobot)
			{
				ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle, lastDirectionEnum,
					true, playbackFPSIdle);
			}
			else
			{
				ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Move, lastDirectionEnum,
					true, playbackFPSIdle);
			}
		}
		
		/// <summary>
		/// Does nothing without a follow point. Otherwise it places the unit at a random offset of
		/// up to ±1 on x and z around the point, starts a path to a random destination near it, and
		/// sets state to Move.
		/// </summary>
		public void Reposition()
		{
			if(buildingTroopsFollowToPoint != null)
			{
				Vector2i toCheckForCanyon1Vector = new Vector2i(0, 0);
				Vector2i toCheckForCanyon2Vector = new Vector2i(0, 0);
				
				float left1MaxTaken = -1;
				float right1MaxTaken = 1;
				float down1MaxTaken = -1;
				float up1MaxTaken = 1;
				
				toCheckForCanyon1Vector = Positioner.GetMapPositionFromWorldCoordinate(
					new Vector3(
					buildingTroopsFollowToPoint.position.x - 1f,
					buildingTroopsFollowToPoint.position.y,
					buildingTroopsFollowToPoint.position.z));
				
				toCheckForCanyon2Vector = Positioner.GetMapPositionFromWorldCoordinate(
					new Vector3(
					buildingTroopsFollowToPoint.position.x + 1f,
					buildingTroopsFollowToPoint.position.y,
					buildingTroopsFollowToPoint.position.z));
				
				// Only one side per axis is narrowed: left is checked first, and right only when
				// left is clear. A canyon one unit to the left limits the x offset to [0, 1].
				if (GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
					toCheckForCanyon1Vector.x, toCheckForCanyon1Vector.y))
				{
					left1MaxTaken = 0;
				}
				else if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
					toCheckForCanyon2Vector.x, toCheckForCanyon2Vector.y))
				{
					right1MaxTaken = 0;
				}
				
				toCheckForCanyon1Vector = Positioner.GetMapPositionFromWorldCoordinate(
					new Vector3(
					buildingTroopsFollowToPoint.position.x,
					buildingTroopsFollowToPoint.position.y,
					buildingTroopsFollowToPoint.position.z - 1f));
				
				toCheckForCanyon2Vector = Positioner.GetMapPositionFromWorldCoordinate(
					new Vector3(
					buildingTroopsFollowToPoint.position.x,
					buildingTroopsFollowToPoint.position.y,
					buildingTroopsFollowToPoint.position.z + 1f));
				
				// The same rule applies on z, with down checked before up.
				if (GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
					toCheckForCanyon1Vector.x, toCheckForCanyon1Vector.y))
				{
					down1MaxTaken = 0;
				}
				else if(GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(
					toCheckForCanyon2Vector.x, toCheckForCanyon2Vector.y))
				{
					up1MaxTaken = 0;
				}
				
				unitTransfom.position = new Vector3(
					buildingTroopsFollowToPoint.position.x +
					battleRandom.Range(left1MaxTaken, right1MaxTaken),
					buildingTroopsFollowToPoint.position.y,
					buildingTroopsFollowToPoint.position.z +
					battleRandom.Range(down1MaxTaken, up1MaxTaken));					
				
				// Paths use path-grid coordinates from GetPathPosFromWorldCoordinate, not the map
				// cells used for canyon tests, and start on layer 0.
				Vector2i startLeftPos = Positioner.GetPathPosFromWorldCoordinate(
					unitTransfom.position);
				AStar.Point3D start = new AStar.Point3D(startLeftPos.x,
					startLeftPos.y, 0);
				
				Vector2i endPos = Positioner.GetPathPosFromWorldCoordinate(
					buildingTroopsFollowToPoint.position);
				AStar.Point3D end = start;
				// The destination is drawn by GetRandomDestPoint around the follow point's path
				// cell for this unit type, replacing the placeholder copy of start.
				end = GetRandomDestPoint(endPos, unitUnitBase.unitType);
				
				StartNewPath(start, end);
				
				// State is set to Move after StartNewPath.
				unitState = UnitState.Move;
			}
		}
	}
}
