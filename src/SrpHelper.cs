//structure of base layout
public struct BaseLayout
{
	public string name;
	public string id;
	/// <summary>
	/// Filled from the constructor's hqLevel argument.
	/// </summary>
	public byte levelRequirement;
	public byte gridIndex;
	
	//constructor
	public BaseLayout(string shownName, string internalId, byte hqLevel, byte gridIndex)
	{
		name = shownName;
		id = internalId;
		levelRequirement = hqLevel;
		this.gridIndex = gridIndex;
	}
}

public class WarLeagueRewards
{
	public int battleRankRequirement;

	/// <summary>
	/// Slots 0, 1 and 2 hold the values of the first, second and third alliance constructor
	/// arguments. The constructor overwrites all three.
	/// </summary>
	public int[] allianceTokens = new int[3];
	public int[] allianceMedals = new int[3];

	public WarLeagueRewards(int alliance1tok, int alliance1med, int alliance2tok, int alliance2med, int alliance3tok, int alliance3med, int rank)
	{
		allianceTokens[0] = alliance1tok;
		allianceMedals [0] = alliance1med;

		allianceTokens[1] = alliance2tok;
		allianceMedals [1] = alliance2med;

		allianceTokens[2] = alliance3tok;
		allianceMedals [2] = alliance3med;

		// Set from the last constructor argument, after the reward pairs.
		battleRankRequirement = rank;
	}
}
