using System;
using System.Linq;
using UnityEngine;

//methods for Enums
public static class EnumHelper {

	// Returns the first Enum as Int
	public static int GetFirstElementAsInt<T> ()
	{
		// (GetType (T) --> Get the type information of Generic T...
		// --> .GetValue --> ... get the element at the lower bound of the array.
		return (int)Enum.GetValues (typeof(T)).GetValue (Enum.GetValues (typeof(T)).GetLowerBound (0));
	}

	// Returns the last Enum as Int
	public static int GetLastElementAsInt<T> ()
	{
		// (GetType (T) --> Get the type information of Generic T...
		// --> .GetValue --> ... get the element at the upper bound of the array.
		return (int)Enum.GetValues (typeof(T)).GetValue (Enum.GetValues (typeof(T)).GetUpperBound (0));
	}

	// Returns the first Enum as Byte
	public static byte GetFirstElementAsByte<T> ()
	{
		// (GetType (T) --> Get the type information of Generic T...
		// --> .GetValue --> ... get the element at the lower bound of the array.
		return (byte)Enum.GetValues (typeof(T)).GetValue (Enum.GetValues (typeof(T)).GetLowerBound (0));
	}

	// Returns the last Enum as Byte
	public static byte GetLastElementAsByte<T> ()
	{
		// (GetType (T) --> Get the type information of Generic T...
		// --> .GetValue --> ... get the element at the upper bound of the array.
		return (byte)Enum.GetValues (typeof(T)).GetValue (Enum.GetValues (typeof(T)).GetUpperBound (0));
	}

	//is it a mine?
	public static bool IsBuildingMine (Base.BuildingType bt)
	{
		if (bt == Base.BuildingType.AAMine ||
		    bt == Base.BuildingType.APMine ||
		    bt == Base.BuildingType.ATMine ||
		    bt == Base.BuildingType.EMPMine) {
			return true;
		}
		
		return false;
	}
	
	public static ActionResult GetActionResultFromResourceType (GameResource.ResourceType rt)
	{
		if (rt == GameResource.ResourceType.Coins) {
			return ActionResult.NotEnoughCoins;
		} else if (rt == GameResource.ResourceType.Supplies) {
			return ActionResult.NotEnoughSupplies;
		} else if (rt == GameResource.ResourceType.AllianceMoney) {
			return ActionResult.NotEnoughAllianceMoney;
		} else {
			return ActionResult.NotEnoughMedals;
		}
	}
	
	//returns a random Enum value from selected type
	public static T RandomEnumValue<T> ()
	{
		var values = System.Enum.GetValues(typeof(T));
		var random = new System.Random(randomStartSeed++).Next() % values.Length;
		return (T) values.GetValue(random);
	}
	
	private static int randomStartSeed = Environment.TickCount;
	

	/// <summary>
	/// Compatible shuffle method
	/// </summary>
	public static void Shuffle<T> (T[] array)
    {
        var random = new System.Random(randomStartSeed++);
        for(int i = array.Length; i > 1; i--)
        {
            int otherIndex = random.Next(i);
            
            T tempValue = array[otherIndex];
            array[otherIndex] = array[i-1];
            array[i-1] = tempValue;
        }
    }
}
