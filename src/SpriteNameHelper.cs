/*
 * Builds sprite names as strings from game enums and numbers for unit icons, battle cards,
 * resources, blueprints, building menus, shop items, alliance badges and editor themes. Private
 * constants hold the name fragments. The public getters join them to fixed prefixes and suffixes,
 * zero-padded numbers or lowercased enum names. Unit and battle card names go through the private
 * switch helpers, which fall back to a default entry for unlisted values. Most if-chains return an
 * empty string or a bare prefix for an unmatched value. The class holds no state beyond these
 * read-only strings.
 */
using UnityEngine;

public static class SpriteNameHelper
{
    #region Infantry and Unit Bar Sprite Names
    /// <summary>
    /// Names placed after the small-icon prefix by GetSmallIconNameWithUnitType, through
    /// GetUnitSpriteName.
    /// </summary>
    private static readonly string infantryRifleman = "rifleman";
    private static readonly string infantryGrenadier = "grenadier";
    private static readonly string infantryRaider = "raider";
    private static readonly string infantryMissileTrooper = "MissileTrooper";
    private static readonly string infantryParatrooper = "paratrooper";

    private static readonly string vehicleLightArmouredCar = "LAC";
    private static readonly string vehicleArmouredFightingVehicle = "MBTank";
    private static readonly string vehicleMainBattleTank = "SHTank";
    private static readonly string vehicleBombRobot = "saboteur";
    private static readonly string vehicleMissileTank = "MissileTank";

    private static readonly string airAttackHelicopter = "AHelicopter";
    private static readonly string airDrone = "drone";
    private static readonly string airGunship = "gunship";

    private static readonly string eliteJetpack = "assaultTrooper";
    private static readonly string eliteHovercraft = "hovercraft";
    #endregion

    #region World Inspector Sprite Names
    /// <summary>
    /// Names placed after the big-icon prefix through GetUnitPoseSpriteName. They match the bar
    /// names except MainBattleTank ("SH_tank" versus "SHTank") and AttackHelicopter ("helicopter"
    /// versus "AHelicopter"). There is no Raider entry here.
    /// </summary>
    private static readonly string infantryRiflemanPose = "rifleman";
    private static readonly string infantryGrenadierPose = "grenadier";
    private static readonly string infantryMissileTrooperPose = "MissileTrooper";
    private static readonly string infantryParatrooperPose = "paratrooper";

    private static readonly string vehicleLightArmouredCarPose = "LAC";
    private static readonly string vehicleArmouredFightingVehiclePose = "MBTank";
    private static readonly string vehicleMainBattleTankPose = "SH_tank";
    private static readonly string vehicleBombRobotPose = "saboteur";
    private static readonly string vehicleMissileTankPose = "MissileTank";

    private static readonly string airAttackHelicopterPose = "helicopter";
    private static readonly string airDronePose = "drone";
    private static readonly string airGunshipPose = "gunship";

    private static readonly string eliteJetpackPose = "assaultTrooper";
    private static readonly string eliteHovercraftPose = "hovercraft";
    #endregion

    #region BattlaCard Sprite Names
    /// <summary>
    /// Suffixes shared by big and small battle card icons; GetBattleCardSpriteName picks one per
    /// card type.
    /// </summary>
    private static readonly string battleCardArmour = "armor";
    private static readonly string battleCardArtilleryStrike = "artilleryS";
    private static readonly string battleCardAssault = "assault";
    private static readonly string battleCardMedic = "medic";
    private static readonly string battleCardEMP = "emp";
    private static readonly string battleCardSpeed = "speed";
    private static readonly string battleCardNuke = "nuke";
    #endregion

    #region Resoure Icon Sprite Names
    /// <summary>
    /// Full resource icon names, returned unchanged by GetCurrencyIconNameWithResourceType.
    /// </summary>
    private static readonly string cpIconSpriteName = "HD_hud_coins_icon";
    private static readonly string steelIconSpriteName = "HD_hud2_steel_icon";
    private static readonly string allianceMoney = "HD_hud_alliancemoney_icon";
    private static readonly string medalsIconSpriteName = "HD_hud_medals_icon";

