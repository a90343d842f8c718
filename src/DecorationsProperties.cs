/*
 * Reads one decoration's cost resource type, price and XP level requirement from a CSV row by
 * column name, keeps the max-amount array the caller supplies, and exposes all of them through
 * getters.
 */
using System;
using UnityEngine;

public class DecorationsProperties
{
	private GameResource.ResourceType costResourceType;
	private int buildPrice;
	private byte xpLevelRequirement;
	private byte[] maxAmount;

	public DecorationsProperties (CSVArrayElement element, byte[] maxAmount)
	{
		//get values from CSVArrayElement
		this.costResourceType = StringHelper.ParseResourceTypeFrom (element.GetWithId ("Cost Type"));
		this.buildPrice = StringHelper.GetInt (element.GetWithId ("Price"));
		this.xpLevelRequirement = StringHelper.GetByte (element.GetWithId ("Xp level requirement"));
		this.maxAmount = maxAmount;
	}

	public GameResource.ResourceType GetCostResourceType ()
	{
		return costResourceType;
	}

	public int GetBuildPrice ()
	{
		return buildPrice;
	}

	/// <summary>
	/// Builds a new GameResource from the price and cost type on every call.
	/// </summary>
	public GameResource GetBuildCost ()
	{
		return new GameResource (buildPrice, costResourceType);
	}

	public byte GetXpLevelRequirement ()
	{
		return xpLevelRequirement;
	}

	/// <summary>
	/// Returns the array passed to the constructor itself, not a copy, so a change made by one
	/// caller is seen by all later callers.
	/// </summary>
	public byte[] GetMaxAmount()
	{
		return maxAmount;
	}
}
