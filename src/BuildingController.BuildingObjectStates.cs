/*
 * Keeps one building's visual and numeric state in step with its data model. Fill ratios for
 * harvesting and storage are computed and marked as set through flags. Animations are swapped on
 * every sprite part through cached fields (lastDirection, lastDirectionEnum,
 * lastAnimationPrefixPart, lastAnimationLevelPart), so that repeated looping requests can be
 * skipped. SetBuildingState maps the model's Idle or Inactive state onto those animation calls.
 * The battle helpers spawn reserve troops, set up the troop sprite on a reserve and, once per
 * battle, turn mines into live Mine components or hide turret parts.
 */
using UnityEngine;

public partial class BuildingController : MonoBehaviour
{
    public partial class BuildingObject
    {
        /// <summary>
        /// Stores the current harvest amount as a fraction of the capacity for the building's type
        /// and level, and raises isHarvestPercentageSet. The capacity is fetched again only when
        /// lastBuildingLevel differs from the current level. lastBuildingLevel is not assigned in
        /// this method.
        /// </summary>
        private void SetHarvestPercentage()
        {
            if(lastBuildingLevel != buildingBase.level)
            {
                harvestBuildingMaxCapacity = GVar.Instance.
                    GetBuildingMaxCapacity(buildingBase.buildingType, buildingBase.level);
            }

            // Both operands are cast to float so the ratio is not truncated: a harvest of 300
            // against a capacity of 1200 gives 0.25, where integer division would give 0. A
            // capacity of 0 gives Infinity, or NaN when the amount is also 0.
            harvestPercentage = (float)(buildingBase.GetHarvestAmount()) / (float)(harvestBuildingMaxCapacity);
            isHarvestPercentageSet = true;
        }

        private void SetStoragePercentage()
        {
            // Single-player battle path. The used amount is the battle controller's steal maximum
            // for this building. Types other than Vault and SupplyDepot keep whatever
            // storageUseAmount already held.
            if (GVar.Instance.singlePlayerBattle)
            {
                if (buildingBase.buildingType == Base.BuildingType.Vault)
                {
                    storageUseAmount = GVar.Instance.battleController.GetVaultStealMax(buildingBase.id);
                }
                else if (buildingBase.buildingType == Base.BuildingType.SupplyDepot)
                {
                    storageUseAmount = GVar.Instance.battleController.GetSupplyDepotStealMax(buildingBase.id);
                }

                // In battle the ratio is measured against half the stored amount. For example, a
                // store amount of 1000 gives maxCapacity 500, and a steal maximum of 250 then
                // yields 0.5. Odd store amounts lose their remainder in the integer halving.
                maxCapacity = buildingBase.GetStoreAmount() / 2;
                storagePercentage = (float)(storageUseAmount) / (float)(maxCapacity);
            }
            else
            {
                // Outside battle, the resource pool passed on comes from the player's user when
                // currentBase is the player base, and from the enemy user otherwise. Vaults use
                // coins and supply depots use supplies. Other types reuse the previous
                // baseResources.
                if (buildingBase.buildingType == Base.BuildingType.Vault)
                {
                    if (currentBase == GVar.Instance.playerBase)
                    {
                        baseResources = new GameResource(GVar.Instance.user.coins, GameResource.ResourceType.Coins);
                    }
                    else
                    {
                        baseResources = new GameResource(GVar.Instance.enemyUser.coins, GameResource.ResourceType.Coins);
                    }
                }
                else if (buildingBase.buildingType == Base.BuildingType.SupplyDepot)
                {
                    if (currentBase == GVar.Instance.playerBase)
                    {
                        baseResources = new GameResource(GVar.Instance.user.supplies, GameResource.ResourceType.Supplies);
                    }
                    else
                    {
                        baseResources = new GameResource(GVar.Instance.enemyUser.supplies, GameResource.ResourceType.Supplies);
                    }
                }

                // The base works out how much of the given pool this building holds. That amount
                // is divided by the building's full store amount, not by half of it as in battle.
                storageUseAmount = currentBase.GetStorageUseInBuilding(buildingBase.id, baseResources);
                maxCapacity = buildingBase.GetStoreAmount();
                storagePercentage = (float)(storageUseAmount) / (float)(maxCapacity);
            }

            // Raised on both paths, whichever building type was handled.
            isStoragePercentageSet = true;
        }

