/*
 * Looks up per-level balance tables for gameplay rules, mostly indexed by a 1-based level, so
 * level N reads index N-1. These rules cover building and unit limits, civilian counts, decoration
 * unlocks, in-app medal amounts and attack scoring. Two tables are built lazily on first query and
 * cached in fields. War data arrives as parallel arrays and is merged into one record per
 * alliance, which can then be sorted for ranking. Scene loading, time setting and debug logging go
 * through the same instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GVar
{
    /// <summary>
    /// The price is indexed by the current headquarters level minus one, so the player's base must
    /// have a headquarters of level 1 or higher.
    /// </summary>
    public int GetPriceOfFindNextEnemy()
    {
        return priceOfFindNextEnemy[playerBase.GetHQ().level - 1];
    }
    


	/// <summary>
	/// Returns the 1-based level of the first reserve building level that holds at least one unit
	/// of the type. For example, Grenadier amounts of [0,0,3,...] give 3. The result is 0 when no
	/// level holds any, or when the type is none of the three handled.
	/// </summary>
	public byte GetReserveUnitUnlockLevel(UnitBase.UnitType ut) {
		byte rul = 0;
		if (ut == UnitBase.UnitType.Rifleman) {
			for (int i = 0; i < reserveBuildingRiflemanAmount.Length; i++) {
				if (reserveBuildingRiflemanAmount[i] > 0) {
					rul = (byte)(i+1);
					break;
				}
			}
		}
		else if (ut == UnitBase.UnitType.Grenadier) {
			for (int i = 0; i < reserveBuildingGrenadierAmount.Length; i++) {
				if (reserveBuildingGrenadierAmount[i] > 0) {
					rul = (byte)(i+1);
					break;
				}
			}
		}
		else if (ut == UnitBase.UnitType.MissileTrooper) {
			for (int i = 0; i < reserveBuildingMissileTrooperAmount.Length; i++) {
				if (reserveBuildingMissileTrooperAmount[i] > 0) {
					rul = (byte)(i+1);
					break;
				}
			}
		}
		return rul;
	}

	/// <summary>
	/// reserveBuildingLevel is 1-based and must lie within the table. Unhandled unit types return
	/// 0.
	/// </summary>
	public byte GetAmountOfUnitsOfTypeInReserveBuilding(UnitBase.UnitType ut, int reserveBuildingLevel) {
		byte amount = 0;
		if (ut == UnitBase.UnitType.Rifleman) {
			amount = reserveBuildingRiflemanAmount[reserveBuildingLevel-1];
		}
		else if (ut == UnitBase.UnitType.Grenadier) {
			amount = reserveBuildingGrenadierAmount[reserveBuildingLevel-1];
		}
		else if (ut == UnitBase.UnitType.MissileTrooper) {
			amount = reserveBuildingMissileTrooperAmount[reserveBuildingLevel-1];
		}
		return amount;
	}

    /// <summary>
    /// A type counts as a decoration when its enum name begins with "Decoration". Slot i holds enum
    /// value i+1, so values 1 to 72 are covered.
    /// </summary>
    private void InitIsBuildingDecorationArray()
    {
        isBuildingDecorationArray = new bool[72];

        for (int i = 0; i < isBuildingDecorationArray.Length; i++)
        {
            isBuildingDecorationArray[i] = ((Base.BuildingType)(i + 1)).ToString().StartsWith("Decoration");
        }
    }

    /// <summary>
    /// Builds the lookup table on the first call. bt must be between 1 and 72, because value 1 maps
    /// to slot 0.
    /// </summary>
    public bool IsBuildingDecoration(Base.BuildingType bt)
    {
        if (isBuildingDecorationArray == null)
        {
            InitIsBuildingDecorationArray();
        }

        return isBuildingDecorationArray[(int)bt-1];
    }

    /// <summary>
    /// The list is seeded with levels 2, 3 and 4, and then gains every distinct decoration XP
    /// unlock level above 1. Contains keeps duplicates out, so a level shared by many decorations
    /// appears once.
    /// </summary>
    private void InitDecorationUnlockLevels()
    {
        decorationUnlockLevels = new List<int>();
        decorationUnlockLevels.Add(2); decorationUnlockLevels.Add(3); decorationUnlockLevels.Add(4);

        foreach (Base.BuildingType bt in Enum.GetValues(typeof(Base.BuildingType)))
        {
            byte unlocklevel = GetDecorationXpUnlockLevel(bt);

            if (unlocklevel > 1 && !decorationUnlockLevels.Contains((int)unlocklevel))
            {
                decorationUnlockLevels.Add((int)unlocklevel);
            }
        }
    }
    /// <summary>
    /// The list is built lazily on the first query and then reused.
    /// </summary>
    public bool IsDecorationUnlockLevel(int level)
    {
        if (decorationUnlockLevels == null)
        {
            InitDecorationUnlockLevels();
        }

        return decorationUnlockLevels.Contains(level);
    }



    /// <summary>
    /// Sorts in place by score from high to low. Equal scores put the more recent last attack
    /// first. For example, two alliances on score 5 with times t1 &lt; t2 end up ordered t2, then
    /// t1. A null array is left as is.
    /// </summary>
    public void SortWarAllianceWithScoreAndLastAttackTime(ref WarAllianceWithScoreAndLastAttackTime[] array) {
        if (array == null) {
			return;
		}
		Array.Sort(array, delegate(WarAllianceWithScoreAndLastAttackTime x, WarAllianceWithScoreAndLastAttackTime y) {
					int res = y.score.CompareTo(x.score);
                    if (res != 0) {
                        return res;
                    }
                    return y.attackTime.CompareTo(x.attackTime);
		});
    }

    /// <summary>
    /// Reads allianceIds, allianceScores, allianceFlagBanners and allianceFlagFrames as parallel
    /// arrays of the same length. Each lastAttacks entry has the form "id,ticks". For example,
    /// "42,1000" gives alliance 42 an attack time of 1000 ticks. Alliances with no entry keep
    /// DateTime.MinValue, and if one id appears twice, the later entry wins. Int64.Parse throws on
    /// a malformed entry.
    /// </summary>
    public WarAllianceWithScoreAndLastAttackTime[] GenerateWarAllianceWithScoreAndLastAttackTimeFromWarInfo(GetWarInfo warInfo) {
       if (warInfo.allianceIds == null) {
            return null;
        }
		WarAllianceWithScoreAndLastAttackTime[] array = new WarAllianceWithScoreAndLastAttackTime[warInfo.allianceIds.Length];
		for (int i = 0; i < array.Length; i++) {
            array[i].id = warInfo.allianceIds[i];
            array[i].score = warInfo.allianceScores[i];
            array[i].banner = warInfo.allianceFlagBanners[i];
            array[i].frame = warInfo.allianceFlagFrames[i];
			array[i].attackTime = DateTime.MinValue;
			for (int j = 0; j < warInfo.lastAttacks.Length; j++) {
				string lastAttack = warInfo.lastAttacks[j];
				// The id is the text before the first comma, and the rest is read as DateTime
				// ticks.
				int commaIndex = lastAttack.IndexOf(',');
				long id = Int64.Parse(lastAttack.Substring(0, commaIndex));
				lastAttack = lastAttack.Substring(commaIndex+1);
				string time = lastAttack;
				if (id == warInfo.allianceIds[i]) { 
					array[i].attackTime = new DateTime(Int64.Parse(time));
					Instance.DebugText("Setting attack time: " + array[i].attackTime);
				}				
			}
		}
        return array;
    }
	
	
	
	
	
	
	/// <summary>
	/// hqLevel is 1-based. Levels above 10 return 0 for every type, and so does any type that is
	/// not handled.
	/// </summary>
	public int GetCivilianMaxCount(CivilianController.CivilianType civilianType, byte hqLevel)
	{
		int count = 0;
		if(civilianType == CivilianController.CivilianType.Officer && hqLevel <= 10)
		{
			count = civilianOfficerCount[hqLevel - 1];
        }
        else if (civilianType == CivilianController.CivilianType.Chicken && hqLevel <= 10)
        {
            count = civilianChickenCount[hqLevel - 1];
        }
        else if (civilianType == CivilianController.CivilianType.Vulture && hqLevel <= 10)
        {
            count = civilianVultureCount[hqLevel - 1];
        }
        else if (civilianType == CivilianController.CivilianType.Butterfly && hqLevel <= 10)
        {
            count = civilianButterflyCount[hqLevel - 1];
        }
        else if (civilianType == CivilianController.CivilianType.Fish && hqLevel <= 10)
        {
            count = civilianFishCount[hqLevel-1];
        }
		return count;
	}
	
    /// <summary>
    /// Stores the given time together with the local clock reading at the moment it was set. The
    /// user's last activity time is seeded only when it has never been set.
    /// </summary>
    public void SetTime(DateTime time) {
        timestamp = time;
        lastTimestamp = DateTime.Now;
		if (UserActiveCheck.lastActivityTime == DateTime.MinValue) {
			UserActiveCheck.lastActivityTime = timestamp;
		}
    }
    
    public void DebugText(string text)
    {
        Debug.Log(text);
    }
    
    public void LoadLevel(string levelName){
		Application.LoadLevel(levelName);
	}
    
    /// <summary>
    /// Sound is silenced before the scene change in both branches. Release builds load the menu
    /// scene by name, and other builds load scene index 0.
    /// </summary>
    public void LoadMainMenu(){
        if (BuildHelper.isReleaseMode)
        {
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.ForceSilence();
            }
            Application.LoadLevel("MainMenuNew");
        }
        else
        {
            if (ControllerHelper.soundManager != null)
            {
                ControllerHelper.soundManager.ForceSilence();
            }
            Application.LoadLevel(0);
        }
	}
       
	public class CampaignProperties {
		public String campaignName;
		public CSVArrayElement[] missions;
        
        public CampaignProperties(String campaignName, CSVArrayElement[] missions)
        {
			this.campaignName = campaignName;
			this.missions = missions;
		}
		 
        public class MissionProperties
        {
            public String levelName;
            public int maxCoins;
            public int maxSupplies;
            public MissionProperties()
            {
                
            }
        }
	}
	
	

    /// <summary>
    /// iapProducts and medalsInIAP are parallel arrays. The first product matching iapId picks the
    /// medal amount, and an unknown id gives 0.
    /// </summary>
    public int GetMedalsAmountWithIapBundleId(string iapId)
    {
        int index = -1;
        for (int i = 0; i < iapProducts.Length; i++)
        {
            if (iapProducts[i] == iapId)
            {
                index = i;
                break;
            }
        }

        if (index > -1)
        {
            return medalsInIAP[index];
        }
        else
        {
            return 0;
        }
        
    }

    /// <summary>
    /// Returns the next headquarters level, above hqLevel, whose maximum count for bt is higher
    /// than the current one. For example, with maxima [1,1,2,...] and hqLevel 1, the current value
    /// is 1, index 1 is not higher, and index 2 holds 2, so the result is 3. The result is -1 when
    /// the building never increases again, when hqLevel is 0, or when bt is NONE.
    /// </summary>
    public int GetNextBuildingAmountIncreaseLevel(Base.BuildingType bt, byte hqLevel)
    {
        const byte maxHqLevel = 10;
        byte hqLvl = hqLevel;

        if (hqLvl >= 1 && bt != Base.BuildingType.NONE)
        {
            int currentAmount = this.buildingMaximumAmount[bt][hqLvl-1];

            for (byte candidateHqLvl = hqLvl; candidateHqLvl < maxHqLevel ; candidateHqLvl++)
            {

                int candidateAmount = this.buildingMaximumAmount[bt][candidateHqLvl];

                if (candidateAmount > currentAmount)
                {
                    return candidateHqLvl + 1;
                }
            }

            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Maps a destruction percentage to 0 to 3 bullets. This relies on the three thresholds being
    /// ascending, and each threshold counts as reached when equalled.
    /// </summary>
    public int TurnDestroyPercentageToBullets(float destroyPercentage)
    {
        if (destroyPercentage < oneBulletPercentage)
        {
            return 0;
        }
        else if(destroyPercentage < twoBulletsPercentage)
        {
            return 1;
        }
        else if(destroyPercentage < threeBulletsPercentage)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// Uses the same bands as TurnDestroyPercentageToBullets, but returns the threshold reached
    /// instead of the bullet count, and 0 below the first threshold.
    /// </summary>
    public float TurnDestroyPercentageToBulletsClampedPercentage(float destroyPercentage)
    {
        if (destroyPercentage < oneBulletPercentage)
        {
            return 0f;
        }
        else if (destroyPercentage < twoBulletsPercentage)
        {
            return oneBulletPercentage;
        }
        else if (destroyPercentage < threeBulletsPercentage)
        {
            return twoBulletsPercentage;
        }
        else
        {
            return threeBulletsPercentage;
        }
    }
}
