/*
 * Wraps the Facebook SDK in static calls that initialize it once, log in with profile and friends
 * permissions, and track whether the player is authenticated. Login and Logout do nothing until
 * Init has run. After a resumed session or a successful login, it fetches up to 1000 friends and
 * stores their ids in friendIdsArray. It then asks the game server for friend data and relabels
 * the friends menu button.
 */
using Facebook;
using UnityEngine;
using System.Collections.Generic;

public class FacebookHandler  {

	private static string playerIdentifier = string.Empty;
	private static bool initialized = false;
	private static bool playerAuthenticatedBool;
	public static bool facebookIdSent = false;
	public static string[] friendIdsArray;

	
	public static bool IsPlayerAuthenticated(){
		return playerAuthenticatedBool;
	}
	
	public static string GetPlayerIdentifier(){
		return playerIdentifier;
	}


	public static void Init () {
		if(!initialized){
			InitFacebookStuff();
			// The flag is set as soon as FB.Init is called, not when OnInitComplete fires.
			initialized = true;
		}
	 }

	
	static void InitFacebookStuff(){

		FB.Init(OnInitComplete, OnHideUnity, null);
	}
	
	
	public static void Login () {
		if(initialized){
			FB.Login("public_profile,user_friends", LoginCallback);
		}
	}


	public static void Logout () {
		if(initialized){
			FB.Logout();
			// Only the local flag is cleared, and friendIdsArray keeps its last contents.
			playerAuthenticatedBool = false;
		}
	}
	
	static void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
	
		// For a resumed session the user id is not sent to NetClient, unlike in LoginCallback.
		if(FB.IsLoggedIn){

			playerAuthenticatedBool = true;
			GetFriends();
		   
			
			   // The null checks let this run before the friends submenu or its label exists, and
			   // in that case the label is left unchanged.
			   if(ControllerHelper.inGameGUIController.friendsSubMenu != null && ControllerHelper.inGameGUIController.friendsSubMenu.facebookButtonText != null){
			   	ControllerHelper.inGameGUIController.friendsSubMenu.facebookButtonText.text = TextManager.GetText("LOGOUT_FROM_FACEBOOK");
			   }
		}else{

		}
	   
	}
	
	static void LoginCallback(FBResult result)
	 {
		 // If there was an error, log it.
		 if( result.Error != null ) {
			 Debug.Log("Error Response: " + result.Error);
	
		 // If the user canceled or denied the app then log that and stop.
		 } else if( !FB.IsLoggedIn ) {
			 Debug.Log("Login cancelled by Player");
		 
	
		 // Otherwise, they must have succeeded in logging in.
		 } else {
			 Debug.Log("Login was successful!");

			 playerAuthenticatedBool = true;
			NetClient.SendFacebookID(FB.UserId);
			GetFriends();
		   
			 if(ControllerHelper.inGameGUIController.friendsSubMenu != null && ControllerHelper.inGameGUIController.friendsSubMenu.facebookButtonText != null){
				ControllerHelper.inGameGUIController.friendsSubMenu.facebookButtonText.text = TextManager.GetText("LOGOUT_FROM_FACEBOOK");
				}
		 }
	 }

	 static void OnHideUnity( bool isGameShown){
		 Debug.Log( "Is game showing? " + isGameShown );
		
		 
	 }

	private static void GetFriends()
	{
		FB.API("me/friends?limit=1000", HttpMethod.GET, GetFriendsCallback);
	}
	
	private static void GetFriendsCallback(FBResult result)
	{

		// An empty error string counts as success here, while LoginCallback only tests for null.
		if (string.IsNullOrEmpty(result.Error) == false)
		{
			Debug.Log("Error Response: " + result.Error);
		}else{
			Debug.Log("Success Response: " + result.Text);
			ParseFriendsFromJSONstring(result.Text); //save ID:s to array
			//send ID:s
			NetClient.RequestFriendsFromOurServer();
		}
    }
	
	private static void ParseFriendsFromJSONstring(string jsonString){
		var dict = Facebook.MiniJSON.Json.Deserialize(jsonString) as Dictionary<string,object>;
		List<object> myList = new List<object>();
		// Expects a top-level "data" list of objects that each hold a string "id", and any other
		// shape throws. For example, {"data":[{"id":"1"},{"id":"2"}]} yields ["1","2"].
		myList = (List<object>)dict["data"];
		List<string> valueList = new List<string>();
		
			for(int i = 0; i < myList.Count; i++){
				Dictionary<string,object> aFriend = (Dictionary<string,object>)myList[i];
				Debug.Log("id " + (string)aFriend["id"]);
				valueList.Add((string)aFriend["id"]);	
		}
		friendIdsArray = valueList.ToArray();
	}
}
