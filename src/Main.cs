/*
 * Runs the first scene. Awake wipes global state (GVar, NetClient's static queues and flags,
 * purchase and chat state) so each visit to this scene starts fresh. Start restores the last user
 * name from the "userinfo" file under the platform save path, or fills in a default, and echoes it
 * into the name label. OnGUI draws buttons that pick server, local, new or dev play and defer the
 * scene load through Invoke. The download button creates one TextDownloader object per CSVType
 * except Profanity. OneCSVFileDownloadedSuccesfully counts finished files and reloads once that
 * many have arrived.
 */
using System;
using System.Collections.Generic;

using System.IO;

using UnityEngine;


/// <summary>
/// The FIRST loaded scene, just asks for user name and gets player settings and stuff.
/// Does not have any proper game content.
/// </summary>
public class Main : MonoBehaviour
{
    public Transform nameInput;
    public UILabel serverAddress;
	
	//Text download
	private int csvFilesDownloadCount=0;
	
	/// <summary>
	/// Once set, these flags make OnGUI draw only a status box. Neither is cleared in this class.
	/// </summary>
	private bool csvDownloadedStarted=false;
	private bool levelLoadStarted=false;
	
	
	private int campaignNumber=0;
	private readonly int maxCampaignNumber=6;
	
	private  void Awake()
	{	
		// Clean comes before Init so Init works on a new instance.
		GVar.Clean();
        GVar.Instance.Init();
	
        //JUST TO MAKE SURE
		//SHOULD BE EMPYT ANYWAY
        NetClient.currentOrderNumber = 0;
        // The static collections get new instances rather than being emptied, so any old
        // references elsewhere keep their contents.
        NetClient.containerNames = new List<string>();
		NetClient.containerDatas = new System.Collections.ArrayList();
		NetClient.containerOrderNumbers = new List<int>();
		
		NetClient.backupContainerNames = new List<string>();
		NetClient.backupContainerDatas = new System.Collections.ArrayList();
		NetClient.backupContainerOrderNumbers = new List<int>();

        NetClient.allianceChatMessagesList = new List<AllianceChatMessageItem>();

        NetClient.outOfSyncMessageReceived = false;
        NetClient.outOfSyncMessageText = string.Empty;
		
		// Sync timing restarts from now.
		NetClient.lastSyncTime = System.DateTime.UtcNow;

        NetClient.tryingToReconnect = false;
        NetClient.reconnectDns = null;
        NetClient.cheatCheckHasFailed=false;

        IAPAgent.isPurchaseHappening=false;
        NetClient.waitingForGameCenterAuthenticate=false;
        NetClient.waitingForInAppPurchase=false;
		
		ChatSubMenu.allianceChatMessageContents=new List<ChatMessageContents>();
	}
	
	private void Start()
	{
		if(File.Exists(GVar.Instance.saveSystem.platformSavePath + "userinfo"))
		{
			
			// Reads one length-prefixed string, matching the format BinaryWriter.Write(string)
			// produces in OnNameEnter.
			using(var reader = File.OpenRead(GVar.Instance.saveSystem.platformSavePath + "userinfo"))
			{
			var breader = new BinaryReader(reader);
			GVar.Instance.user.name = breader.ReadString();
			GVar.Instance.userToLoadFromServer=GVar.Instance.user.name;
			reader.Close();
			}
		}
		
		// An empty or missing name gets a build-mode default, written both to GVar and to the
		// label so OnNameEnter later saves it.
		if(GVar.Instance.user.name == null || GVar.Instance.user.name.Length < 1)
		{
			if(BuildHelper.isZalrizoBuildMode)
			{
				GVar.Instance.user.name="Robin";
				GVar.Instance.userToLoadFromServer=GVar.Instance.user.name;
				nameInput.GetComponentInChildren<UILabel>().text="Robin";
			}
			else
			{
	            GVar.Instance.user.name = "_test";
	            GVar.Instance.userToLoadFromServer=GVar.Instance.user.name;
	            nameInput.GetComponentInChildren<UILabel>().text = "_test";
			}
		}
		else
		{
			nameInput.GetComponentInChildren<UILabel>().text = GVar.Instance.user.name;
		}
		
		
		
		// OnNameEnter writes the label text back to "userinfo", so the file exists after the first
		// run.
		UpdateButtons();
		//on enter checks buttons anyway
		OnNameEnter();
		
		serverAddress.text="Server address: "+NetClient.GetConnectiomUrl();
		
		FlurryAgent.Init();
	}

	/// <summary>
	/// Updates the buttons.
	/// </summary>
	private void UpdateButtons()
	{
        nameInput.gameObject.SetActive(true);
		
		bool hasUserIdSet = false;
		if(GVar.Instance.user.userID == 0)
		{
            nameInput.gameObject.SetActive(true);
			hasUserIdSet = true;
		}
	}