    /// <summary>
    /// Collect names; GetCollectIconFullNameWithResourceType appends "_red" to them.
    /// </summary>
    private static readonly string cpCollectSpriteName = "HD_collect_coins";
    private static readonly string steelCollectSpriteName = "HD_collect_steel";
    private static readonly string allianceMoneyCollectSpriteName = "HD_collect_AM";
    #endregion

    #region Notification Badge Sprite Names
    private static readonly string redNotificationBadgeEmpty = "HD_hud2_new_stuff_bage_empty";
    private static readonly string redNotificationBadgeExclamation = "HD_hud2_new_stuff_bage";
    #endregion

    #region Building Info Icon Sprite Names
    /// <summary>
    /// These are fragments, not full names. Capacity ones are wrapped as "HD_building_info_" + name
    /// + "_icon", and aMoneyProductionSpriteName as "HD_hud" + name + "_icon".
    /// </summary>
    private static readonly string aMoneyCapasitySpriteName = "AMoney";
    private static readonly string aMoneyProductionSpriteName = "_alliancemoney";
    private static readonly string coinsCapasitySpriteName = "coins";
    private static readonly string coinsProductionSpriteName = "HD_coin_icon_46";
    private static readonly string steelCapasitySpriteName = "steel";
    private static readonly string steelProductionSpriteName = "HD_steel_icon_46";
    #endregion

    #region Building Context Menu Sprite Names
    /// <summary>
    /// Public, so callers read these names directly rather than through a getter.
    /// </summary>
    public static readonly string unitsSpriteName = "units";
    public static readonly string techSpriteName = "tech";
    public static readonly string damageSpriteName = "damage";
    public static readonly string healthSpriteName = "health";
    public static readonly string reinforcementSpriteName = "shield";
    public static readonly string rearmSpriteName = "rearm";
    
    public static readonly string blueButtonSpriteName = "HD_buy_button";
    public static readonly string redButtonSpriteName = "HD_button_red";
    
    public static readonly string contextMenuAllianceSpriteName = "HD_building_UI_alliance";
    public static readonly string contextMenuBoostSpriteName = "HD_building_UI_boost";
    public static readonly string contextMenuCancel = "HD_building_UI_cancel";
    public static readonly string contextMenuDevelopSpriteName = "HD_building_UI_battleCard";
    public static readonly string contextMenuInfoSpriteName = "HD_building_UI_info";
    public static readonly string contextMenuRearmSpriteName = "HD_building_UI_rearm";
    public static readonly string contextMenuRearmAllSpriteName = "HD_building_UI_rearmAll";
    public static readonly string contextMenuReinforcementSpriteName = "HD_building_UI_shield";
    public static readonly string contextMenuRemoveSpriteName = "HD_building_UI_demolish";
    public static readonly string contextMenuReserveSpriteName = "HD_building_UI_assignReserve";
    public static readonly string contextMenuTrainSpriteName = "HD_building_UI_train";
    public static readonly string contextMenuUpgradeSpriteName = "HD_building_UI_upgrade";
    public static readonly string contextMenuWarSpriteName = "HD_building_UI_war";
    public static readonly string contextMenuSelectShoot = "HD_building_info_target_icon";
    public static readonly string contextMenuReloadSpriteName = "HD_building_UI_reloadTesla";
    public static readonly string contextMenuReloadAllSpriteName = "HD_building_UI_reloadAllteslas";
    public static readonly string contextMenuResearchSpriteName = "HD_building_UI_research";
    #endregion
        
    #region Blueprint Icon Sprite Names
    private static readonly string redBlueprintIcon = "HD_blueprint_icon_red";
    private static readonly string blueBlueprintIcon = "HD_blueprint_icon_blue";
    private static readonly string goldBlueprintIcon = "HD_blueprint_icon_gold";
    private static readonly string greenBlueprintIcon = "HD_blueprint_icon_green";
    #endregion

