/*
 * Drives the heads-up display shown while a recorded attack is replayed. PopulateSubMenu copies
 * the public static attacker, defender, boost and frame values into labels, translates the fixed
 * captions, and sets replayStarted so that Update begins polling. On each frame, Update reads
 * loot, damage and destroyed-building counts from GVar.Instance.battleController, rewrites a label
 * only when its cached value has changed, and then refreshes the countdown from the replay's
 * fixed-update frame counter. The three buttons share one debounce timestamp; they change the
 * replay speed, restart the replay load, or reset the global battle flags and return to base.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ReplaySubMenu : SubMenuBase
{
    public UILabel	 		replayEndsText;  
	public UILabel 			replayTimer;
	public UILabel 			overallDamageText;
	public UILabel 			overallDamageValue;
	/// <summary>
	/// Lit in order from index 0; the number lit equals
	/// battleController.GetBuildingsDestroyedAsBullets() while the battle state is Started.
	/// </summary>
	public GameObject[] 	visibleBullets;
	public UILabel 			defenderText;
	public UILabel 			defenderName;
	public UILabel 			defenderLevel;
	public UILabel 			defenderAllianceName;
	public UILabel 			attackerText;
	public UILabel 			attackerName;
	public UILabel 			attackerLevel;
	public UILabel 			attackerAllianceName;
	public GameObject 		AttackBoost;
	public UILabel 			availableLootText;
	public UILabel 			steelAvailable;
	public UILabel 			coinsAvailable;
	public UILabel 			stolenLootText;	
	public UILabel	 		steelStolen;
	public UILabel 			coinsStolen;
	public UILabel 			returnToBaseText;
	public UISprite 		speedNumberSprite;
    public GameObject       replayEnd;
  
    /// <summary>
    /// These static fields are only read in this class, inside PopulateSubMenu, so they must hold
    /// the right values before the menu is populated.
    /// </summary>
    [HideInInspector]
	public static string 	attackerNameStatic; 
	[HideInInspector]
	public static string 	attackerAllianceNameStatic; 
	[HideInInspector]
	public static string 	attackerLevelStatic; 	
	[HideInInspector]
	public static string 	defenderNameStatic; 
	[HideInInspector]
	public static string 	defenderAllianceNameStatic;
	[HideInInspector]
	public static string 	defenderLevelStatic; 
	/// <summary>
	/// A percentage shown as "+N%"; at zero or below, the AttackBoost panel is hidden.
	/// </summary>
	[HideInInspector]
	public static int 		attackerAttackBoostValue;
	/// <summary>
	/// Fixed-update frame numbers that bound the countdown; they are compared against
	/// replay.GetFixedUpdateFrameCounter().
	/// </summary>
	[HideInInspector]
	public static int 		replayStartFrame;
	[HideInInspector]
	public static int 		replayEndFrame;

    #region Private fields
    /// <summary>
    /// Keeps Update idle until PopulateSubMenu has run.
    /// </summary>
    bool replayStarted = false;
    /// <summary>
    /// These caches start at -1 so the first polled frame differs and writes every label; for
    /// example, an actual amount of 0 still differs from -1, so "0" is shown.
    /// </summary>
    int suppliesAvailableCurrentValue = -1;
    int coinsAvailableCurrentValue = -1;
    int coinsGivenToAttacker = -1;
    int suppliesGivenToAttacker = -1;
    float lastDamagePercent = -1;
    /// <summary>
    /// One timestamp, passed by ref to GUIHelper.IsGoodClickTimeFor, debounces all three buttons
    /// together.
    /// </summary>
    float replaySubMenuLastClickTime;
    /// <summary>
    /// Updated only while the battle state is Started.
    /// </summary>
    int bulletCounterDuringBattle = -1;
    #endregion

    #region Subscene Behaviour Logic

    /// <summary>
    /// The end-of-replay panel stays hidden until the countdown reaches replayEndFrame.
    /// </summary>
    void Start()
    {
        if(replayEnd != null)
            replayEnd.SetActive(false);
    }

    void Update() 
    {
        if(!replayStarted)
            return;

        // Available loot is the total possible minus what has already gone to the player. For
        // example, 10000 possible with 2500 given shows 7500.
        if(suppliesAvailableCurrentValue != GVar.Instance.battleController.GetTotalPossibleSuppliesAmount() - GVar.Instance.battleController.suppliesGivenToPlayerPlusOverflow)
        {
            suppliesAvailableCurrentValue = GVar.Instance.battleController.GetTotalPossibleSuppliesAmount() - GVar.Instance.battleController.suppliesGivenToPlayerPlusOverflow;
            steelAvailable.text = StringHelper.GetSpaceToResourceAmount(suppliesAvailableCurrentValue);
        }

        if(coinsAvailableCurrentValue != GVar.Instance.battleController.GetTotalPossibleCoinsAmount() - GVar.Instance.battleController.coinsGivenToPlayerPlusOverflow)
        {
            coinsAvailableCurrentValue = GVar.Instance.battleController.GetTotalPossibleCoinsAmount() - GVar.Instance.battleController.coinsGivenToPlayerPlusOverflow;
            coinsAvailable.text = StringHelper.GetSpaceToResourceAmount(coinsAvailableCurrentValue);
        }

        // The stolen figures show the same given-plus-overflow value that is subtracted above.
        if(suppliesGivenToAttacker != GVar.Instance.battleController.suppliesGivenToPlayerPlusOverflow)
        {
            suppliesGivenToAttacker = GVar.Instance.battleController.suppliesGivenToPlayerPlusOverflow;
            steelStolen.text = StringHelper.GetSpaceToResourceAmount(suppliesGivenToAttacker);
        }

        if(coinsGivenToAttacker != GVar.Instance.battleController.coinsGivenToPlayerPlusOverflow)
        {
            coinsGivenToAttacker = GVar.Instance.battleController.coinsGivenToPlayerPlusOverflow;
            coinsStolen.text = StringHelper.GetSpaceToResourceAmount(coinsGivenToAttacker);
        }

        if(lastDamagePercent != GVar.Instance.battleController.buildingsDestroyedPercentage)
        {       
            // Update only when the value changes
            lastDamagePercent = GVar.Instance.battleController.buildingsDestroyedPercentage;
            // The cast truncates rather than rounds: 0.456 becomes 45.6, which is shown as "45%".
            overallDamageValue.text = ((int)(GVar.Instance.battleController.buildingsDestroyedPercentage * 100.0f)) + "%";
        }

        if(bulletCounterDuringBattle != GVar.Instance.battleController.GetBuildingsDestroyedAsBullets())
        {
            // Update only when the value changes
            // During battle
            if(GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Started)
            {
                bulletCounterDuringBattle = GVar.Instance.battleController.GetBuildingsDestroyedAsBullets();
                SetVisibleOverallDamageBulletsTo(bulletCounterDuringBattle);
            }
            // After battle
            else 
            {
                SetVisibleOverallDamageBulletsTo(0);
            }
        }

        // Runs on every frame once started, whether or not any loot value changed.
        CalculateAndUpdateRemainingTime();
    }

    protected override void PopulateSubMenu()
    {   
        // Set first so that polling begins even though the labels are filled below.
        replayStarted = true;
        LocalizeNeededElements();
        defenderName.text = defenderNameStatic;
        defenderAllianceName.text = defenderAllianceNameStatic;
        defenderLevel.text = defenderLevelStatic;
        attackerName.text = attackerNameStatic;
        attackerAllianceName.text = attackerAllianceNameStatic;
        attackerLevel.text = attackerLevelStatic;

        // If this node is missing, boost handling is skipped entirely.
        Transform attackBoostParent = targetParent.transform.Find("TopRight/AttackBoost");
        if(attackBoostParent != null)
        {
            if(attackerAttackBoostValue > 0)
            {
                attackBoostParent.gameObject.SetActive(true);
                int attackerAttackBoostValueInt = attackerAttackBoostValue;
                attackBoostParent.Find("Label - Value").GetComponent<UILabel>().text = "+" + attackerAttackBoostValueInt + "%";
            }
            else
            {
                attackBoostParent.gameObject.SetActive(false);
            }
        }

        // The cast truncates Time.timeScale, and the integer picks the sprite, so a fractional
        // speed shows its whole-number part.
        SetReplaySpeedSprite((int)Time.timeScale);
    }

    void UpdateReplayFactor()
    {
        // The replay object performs the speed change; the sprite is then derived from whatever
        // Time.timeScale that call left behind.
        ControllerHelper.replay.ChangeReplaySpeed();

        SetReplaySpeedSprite((int)Time.timeScale);
    }

    #endregion

    #region Button functions

    public void ReplaySpeedButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref replaySubMenuLastClickTime))
            return;

        UpdateReplayFactor();
    }
    
    public void ReturnToBaseButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref replaySubMenuLastClickTime))
            return;

        Dictionary<string,string> articleParams = new Dictionary<string, string>();
        // The replay's validity is logged to analytics before any state below is cleared.
        articleParams.Add("Is_Replay_OK", ControllerHelper.replay.IsReplayOk() ? "TRUE" : "FALSE");
        
        FlurryAgent.LogEventWithParameters("ReplayValidityCheck", articleParams);
        
        // These flags and the controller are reset so that base code sees no pending replay,
        // server enemy or war battle, and the state returns to Planning.
        GVar.Instance.goingToReplay = false;
        GVar.Instance.enemyLoadedFromServer = false;
        GVar.Instance.warBattle = false;
        GVar.Instance.battleController.ClearAll();
        GVar.Instance.battleController.currentBattleState = BattleController.BattleState.Planning;
        
        // Restores normal playback speed before leaving, since Time.timeScale may have been raised
        // by the speed button.
        ControllerHelper.replay.ResetSpeed();
        
        parentScript.BackToBaseButtonClicked();
    }

    public void ReplayRestartButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref replaySubMenuLastClickTime))
            return;

        Debug.Log("Restart replay");
        // Restarts by reloading through the attack/defence log submenu, using the parent's scene
        // fade-in time.
        parentScript.attackDefenceLogSubMenu.StartReplayLoad(parentScript.GetSceneChangeFadeInTime());
    }      

    #endregion

    #region Private functions

    /// <summary>
    /// All bullets are cleared first, then the first N are lit, and only the last lit bullet
    /// animates, emits particles and plays a sound. For example, 3 lights indices 0 to 2 and
    /// animates index 2; 0 leaves all of them hidden with no effects.
    /// </summary>
    void SetVisibleOverallDamageBulletsTo(int bulletsAmount)
    {
        for(int i = 0; i < visibleBullets.Length; i++)
        {
            visibleBullets[i].GetComponent<UISprite>().color = Color.clear;
        }

        for(int i = 0; i < bulletsAmount; i++)
        {
            visibleBullets[i].GetComponent<UISprite>().color = Color.white;
            if(i == bulletsAmount-1)
            {
                TweenBullet(visibleBullets[i], 5.0f, 0.4f, 0.2f);
                visibleBullets[i].transform.FindChild("ShowParticle").GetComponent<ParticleSystem>().Play();
                StartCoroutine("PlayBulletSound");
            }
        }        
    }

    /// <summary>
    /// The bullet starts fully transparent and scaleFactor times larger, then tweens back. With 5,
    /// 0.4 and 0.2, it begins at five times its size, shrinks to its original scale over 0.4 s and
    /// fades in over 0.2 s.
    /// </summary>
    void TweenBullet(GameObject bullet, float scaleFactor, float scaleTweenTime, float alphaTweenTime)
    {
        if(bullet != null)
        {
            Color col = Color.white;
            col.a = 0.0f;
            bullet.GetComponent<UISprite>().color = col;

            // The current scale is captured before enlarging, because it is the target the scale
            // tween returns to.
            Vector3 orgScale = bullet.transform.localScale;
            bullet.transform.localScale = orgScale * scaleFactor;
           
            TweenScale.Begin(bullet, scaleTweenTime, orgScale);
            TweenAlpha.Begin(bullet, alphaTweenTime, 1.0f);
        }
    }

    /// <summary>
    /// Started by name through StartCoroutine; the zero-second wait still pushes the sound to a
    /// later frame.
    /// </summary>
    IEnumerator PlayBulletSound()
    {
        yield return new WaitForSeconds(0.0f);

        if(ControllerHelper.soundManager != null)
        ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.BattleEndBullets);
    }

    /// <summary>
    /// Before replayStartFrame the timer is blank; before replayEndFrame it counts down; after that
    /// it shows the end state. For example, with a fixedDeltaTime of 0.02, an end of 3000 and a
    /// current frame of 1500, 1500 × 0.02 = 30 seconds are formatted.
    /// </summary>
    void CalculateAndUpdateRemainingTime()
    {            
        int currentFrame = ControllerHelper.replay.GetFixedUpdateFrameCounter();
        
        if(currentFrame < replayStartFrame)
        {
            replayTimer.text = string.Empty;
        }
        else if(currentFrame < replayEndFrame)
        {
            int remainingSeconds = Mathf.RoundToInt((replayEndFrame - currentFrame) * Time.fixedDeltaTime);
            TimeSpan remainingTimeSpan = TimeSpan.FromSeconds(remainingSeconds);          

            replayTimer.text = TimerHandler.GetStringWithColonSeparationFromTimeSpan(remainingTimeSpan);              
        }
        else
        {   
            // This branch repeats on every frame after the end, so the panel activation, speed
            // reset and audio silencing are reapplied each frame.
            replayTimer.text = "0:00";
            replayEnd.SetActive(true);
            ControllerHelper.replay.ResetSpeed();
            if(ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.SilenceAmbientAndMusic();
            }
        }
    }

    void LocalizeNeededElements()
    {
        // Each label gets its font swapped before its text is set, so that Asian-language strings
        // render in a suitable font.
        GUIHelper.ChangeToAsianFontIfNeeded(replayEndsText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        replayEndsText.text = TextManager.GetText("REPLAY_ENDS_IN_COLON");
        GUIHelper.ChangeToAsianFontIfNeeded(returnToBaseText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        returnToBaseText.text = TextManager.GetText("RETURN_TO_BASE");
        GUIHelper.ChangeToAsianFontIfNeeded(defenderText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        defenderText.text = TextManager.GetText("DEFENDER_COLON");
        GUIHelper.ChangeToAsianFontIfNeeded(attackerText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        attackerText.text = TextManager.GetText("ATTACKER_COLON");
        GUIHelper.ChangeToAsianFontIfNeeded(availableLootText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        availableLootText.text = TextManager.GetText("AVAILABLE_LOOT_COLON");
        GUIHelper.ChangeToAsianFontIfNeeded(stolenLootText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        stolenLootText.text = TextManager.GetText("LOOT_STOLEN_COLON");
        // The restart button's label is located by path under replayEnd, which must therefore be
        // assigned.
        GUIHelper.ChangeToAsianFontIfNeeded(replayEnd.transform.Find("Button - Restart/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
        replayEnd.transform.Find("Button - Restart/Label").GetComponent<UILabel>().text = TextManager.GetText("PLAY_AGAIN");
        GUIHelper.ChangeToAsianFontIfNeeded(overallDamageText, parentScript.asianFontLoader.LoadCorrectAsianFont());
        overallDamageText.text = TextManager.GetText("OVERALL_DAMAGE_COLON");

        UILabel boostLabel = targetParent.transform.Find("TopRight/AttackBoost/Label - Boosts").GetComponent<UILabel>();
        // The boost caption is optional and is skipped when the lookup returns null.
        if(boostLabel != null)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(boostLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
            boostLabel.text = TextManager.GetText("BOOST_COLON");
        }
    }

    /// <summary>
    /// The sprite name is built from the factor, so 2 gives "HD_replay_speed_x2". MakePixelPerfect
    /// resizes the sprite to its native size; under an iPhone-height UI root the previous height is
    /// restored and the width is scaled to keep the aspect ratio. For example, a 60×30 sprite with
    /// an original height of 20 becomes 40×20.
    /// </summary>
    void SetReplaySpeedSprite(int factor)
    {
        int originalHeight = speedNumberSprite.height;
        speedNumberSprite.spriteName = "HD_replay_speed_x" + factor;
        speedNumberSprite.MakePixelPerfect();

        if(AspectRatioHelper.IsUIRootIphoneHeight())
        {
            float aspectRatio = (float)speedNumberSprite.width / (float)speedNumberSprite.height;
            speedNumberSprite.width = Mathf.RoundToInt(aspectRatio * originalHeight);
            speedNumberSprite.height = originalHeight;
        }
    }

    #endregion
}
