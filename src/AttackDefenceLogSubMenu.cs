using System;
using System.Collections;
using UnityEngine;

/*
 * The battle log: the player's attacks and the attacks on the player's base, newest first (row
 * "Log/Entry <n>", n from 1). Each entry shows the opponent, the result and the loot, and offers
 * its replay; a defence not yet revenged offers a revenge attack. Opening the log marks its entries
 * seen, which clears the log badge.
 */
public class AttackDefenceLogSubMenu : SubMenuBase
{
	public const int maxShownEntries = 20;

	private float attackDefenceLogSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("BATTLE_LOG_TOPIC").ToUpper());
	}

	protected override void PopulateSubMenu()
	{
		User user = GVar.Instance.user;
		int shown = Mathf.Min(user.battleLog.Count, maxShownEntries);

		for (int n = 1; n <= maxShownEntries; n++)
		{
			GameObject row = targetParent.transform.Find("Log/Entry " + n).gameObject;
			row.SetActive(n <= shown);
			if (n > shown)
			{
				continue;
			}

			BattleLogEntry entry = user.battleLog[user.battleLog.Count - n];
			bool isDefence = entry.defenderId == user.userID;
			string rowPath = "Log/Entry " + n;

			SetLabelText(rowPath + "/Label - Opponent", TextManager.GetText(isDefence ? "ATTACKER_COLON" : "DEFENDER_COLON") + " " + (isDefence ? entry.attackerName : entry.defenderName));
			SetLabelText(rowPath + "/Label - Result", entry.victoryPercentage + "% " + entry.rankDelta.ToString("+#;-#;0"));
			SetLabelText(rowPath + "/Label - Loot", StringHelper.GetSpaceToResourceAmount(entry.coinsStolen) + StringHelper.coinsTag + " " + StringHelper.GetSpaceToResourceAmount(entry.suppliesStolen) + StringHelper.steelTag);
			SetLabelText(rowPath + "/Label - Time", TimerHandler.GetStringFromTimeSpan(GVar.Instance.timestamp - entry.attackTime, 2));
			row.transform.Find("Button - Revenge").gameObject.SetActive(isDefence && !entry.hasBeenRevenged && !entry.wasWarBattle);

			entry.isCheckedInBattleLog = true;
		}

		parentScript.CheckAndUpdateLogBadge();
	}

	private BattleLogEntry GetEntryOfRow(GameObject caller)
	{
		int n = int.Parse(caller.transform.parent.name.Substring("Entry ".Length));
		return GVar.Instance.user.battleLog[GVar.Instance.user.battleLog.Count - n];
	}

	/// <summary>
	/// The replay button of an entry: the battle is played again in the replay scene.
	/// </summary>
	public void ReplayButtonClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref attackDefenceLogSubMenuLastClickTime))
		{
			return;
		}
		BattleLogEntry entry = GetEntryOfRow(caller);
		GVar.Instance.playerBase.playReplayId = entry.replayId;

		// The replay screen names both sides and counts down from the first deployment to the battle's end.
		ReplaySubMenu.attackerNameStatic = entry.attackerName;
		ReplaySubMenu.attackerAllianceNameStatic = entry.attackerAllianceName;
		ReplaySubMenu.attackerLevelStatic = entry.attackerXpLevel.ToString();
		ReplaySubMenu.attackerAttackBoostValue = entry.attackBoostPercentage;
		ReplaySubMenu.defenderNameStatic = entry.defenderName;
		ReplaySubMenu.defenderAllianceNameStatic = entry.defenderAllianceName;
		ReplaySubMenu.defenderLevelStatic = entry.defenderXpLevel.ToString();
		ReplayObject replay = GVar.Instance.playerBase.GetReplayObject(entry.replayId);
		ReplayObject.ReplayCommand firstAction = replay != null ? replay.replayCommands.Find(c => c.commandType == ReplayObject.ReplayCommandType.Deploy || c.commandType == ReplayObject.ReplayCommandType.BattleCard) : null;
		ReplaySubMenu.replayStartFrame = firstAction != null ? firstAction.fixedFrameNumber : 0;
		ReplaySubMenu.replayEndFrame = replay != null ? replay.FindReplayBattleEndFrame() : 0;

		StartReplayLoad(parentScript.GetSceneChangeFadeInTime());
	}

	/// <summary>
	/// The revenge button of a defence: attacks the base of that attacker.
	/// </summary>
	public void RevengeButtonClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref attackDefenceLogSubMenuLastClickTime))
		{
			return;
		}
		if (!GVar.Instance.playerBase.IsThereAtLeastOneTrainedUnitSlot())
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("NO_TRAINED_UNITS"), typeof(AttackDefenceLogSubMenu).Name);
			return;
		}

		BattleLogEntry entry = GetEntryOfRow(caller);
		GVar.Instance.revengeEnemyId = entry.attackerId;
		GVar.Instance.revengeEnemyAttackTicks = entry.attackTime.Ticks;
		GVar.Instance.revengeBattle = true;
		GVar.Instance.goingToRevengeBattle = true;

		float fadeTime = parentScript.GetSceneChangeFadeInTime();
		parentScript.FadeInBlackClouds(true);
		StartCoroutine(LoadLevelAfterDelay(fadeTime, 2, PlayerMap.MapMode.EnemyHq));
	}

	/// <summary>
	/// Loads the replay of GVar's playerBase.playReplayId after the scene change fade.
	/// </summary>
	public void StartReplayLoad(float fadeTime)
	{
		GVar.Instance.goingToReplay = true;
		parentScript.FadeInBlackClouds(true);
		StartCoroutine(LoadLevelAfterDelay(fadeTime, 2, PlayerMap.MapMode.ReplayHq));
	}

	private IEnumerator LoadLevelAfterDelay(float waitTime, int saveSlotNumber, PlayerMap.MapMode mapMode)
	{
		yield return new WaitForSeconds(waitTime);

		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(saveSlotNumber);
		GVar.Instance.playerMap.ChangeMapModeTo(mapMode);

		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}

	public void CloseAttackLogButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref attackDefenceLogSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
