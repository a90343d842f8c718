using System;
using System.Text;
using System.Collections;
using UnityEngine;

/*
 * The alliance war menu: the alliances of the current war with their scores, best first, and the
 * time until the war ends. A member can attack an opponent of the war from here (the server picks
 * the base, ResourceGUI loads it as a war battle).
 */
public class AllianceWarSubMenu : SubMenuBase
{
	private bool listenerAdded = false;
	private bool warInfoReceived = false;
	private float allianceWarSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("ALLIANCE_WAR_TOPIC").ToUpper());
		SetLabelText("Button - Attack/Label", TextManager.GetText("HUD_ATTACK"));
	}

	/// <summary>
	/// Called by the HUD's war button before the menu opens: the current war's info is asked for.
	/// </summary>
	public void OpenedFromHudButton()
	{
		if (!listenerAdded)
		{
			ServerGUIBridge.AddListenerToWarInfoReceived(WarInfoReceived);
			listenerAdded = true;
		}
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendGetWarInfoCommand(GVar.Instance.user.allianceWarId);
		}
	}

	private void WarInfoReceived()
	{
		warInfoReceived = true;
	}

	private void Update()
	{
		if (isVisible && warInfoReceived)
		{
			warInfoReceived = false;
			ShowWarInfo();
		}
	}

	protected override void PopulateSubMenu()
	{
		ShowWarInfo();
	}

	private void ShowWarInfo()
	{
		StringBuilder scores = new StringBuilder();
		GetWarInfo warInfo = ServerGUIBridge.warInfo;
		if (warInfo != null)
		{
			WarAllianceWithScoreAndLastAttackTime[] alliances = GVar.Instance.GenerateWarAllianceWithScoreAndLastAttackTimeFromWarInfo(warInfo);
			GVar.Instance.SortWarAllianceWithScoreAndLastAttackTime(ref alliances);
			for (int i = 0; alliances != null && i < alliances.Length; i++)
			{
				int index = Array.IndexOf(warInfo.allianceIds, alliances[i].id);
				scores.Append(i + 1).Append(". ").Append(warInfo.allianceNames[index]).Append(" - ").Append(StringHelper.GetSpaceToResourceAmount(alliances[i].score)).Append('\n');
			}
		}
		SetLabelText("Label - Scores", scores.ToString().TrimEnd('\n'));

		UILabel timeLabel = targetParent.transform.Find("Label - TimeLeft").GetComponent<UILabel>();
		LabelTimeUpdater timeUpdater = timeLabel.GetComponent<LabelTimeUpdater>();
		if (timeUpdater == null)
		{
			timeUpdater = timeLabel.gameObject.AddComponent<LabelTimeUpdater>();
			timeUpdater.Init(GVar.Instance.user.GetCurrentWarEndTime(), false);
		}
		else
		{
			timeUpdater.SetNewEndTime(GVar.Instance.user.GetCurrentWarEndTime(), false);
		}

		targetParent.transform.Find("Button - Attack").GetComponent<UIButton>().isEnabled = GVar.Instance.user.allianceWarId > 0;
	}

	public void WarAttackButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceWarSubMenuLastClickTime))
		{
			return;
		}
		if (!GVar.Instance.playerBase.IsThereAtLeastOneTrainedUnitSlot())
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("NO_TRAINED_UNITS"), typeof(AllianceWarSubMenu).Name);
			return;
		}

		GVar.Instance.warBattle = true;
		GVar.Instance.goingToWarBattle = true;
		float fadeTime = parentScript.GetSceneChangeFadeInTime();
		parentScript.FadeInBlackClouds(true);
		StartCoroutine(LoadWarBattleAfterDelay(fadeTime));
	}

	private IEnumerator LoadWarBattleAfterDelay(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(2);

		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}

	public void HandleAndroidBackButton()
	{
		CloseAllianceWarClicked();
	}

	public void CloseAllianceWarClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref allianceWarSubMenuLastClickTime))
		{
			return;
		}
		if (listenerAdded)
		{
			ServerGUIBridge.RemoveListenerFromWarInfoReceived(WarInfoReceived);
			listenerAdded = false;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
