/*
 * Tracks the local player's achievements in a dictionary from AchievementType to AchievementItem,
 * passes counter changes to each item, and raises change and completed events to registered
 * listeners. Enemy progress does not live in the items: counters and levels sit in the
 * GVar.Instance.enemyUser arrays at index type value minus one, and the dictionary only supplies
 * their level limits. The dictionary must be filled before the enemy, XP and claim methods run,
 * because they index it directly and throw for a missing type. Claiming pays medals and XP to
 * GVar.Instance.user.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class AchievementAgent
{
	//item dictionary, enum for type identification
	Dictionary<AchievementType,AchievementItem> achievementDictionary=new Dictionary<AchievementType, AchievementItem>();
	
	#region Listerner
	
	private event AchievementIncreaseHandler achievementIncreaseHandler;
	private event AchievementCompletedHandler achievementCompletedHandler;
	
	#endregion Listerner

	#region Statistics helpers
	
	public byte CountAllLevels()
	{
		// Assumes three levels per item. The byte cast wraps, so 86 items give 258, which becomes
		// 2.
		return (byte)(achievementDictionary.Values.Count*3);
	}
	
	public byte CountOverallProgress()
	{
		byte i=0;
		byte t;
		
		foreach(AchievementItem ai in achievementDictionary.Values)
		{
			t=ai.GetLevelsClaimed();
			
			// Caps each item at three claimed levels so the sum matches CountAllLevels. For
			// example, items with 2 and 5 claimed give 2 + 3 = 5.
			if(t>3)
				t=3;
			
			i=(byte)(i+t);
		}
		
		return i;
	}
	
	#endregion Statistics helpers

#region Core functionality
	
	public void ClearDictionary()
	{
		achievementDictionary.Clear();
	}
	
	public void AddNewAchievementToDictionary(AchievementType at, AchievementItem ai)
	{
		// The indexer replaces an existing entry for the same type instead of throwing as Add
		// would.
		achievementDictionary[at]=ai;
	}
	
	public void AddOneToAchievement(AchievementType at)
	{
		if(achievementDictionary.ContainsKey(at))
		{
			// For a type that is not in the dictionary nothing happens. When the item reports
			// true, the completed event fires before the change event.
			if(achievementDictionary[at].AddOneToCurrentCounter())
				InvokeCompletedIfPossible();
			
			InvokeChangeIfPossible(at);
		}
	}
	
	public void AddOneToAchievementEnemy(AchievementType at)
	{
		//update counter
		int i=((int)at)-1;
		// The index is the enum value minus one, so the enum's first member (value 1) maps to slot
		// 0.
		int a=GVar.Instance.enemyUser.achievementCounter[i];
		a=a+1;
		GVar.Instance.enemyUser.achievementCounter[i]=a;
		
		//counter fixed to max
		if(
			GVar.Instance.enemyUser.achievementLevel[i]<=3
			&& achievementDictionary[at].GetLevelLimit(GVar.Instance.enemyUser.achievementLevel[i])
			<=GVar.Instance.enemyUser.achievementCounter[i]
			)
		{
			// The level rises at most one step per call, even if the counter passes several limits
			// at once. Because the check allows level 3, the level can reach 4.
			GVar.Instance.enemyUser.achievementLevel[i]++;	
		}
		
		//sendachievementinfo is done later
	}
	
	/// <summary>
	/// The caller owns the value and the level through the ref parameters. The value only ever
	/// grows, and no listener is notified, unlike the local-player methods.
	/// </summary>
	public void SetXpLevelAchievement(ref int currentValue, ref byte currentLevel, int newCurrenValue)
	{
		if(newCurrenValue>currentValue)
		{
			currentValue=newCurrenValue;
			
			//counter fixed to max
			if(currentLevel<=3
			&& achievementDictionary[AchievementType.LevelUp].GetLevelLimit(currentLevel)
			<=currentValue
                    )
			{
				currentLevel=(byte)(currentLevel+1);	
			}
		
			//sendachievementinfo is done later	
		}
	}

	public void AddXToAchievement(AchievementType at, int increaseAmount)
	{
		if(achievementDictionary.ContainsKey(at))
		{
			if(achievementDictionary[at].IncreaseCurrentCounterWith(increaseAmount))
				InvokeCompletedIfPossible();
			
			InvokeChangeIfPossible(at);
		}
	}
	
	public void SetXToAchievementIfHigherThanCurrent(AchievementType at, int newAmount)
	{
		if(achievementDictionary.ContainsKey(at))
		{
			// True from the item means a level was reached, so listeners hear about completion
			// before the change.
			if(achievementDictionary[at].SetToValueIfHigherThanCurrent(newAmount))
				InvokeCompletedIfPossible();
			
			InvokeChangeIfPossible(at);
		}
	}
	
	public void SetXToAchievementIfHigherThanCurrentForEnemy(AchievementType at, int newAmount)
	{
		//update counter
		int i=((int)at)-1;
		// Unlike AddOneToAchievementEnemy, the counter is replaced rather than incremented, and
		// only when the new amount is larger.
		int oldAmount=GVar.Instance.enemyUser.achievementCounter[i];
		
		//if larger number, replace
		if(newAmount>oldAmount)
		{
			GVar.Instance.enemyUser.achievementCounter[i]=newAmount;
			//counter fixed to max
			if(
				GVar.Instance.enemyUser.achievementLevel[i]<=3
				&& achievementDictionary[at].GetLevelLimit(GVar.Instance.enemyUser.achievementLevel[i])
				<=GVar.Instance.enemyUser.achievementCounter[i]
			)
			{
				GVar.Instance.enemyUser.achievementLevel[i]++;	
			}
		
			//sendachievementinfo is done later
		}
	}
	
	public void AddOneToEnemyDefenceWins()
	{
		int i=((int)AchievementType.Defender)-1;
		// Past level 3 the defence counter stops growing, whereas AddOneToAchievementEnemy keeps
		// counting.
		if(GVar.Instance.enemyUser.achievementLevel[i]>3)
		{
			return;
		}
		
		else
		{
			GVar.Instance.enemyUser.achievementCounter[i]++;
		
			//counter fixed to max
			if(
				GVar.Instance.enemyUser.achievementLevel[i]<=3
				&& achievementDictionary[AchievementType.Defender].GetLevelLimit(GVar.Instance.enemyUser.achievementLevel[i])
				<=GVar.Instance.enemyUser.achievementCounter[i]
			)
			{
				GVar.Instance.enemyUser.achievementLevel[i]++;	
			}
		}	
	}
	
	public AchievementItem GetAchievementItem(AchievementType at)
	{
		// Throws KeyNotFoundException for a type that was never added.
		return achievementDictionary[at];
	}
	
	public bool ClaimAchievement(AchievementType at)
	{
		// Rewards are read and granted before Claim() is called. The server command is sent only
		// when GVar.Instance.loadFromNet is set.
		if(achievementDictionary[at].IsPossibleToClaim())
		{
			int medalReward=achievementDictionary[at].GetCurrentUncollectedMedalReward();
			int xpReward=achievementDictionary[at].GetCurrentUncollectedXpReward();
			
			GVar.Instance.user.GiveResource(new GameResource(medalReward,GameResource.ResourceType.Medals));
			GVar.Instance.user.GiveXp(xpReward);
			
			achievementDictionary[at].Claim();
			
			if(GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("ClaimAchievement",(Int32)at);
			}
			
			return true;
		}
		
		return false;
	}
	
	public bool IsThereAnyUnclaimedAchievement()
	{
		foreach(AchievementItem ai in achievementDictionary.Values)
		{
			if(ai.IsPossibleToClaim())
			{
				return true;
			}
		}
		
		return false;
	}

	public int CountUnclaimedAchievements()
    {
        int counter=0;

        foreach(AchievementItem ai in achievementDictionary.Values)
		{
			if(ai.IsPossibleToClaim())
			{
				counter++;
			}
		}

        return counter;
    }
    #endregion Core functionality
	
	#region Connection to Listerner

	private void InvokeChangeIfPossible(AchievementType at)
	{
		// The null check avoids a NullReferenceException when no listener is registered.
		if(achievementIncreaseHandler!=null)
			achievementIncreaseHandler(at);
	}
	
	private void InvokeCompletedIfPossible()
	{
		if(achievementCompletedHandler!=null)
			achievementCompletedHandler();
	}

	
	public void AddChangeLister(AchievementIncreaseHandler ah)
	{
		this.achievementIncreaseHandler+=ah;
	}
	
	public void AddCompletedLister(AchievementCompletedHandler ah)
	{
		this.achievementCompletedHandler+=ah;
	}
	
	//dekonstructor not needed since no gameobject reference usage
	
	public void RemoveChangeLister(AchievementIncreaseHandler ah)
	{
		this.achievementIncreaseHandler-=ah;
	}
	
	public void RemoveCompletedLister(AchievementCompletedHandler ah)
	{
		this.achievementCompletedHandler-=ah;
	}
	
	public void ClearListerners()
	{
		// Drops every subscriber at once, including ones added elsewhere.
		this.achievementIncreaseHandler=null;
		this.achievementCompletedHandler=null;
	}
	
	#endregion Connection to Listerner

#region Game Center functionality

	public void CheckAllGameCenterAchievements()
	{
		if(achievementDictionary!=null)
		{
			foreach(KeyValuePair<AchievementType,AchievementItem> ai in achievementDictionary)
			{
				ai.Value.SubmitAchievementToGameCenterIfNeeded();
			}
		}
    }
#endregion
	
}