    #region Alliance Badge Sprite Names
    /// <summary>
    /// Prefixes that the alliance and league getters complete with a number.
    /// </summary>
    private static readonly string allianceRank = "HD_alliance_rank_";
    private static readonly string allianceRankSmall = "HD_alliance_rank_small_";
    private static readonly string bannerStart = "HD_alliance_icon_color";
    private static readonly string frameStart = "HD_alliance_icon_frames";
    private static readonly string leagueSymbol = "league_symbol_";
    #endregion
    
    #region LIS Unit Profile Sprite Names
    
    // BIG
    public static string GetBigIconNameWithUnitType(UnitBase.UnitType ut)
    {
        // Big icons use the pose names: MainBattleTank gives "HD_unit_SH_tank".
        return "HD_unit_" + GetUnitPoseSpriteName(ut);
    }
    
    // SMALL
    public static string GetSmallIconNameWithUnitType(UnitBase.UnitType ut)
    {
        // Small icons use the unit bar names: MainBattleTank gives "HD_small_unit_SHTank".
        return "HD_small_unit_" + GetUnitSpriteName(ut);
    }
    
    #endregion


    #region LIS BattleCard Sprite Names
    
    // BIG
    public static string GetBigIconNameWithBattleCardType(BattleCardBase.CardType ct)
    {
        // Armour gives "HD_bc_big_armor"; an unlisted card type also gives the armor name through
        // the helper's default.
        return "HD_bc_big_" + GetBattleCardSpriteName(ct);
    }
    
    // SMALL
    public static string GetSmallIconNameWithBattleCardType(BattleCardBase.CardType ct)
    {
        return "HD_bc_small_" + GetBattleCardSpriteName(ct);
    }

    #endregion


    #region Resource and Blueprint Icon Getter Methods

    /// <summary>
    /// Any resource type other than the four handled here returns an empty string.
    /// </summary>
    public static string GetCurrencyIconNameWithResourceType(GameResource.ResourceType rt)
    {        
        string sprName = string.Empty;
        if (rt == GameResource.ResourceType.Coins)
        {
            sprName = cpIconSpriteName;
        }
        else if (rt == GameResource.ResourceType.Supplies)
        {
            sprName = steelIconSpriteName;
        }
        else if (rt == GameResource.ResourceType.AllianceMoney)
        {
            sprName = allianceMoney;
        }
        else if (rt == GameResource.ResourceType.Medals)
        {
            sprName = medalsIconSpriteName;
        }
        
        return sprName;
    }
    
    /// <summary>
    /// Medals has no collect sprite here, so Medals and any other unhandled type give an empty
    /// string.
    /// </summary>
    public static string GetCollectIconNameWithResourceType(GameResource.ResourceType rt)
    {
        string sprName = string.Empty;
        if (rt == GameResource.ResourceType.Coins)
        {
            sprName = cpCollectSpriteName;
        }
        else if (rt == GameResource.ResourceType.Supplies)
        {
            sprName = steelCollectSpriteName;
        }
        else if (rt == GameResource.ResourceType.AllianceMoney)
        {
            sprName = allianceMoneyCollectSpriteName;
        }
        
        return sprName;
    }
    
    /// <summary>
    /// Coins gives "HD_collect_coins_red"; an unhandled type gives just "_red".
    /// </summary>
    public static string GetCollectIconFullNameWithResourceType(GameResource.ResourceType rt)
    {
        return GetCollectIconNameWithResourceType(rt) + "_red";
    }
    
    public static string GetBlueprintIconNameWithBlueprintType(BlueprintType bt)
    {
        string sprName = string.Empty;
        if (bt == BlueprintType.Blue)
        {
            sprName = blueBlueprintIcon;
        }
        else if (bt == BlueprintType.Gold)
        {
            sprName = goldBlueprintIcon;
        }
        else if (bt == BlueprintType.Green)
        {
            sprName = greenBlueprintIcon;
        }
        else if (bt == BlueprintType.Red)
        {
            sprName = redBlueprintIcon;
        }
        
        return sprName;
    }
    
