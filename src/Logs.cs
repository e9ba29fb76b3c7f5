/*
 * Counts gameplay and download events: each call sends an event to Flurry at once and adds one to
 * a pending counter in EncryptedPlayerPrefs under a not_commited_ key. When GameManager reports a
 * connection, CommitAllLogs reads every pending counter it knows, clears it and sends them
 * together through PHPHandler.CommitAllLogs as name:count items, each followed by ,,,. Download
 * start and finish are recorded only until a commit sets their commited_ flag.
 */
using UnityEngine;

public class Logs : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; the static log methods call CommitAllLogs through it, so a Logs object must be
	/// awake before any of them run.
	/// </summary>
	private static Logs staticScript;
	
	void Awake(){
		staticScript = this;
	}
	
	/// <summary>
	/// Read-modify-write of one pending counter; the value stays stored until GetString collects
	/// and deletes it.
	/// </summary>
	private static void UpdateLog (string keyName)
	{
		int count = EncryptedPlayerPrefs.GetInt (keyName);
		EncryptedPlayerPrefs.SetInt (keyName, count+1);
	}

	public static void LogStartMap(int levelIndex)
	{
		FlurryAndroid.logEvent("play_map_"+Common.mapNames[levelIndex]);
		string keyName = "not_commited_play_map_"+Common.mapNames[levelIndex];
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogFinishMap(int levelIndex)
	{
		FlurryAndroid.logEvent("finish_map_"+Common.mapNames[levelIndex]);
		string keyName = "not_commited_finish_map_"+Common.mapNames[levelIndex];
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogSceneEntered(int sceneIndex)
	{
		FlurryAndroid.logEvent("enter_scene_"+Common.GetSceneName(sceneIndex));
		string keyName = "not_commited_enter_scene_"+Common.GetSceneName(sceneIndex);
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogSceneLeft(int sceneIndex)
	{
		FlurryAndroid.logEvent("left_scene_"+Common.GetSceneName(sceneIndex));
		string keyName = "not_commited_left_scene_"+Common.GetSceneName(sceneIndex);
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogStartGrandPrix()
	{
		FlurryAndroid.logEvent("start_grand_prix");
		string keyName = "not_commited_start_grand_prix";
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogFinishGrandPrix()
	{
		// Only records the counter; it goes out with the next commit triggered by another log
		// call.
		FlurryAndroid.logEvent("finish_grand_prix");
		string keyName = "not_commited_finish_grand_prix";
		UpdateLog (keyName);
	}
	
	public static void LogGrandPrixProgress(int mapFinished)
	{
		FlurryAndroid.logEvent("finish_grand_prix_map_"+mapFinished);
		string keyName = "not_commited_finish_grand_prix_map_"+mapFinished;
		UpdateLog (keyName);
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogDownloadStart ()
	{
		FlurryAndroid.logEvent("download_start");
		string keyCommited = "commited_download_start";
		// Once a download start has been committed the flag blocks new pending entries, and the
		// pending value is set to 1 rather than incremented, so repeated calls before a commit
		// still send a single download_start:1.
		if(EncryptedPlayerPrefs.GetInt(keyCommited) == 0){
			string keyName = "not_commited_download_start";
			EncryptedPlayerPrefs.SetInt(keyName, 1);
		}
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	
	public static void LogDownloadFinish ()
	{
		FlurryAndroid.logEvent("download_finish");
		string keyCommited = "commited_download_finish";
		if(EncryptedPlayerPrefs.GetInt(keyCommited) == 0){
			string keyName = "not_commited_download_finish";
			EncryptedPlayerPrefs.SetInt(keyName, 1);
		}
		if(GameManager.CheckInternetConnection()){
			staticScript.CommitAllLogs();
		}
	}
	

	
	private void CommitAllLogs ()
	{
		// Example with a pending download start and two pending starts of one map:
		// download_start:1,,,play_map_<name>:2,,, . The order follows the sequence below, not the
		// order the events happened.
		string eventsString = string.Empty;
		string downloadStartString = GetDownloadStartString ();
		if(!string.IsNullOrEmpty(downloadStartString)) 
			eventsString += downloadStartString + ",,,";
		string downloadFinishString = GetDownloadFinishString ();
		if(!string.IsNullOrEmpty(downloadFinishString)) 
			eventsString += downloadFinishString + ",,,";
		// Collects maps 0 to 5 of Common.mapNames, scene indices 0 to 14 that resolve to a scene
		// name, and grand prix maps 1 to 3; pending keys outside these ranges are not read here.
		for (int i = 0; i < 6; i++) 
		{
			string playMap = GetString ("play_map_"+Common.mapNames[i]);
			if(!string.IsNullOrEmpty(playMap)) 
				eventsString += playMap + ",,,";
			string finishMap = GetString ("finish_map_"+Common.mapNames[i]);
			if(!string.IsNullOrEmpty(finishMap)) 
				eventsString += finishMap + ",,,";
		}
		for(int i=0; i<15; i++)
		{
			if(Common.GetSceneName(i) != "WrongMapName"){
				string enterScene = GetString ("enter_scene_"+Common.GetSceneName(i));
				if(!string.IsNullOrEmpty(enterScene)) 
					eventsString += enterScene + ",,,";
				string leftScene = GetString ("left_scene_"+Common.GetSceneName(i));
				if(!string.IsNullOrEmpty(leftScene)) 
					eventsString += leftScene + ",,,";
			}
		}
		string startGrandPrix = GetString ("start_grand_prix");
		if(!string.IsNullOrEmpty(startGrandPrix)) 
			eventsString += startGrandPrix + ",,,";
		
		string finishGrandPrix = GetString ("finish_grand_prix");
		if(!string.IsNullOrEmpty(finishGrandPrix)) 
			eventsString += finishGrandPrix + ",,,";
		
		for (int i = 1; i < 4; i++) 
		{
			string grandPrixUnlock = GetString ("finish_grand_prix_map_"+i);
			if(!string.IsNullOrEmpty(grandPrixUnlock)) 
				eventsString += grandPrixUnlock + ",,,";
		}
		// The getters have already cleared every counter included here, so the prefs no longer
		// hold them; an empty string is passed when nothing is pending.
		PHPHandler.CommitAllLogs (eventsString);
	}
	
	private string GetString (string keyName)
	{
		// Prefixes the event name to find its pending key, then strips the prefix again for the
		// returned name:count text.
		keyName = "not_commited_" + keyName;
		int count = EncryptedPlayerPrefs.GetInt (keyName);
		if(count > 0){
			// Deleting on read resets the count, so the next commit reports only events logged
			// after this one.
			EncryptedPlayerPrefs.DeleteKey (keyName);
			return keyName.Replace("not_commited_", string.Empty) + ":" + count;
		}
		return string.Empty;
	}
	
	private string GetDownloadFinishString ()
	{
		string keyName = "not_commited_download_finish";
		string keyName2 = "commited_download_finish";
		int countDL = EncryptedPlayerPrefs.GetInt (keyName);
		if(countDL > 0){
			// Clears the pending flag and sets the committed flag, which LogDownloadFinish checks
			// before recording again.
			EncryptedPlayerPrefs.SetInt(keyName, 0);
			EncryptedPlayerPrefs.SetInt(keyName2, 1);
			return "download_finish"+":1";
		}
		return string.Empty;
	}
	
	private string GetDownloadStartString ()
	{
		string keyName = "not_commited_download_start";
		string keyName2 = "commited_download_start";
		int countDL = EncryptedPlayerPrefs.GetInt (keyName);
		if(countDL > 0){
			EncryptedPlayerPrefs.SetInt(keyName, 0);
			EncryptedPlayerPrefs.SetInt(keyName2, 1);
			return "download_start"+":1";
		}
		return string.Empty;
	}
}