        /// <summary>
        /// Only records that the dialog closed; whatever polls isAttackLogMessageDialogClosed acts
        /// on it.
        /// </summary>
        public void AttackLogMessageDialogClosed()
        {
            isAttackLogMessageDialogClosed = true;
        }

        /// <summary>
        /// Switches every sprite part to the given animation, always facing west, and returns true
        /// if at least one part accepted the new index. The cached state is updated before the
        /// parts are touched, so it changes even when no part accepts the animation.
        /// </summary>
        private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart,
                                        Sprite3dAnimated.AnimationLevelPart animationLevelPart,
                                        bool loop, int animationPlaybackFPS)
        {
            bool changeDone = false;

            // A looping request that matches the cached direction, prefix and level is a no-op and
            // returns false, which avoids restarting an animation already playing. A non-looping
            // request always goes through, so one-shot animations replay from the start.
            if (!loop || lastDirectionEnum != PeopleController.Direction.W ||
                lastAnimationPrefixPart != animationPrefixPart ||
                lastAnimationLevelPart != animationLevelPart)
            {
                lastDirection = "W";

                lastDirectionEnum = PeopleController.Direction.W;

                lastAnimationPrefixPart = animationPrefixPart;
                lastAnimationLevelPart = animationLevelPart;

                // The array is read as a packed prefix. The first null entry ends the loop, and
                // parts after it are never changed.
                for (int i = 0; i < spriteScripts.Length; i++)
                {
                    if (spriteScripts[i] != null)
                    {
                        if (spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart,
                                                                    animationLevelPart,
                                                                    PeopleController.Direction.W,
                                                                    animationPlaybackFPS, false, 0))
                        {
                            spriteScripts[i].playbackLoop = loop;

                            // One-shot animations are reset so they start from their first frame.
                            // Looping ones are only activated, so a loop already in progress keeps
                            // running.
                            if (!loop)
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
                    else
                    {
                        break;
                    }
                }
            }
            return changeDone;
        }

        /// <summary>
        /// Same flow as the west-only overload, but for any direction. The integer directionNumber
        /// is cast to the Direction enum for the cache, and is also passed through to
        /// ChangeDictionaryIndex, where the west overload passes 0. Callers must keep
        /// directionString and directionNumber consistent, since both are cached.
        /// </summary>
        private bool ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart,
                                        Sprite3dAnimated.AnimationLevelPart animationLevelPart,
                                        string directionString,
                                        bool loop,
                                        int animationPlaybackFPS,
                                        int directionNumber)
        {
            bool changeDone = false;

            // The cached enum is compared as an int against directionNumber. A looping request for
            // the same direction, prefix and level therefore returns false without touching any
            // sprite.
            if (!loop || (int)lastDirectionEnum != directionNumber ||
                lastAnimationPrefixPart != animationPrefixPart ||
                lastAnimationLevelPart != animationLevelPart)
            {
                lastDirection = directionString;

                lastDirectionEnum = (PeopleController.Direction)directionNumber;

                lastAnimationPrefixPart = animationPrefixPart;
                lastAnimationLevelPart = animationLevelPart;

                for (int i = 0; i < spriteScripts.Length; i++)
                {
                    if (spriteScripts[i] != null)
                    {
                        if (spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart,
                                                                    animationLevelPart,
                                                                    lastDirectionEnum,
                                                                    animationPlaybackFPS,
                                                                    false,
                                                                    directionNumber))
                        {
                            spriteScripts[i].playbackLoop = loop;

                            if (!loop)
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
                    else
                    {
                        break;
                    }
                }
            }
            return changeDone;
        }

        /// <summary>
        /// Unlike ChangeAnimation, this has no whole-call cache check. It decides per part instead,
        /// and leaves lastAnimationPrefixPart and lastAnimationLevelPart unchanged while still
        /// updating the cached direction.
        /// </summary>
        private bool ChangeAnimationIfNotActiveOrLooping(Sprite3dAnimated.AnimationPrefixPart animationPrefixPart,
                                        Sprite3dAnimated.AnimationLevelPart animationLevelPart,
                                        string directionString,
                                        bool loop,
                                        int animationPlaybackFPS,
                                        int directionNumber)
        {
            bool changeDone = false;

            lastDirection = directionString;

            lastDirectionEnum = (PeopleController.Direction)directionNumber;

            for (int i = 0; i < spriteScripts.Length; i++)
            {
                if (spriteScripts[i] != null)
                {
                    // A part that is playing a one-shot animation (active and not looping) is left
                    // alone, so it finishes before any new animation can replace it. Idle parts
                    // and looping parts are switched.
                    if (!spriteScripts[i].IsActive() || spriteScripts[i].playbackLoop)
                    {
                        if (spriteScripts[i].ChangeDictionaryIndex(animationPrefixPart,
                                                                    animationLevelPart,
                                                                    lastDirectionEnum,
                                                                    animationPlaybackFPS,
                                                                    false,
                                                                    directionNumber))
                        {
                            spriteScripts[i].playbackLoop = loop;

                            if (!loop)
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
                else
                {
                    break;
                }
            }
            return changeDone;
        }

        /// <summary>
        /// Sends the reserve's troops out through the people controller, plays the building's
        /// activation sound and shows the dynamic part. It then moves the building into the
        /// Inactive state. The troop spawn and the reserve-light hide are skipped when no people
        /// controller exists.
        /// </summary>
        private void SpawnUnits()
        {
            if (ControllerHelper.peopleController != null)
            {
                ControllerHelper.peopleController.SpawnTroopsFromReserve(GVar.Instance.reserveSpawnTroopsDelay,
                                                                        buildingBase,
                                                                        buildingGameObject);
            }

            float delay = 0.0f;

            delay = ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType,
                SoundManager.SoundType.BuildingActivateInBattle, -1);

            if (part_Dynamic01 != null)
            {
                part_Dynamic01.gameObject.SetActive(true);

                if (ControllerHelper.peopleController != null)
                {
                    // The reserve light on part_Dynamic01 is handed to the people controller with
                    // a fixed 5.851 argument, so the controller decides when it is hidden.
                    ControllerHelper.peopleController.HideReserveLight(5.851f,
                                                                        part_Dynamic01.gameObject);
                }
            }

            // The model state becomes Inactive, which SetBuildingState maps to the looping
            // Inactive animation.
            buildingBase.SetBuildingState(BuildingBase.BuildingState.Inactive, false);
        }

        /// <summary>
        /// Shows the unit type held by this reserve on part_Troop, choosing the sprite prefix and
        /// scale by type. buildingBase is cast to Reserve, so calling this for a building that is
        /// not a Reserve throws InvalidCastException.
        /// </summary>
        public void SetTroopToBuilding()
        {
            if (part_Troop != null)
            {
                Sprite3dAnimated sprite3dAnimated = part_Troop.GetComponent<Sprite3dAnimated>();

                if (sprite3dAnimated != null)
                {
                    // Each call starts again from the stored original scale, so factors never
                    // compound. With an original scale of 1 and a factor of 0.8, every call leaves
                    // the scale at 0.8, not 0.64 and then 0.512.
                    Vector3 partTroopScale = partTroopOriginalLocalScale;

                    // An already visible troop needs its running animation switched through
                    // ChangeDictionaryIndex. A hidden one only needs its prefix set before it is
                    // activated below.
                    if (part_Troop.gameObject.activeSelf)
                    {
                        switch (((Reserve)buildingBase).unitType)
                        {
                            case UnitBase.UnitType.Rifleman:
                                sprite3dAnimated.ChangeDictionaryIndex("rifleman_01", 10, true, 0);
                                partTroopScale *= partTroopRiflemanScaleFactor;
                                break;
                            case UnitBase.UnitType.Grenadier:
                                sprite3dAnimated.ChangeDictionaryIndex("grenadier_01", 10, true, 0);
                                partTroopScale *= partTroopGrenadierScaleFactor;
                                break;
                            case UnitBase.UnitType.MissileTrooper:
                                sprite3dAnimated.ChangeDictionaryIndex("missile_trooper_01", 10, true, 0);
                                partTroopScale *= partTroopMissileTrooperScaleFactor;
                                break;
                            // Unit types not listed keep the current animation and the unscaled
                            // original size.
                            default:
                                break;
                        }

                        part_Troop.localScale = partTroopScale;
                    }
                    else
                    {
                        switch (((Reserve)buildingBase).unitType)
                        {
                            case UnitBase.UnitType.Rifleman:
                                sprite3dAnimated.animationPrefix = "rifleman_01";
                                partTroopScale *= partTroopRiflemanScaleFactor;
                                break;
                            case UnitBase.UnitType.Grenadier:
                                sprite3dAnimated.animationPrefix = "grenadier_01";
                                partTroopScale *= partTroopGrenadierScaleFactor;
                                break;
                            case UnitBase.UnitType.MissileTrooper:
                                sprite3dAnimated.animationPrefix = "missile_trooper_01";
                                partTroopScale *= partTroopMissileTrooperScaleFactor;
                                break;
                            default:
                                break;
                        }

                        part_Troop.localScale = partTroopScale;

                        part_Troop.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs its body at most once per BuildingObject, guarded by isHideDoneWhenBattleStart. The
        /// four mine types become live Mine components, turrets have their parts and shadow hidden,
        /// and every other type is left unchanged apart from the flag.
        /// </summary>
        public void HideWhenBattleStart()
        {
            if (!isHideDoneWhenBattleStart)
            {
                isHideDoneWhenBattleStart = true;

                switch (buildingBase.buildingType)
                {
                    case global::Base.BuildingType.AAMine:
                    case global::Base.BuildingType.APMine:
                    case global::Base.BuildingType.ATMine:
                    case global::Base.BuildingType.EMPMine:

                        // A new Mine is added on every mine-type pass. GetComponent then returns
                        // the first Mine found on the object, and the null check guards the
                        // activation call.
                        buildingGameObject.AddComponent<Mine>();

                        Mine mine = buildingGameObject.GetComponent<Mine>();

                        if (mine != null)
                        {
                            // The mine receives the building's visual parts, ruins, model and
                            // damage radius. It also gets a seed drawn from battleRandom over
                            // nearly the whole int range, so its randomness comes from the
                            // battle's own random source.
                            mine.ActivateMine(buildingGameObject,
                                                buildingArea,
                                                part_01,
                                                wrapper,
                                                shadow,
                                                ruins,
                                                buildingBase,
                                                areaDamageRadius,
                                                this.battleRandom.Range(int.MinValue, int.MaxValue));
                        }

                        break;
                    // Turrets hide all three parts and the shadow. Each part is checked separately
                    // because any of them may be absent.
                    case global::Base.BuildingType.Turret:

                        if (part_01 != null)
                        {
                            part_01.gameObject.SetActive(false);
                        }

                        if (part_02 != null)
                        {
                            part_02.gameObject.SetActive(false);
                        }

                        if (part_03 != null)
                        {
                            part_03.gameObject.SetActive(false);
                        }

                        if (shadow != null)
                        {
                            shadow.gameObject.SetActive(false);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Picks the animation from the state that buildingBase currently reports, through
        /// GetBuildingState. States other than Idle and Inactive leave the animation unchanged.
        /// </summary>
        public void SetBuildingState(BuildingBase.BuildingState buildingState)
        {
            switch (buildingBase.GetBuildingState())
            {
                case BuildingBase.BuildingState.Idle:
                    // Both cases loop at playbackFPSIdle, and building level 1 maps to
                    // AnimationLevelPart value 0. So level 3 selects value 2 of that enum.
                    ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Idle,
                        (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), true, playbackFPSIdle);
                    break;
                case BuildingBase.BuildingState.Inactive:
                    ChangeAnimation(Sprite3dAnimated.AnimationPrefixPart.Inactive,
                        (Sprite3dAnimated.AnimationLevelPart)(buildingBase.level - 1), true, playbackFPSIdle);
                    break;
                default:
                    break;
            }
        }
    }
}
