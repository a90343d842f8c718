using UnityEngine;

/*
 * The daily missions (row "Tasks/Task <n>", n from 1): what each asks and how much of it is still to
 * do. New missions start when the player first sees them here. A completed mission is claimed with
 * its button; when all are claimed, the final button claims the blueprint that the whole set
 * rewards and the missions cool down until the next set.
 */
public class DailyTasksSubMenu : SubMenuBase
{
	public const int maxTasks = 5;

	// The particle of a claimed gold print; the research center uses it too.
	public GameObject claimParticleGoldprint;

	private float dailyTasksSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("DAILY_TASKS_TOPIC").ToUpper());
		SetLabelText("Button - ClaimAll/Label", TextManager.GetText("BUTTON_CLAIM_REWARD"));
	}

	protected override void PopulateSubMenu()
	{
		User user = GVar.Instance.user;
		if (user.currentDailyMissionState == DailyMissionsState.MissionsGenerated)
		{
			user.SetNewDailyMissionsStarted();
		}
		ShowTasks();
	}

	private void ShowTasks()
	{
		User user = GVar.Instance.user;
		bool isRunning = user.currentDailyMissionState == DailyMissionsState.MissionsStarted || user.currentDailyMissionState == DailyMissionsState.MissionsTimeEndedButClaimable;
		int taskCount = isRunning && user.currentDailyMissionTasks != null ? user.currentDailyMissionTasks.Count : 0;

		for (int n = 1; n <= maxTasks; n++)
		{
			string row = "Tasks/Task " + n;
			targetParent.transform.Find(row).gameObject.SetActive(n <= taskCount);
			if (n > taskCount)
			{
				continue;
			}

			DailyMissionTask task = user.currentDailyMissionTasks[n - 1];
			SetLabelText(row + "/Label - Description", TextManager.GetText("DAILY_MISSION_" + task.taskType.ToString().ToUpper()));
			SetLabelText(row + "/Label - Left", task.IsTaskClaimed() ? TextManager.GetText("CLAIMED") : StringHelper.GetSpaceToResourceAmount(task.counter));
			targetParent.transform.Find(row + "/Button - Claim").GetComponent<UIButton>().isEnabled = task.IsTaskCompleted() && !task.IsTaskClaimed();
		}

		bool allClaimed = taskCount > 0 && user.currentDailyMissionTasks.TrueForAll(t => t.IsTaskClaimed());
		targetParent.transform.Find("Button - ClaimAll").GetComponent<UIButton>().isEnabled = allClaimed;

		UILabel timeLabel = targetParent.transform.Find("Label - TimeLeft").GetComponent<UILabel>();
		LabelTimeUpdater timeUpdater = timeLabel.GetComponent<LabelTimeUpdater>();
		if (timeUpdater == null)
		{
			timeLabel.gameObject.AddComponent<LabelTimeUpdater>().Init(user.dailyMissionsCurrentStateEndTime, true);
		}
		else
		{
			timeUpdater.SetNewEndTime(user.dailyMissionsCurrentStateEndTime, true);
		}

		parentScript.CheckAndUpdateDailyMissionsBadge();
	}

	/// <summary>
	/// The claim button of a completed mission.
	/// </summary>
	public void ClaimTaskClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref dailyTasksSubMenuLastClickTime))
		{
			return;
		}
		int n = int.Parse(caller.transform.parent.name.Substring("Task ".Length));
		DailyMissionTask task = GVar.Instance.user.currentDailyMissionTasks[n - 1];
		if (task.IsTaskCompleted())
		{
			task.isClaimed = true;
			ShowTasks();
		}
	}

	public void ClaimAllClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref dailyTasksSubMenuLastClickTime))
		{
			return;
		}
		if (GVar.Instance.user.TryToClaimAllDailyMissionsReward(GVar.Instance.timestamp))
		{
			ShowTasks();
		}
	}

	public void CloseDailyTasksButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref dailyTasksSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
