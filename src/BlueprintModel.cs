/*
 * Serializable data holders for blueprint-related state: a building type paired with a count, a
 * blueprint type with an amount, and a timed boost with a factor and a level. Each class has a
 * parameterless constructor and a constructor that sets every field, and none of them holds logic.
 */
using System;

[Serializable]
public class NewBuildingsAvailableEntry
{
    public Base.BuildingType buildingType;
    /// <summary>
    /// Stored as a byte, so the count can range from 0 to 255.
    /// </summary>
    public byte amountAvailable;

    public NewBuildingsAvailableEntry(Base.BuildingType buildingType, byte amountAvailable)
    {
        this.buildingType = buildingType;
        this.amountAvailable = amountAvailable;
    }

    public NewBuildingsAvailableEntry()
    { }
}

[Serializable]
public class BlueprintItem
{
    public BlueprintType blueprintType;
    public int amount;

    public BlueprintItem(BlueprintType type, int amount)
    {
        this.blueprintType = type;
        this.amount = amount;
    }

    public BlueprintItem()
    {

    }
}

[Serializable]
public class BlueprintBoost
{
	public BlueprintBonusType bonusType;
	public BlueprintType costType;
	public DateTime startTime;
	/// <summary>
	/// The boost runs for lengthHours from startTime, and nothing here checks whether it has
	/// expired.
	/// </summary>
	public int lengthHours;
	public float bonusFactor;
	
	public byte currentLevel;
	
	public BlueprintBoost(BlueprintBonusType bonusType, BlueprintType costType, DateTime startTime, int lengthHours, float bonusFactor)
	{
		this.bonusType = bonusType;
		this.costType = costType;
		this.startTime = startTime;
		this.lengthHours = lengthHours;
		this.bonusFactor = bonusFactor;
		
		// New boosts start at level 1, while the parameterless constructor leaves the level at 0.
		currentLevel = 1;
	}
	
	public BlueprintBoost()
	{}
}
