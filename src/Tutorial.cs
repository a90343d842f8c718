/*
 * Tracks the player's tutorial progress as a step value plus one-time bonus flags, and triggers
 * side effects as the steps advance. StartTutorial sets the first step. GoToNextPhase moves
 * forward one step per call: it logs analytics, notifies the server when loading from the network,
 * and grants bonuses when particular steps are reached. Reaching Ended finishes the tutorial and
 * restores the HUD. JumpBackToStep rewinds, and EndTutorial skips straight to the end. State is
 * read from and written to the shared GVar instance and the in-game GUI controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//represents the tutorial state of the player
[Serializable]
public class Tutorial
{
    public TutorialStatus tutorialStatus;
    public TutorialStep currentStep;
    public int tapAndHoldTutorial;
    public bool isMultiselectShown;
    public bool isTapAndHoldShowed;
    public bool goldMineBonusGiven;
    public bool troopsBonusGiven;
    public bool vaultBonusGiven;
    public bool steelYardBonusGiven;
    
    /// <summary>
    /// Start time of the current step, used to report the seconds spent on each step. It is reset
    /// on start and on every advance.
    /// </summary>
    DateTime currentStepStartTime = DateTime.UtcNow;

    public Tutorial()
    {}

    public void StartTutorial()
    {
        tutorialStatus = TutorialStatus.Started;
        currentStep = TutorialStep.Step1;
		
		#region Analytics
		currentStepStartTime = DateTime.UtcNow;
		// Opens a timed analytics event that the Ended branch of GoToNextPhase closes.
		FlurryAgent.LogTimedEvent("Tutorial");
		#endregion
    }

    public void GoToNextPhase()
    {
        // Once the step's integer value is 92 or more, calls do nothing: no analytics, no server
        // command and no increment.
        if ((int)currentStep >= 92)
        {
            return;
        }
		
		#region Analytics
		Dictionary<string, string> stepValue = new Dictionary<string, string>();
		// Analytics report the step being left, because the increment happens further down.
		stepValue.Add("Step_ID","TutorialStep"+(int)currentStep);
		stepValue.Add("Step_Number",((int)currentStep).ToString());
		FlurryAgent.LogEventWithParameters("TutorialStepPassed",stepValue);
		if (BuildHelper.usingFuseBoxx) {
			Hashtable attributes = new Hashtable();
			attributes.Add("Total Sessions Played", GVar.Instance.user.totalSessionsPlayed.ToString());
			attributes.Add("Seconds to complete Step",(DateTime.UtcNow-currentStepStartTime).TotalSeconds.ToString());
			attributes.Add("Total Seconds Active",Time.realtimeSinceStartup.ToString());
			FuseSDK.RegisterEvent("FTUE - Tutorial Completion by Step","Step Number",((int)currentStep).ToString(),attributes);
		}
		currentStepStartTime = DateTime.UtcNow;
		#endregion
		
        if (GVar.Instance.loadFromNet)
        {
            // The server is notified before the local step is incremented.
            NetClient.SendCommand("GoToNextTutorialStep", 0);
        }
        currentStep++;

        // These branches test the new step, so each bonus is granted when that step is reached.
        // The flags stop a rewind through JumpBackToStep from granting the same bonus twice.
        if(currentStep == TutorialStep.Ended)
        {
            tutorialStatus = TutorialStatus.Finished;
            MoveHUDElementsBackAfterTutorial();		
			
			#region Analytics
			FlurryAgent.EndTimedEvent("Tutorial");
			#endregion
			
            //move the medals down...
            for (int i = 0; i < ControllerHelper.inGameGUIController.medalsParent.transform.childCount; i++)
            {
                // The offset is 57 units when the UI root is iPhone height, and 115 units
                // otherwise.
                if (AspectRatioHelper.IsUIRootIphoneHeight())
                {
                    ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition -=
                            new Vector3(0, 57, 0);
                }
                else
                {
                    ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition -=
                    		new Vector3(0, 115, 0);
                }
            }

            for (int i = 0; i < ControllerHelper.inGameGUIController.battleRankParent.transform.childCount; i++)
            {
                if (AspectRatioHelper.IsUIRootIphoneHeight())
                {
                    ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition +=
                            new Vector3(0, 57, 0);
                }
                else
                {
                    ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition +=
                    		new Vector3(0, 115, 0);
                }
            }
            ControllerHelper.inGameGUIController.DoTutorialHUDHidings(TutorialStep.Ended);
        }
        else if(currentStep == TutorialStep.Resources1 && !goldMineBonusGiven)
        {
            //let the gold mine harvest for 90 min on first good normal visit
            GVar.Instance.playerBase.GetBuildingWithId(103).lastTimeHarvested = GVar.Instance.timestamp - new TimeSpan(1, 30, 0);                  
            // Set after building 103's lastTimeHarvested has been moved 1 h 30 min back from
            // GVar's timestamp, which makes it appear to have produced for 90 minutes.
            goldMineBonusGiven = true;
        }
        else if (currentStep == TutorialStep.BuildTroops4 && !troopsBonusGiven)
        {
            //give player 320 supplies after 1st barrack has been built
            GVar.Instance.user.GiveResource(new GameResource(320, GameResource.ResourceType.Supplies));
            
            troopsBonusGiven = true;
        }
        else if (currentStep == TutorialStep.SteelYard1 && !vaultBonusGiven)
        {
            //give the player enough money in purse to upgrade the vaults one time
            GVar.Instance.user.GiveResource(new GameResource(Math.Min(GVar.Instance.playerBase.maxCoinsStorage, GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Coins)), GameResource.ResourceType.Coins));
            // The coins granted are the smaller of max coin storage and the room left to collect.
            // For example, storage of 1000 with room for 400 grants 400.
            vaultBonusGiven = true;
        }
        else if (currentStep == TutorialStep.Name1 && !steelYardBonusGiven)
        {
            //give the player enough supplies to fill his steel yard to its maximum capacity
            GVar.Instance.user.GiveResource(new GameResource(Math.Min(GVar.Instance.playerBase.maxSupplyStorage, GVar.Instance.user.HowMuchCanStillCollect(GameResource.ResourceType.Supplies)), GameResource.ResourceType.Supplies));
            // As with coins, the supplies granted are capped by both max supply storage and the
            // room left to collect.
            steelYardBonusGiven = true;
        }
    }

    /// <summary>
    /// Sets the step without analytics or bonus changes, and sends the target step's integer value
    /// to the server.
    /// </summary>
    public void JumpBackToStep(TutorialStep step)
    {
        currentStep = step;
        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendCommand("JumpBackToTutorialStep", (int)step);
        }        
    }

    /// <summary>
    /// Unlike reaching Ended through GoToNextPhase, this closes no analytics event, grants no
    /// bonuses and sends 0 as the command argument.
    /// </summary>
    public void EndTutorial()
    {
        currentStep = TutorialStep.Ended;
        tutorialStatus = TutorialStatus.Finished;
        MoveHUDElementsBackAfterTutorial();
        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendCommand("DebugEndTutorial", 0);
        }
    }

    /// <summary>
    /// Shifts each medal child down by the offset for the current UI height, reapplies the Ended
    /// HUD hidings and turns the alliance HUD off. Positions move relative to where they already
    /// are, so every call shifts them again.
    /// </summary>
    public void MoveHUDElementsBackAfterTutorial()
    {

        //move the medals down...
        for (int i = 0; i < ControllerHelper.inGameGUIController.medalsParent.transform.childCount; i++)
        {
            if (AspectRatioHelper.IsUIRootIphoneHeight())
            {
                ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition -=
                        new Vector3(0, 57, 0);
            }
            else
            {
                ControllerHelper.inGameGUIController.medalsParent.transform.GetChild(i).localPosition -=
                        new Vector3(0, 115, 0);
            }
        }
        ControllerHelper.inGameGUIController.DoTutorialHUDHidings(TutorialStep.Ended);
        ControllerHelper.inGameGUIController.SetHudForAlliance(false);
    }
}
