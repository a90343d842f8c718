/*
 * Records one mission's limits (max coins and supplies) and the player's progress on it: passed,
 * unlocked, stars, amounts stolen and tries. A new mission starts locked and unpassed, with zero
 * stars and zero stolen amounts.
 */
using System;

/// <summary>
/// A class for pass/fail data for a single-player mission.
/// </summary>
[Serializable]
public class SinglePlayerMission
{
    public string levelName;
    public int maxCoins;
    public int maxSupplies;
    public bool passed;
    public bool unlocked;
	public int stars;
	public int stolenCoins;
	public int stolenSupplies;
	public int tries;

    public SinglePlayerMission(string levelName, int maxCoins, int maxSupplies)
    {
        this.levelName = levelName;
        this.maxCoins = maxCoins;
        this.maxSupplies = maxSupplies;
        passed = false;
        unlocked = false;
		stars = 0;
		stolenCoins = 0;
		stolenSupplies = 0;
    }
    
    public SinglePlayerMission()
    {
    }
}
