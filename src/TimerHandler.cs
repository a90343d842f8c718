/*
 * Drives a floating countdown widget that follows a building or destroyable object while it is
 * built, upgraded, trains troops, develops or is removed. InitTimerHandler or InitDestruct must
 * run first, since Update and LateUpdate return until isInited is set. Those init methods record
 * the target, switch model parts on or off, cache the three-part bar and, outside enemy and replay
 * maps, start a delayed coroutine that finds or spawns an engineer. On the player's own map Update
 * then refreshes label and bar each frame, animates the dynamic light, and at zero restores the
 * finished look, plays effects and destroys the widget; the static helpers turn TimeSpans into
 * localized text.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Sits on the widget object itself, whose children must include a "Timer" UILabel and a
/// "ThreePartBar" holding three numbered sprites and a background; Start and
/// CacheThreePartBarIfNeeded look these up by name.
/// </summary>
public class TimerHandler : MonoBehaviour
{
	/// <summary>
	/// Chooses the branch taken in InitTimerHandler and Update; Destruct is set only by
	/// InitDestruct and reads destroyableBuildingBase, while every other mode reads buildingBase.
	/// </summary>
	public enum TimerMode { Build, Upgrade, Training, Destruct, Develop }

	private const bool			showTimerBar	= true;
	/// <summary>
	/// Starts true so Update first waits out the building controller's resurrection effect with
	/// label and bar hidden; the first frame it reports inactive sets this to false, and nothing
	/// sets it back.
	/// </summary>
	private bool				isBuildingResurrectionActive	= true;
	/// <summary>
	/// Starts true and holds back the Training and Develop light animation until the controller
	/// stops reporting the building as hiding in resurrection; after that it stays false.
	/// </summary>
	private bool				isBuildingHidingInResurrection	= true;
	/// <summary>
	/// Filled in Awake rather than Start because InitTimerHandler and InitDestruct can be called on
	/// a fresh instance before Start runs, and CacheThreePartBarIfNeeded needs it.
	/// </summary>
	private Transform			myTransform;
	private Transform			transformToFollow;
	/// <summary>
	/// Refreshed every Destruct frame while transformToFollow exists, so the removal and medal
	/// effects spawn at the last position seen even if the followed object is gone on the final
	/// frame.
	/// </summary>
	private Vector3				destroyableEffectInstantiatePosition;
	private BuildingBase		buildingBase;
	private DestroyableBase		destroyableBuildingBase;
	private bool				isInited;
	private bool				isFromLevelStart;
	private UILabel				ourLabel;
	private TimerMode			ourMode;
	private Transform			ourSliderParent;
	/// <summary>
	/// Slots 0, 1 and 2 hold the sprites whose names end in 1, 2 and 3; this array is what
	/// GUIHelper.SetValueForThreePartBar receives.
	/// </summary>
	private UISprite[]			cachedThreePartBar;
	private GameObject			threePartBackGround;
	/// <summary>
	/// Lets Start, InitTimerHandler and InitDestruct all call CacheThreePartBarIfNeeded without
	/// repeating the child search.
	/// </summary>
	private bool				isThreePartBarCached;
	private TimeSpan			totalTimeLeft;
	private Transform 			constructionPart;
	private Transform 			part01;
	private Transform 			part02;
	private Transform 			part03;
	private Transform 			amountVisualization;
	private Transform 			partDynamic01;
	private Transform 			partActiveParticleSystem;
	private Transform			partDynamicParticleSystem01;
	private Transform			partDynamicParticleSystem02;
	private Transform 			shadow;
	private Transform 			buildingSitePart;
	private Transform 			shadowBuildingSite;
	private Transform 			partTroop;
	private Transform 			dynamicLightToGround;
	private Transform 			snowWrapper;
	private Transform 			partSignUpgrade;
	private Transform 			partSignArmor;
	/// <summary>
	/// Phase of the sine pulse in UpdateDynamicLight; at partDynamicTweenSpeed 3 it advances 3
	/// radians per second, so one full 2π cycle takes about 2.1 seconds.
	/// </summary>
	private float				partDynamicTweenTimer;
    private float				partDynamicTweenSpeed	= 3.0f;
	private Color				originalPartDynamicColor;

    /// <summary>
    /// Set in SetDynamicLight for VehicleFactory, Hangar and EliteBarracks; switches
    /// UpdateDynamicLight from a smooth sine pulse to bursts of Perlin-noise flicker.
    /// </summary>
    private bool                isPartDynamicWeldingLight;
    /// <summary>
    /// Lerp weight from the tween-to colour (0) to the original colour (1) used for both the part
    /// and the ground light.
    /// </summary>
    private float               partDynamicTweenLerpValue   = 1.0f;
    private Color               partDynamicTweenToColor;
    /// <summary>
    /// The Perlin sample position moves 15 units per second during a burst, which makes the flicker
    /// fast.
    /// </summary>
    private float               noiseSpeed                  = 15.0f;
    private float               noiseXValue                 = 0.0f;
    /// <summary>
    /// A burst lasts a random 1.5 to 3 seconds of counted flicker time, and the pause between
    /// bursts a random 0.3 to 0.9 seconds.
    /// </summary>
    private float               noiseOnMinTime              = 1.50f;
    private float               noiseOnMaxTime              = 3.0f;
    private float               noiseOffMinTime             = 0.30f;
    private float               noiseOffMaxTime             = 0.90f;
    private float               noiseOnTimeCounter;
    private float               noiseOffTimeCounter;
    /// <summary>
    /// Captured only for VehicleFactory and Hangar in SetDynamicLight; DeactivatePartDynamic writes
    /// it back before hiding the ground light.
    /// </summary>
    private Color               originalDynamicLightToGroundColor;
    private Color               dynamicLightToGroundTweenToColor;



    private Engineer            engineer;
    /// <summary>
    /// Either 0 or 0.4 seconds depending on isFromLevelStart; also scales the component removal
    /// delay at the end of InitTimerHandler.
    /// </summary>
    private float               engineerDelayTime;
	/// <summary>
	/// Set by HideForMapEditor and cleared by ShowForMapEditor; Update returns early while it is
	/// on.
	/// </summary>
	private bool				isMapEditorForceHideOn;
	/// <summary>
	/// Added to the followed position in LateUpdate, but only in Destruct mode.
	/// </summary>
	private Vector3				destructibleOffset;
	/// <summary>
	/// Holds what HidePartDynamic returned, so ShowForMapEditor restarts the dynamic parts only
	/// when something had really been switched off.
	/// </summary>
	private bool				shouldShowPartDynamic;

    void Awake()
    {
        myTransform = transform;
    }

	// Use this for initialization
	void Start ()
	{
		// Unity runs Start before the first Update, so ourLabel is ready when Update first uses it
		// even if an init method ran earlier.
		ourLabel = myTransform.FindChild("Timer").GetComponent<UILabel>() as UILabel;

		// Does nothing if an init method has already cached the bar.
		CacheThreePartBarIfNeeded();
		
		// Each instance draws its own first pause and burst length, so separate welding lights
		// begin flickering at different moments.
		noiseOffTimeCounter	= UnityEngine.Random.Range(noiseOffMinTime, noiseOffMaxTime);
		noiseOnTimeCounter	= UnityEngine.Random.Range(noiseOnMinTime, noiseOnMaxTime);
	}
	
	/// <summary>
	/// Expects buildingInfo non-null and followTransform to sit under a parent holding
	/// "Wrapper/..." children, with shadow objects one level higher; Training and Develop on the
	/// own map read followTransform.parent directly.
	/// </summary>
	public void InitTimerHandler(Transform followTransform, BuildingBase buildingInfo, TimerMode timerMode, bool isFromLevelStart)
	{
		// The parameter shares the field's name, so this. is needed to store it.
		this.isFromLevelStart	= isFromLevelStart;

		transformToFollow		= followTransform;
		buildingBase			= buildingInfo;
		ourMode					= timerMode;
		
		// Must run before the bar visibility loops at the end of this method, because the cached
		// sprites and background are toggled there.
		CacheThreePartBarIfNeeded();

		switch(ourMode)
		{
			// Upgrade shows the construction scaffolding and hides the troop and both sign parts
			// until ResetUpgradeBuilding reverses it.
			case TimerMode.Upgrade:

				if (followTransform != null && followTransform.parent != null)
				{
					constructionPart = followTransform.parent.FindChild("Wrapper/Part_Construction");

					if (constructionPart != null)
					{
						constructionPart.gameObject.SetActive(true);
					}

					partTroop = followTransform.parent.FindChild("Wrapper/Part_Troop");

					if (partTroop != null)
					{
						partTroop.gameObject.SetActive(false);
					}

					partSignUpgrade = followTransform.parent.FindChild("Wrapper/Part_Sign_Upgrade");
					
					if (partSignUpgrade != null)
					{
						partSignUpgrade.gameObject.SetActive(false);
					}
					
					partSignArmor = followTransform.parent.FindChild("Wrapper/Part_Sign_Armor");
					
					if (partSignArmor != null)
					{
						partSignArmor.gameObject.SetActive(false);
					}

					// Engineers are only sent on maps other than EnemyHq and ReplayHq; with
					// isFromLevelStart the 0.4 s delay also makes WaitToActivateEngineer pass true
					// to ActivateEngineer.
					if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq &&
					    GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
					{
						engineerDelayTime	= 0.0f;
	
						if (this.isFromLevelStart)
						{
							engineerDelayTime = 0.4f;
						}
	
						// Started by name so DeactivateEngineer can stop it with
						// StopCoroutine("WaitToActivateEngineer"); Unity only stops string-started
						// coroutines that way.
						StartCoroutine("WaitToActivateEngineer", engineerDelayTime);
					}
				}

				if (ControllerHelper.buildingController != null)
				{
					// Goes Inactive on every map except that on EnemyHq the AP, AT, AA and EMP
					// mines keep their state; for example a mine on the own map still becomes
					// Inactive.
					if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq ||
						(buildingBase.buildingType != Base.BuildingType.APMine &&
					    buildingBase.buildingType != Base.BuildingType.ATMine &&
					    buildingBase.buildingType != Base.BuildingType.AAMine &&
					    buildingBase.buildingType != Base.BuildingType.EMPMine))
					{
						ControllerHelper.buildingController.SetBuildingState(buildingBase.id, BuildingBase.BuildingState.Inactive);	
					}
				}
				break;
			// Build hides every finished-model part and the normal shadow and shows the building
			// site and its shadow; the completion branch in Update reverses each of these.
			case TimerMode.Build:

				if (followTransform != null && followTransform.parent != null)
				{
					part01 						= followTransform.parent.FindChild("Wrapper/Part_01");

					if (part01 != null)
					{
						part01.gameObject.SetActive(false);
					}

					part02 						= followTransform.parent.FindChild("Wrapper/Part_02");
	
					if (part02 != null)
					{
						part02.gameObject.SetActive(false);
					}
	
					part03 						= followTransform.parent.FindChild("Wrapper/Part_03");

					if (part03 != null)
					{
						part03.gameObject.SetActive(false);
					}

					amountVisualization 		= followTransform.parent.FindChild("Wrapper/AmountVisualization");

					if (amountVisualization != null)
					{
						amountVisualization.gameObject.SetActive(false);
					}
	
					partDynamic01 				= followTransform.parent.FindChild("Wrapper/Part_Dynamic01");

					if (partDynamic01 != null)
					{
						partDynamic01.gameObject.SetActive(false);
					}
	
					partActiveParticleSystem 	= followTransform.parent.FindChild("Wrapper/Part_ActiveParticleSystem");

					if (partActiveParticleSystem != false)
					{
						partActiveParticleSystem.gameObject.SetActive(false);
					}
	
					partDynamicParticleSystem01	= followTransform.parent.FindChild("Wrapper/Part_Dynamic_ParticleSystem01");

					// The dynamic particle systems are stopped rather than deactivated, so
					// ShowPartDynamic can later restart them with Play.
					if (partDynamicParticleSystem01 != null && partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null)
					{
						partDynamicParticleSystem01.GetComponent<ParticleSystem>().Stop();
					}

					partDynamicParticleSystem02	= followTransform.parent.FindChild("Wrapper/Part_Dynamic_ParticleSystem02");

					if (partDynamicParticleSystem02 != null && partDynamicParticleSystem02.GetComponent<ParticleSystem>() != null)
					{
						partDynamicParticleSystem02.GetComponent<ParticleSystem>().Stop();
					}
	
					// The shadow objects are siblings of the building's parent, so they are looked
					// up one level above the Wrapper.
					if (followTransform.parent.parent != null)
					{
						shadow 						= followTransform.parent.parent.FindChild("Shadow");

						if (shadow != null)
						{
							shadow.gameObject.SetActive(false);
						}

						shadowBuildingSite 			= followTransform.parent.parent.FindChild("ShadowBuildingSite");

						if (shadowBuildingSite != null)
						{
							shadowBuildingSite.gameObject.SetActive(true);
						}
					}

					buildingSitePart 			= followTransform.parent.FindChild("Wrapper/Part_BuildingSite");

					if (buildingSitePart != null)
					{
						buildingSitePart.gameObject.SetActive(true);
					}

					partTroop 					= followTransform.parent.FindChild("Wrapper/Part_Troop");

					if (partTroop != null)
					{
						partTroop.gameObject.SetActive(false);
					}

					snowWrapper					= followTransform.parent.FindChild("Wrapper/SnowWrapper");

					if (snowWrapper != null)
					{
						snowWrapper.gameObject.SetActive(false);
					}
					
					partSignUpgrade = followTransform.parent.FindChild("Wrapper/Part_Sign_Upgrade");
					
					if (partSignUpgrade != null)
					{
						partSignUpgrade.gameObject.SetActive(false);
					}
					
					partSignArmor = followTransform.parent.FindChild("Wrapper/Part_Sign_Armor");
					
					if (partSignArmor != null)
					{
						partSignArmor.gameObject.SetActive(false);
					}

					if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq &&
					    GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
					{
						engineerDelayTime	= 0.0f;
	
						if (this.isFromLevelStart)
						{
							engineerDelayTime = 0.4f;
						}
	
						StartCoroutine("WaitToActivateEngineer", engineerDelayTime);
					}
				}

				// Unlike Upgrade, a new building is set Inactive on every map, mines included.
				if (ControllerHelper.buildingController != null)
				{					
					ControllerHelper.buildingController.SetBuildingState(buildingBase.id, BuildingBase.BuildingState.Inactive);	
				}

				break;
			// Training and Develop only light the building on the own map; Training also starts
			// particle system 01, which DeactivatePartDynamic stops at the end.
			case TimerMode.Training:

				if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
					SetDynamicLight(followTransform, buildingInfo);

					partDynamicParticleSystem01	= followTransform.parent.FindChild("Wrapper/Part_Dynamic_ParticleSystem01");

					if (partDynamicParticleSystem01 != null && partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null)
					{
						partDynamicParticleSystem01.GetComponent<ParticleSystem>().Play();
					}
				}

				break;
			case TimerMode.Develop:

				if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
				{
					SetDynamicLight(followTransform, buildingInfo);
				}

				break;
		}

		// On the own map Training and Develop show only the label, while Build and Upgrade show
		// the bar too; on any other map the bar is hidden and this component is scheduled for
		// removal.
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			if (timerMode == TimerMode.Training || timerMode == TimerMode.Develop)
			{
				for(int count = 0; count < cachedThreePartBar.Length; count++)
				{
					cachedThreePartBar[count].gameObject.SetActive(false);
				}
				
				threePartBackGround.SetActive(false);
			}
			else
			{
				for(int count = 0; count < cachedThreePartBar.Length; count++)
				{
					cachedThreePartBar[count].gameObject.SetActive(true);
				}
				
				threePartBackGround.SetActive(true);
			}
		}
		else
		{
			for(int count = 0; count < cachedThreePartBar.Length; count++)
			{
				cachedThreePartBar[count].gameObject.SetActive(false);
			}
			
			threePartBackGround.SetActive(false);

			// Removes only this component, not the widget object, after engineerDelayTime times
			// ten seconds, for example 4 s when started from level start; Update already returns
			// early on these maps.
			Destroy(myTransform.gameObject.GetComponent<TimerHandler>(), engineerDelayTime * 10.0f);
		}

		// Update and LateUpdate start working only from here on.
		isInited				= true;
	}

	/// <summary>
	/// Turns on the Part_Dynamic01 effect, picks its animation by level, sets its starting and
	/// tween-to colours, and for VehicleFactory and Hangar also prepares the ground light.
	/// </summary>
	private void SetDynamicLight(Transform followTransform, BuildingBase buildingInfo)
	{
		// DYNAMIC LIGHT
		partDynamic01 				= followTransform.parent.FindChild("Wrapper/Part_Dynamic01");

		if (partDynamic01 != null)
		{
            if (buildingInfo.buildingType == Base.BuildingType.VehicleFactory ||
                buildingInfo.buildingType == Base.BuildingType.Hangar ||
                buildingInfo.buildingType == Base.BuildingType.EliteBarracks)
            {
                isPartDynamicWeldingLight   = true;
            }

			if (partDynamic01.GetComponent<Sprite3dAnimated>() != null && buildingInfo != null)
			{
                // The key is the level followed by an underscore, so a level 3 building uses "3_".
                partDynamic01.GetComponent<Sprite3dAnimated>().ChangeDictionaryIndex(buildingInfo.level + "_", 10, false, 0);
			}

			partDynamic01.gameObject.SetActive(true);

			// Colour work is done only when the effect has exactly one child with a Renderer;
			// UpdateDynamicLight and DeactivatePartDynamic apply the same test.
			if (partDynamic01.childCount == 1 && partDynamic01.GetChild(0).GetComponent<Renderer>() != null)
			{
				// Reading .material gives this renderer its own material instance, so colour
				// changes here stay on this building.
				originalPartDynamicColor						= partDynamic01.GetChild(0).GetComponent<Renderer>().material.color;

                // Starting alpha: EliteBarracks 0.35, VehicleFactory and Hangar 0.4, every other
                // type 0.5.
                if (isPartDynamicWeldingLight)
                {
                    if (buildingInfo.buildingType == Base.BuildingType.EliteBarracks)
                    {
				        originalPartDynamicColor.a					= 0.35f;
                    }
                    else
                    {
				        originalPartDynamicColor.a					= 0.4f;
                    }
                }
                else
                {
                    if (buildingInfo.buildingType == Base.BuildingType.Barracks)
                    {
				        originalPartDynamicColor.a                  = 0.5f;
                    }
                    else
                    {
				        originalPartDynamicColor.a					= 0.5f;
                    }
                }

				partDynamic01.GetChild(0).GetComponent<Renderer>().material.color	= originalPartDynamicColor;
			}

            // Copies whatever originalPartDynamicColor holds, which is still its default value
            // when the renderer check above failed.
            partDynamicTweenToColor     = originalPartDynamicColor;

            // Only alpha differs from the start colour: Barracks 0.7, EliteBarracks 1.1, all other
            // types 0.755, so the pulse swings between the two alphas.
            if (buildingInfo.buildingType == Base.BuildingType.Barracks)
            {
               partDynamicTweenToColor.a    = 0.7f;
            }
            else if (buildingInfo.buildingType == Base.BuildingType.EliteBarracks)
            {
               partDynamicTweenToColor.a    = 1.1f;
            }
            else
            {
               partDynamicTweenToColor.a    = 0.755f;
            }
        }

		// Tests transformToFollow while the lookup uses followTransform; here both are the same
		// object because InitTimerHandler assigned the field before calling this.
		if (transformToFollow.parent.parent != null)
		{
			// DYNAMIC LIGHT TO GROUND
			dynamicLightToGround	= followTransform.parent.parent.FindChild("DynamicLightToGround");
			
			if (dynamicLightToGround != null)
			{
				// Only VehicleFactory and Hangar switch the ground light on and record its
				// colours; for them it flickers together with the welding light.
				if (buildingInfo.buildingType == Base.BuildingType.VehicleFactory ||
				    buildingInfo.buildingType == Base.BuildingType.Hangar)
				{
					dynamicLightToGround.gameObject.SetActive(true);
					
					if (dynamicLightToGround.GetComponent<Renderer>() != null)
					{
						dynamicLightToGround.GetComponent<Renderer>().enabled	= true;

						originalDynamicLightToGroundColor						= dynamicLightToGround.GetComponent<Renderer>().material.color;
						
						dynamicLightToGroundTweenToColor						= originalDynamicLightToGroundColor;
						// The ground light's tween-to colour keeps the original RGB with alpha
						// 0.6.
						dynamicLightToGroundTweenToColor.a						= 0.60f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Destruct counterpart of InitTimerHandler: it keeps the camera offset, always shows the full
	/// bar, stores the sound manager and sends an engineer unless on EnemyHq or ReplayHq.
	/// </summary>
	public void InitDestruct(Transform followTransform, DestroyableBase DestroyableInfo, Vector3 camOffset, bool isFromLevelStart)
	{
		this.isFromLevelStart	= isFromLevelStart;

		transformToFollow		= followTransform;
		destroyableBuildingBase = DestroyableInfo;
		ourMode					= TimerMode.Destruct;
		destructibleOffset		= camOffset;

		CacheThreePartBarIfNeeded();

		for(int count = 0; count < cachedThreePartBar.Length; count++)
		{
			cachedThreePartBar[count].gameObject.SetActive(true);
		}
		
		threePartBackGround.SetActive(true);

		// Stores the tagged sound manager in the shared ControllerHelper field, which the Destruct
		// completion branch of Update uses for its sounds.
		GameObject SoundManagerObject				= GameObject.FindGameObjectWithTag("SoundManager");
		
		if(SoundManagerObject != null)
		{
			ControllerHelper.soundManager			= SoundManagerObject.GetComponent<SoundManager>();
		}

		if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.EnemyHq &&
		    GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
		{
			engineerDelayTime	= 0.0f;

			if (this.isFromLevelStart)
			{
				engineerDelayTime = 0.4f;
			}

			StartCoroutine("WaitToActivateEngineer", engineerDelayTime);
		}

		isInited				= true;
	}

	/// <summary>
	/// Formats as minutes:seconds from the Minutes and Seconds parts only, so 75 s gives "1:15", 5
	/// s gives "0:05" and 3725 s (1 h 2 min 5 s) gives "2:05".
	/// </summary>
	public static string GetStringWithColonSeparationFromTimeSpan(TimeSpan ts)
	{
		return (ts.Minutes > 0 ? ts.Minutes+":" : "0:") + (ts.Seconds < 10 ? "0" : "") + ts.Seconds;
	}

	public static string GetStringFromTimeSpan(TimeSpan ts)
	{
		// Joins the non-zero days, hours and minutes with their LocalizationHelper unit texts and
		// no separators, then always adds seconds; 65 s gives "1" plus the minute text plus "5"
		// plus the second text.
		return (ts.Days > 0 ? ts.Days+LocalizationHelper.GetDay() : "") + (ts.Hours > 0 ? ts.Hours+LocalizationHelper.GetHour() : "") + (ts.Minutes > 0 ? ts.Minutes+LocalizationHelper.GetMinute() : "") + ts.Seconds+LocalizationHelper.GetSecond();
	}

	/// <summary>
	/// Walks days, hours, minutes, then seconds, writing each non-zero part; every written part
	/// before seconds uses one slot of the budget, and the loop stops when the budget reaches zero
	/// or after the seconds step. A budget of 0 or less returns an empty string.
	/// </summary>
	public static string GetStringFromTimeSpan(TimeSpan ts, int showMaxThisManyDifferentTimeTypes)
	{
		string tmpString				= "";

		bool tmpCheckForDays			= false;
		bool tmpCheckForHours			= false;
		bool tmpCheckForMins			= false;
		bool tmpCheckInProgress			= false;

		// With budget 2: 1 day 3 h 20 min gives days and hours only; 3 h 0 min 5 s gives hours,
		// skips minutes and then adds 5 seconds.
		while (showMaxThisManyDifferentTimeTypes > 0 && !tmpCheckInProgress)
		{
			if (!tmpCheckForDays)
			{
				tmpCheckForDays			= true;

				if (ts.Days > 0)
				{
					tmpString			+= ts.Days + LocalizationHelper.GetDay() + " ";

					--showMaxThisManyDifferentTimeTypes;
				}
			}
			else if (!tmpCheckForHours)
			{
				tmpCheckForHours		= true;

				if (ts.Hours > 0)
				{
					tmpString			+= ts.Hours + LocalizationHelper.GetHour() + " ";

					--showMaxThisManyDifferentTimeTypes;
				}
			}
			else if (!tmpCheckForMins)
			{
				tmpCheckForMins			= true;

				if (ts.Minutes > 0)
				{
					tmpString			+= ts.Minutes + LocalizationHelper.GetMinute() + " ";

					--showMaxThisManyDifferentTimeTypes;
				}
			}
			else if (!tmpCheckInProgress)
			{
				tmpCheckInProgress		= true;

				if (ts.Seconds > 0)
				{
					tmpString			+= ts.Seconds+LocalizationHelper.GetSecond();
				}

				// Reached only when no earlier part was written and seconds are zero, so a zero
				// span still reads as "0" plus the second text.
				if (tmpString.Length == 0)
				{
					tmpString			+= "0"+LocalizationHelper.GetSecond();
				}
			}
		}

		// Removes the trailing space left when the loop stopped right after a day, hour or minute
		// part.
		return tmpString.Trim();
	}

	public static string GetStringFromSecondsInt(int timeInSeconds)
	{
		// The int is turned into a TimeSpan, so 3725 becomes 1 h 2 min 5 s before formatting.
		return GetStringFromTimeSpan(TimeSpan.FromSeconds(timeInSeconds));
	}

	public static string GetStringFromSecondsInt(int timeInSeconds, int showMaxThisManyDifferentTimeTypes)
	{
		return GetStringFromTimeSpan(TimeSpan.FromSeconds(timeInSeconds), showMaxThisManyDifferentTimeTypes);
	}

	/// <summary>
	/// Formats the full text, then keeps it up to and including the first 'h', 'm' or 's'
	/// character, or all of it when none occurs; where that cut falls depends on the unit texts
	/// LocalizationHelper returns.
	/// </summary>
	public static string GetStrippedStringFromSecondsInt(int timeInSeconds)
	{
		string tmpString				= GetStringFromTimeSpan(TimeSpan.FromSeconds(timeInSeconds));

		for(int tmpStringIterator = 0; tmpStringIterator < tmpString.Length; ++tmpStringIterator)
		{
			if (tmpString[tmpStringIterator].Equals('h') || tmpString[tmpStringIterator].Equals('m') || tmpString[tmpStringIterator].Equals('s'))
			{
				return tmpString.Substring(0, tmpStringIterator + 1);
			}
		}

		return tmpString;
	}

	/// <summary>
	/// Writes days, hours and minutes but never seconds, so 90061 s gives one day, one hour and one
	/// minute, and anything under 60 s gives an empty string.
	/// </summary>
	public static string GetLongTimeWithoutSeconds(int timeInSeconds)
	{
		string tmpString				= "";

		TimeSpan tmpTimeSpan			= TimeSpan.FromSeconds(timeInSeconds);

		if (tmpTimeSpan.Days > 0)	{ tmpString += tmpTimeSpan.Days + LocalizationHelper.GetDay()		+ " "; }
		if (tmpTimeSpan.Hours > 0)	{ tmpString += tmpTimeSpan.Hours + LocalizationHelper.GetHour()		+ " "; }
		if (tmpTimeSpan.Minutes > 0){ tmpString += tmpTimeSpan.Minutes + LocalizationHelper.GetMinute()	  ; }

		return tmpString.Trim();
	}

	void Update()
	{
		if (!isInited)
		{
			return;
		}

		// Label, bar, light and completion handling only run on the player's own map.
		if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.OurHq)
		{
			return;
		}

		if (isMapEditorForceHideOn)
		{
			return;
		}

		switch(ourMode)
		{
			case TimerMode.Upgrade:

				// Checked first, so once the upgrade is no longer under work the completion branch
				// runs that same frame.
				if (buildingBase.IsUpgradeUnderWork())
				{
					if (isBuildingResurrectionActive)
					{
						// While the resurrection effect plays, label and bar stay hidden; when it
						// ends both are forced on once and normal updating starts on the next
						// frame.
						if (buildingBase != null && ControllerHelper.buildingController.IsBuildingResurrectionActive(buildingBase.id))
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}
	
							if (ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(false);
							}
						}
						else
						{
							isBuildingResurrectionActive	= false;

							ourLabel.gameObject.SetActive(true);
							ourSliderParent.gameObject.SetActive(true);
						}
					}
					else
					{
						// Ha a selectedobject van mozgatva es nem zold, akkor elrejtjuk a labelt es a sliderparentet amugy ha nem active akkor visszakapcsoljuk oket
						if ((ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && !ControllerHelper.touchClicker.IsSelectedBuildingInGreen()) ||
						    (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingPlace))
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}
	
							if (ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(false);
							}
						}
						else
						{
							if (!ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(true);
							}
	
							if (!ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(true);
							}
						}
	
						// The label shows at most two time units, and the bar takes the completion
						// percentage straight from buildingBase.
						totalTimeLeft				= buildingBase.GetUpgradeTimeRemaining();
						ourLabel.text				= GetStringFromTimeSpan(totalTimeLeft, 2);
						
						GUIHelper.SetValueForThreePartBar(cachedThreePartBar, buildingBase.GetUpgradeCompletionPercentage());
					}
				}
				else
				{
					// Completion: scaffolding off and state Idle via ResetUpgradeBuilding, ready
					// sound, upgrade particles, then DestroyTimerHandler.
					ResetUpgradeBuilding();

					if (ControllerHelper.soundManager != null)
					{
                        // An HQ above level 3 plays no ready sound here; a level 3 HQ still does,
                        // and so does every other type.
                        if (buildingBase != null && buildingBase.buildingType == Base.BuildingType.HQ && buildingBase.level > 3)
                        {
                            // nope
                        }
                        else
                        {
						    ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.BuildingReady);
                        }
					}

                    GameObject tmpParticleGameObject    = null;

					// The snow variant of the effect is chosen from the current base's terrain.
					if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.buildingUpgradeSnow) as GameObject;
					}
					else
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.buildingUpgrade) as GameObject;
					}

					if (tmpParticleGameObject != null && ControllerHelper.buildingController != null)
					{
						Transform tmpBuildingArea		= ControllerHelper.buildingController.GetBuildingArea(buildingBase.id);
						
						if (tmpBuildingArea != null)
						{
							// The effect appears at the building area's position but keeps the
							// prefab's own rotation.
							Instantiate(tmpParticleGameObject, tmpBuildingArea.position, tmpParticleGameObject.transform.rotation);
						}
					}

					// Also releases the engineer and construction yard, because Upgrade is one of
					// the modes DestroyTimerHandler handles that way.
					DestroyTimerHandler();
				}

				break;
			case TimerMode.Build:

				if (buildingBase.IsBuildingUnderWork())
				{
					if (isBuildingResurrectionActive)
					{
						if (buildingBase != null && ControllerHelper.buildingController.IsBuildingResurrectionActive(buildingBase.id))
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}

							if (ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(false);
							}

							// During resurrection the building-site shadow is also hidden while
							// the controller reports the building as hiding, and shown again once
							// resurrection ends.
							if (shadowBuildingSite != null && shadowBuildingSite.gameObject.activeSelf &&
								ControllerHelper.buildingController.IsBuildingHidingInResurrection(buildingBase.id))
							{
								shadowBuildingSite.gameObject.SetActive(false);
							}
						}
						else
						{
							isBuildingResurrectionActive	= false;

							ourLabel.gameObject.SetActive(true);
							ourSliderParent.gameObject.SetActive(true);

							if (shadowBuildingSite != null)
							{
								shadowBuildingSite.gameObject.SetActive(true);
							}
						}
					}
					else
					{
						// Ha a selectedobject van mozgatva es nem zold, akkor elrejtjuk a labelt es a sliderparentet amugy ha nem active akkor visszakapcsoljuk oket
						if ((ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && !ControllerHelper.touchClicker.IsSelectedBuildingInGreen()) ||
						    (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingPlace))
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}

							if (ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(false);
							}
						}
						else
						{
							if (!ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(true);
							}

							if (!ourSliderParent.gameObject.activeSelf)
							{
								ourSliderParent.gameObject.SetActive(true);
							}
						}

						totalTimeLeft				= buildingBase.GetBuildTimeRemaining();
						ourLabel.text				= GetStringFromTimeSpan(totalTimeLeft, 2);

						GUIHelper.SetValueForThreePartBar(cachedThreePartBar, buildingBase.GetBuildingCompletionPercentage());
					}
				}
				else
				{
					// Completion of a build reverses the hiding done in InitTimerHandler; a Bunker
					// never gets Part_02 switched on.
					if (part01 != null)
					{
						part01.gameObject.SetActive(true);
					}

					if (part02 != null && buildingBase.buildingType != Base.BuildingType.Bunker)
					{
						part02.gameObject.SetActive(true);
					}

					if (part03 != null)
					{
						part03.gameObject.SetActive(true);
					}
					
					if (shadow != null)
					{
						shadow.gameObject.SetActive(true);
					}

					if (shadowBuildingSite != null)
					{
						shadowBuildingSite.gameObject.SetActive(false);
					}
	
					if (partActiveParticleSystem != null)
					{
						partActiveParticleSystem.gameObject.SetActive(true);
					}

					if (buildingSitePart != null)
					{
						buildingSitePart.gameObject.SetActive(false);
					}

					// The snow layer appears only on snow terrain bases.
					if (snowWrapper != null && GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
					{
						snowWrapper.gameObject.SetActive(true);
					}

					if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && partTroop != null)
					{
						partTroop.gameObject.SetActive(true);
					}

					if (ControllerHelper.buildingController != null)
					{
						// Set back to Idle after InitTimerHandler made it Inactive.
						ControllerHelper.buildingController.SetBuildingState(buildingBase.id, BuildingBase.BuildingState.Idle);
					}

					if (ControllerHelper.soundManager != null)
					{
						ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType, SoundManager.SoundType.BuildingReady);
					}

                    GameObject tmpParticleGameObject    = null;

					if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.buildingBuildSnow) as GameObject;
					}
					else
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.buildingBuild) as GameObject;
					}

					if (tmpParticleGameObject != null && ControllerHelper.buildingController != null)
					{
						Transform tmpBuildingArea		= ControllerHelper.buildingController.GetBuildingArea(buildingBase.id);
						
						if (tmpBuildingArea != null)
						{
							Instantiate(tmpParticleGameObject, tmpBuildingArea.position, tmpParticleGameObject.transform.rotation);
						}
					}

					// Called with the building id after the state is Idle and before this widget
					// is destroyed.
					ControllerHelper.buildingController.CheckBuildingSingUpgradeAndArmor(buildingBase.id);

					DestroyTimerHandler();
				}

				break;
			case TimerMode.Training:

					// Remaining time is the latest training finish time for this building minus
					// the current game timestamp; with a boost active it is doubled, so 90 s shows
					// as 180 s.
					totalTimeLeft				= GVar.Instance.GetCurrentBase().FindHighestTrainingTimeOfBuilding(buildingBase.id, GVar.Instance.timestamp) - GVar.Instance.timestamp;

					// Ha van energia aktivalas, akkor ketszeres a gyartasi ido
					if (buildingBase.IsBoostActive())
					{
						totalTimeLeft				= TimeSpan.FromTicks(totalTimeLeft.Ticks * 2);
					}

					// Training and Develop never touch ourSliderParent because InitTimerHandler
					// left the bar hidden for them; only the label is toggled.
					if (totalTimeLeft.TotalSeconds > 0)
					{
						if (isBuildingResurrectionActive)
						{
							if (buildingBase != null && ControllerHelper.buildingController.IsBuildingResurrectionActive(buildingBase.id))
							{
								if (ourLabel.gameObject.activeSelf)
								{
									ourLabel.gameObject.SetActive(false);
								}
							}
							else
							{
								isBuildingResurrectionActive	= false;

								ourLabel.gameObject.SetActive(true);
							}
						}
						else
						{
							// During a building upgrade or while placing a building the label is
							// hidden and its text is not refreshed.
							if ((buildingBase != null && buildingBase.IsUpgradeUnderWork()) || (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingPlace))
							{
								if (ourLabel.gameObject.activeSelf)
								{
									ourLabel.gameObject.SetActive(false);
								}
							}
							else
							{
								if ((ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && !ControllerHelper.touchClicker.IsSelectedBuildingInGreen()))
								{
									if (ourLabel.gameObject.activeSelf)
									{
										ourLabel.gameObject.SetActive(false);
									}
								}
								else if (!ourLabel.gameObject.activeSelf)
								{
									ourLabel.gameObject.SetActive(true);
								}

								ourLabel.text			= GetStringFromTimeSpan(totalTimeLeft, 2);
							}
						}

						// The light animation waits until the building controller stops reporting
						// the building as hiding in resurrection.
						if (isBuildingHidingInResurrection)
						{
							if (buildingBase != null && ControllerHelper.buildingController.IsBuildingHidingInResurrection(buildingBase.id))
							{
							}
							else
							{
								isBuildingHidingInResurrection	= false;
							}
						}
						else
						{
							UpdateDynamicLight();
						}
					}
					else
					{
						// At zero the light's colours are restored and it is hidden before the
						// widget is destroyed.
						DeactivatePartDynamic();

						DestroyTimerHandler();
					}

				break;
			case TimerMode.Develop:

				// Uses the base-wide highest development time, not a per-building one, minus the
				// current timestamp.
				totalTimeLeft				= GVar.Instance.GetCurrentBase().FindHighestDevelopmentTime() - GVar.Instance.timestamp;

				// Ha van energia aktivalas, akkor ketszeres a gyartasi ido
				if (buildingBase.IsBoostActive())
				{
					totalTimeLeft			= TimeSpan.FromTicks(totalTimeLeft.Ticks * 2);
				}

				if (totalTimeLeft.TotalSeconds > 0)
				{
					if (isBuildingResurrectionActive)
					{
						if (buildingBase != null && ControllerHelper.buildingController.IsBuildingResurrectionActive(buildingBase.id))
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}
						}
						else
						{
							isBuildingResurrectionActive	= false;

							ourLabel.gameObject.SetActive(true);
						}
					}
					else
					{
						if (buildingBase != null && buildingBase.IsUpgradeUnderWork())
						{
							if (ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(false);
							}
						}
						else
						{
							if ((ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && !ControllerHelper.touchClicker.IsSelectedBuildingInGreen()) ||
							    (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingPlace))
							{
								if (ourLabel.gameObject.activeSelf)
								{
									ourLabel.gameObject.SetActive(false);
								}
							}
							else if (!ourLabel.gameObject.activeSelf)
							{
								ourLabel.gameObject.SetActive(true);
							}

							ourLabel.text		= GetStringFromTimeSpan(totalTimeLeft, 2);
						}
					}

					if (isBuildingHidingInResurrection)
					{
						if (buildingBase != null && ControllerHelper.buildingController.IsBuildingHidingInResurrection(buildingBase.id))
						{
						}
						else
						{
							isBuildingHidingInResurrection	= false;
						}
					}
					else
					{
						UpdateDynamicLight();
					}
				}
				else
				{
					DeactivatePartDynamic();

					DestroyTimerHandler();
				}
				
				break;
			case TimerMode.Destruct:

				// Remaining time and completion percentage both come from the destroyable object.
				totalTimeLeft				= destroyableBuildingBase.GetDestructTimeRemaining();
			
				if (totalTimeLeft.TotalSeconds > 0)
				{
					if (transformToFollow != null)
					{
						// Kept current each frame so the completion effects can use it after the
						// timer ends.
						destroyableEffectInstantiatePosition	= transformToFollow.position;
					}

					// Ha a selectedobject van mozgatva es nem zold, akkor elrejtjuk a labelt es a sliderparentet amugy ha nem active akkor visszakapcsoljuk oket
					if ((ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && !ControllerHelper.touchClicker.IsSelectedBuildingInGreen()) ||
					   (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingPlace))
					{
						if (ourLabel.gameObject.activeSelf)
						{
							ourLabel.gameObject.SetActive(false);
						}

						if (ourSliderParent.gameObject.activeSelf)
						{
							ourSliderParent.gameObject.SetActive(false);
						}
					}
					else
					{
						if (!ourLabel.gameObject.activeSelf)
						{
							ourLabel.gameObject.SetActive(true);
						}
						
						if (!ourSliderParent.gameObject.activeSelf)
						{
							ourSliderParent.gameObject.SetActive(true);
						}
					}

					ourLabel.text			= GetStringFromTimeSpan(totalTimeLeft, 2);

					GUIHelper.SetValueForThreePartBar(cachedThreePartBar, destroyableBuildingBase.GetDestructCompletionPercentage());
				}
				else
				{
                    GameObject tmpParticleGameObject    = null;

					if (GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow)
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.removeObstacleSnow) as GameObject;
					}
					else
					{
						tmpParticleGameObject			= Resources.Load(ParticleManager.removeObstacle) as GameObject;
					}

					if (tmpParticleGameObject != null)
					{
						// Spawned at the last recorded position with the prefab's own rotation.
						Instantiate(tmpParticleGameObject, destroyableEffectInstantiatePosition, tmpParticleGameObject.transform.rotation);
					}

					// Ha van kapott med akkor kivisszuk, ha nem akkor a sounds
					if (destroyableBuildingBase.medalsGotFromDestroyable > 0)
					{
						// SOUND
						if (ControllerHelper.soundManager != null)
						{
							ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.MedalFound);
						}
						
						// The medal effect and the notification, which formats the medal count
						// into the "YOU_FOUND_MEDALS" text, come on top of the removal particles.
						GameObject tmpMedalFoundObject	= Resources.Load(ParticleManager.medalFound) as GameObject;

						if (tmpMedalFoundObject != null)
						{
							Instantiate(tmpMedalFoundObject, destroyableEffectInstantiatePosition, tmpMedalFoundObject.transform.rotation);
						}

						ControllerHelper.inGameGUIController.ShowPositiveNotificationText(string.Format(TextManager.GetText("YOU_FOUND_MEDALS"), destroyableBuildingBase.medalsGotFromDestroyable), "none", ColorHelper.positivePopupText);
					}
					else if (ControllerHelper.soundManager != null)
					{
						ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.DestroyableRemoved);
					}

					// Destruct also goes through DeactivateEngineer, which finishes construction
					// by the destroyable's id since buildingBase is null here.
					DestroyTimerHandler();
				}

				break;
		}
	}

	/// <summary>
	/// Writes the effect colour each frame by lerping between tween-to and original colours;
	/// welding buildings flicker in Perlin-noise bursts, others pulse smoothly.
	/// </summary>
	private void UpdateDynamicLight()
	{
		if (partDynamic01 != null)
		{
			if (partDynamic01.childCount == 1 && partDynamic01.GetChild(0).GetComponent<Renderer>() != null)
			{
                if (isPartDynamicWeldingLight)
                {
                    // During the pause nothing is written, so the material keeps the colour from
                    // the end of the last burst.
                    noiseOffTimeCounter                                             -= Time.deltaTime;

                    if (noiseOffTimeCounter <= 0.0f)
                    {
                        partDynamicTweenTimer                                       += Time.deltaTime * partDynamicTweenSpeed;

                        noiseXValue                                                 += Time.deltaTime * noiseSpeed;

                        // Perlin output lies around 0 to 1, so the colour jumps irregularly
                        // between the two colours while a burst lasts.
                        partDynamicTweenLerpValue                                   = Mathf.PerlinNoise(noiseXValue, 0);
                        bool tmpOfOrOn                                              = false;
                        noiseOnTimeCounter                                          -= Time.deltaTime;
                        
                        // At the end of a burst the lerp value 1 with an alpha target of 0 writes
                        // the original RGB fully transparent, and new random pause and burst
                        // lengths are drawn.
                        if (noiseOnTimeCounter <= 0.0f)
                        {
                            tmpOfOrOn                                               = true;

                            partDynamicTweenLerpValue                               = 1.0f;

                            noiseXValue                                             = 0.0f;
                            noiseOffTimeCounter	                                    = UnityEngine.Random.Range(noiseOffMinTime, noiseOffMaxTime);
                            noiseOnTimeCounter	                                    = UnityEngine.Random.Range(noiseOnMinTime, noiseOnMaxTime);
                        }

                        partDynamic01.GetChild(0).GetComponent<Renderer>().material.color   = new Color(Mathf.Lerp(partDynamicTweenToColor.r, originalPartDynamicColor.r, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(partDynamicTweenToColor.g, originalPartDynamicColor.g, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(partDynamicTweenToColor.b, originalPartDynamicColor.b, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(partDynamicTweenToColor.a,
                                                                                                            tmpOfOrOn ? 0.0f : originalPartDynamicColor.a,
                                                                                                            partDynamicTweenLerpValue));

                        // The ground light uses the same lerp value, so it flickers in step with
                        // the welding light.
                        if (dynamicLightToGround != null && dynamicLightToGround.GetComponent<Renderer>() != null)
                        {
                            dynamicLightToGround.GetComponent<Renderer>().material.color    = new Color(Mathf.Lerp(dynamicLightToGroundTweenToColor.r, originalDynamicLightToGroundColor.r, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(dynamicLightToGroundTweenToColor.g, originalDynamicLightToGroundColor.g, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(dynamicLightToGroundTweenToColor.b, originalDynamicLightToGroundColor.b, partDynamicTweenLerpValue),
                                                                                                        Mathf.Lerp(dynamicLightToGroundTweenToColor.a,
                                                                                                            tmpOfOrOn ? 0.0f : originalDynamicLightToGroundColor.a,
                                                                                                            partDynamicTweenLerpValue));
                        }
                    }
                }
                else
                {
				    partDynamicTweenTimer                                       += Time.deltaTime * partDynamicTweenSpeed;
				    // Maps the sine wave into 0..1: timer 0 gives 0.5, π/2 gives 1 (original
				    // colour) and 3π/2 gives 0 (tween-to colour).
				    partDynamicTweenLerpValue                                   = (Mathf.Sin(partDynamicTweenTimer) + 1.0f) * 0.5f;

                    partDynamic01.GetChild(0).GetComponent<Renderer>().material.color   = new Color(Mathf.Lerp(partDynamicTweenToColor.r, originalPartDynamicColor.r, partDynamicTweenLerpValue),
                                                                                                    Mathf.Lerp(partDynamicTweenToColor.g, originalPartDynamicColor.g, partDynamicTweenLerpValue),
                                                                                                    Mathf.Lerp(partDynamicTweenToColor.b, originalPartDynamicColor.b, partDynamicTweenLerpValue),
                                                                                                    Mathf.Lerp(partDynamicTweenToColor.a, originalPartDynamicColor.a, partDynamicTweenLerpValue));
                }
			}
		}
	}

	/// <summary>
	/// Restores the original colours before hiding the effects, so the materials are left as they
	/// were before SetDynamicLight.
	/// </summary>
	private void DeactivatePartDynamic()
	{
		if (partDynamic01 != null)
		{
			if (partDynamic01.childCount == 1 && partDynamic01.GetChild(0).GetComponent<Renderer>() != null)
			{
				partDynamic01.GetChild(0).GetComponent<Renderer>().material.color		= originalPartDynamicColor;
			}

			partDynamic01.gameObject.SetActive(false);
		}

		if (partDynamicParticleSystem01 != null && partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null)
		{
			partDynamicParticleSystem01.GetComponent<ParticleSystem>().Stop();
		}
		
		if (partDynamicParticleSystem02 != null && partDynamicParticleSystem02.GetComponent<ParticleSystem>() != null)
		{
			partDynamicParticleSystem02.GetComponent<ParticleSystem>().Stop();
		}

		if (dynamicLightToGround != null && dynamicLightToGround.GetComponent<Renderer>() != null)
		{
			dynamicLightToGround.GetComponent<Renderer>().material.color	= originalDynamicLightToGroundColor;
			dynamicLightToGround.GetComponent<Renderer>().enabled			= false;
			dynamicLightToGround.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Counterpart of HidePartDynamic used by ShowForMapEditor; it restarts both particle systems
	/// and re-enables the ground light renderer.
	/// </summary>
	private void ShowPartDynamic()
	{
		if (partDynamic01 != null)
		{
			partDynamic01.gameObject.SetActive(true);
		}
		
		if (partDynamicParticleSystem01 != null && partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null)
		{
			partDynamicParticleSystem01.GetComponent<ParticleSystem>().Play();
		}
		
		if (partDynamicParticleSystem02 != null && partDynamicParticleSystem02.GetComponent<ParticleSystem>() != null)
		{
			partDynamicParticleSystem02.GetComponent<ParticleSystem>().Play();
		}
		
		if (dynamicLightToGround != null && dynamicLightToGround.GetComponent<Renderer>() != null)
		{
			dynamicLightToGround.GetComponent<Renderer>().enabled		= true;
			dynamicLightToGround.gameObject.SetActive(true);
		}
	}

	// Visszaadja hogy volt-e mit kikapcsolni
	private bool HidePartDynamic()
	{
		// Becomes true if any effect was active or playing, telling ShowForMapEditor whether to
		// restore them.
		bool here								= false;

		if (partDynamic01 != null && partDynamic01.gameObject.activeSelf)
		{
			partDynamic01.gameObject.SetActive(false);

			here								= true;
		}
		
		if (partDynamicParticleSystem01 != null && partDynamicParticleSystem01.GetComponent<ParticleSystem>() != null &&
			partDynamicParticleSystem01.GetComponent<ParticleSystem>().isPlaying)
		{
			partDynamicParticleSystem01.GetComponent<ParticleSystem>().Stop();
			
			here								= true;
		}
		
		if (partDynamicParticleSystem02 != null && partDynamicParticleSystem02.GetComponent<ParticleSystem>() != null &&
			partDynamicParticleSystem02.GetComponent<ParticleSystem>().isPlaying)
		{
			partDynamicParticleSystem02.GetComponent<ParticleSystem>().Stop();
			
			here								= true;
		}
		
		if (dynamicLightToGround != null && dynamicLightToGround.GetComponent<Renderer>() != null && dynamicLightToGround.gameObject.activeSelf)
		{
			dynamicLightToGround.GetComponent<Renderer>().enabled				= false;
			dynamicLightToGround.gameObject.SetActive(false);

			here								= true;
		}

		return here;
	}

	/// <summary>
	/// Runs after all Update calls, so the widget sits on the target's position for this frame;
	/// Destruct mode adds destructibleOffset.
	/// </summary>
	void LateUpdate()
	{
		if (!isInited || transformToFollow == null)
		{
			return;
		}

		if (ourMode == TimerMode.Destruct)
		{
			if (myTransform.position != transformToFollow.position + destructibleOffset)
			{
				myTransform.position = transformToFollow.position + destructibleOffset; 
			}
		}
		else
		{
			if (myTransform.position != transformToFollow.position)
			{
				myTransform.position = transformToFollow.position; 
			}
		}
	}

	/// <summary>
	/// Waits the given delay, then passes true to ActivateEngineer only when that delay was above
	/// zero, as when started from level start.
	/// </summary>
	private IEnumerator WaitToActivateEngineer(float seconds)
    {
        yield return new WaitForSeconds(seconds);

		ActivateEngineer(seconds > 0.0f ? true : false);
	}

	/// <summary>
	/// Reuses the first free engineer found by tag, or spawns a new one and ties it to the first
	/// free construction yard; buildingBase null means the destroyable is the target.
	/// </summary>
	private void ActivateEngineer(bool spawnEngineerToTargetBuilding)
	{
		// Getting and setting up the engineer
		GameObject[] tempEngineers	= GameObject.FindGameObjectsWithTag("Engineer");

		for (int tmpEngineersIterator = 0; tmpEngineersIterator < tempEngineers.Length; tmpEngineersIterator++)
		{
			Engineer tempEngineerSearch		= tempEngineers[tmpEngineersIterator].GetComponent<Engineer>();

			if ((tempEngineerSearch != null) && (tempEngineerSearch.IsEngineerFree()))
			{
				if (buildingBase != null)
				{
					// A reused engineer is re-aimed at this target, and its construction yard, if
					// it has one, records the working id.
					tempEngineerSearch.ReInitEngineer(buildingBase);

                    ConstructionYard cyObj = tempEngineerSearch.GetConstructionYard();
                    if (cyObj != null)
                    {
                        GVar.Instance.GetCurrentBase().SetWorkingBuildingIdForConstructionYard(cyObj.id, buildingBase.id);
                    }
				}
				else
				{
					tempEngineerSearch.ReInitEngineer(destroyableBuildingBase);

                    ConstructionYard cyObj = tempEngineerSearch.GetConstructionYard();
                    if (cyObj != null)
                    {
                        GVar.Instance.GetCurrentBase().SetWorkingDestroyableIdForConstructionYard(cyObj.id, destroyableBuildingBase.id);
                    }
				}

				// Stops at the first free engineer, so at most one engineer is assigned per call.
				engineer	= tempEngineerSearch;

				return;
			}
		}

		GameObject engineerContainerGameObject	= Resources.Load("Prefabs/Civilians/Engineer_Civilian") as GameObject;

		if (engineerContainerGameObject != null)
		{
			// The new engineer is placed at (9999, 9999, 9999) before InitEngineer receives the
			// spawn flag.
			GameObject tmpEngineer		= Instantiate(engineerContainerGameObject, new Vector3(9999, 9999, 9999), engineerContainerGameObject.transform.rotation) as GameObject;

			Functions.SetupBuildingAndTroopsMovingPlane(tmpEngineer, 1);

			engineer	= tmpEngineer.GetComponent<Engineer>();

			if (engineer != null)
			{
				ConstructionYard tmpConsYard		= GVar.Instance.GetCurrentBase().GetFirstFreeConstructionYard();

				if (tmpConsYard != null)
				{
					if (buildingBase != null)
					{
						GVar.Instance.GetCurrentBase().SetWorkingBuildingIdForConstructionYard(tmpConsYard.id, buildingBase.id);

						engineer.InitEngineer(buildingBase, tmpConsYard, spawnEngineerToTargetBuilding);
					}
					else
					{
						GVar.Instance.GetCurrentBase().SetWorkingDestroyableIdForConstructionYard(tmpConsYard.id, destroyableBuildingBase.id);

						engineer.InitEngineer(destroyableBuildingBase, tmpConsYard, spawnEngineerToTargetBuilding);
					}
				}
				else
				{
					// Without a free construction yard the new engineer is removed, while the
					// engineer field still refers to its component.
					Destroy(tmpEngineer);
				}
			}
		}
	}

	/// <summary>
	/// Stopping the coroutine first keeps a widget destroyed during its delay from sending an
	/// engineer afterwards; the base then finishes construction for the building or destroyable id.
	/// </summary>
	private void DeactivateEngineer()
	{
		StopCoroutine("WaitToActivateEngineer");

		if (buildingBase != null)
		{
			GVar.Instance.GetCurrentBase().FinishConstructionWithWorkingBuildingId(buildingBase.id);
		}
		else
		{
			GVar.Instance.GetCurrentBase().FinishConstructionWithWorkingDestroyableId(destroyableBuildingBase.id);
		}
	}

	public void HideForMapEditor()
	{
		// Must be recorded before deactivating, since HidePartDynamic checks which effects are
		// still active.
		shouldShowPartDynamic	= HidePartDynamic();

		// Deactivating the object also stops its running coroutines, so a pending
		// WaitToActivateEngineer does not resume later.
		this.gameObject.SetActive(false);
		isMapEditorForceHideOn	= true;
	}

	public void ShowForMapEditor()
	{
		if (shouldShowPartDynamic)
		{
			ShowPartDynamic();
		}

		this.gameObject.SetActive(true);
		isMapEditorForceHideOn	= false;
	}

	/// <summary>
	/// Reverses the Upgrade setup: scaffolding off, troop part back on the own map, state Idle,
	/// then the sign check on the own map.
	/// </summary>
	public void ResetUpgradeBuilding()
	{
		if (constructionPart != null)
		{
			constructionPart.gameObject.SetActive(false);
		}

		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && partTroop != null)
		{
			partTroop.gameObject.SetActive(true);
		}

		if (ControllerHelper.buildingController != null)
		{
			ControllerHelper.buildingController.SetBuildingState(buildingBase.id, BuildingBase.BuildingState.Idle);	
		}

		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			ControllerHelper.buildingController.CheckBuildingSingUpgradeAndArmor(buildingBase.id);
		}
	}

	public void DestroyTimerHandler()
	{
		// Only these modes start an engineer, so Training and Develop skip releasing one.
		if (ourMode == TimerMode.Build || ourMode == TimerMode.Upgrade || ourMode == TimerMode.Destruct)
		{
			DeactivateEngineer();
		}

		// Destroys the whole widget object, label and bar included, not just this component.
		Destroy(this.gameObject);
	}

	private void CacheThreePartBarIfNeeded()
	{
		if (!isThreePartBarCached)
		{
			ourSliderParent			= myTransform.FindChild("ThreePartBar");

			cachedThreePartBar		= new UISprite[3];

			// Children are sorted by name: suffix 1, 2 or 3 goes to that bar slot, else a "Back"
			// prefix marks the background; the suffix tests come first, so "Back1" would fill slot
			// 0.
			foreach(Transform tmpChildOfSliderParent in ourSliderParent)
			{
				if (tmpChildOfSliderParent.name.EndsWith("1"))
				{
					cachedThreePartBar[0] = tmpChildOfSliderParent.GetComponent<UISprite>();
				}
				else if (tmpChildOfSliderParent.name.EndsWith("2"))
				{
					cachedThreePartBar[1] = tmpChildOfSliderParent.GetComponent<UISprite>();
				}
				else if (tmpChildOfSliderParent.name.EndsWith("3"))
				{
					cachedThreePartBar[2] = tmpChildOfSliderParent.GetComponent<UISprite>();
				}
				else if (tmpChildOfSliderParent.name.StartsWith("Back"))
				{
					threePartBackGround	= tmpChildOfSliderParent.gameObject;
				}
			}

			isThreePartBarCached	= true;
		}
	}

	void OnDestroy()
	{
	}
}
