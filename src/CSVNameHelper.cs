/*
 * Maps each CSV data type to the address its spreadsheet is downloaded from and to the local file
 * path where its copy is cached. It also turns the text names used inside those CSV files into
 * unit, building and battle card enum values. The URL and cache dictionaries have entries for the
 * same 18 CSVType keys, so a type found in one is found in the other. The three name tables are
 * keyed by lower-case text and are read only through the Parse methods, which lower-case their
 * input before the lookup. Unknown unit, building and card names are logged and returned as the
 * enum's NONE value, while decoration names go through Enum.Parse instead and throw when unknown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cache paths are built from Application.persistentDataPath once, in the static field
/// initializers, so each path stays fixed for the rest of the run.
/// </summary>
public static class CSVNameHelper
{
	// Webistes to retrieve CSV-files

	public static Dictionary<CSVType, string> urlDictionary = new Dictionary<CSVType, string>(18)
	{
		{CSVType.Units, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_UNITS&output=csv"},
		{CSVType.Buildings, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_BUILDINGS&output=csv"},
		{CSVType.BuildingsAmount, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_BUILDINGS_AMOUNT&output=csv"},
		{CSVType.GeneralData, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_GENERAL_DATA&output=csv"},
		{CSVType.BattleCards, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_BATTLE_CARDS&output=csv"},
		{CSVType.Campaigns, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_CAMPAIGNS&output=csv"},
		{CSVType.UnitUpdates, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_UNIT_UPDATES&output=csv"},
		{CSVType.UnitPrices, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_UNIT_PRICES&output=csv"},
		{CSVType.Achievements, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_ACHIEVEMENTS&output=csv"},
		{CSVType.Destroyables, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_DESTROYABLES&output=csv"},
		{CSVType.UnitUpgradeHq, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_UNIT_UPGRADE_HQ&output=csv"},
		{CSVType.BattleCardsUpgradeHq, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_BATTLE_CARDS_UPGRADE_HQ&output=csv"},
		{CSVType.Decorations, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_DECORATIONS&output=csv"},
		{CSVType.LeagueValues, "https://docs.google.com/spreadsheet/pub?key=SPREADSHEET_KEY_LEAGUE_VALUES&output=csv"},
		{CSVType.Reinforcement, "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID_REINFORCEMENT/export?format=csv&id=SPREADSHEET_ID_REINFORCEMENT&gid=0"},
		{CSVType.Profanity, "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID_PROFANITY/export?format=csv&id=SPREADSHEET_ID_PROFANITY&gid=0"},
		{CSVType.DailyMissions, "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID_DAILY_MISSIONS/export?format=csv&id=SPREADSHEET_ID_DAILY_MISSIONS&gid=1307194100"},
		{CSVType.BlueprintBonus, "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID_BLUEPRINT_BONUS/export?format=csv&id=SPREADSHEET_ID_BLUEPRINT_BONUS&gid=1973437613"}
	};

	// Filenames for the cached csv-files

	public static Dictionary<CSVType, string> cacheFileDictionary = new Dictionary<CSVType, string>(18)
	{
		{CSVType.Buildings, Application.persistentDataPath + "/csvcache_building"},
		{CSVType.Units, Application.persistentDataPath + "/csvcache_unit"},
		{CSVType.BuildingsAmount, Application.persistentDataPath + "/csvcache_buildingamount"},
		{CSVType.GeneralData, Application.persistentDataPath + "/csvcache_generaldata"},
		{CSVType.BattleCards, Application.persistentDataPath + "/csvcache_battlecard"},
		{CSVType.Campaigns, Application.persistentDataPath + "/csvcache_campaign"},
		{CSVType.UnitUpdates, Application.persistentDataPath + "/csvcache_unitupdates"},
		{CSVType.UnitPrices, Application.persistentDataPath + "/csvcache_unitprices"},
		{CSVType.Achievements, Application.persistentDataPath + "/csvcache_achievements"},
		{CSVType.Destroyables, Application.persistentDataPath + "/csvcache_destroyables"},
		{CSVType.UnitUpgradeHq, Application.persistentDataPath + "/csvcache_unitupgradeshq"},
		{CSVType.BattleCardsUpgradeHq, Application.persistentDataPath + "/csvcache_battlecardupgradeshq"},
		{CSVType.Decorations, Application.persistentDataPath + "/csvcache_decorations"},
		{CSVType.LeagueValues, Application.persistentDataPath + "/csvcache_leagues"},
		{CSVType.Reinforcement, Application.persistentDataPath + "/csvcache_reinforcement"},
		{CSVType.Profanity, Application.persistentDataPath + "/csvcache_profanity"},
		{CSVType.DailyMissions, Application.persistentDataPath + "/csvcache_dailymissions"},
		{CSVType.BlueprintBonus, Application.persistentDataPath + "/csvcache_blueprintbonus"}
	};

	// Dictionaries to parse the strings inside the files

	private static readonly Dictionary<string, UnitBase.UnitType> stringToUnitType = new Dictionary<string, UnitBase.UnitType>(22)
	{
		// Infantry
		{"rifleman", UnitBase.UnitType.Rifleman},
		{"grenadier", UnitBase.UnitType.Grenadier},
		{"missile trooper", UnitBase.UnitType.MissileTrooper},
		{"paratrooper", UnitBase.UnitType.Paratrooper},

		// Attack Vehicles
		{"lac", UnitBase.UnitType.LightArmouredCar},
		{"striker", UnitBase.UnitType.LightArmouredCar},
		{"afv", UnitBase.UnitType.ArmouredFightingVehicle},
		{"viper", UnitBase.UnitType.ArmouredFightingVehicle},
		{"bomb robot", UnitBase.UnitType.BombRobot},
		{"big boy", UnitBase.UnitType.BombRobot},
		{"mbt", UnitBase.UnitType.MainBattleTank},
		{"cobra", UnitBase.UnitType.MainBattleTank},
		{"missile tank", UnitBase.UnitType.MissileTank},
		{"hydra", UnitBase.UnitType.MissileTank},

		// Air Vehicles
		{"attack helicopter", UnitBase.UnitType.AttackHelicopter},
		{"griffin", UnitBase.UnitType.AttackHelicopter},
		{"drone", UnitBase.UnitType.Drone},
		{"hornet", UnitBase.UnitType.Drone},
		{"gunship", UnitBase.UnitType.Gunship},
		{"firestorm", UnitBase.UnitType.Gunship},
		{"jetpack", UnitBase.UnitType.Jetpack},
		{"hovercraft", UnitBase.UnitType.Hovercraft}
	};

	/// <summary>
	/// Most building names match their enum member, but "workshop" gives ConstructionYard and "sam"
	/// gives AABattery. Names starting with "Decoration" are diverted before this table is read, so
	/// it holds no decoration entries.
	/// </summary>
	private static readonly Dictionary<string, Base.BuildingType> stringToBuildingType = new Dictionary<string, Base.BuildingType>(28)
	{
		{"hq", Base.BuildingType.HQ},
		{"bunker", Base.BuildingType.Bunker},
		{"oil well", Base.BuildingType.OilWell},
		{"supply factory", Base.BuildingType.SupplyFactory},
		{"vault", Base.BuildingType.Vault},
		{"supply depot", Base.BuildingType.SupplyDepot},
		{"workshop", Base.BuildingType.ConstructionYard},
		{"barracks", Base.BuildingType.Barracks},
		{"alliance building", Base.BuildingType.AllianceBuilding},
		{"at-gun", Base.BuildingType.ATGun},
		{"ap-mine", Base.BuildingType.APMine},
		{"at-mine", Base.BuildingType.ATMine},
		{"aa-mine", Base.BuildingType.AAMine},
		{"vehicle factory", Base.BuildingType.VehicleFactory},
		{"sniper tower", Base.BuildingType.SniperTower},
		{"reserve", Base.BuildingType.Reserve},
		{"mortar", Base.BuildingType.Mortar},
		{"hangar", Base.BuildingType.Hangar},
		{"sam", Base.BuildingType.AABattery},
		{"turret", Base.BuildingType.Turret},
		{"technology center", Base.BuildingType.TechnologyCenter},
		{"single player building small w", Base.BuildingType.SinglePlayerBuildingSmallW},
		{"single player building small s", Base.BuildingType.SinglePlayerBuildingSmallS},
		{"single player building large w", Base.BuildingType.SinglePlayerBuildingLargeW},
		{"single player building large s", Base.BuildingType.SinglePlayerBuildingLargeS},
		{"emp-mine", Base.BuildingType.EMPMine},
		{"elite barracks", Base.BuildingType.EliteBarracks},
		{"tesla", Base.BuildingType.Tesla},
		{"research center", Base.BuildingType.ResearchCenter}
	};

	/// <summary>
	/// Both spellings "armor" and "armour" map to CardType.Armour, so sheets using either spelling
	/// parse the same way.
	/// </summary>
	private static readonly Dictionary<string, BattleCardBase.CardType> stringToCardType = new Dictionary<string, BattleCardBase.CardType>(8)
	{
		{"artillery strike", BattleCardBase.CardType.ArtilleryStrike},
		{"assault", BattleCardBase.CardType.Assault},
		{"medic", BattleCardBase.CardType.Medic},
		{"emp", BattleCardBase.CardType.EMP},
		{"armor", BattleCardBase.CardType.Armour},
		{"armour", BattleCardBase.CardType.Armour},
		{"speed", BattleCardBase.CardType.Speed},
		{"nuke", BattleCardBase.CardType.Nuke}
	};
		

	/// <summary>
	/// Parses the given string to a unit type
	/// Returns UnitType.NONE when not found
	/// </summary>
	/// <returns>The unit type from string.</returns>
	/// <param name="unitString">Unit string.</param>
	public static UnitBase.UnitType ParseUnitTypeFromString(string unitString)
	{
		// Lower-casing makes the match case-insensitive: "Big Boy" becomes "big boy" and yields
		// BombRobot, so the keys must stay lower-case. Surrounding spaces are not trimmed, so "
		// rifleman" misses, and a null string throws at ToLower. Aliases such as "lac" and
		// "striker" both give LightArmouredCar.
		if (stringToUnitType.ContainsKey (unitString.ToLower ())) {
			return stringToUnitType [unitString.ToLower()];
		} else {
			// An unknown name does not throw: it is logged through GVar.Instance.DebugText and
			// NONE is returned, so callers must treat NONE as a failed parse.
			GVar.Instance.DebugText ("unitString " + unitString + " not found!!!");
			return UnitBase.UnitType.NONE;
		}
	}
			
	/// <summary>
	/// Parses the given string to a building type
	/// Returns BuildingType.NONE when not found
	/// </summary>
	/// <returns>The building type from string.</returns>
	/// <param name="buildingString">Building string.</param>
	public static Base.BuildingType ParseBuildingTypeFromString(string buildingString)
	{
		//is a decoration
		if (buildingString.StartsWith ("Decoration")) {
			// The prefix test is case-sensitive, so "decorationX" falls through to the table and
			// returns NONE. Replace strips every "Decoration" in the string, not only the prefix,
			// and the helper adds one back, so "DecorationX" is passed on as "X" and parsed as
			// "DecorationX". This path has no NONE fallback.
			return ParseBuildingTypeFromDecorationString(buildingString.Replace("Decoration", string.Empty));
		}

		// Same lower-cased lookup as the unit parser: "Oil Well" becomes "oil well" and yields
		// OilWell.
		if (stringToBuildingType.ContainsKey (buildingString.ToLower ())) {
			return stringToBuildingType [buildingString.ToLower()];
		} else {
			// Unknown building names are logged and give NONE rather than an exception.
			GVar.Instance.DebugText ("buildingString " + buildingString + " not found!!!");
			return Base.BuildingType.NONE;
		}
	}

	/// <summary>
	/// Parses the decoration back to the according building type
	/// they have the same values and only differ by showing or not showing them
	/// </summary>
	public static Base.BuildingType ParseBuildingTypeFromDecorationString(string decorationString)
	{
		// Enum.Parse is case-sensitive here and throws ArgumentException when no BuildingType
		// member is named "Decoration" plus the argument. The argument must therefore be the
		// suffix without the prefix.
		return (Base.BuildingType)Enum.Parse(typeof(Base.BuildingType),"Decoration" + decorationString);
	}

	/// <summary>
	/// Parses the given string to a battlecard type
	/// Returns CardType.NONE when not found
	/// </summary>
	/// <returns>The card type from string.</returns>
	/// <param name="battleCardString">Battle card string.</param>
	public static BattleCardBase.CardType ParseBattleCardTypeFromString(string battleCardString)
	{
		// Case-insensitive like the other parsers, so "Armor" and "ARMOUR" both end as
		// CardType.Armour.
		if (stringToCardType.ContainsKey (battleCardString.ToLower ())) {
			return stringToCardType [battleCardString.ToLower()];
		} else {
			// Unknown card names are logged and NONE is returned instead of throwing.
			GVar.Instance.DebugText ("cardString " + battleCardString + " not found!!!");
			return BattleCardBase.CardType.NONE;
		}
	}
}
