/*
 * Refreshes the in-game HUD counters (supplies, medals, alliance money, engineers and experience)
 * and shows or hides the context menu along with its armour-upgrade particle effect. The resource
 * updates set label text and, where a maximum exists, fill a three-part bar. With showEffect they
 * also pop the label and icon to 1.3x through iTween, whose oncomplete calls the matching public
 * ScaleBack method by name on this gameObject. Context-menu state is held in contextMenuVisible,
 * showParticleAfterContextMenuShow and didContextMenuHideBottomCornerButtons. Show and hide read
 * and reset these fields, so the bottom corners and the delayed particle effect stay paired with
 * the menu.
 */
using System.Collections;
using UnityEngine;

public partial class InGameGUIController : MonoBehaviour
{
    private void UpdateSupply(int amount, int maxAmount, bool showEffect)
    {
        supplyLabel.text = StringHelper.GetSpaceToResourceAmount(amount.ToString());
        GUIHelper.ChangeToAsianFontIfNeeded(supplyMaxLabel, asianFontLoader.LoadCorrectAsianFont());
        supplyMaxLabel.text = TextManager.GetText("MAX_COLON") + StringHelper.GetSpaceToResourceAmount(maxAmount.ToString());
        // The fill is computed in float, so 250 of 1000 gives 0.25; a maxAmount of 0 yields
        // infinity or NaN instead of throwing.
        GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(supplySliderParent), ((float)amount) / ((float)maxAmount));

