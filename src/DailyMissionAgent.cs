using System.Collections.Generic;

/*
 * Keeps the mission table by kind and counts the player's actions down on the current daily
 * missions. Actions count only while the missions run (MissionsStarted) and before they end.
 */
public class DailyMissionAgent
{
	private Dictionary<DailyMissionType, DailyMissionItem> dailyMissionDictionary = new Dictionary<DailyMissionType, DailyMissionItem>();

	public void AddNewDailyMissionToDictionary(DailyMissionType dmt, DailyMissionItem dmi)
	{
		dailyMissionDictionary[dmt] = dmi;
	}

	// The server counts the same actions from the battle commands it receives, so the client count
	// is never sent (every caller passes false).
	public void RemoveOneCounterFromTask(DailyMissionType dmt, bool informServer)
	{
		RemoveXCounterFromTask(dmt, 1);
	}

	public void RemoveXCounterFromTask(DailyMissionType dmt, int amount)
	{
		User user = GVar.Instance.user;

		if (amount <= 0 || user.currentDailyMissionTasks == null || user.currentDailyMissionState != DailyMissionsState.MissionsStarted
			|| GVar.Instance.timestamp > user.dailyMissionsCurrentStateEndTime)
		{
			return;
		}

		for (int i = 0; i < user.currentDailyMissionTasks.Count; i++)
		{
			DailyMissionTask task = user.currentDailyMissionTasks[i];

			if (task.taskType == dmt && !task.IsTaskCompleted())
			{
				task.counter = System.Math.Max(0, task.counter - amount);
			}
		}
	}
}
