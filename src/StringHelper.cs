using System;
using System.Globalization;
using System.Text;

/*
 * Parsing of the balancing CSV cells, number formatting for the GUI, and the NGUI symbol tags that
 * labels show after an amount in place of a resource icon (each grey tag is the form used on a
 * greyed-out button).
 *
 * CSV cells: numbers are invariant ("1500", "0.75"); a time is a run of amounts with a unit d, h,
 * m or s ("1d 4h", "30m", "45s"), a bare number counting as seconds; a resource type is its enum
 * name or the GUI word (Gold = Coins, Steel = Supplies); a flag is "Yes" or "No".
 * Tips mark the words to highlight as [h]word[/h].
 */
public static class StringHelper
{
	public const string coinsTag = ":gold:";
	public const string coinsTagGrey = ":gold_grey:";
	public const string steelTag = ":steel:";
	public const string medalsTag = ":medal:";
	public const string medalsTagGrey = ":medal_grey:";
	public const string allianceTag = ":token:";
	public const string allianceTagGrey = ":token_grey:";

	private const string highlightStart = "[h]";
	private const string highlightEnd = "[/h]";

	// 0 where the text holds no number (an object's name whose letters are removed: "(Clone)").
	public static int GetInt(string input)
	{
		int result;
		int.TryParse(input.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		return result;
	}

	public static float GetFloat(string input)
	{
		return float.Parse(input.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static byte GetByte(string input)
	{
		return byte.Parse(input.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static bool IsInt(string input)
	{
		int result;
		return input != null && int.TryParse(input.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	public static int GetIntIfPossibleOtherwise(string input, int otherwise)
	{
		int result;
		if (input != null && int.TryParse(input.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return otherwise;
	}

	public static float GetFloatIfPossibleOtherwise(string input, int otherwise)
	{
		float result;
		if (input != null && float.TryParse(input.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return otherwise;
	}

	public static bool ParseBoolFromYesOrNo(string input)
	{
		return input.Trim().Equals("yes", StringComparison.OrdinalIgnoreCase);
	}

	public static GameResource.ResourceType ParseResourceTypeFrom(string input)
	{
		string name = input.Replace(" ", string.Empty).Trim();

		if (name.Equals("gold", StringComparison.OrdinalIgnoreCase))
		{
			return GameResource.ResourceType.Coins;
		}
		if (name.Equals("steel", StringComparison.OrdinalIgnoreCase))
		{
			return GameResource.ResourceType.Supplies;
		}

		GameResource.ResourceType resourceType;
		if (Enum.TryParse(name, true, out resourceType))
		{
			return resourceType;
		}
		return GameResource.ResourceType.None;
	}

	/// <summary>
	/// "1d 2h 30m 15s" gives 95415; the parts may come in any number and order, and a number
	/// without a unit counts as seconds. An empty cell is 0.
	/// </summary>
	public static int ParseTimeInSecondFrom(string input)
	{
		int seconds = 0;
		int amount = 0;
		bool hasAmount = false;

		foreach (char c in input.ToLowerInvariant())
		{
			if (char.IsDigit(c))
			{
				amount = amount * 10 + (c - '0');
				hasAmount = true;
				continue;
			}

			int unit = 0;
			switch (c)
			{
				case 'd': unit = 86400; break;
				case 'h': unit = 3600; break;
				case 'm': unit = 60; break;
				case 's': unit = 1; break;
			}

			if (unit > 0 && hasAmount)
			{
				seconds += amount * unit;
				amount = 0;
				hasAmount = false;
			}
		}

		return seconds + amount;
	}

	public static string RemoveLetters(string input)
	{
		StringBuilder result = new StringBuilder(input.Length);
		foreach (char c in input)
		{
			if (!char.IsLetter(c))
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Groups the digits by three with spaces: 1234567 gives "1 234 567", -1500 gives "-1 500".
	/// </summary>
	public static string GetSpaceToResourceAmount(int amount)
	{
		return GetSpaceToResourceAmount(amount.ToString(CultureInfo.InvariantCulture));
	}

	public static string GetSpaceToResourceAmount(string amount)
	{
		int start = amount.StartsWith("-") ? 1 : 0;
		StringBuilder result = new StringBuilder(amount);

		for (int i = amount.Length - 3; i > start; i -= 3)
		{
			result.Insert(i, ' ');
		}
		return result.ToString();
	}

	public static string GetResourceTagFromType(GameResource.ResourceType resourceType)
	{
		switch (resourceType)
		{
			case GameResource.ResourceType.Supplies:
				return steelTag;
			case GameResource.ResourceType.Medals:
				return medalsTag;
			case GameResource.ResourceType.AllianceMoney:
				return allianceTag;
			default:
				return coinsTag;
		}
	}

	/// <summary>
	/// Index of the last space before the limit, where a line may be broken; the limit itself
	/// minus one when the first line has no space.
	/// </summary>
	public static int FindIndexForNewLine(string input, int limit)
	{
		int index = input.LastIndexOf(' ', Math.Min(limit, input.Length - 1));
		return index >= 0 ? index : limit - 1;
	}

	/// <summary>
	/// Gives the tip text the basic colour and the [h]...[/h] parts the highlight colour.
	/// </summary>
	public static string TutorialAndLoadingTipColorReplace(string tip, string basicColor, string highlightColor)
	{
		return basicColor + tip.Replace(highlightStart, highlightColor).Replace(highlightEnd, basicColor);
	}
}
