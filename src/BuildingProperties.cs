/*
 * Holds per-level cost, combat and art data for one building type, either passed in already parsed
 * or read from CSV rows where each row is one level. Both constructors end in RealConstructor,
 * which stores the values. The CSV path reads scalar settings from the first row. It fills
 * per-level arrays up to the last row with a numeric build cost, optionally capped in release
 * builds. Getters take 1-based levels. Most array getters answer too-high levels with -1, an empty
 * string or 0, while boost, rearm, reload and XP lookups index directly.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Building properties. To parse data from en_Building.csv.
/// </summary>
public class BuildingProperties 
{
    private GameResource.ResourceType costResourceType;
    private byte maxLevel;
    private byte[] maxAmount;
    private int buildTimeInSeconds;
    private int buildPrice;
    /// <summary>
    /// Entry i - 1 holds the time from row i, so it is indexed by the current level. When there are
    /// several levels, this array is one entry shorter than the other per-level arrays.
    /// </summary>
    private int[] upgradeTimeInSeconds;
    private int[] upgradePrice;
    private int[] rearmPrice;
    private int boostTimeInSeconds;

    private int[] boostPrice;
    private int[] xpAmount;
    private float[] health;
    private float[] damage;
    private float[] singleTargetDamageValue;
    private float[] singleTargetDamageFactor;

    /// <summary>
    /// These shooting settings apply to the building at every level and are read once, from the
    /// first CSV row.
    /// </summary>
    private float shootingCooldownBetweenShots;
    private int repeatingFireShotsCount;
    private float shootingCooldownBetweenRepeatingFire;
    private float shootingDistance;
    private float areaDamageRadius;
    private Base.DamageType damageType;
    private int playbackFPSIdle;
    private int playbackFPSShoot;
    private string[] textureStringPart01;
    private string[] spriteStringPart01;
    private string[] spritePrefixStringPart01;
    private string[] textureStringPart02;
    private string[] spriteStringPart02;
    private string[] spritePrefixStringPart02;
    private string[] textureStringPart03;
    private string[] spriteStringPart03;
    private string[] spritePrefixStringPart03;
    private Base.ObjectClassType objectClassType;
    private float shootingLightDistanceFactorFromCenter;
    private byte[] prerequisites;

    /// <summary>
    /// Forwards every value unchanged to RealConstructor. The getters expect arrays indexed by
    /// level minus one. They expect the upgrade arrays to hold one entry fewer than the level count
    /// when there is more than one level, as the CSV constructor builds them.
    /// </summary>
    public BuildingProperties(GameResource.ResourceType costResourceType, byte maxLevel, byte[] maxAmount, int buildTimeInSeconds, int buildPrice,
        int boostTimeInSeconds, int[] boostPrice, int[] xpAmount, int[] upgradeTimeInSeconds, int[] upgradePrice, int[] rearmPrice, float[] health, float[] damage,
        float[] singleTargetDamageValue, float[] singleTargetDamageFactor, float shootingCooldownBetweenShots,
        int repeatingFireShotsCount, float shootingCooldownBetweenRepeatingFire, float shootingDistance, float areaDamageRadius, Base.DamageType damageType, int playbackFPSIdle,
        int playbackFPSShoot, string[] textureStringPart01, string[] spriteStringPart01, string[] spritePrefixStringPart01,
        string[] textureStringPart02, string[] spriteStringPart02, string[] spritePrefixStringPart02,
        string[] textureStringPart03, string[] spriteStringPart03, string[] spritePrefixStringPart03,
        Base.ObjectClassType objectClassType, float shootingLightDistanceFactorFromCenter, byte[] prerequisites)
    {
        RealConstructor(costResourceType, maxLevel, maxAmount, buildTimeInSeconds, buildPrice, boostTimeInSeconds, boostPrice, xpAmount,
                        upgradeTimeInSeconds, upgradePrice, rearmPrice, health, damage, singleTargetDamageValue, singleTargetDamageFactor, shootingCooldownBetweenShots,
                        repeatingFireShotsCount, shootingCooldownBetweenRepeatingFire, shootingDistance, areaDamageRadius, damageType, playbackFPSIdle,
                        playbackFPSShoot, textureStringPart01, spriteStringPart01,
                        spritePrefixStringPart01, textureStringPart02, spriteStringPart02,
                        spritePrefixStringPart02, textureStringPart03, spriteStringPart03, spritePrefixStringPart03,
                        objectClassType, shootingLightDistanceFactorFromCenter, prerequisites);

    }

    /// <summary>
    /// Builds the building from one CSV row per level. maxAmount and the light distance factor are
    /// stored as given, without being read from the rows.
    /// </summary>
    public BuildingProperties(CSVArrayElement[] elements, List<string[]> textureStrings, float shootingLightDistanceFactorFromCenter, byte[] maxAmount)
    {
        // With no rows the constructor returns before RealConstructor runs. Every array field then
        // stays null and maxLevel stays 0.
        if (elements.Length < 1)
        {
            return;
        }

        // The level count is one past the last row whose Build cost cell parses as an int, so
        // unpriced rows before it still count. With five rows where rows 0, 1 and 3 are priced,
        // the count is 4. With no priced row it is 0.
        int maxLevelFinal = 0;
        for (int i = 0; i < elements.Length; ++i)
        {
            if (elements[i] != null && elements[i].DoesContain("Build cost") && StringHelper.IsInt(elements[i].GetWithId("Build cost")))
            {
                maxLevelFinal = i + 1;
            }
        }

        // Release builds cap the level count at BuildHelper.maxBuildingLevel, which shortens every
        // per-level array built below.
        if (BuildHelper.isReleaseMode)
        {
            if (maxLevelFinal > BuildHelper.maxBuildingLevel)
            {
                maxLevelFinal = BuildHelper.maxBuildingLevel;
            }
        }

        // Cost type, build time, build cost, boost duration, damage type, animation speeds and
        // shooting settings come from the first row only. The shooting values fall back to 0 when
        // blank or non-numeric. The values read with GetInt have no such fallback.
        GameResource.ResourceType costResourceType = StringHelper.ParseResourceTypeFrom(elements[0].GetWithId("Cost type"));
        int buildTimeInSeconds = StringHelper.ParseTimeInSecondFrom(elements[0].GetWithId("Build time"));
        int buildPrice = StringHelper.GetInt(elements[0].GetWithId("Build cost"));
        int boostTimeInSeconds = StringHelper.ParseTimeInSecondFrom(elements[0].GetWithId("Boost Duration"));
        Base.DamageType damageType = ParseDamageTypeFrom(elements[0].GetWithId("Dmg type"));
        int playbackFPSIdle = StringHelper.GetInt(elements[0].GetWithId("Idle Animation playback FPS"));
        int playbackFPSShoot = StringHelper.GetInt(elements[0].GetWithId("Shoot Animation playback FPS"));
        float shootingCooldownBetweenShots = StringHelper.GetFloatIfPossibleOtherwise(elements[0].GetWithId("Shooting cooldown (fire rate)"), 0);
        int repeatingFireShotsCount = StringHelper.GetIntIfPossibleOtherwise(elements[0].GetWithId("Repeat fire shot count"), 0);
        float shootingCooldownBetweenRepeatingFire = StringHelper.GetFloatIfPossibleOtherwise(elements[0].GetWithId("Shooting cooldown between bursts repeating fire"), 0);
        float shootingDistance = StringHelper.GetFloatIfPossibleOtherwise(elements[0].GetWithId("Shooting distance (1 shortest)"), 0);
        float areaDamageRadius = StringHelper.GetFloatIfPossibleOtherwise(elements[0].GetWithId("Area dmg radius"), 0);

        // Upgrade arrays skip row 0 because that row's time and cost are the initial build. Entry
        // i - 1 holds row i, the step from level i to level i + 1. With 3 levels each array gets 2
        // entries, from rows 1 and 2.
        int[] upgradeTimeInSeconds = null;
        int[] upgradePrice = null;
        if (maxLevelFinal > 1)
        {
            upgradeTimeInSeconds = new int[maxLevelFinal - 1];
            upgradePrice = new int[maxLevelFinal - 1];
            // Math.Min never lowers the bound here, because maxLevelFinal cannot exceed
            // elements.Length.
            for (int i = 1; i < Math.Min(maxLevelFinal, elements.Length); i++)
            {
                upgradeTimeInSeconds[i - 1] = StringHelper.ParseTimeInSecondFrom(elements[i].GetWithId("Build time"));
                upgradePrice[i - 1] = StringHelper.GetIntIfPossibleOtherwise(elements[i].GetWithId("Build cost"), 0);
            }
        }
        else
        {
            // With 0 or 1 level there is no upgrade to describe, so both arrays get a single zero
            // entry. GetUpgradePrice(1) then returns 0 rather than -1.
            upgradeTimeInSeconds = new int[1];
            upgradeTimeInSeconds[0] = 0;
            upgradePrice = new int[1];
            upgradePrice[0] = 0;
        }
        // These arrays include row 0 and have exactly maxLevelFinal entries. With 0 levels they
        // are empty, so their guarded getters return -1. Boost cost and XP use GetInt without a
        // fallback, while the other cells become 0 when not numeric.
        int[] boostPrice = new int[maxLevelFinal];
        int[] xpAmount = new int[maxLevelFinal];
        float[] health = new float[maxLevelFinal];
        float[] damage = new float[maxLevelFinal];
        float[] singleTargetDamageValue = new float[maxLevelFinal];
        float[] singleTargetDamageFactor = new float[maxLevelFinal];
        int[] rearmPrice = new int[maxLevelFinal];

        for (int i = 0; i < Math.Min(maxLevelFinal, elements.Length); i++)
        {
            boostPrice[i] = StringHelper.GetInt(elements[i].GetWithId("Boost Cost"));
            xpAmount[i] = StringHelper.GetInt(elements[i].GetWithId("XP gained"));
            health[i] = StringHelper.GetFloatIfPossibleOtherwise(elements[i].GetWithId("HP"), 0);
            damage[i] = StringHelper.GetFloatIfPossibleOtherwise(elements[i].GetWithId("Dmg value"), 0);
            singleTargetDamageValue[i] = StringHelper.GetFloatIfPossibleOtherwise(elements[i].GetWithId("Single Dmg value"), 0);
            singleTargetDamageFactor[i] = StringHelper.GetFloatIfPossibleOtherwise(elements[i].GetWithId("Single Dmg factor"), 0);
            rearmPrice[i] = StringHelper.GetIntIfPossibleOtherwise(elements[i].GetWithId("Rearm cost"), 0);
        }

        // Each row's HQ lvl is stored as a byte, so entry n - 1 is the HQ level needed for
        // building level n. With 0 or 1 level only row 0 is read, which still gives
        // GetBuildPrerequisite a value.
        byte[] prerequisites;

        if (maxLevelFinal > 1)
        {
            prerequisites = new byte[maxLevelFinal];
            for (int i = 0; i < Math.Min(maxLevelFinal, elements.Length); i++)
            {
                prerequisites[i] = (byte)StringHelper.GetIntIfPossibleOtherwise(elements[i].GetWithId("HQ lvl"), 0);
            }
        }
        else
        {
            prerequisites = new byte[1];
            prerequisites[0] = (byte)StringHelper.GetIntIfPossibleOtherwise(elements[0].GetWithId("HQ lvl"), 0);
        }

        // textureStrings must hold at least nine arrays, read by position as texture, sprite and
        // sprite prefix strings for parts 1, 2 and 3. The class type is always Building on this
        // path.
        RealConstructor(costResourceType, (byte)maxLevelFinal, maxAmount, buildTimeInSeconds, buildPrice, boostTimeInSeconds, boostPrice,
                        xpAmount, upgradeTimeInSeconds, upgradePrice, rearmPrice, health, damage, singleTargetDamageValue, singleTargetDamageFactor, shootingCooldownBetweenShots,
                        repeatingFireShotsCount, shootingCooldownBetweenRepeatingFire, shootingDistance, areaDamageRadius, damageType,
                        playbackFPSIdle, playbackFPSShoot, textureStrings[0],
                        textureStrings[1], textureStrings[2], textureStrings[3], textureStrings[4], textureStrings[5],
                        textureStrings[6], textureStrings[7], textureStrings[8], Base.ObjectClassType.Building,
                        shootingLightDistanceFactorFromCenter, prerequisites);
    }

    private void RealConstructor(GameResource.ResourceType costResourceType, byte maxLevel, byte[] maxAmount, int buildTimeInSeconds, int buildPrice, 
        int boostTimeInSeconds, int[] boostPrice, int[] xpAmount, int[] upgradeTimeInSeconds, int[] upgradePrice, int[] rearmPrice, float[] health, float[] damage,
        float[] singleTargetDamageValue, float[] singleTargetDamageFactor, float shootingCooldownBetweenShots,
        int repeatingFireShotsCount, float shootingCooldownBetweenRepeatingFire, float shootingDistance, float areaDamageRadius, Base.DamageType damageType, int playbackFPSIdle,
        int playbackFPSShoot, string[] textureStringPart01, string[] spriteStringPart01, string[] spritePrefixStringPart01,
        string[] textureStringPart02, string[] spriteStringPart02, string[] spritePrefixStringPart02,
        string[] textureStringPart03, string[] spriteStringPart03, string[] spritePrefixStringPart03,
        Base.ObjectClassType objectClassType, float shootingLightDistanceFactorFromCenter, byte[] levelPrerequisites)
    {
        // Stores the references as given, so the arrays stay shared with whoever created them, and
        // later changes to those arrays show through the getters.
        this.costResourceType = costResourceType;
        this.maxLevel = maxLevel;
        this.maxAmount = maxAmount;
        this.buildTimeInSeconds = buildTimeInSeconds;
        this.buildPrice = buildPrice;
        this.boostTimeInSeconds = boostTimeInSeconds;
        this.boostPrice = boostPrice;
        this.xpAmount = xpAmount;
        this.upgradeTimeInSeconds = upgradeTimeInSeconds;
        this.upgradePrice = upgradePrice;
        this.rearmPrice = rearmPrice;
        this.health = health;
        this.damage = damage;
        this.singleTargetDamageValue = singleTargetDamageValue;
        this.singleTargetDamageFactor = singleTargetDamageFactor;
        this.shootingCooldownBetweenShots = shootingCooldownBetweenShots;
        this.repeatingFireShotsCount = repeatingFireShotsCount;
        this.shootingCooldownBetweenRepeatingFire = shootingCooldownBetweenRepeatingFire;
        this.shootingDistance = shootingDistance;
        this.areaDamageRadius = areaDamageRadius;
        this.damageType = damageType;
        this.playbackFPSIdle = playbackFPSIdle;
        this.playbackFPSShoot = playbackFPSShoot;
        this.textureStringPart01 = textureStringPart01;
        this.spriteStringPart01 = spriteStringPart01;
        this.spritePrefixStringPart01 = spritePrefixStringPart01;
        this.textureStringPart02 = textureStringPart02;
        this.spriteStringPart02 = spriteStringPart02;
        this.spritePrefixStringPart02 = spritePrefixStringPart02;
        this.textureStringPart03 = textureStringPart03;
        this.spriteStringPart03 = spriteStringPart03;
        this.spritePrefixStringPart03 = spritePrefixStringPart03;
        this.objectClassType = objectClassType;
        this.shootingLightDistanceFactorFromCenter = shootingLightDistanceFactorFromCenter;
        this.prerequisites = levelPrerequisites;
    }

    public GameResource.ResourceType GetCostResourceType()
    {
        return costResourceType;
    }
    /// <summary>
    /// On the CSV path this is the position of the last priced row plus one, after any release-mode
    /// cap.
    /// </summary>
    public byte GetMaxLevel()
    {
        return maxLevel;
    }

    /// <summary>
    /// Returns the stored array itself, so changes made by a caller reach this object too.
    /// </summary>
    public byte[] GetMaxAmount()
    {
        return maxAmount;
    }

    public int GetBuildTimeInSeconds()
    {
        return buildTimeInSeconds;
    }

    public int GetBuildPrice()
    {
        return buildPrice;
    }

    public GameResource GetBuildCost()
    {
        return new GameResource(buildPrice, costResourceType);
    }

    public int GetBoostTimeInSeconds()
    {
        return boostTimeInSeconds;
    }

    /// <summary>
    /// Boost, rearm, reload and XP lookups index level - 1 with no range check. Level must be
    /// between 1 and the array length, or the lookup throws IndexOutOfRangeException.
    /// </summary>
    public int GetBoostPrice(byte level)
    {
        return boostPrice[level-1];
    }

    public GameResource GetBoostCost(byte level)
    {
        // The boost is always priced in AllianceMoney, whatever costResourceType holds.
        return new GameResource(boostPrice[level-1], GameResource.ResourceType.AllianceMoney);
    }

    public int GetRearmPrice(byte level)
    {
        return rearmPrice[level-1];
    }

    public GameResource GetRearmCost(int level)
    {
        // Rearming is always priced in Supplies, using the per-level rearm price.
        return new GameResource(rearmPrice[level-1], GameResource.ResourceType.Supplies);
    }

    /// <summary>
    /// Gives the same amount and resource type as GetRearmCost for the same level.
    /// </summary>
    public GameResource GetReloadCost(int level)
    {
        int costFinal;
        costFinal = rearmPrice[level-1];
        
        return new GameResource(costFinal, GameResource.ResourceType.Supplies);
    }

    public int GetXpAmount(byte level)
    {
        return xpAmount[level-1];
    }

    /// <summary>
    /// buildingLevel is the current level, and the result is the time to reach the next one. With 3
    /// levels, level 1 reads row 1, level 2 reads row 2 and level 3 returns -1. The check only
    /// bounds the top, so a level below 1 throws.
    /// </summary>
    public int GetUpgradeTimeInSeconds(int buildingLevel)
    {
        if (upgradeTimeInSeconds.Length > buildingLevel - 1)
        {
            return upgradeTimeInSeconds[buildingLevel - 1];
        }
        return -1;
    }

    public int GetUpgradePrice(int buildingLevel)
    {
        if (upgradePrice.Length > buildingLevel - 1)
        {
            return upgradePrice[buildingLevel - 1];
        }
        return -1;
    }

    /// <summary>
    /// Past the last upgrade GetUpgradePrice returns -1, so the resource then carries an amount of
    /// -1 in costResourceType.
    /// </summary>
    public GameResource GetUpgradeCost(int buildingLevel)
    {
        return new GameResource(GetUpgradePrice(buildingLevel), costResourceType);
    }

    /// <summary>
    /// Health, damage and the single-target getters read row buildingLevel - 1, so level 1 maps to
    /// the first row, unlike the upgrade getters. Levels beyond the array give -1.
    /// </summary>
    public float GetHealth(int buildingLevel)
    {
        if (health.Length > buildingLevel - 1)
        {
            return health[buildingLevel - 1];
        }
        return -1;
    }

    public float GetDamage(int buildingLevel)
    {
        if (damage.Length > buildingLevel - 1)
        {
            return damage[buildingLevel - 1];
        }
        return -1;
    }

    public float GetSingleTargetDamage(int buildingLevel)
    {
        if (singleTargetDamageValue.Length > buildingLevel - 1)
        {
            return singleTargetDamageValue[buildingLevel - 1];
        }
        return -1;
    }

    public float GetSingleTargetDamageFactor(int buildingLevel)
    {
        if (singleTargetDamageFactor.Length > buildingLevel - 1)
        {
            return singleTargetDamageFactor[buildingLevel - 1];
        }
        return -1;
    }

    public float GetShootingCooldownBetweenShots()
    {
        return shootingCooldownBetweenShots;
    }

    public int GetRepeatingFireShotsCount()
    {
        return repeatingFireShotsCount;
    }

    public float GetShootingShootingCooldownBetweenRepeatingFire()
    {
        return shootingCooldownBetweenRepeatingFire;
    }

    public float GetShootingDistance()
    {
        return shootingDistance;
    }

    public float GetAreaDamageRadius()
    {
        return areaDamageRadius;
    }

    public Base.DamageType GetDamageType()
    {
        return damageType;
    }
	
    public int GetPlaybackFPSIdle()
    {
        return playbackFPSIdle;
    }

    public int GetPlaybackFPSShoot()
    {
        return playbackFPSShoot;
    }

    /// <summary>
    /// Texture and sprite getters read the arrays passed in at construction by level - 1 and return
    /// an empty string past their end. Their length is set by textureStrings, not by maxLevel.
    /// </summary>
    public string GetTextureStringPart01(int buildingLevel)
    {
        if (textureStringPart01.Length > buildingLevel - 1)
        {
            return textureStringPart01[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpriteStringPart01(int buildingLevel)
    {
        if (spriteStringPart01.Length > buildingLevel - 1)
        {
            return spriteStringPart01[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpritePrefixStringPart01(int buildingLevel)
    {
        if (spritePrefixStringPart01.Length > buildingLevel - 1)
        {
            return spritePrefixStringPart01[buildingLevel - 1];
        }
        return "";
    }

    public string GetTextureStringPart02(int buildingLevel)
    {
        if (textureStringPart02.Length > buildingLevel - 1)
        {
            return textureStringPart02[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpriteStringPart02(int buildingLevel)
    {
        if (spriteStringPart02.Length > buildingLevel - 1)
        {
            return spriteStringPart02[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpritePrefixStringPart02(int buildingLevel)
    {
        if (spritePrefixStringPart02.Length > buildingLevel - 1)
        {
            return spritePrefixStringPart02[buildingLevel - 1];
        }
        return "";
    }

    public string GetTextureStringPart03(int buildingLevel)
    {
        if (textureStringPart03.Length > buildingLevel - 1)
        {
            return textureStringPart03[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpriteStringPart03(int buildingLevel)
    {
        if (spriteStringPart03.Length > buildingLevel - 1)
        {
            return spriteStringPart03[buildingLevel - 1];
        }
        return "";
    }

    public string GetSpritePrefixStringPart03(int buildingLevel)
    {
        if (spritePrefixStringPart03.Length > buildingLevel - 1)
        {
            return spritePrefixStringPart03[buildingLevel - 1];
        }
        return "";
    }

    public float GetShootingLightDistanceFactorFromCenter()
    {
        return shootingLightDistanceFactorFromCenter;
    }

    public Base.ObjectClassType GetBuildingClassType()
    {
        return objectClassType;
    }

    /// <summary>
    /// Returns the requirement stored for level 1, the HQ lvl cell of the first row.
    /// </summary>
    public byte GetBuildPrerequisite()
    {
        return prerequisites[0];
    }

    /// <summary>
    /// Returns the HQ lvl cell of row buildingLevel - 1, the row for that level itself, whereas
    /// GetUpgradePrice reads row buildingLevel. Past the end of the array it returns 0.
    /// </summary>
    public byte GetUpgradePrerequisite(int buildingLevel)
    {
        if (prerequisites.Length > buildingLevel - 1)
        {
            return prerequisites[buildingLevel - 1];
        }
        return 0;
    }

    /// <summary>
    /// Matches the lowercased cell exactly against a fixed set of names, so spaced or differently
    /// spelled entries fall through to NONE.
    /// </summary>
    private static Base.DamageType ParseDamageTypeFrom(string inputString)
    {
        if (inputString.ToLower() == "bullet")
        {
            return Base.DamageType.Bullet;
        }
        else if (inputString.ToLower() == "mortarbomb")
        {
            return Base.DamageType.MortarBomb;
        }
        else if (inputString.ToLower() == "aamissile")
        {
            return Base.DamageType.AAMissile;
        }
        else if (inputString.ToLower() == "turretbullet")
        {
            return Base.DamageType.TurretBullet;
        }
        else if (inputString.ToLower() == "spawnenemy")
        {
            return Base.DamageType.SpawnEnemy;
        }
        else if (inputString.ToLower() == "sniperbullet")
        {
            return Base.DamageType.SniperBullet;
        }
        else if (inputString.ToLower() == "atmine")
        {
            return Base.DamageType.ATMine;
        }
        else if (inputString.ToLower() == "apmine")
        {
            return Base.DamageType.APMine;
        }
        else if (inputString.ToLower() == "aamine")
        {
            return Base.DamageType.AAMine;
        }
        else if (inputString.ToLower() == "antitank")
        {
            return Base.DamageType.AntiTank;
        }
        else if (inputString.ToLower() == "fire")
        {
            return Base.DamageType.Fire;
        }
        else if (inputString.ToLower() == "lightningbolt")
        {
            return Base.DamageType.LightningBolt;
        }
        return Base.DamageType.NONE;
    }
}
