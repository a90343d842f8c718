/*
 * Tracks one achievement's three tiers against the player's saved progress. The constructor reads
 * each tier's counter threshold, medal reward and XP reward from CSV rows. The level, counter and
 * claimed count are stored in GVar.Instance.user arrays at this item's index. The counter methods
 * raise the counter, and CheckIfLevelIncreased then advances the stored level by at most one per
 * call. Claiming is a separate step: each Claim raises the claimed count and may trigger the
 * Google Play submission.
 */
using System;
using UnityEngine;

public class AchievementItem
{ 
	public const byte	maxLevel		= 3;

	private int[]		levelLimits;

	private short[]		medalReward;
	private short[]		xpReward;

	private int			index;

	public AchievementItem(int indexNumber, CSVArrayElement limitElement, CSVArrayElement medalElement, CSVArrayElement xpElement)
	{
		this.index			= indexNumber;
		this.levelLimits	= new int[maxLevel];
		this.medalReward	= new short[maxLevel];
		this.xpReward		= new short[maxLevel];

		for(byte i=0;i < AchievementItem.maxLevel;i++)
		{
			// The sum is evaluated left to right, so i+1 is added as a number before
			// concatenation, giving the keys "1 Bullet" to "3 Bullet"; array index 0 holds tier
			// one.
			this.levelLimits[i]		= StringHelper.GetInt (limitElement.GetWithId(i+1+" Bullet"));
			this.medalReward[i]		= (short) StringHelper.GetInt (medalElement.GetWithId(i+1+" Bullet"));
			this.xpReward[i]		= (short) StringHelper.GetInt (xpElement.GetWithId(i+1+" Bullet"));
		}
	}
	
	static string[] gPlayIds = new string[]{"ACHIEVEMENT_ID_01","ACHIEVEMENT_ID_02","ACHIEVEMENT_ID_03","ACHIEVEMENT_ID_04","ACHIEVEMENT_ID_05","ACHIEVEMENT_ID_06","ACHIEVEMENT_ID_07","ACHIEVEMENT_ID_08","ACHIEVEMENT_ID_09","ACHIEVEMENT_ID_10","ACHIEVEMENT_ID_11","ACHIEVEMENT_ID_12","ACHIEVEMENT_ID_13","ACHIEVEMENT_ID_14","ACHIEVEMENT_ID_15","ACHIEVEMENT_ID_16","ACHIEVEMENT_ID_17","ACHIEVEMENT_ID_18","ACHIEVEMENT_ID_19","ACHIEVEMENT_ID_20","ACHIEVEMENT_ID_21","ACHIEVEMENT_ID_22","---","ACHIEVEMENT_ID_24","ACHIEVEMENT_ID_25","ACHIEVEMENT_ID_26","ACHIEVEMENT_ID_27","ACHIEVEMENT_ID_28","ACHIEVEMENT_ID_29","ACHIEVEMENT_ID_30","ACHIEVEMENT_ID_31"};
	
	/// <summary>
	/// Stored levels beyond the last tier are capped at 4 (maxLevel+1), the value meaning all three
	/// tiers are passed.
	/// </summary>
	public byte		GetCurrentLevel()					{ return Math.Min (GVar.Instance.user.achievementLevel[index], (byte)(AchievementItem.maxLevel+1)); }
	public bool		IsMaxLevelReached()					{ return GVar.Instance.user.achievementLevel[index] > AchievementItem.maxLevel ? true : false; }
	public int		GetCurrentCounter()					{ return GVar.Instance.user.achievementCounter[index]; }
	
	/// <summary>
	/// returns true if the increase triggered a level up
	/// </summary>
	public bool		AddOneToCurrentCounter()			{ if(IsMaxLevelReached()) { return false; } else { GVar.Instance.user.achievementCounter[index]++; return CheckIfLevelIncreased(); } }
	/// <summary>
	/// returns true if the increase triggered a level up
	/// </summary>
	public bool		IncreaseCurrentCounterWith(int increaseAmount)	{ if(IsMaxLevelReached()) { return false; } else { GVar.Instance.user.achievementCounter[index]+=increaseAmount; return CheckIfLevelIncreased(); } } 
	/// <summary>
	/// returns true if the increase triggered a level up
	/// </summary>
	public bool		SetToValueIfHigherThanCurrent(int potentialNewValue) { if(IsMaxLevelReached()) { return false; } else { if(potentialNewValue > GVar.Instance.user.achievementCounter[index]) { GVar.Instance.user.achievementCounter[index]=potentialNewValue; } return CheckIfLevelIncreased(); } } 
	
	/// <summary>
	/// returns true if the increase triggered a level up
	/// </summary>
	private bool CheckIfLevelIncreased()
	{
		// The stored level is used one-based, so level 1 compares against levelLimits[0]. For
		// example, with limits 10, 50 and 200 at level 1, a counter of 60 raises only to level 2,
		// and the next counter call raises it to 3.
		if(this.levelLimits[GetCurrentLevel()-1] <= GetCurrentCounter())
		{
			GVar.Instance.user.achievementLevel[index]++;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Levels reached equal the current level minus one, so at level 3 with one tier claimed, 1
	/// &lt; 2 and a claim is possible.
	/// </summary>
	public bool		IsPossibleToClaim()									{ return GetLevelsClaimed() < (GetCurrentLevel()-1) ? true : false; }
	public void		Claim()
	{
		// This is increase first, due to so GetLevelsClaimed() returns the right value for rewards.
		GVar.Instance.user.achievementLevelClaimed[this.index]++;
		SubmitAchievementToGameCenterIfNeeded();
	}
	
	public byte		GetLevelsClaimed()										{ return Math.Min(GVar.Instance.user.achievementLevelClaimed[this.index],(byte)(AchievementItem.maxLevel)); }
	/// <summary>
	/// The index is clamped to 2, so once every tier is claimed this keeps returning the last
	/// threshold.
	/// </summary>
	public int		GetCurrentUnclaimedLevelLimit()							{ return this.levelLimits[Math.Min(GetLevelsClaimed(),(byte)(AchievementItem.maxLevel-1))]; }
	public int		GetLevelLimit(int level)								{ if(level>AchievementItem.maxLevel) { level=AchievementItem.maxLevel; } return this.levelLimits[level-1]; }
	/// <summary>
	/// Indexed by the number of tiers already claimed, so with none claimed this returns the first
	/// tier's reward.
	/// </summary>
	public short	GetCurrentUncollectedMedalReward()						{ return this.medalReward[GetLevelsClaimed()]; }
	public short	GetCurrentUncollectedXpReward()							{ return this.xpReward[GetLevelsClaimed()]; }
	
	public void		SubmitAchievementToGameCenterIfNeeded()
	{
		// Submits only when the raw claimed count equals exactly maxLevel and the submitted flag
		// for this index is still false.
		if(GVar.Instance.user.achievementLevelClaimed[this.index] == AchievementItem.maxLevel && !GVar.Instance.user.achievementSubmittedToGameCenterOrSimilar[this.index])
		{
			
			GoogleGamesAgent.SubmitAchievement(this.index, AchievementItem.gPlayIds[this.index]);
		}
	}
}