    /// <summary>
    /// Gold and any other unlisted type return an empty string.
    /// </summary>
    public static string GetBlueprintArrowSpriteName(BlueprintType bt)
    {
        string sprName = string.Empty;
        if (bt == BlueprintType.Blue)
        {
            sprName = "HD_blueprint_blue_arrow_75";
        }
        else if (bt == BlueprintType.Green)
        {
            sprName = "HD_blueprint_green_arrow_75";
        }
        else if (bt == BlueprintType.Red)
        {
            sprName = "HD_blueprint_red_arrow_75";
        }
        
        return sprName;
    }
    
    public static string GetBlueprintGreyArrowSpriteName()
    {
        return "HD_blueprint_grey_arrow_75";
    }
    #endregion
    
    #region Battle Card Sprite Methods
    public static string GetActiveBattleCardName()
    {
        return "HD_battlecard_small_base";
    }
    
    public static string GetInactiveBattleCardName()
    {
        return "HD_battlecard_small_base_locked";
    }
    
    public static string GetEmptyUpgradeStarName()
    {
        return "HD_upgrade_star_empty";
    }
    
    public static string GetFullUpgradeStarName()
    {
        return "HD_upgrade_star";
    }
    #endregion

    #region Sprite Methods For Notifications

    public static string GetNormalRedBadgeSpriteName()
    {
        return redNotificationBadgeEmpty;
    }
    
    public static string GetExclamationRedBadgeSpriteName()
    {
        return redNotificationBadgeExclamation;
    }

    #endregion
    
    #region Helper Methods
    
    /// <summary>
    /// Unlisted unit types fall back to the ArmouredFightingVehicle name "MBTank".
    /// </summary>
    private static string GetUnitSpriteName(UnitBase.UnitType ut)
    {
        switch (ut)
        {
            case UnitBase.UnitType.Rifleman:
                return infantryRifleman;
            case UnitBase.UnitType.Grenadier:
                return infantryGrenadier;
            case UnitBase.UnitType.Raider:
                return infantryRaider;
            case UnitBase.UnitType.MissileTrooper:
                return infantryMissileTrooper;
            case UnitBase.UnitType.Paratrooper:
                return infantryParatrooper;
            case UnitBase.UnitType.LightArmouredCar:
                return vehicleLightArmouredCar;
            case UnitBase.UnitType.ArmouredFightingVehicle:
                return vehicleArmouredFightingVehicle;
            case UnitBase.UnitType.BombRobot:
                return vehicleBombRobot;
            case UnitBase.UnitType.MainBattleTank:
                return vehicleMainBattleTank;
            case UnitBase.UnitType.MissileTank:
                return vehicleMissileTank;
            case UnitBase.UnitType.AttackHelicopter:
                return airAttackHelicopter;
            case UnitBase.UnitType.Drone:
                return airDrone;
            case UnitBase.UnitType.Gunship:
                return airGunship;
            case UnitBase.UnitType.Jetpack:
                return eliteJetpack;
            case UnitBase.UnitType.Hovercraft:
                return eliteHovercraft;
            default:
                return vehicleArmouredFightingVehicle;
        }
    }

    /// <summary>
    /// Same order as GetUnitSpriteName. Raider has no pose field and returns the bar name "raider",
    /// and the default is "MBTank".
    /// </summary>
    private static string GetUnitPoseSpriteName(UnitBase.UnitType ut)
    {
        switch (ut)
        {
            case UnitBase.UnitType.Rifleman:
                return infantryRiflemanPose;
            case UnitBase.UnitType.Grenadier:
                return infantryGrenadierPose;
            case UnitBase.UnitType.Raider:
                return infantryRaider;
            case UnitBase.UnitType.MissileTrooper:
                return infantryMissileTrooperPose;
            case UnitBase.UnitType.Paratrooper:
                return infantryParatrooperPose;
            case UnitBase.UnitType.LightArmouredCar:
                return vehicleLightArmouredCarPose;
            case UnitBase.UnitType.ArmouredFightingVehicle:
                return vehicleArmouredFightingVehiclePose;
            case UnitBase.UnitType.BombRobot:
                return vehicleBombRobotPose;
            case UnitBase.UnitType.MainBattleTank:
                return vehicleMainBattleTankPose;
            case UnitBase.UnitType.MissileTank:
                return vehicleMissileTankPose;
            case UnitBase.UnitType.AttackHelicopter:
                return airAttackHelicopterPose;
            case UnitBase.UnitType.Drone:
                return airDronePose;
            case UnitBase.UnitType.Gunship:
                return airGunshipPose;
            case UnitBase.UnitType.Jetpack:
                return eliteJetpackPose;
            case UnitBase.UnitType.Hovercraft:
                return eliteHovercraftPose;
            default:
                return vehicleArmouredFightingVehiclePose;
        }
    }
    
