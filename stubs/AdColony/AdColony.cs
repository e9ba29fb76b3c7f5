// Stand-in for the AdColony SDK: shows no ads and grants no reward.
using UnityEngine;

/// <summary>
/// AdColony video ads. No ad network is reachable here: no zone ever has a video, ShowV4VC shows
/// nothing and answers false, and since no video starts, neither OnVideoFinished nor OnV4VCResult
/// is ever called.
/// </summary>
public static class AdColony
{
	public delegate void VideoFinishedDelegate();
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	public static void SetCustomID(string customID)
	{
	}

	public static void Configure(string appVersion, string appId, string[] zoneIds)
	{
		Debug.Log("AdColony: configured " + appId + " for " + (zoneIds == null ? 0 : zoneIds.Length) + " zone(s); no ad network is reachable");
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return false;
	}

	public static bool ShowV4VC(bool popupResult, string zoneId)
	{
		Debug.Log("AdColony: no ad available in zone " + zoneId);
		return false;
	}
}
