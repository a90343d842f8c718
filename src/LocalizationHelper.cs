using System;
using UnityEngine;

/*
 * Localized names and texts of the game's entities. Every text comes from TextManager; the key of an
 * enum value is a fixed prefix followed by the value's name in capitals (e.g. BUILDING_NAME_HQ).
 */
public static class LocalizationHelper
{
	public enum BoostType
	{
		Defense,
		Training,
		Develop,
		Resource
	}

	public const int loadingTipCount = 10;

	private static string GetEnumText(string prefix, object enumValue)
	{
		return TextManager.GetText(prefix + enumValue.ToString().ToUpper());
	}

	public static string GetActionResultText(ActionResult actionResult)
	{
		return GetEnumText("ACTION_RESULT_", actionResult);
	}

	public static string GetBlueprintBonusTypeTitle(BlueprintBonusType bonusType)
	{
		return GetEnumText("BLUEPRINT_BONUS_TITLE_", bonusType);
	}

	public static string GetBlueprintBonusTypeDescription(BlueprintBonusType bonusType)
	{
		return GetEnumText("BLUEPRINT_BONUS_DESCRIPTION_", bonusType);
	}

	public static string GetBoostDescription(BoostType boostType)
	{
		return GetEnumText("BOOST_DESCRIPTION_", boostType);
	}

	public static string GetBulletInfoHeader(int page)
	{
		return TextManager.GetText("BULLET_INFO_HEADER_" + (page + 1));
	}

	public static string GetBulletInfoText(int page)
	{
		return TextManager.GetText("BULLET_INFO_TEXT_" + (page + 1));
	}

	public static string GetDay()
	{
		return TextManager.GetText("DAY_ABBREVIATION");
	}

	public static string GetHour()
	{
		return TextManager.GetText("HOUR_ABBREVIATION");
	}

	public static string GetMinute()
	{
		return TextManager.GetText("MINUTE_ABBREVIATION");
	}

	public static string GetSecond()
	{
		return TextManager.GetText("SECOND_ABBREVIATION");
	}

	public static string GetDestroyableName(DestroyableBase.DestroyableType destroyableType)
	{
		return GetEnumText("DESTROYABLE_NAME_", destroyableType);
	}

	public static string GetEulaUrl()
	{
		return TextManager.GetText("EULA_URL");
	}

	public static string GetPrivacyPolicyUrl()
	{
		return TextManager.GetText("PRIVACY_POLICY_URL");
	}

	public static string GetTosUrl()
	{
		return TextManager.GetText("TOS_URL");
	}

	public static string GetTrustUrl()
	{
		return TextManager.GetText("TRUST_URL");
	}

	/// <summary>
	/// The two-letter code in the language's flag sprite name (HD_language_xx).
	/// </summary>
	public static string GetFlagCode(LocalizationLanguages language)
	{
		switch (language)
		{
			case LocalizationLanguages.Spanish: return "es";
			case LocalizationLanguages.French: return "fr";
			case LocalizationLanguages.BRPortuguese: return "br";
			case LocalizationLanguages.Italian: return "it";
			case LocalizationLanguages.German: return "de";
			case LocalizationLanguages.Chinese: return "cn";
			case LocalizationLanguages.Russian: return "ru";
			case LocalizationLanguages.Korean: return "kr";
			case LocalizationLanguages.Japanese: return "jp";
			case LocalizationLanguages.Gibberish: return "xx";
			default: return "en";
		}
	}

	public static string GetJoinTypeAsString(AllianceJoinType joinType)
	{
		return GetEnumText("ALLIANCE_JOIN_TYPE_", joinType);
	}

	/// <summary>
	/// The achievement's name with the level being worked on (1..3; AchievementItem.GetCurrentLevel, 4 once all are reached).
	/// </summary>
	public static string GetLocalizedAchievementString(AchievementType achievementType, byte level)
	{
		return GetEnumText("ACHIEVEMENT_TITLE_", achievementType) + " " + Math.Min(level, AchievementItem.maxLevel);
	}

	public static string GetLocalizedAchievementDescriptionString(AchievementType achievementType, byte level)
	{
		return GetEnumText("ACHIEVEMENT_DESCRIPTION_", achievementType);
	}

	public static string GetLocalizedBuildingType(Base.BuildingType buildingType)
	{
		return GetEnumText("BUILDING_NAME_", buildingType);
	}

	public static string GetLocalizedBuildingDescription(Base.BuildingType buildingType)
	{
		return GetEnumText("BUILDING_DESCRIPTION_", buildingType);
	}

	public static string GetLocalizedUnitType(UnitBase.UnitType unitType)
	{
		return GetEnumText("UNIT_NAME_", unitType);
	}

	/// <summary>
	/// The name of a shield the shop sells, from its length in days.
	/// </summary>
	public static string GetLocalizedBuyableShieldName(int itemNumber)
	{
		return String.Format(TextManager.GetText("SHIELD_ITEM_NAME"), GVar.Instance.GetBuyableShieldDuration(itemNumber));
	}

	/// <summary>
	/// The league names from the top league (0) to the lowest (4).
	/// </summary>
	public static string GetLocalizedLeagueTopLevelName(int league)
	{
		return TextManager.GetText("LEAGUE_NAME_" + (league + 1));
	}

	/// <summary>
	/// The title of a member's alliance status (the status byte the server sends).
	/// </summary>
	public static string GetPlayerTitle(byte allianceStatus)
	{
		return TextManager.GetText("ALLIANCE_TITLE_" + allianceStatus);
	}

	public static string GetRandomTip()
	{
		return TextManager.GetText("LOADING_TIP_" + UnityEngine.Random.Range(1, loadingTipCount + 1));
	}

	public static string GetResourceFilledMessage(GameResource.ResourceType resourceType)
	{
		return GetEnumText("RESOURCE_FILLED_", resourceType);
	}

	public static string GetShopCategoryText(ShopSubMenu.ShopCategories category)
	{
		return GetEnumText("SHOP_CATEGORY_", category);
	}

	public static string GetSingleOrMultiTarget(bool multiTarget)
	{
		return TextManager.GetText(multiTarget ? "CONTEXT_MULTI_TARGET" : "CONTEXT_SINGLE_TARGET");
	}

	public static string GetThemeName(Base.TerrainType terrainType)
	{
		return GetEnumText("THEME_NAME_", terrainType);
	}

	public static string GetTreasureItemText(ShopSubMenu.TreasureItems treasureItem)
	{
		return GetEnumText("TREASURE_ITEM_", treasureItem);
	}
}
