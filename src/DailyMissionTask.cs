using System;

/*
 * One of the player's current daily missions, as the server hands it out: its kind, the HQ level it
 * was made for and how many more times its action must happen. It is complete at zero.
 */
[Serializable]
public class DailyMissionTask
{
	public DailyMissionType taskType;
	public int hqLevel;
	public int counter;
	public bool isClaimed;

	public DailyMissionTask(DailyMissionType taskType, int hqLevel, int counter)
	{
		this.taskType = taskType;
		this.hqLevel = hqLevel;
		this.counter = counter;
	}

	public bool IsTaskCompleted()
	{
		return counter <= 0;
	}

	public bool IsTaskClaimed()
	{
		return isClaimed;
	}
}
