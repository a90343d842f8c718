/*
 * One daily mission kind from the mission table: its row of limits and its row of rewards, each
 * read by column name.
 */
public class DailyMissionItem
{
	public readonly CSVArrayElement limits;
	public readonly CSVArrayElement rewards;

	public DailyMissionItem(CSVArrayElement limitsElement, CSVArrayElement rewardsElement)
	{
		limits = limitsElement;
		rewards = rewardsElement;
	}
}
