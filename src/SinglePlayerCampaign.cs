/*
 * Holds a campaign's ordered mission list and answers progress questions about it: lookup by
 * index, unlocking the mission that follows a given one, summing stars, and finding unlocked
 * missions. List position sets mission order, because unlocking treats index + 1 as the next
 * mission.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A class representing a single player campaign and its missions.
/// </summary>
[Serializable]
public class SinglePlayerCampaign
{
    public string bucketName;
    public List<SinglePlayerMission> missions = null;

    public SinglePlayerCampaign(string bucketName)
    {
        this.bucketName = bucketName;
        missions = new List<SinglePlayerMission>();
    }
    
    /// <summary>
    /// Leaves missions null, so the list must be assigned before any method here runs.
    /// </summary>
    public SinglePlayerCampaign()
    {
    }

	public SinglePlayerMission GetMission(int index)
	{
		// Negative or too-large indices return null instead of throwing.
		if (index < 0 || index >= missions.Count)
		{
			return null;
		}
		else
		{
			return missions[index];
		}
	}
    
    public void AddMission(string levelName, int maxCoins, int maxSupplies)
    {
        missions.Add(new SinglePlayerMission(levelName, maxCoins, maxSupplies));
    }

    /// <summary>
    /// Returns false when currentMission is the last index. For example, with 5 missions, index 3
    /// unlocks mission 4, and index 4 changes nothing.
    /// </summary>
    public bool UnlockNextMission(int currentMission)
    {
        if (missions.Count > currentMission + 1)
        {
            missions[currentMission + 1].unlocked = true;
            return true;
        }

        return false;
    }

    public int GetCollectedBullets()
    {
        int val = 0;

        foreach (SinglePlayerMission mission in missions)
        {
            val += mission.stars;
        }

        return val;
    }

    public int GetTotalBullets()
    {
        // Counts three per mission, whether or not it has been played.
        return missions.Count * 3;
    }
	
	public bool HasPlayerOpenedCampaign()
	{
		for (int i = 0; i < missions.Count; ++i)
		{
			if(missions[i].unlocked)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int FindHighestUnlockedMission()
	{
		// Stays 0 when no mission is unlocked, which is the same result as when only mission 0 is
		// unlocked.
		int index = 0;
		for(int i = 0; i < missions.Count; ++i)
		{
			if( missions[i].unlocked)
			{
				index = i;
			}
		}
		return index;
	}
}
