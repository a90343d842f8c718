/*
 * Holds per-blueprint data built from CSV rows, one row per blueprint level. Scalar settings come
 * from the first row and per-level arrays from every row. Getters take 1-based level numbers and
 * read index n - 1. Out-of-range levels return fallbacks instead of throwing: a None cost, a
 * requirement of 0, or an increase of -1.
 */
using System;

/// <summary>
/// Blueprint properties. To parse data from en_Blueprints.csv.
/// </summary>
public class BlueprintProperties
{
    private GameResource.ResourceType upgradeResourceType;
    private int[] upgradePrice;
    private BlueprintType blueprintCostType;
    private int blueprintPrice;
    private byte maxLevel;
    private int[] increaseValue;
    private int durationInHours;
    private byte[] researchCenterLevelRequirement;

    public BlueprintProperties(CSVArrayElement[] elements)
    {
        // With no rows the constructor returns early, leaving the arrays null and maxLevel 0. The
        // guarded getters then fall back, and GetHighestLevelThatResearchCenterAllows loops zero
        // times and returns 0.
        if (elements.Length < 1)
        {
            return;
        }

        // Each row is one level, so the row count becomes the maximum level, held in a byte.
        maxLevel = (byte)elements.Length;
        durationInHours = StringHelper.GetInt(elements[0].GetWithId("Duration (h)"));
        blueprintCostType = ParseBlueprintColorFrom(elements[0].GetWithId("Currency / Blueprint"));
        blueprintPrice = StringHelper.GetInt(elements[0].GetWithId("Price"));
        upgradeResourceType = StringHelper.ParseResourceTypeFrom(elements[0].GetWithId("Upgrade currency"));
        upgradePrice = new int[maxLevel];
        increaseValue = new int[maxLevel];
        researchCenterLevelRequirement = new byte[maxLevel];
        
        for(byte i = 0; i < maxLevel; ++i)
        {
            // Blank or non-numeric price and increase cells become 0. The research-center level
            // uses GetByte, which has no fallback value.
            upgradePrice[i] = StringHelper.GetIntIfPossibleOtherwise(elements[i].GetWithId("Upgrade price"), 0);
            increaseValue[i]  = StringHelper.GetIntIfPossibleOtherwise(elements[i].GetWithId("Increase %"), 0);
            researchCenterLevelRequirement[i]  = StringHelper.GetByte(elements[i].GetWithId("Research Center lvl"));
        }
    }

    public byte GetMaxLevel()
    {
        return maxLevel;
    }

    public int GetDurationInHours()
    {
        return durationInHours;
    }

    public BlueprintType GetCostType()
    {
        return blueprintCostType;
    }

    public int GetPrice()
    {
        return blueprintPrice;
    }

    public GameResource GetUpgradeCost(byte nextBluePrintLevelNumber)
    {
        GameResource costResource = GameResource.None();

        // Level 1 has no upgrade cost, so only levels 2 through maxLevel read a price. With 5
        // levels, passing 3 reads upgradePrice[2]; passing 1 or 6 returns None.
        if (nextBluePrintLevelNumber > 1 && nextBluePrintLevelNumber <= maxLevel)
        {
            costResource.type = upgradeResourceType;
            costResource.amount = upgradePrice[nextBluePrintLevelNumber -1];
        }
        return costResource;
    }

    public byte GetResearchCenterLevelRequirement(byte bluePrintlevel)
    {
        byte hqLevel = 0;
        if (bluePrintlevel > 0 && bluePrintlevel <= maxLevel)
        {
            hqLevel = researchCenterLevelRequirement[bluePrintlevel -1 ];
        }
        return hqLevel;
    }

    public byte GetHighestLevelThatResearchCenterAllows(byte researchCenterLevel)
    {
        byte highestLevel = 0;
        // Keeps the last level whose requirement is at most researchCenterLevel, even if a lower
        // level's requirement is not met. Requirements {1, 2, 4} with center level 3 give 2, and 0
        // when no level qualifies.
        for (byte i = 0; i < maxLevel; ++i)
        {
            if (researchCenterLevel >= researchCenterLevelRequirement[i])
            {
                highestLevel = (byte)(i + 1);
            }
        }
        return highestLevel;

    }

    public int GetIncreaseValue(byte bluePrintlevel)
    {
        int increaseValueToReturn = -1;
        if (bluePrintlevel > 0 && bluePrintlevel <= maxLevel)
        {
            increaseValueToReturn = increaseValue[bluePrintlevel - 1];
        }
        return increaseValueToReturn;
    }

    private static BlueprintType ParseBlueprintColorFrom(string inputString)
    {
        // Any value other than green, blue or gold, compared after lowercasing, becomes Red.
        BlueprintType colorToReturn = BlueprintType.Red;
        if (inputString.ToLower() == "green")
        {
            colorToReturn = BlueprintType.Green;
        }
        else if (inputString.ToLower() == "blue")
        {
            colorToReturn = BlueprintType.Blue;
        }
        else if (inputString.ToLower() == "gold")
        {
            colorToReturn = BlueprintType.Gold;
        }
        return colorToReturn;
    }

}
