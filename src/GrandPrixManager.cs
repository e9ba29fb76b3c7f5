/*
 * Holds the state of a Grand Prix series of five maps on a single instance: map order, current
 * index, and per-racer scores and ranks. Its static properties forward to that instance after
 * Awake. After each race, SetCurrentTrackRanking adds points from the finishing order and
 * recomputes overall ranks. EndMatch or EndMatchPlatium then loads the next map, or after the last
 * one launches the podium with the top three of GamePresentation.SortedSideByCurrentRank. The
 * Platium path also pays screws by podium place, and ResetOldData clears scores and ranks.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrandPrixManager : MonoBehaviour {

	//----------------- PUBLIC PROPERTIES ---------------------
	public static GrandPrixManager staticScript;

	private bool isGrandPrix;
	public static bool IsGrandPrix {
		get { return staticScript.isGrandPrix; }
		set { staticScript.isGrandPrix = value; }
	}

	private bool isGrandPrixPlatium;
	public static bool IsGrandPrixPlatium {
		get { return staticScript.isGrandPrixPlatium; }
		set { staticScript.isGrandPrixPlatium = value; }
	}

	private int starGrandPlatium;
	public static int StarGrandPlatium {
		get { return staticScript.starGrandPlatium; }
		set { staticScript.starGrandPlatium = value; }
	}

	/// <summary>
	/// Points by finishing position: index 0 (first) earns 9 and fifth earns 0, so at most five
	/// results can be scored.
	/// </summary>
	public static int[] scoreAwards = new int[]{9 , 6, 3, 1, 0};

	int[] mapList = new int[5];
	public static int[] MapList {
		get { return staticScript.mapList; }
		set { staticScript.mapList = value; }
	}

	private int currentMapIndex;
	public static int CurrentMapIndex {
		get { return staticScript.currentMapIndex; }
		set { staticScript.currentMapIndex = value; }
	}

	private int[] tankTypeList;
	public static int[] TankTypeList {
		get { return staticScript.tankTypeList; }
		set { staticScript.tankTypeList = value; }
	}

	private int[] _upgradeList;
	public static int[] UpgradeList {
		get { return staticScript._upgradeList; }
		set { staticScript._upgradeList = value; }
	}

	int[] lastRanks = new int[]{1,2,3,4,5};
	public static int[] LastRanks {
		get { return staticScript.lastRanks; }
		set { staticScript.lastRanks = value; }
	}

	int[] grandRanks = new int[]{1, 2, 3, 4, 5};
	public static int[] GrandRanks {
		get { return staticScript.grandRanks; }
		set { staticScript.grandRanks = value; }
	}

	int[] grandScores = new int[5];
	public static int[] GrandScores {
		get { return staticScript.grandScores; }
		set { staticScript.grandScores = value; }
	}

	private string[] racersName;
	public static string[] RacersName {
		get { return staticScript.racersName; }
		set { staticScript.racersName = value; }
	}

	int[] playerWinPerMap = new int[]{-1, -1, -1, -1, -1};

	void Awake()
	{
		Debug.Log (this.gameObject.name);
		staticScript = this;
	}

	public static void SetCurrentTrackRanking()
	{
		for(int i=0; i < GameModel.ResultCar.Count; i++)
		{
			// ownerSide is used as the racer index into LastRanks and GrandScores, so it must be 0 to 4.
			LastRanks[GameModel.ResultCar[i].carController.ownerSide] = i + 1;
			GrandScores[GameModel.ResultCar[i].carController.ownerSide] += scoreAwards[i];
		}

		// Both lists are unsorted copies. The first is only compared against, and the second is
		// reused as a rank-to-racer table.
		List<int> lastScoresSorted = new List<int>(GrandScores);
		List<int> newScoresSorted = new List<int>(GrandScores);

		for (int i = 0; i < GrandScores.Length; i++)
		{
			// A racer's zero-based rank counts the racers with a higher score plus those with an
			// equal score and a smaller index, so ranks 0 to 4 are each used once. Example: scores
			// 9,6,9,1,0 give racer 0 rank 0, racer 2 rank 1 and racer 1 rank 2, so GrandRanks
			// becomes 1,3,2,4,5.
			int newRank = 0;
			for (int j = 0; j < lastScoresSorted.Count; j++)
			{
				//When people give the same score, 
				//the one with the lower ranking will win position.
				if (GrandScores[i] < lastScoresSorted[j])
				{
					newRank++;
				}
				else if (GrandScores[i] == lastScoresSorted[j] && i > j)
				{
					newRank++;
				}
			}
			newScoresSorted[newRank] = i;
		}

		for (int i = 0; i < newScoresSorted.Count; i++)
		{
			int index = newScoresSorted[i];
			GrandRanks[index] = i + 1;
		}
	}

	public static void LoadNextMap()
	{
		Car.isUseSkill = false;
		// Map ids 1 to 6 load scene indices 4 to 9, and any other value loads nothing.
		int mapInst = MapList[CurrentMapIndex];
		switch (mapInst)
		{
		case 1:  
			GameManager.LoadScene(4);
			break;
		case 2:
			GameManager.LoadScene(5);
			break;
		case 3:
			GameManager.LoadScene(6);
			break;
		case 4:      
			GameManager.LoadScene(7);
			break;
		case 5:
			GameManager.LoadScene(8);
			break;
		case 6:
			GameManager.LoadScene(9);
			break;
		}
	}

	public static void EndMatch()
	{
		CurrentMapIndex++;
		// Reaching MapList.Length means the last map has been raced, and the podium then takes the
		// first three entries of the current ranking.
		if (CurrentMapIndex == MapList.Length) 
		{
			if (GameModel.IsGrandPrix 
				&& CheckAchievementPerfectWin()
				&& !AchievementHandler.HasAchievementDone(AchievementIDEnum.GRAND_PRIX_PERFECT_WIN, 0, 0))
			{
				AchievementHandler.AddAchivement(AchievementIDEnum.GRAND_PRIX_PERFECT_WIN, 0,0);
			}

			Logs.LogFinishGrandPrix();
			GamePresentation.IsShowAwardGrandPrix = true;
			PodiumManager.LaunchAwards(GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[0]], 
										GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[1]], 
										GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[2]]);
		} 
		else 
		{
			Logs.LogGrandPrixProgress(CurrentMapIndex);
			LoadNextMap();
		}
	}

	public static void EndMatchPlatium()
	{
		CurrentMapIndex++;
		if (CurrentMapIndex == MapList.Length) 
		{
			GamePresentation.IsShowAwardGrandPrix = true;
			PodiumManager.LaunchAwards(GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[0]], 
			                           GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[1]], 
			                           GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[2]]);
			checkGiftGrandPlatium();
		} 
		else 
		{
			LoadNextMap();
		}
	}

	public static void ResetOldData() {
		// LastRanks, MapList, CurrentMapIndex and PlayerWinPerMap are left as they are.
		GrandScores = new int[5];
		GrandRanks = new int[]{1, 2, 3, 4, 5};
	}

	public static void checkGiftGrandPlatium() {
		// The player's car number is matched against the top three places. First gets a star saved
		// to PlayerData plus 30 screws, second gets 20, third gets 10, and any other place gets
		// nothing.
		if (GameModel.PlayerCar.carNumber == GameModel.AllCars [GamePresentation.SortedSideByCurrentRank [0]].carNumber) {
			StarGrandPlatium ++;
			PlayerData.SetStarGrandPlatium(StarGrandPlatium);
			RewardScrew(30, 5);
			TransactionLog.AddScrewAction(TransactionAction.RewardGP, 30);
		} else if (GameModel.PlayerCar.carNumber ==  GameModel.AllCars [GamePresentation.SortedSideByCurrentRank [1]].carNumber) {
			RewardScrew(20, 5);
			TransactionLog.AddScrewAction(TransactionAction.RewardGP, 20);
		} else if (GameModel.PlayerCar.carNumber == GameModel.AllCars [GamePresentation.SortedSideByCurrentRank [2]].carNumber) {
			RewardScrew(10, 5);
			TransactionLog.AddScrewAction(TransactionAction.RewardGP, 10);
		}
	}

	public static void RewardScrew(int amount, float duration)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold);
		GameManager.Screws += amount;

		Transform target = GameModel.PlayerCar.transform;

		// The popup text appears 0.5 units above, 0.4 left of and 0.5 ahead of the player car,
		// showing for example +30 screw.
		GameObject textPopPrefab = EffectManager.ShowEffect(GraphicalEffect.PumkinItemHit, target.position + target.up * 0.5f - target.right * 0.4f + target.forward * 0.5f, 1f);
		textPopPrefab.transform.forward = CameraControl.ParentCamera.forward;
		textPopPrefab.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		textPopPrefab.GetComponent<TextMesh>().text = "+" + amount + " screw";

		Utility.PunchText(textPopPrefab, duration);
	}

	public static bool CheckAchievementPerfectWin()
	{
		// True only when every entry is 0. Entries start at -1, so it stays false unless all five
		// are set to 0.
		for (int i = 0; i < PlayerWinPerMap.Length; i++) {
			if(PlayerWinPerMap[i] != 0){
				return false;
			}
		}
		return true;
	}

	public static int[] PlayerWinPerMap {
		get { return staticScript.playerWinPerMap; }
		set { staticScript.playerWinPerMap = value; }
	}
}
