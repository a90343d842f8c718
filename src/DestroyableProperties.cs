/*
 * Holds the settings of one destroyable object, read once in the constructor from a CSV row by
 * column headers such as "Remove Price" and "Respawns". The values are exposed through getters. A
 * static method turns a type name into a DestroyableType.
 */
using System;
using UnityEngine;

public class DestroyableProperties
{
	private GameResource.ResourceType costResourceType;
	private int size;
	private int destructCost;
	private int destructTime;
	private int xpAmount;
	private int startCount;
	private bool doesRespawn;
	
	public DestroyableProperties (CSVArrayElement element)
	{
		//get values from CSVArrayElement
		this.costResourceType = StringHelper.ParseResourceTypeFrom (element.GetWithId ("Cost Type"));
		this.size = StringHelper.GetInt (element.GetWithId ("Size"));
		this.destructCost = StringHelper.GetInt (element.GetWithId ("Remove Price"));
		// Taken from the "Remove Time In Seconds" column, so the value counts seconds.
		this.destructTime = StringHelper.GetInt (element.GetWithId ("Remove Time In Seconds"));
		this.xpAmount = StringHelper.GetInt (element.GetWithId ("Xp"));
		this.startCount = StringHelper.GetInt (element.GetWithId ("Start Count"));
		this.doesRespawn = StringHelper.ParseBoolFromYesOrNo (element.GetWithId ("Respawns"));
	}
	
	public GameResource.ResourceType GetCostResourceType ()
	{
		return costResourceType;
	}
	
	public int GetSize ()
	{
		return size;
	}
	
	public int GetDestructPrice ()
	{
		return destructCost;
	}
	
	public int GetDestructTimeInSeconds ()
	{
		return destructTime;
	}

	public int GetXpAmount()
	{
		return xpAmount;
	}

	public int GetStartCount()
	{
		return startCount;
	}

	public bool DoesRespawn()
	{
		return doesRespawn;
	}
	
	/// <summary>
	/// Matches the member name ignoring case. Unlike the CSVNameHelper parsers there is no NONE
	/// fallback: a name that matches no member throws ArgumentException, and null throws
	/// ArgumentNullException.
	/// </summary>
	public static DestroyableBase.DestroyableType ParseDestroyableTypeFromString (string inputString)
	{
		return (DestroyableBase.DestroyableType)Enum.Parse (typeof(DestroyableBase.DestroyableType), inputString, true);
	}
}
