/*
 * One battle card's values from the battle card table: its own row (level 1) and the cells of its
 * nine "Upgrade N" rows, where upgrade row N describes card level N + 1. The upgrade factor of a
 * level replaces the level 1 effect or duration, for the cards whose upgrades raise it (GVar).
 */
public class BattleCardProperties
{
	private GameResource.ResourceType costResourceType;
	private int price;
	private int developmentTimeInSeconds;
	private int durationInSeconds;
	private float effectValue;
	private float areaRadius;
	private int[] developmentPrices;
	private int[] upgradePrices;
	private float[] upgradeFactors;

	public BattleCardProperties(CSVArrayElement arrayElement, string[] developmentPrices, string[] upgradePrices, string[] upgradeFactors)
	{
		costResourceType = StringHelper.ParseResourceTypeFrom(arrayElement.GetWithId("Cost type"));
		price = StringHelper.GetIntIfPossibleOtherwise(arrayElement.GetWithId("Price"), 0);
		developmentTimeInSeconds = StringHelper.ParseTimeInSecondFrom(arrayElement.GetWithId("Development time"));
		durationInSeconds = StringHelper.ParseTimeInSecondFrom(arrayElement.GetWithId("Duration"));
		effectValue = StringHelper.GetFloatIfPossibleOtherwise(arrayElement.GetWithId("Effect"), 0);
		areaRadius = StringHelper.GetFloatIfPossibleOtherwise(arrayElement.GetWithId("Area radius"), 0);

		this.developmentPrices = new int[developmentPrices.Length];
		this.upgradePrices = new int[upgradePrices.Length];
		this.upgradeFactors = new float[upgradeFactors.Length];
		for (int i = 0; i < developmentPrices.Length; i++)
		{
			this.developmentPrices[i] = StringHelper.GetIntIfPossibleOtherwise(developmentPrices[i], 0);
			this.upgradePrices[i] = StringHelper.GetIntIfPossibleOtherwise(upgradePrices[i], 0);
			this.upgradeFactors[i] = StringHelper.GetFloatIfPossibleOtherwise(upgradeFactors[i], 0);
		}
	}

	public GameResource.ResourceType GetCostResourceType()
	{
		return costResourceType;
	}

	// What developing one card costs at the card's level.
	public int GetDevelopmentPrice(byte level)
	{
		return level <= 1 ? price : developmentPrices[level - 2];
	}

	// What raising the card to nextLevel costs.
	public int GetUpgradePrice(byte nextLevel)
	{
		return nextLevel <= 1 ? 0 : upgradePrices[nextLevel - 2];
	}

	public float GetUpgradeFactor(byte level)
	{
		return level <= 1 ? effectValue : upgradeFactors[level - 2];
	}

	public int GetDevelopmentTimeInSeconds()
	{
		return developmentTimeInSeconds;
	}

	public int GetDurationInSeconds()
	{
		return durationInSeconds;
	}

	public float GetEffectValue()
	{
		return effectValue;
	}

	public float GetAreaRadius()
	{
		return areaRadius;
	}
}
