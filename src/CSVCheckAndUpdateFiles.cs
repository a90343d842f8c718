/*
 * Computes an MD5 checksum over the game's CSV data and rewrites the cached CSV files from an
 * update object. The file-based overload reads whatever cached files exist, while the string
 * overloads hash CSV texts passed in directly. Each overload joins its texts into one string,
 * converts the UTF-16 code units to bytes and hands them to FileVersionHelper.Md5Sum. A checksum
 * only matches another if both joined the same texts in the same order.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
public static class CSVCheckAndUpdateFiles
{
    /// <summary>
    /// Builds the checksum from the cached CSV files on disk, so it reflects the state UpdateFiles
    /// last wrote.
    /// </summary>
    public static string CalculateCheckSums()
    {
        string checksum = "0";
        String allCsvs = string.Empty;
        // Files are joined in enum declaration order, and that order decides the hash. A cache
        // path that does not exist is skipped silently rather than treated as an error.
        foreach (CSVType type in Enum.GetValues(typeof(CSVType)))
        {
            if (File.Exists(CSVNameHelper.cacheFileDictionary[type]))
            {
                allCsvs += File.ReadAllText(CSVNameHelper.cacheFileDictionary[type]);
            }
        }

        // If nothing was read, because every file is missing or empty, the result is the literal
        // "0" and no hash is computed.
        if (allCsvs.Length < 1)
        {
            return checksum;
        }
        else
        {
            // Each char is two bytes, so the text "ab" gives a 4-byte array. BlockCopy copies the
            // raw UTF-16 code units in the machine's byte order.
            byte[] bytes = new byte[allCsvs.Length * sizeof(char)];
            System.Buffer.BlockCopy(allCsvs.ToCharArray(), 0, bytes, 0, bytes.Length);

            checksum = FileVersionHelper.Md5Sum(bytes);
            return checksum;
        }
    }

    /// <summary>
    /// Overwrites every cached CSV file with the matching text from the update, encoded as UTF-8.
    /// Reading the files back with ReadAllText yields the same text, so CalculateCheckSums hashes
    /// what was stored here. The writes run one after another, so if one throws, the files before
    /// it are already replaced.
    /// </summary>
    public static void UpdateFiles(CSVDataUpdateV2 csvDataUpdate)
    {
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Achievements], csvDataUpdate.achievementsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.BattleCards], csvDataUpdate.battleCardsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.BattleCardsUpgradeHq], csvDataUpdate.battleCardsUpgradeHqData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.BuildingsAmount], csvDataUpdate.buildingsAmountData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Buildings], csvDataUpdate.buildingsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Campaigns], csvDataUpdate.campaignsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Decorations], csvDataUpdate.decorationsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Destroyables], csvDataUpdate.destroyablesData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.GeneralData], csvDataUpdate.generalData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.LeagueValues], csvDataUpdate.leagueValuesData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Profanity], csvDataUpdate.profanityData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.UnitPrices], csvDataUpdate.unitPricesData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Units], csvDataUpdate.unitsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.UnitUpdates], csvDataUpdate.unitUpdatesData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.UnitUpgradeHq], csvDataUpdate.unitUpgradeHqData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.Reinforcement], csvDataUpdate.reinforcementData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.DailyMissions], csvDataUpdate.dailyMissionsData, Encoding.UTF8);
        File.WriteAllText(CSVNameHelper.cacheFileDictionary[CSVType.BlueprintBonus], csvDataUpdate.blueprintsBonusData, Encoding.UTF8);
    }

    /// <summary>
    /// Hashes CSV texts supplied by the caller in a fixed argument order, without touching the
    /// disk. A null argument appends nothing, because C# string concatenation treats null as empty.
    /// </summary>
    public static string CalculateCheckSums(string unitsCsv, string buildingsCsv, string buildingsAmountCsv, string generalDataCsv, string battleCardsCsv, string campaignsCsv, string unitUpdatesCsv, string unitPricesCsv, string achievementsCsv, string destroyablesCsv, string unitUpgradeHqCsv, string battleCardUpgradeHqCsv, string decorationsCsv, string leagueValuesCsv, string profanityCsv, string reinforcementCsv, string dailyMissionsCsv, string blueprintsCsv)
    {
        string checksum = "0";
        String allCsvs = string.Empty;

        allCsvs += unitsCsv;
        allCsvs += buildingsCsv;
        allCsvs += buildingsAmountCsv;
        allCsvs += generalDataCsv;
        allCsvs += battleCardsCsv;
        allCsvs += campaignsCsv;
        allCsvs += unitUpdatesCsv;
        allCsvs += unitPricesCsv;
        allCsvs += achievementsCsv;
        allCsvs += destroyablesCsv;
        allCsvs += unitUpgradeHqCsv;
        allCsvs += battleCardUpgradeHqCsv;
        allCsvs += decorationsCsv;
        allCsvs += leagueValuesCsv;
        // Reinforcement is appended before profanity here. Swapping these two lines would change
        // the checksum for the same data.
        allCsvs += reinforcementCsv;
        allCsvs += profanityCsv;
        allCsvs += dailyMissionsCsv;
        allCsvs += blueprintsCsv;

        if (allCsvs.Length < 1)
        {
            return checksum;
        }
        else
        {
            byte[] bytes = new byte[allCsvs.Length * sizeof(char)];
            System.Buffer.BlockCopy(allCsvs.ToCharArray(), 0, bytes, 0, bytes.Length);

            checksum = FileVersionHelper.Md5Sum(bytes);
            return checksum;
        }
    }

    /// <summary>
    /// Takes no daily-missions or blueprints text and appends profanity before reinforcement. For
    /// the same data it generally produces a different checksum from the overload above.
    /// </summary>
    public static string CalculateCheckSumsOLD(string unitsCsv, string buildingsCsv, string buildingsAmountCsv, string generalDataCsv, string battleCardsCsv, string campaignsCsv, string unitUpdatesCsv, string unitPricesCsv, string achievementsCsv, string destroyablesCsv, string unitUpgradeHqCsv, string battleCardUpgradeHqCsv, string decorationsCsv, string leagueValuesCsv, string profanityCsv, string reinforcementCsv)
    {
        string checksum = "0";
        String allCsvs = string.Empty;

        allCsvs += unitsCsv;
        allCsvs += buildingsCsv;
        allCsvs += buildingsAmountCsv;
        allCsvs += generalDataCsv;
        allCsvs += battleCardsCsv;
        allCsvs += campaignsCsv;
        allCsvs += unitUpdatesCsv;
        allCsvs += unitPricesCsv;
        allCsvs += achievementsCsv;
        allCsvs += destroyablesCsv;
        allCsvs += unitUpgradeHqCsv;
        allCsvs += battleCardUpgradeHqCsv;
        allCsvs += decorationsCsv;
        allCsvs += leagueValuesCsv;
        allCsvs += profanityCsv;
        allCsvs += reinforcementCsv;

        if (allCsvs.Length < 1)
        {
            return checksum;
        }
        else
        {
            byte[] bytes = new byte[allCsvs.Length * sizeof(char)];
            System.Buffer.BlockCopy(allCsvs.ToCharArray(), 0, bytes, 0, bytes.Length);

            checksum = FileVersionHelper.Md5Sum(bytes);
            return checksum;
        }
    }
}