	/// <summary>
	/// Handles the buttons
	/// </summary>
	void OnGUI() 
    {
		// The early returns hide every button while downloads or a load are pending, preventing
		// double starts.
		if(csvDownloadedStarted)
		{
			GUI.Box(new Rect(Screen.width*0.4f,Screen.height*0.2f,Screen.width*0.2f,Screen.height*0.12f),"Wait for restart!");
			return;	
		}
		if(levelLoadStarted)
		{
			GUI.Box(new Rect(Screen.width*0.4f,Screen.height*0.2f,Screen.width*0.2f,Screen.height*0.12f),"Game loading");
			return;
		}
        if (GUI.Button(new Rect(Screen.width * 0.375f, Screen.height * 0.3f, Screen.width * 0.25f, Screen.height * 0.25f), "Play on server"))
        {
            if (GVar.Instance.userToLoadFromServer != null && GVar.Instance.userToLoadFromServer.Length > 0)
            {

                UserActiveCheck.lastActivityTime = DateTime.MinValue;

                NetClient.Reset();


                // GVar.Clean discards the instance holding the name, so the name is copied first
                // and restored on the new instance.
                string nameCopy = GVar.Instance.userToLoadFromServer;
                Debug.Log("Name: " + nameCopy);
                GVar.Clean();
                GVar.Instance.userToLoadFromServer = nameCopy;
                GVar.Instance.loadFromNet = true;

                levelLoadStarted = true;
                // The 0.1 s delay lets the "Game loading" box draw before the load starts.
                Invoke("LoadGame", 0.1f);
            }
        }
		
        if (GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.1f), "Continue local game"))
        {
            levelLoadStarted = true;
            Invoke("LoadGame", 0.1f);
        }
        if (GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.1f), "New local game"))
        {
            GVar.Instance.doCleanStart = true;
            levelLoadStarted = true;
            Invoke("LoadGame", 0.1f);
        }
        if (GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.1f), "New local dev game"))
        {
            GVar.Instance.doDevCleanStart = true;
            levelLoadStarted = true;
            Invoke("LoadGame", 0.1f);
        }
		
		if(GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.1f, Screen.width * 0.2f, Screen.height * 0.12f), "Download Game data\n\n Press this before first game!"))
		{
			csvDownloadedStarted=true;
			GameObject go=null;
			// Numbering starts at 1. The skipped Profanity type does not use a number, so the
			// objects are named Downloader1 to DownloaderN.
			int i=1;
			foreach(CSVType type in Enum.GetValues(typeof(CSVType)))
			{
				if(type==CSVType.Profanity)
					continue;
				
				go=GenerateDownloadMacro(i);
            	go.GetComponent<TextDownloader>().DownloadFile(type);
				i++;
			}
		}
    }

	/// <summary>
	/// Loads the next scene
	/// </summary>
	private void LoadGame()
	{
		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());
	}

	private GameObject GenerateDownloadMacro(int number)
	{
		GameObject go=new GameObject("Downloader"+number);
		go.AddComponent<TextDownloader>();
		
		return go;
	}

	/// <summary>
	/// Called when pressing enter in the name input field
	/// </summary>
	public void OnNameEnter()
	{
		// Trims at most one trailing newline and then one trailing '|'. For example, "abc|\n"
		// becomes "abc", but "abc\n\n" keeps one newline.
		string name = nameInput.GetComponentInChildren<UILabel>().text;
		
		if(name == null || name.Length < 1) //if no name, dont go on
			return;
		
		if(name[name.Length-1] == '\n') //remove new rows
			name = name.Substring(0, name.Length-1);
		
		if(name.Length > 0 && name[name.Length-1] == '|')
			name = name.Substring(0, name.Length-1);

		GVar.Instance.userToLoadFromServer = name;
		
		// OpenWrite overwrites from the start without truncating, so bytes from a longer old name
		// can remain. The length prefix makes the reader in Start ignore them.
		FileStream file = File.OpenWrite(GVar.Instance.saveSystem.platformSavePath + "userinfo");
		BinaryWriter wr = new BinaryWriter(file);
		wr.Write(name);
		file.Close();

		//just in case
		UpdateButtons();
	}
	
	/// <summary>
	/// Reloads the scene and puts new gvarious in place
	/// </summary>
	void ReloadSceneAndGvar()
	{
		//clean to free some memory and make sure everything is in place
		GVar.Clean();
		// Resets the static network state along with GVar before loading the main menu.
		NetClient.Reset();
		
		GVar.Instance.LoadMainMenu();
	}

	/// <summary>
	/// Called when one text dowload is finished
	/// Monitors that all are ready so that everything restarts
	/// </summary>
	public void OneCSVFileDownloadedSuccesfully()
	{
		csvFilesDownloadCount++;
		// The target is the CSVType count minus one, matching the skipped Profanity type. Because
		// the test is equality, calls past that count do not reload again.
		if(csvFilesDownloadCount == Enum.GetNames(typeof(CSVType)).Length-1)
			ReloadSceneAndGvar();
			
	}
}
