/*
 * Where each balance table's text comes from: the copy cached under Application.persistentDataPath
 * (downloaded, or sent by the server with CSVDataUpdateV2), else the built-in default.
 */
using System.IO;

public partial class GVar
{
	/// <summary>
	/// The text of the table's cache file (CSVNameHelper.cacheFileDictionary) when that file
	/// exists and holds text, otherwise defaultCsv (a CSVDefaultValues table).
	/// </summary>
	public string CSVInitHelper(CSVType csvType, string defaultCsv)
	{
		string cacheFileName = CSVNameHelper.cacheFileDictionary[csvType];

		if (File.Exists(cacheFileName))
		{
			string cachedCsv = File.ReadAllText(cacheFileName);
			if (cachedCsv.Length > 0)
			{
				return cachedCsv;
			}
		}

		return defaultCsv;
	}
}