        if (showEffect)
        {
            // The pop scale is taken from the current localScale, so a second pop started
            // mid-tween would grow the label further. A running iTween on the label blocks a new
            // pop, though the particle and sound below still play.
            if (supplyLabel.GetComponent<iTween>() == null)
            {
                // Only the label tween carries the oncomplete callback, and that callback shrinks
                // the icon as well. The string must match the ScaleBackSupplies method name.
                iTween.ScaleTo(supplyLabel.gameObject, iTween.Hash("scale", 1.3f * supplyLabel.transform.localScale, "time", 0.15f, "oncomplete", "ScaleBackSupplies", "oncompletetarget", gameObject));
                iTween.ScaleTo(supplyIcon.gameObject, iTween.Hash("scale", 1.3f * supplyIcon.transform.localScale, "time", 0.15f));
            }
            // The template is copied at its own position and rotation and the copy is activated
            // explicitly, so the template can stay inactive.
            GameObject particleEffect = Instantiate(supplyParticleEffect, supplyParticleEffect.transform.position, supplyParticleEffect.transform.rotation) as GameObject;
            particleEffect.SetActive(true);
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CollectResources, -1);
            }
        }
    }
    /// <summary>
    /// iTween calls this by name, so it must stay public. The label returns to
    /// resourceLabelsOriginalScale rather than its pre-pop scale, and the icon returns to
    /// Vector3.one.
    /// </summary>
    public void ScaleBackSupplies()
    {
        iTween.ScaleTo(supplyLabel.gameObject, iTween.Hash("scale", resourceLabelsOriginalScale, "time", 0.15f));
        iTween.ScaleTo(supplyIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f));
    }

    /// <summary>
    /// Medals have no maximum, so there is no max label and no bar; the pop, particle and sound
    /// work as they do for supplies.
    /// </summary>
    private void UpdateMedals(int amount, bool showEffect)
    {
        // Unlike the max label, the amount is passed as an int rather than as a string.
        medalLabel.text = StringHelper.GetSpaceToResourceAmount(amount);

        if (showEffect)
        {
            if (medalLabel.GetComponent<iTween>() == null)
            {
                iTween.ScaleTo(medalLabel.gameObject, iTween.Hash("scale", 1.3f * medalLabel.transform.localScale, "time", 0.15f, "oncomplete", "ScaleBackMedals", "oncompletetarget", gameObject));
                iTween.ScaleTo(medalIcon.gameObject, iTween.Hash("scale", 1.3f * medalIcon.transform.localScale, "time", 0.15f));
            }
            GameObject particleEffect = Instantiate(medalParticleEffect, medalParticleEffect.transform.position, medalParticleEffect.transform.rotation) as GameObject;
            particleEffect.SetActive(true);
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CollectResources, -1);
            }
        }
    }
    public void ScaleBackMedals()
    {
        // iTween calls this by name through the oncomplete set in UpdateMedals, so the name and
        // public access must stay.
        iTween.ScaleTo(medalLabel.gameObject, iTween.Hash("scale", resourceLabelsOriginalScale, "time", 0.15f));
        iTween.ScaleTo(medalIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f));
    }

    /// <summary>
    /// Same sequence as UpdateSupply, using the alliance-money label, bar, icon and particle
    /// template.
    /// </summary>
    private void UpdateAllianceMoney(int amount, int maxAmount, bool showEffect)
    {
        allianceMoneyLabel.text = StringHelper.GetSpaceToResourceAmount(amount);
        GUIHelper.ChangeToAsianFontIfNeeded(allianceMoneyMaxLabel, asianFontLoader.LoadCorrectAsianFont());
        allianceMoneyMaxLabel.text = TextManager.GetText("MAX_COLON") + StringHelper.GetSpaceToResourceAmount(maxAmount.ToString());
        GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(allianceMoneySliderParent), ((float)amount) / ((float)maxAmount));

        if (showEffect)
        {
            if (allianceMoneyLabel.GetComponent<iTween>() == null)
            {
                iTween.ScaleTo(allianceMoneyLabel.gameObject, iTween.Hash("scale", 1.3f * allianceMoneyLabel.transform.localScale, "time", 0.15f, "oncomplete", "ScaleBackAllianceMoney", "oncompletetarget", gameObject));
                iTween.ScaleTo(allianceMoneyIcon.gameObject, iTween.Hash("scale", 1.3f * allianceMoneyIcon.transform.localScale, "time", 0.15f));
            }
            GameObject particleEffect = Instantiate(allianceMoneyParticleEffect, allianceMoneyParticleEffect.transform.position, allianceMoneyParticleEffect.transform.rotation) as GameObject;
            particleEffect.SetActive(true);
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CollectResources, -1);
            }
        }
    }
    public void ScaleBackAllianceMoney()
    {
        // iTween calls this by name through the oncomplete set in UpdateAllianceMoney.
        iTween.ScaleTo(allianceMoneyLabel.gameObject, iTween.Hash("scale", resourceLabelsOriginalScale, "time", 0.15f));
        iTween.ScaleTo(allianceMoneyIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f));
    }

    /// <summary>
    /// Renders the count as "3/5" for 3 of 5. The pop always runs here, with no showEffect switch,
    /// particle or sound.
    /// </summary>
    private void UpdateEngineers(int amount, int maxAmount)
    {
        engineersLabel.text = amount + "/" + maxAmount;

        if (engineersLabel.GetComponent<iTween>() == null)
        {
            iTween.ScaleTo(engineersLabel.gameObject, iTween.Hash("scale", 1.3f * engineersLabel.transform.localScale, "time", 0.15f, "oncomplete", "ScaleBackEngineers", "oncompletetarget", gameObject));
        }
    }
    public void ScaleBackEngineers()
    {
        // The label returns to Vector3.one, not to resourceLabelsOriginalScale as the resource
        // labels do.
        iTween.ScaleTo(engineersLabel.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f));
    }

    /// <summary>
    /// The item must have children named "Button" and "Sprite". A disabled item tints its sprite
    /// with the button's own disabledColor, and an enabled one goes back to white.
    /// </summary>
    private void UpdateScrollListItemButtonState(GameObject button, bool enableButton)
    {
        button.transform.FindChild("Button").GetComponent<UIButton>().isEnabled = enableButton;
        if (enableButton)
        {
            button.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            button.transform.FindChild("Sprite").GetComponent<UISprite>().color = button.transform.FindChild("Button").GetComponent<UIButton>().disabledColor;
        }
    }

    public void UpdateExperienceLevel(bool levelUp)
    {
        // A null levelNumber makes the whole update a no-op, including the level-up effect.
        if (levelNumber != null)
        {
            // The level is recomputed from the user's total xp rather than incremented.
            levelNumber.text = GVar.Instance.GetExperienceLevel(GVar.Instance.user.xp).ToString();

            if (levelUp)
            {
                // The particle spawns at the level label's position, and levelUpParticleHolder
                // only keeps the latest instance.
                levelUpParticleHolder = Instantiate(levelUpParticleEffect, levelNumber.transform.position, levelUpParticleEffect.transform.rotation) as GameObject;
                levelUpParticleHolder.SetActive(true);
                if (ControllerHelper.soundManager != null)
                {
                    ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.LevelUp, -1);
                }
            }
        }
    }

    public void UpdateExperience()
    {
        if (topLeftCorner != null)
        {
            // Progress runs within the current level. With thresholds of 100 for this level and
            // 300 for the next, 150 xp gives (150-100)/(300-100) = 0.25.
            float progress = ((float)(GVar.Instance.user.xp - GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.user.xp))) /
                ((float)(GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.user.xp) + 1) - GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.user.xp)))));
            GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBarOfXpBar(experienceSliderParent), progress);

            // The second sprite of the bar is cloned to overlay a flashing highlight.
            GameObject gObject = GetUISpritesOfThreePartBarOfXpBar(experienceSliderParent)[1].gameObject;
            if (gObject != null)
            {
                if (highLightObject != null)
                {
                    // The previous highlight is removed immediately, so repeated calls never stack
                    // clones before the new one is added.
                    DestroyImmediate(highLightObject);
                }

                // The clone is added as a sibling of the sprite, and its scale and world position
                // are copied so it covers the original exactly.
                GameObject highlightedObject = NGUITools.AddChild(gObject.transform.parent.gameObject, gObject);
                highlightedObject.transform.localScale = gObject.transform.localScale;
                highlightedObject.transform.position = gObject.transform.position;
                UISprite highlightedSprite = highlightedObject.GetComponent<UISprite>();
                highLightObject = highlightedObject;

                if (highlightedSprite != null)
                {
                    // The cloned TweenColor is removed so it cannot animate over the white colour
                    // set below.
                    DestroyImmediate(highlightedObject.GetComponent<TweenColor>());
                    highlightedSprite.atlas = ControllerHelper.atlasHandler.GetHiglightedAtlas(highlightedObject.GetComponent<UISprite>().atlas);
                    highlightedSprite.color = Color.white;
                    // Raising depth by one draws the highlight above the original sprite.
                    highlightedSprite.depth++;

                    highlightedObject.AddComponent<XPFlasher>();
                }
                else
                {
                    Debug.Log("Button target doesn't have UISPrite, cannot flash!");
                    DestroyImmediate(highlightedObject);
                }
            }
        }
    }

    public void ShowTutorial(bool withAnimation)
    {
        tutorialSubMenu.ShowSubMenu(withAnimation);
    }

    public void HideTutorial(bool withAnimation)
    {
        tutorialSubMenu.HideSubMenu(withAnimation);
    }

    /// <summary>
    /// The flag is consumed only by an animated ShowContextMenu; a non-animated show leaves it set.
    /// </summary>
    public void ShowParticleEffectAfterContextMenuShow()
    {
        showParticleAfterContextMenuShow = true;
    }

    /// <summary>
    /// The effect still waits 0.2 s and plays only while the menu is visible.
    /// </summary>
    public void ShowArmourUpgradeParticleEffectImmediately()
    {
        UpdateContextMenuItems();
        ShowReinforcementButtonParticleEffect();
    }

    public void HideContextMenu(bool withAnimation)
    {
        // Hiding an already hidden menu returns early, so the corners and the ad check do not run
        // twice.
        if (!contextMenuVisible)
        {
            return;
        }
        contextMenuVisible = false;

        if (withAnimation)
        {
            TweenPosition.Begin(contextMenuParent, tweenDuration / 6f, contextMenuHidePosition);
        }
        else
        {
            if (contextMenuParent != null)
            {
                contextMenuParent.transform.localPosition = contextMenuHidePosition;

            }
        }

        // The bottom corners are restored only if the matching show hid them, and the flag is
        // cleared so they are restored once.
        if (didContextMenuHideBottomCornerButtons)
        {
            DoBottomCorners(true);
            didContextMenuHideBottomCornerButtons = false;
        }

        FuseBindings.CheckAd();
    }

    public void ShowContextMenu(bool withAnimation)
    {
        // Items are refreshed even when the menu is already visible, before the early return.
        UpdateContextMenuItems();
        if (contextMenuVisible)
        {
            return;
        }

        if (withAnimation)
        {
            if (showParticleAfterContextMenuShow)
            {
                // The particle method runs by name when the slide-in finishes, and the flag is
                // cleared so only this show triggers it.
                TweenPosition tween = TweenPosition.Begin(contextMenuParent, tweenDuration / 6f, contextMenuShowPosition);
                tween.eventReceiver = gameObject;
                tween.callWhenFinished = "ShowReinforcementButtonParticleEffect";

                showParticleAfterContextMenuShow = false;
            }
            else
            {
                TweenPosition.Begin(contextMenuParent, tweenDuration / 6f, contextMenuShowPosition);
            }
        }
        else
        {
            // Unlike the hide path, contextMenuParent is not null-checked here.
            contextMenuParent.transform.localPosition = contextMenuShowPosition;
        }
        // Set before UpdateContextMenuItems runs again below, so that call sees the menu as
        // visible.
        contextMenuVisible = true;

        // The bool from UpdateContextMenuItems decides whether the corners are hidden, and the
        // flag records it for HideContextMenu.
        if (UpdateContextMenuItems())
        {
            DoBottomCorners(false);
            didContextMenuHideBottomCornerButtons = true;
        }
    }

    private void ShowReinforcementButtonParticleEffect()
    {
        // The tween callback can fire after the menu has been hidden again, so the visibility
        // check is repeated here.
        if (contextMenuVisible)
        {
            StartCoroutine(DoDelayedReinforcementButtonParticleEffect());
        }
    }

    private IEnumerator DoDelayedReinforcementButtonParticleEffect()
    {
        yield return new WaitForSeconds(0.2f);

        GameObject buildingUpgradedParticlePrefab = null;
        // The prefab is loaded by path, and a failed load skips both the particle and the sound.
        buildingUpgradedParticlePrefab = Resources.Load(ParticleManager.buildingUpgradeArmor) as GameObject;

        BuildingBase lastClickedBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();
        if (buildingUpgradedParticlePrefab != null && lastClickedBuilding != null)
        {
            Transform buildingArea = ControllerHelper.buildingController.GetBuildingArea(lastClickedBuilding.id);

            if (buildingArea != null)
            {
                GameObject buildingUpgradeParticle = Instantiate(buildingUpgradedParticlePrefab, buildingArea.position, buildingUpgradedParticlePrefab.transform.rotation) as GameObject;
                if (buildingUpgradeParticle != null)
                {
                    // Larger buildings get larger start sizes on the root system and its first
                    // child, for example 11 and 16 for size 6. Sizes other than 4, 6, 8 or 10 keep
                    // the prefab's defaults.
                    switch (GVar.Instance.GetBuildingSize(lastClickedBuilding.buildingType))
                    {
                        case 4:
                            buildingUpgradeParticle.GetComponent<ParticleSystem>().startSize = 7f;
                            buildingUpgradeParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 12f;
                            break;
                        case 6:
                            buildingUpgradeParticle.GetComponent<ParticleSystem>().startSize = 11f;
                            buildingUpgradeParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 16f;
                            break;
                        case 8:
                            buildingUpgradeParticle.GetComponent<ParticleSystem>().startSize = 15f;
                            buildingUpgradeParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 20f;
                            break;
                        case 10:
                            buildingUpgradeParticle.GetComponent<ParticleSystem>().startSize = 19f;
                            buildingUpgradeParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 24f;
                            break;
                    }
                    buildingUpgradeParticle.GetComponent<ParticleSystem>().Play();
                }
            }

            // The sound plays whenever the prefab and building exist, even if no building area was
            // found.
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.ArmorUpgrade, -1);
            }
        }
    }

    private void UpdateHarvestButtonInContextMenu()
    {
        // Only the harvest building's button is updated, and only while the menu is open for it.
        if (contextMenuVisible && ControllerHelper.touchClicker.GetLastClickedBuilding() != null && ControllerHelper.touchClicker.GetLastClickedBuilding().id == harvestBuildingId)
        {
            bool enableButton = ControllerHelper.touchClicker.GetLastClickedBuilding().CanHarvest();

            GUIHelper.UpdateBasicButtonState(contextButtons[harvestButtonIndex], enableButton);
            if (!enableButton)
            {
                // A button that cannot harvest yet is marked for a recheck one second after
                // GVar.Instance.timestamp, so it can enable itself without a new click.
                doesHarvestButtonNeedTimedUpdate = true;
                nextHarvestButtonUpdate = GVar.Instance.timestamp.AddSeconds(1f);
            }

        }
    }
}
