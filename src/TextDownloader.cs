/*
 * Fetches one CSV table per object. DownloadFile records which table is wanted, then a coroutine
 * downloads that table's URL, parses the text and writes it to the table's cache file. When the
 * download fails, the coroutine parses the cached copy instead, if one exists. Only a successful
 * download notifies the interface, and in every case the object destroys itself at the end.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TextDownloader : MonoBehaviour 
{
	float downloadStartTime;
	
	void Start()
	{
		// Keeps the downloader alive across scene loads so the coroutine can finish.
		DontDestroyOnLoad(transform.gameObject);
	}
	
	public void DownloadFile(CSVType csvType)
    {
		downloadStartTime = Time.time;
		// This must be set before StartCoroutine, because the coroutine reads it right away to
		// choose the cache file and the parser.
		ourDownload = csvType;
	  	StartCoroutine(DownloadFile(CSVNameHelper.urlDictionary[csvType]));
    }
	
	CSVType ourDownload;
	IEnumerator DownloadFile(string downloadURL)
    {
		string cacheFileName = CSVNameHelper.cacheFileDictionary[ourDownload];
		
		Debug.Log("Download started");
        WWW www = new WWW(downloadURL);
        yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Download of "+downloadURL+"failed, error: " + www.error);
			
			if (File.Exists(cacheFileName)) //if we have a cache file, read from it
			{
				Debug.Log ("Reading from the cache");
				string csvInput = ReadCacheFile(cacheFileName);
				CSVParser.parserDictionary[ourDownload](csvInput); // parsing
			}
		}
		else
		{
	        Debug.Log("Download completed in "+(Time.time - downloadStartTime) +" seconds");
			
			//put in the cache
			CSVParser.parserDictionary[ourDownload](www.text); // parsing
			WriteCacheToFile(cacheFileName,www.text);
			
			// A GUI controller, if present, gets a debug message; otherwise the MainLogic object's
			// Main is told one file succeeded.
			GameObject goToMessage = GameObject.FindGameObjectWithTag("GUIController");
			if (goToMessage != null)
		        goToMessage.SendMessage("UpdateGUIDebugText", ourDownload.ToString() + " downloaded!");
			else //not in the update scene, send to main instead
			{
				goToMessage = GameObject.Find("MainLogic");
		      	if (goToMessage != null)
		      	    goToMessage.GetComponent<Main>().OneCSVFileDownloadedSuccesfully();
			}
		}
		www.Dispose();
        Destroy(this.gameObject);
    }
	
	void WriteCacheToFile(string filename, string cacheText)
	{
		File.WriteAllText(filename,cacheText);
	}
	
	string ReadCacheFile(string filename)
	{
		return File.ReadAllText(filename);
	}
}
