/*
 * Pairs an integer amount with a resource type. It supplies the text tag shown next to the amount,
 * a zero "none" value, scaling that rounds up, and addition.
 */
using UnityEngine;
using System;


public class GameResource
{

    public int amount;
    public GameResource.ResourceType type;

    public GameResource()
    {

    }

    public GameResource(int newAmount, GameResource.ResourceType newType)
    {
        amount = newAmount;
        type = newType;
    }

    /// <summary>
    /// Supplies, AllianceMoney and Medals have their own tags. Every other type, including None and
    /// Video, falls back to the coins tag.
    /// </summary>
    public string GetTypeNguiIcon()
    {
        string nguiIcon = StringHelper.coinsTag;
        if (type == GameResource.ResourceType.Supplies)
        {
            nguiIcon = StringHelper.steelTag;
        }
        else if (type == GameResource.ResourceType.AllianceMoney)
        {
            nguiIcon = StringHelper.allianceTag ;
        }
        else if (type == GameResource.ResourceType.Medals) {
			nguiIcon = StringHelper.medalsTag;
		}
		return nguiIcon;
    }

    public static GameResource None()
    {
        return new GameResource(0, GameResource.ResourceType.None);
    }

    public enum ResourceType
    {
        None = 0,
        Coins = 1,
        Supplies = 2,
        Medals = 3,
        AllianceMoney = 4,
        Video = 5,
    }

    public override string ToString()
    {
        return amount + GetTypeNguiIcon();
    }

    /// <summary>
    /// Rounds up, so 10 × 0.25 = 2.5 becomes 3.
    /// </summary>
    public static GameResource operator *(GameResource gr1, float multiplier)
    {
        return new GameResource(
            (int)Math.Ceiling(gr1.amount * multiplier),
            gr1.type
        );
    }

    /// <summary>
    /// The amounts are added without checking the types, and the result takes the type of the
    /// second operand.
    /// </summary>
    public static GameResource operator +(GameResource gr1, GameResource gr2)
    {
        return new GameResource(gr1.amount + gr2.amount, gr2.type);
    }

}
