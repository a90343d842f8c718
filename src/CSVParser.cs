/*
 * Turns comma-separated balancing text into game data. Each Parse method skips lines until its own
 * header row and keeps that row's cells as column names. It then wraps each data row with those
 * names in a CSVArrayElement and hands groups of rows to a matching GVar.Instance.Init method. The
 * static constructor fills parserDictionary so callers can choose a parser by CSVType. Most
 * parsers walk the text once with a small state machine (a ParseMode or an int counter) that finds
 * an entry name, skips sub-header rows, collects level rows and flushes them when a row no longer
 * fits. Those states sit in static fields that every call shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class CSVParser
{

	/// <summary>
	/// States for the line-by-line parsers. FindingEntry waits for a name row, SkipOne and SkipTwo
	/// consume sub-header rows, and ValuesRead collects level rows. FindValue collects rows for
	/// campaigns and waits for the next block header for HQ upgrades.
	/// </summary>
	public enum ParseMode
	{
		FindingEntry,
		SkipOne,
		SkipTwo,
		ValuesRead,
		FindValue
	}

	/// <summary>
	/// Maps each CSVType to its parser and is filled once by the static constructor; looking up
	/// through the indexer a type not added there throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<CSVType, CSVParserDelegate> parserDictionary;

	/// <summary>
	/// Rows are split on every comma, so a quoted cell that contains a comma is split as well.
	/// </summary>
	static readonly char splitChar = ',';

	static CSVParser()
	{
		parserDictionary = new Dictionary<CSVType, CSVParserDelegate>(16);
		parserDictionary.Add(CSVType.Buildings, ParseBuildingCSV);
		parserDictionary.Add(CSVType.Units, ParseUnitCSV);
		parserDictionary.Add(CSVType.BuildingsAmount, ParseBuildingAmountCSV);
		parserDictionary.Add(CSVType.GeneralData, ParseGeneralDataCSV);
		parserDictionary.Add(CSVType.BattleCards, ParseBattleCardCSV);
		parserDictionary.Add(CSVType.Campaigns, ParseCampaignCSV);
		parserDictionary.Add(CSVType.UnitUpdates, ParseUnitUpdateCSV);
		parserDictionary.Add(CSVType.UnitPrices, ParseUnitPricesCSV);
		parserDictionary.Add(CSVType.Achievements, ParseAchievementsCSV);
		parserDictionary.Add(CSVType.Destroyables, ParseDestroyablesCSV);
		parserDictionary.Add(CSVType.UnitUpgradeHq, ParseUnitUpgradeHqCSV);
		parserDictionary.Add(CSVType.BattleCardsUpgradeHq, ParseBattleCardUpgradeHqCSV);
		parserDictionary.Add(CSVType.Decorations, ParseDecorationsCSV);
		parserDictionary.Add(CSVType.LeagueValues, ParseLeaguesCSV);
		parserDictionary.Add(CSVType.Reinforcement, ParseReinforcementCSV);
		parserDictionary.Add(CSVType.DailyMissions, ParseDailyMissionsCSV);

	}

	/// <summary>
	/// Parse state of ParseBuildingCSV; it is reset at the start of each call, so a call that
	/// stopped mid-block does not carry over into the next.
	/// </summary>
	private static ParseMode currentBuildingParseState = ParseMode.FindingEntry;

	public static void ParseBuildingCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		// Skips preamble rows until the header, whose first cell starts with "name" in any case;
		// if no such row exists, ReadLine returns null and ToLower throws.
		while (!currentLine.ToLower().StartsWith("name"))
		{
			currentLine = reader.ReadLine();
		}

		// Old entries are cleared only after the header is found, so text without a header throws
		// before any stored data is removed.
		GVar.Instance.buildingProperties.Clear();
		currentBuildingParseState = ParseMode.FindingEntry;

		string[] csvHeader = currentLine.Split(splitChar);
		currentLine = reader.ReadLine();

		string[] splitComponents;
		Base.BuildingType currentBuildingType = Base.BuildingType.VehicleFactory;

		// Holds up to ten levels of the building being read, with level N in slot N-1, so the
		// level cells must lie between 1 and 10.
		CSVArrayElement[] currentBuildingCsvValues = new CSVArrayElement[10];

		while (currentLine != null)
		{
			if (currentBuildingParseState == ParseMode.FindingEntry)
			{
				//check if it is not a value line
				if (currentLine[0] != splitChar)
				{
					splitComponents = currentLine.Split(splitChar);
					string firstElement = splitComponents[0].Trim();
					// A name needs more than one character and must not be a # comment or a
					// repeated Name or Level header row; this test is case-sensitive, unlike the
					// header search.
					if (firstElement.Length > 1 && !firstElement.StartsWith("#") && !firstElement.StartsWith("Name") &&
					    !firstElement.StartsWith("Level"))
					{
						currentBuildingType = CSVNameHelper.ParseBuildingTypeFromString(firstElement);
						// The two rows after a building name are sub-headers, consumed by SkipOne
						// and SkipTwo without being read.
						currentBuildingParseState = ParseMode.SkipOne;
					}
				}
			}
			else if (currentBuildingParseState == ParseMode.SkipOne)
			{
				currentBuildingParseState = ParseMode.SkipTwo;
			}
			else if (currentBuildingParseState == ParseMode.SkipTwo)
			{
				currentBuildingParseState = ParseMode.ValuesRead;
			}
			else if (currentBuildingParseState == ParseMode.ValuesRead)
			{

				// The row counts as the end of the block unless it proves to be a level row with a
				// value in column 5.
				bool foundNewReinforcementLine = true;
				if (currentLine[0] != splitChar)
				{
					splitComponents = currentLine.Split(splitChar);
					string levelString = splitComponents[0].Trim();
					// A level row with a blank sixth cell ends the block just like a blank row
					// does.
					bool containsCash = splitComponents[5].Trim().Length > 0;
					if (levelString.Length > 0 && containsCash)
					{
						int level = int.Parse(levelString);
						// Example: a row whose first cell is "3" fills slot 2, and its values can
						// later be looked up by column name through csvHeader.
						currentBuildingCsvValues[level - 1] = new CSVArrayElement(csvHeader, splitComponents);

						foundNewReinforcementLine = false;
					}
				}

				// The row that ends a block is consumed here and is not checked again as a name,
				// so a separator row must lie between one building's levels and the next
				// building's name. Slots never filled stay null in the array passed on.
				if (foundNewReinforcementLine)
				{
					GVar.Instance.InitBuildingProperty(currentBuildingType, currentBuildingCsvValues);
					currentBuildingParseState = ParseMode.FindingEntry;
					// A fresh array keeps the next building's rows from being written into the
					// array just handed to InitBuildingProperty.
					currentBuildingCsvValues = new CSVArrayElement[10];
				}
			}

			currentLine = reader.ReadLine();
		}
	}

	/// <summary>
	/// Parse state of ParseUnitCSV, reset at the start of each call.
	/// </summary>
	private static ParseMode currentUnitParseState = ParseMode.FindingEntry;

	public static void ParseUnitCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("name"))
		{
			currentLine = reader.ReadLine();
		}

		GVar.Instance.unitProperties.Clear();
		currentUnitParseState = ParseMode.FindingEntry;

		string[] csvHeader = currentLine.Split(splitChar);
		currentLine = reader.ReadLine();

		string[] splitComponents;
		UnitBase.UnitType currentBuildingType = UnitBase.UnitType.NONE;

		CSVArrayElement[] currentBuildingCsvValues = new CSVArrayElement[5];

		while (currentLine != null)
		{
			if (currentUnitParseState == ParseMode.FindingEntry)
			{
				splitComponents = currentLine.Split(splitChar);
				// Unit names need more than two characters, where buildings need more than one;
				// comment rows and repeated Name or Level rows are skipped.
				if (splitComponents[0].Trim().Length > 2 && !splitComponents[0].Trim().StartsWith("#") && !splitComponents[0].Trim().StartsWith("Name") &&
				    !splitComponents[0].Trim().StartsWith("Level"))
				{
					currentBuildingType = CSVNameHelper.ParseUnitTypeFromString(splitComponents[0].Trim());
					currentUnitParseState = ParseMode.SkipOne;
				}
			}
			else if (currentUnitParseState == ParseMode.SkipOne)
			{
				currentUnitParseState = ParseMode.SkipTwo;
			}
			else if (currentUnitParseState == ParseMode.SkipTwo)
			{
				currentUnitParseState = ParseMode.ValuesRead;
			}
			else if (currentUnitParseState == ParseMode.ValuesRead)
			{
				splitComponents = currentLine.Split(splitChar);
				string levelString = splitComponents[0].Trim();
				// Only the exact labels 1 to 5 are kept, in slots 0 to 4; any other first cell,
				// blank included, ends the unit.
				if (levelString == "1")
				{
					currentBuildingCsvValues[0] = new CSVArrayElement(csvHeader, splitComponents);
				}
				else if (levelString == "2")
				{
					currentBuildingCsvValues[1] = new CSVArrayElement(csvHeader, splitComponents);
				}
				else if (levelString == "3")
				{
					currentBuildingCsvValues[2] = new CSVArrayElement(csvHeader, splitComponents);
				}
				else if (levelString == "4")
				{
					currentBuildingCsvValues[3] = new CSVArrayElement(csvHeader, splitComponents);
				}
				else if (levelString == "5")
				{
					currentBuildingCsvValues[4] = new CSVArrayElement(csvHeader, splitComponents);
				}
				else
				{
					// A unit is stored only when a non-level row follows its level rows, so the
					// table needs such a row after the last unit.
					GVar.Instance.InitUnitProperty(currentBuildingType, currentBuildingCsvValues);
					currentUnitParseState = ParseMode.FindingEntry;
					currentBuildingCsvValues = new CSVArrayElement[5];
				}
			}

			currentLine = reader.ReadLine();
		}
	}

	public static void ParseBuildingAmountCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();
		// The header is the first row starting with "hq level" in any case.
		while (!currentLine.ToLower().StartsWith("hq level"))
		{
			currentLine = reader.ReadLine();
		}

		GVar.Instance.buildingMaximumAmount.Clear();
		string[] csvHeader = currentLine.Split(splitChar);
		currentLine = reader.ReadLine();

		string[] splitComponents;
		CSVArrayElement[] values = new CSVArrayElement[10];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);

			int level;

			// Only rows whose first cell parses as an integer are used; notes and blank rows are
			// passed over.
			if (Int32.TryParse(splitComponents[0].Trim(), out level))
			{
				// Levels 1 to 10 fill slots 0 to 9.
				if (level <= 10)
				{
					values[level - 1] = new CSVArrayElement(csvHeader, splitComponents);
				}

				// The level 10 row triggers the hand-over, so all ten rows must come first with
				// level 10 last; rows read later go into the same array but are not passed on
				// unless another level 10 row follows.
				if (level == 10)
				{
					GVar.Instance.InitBuildingMaxAmounts(values);
				}
			}

			currentLine = reader.ReadLine();
		}
	}

	public static void ParseGeneralDataCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		// Reading starts at the first row beginning with "oilwellmaxcapacity", and that row is
		// itself included in the results.
		while (!currentLine.ToLower().StartsWith("oilwellmaxcapacity"))
		{
			currentLine = reader.ReadLine();
		}

		string[] splitComponents;
		List<string[]> results = new List<string[]>();

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			// Rows are kept as raw cell arrays without a header mapping, in file order.
			results.Add(splitComponents);
			currentLine = reader.ReadLine();
		}
		GVar.Instance.InitGeneralDataProperties(results);
	}

	public static void ParseBattleCardCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("card"))
		{
			currentLine = reader.ReadLine();
		}

		GVar.Instance.battleCardProperties.Clear();
		string[] csvHeader = currentLine.Split(splitChar);
		int priceIndex = -1;
		int upgradePriceIndex = -1;
		int upgradeFactorIndex = -1;

		// Finds the first column whose header is exactly "Price", "Upgrade Price" or "Upgrade
		// Factor", with case and spacing matching. A missing column leaves its index at -1, and
		// reading it on an upgrade row throws.
		for (int i = 0; i < csvHeader.Length; i++)
		{
			if (priceIndex < 0 && csvHeader[i] == "Price")
				priceIndex = i;
			if (upgradePriceIndex < 0 && csvHeader[i] == "Upgrade Price")
				upgradePriceIndex = i;
			if (upgradeFactorIndex < 0 && csvHeader[i] == "Upgrade Factor")
				upgradeFactorIndex = i;
		}
			

		currentLine = reader.ReadLine();

		string[] splitComponents;
		BattleCardBase.CardType currentBattleCardType = BattleCardBase.CardType.NONE;

		// Nine upgrade steps per card, with step N in slot N-1.
		string[] currentBattleCardUpgradePrices = new string[9];
		string[] currentBattleCardUpgradeCost = new string[9];
		string[] currentBattleCardUpgradeFactor = new string[9];

		string[] priceLine = null;

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			string firstSplit = splitComponents[0];
			// A row whose first cell starts with "upgrade" holds one step of the current card. The
			// number after the first space is the step, so "Upgrade 3" fills slot 2.
			if (firstSplit.ToLower().StartsWith("upgrade"))
			{
				string[] nameSplit = firstSplit.Split(' ');
				int nameIndex = (int.Parse(nameSplit [1]));

				if(nameIndex <= 9) {
					currentBattleCardUpgradePrices [nameIndex - 1] = splitComponents [priceIndex];
					currentBattleCardUpgradeCost [nameIndex - 1] = splitComponents [upgradePriceIndex];
					currentBattleCardUpgradeFactor [nameIndex - 1] = splitComponents [upgradeFactorIndex];
				}

				// Step 9 completes the card. The card's own name row (priceLine) becomes its base
				// CSVArrayElement, and new arrays are made for the next card. A card with no step
				// 9 row is never stored.
				if (nameIndex == 9)
				{
					GVar.Instance.InitBattleCardProperty(currentBattleCardType, new CSVArrayElement(csvHeader, priceLine),
						currentBattleCardUpgradePrices, currentBattleCardUpgradeCost, currentBattleCardUpgradeFactor);
					currentBattleCardUpgradePrices = new string[9];
					currentBattleCardUpgradeCost = new string[9];
					currentBattleCardUpgradeFactor = new string[9];
				}
			}
			else if (firstSplit.Length > 2)
			{
				currentBattleCardType = CSVNameHelper.ParseBattleCardTypeFromString(splitComponents[0].Trim());
				priceLine = splitComponents;
			}

			currentLine = reader.ReadLine();
		}
		
	}

	/// <summary>
	/// Parse state of ParseCampaignCSV, reset after the header is found.
	/// </summary>
	private static ParseMode currentCampaignParseState = ParseMode.FindingEntry;

	public static void ParseCampaignCSV(string inputString)
	{
		// Clears the stored campaigns before the header search, unlike the building and unit
		// parsers.
		GVar.Instance.ClearCampaignProperties();

		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("campaign"))
		{
			currentLine = reader.ReadLine();
		}

		currentCampaignParseState = ParseMode.FindingEntry;

		string[] csvHeader = currentLine.Split(splitChar);
		currentLine = reader.ReadLine();

		string[] splitComponents;
		string currentCampaignName = string.Empty;

		List<CSVArrayElement> currentCampaignValues = new List<CSVArrayElement>();


		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);

			if (currentCampaignParseState == ParseMode.FindingEntry)
			{
				// A campaign name must be longer than five characters and must not start with
				// Level; the row after it is skipped as a sub-header.
				if (splitComponents[0].Trim().Length > 5 && !splitComponents[0].Trim().StartsWith("Level"))
				{
					currentCampaignName = splitComponents[ 0 ].Trim();
					currentCampaignParseState = ParseMode.SkipOne;
				}
			}
			else if (currentCampaignParseState == ParseMode.SkipOne)
			{
				currentCampaignParseState = ParseMode.FindValue;
			}
			else if (currentCampaignParseState == ParseMode.FindValue)
			{
				// Rows starting with a digit are level rows and are added in file order; the first
				// other row closes the campaign and is not checked as a new name.
				if (splitComponents[0].Trim().Length > 0 && char.IsDigit(splitComponents[0].Trim()[0]))
				{
					currentCampaignValues.Add(new CSVArrayElement(csvHeader, splitComponents));
				}
				else
				{
					// ToArray copies the list, so clearing it afterwards leaves the stored
					// campaign intact.
					GVar.Instance.InitCampaignProperty(currentCampaignName, currentCampaignValues.ToArray());
					currentCampaignParseState = ParseMode.FindingEntry;
					currentCampaignValues.Clear();
				}
			}

			currentLine = reader.ReadLine();
		}

		// Stores the last campaign when the text ends while its rows are still being collected.
		if (currentCampaignValues.Count > 0)
		{
			GVar.Instance.InitCampaignProperty(currentCampaignName, currentCampaignValues.ToArray());
		}
	}

	public static void ParseUnitUpdateCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();
		while (!currentLine.ToLower().StartsWith("update"))
		{
			currentLine = reader.ReadLine();
		}

		// The header row lists unit names after its first cell; cells of two characters or fewer
		// are skipped, so unitArray holds the units in column order.
		string[] csvHeader = currentLine.Split(splitChar);

		List<UnitBase.UnitType> unitArray = new List<UnitBase.UnitType>();
		for (int i = 1; i < csvHeader.Length; i++)
		{
			if (csvHeader[i].Length > 2)
			{
				unitArray.Add(CSVNameHelper.ParseUnitTypeFromString(csvHeader[i].Trim()));
			}
		}

		currentLine = reader.ReadLine();
		// The next row has three column labels per unit. Each label is suffixed with a space and
		// the unit's enum number, so labels repeated for every unit become distinct keys. With two
		// units, cells 1 to 3 get the first unit's number and cells 4 to 6 the second's. This
		// rewritten row is the header for all the data blocks below.
		string[] letterLine = currentLine.Split(splitChar);
		int letterIndex = 1;
		for (int i = 0; i < unitArray.Count; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				letterLine[letterIndex] = letterLine[letterIndex] + " " + (int) unitArray[i];
				letterIndex++;
			}
		}

		currentLine = reader.ReadLine();

		string[] splitComponents;
		CSVArrayElement[] unitData = new CSVArrayElement[11];

		// Scans forward to the "Damage" title row; the eleven rows after it hold the damage
		// values, one row per level.
		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Damage")
				break;

			currentLine = reader.ReadLine();
		}

		for (int i = 0; i < unitData.Length; i++)
		{
			currentLine = reader.ReadLine();
			splitComponents = currentLine.Split(splitChar);
			unitData[i] = new CSVArrayElement(letterLine, splitComponents);
		}

		// The search resumes from the last data row read, and the row after "Damage increase %"
		// gives the increase as a float taken from its first cell.
		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Damage increase %")
				break;

			currentLine = reader.ReadLine();
		}

		currentLine = reader.ReadLine();
		splitComponents = currentLine.Split(splitChar);
		float damageUpdate = StringHelper.GetFloat(splitComponents[0].Trim());


		// Health and Speed follow the same pattern: a title row, eleven level rows keyed by
		// letterLine, an increase % title row and one value row.
		CSVArrayElement[] healthData = new CSVArrayElement[11];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Health")
				break;

			currentLine = reader.ReadLine();
		}

		for (int i = 0; i < healthData.Length; i++)
		{
			currentLine = reader.ReadLine();
			splitComponents = currentLine.Split(splitChar);
			healthData[i] = new CSVArrayElement(letterLine, splitComponents);
		}

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Health increase %")
				break;

			currentLine = reader.ReadLine();
		}

		currentLine = reader.ReadLine();
		splitComponents = currentLine.Split(splitChar);
		float healthUpdate = StringHelper.GetFloat(splitComponents[0].Trim());


		CSVArrayElement[] speedData = new CSVArrayElement[11];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Speed")
				break;

			currentLine = reader.ReadLine();
		}

		for (int i = 0; i < speedData.Length; i++)
		{
			currentLine = reader.ReadLine();
			splitComponents = currentLine.Split(splitChar);
			speedData[i] = new CSVArrayElement(letterLine, splitComponents);
		}

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Speed increase %")
				break;

			currentLine = reader.ReadLine();
		}

		currentLine = reader.ReadLine();
		splitComponents = currentLine.Split(splitChar);
		float speedUpdate = StringHelper.GetFloat(splitComponents[0].Trim());


		// Size has only five rows and no increase row.
		CSVArrayElement[] sizeData = new CSVArrayElement[5];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Trim().Length > 2 && splitComponents[0].Trim() == "Size")
				break;

			currentLine = reader.ReadLine();
		}

		for (int i = 0; i < sizeData.Length; i++)
		{
			currentLine = reader.ReadLine();
			splitComponents = currentLine.Split(splitChar);
			sizeData[i] = new CSVArrayElement(letterLine, splitComponents);
		}


		// All tables and increases reach GVar in one call, so a missing title row makes the parse
		// throw before anything is stored.
		GVar.Instance.InitUnitUpdateProperty(unitArray.ToArray(), unitData, damageUpdate, healthData, healthUpdate, speedData, speedUpdate,
			sizeData);
	}

	public static void ParseUnitPricesCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();
		// The header is the first row containing "rifleman" anywhere, in any case, and unit names
		// are read from its cells after the first.
		while (!currentLine.ToLower().Contains("rifleman"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);
		List<UnitBase.UnitType> unitArray = new List<UnitBase.UnitType>();
		for (int i = 1; i < csvHeader.Length; i++)
		{
			if (csvHeader[i].Length > 2)
			{
				unitArray.Add(CSVNameHelper.ParseUnitTypeFromString(csvHeader[i].Trim()));
			}
		}

		// The price row is the first row starting with "3", checked from the header row onward;
		// its cells are passed raw and line up with the header columns.
		while (!currentLine.StartsWith("3"))
		{
			currentLine = reader.ReadLine();
		}

		string[] unitPrices = currentLine.Split(splitChar);

		// The multiplier row is found by a case-insensitive prefix and is also passed raw.
		while (!currentLine.ToLower().StartsWith("price increase multiplier"))
		{
			currentLine = reader.ReadLine();
		}

		string[] level2Multipliers = currentLine.Split(splitChar);

		GVar.Instance.InitUnitPriceProperty(unitArray.ToArray(), unitPrices, level2Multipliers);
	}

	public static void ParseAchievementsCSV( string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();
		// The header is the first row that contains "name" anywhere.
		while (!currentLine.ToLower().Contains("name"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		int currentLevel = 1;
		// Steps through one achievement's rows. At 0 it waits for a row whose first cell is an
		// integer, which gives the level. At 1, 2 and 3 it reads the bonus, first and last value
		// rows that follow.
		int currentParseMode = 0;
		string[] splitComponents;
		CSVArrayElement bonusValues = null;
		CSVArrayElement firstValues = null;
		CSVArrayElement lastValues = null;

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			if (currentParseMode == 0 && StringHelper.IsInt(splitComponents[0]))
			{
				currentLevel = StringHelper.GetInt(splitComponents[0]);
				currentParseMode++;
			}
			else if (currentParseMode == 1)
			{
				bonusValues = new CSVArrayElement(csvHeader, splitComponents);
				currentParseMode++;
			}
			else if (currentParseMode == 2)
			{
				firstValues = new CSVArrayElement(csvHeader, splitComponents);
				currentParseMode++;
			}
			else if (currentParseMode == 3)
			{
				lastValues = new CSVArrayElement(csvHeader, splitComponents);
				// Each group of four rows yields one InitAchievementItem call; rows without an
				// integer between groups are skipped while the counter is 0.
				GVar.Instance.InitAchievementItem(currentLevel, bonusValues, firstValues, lastValues);
				currentParseMode = 0;
			}

			currentLine = reader.ReadLine();
		}
	}

	public static void ParseDestroyablesCSV(string inputString)
	{

		// Cleared before the header search.
		GVar.Instance.destroyableProperties.Clear();
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("id"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();

		while (currentLine != null)
		{
			string[] splitComponents = currentLine.Split(splitChar);
			// Rows with more than two characters in their first cell are stored under that cell
			// exactly as written, untrimmed.
			if (splitComponents[0].Length > 2)
			{
				GVar.Instance.InitDestroyableProperty(splitComponents[ 0 ], new CSVArrayElement(csvHeader, splitComponents));
			}
			currentLine = reader.ReadLine();
		}
	}

	/// <summary>
	/// These start in ValuesRead because the rows right after the header are already values; each
	/// parser sets its field back to ValuesRead when it finishes.
	/// </summary>
	private static ParseMode currentUnitUpgradeHqParseState = ParseMode.ValuesRead;
	private static ParseMode currentBattleCardUpgradeHqParseState = ParseMode.ValuesRead;

	public static void ParseUnitUpgradeHqCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("hq lvl"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();

		string[] splitComponents;

		int currentLevel = 1;
		// Chooses the table that rows go to: 0 for hit points, 1 for damage, 2 for price, each
		// with ten rows, one per HQ level.
		int currentState = 0;
		CSVArrayElement[] hpUpdates = new CSVArrayElement[10];
		CSVArrayElement[] damageUpdates = new CSVArrayElement[10];
		CSVArrayElement[] priceUpdates = new CSVArrayElement[10];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);

			switch (currentUnitUpgradeHqParseState)
			{
				case ParseMode.ValuesRead:

					if (currentState == 0)
					{
						hpUpdates[currentLevel - 1] = new CSVArrayElement(csvHeader, splitComponents);
					}
					else if (currentState == 1)
					{
						damageUpdates[currentLevel - 1] = new CSVArrayElement(csvHeader, splitComponents);
					}
					else if (currentState == 2)
					{
						priceUpdates[currentLevel - 1] = new CSVArrayElement(csvHeader, splitComponents);
					}

					currentLevel++;
					// After the tenth row the next table begins. FindValue skips rows until
					// another row starting with "hq lvl", and the row after it is level 1. After
					// the third table, all three are passed on together.
					if (currentLevel == 11)
					{
						currentLevel = 1;
						currentState++;

						if (currentState == 3)
						{
							GVar.Instance.InitUnitUpgradeHqProperty(hpUpdates, damageUpdates, priceUpdates);
						}

						currentUnitUpgradeHqParseState = ParseMode.FindValue;
					}

					break;

				case ParseMode.FindValue:

					if (splitComponents[0].ToLower().StartsWith("hq lvl"))
					{
						currentUnitUpgradeHqParseState = ParseMode.ValuesRead;
					}

					break;
					
			}

			currentLine = reader.ReadLine();
		}
		currentUnitUpgradeHqParseState = ParseMode.ValuesRead;
	}

	public static void ParseBattleCardUpgradeHqCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("hq lvl"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();

		string[] splitComponents;

		int currentLevel = 1;
		CSVArrayElement[] priceUpdates = new CSVArrayElement[10];

		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);

			switch (currentBattleCardUpgradeHqParseState)
			{
				case ParseMode.ValuesRead:

					priceUpdates[currentLevel - 1] = new CSVArrayElement(csvHeader, splitComponents);

					currentLevel++;
					// Only the ten rows right after the header are used, whatever their first
					// cell; FindValue ignores every later row.
					if (currentLevel == 11)
					{
						GVar.Instance.InitBattleCardUpgradeHqProperty(priceUpdates);
						currentBattleCardUpgradeHqParseState = ParseMode.FindValue;
					}

					break;

				case ParseMode.FindValue:
					break;
					
			}

			currentLine = reader.ReadLine();
		}

		currentBattleCardUpgradeHqParseState = ParseMode.ValuesRead;
	}

	public static void ParseDecorationsCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		// The header is the first row starting with "decoration".
		while (!currentLine.ToLower().StartsWith("decoration"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();

		while (currentLine != null)
		{
			string[] splitComponents = currentLine.Split(splitChar);
			if (splitComponents[0].Length > 2)
			{
				// The first cell names the decoration and is turned into a building type; rows
				// with two characters or fewer there are skipped.
				GVar.Instance.InitDecorationProperty(CSVNameHelper.ParseBuildingTypeFromDecorationString(splitComponents[ 0 ]), new CSVArrayElement(csvHeader, splitComponents));
			}
			currentLine = reader.ReadLine();
		}
	}

	public static void ParseLeaguesCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		// The header row is the one whose first cell starts with "rookie".
		while (!currentLine.ToLower().StartsWith("rookie"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);


		currentLine = reader.ReadLine();

		string[] splitComponents;
		List<CSVArrayElement>values = new List<CSVArrayElement>();
		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			
			// Keeps rows whose first cell starts with 1, 2 or 3, in file order. This is a prefix
			// test, so cells such as "10" or "25" also count.
			if (splitComponents[0].StartsWith("1") || splitComponents[0].StartsWith("2") || splitComponents[0].StartsWith("3"))
			{
				values.Add(new CSVArrayElement(csvHeader, splitComponents));
			}
			currentLine = reader.ReadLine();
		}
		GVar.Instance.InitLeagueRewards(values.ToArray());
	}

	public static void ParseReinforcementCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("reinforcement"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);

		int reinforcementLevel = 0;
		string[] splitComponents;

		currentLine = reader.ReadLine();


		// Reads at most twenty rows directly under the header, with none skipped. Row i fills
		// index i of the three GVar arrays from columns 1 (HQ level requirement, as a byte), 2
		// (armour points) and 3 (price).
		while (currentLine != null && reinforcementLevel < 20)
		{
			splitComponents = currentLine.Split(splitChar);
			GVar.Instance.reinforcementHqLevelRequirement[reinforcementLevel] = StringHelper.GetByte(splitComponents[1]);
			GVar.Instance.reinforcementArmourPoints[reinforcementLevel] = StringHelper.GetInt(splitComponents[2]);
			GVar.Instance.reinforcementPrice[reinforcementLevel] = StringHelper.GetInt(splitComponents[3]);

			currentLine = reader.ReadLine();
			reinforcementLevel++;
		}
	}

	public static void ParseDailyMissionsCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);

		string currentLine = reader.ReadLine();

		while (!currentLine.ToLower().StartsWith("mission type"))
		{
			currentLine = reader.ReadLine();
		}

		// One slot per DailyMissionType name; rows are matched to mission types only by position.
		int missionsAmount = Enum.GetNames(typeof(DailyMissionType)).Length;
		CSVArrayElement[] missionLevelBonus = new CSVArrayElement[missionsAmount];
		CSVArrayElement[] missionLengthBonus = new CSVArrayElement[missionsAmount];

		string[] csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();
		// Skips to the first row starting with a letter; that row and each following row starting
		// with a letter form the level bonus table.
		while (currentLine != null && !char.IsLetter(currentLine[0]))
		{
			currentLine = reader.ReadLine();
		}

		string[] splitComponents;
		int parseCount = 0;

		while (currentLine != null && char.IsLetter(currentLine[0]))
		{
			splitComponents = currentLine.Split(splitChar);
			missionLevelBonus[parseCount] = new CSVArrayElement(csvHeader, splitComponents);
			currentLine = reader.ReadLine();
			parseCount++;
		}

		// The length bonus table starts at the next "mission type" header and is read the same
		// way.
		while (currentLine != null && !currentLine.ToLower().StartsWith("mission type"))
		{
			currentLine = reader.ReadLine();
		}

		csvHeader = currentLine.Split(splitChar);

		currentLine = reader.ReadLine();
		while (currentLine != null && !char.IsLetter(currentLine[0]))
		{
			currentLine = reader.ReadLine();
		}

		parseCount = 0;

		while (currentLine != null && char.IsLetter(currentLine[0]))
		{
			splitComponents = currentLine.Split(splitChar);
			missionLengthBonus[parseCount] = new CSVArrayElement(csvHeader, splitComponents);
			currentLine = reader.ReadLine();
			parseCount++;
		}

		parseCount = 0;
		// Enum.GetValues lists values sorted by number, so row k of each table goes to the k-th
		// mission type in that order; if a table has fewer rows, the remaining types receive null.
		foreach (DailyMissionType item in Enum.GetValues(typeof (DailyMissionType)))
		{			
			GVar.Instance.InitDailyMissionItem(item, missionLevelBonus[parseCount], missionLengthBonus[parseCount]);
			parseCount++;
		}
	}

	public static void ParseBluePrintCSV(string inputString)
	{
		StringReader reader = new StringReader(inputString);
		string currentLine = reader.ReadLine();
		while (!currentLine.ToLower().StartsWith("bonus"))
		{
			currentLine = reader.ReadLine();
		}

		string[] csvHeader = currentLine.Split(splitChar);
		currentLine = reader.ReadLine();

		string[] splitComponents;
		List<CSVArrayElement> values = new List<CSVArrayElement>();
		// Every row after the header is kept, blank rows included.
		while (currentLine != null)
		{
			splitComponents = currentLine.Split(splitChar);
			values.Add(new CSVArrayElement(csvHeader, splitComponents));
			currentLine = reader.ReadLine();
		}
		// Walks the rows in file order, taking one group per BlueprintBonusType value. A type
		// takes one row, but if that row's Bonus cell ends in "1" the next two rows join it.
		// Example: three tiered rows followed by a plain row give the first type three rows and
		// the second type one.
		int pos = 0;
		foreach (BlueprintBonusType bonusType in Enum.GetValues(typeof (BlueprintBonusType)))
		{
			List<CSVArrayElement> currentBonus = new List<CSVArrayElement>();
			currentBonus.Add(values[pos]);
			pos++;
			if (currentBonus[0].GetWithId("Bonus").EndsWith("1"))
			{
				currentBonus.Add(values[pos]);
				pos++;
				currentBonus.Add(values[pos]);
				pos++;
			}
			GVar.Instance.InitBlueprintBonusItem(bonusType, currentBonus.ToArray());
		}
	}
}