    /// <summary>
    /// Unlisted card types fall back to "armor".
    /// </summary>
    private static string GetBattleCardSpriteName(BattleCardBase.CardType ct)
    {
        switch (ct)
        {
            case BattleCardBase.CardType.Armour:
                return battleCardArmour;
            case BattleCardBase.CardType.ArtilleryStrike:
                return battleCardArtilleryStrike;
            case BattleCardBase.CardType.Assault:
                return battleCardAssault;
            case BattleCardBase.CardType.Medic:
                return battleCardMedic;
            case BattleCardBase.CardType.EMP:
                return battleCardEMP;
            case BattleCardBase.CardType.Speed:
                return battleCardSpeed;
            case BattleCardBase.CardType.Nuke:
                return battleCardNuke;
            default:
                return battleCardArmour;
        }
    }

    #endregion
    
    #region Building Info Icon Getter Methods
    
    /// <summary>
    /// AllianceBuilding gives "HD_hud_alliancemoney_icon"; buildings other than the three handled
    /// give an empty string.
    /// </summary>
    public static string GetSpriteNameForProductionIcon(Base.BuildingType bt)
    {
        string sprName = string.Empty;
        if (bt == Base.BuildingType.AllianceBuilding)
            sprName = "HD_hud" + aMoneyProductionSpriteName + "_icon";
        else if (bt == Base.BuildingType.OilWell)
            sprName = coinsProductionSpriteName;
        else if (bt == Base.BuildingType.SupplyFactory)
            sprName = steelProductionSpriteName;
        
        return sprName;
    }
    
    /// <summary>
    /// Vault shares the coins icon with OilWell, and SupplyDepot shares the steel icon with
    /// SupplyFactory; for example, Vault gives "HD_building_info_coins_icon".
    /// </summary>
    public static string GetSpriteNameForCapasityIcon(Base.BuildingType bt)
    {
        string sprName = string.Empty;
        if (bt == Base.BuildingType.AllianceBuilding)
            sprName = aMoneyCapasitySpriteName;
        else if(bt == Base.BuildingType.OilWell || bt == Base.BuildingType.Vault)
            sprName = coinsCapasitySpriteName;
        else if (bt == Base.BuildingType.SupplyFactory || bt == Base.BuildingType.SupplyDepot)
            sprName = steelCapasitySpriteName;

        // Unmatched types still get the wrapper, giving "HD_building_info__icon".
        return "HD_building_info_" + sprName + "_icon";
    }

    #endregion
    
    #region Shop Sprite Getter Methods

    /// <summary>
    /// Built from the lowercased enum name; only Shield gets an extra "1", as in
    /// "HD_shop_shield1_image".
    /// </summary>
    public static string GetShopCategorySpriteName(ShopSubMenu.ShopCategories sc)
    {
        if (sc == ShopSubMenu.ShopCategories.Shield)
        {
            return "HD_shop_" + sc.ToString().ToLower() + "1_image";
        }
        else
        {
            return "HD_shop_" + sc.ToString().ToLower() + "_image";
        }
    }
    
    #endregion


    #region Alliance Badge Sprite Names

    /// <summary>
    /// No padding: rank 3 gives "HD_alliance_rank_3".
    /// </summary>
    public static string GetAllianceRankSpriteName(int rankNumber)
    {
        return allianceRank + rankNumber;
    }

    public static string GetAllianceRankSmallSpriteName(int rankNumber)
    {
        return allianceRankSmall + rankNumber;
    }

    /// <summary>
    /// Padded to two digits: 5 gives "league_symbol_05" and 12 stays "league_symbol_12"; numbers
    /// above 99 keep all their digits.
    /// </summary>
    public static string GetLeagueSpriteName(int leagueNumber)
    {
        return leagueSymbol + leagueNumber.ToString("D2");
    }

    public static string GetLeagueSmallSpriteName(int leagueNumber)
    {
        return leagueSymbol + leagueNumber.ToString("D2") + "_small";
    }

    /// <summary>
    /// Banner 7 gives "HD_alliance_icon_color07_50percent".
    /// </summary>
    public static string GetAllianceBannerSpriteName(short allianceBannerNumber)
    {
        return bannerStart + allianceBannerNumber.ToString("D2") + "_50percent";
    }

    public static string GetAllianceFrameBigSpriteName(short allianceFrameNumber)
    {
        // Frame 7 gives "HD_alliance_icon_frames07"; the small variant adds "_small".
        return frameStart + allianceFrameNumber.ToString("D2");
    }

    public static string GetAllianceFrameSmallSpriteName(short allianceFrameNumber)
    {
        return frameStart + allianceFrameNumber.ToString("D2") + "_small";
    }
    #endregion
    
    #region Shop Treasure Sprite Methods
    public static string GetShopTreasureSprite(ShopSubMenu.TreasureItems tItem)
    {
        // Stays "ERROR" when the enum name starts with none of the four prefixes below.
        string sprName = "ERROR";
        
        // Takes the digits between the first and second '0' of the enum name. A name such as
        // "BuyGold05" splits into "BuyGold" and "5", giving "HD_shop_image_gold05". A name with no
        // '0', or with nothing after the first '0', makes the index or int.Parse throw.
        int sprNo = int.Parse(tItem.ToString().Split('0')[1]);
        // The prefixes are checked only after the parse, so the parse rule applies to every item.
        if (tItem.ToString().StartsWith("BuyMedals"))
        {
            sprName = "HD_shop_image_medal" + sprNo.ToString("D2");
        }
        else if (tItem.ToString().StartsWith("BuySteel"))
        {
            sprName = "HD_shop_image_steel" + sprNo.ToString("D2");
        }
        else if (tItem.ToString().StartsWith("BuyGold"))
        {
            sprName = "HD_shop_image_gold" + sprNo.ToString("D2");
        }
        else if (tItem.ToString().StartsWith("BuyAllianceMoney"))
        {
            sprName = "HD_shop_image_AM" + sprNo.ToString("D2");
        }
        
        return sprName;
    }
    #endregion

    #region Shop Shield Sprite
    public static string GetShieldShopSprite(int itemNumber)
    {
        // Converts a zero-based index to one-based: 0 gives "HD_shop_shield1_image".
        return "HD_shop_shield" + (itemNumber + 1).ToString() + "_image";
    }
    #endregion

    #region Editor Theme Sprites
    
    public static string GetThemeButtonSprite( Base.TerrainType tt ) {
        // The enum value plus one, padded to two digits: a value of 0 gives
        // "HD_editor_layout_world01".
        return "HD_editor_layout_world" + ((int)tt + 1).ToString("D2");
    }

    public static string GetEditorThemeSprite( Base.TerrainType tt ) {
        // An unlisted terrain type gets this bare prefix with no colour.
        string retVal = "HD_editor_skin_header_";
        if ( tt == Base.TerrainType.Sand ) {
            retVal += "orange";
        } else if ( tt == Base.TerrainType.Grass ) {
            retVal += "green";
        } else if ( tt == Base.TerrainType.Snow ) {
            retVal += "blue";
        } else if ( tt == Base.TerrainType.City ) {
            retVal += "brown";
        }
        return retVal;
    }

    #endregion   

    public static string GetCasualNumberSprite( int number ) {
        // No padding: 7 gives "HD_experience_nmbr7_casual".
        return "HD_experience_nmbr" + number + "_casual";
    }

    public static string GetLastLoginIndicatorSprite( bool overSevenDaysAgo ) {
        // True picks the MIA indicator, false the offline one.
        if ( overSevenDaysAgo == true ) {
            return "HD_playerOnline_MIA";
        } else {
            return "HD_playerOnline_offline";
        }
    }
}
