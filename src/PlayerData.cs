using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// Saves and restores the player's profiles, per-profile stats, logs, pending purchases and
/// achievements. Profile data lives in EncryptedPlayerPrefs under "<profileID>_<field>"; field
/// names hold no '_', so two profiles can never share a key. App-wide keys hold no '_' either.
/// </summary>
public static class PlayerData
{
	/// <summary>
	/// Profile names joined by '\n'; a name typed into the single-line name field can't hold one.
	/// </summary>
	const string profileListKey = "ProfileList";
	const string currentProfileKey = "CurrentProfile";
	const char profileSeparator = '\n';

	const string unCommitedUpgradeKey = "UnCommitedUpgrades";
	const string unCommitedProductKey = "UnCommitedProducts";
	const string confirmVerifyPurchaseKey = "ConfirmVerifyPurchase";
	const string completeDownloadBundleKey = "CompleteDownloadBundle";
	const string goldLogKey = "GoldTransactionLog";
	const string screwLogKey = "ScrewTransactionLog";
	const string highscoreKey = "Highscore";

	/// <summary>
	/// Best scores kept per map by SaveHighscoreByMap.
	/// </summary>
	const int maxHighscoreRows = 10;

	/// <summary>
	/// Map slots cleared by DeleteProfile; the per-map arrays hold at most 8.
	/// </summary>
	const int mapSlots = 8;

	/// <summary>
	/// Per-profile fields written by SaveProfile and the stat setters.
	/// </summary>
	static readonly string[] profileFields = {
		"gold", "screws", "unlockedTanks", "unlockedWeapons", "trialWeapons", "usedTrialWeapons",
		"currentWeapons", "highscoreStages", "winMaps", "starMaps", "viewTutorial", "distance",
		"mapDodge", "dodgeSequence", "dodgeDropTime", "normalKillTime", "dropKillTime",
		"homingKillTime", "globalKillTime", "gunKillTime", "winnerCars",
		"wonModels", "wonSeries", "wonMaps", "bestDodgeSequence", "difficulty",
		"starGrandPlatium", "timeGrandPlatium", "achievement"
	};

	/// <summary>
	/// Per-profile fields kept once per map, with the map index appended.
	/// </summary>
	static readonly string[] profileMapFields = { "minTime", "bestDodge" };

	#region Profiles

	/// <summary>
	/// The profile last created or loaded, or "" when there is none.
	/// </summary>
	public static string GetCurrentProfile()
	{
		return GetEncryptedString(currentProfileKey);
	}

	/// <summary>
	/// Every saved profile name in creation order; never null.
	/// </summary>
	public static List<string> GetListProfile()
	{
		string stored = GetEncryptedString(profileListKey);
		return new List<string>(stored.Split(new char[]{profileSeparator}, StringSplitOptions.RemoveEmptyEntries));
	}

	public static bool IsProfileExisted(string name)
	{
		return GetListProfile().Contains(name);
	}

	/// <summary>
	/// Restores every saved GameManager value of the profile, makes it current and reloads its
	/// achievements. A profile never saved comes back empty, as after ClearProfile.
	/// </summary>
	public static void LoadProfile(string id)
	{
		if (GameManager.ProfileID != id)
		{
			GameManager.ProfileID = id;
		}

		int tankSlots = Common.tankNames.Length;
		GameManager.Gold = GetEncryptedInt(Key(id, "gold"), 0);
		GameManager.ForCheckGold = GameManager.Gold;
		GameManager.Screws = GetEncryptedInt(Key(id, "screws"), 0);
		GameManager.UnlockedTanks = new List<int>(ParseInts(GetEncryptedString(Key(id, "unlockedTanks"))));
		GameManager.UnlockedWeaponForTanks = LoadIntArray(Key(id, "unlockedWeapons"), tankSlots);
		GameManager.TrialWeaponForTanks = LoadIntArray(Key(id, "trialWeapons"), tankSlots);
		GameManager.UsedTrialWeaponForTanks = LoadIntArray(Key(id, "usedTrialWeapons"), tankSlots);
		GameManager.CurrentWeaponForTanks = LoadIntArray(Key(id, "currentWeapons"), tankSlots);
		GameManager.HighscoreEachStages = ParseIntRows(GetEncryptedString(Key(id, "highscoreStages")));
		GameManager.WinNumberOfMaps = LoadIntArray(Key(id, "winMaps"), mapSlots);
		GameManager.StarNumberForMaps = LoadIntArray(Key(id, "starMaps"), mapSlots);
		GameManager.WasViewTutorial = GetEncryptedInt(Key(id, "viewTutorial"), 0) != 0;
		GameManager.DistanceCoverIndex = GetEncryptedFloat(Key(id, "distance"), 0f);
		GameManager.NumberOfMapDodgeSuccess = LoadIntArray(Key(id, "mapDodge"), 7);
		GameManager.NumberDodSuccessSequence = GetEncryptedInt(Key(id, "dodgeSequence"), 0);
		GameManager.DodgeDropTime = GetEncryptedInt(Key(id, "dodgeDropTime"), 0);
		GameManager.NormalKillTime = GetEncryptedInt(Key(id, "normalKillTime"), 0);
		GameManager.DropKillTime = GetEncryptedInt(Key(id, "dropKillTime"), 0);
		GameManager.HomingKillTime = GetEncryptedInt(Key(id, "homingKillTime"), 0);
		GameManager.GlobalKillTime = GetEncryptedInt(Key(id, "globalKillTime"), 0);
		GameManager.GunKillTime = GetEncryptedInt(Key(id, "gunKillTime"), 0);
		GameManager.WinnerCarsInfo = ParseWinnerCars(GetEncryptedString(Key(id, "winnerCars")));

		EncryptedPlayerPrefs.SetString(currentProfileKey, id);
		AchievementHandler.LoadAchievement();
	}

	/// <summary>
	/// Writes the whole profile and adds it to the profile list. The ad state is app-wide and is
	/// saved with it.
	/// </summary>
	public static void SaveProfile(string id)
	{
		EncryptedPlayerPrefs.SetInt(Key(id, "gold"), GameManager.Gold);
		EncryptedPlayerPrefs.SetInt(Key(id, "screws"), GameManager.Screws);
		EncryptedPlayerPrefs.SetString(Key(id, "unlockedTanks"), JoinInts(GameManager.UnlockedTanks));
		EncryptedPlayerPrefs.SetString(Key(id, "unlockedWeapons"), JoinInts(GameManager.UnlockedWeaponForTanks));
		EncryptedPlayerPrefs.SetString(Key(id, "trialWeapons"), JoinInts(GameManager.TrialWeaponForTanks));
		EncryptedPlayerPrefs.SetString(Key(id, "usedTrialWeapons"), JoinInts(GameManager.UsedTrialWeaponForTanks));
		EncryptedPlayerPrefs.SetString(Key(id, "currentWeapons"), JoinInts(GameManager.CurrentWeaponForTanks));
		EncryptedPlayerPrefs.SetString(Key(id, "highscoreStages"), JoinIntRows(GameManager.HighscoreEachStages));
		EncryptedPlayerPrefs.SetString(Key(id, "winMaps"), JoinInts(GameManager.WinNumberOfMaps));
		EncryptedPlayerPrefs.SetString(Key(id, "starMaps"), JoinInts(GameManager.StarNumberForMaps));
		EncryptedPlayerPrefs.SetInt(Key(id, "viewTutorial"), GameManager.WasViewTutorial ? 1 : 0);
		EncryptedPlayerPrefs.SetFloat(Key(id, "distance"), GameManager.DistanceCoverIndex);
		EncryptedPlayerPrefs.SetString(Key(id, "mapDodge"), JoinInts(GameManager.NumberOfMapDodgeSuccess));
		EncryptedPlayerPrefs.SetInt(Key(id, "dodgeSequence"), GameManager.NumberDodSuccessSequence);
		EncryptedPlayerPrefs.SetInt(Key(id, "dodgeDropTime"), GameManager.DodgeDropTime);
		EncryptedPlayerPrefs.SetInt(Key(id, "normalKillTime"), GameManager.NormalKillTime);
		EncryptedPlayerPrefs.SetInt(Key(id, "dropKillTime"), GameManager.DropKillTime);
		EncryptedPlayerPrefs.SetInt(Key(id, "homingKillTime"), GameManager.HomingKillTime);
		EncryptedPlayerPrefs.SetInt(Key(id, "globalKillTime"), GameManager.GlobalKillTime);
		EncryptedPlayerPrefs.SetInt(Key(id, "gunKillTime"), GameManager.GunKillTime);
		EncryptedPlayerPrefs.SetString(Key(id, "winnerCars"), JoinWinnerCars(GameManager.WinnerCarsInfo));

		EncryptedPlayerPrefs.SetInt("AdDisabled", !GameManager.IsAdEnabled ? 1 : 0);

		// An empty id means "no profile" to GetCurrentProfile, so it is never listed.
		if (!string.IsNullOrEmpty(id) && !IsProfileExisted(id))
		{
			List<string> profiles = GetListProfile();
			profiles.Add(id);
			EncryptedPlayerPrefs.SetString(profileListKey, string.Join(profileSeparator.ToString(), profiles.ToArray()));
		}
	}

	/// <summary>
	/// Removes the profile from the list and deletes all its keys; deleting the current profile
	/// leaves none current.
	/// </summary>
	public static void DeleteProfile(string id)
	{
		List<string> profiles = GetListProfile();
		profiles.Remove(id);
		EncryptedPlayerPrefs.SetString(profileListKey, string.Join(profileSeparator.ToString(), profiles.ToArray()));

		for (int i = 0; i < profileFields.Length; i++)
		{
			EncryptedPlayerPrefs.DeleteKey(Key(id, profileFields[i]));
		}
		for (int i = 0; i < profileMapFields.Length; i++)
		{
			for (int map = 0; map < mapSlots; map++)
			{
				EncryptedPlayerPrefs.DeleteKey(Key(id, profileMapFields[i] + map));
			}
		}

		if (GetCurrentProfile() == id)
		{
			EncryptedPlayerPrefs.SetString(currentProfileKey, string.Empty);
		}
	}

	/// <summary>
	/// Saves only GameManager.StarNumberForMaps.
	/// </summary>
	public static void SaveProfileStarNumberForMap(string id)
	{
		EncryptedPlayerPrefs.SetString(Key(id, "starMaps"), JoinInts(GameManager.StarNumberForMaps));
	}

	#endregion

	#region Per-profile stats

	/// <summary>
	/// Records a win with this model (tank number, upgrade); WIN_WITH_ALL_TANKS once every model
	/// has won.
	/// </summary>
	public static void UpdateWinAllTank(int carNumber, int carUpgrade)
	{
		List<int> wonModels = AddToIntSet(ProfileKey("wonModels"), carNumber * 100 + carUpgrade);
		for (int tank = 1; tank <= Common.numberTypeCar; tank++)
		{
			for (int upgrade = 0; upgrade < Common.MaxUpgradeNumber(tank); upgrade++)
			{
				if (!wonModels.Contains(tank * 100 + upgrade))
				{
					return;
				}
			}
		}
		RaiseOnce(AchievementIDEnum.WIN_WITH_ALL_TANKS);
	}

	/// <summary>
	/// Records a win with this series (tank 1-5); WIN_EACH_SERIES once every series has won.
	/// </summary>
	public static void UpdateWinCar(int carNumber)
	{
		List<int> wonSeries = AddToIntSet(ProfileKey("wonSeries"), carNumber);
		for (int tank = 1; tank <= Common.numberTypeCar; tank++)
		{
			if (!wonSeries.Contains(tank))
			{
				return;
			}
		}
		RaiseOnce(AchievementIDEnum.WIN_EACH_SERIES);
	}

	/// <summary>
	/// Records a win on this map (0-based); WIN_ALL_MAP once every map has been won.
	/// </summary>
	public static void UpdateWinMap(int mapID)
	{
		List<int> wonMaps = AddToIntSet(ProfileKey("wonMaps"), mapID);
		for (int map = 0; map < Common.numberOfMap; map++)
		{
			if (!wonMaps.Contains(map))
			{
				return;
			}
		}
		RaiseOnce(AchievementIDEnum.WIN_ALL_MAP);
	}

	/// <summary>
	/// Keeps the best winning time of the map. FIXED_RECORD gets the best tier beaten (150, 120 or
	/// 90 s); SELF_IMPROVEMENT gets a new best time under 180 s. Both are lower-is-better.
	/// </summary>
	public static void UpdateMinTime(int mapID, int seconds)
	{
		string key = ProfileKey("minTime" + mapID);
		bool isNewBest = !EncryptedPlayerPrefs.HasKey(key) || seconds < EncryptedPlayerPrefs.GetInt(key);
		if (isNewBest)
		{
			EncryptedPlayerPrefs.SetInt(key, seconds);
		}

		int[] recordTiers = {90, 120, 150};
		for (int i = 0; i < recordTiers.Length; i++)
		{
			if (seconds <= recordTiers[i])
			{
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, recordTiers[i], mapID))
				{
					AchievementHandler.AddAchivement(AchievementIDEnum.FIXED_RECORD, recordTiers[i], mapID);
				}
				break;
			}
		}

		if (isNewBest && seconds < 180
			&& !AchievementHandler.HasAchievementDone(AchievementIDEnum.SELF_IMPROVEMENT, seconds, mapID))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.SELF_IMPROVEMENT, seconds, mapID);
		}
	}

	/// <summary>
	/// PEACEFULL_WIN when the race was won without using a skill.
	/// </summary>
	public static void PeacefullWin()
	{
		if (!Car.isUseSkill)
		{
			RaiseOnce(AchievementIDEnum.PEACEFULL_WIN);
		}
	}

	/// <summary>
	/// Best winning time of the map in seconds, 0 when it has never been won.
	/// </summary>
	public static int LoadMinTimeByMap(int mapID)
	{
		return GetEncryptedInt(ProfileKey("minTime" + mapID), 0);
	}

	/// <summary>
	/// Best dodge streak of the profile.
	/// </summary>
	public static int GetDodSequence()
	{
		return GetEncryptedInt(ProfileKey("bestDodgeSequence"), 0);
	}

	public static void SetDodgeSequence(int value)
	{
		EncryptedPlayerPrefs.SetInt(ProfileKey("bestDodgeSequence"), value);
	}

	/// <summary>
	/// Best dodge count on the current map.
	/// </summary>
	public static int GetDodSuccess()
	{
		return GetEncryptedInt(ProfileKey("bestDodge" + GameManager.CurrentMapID), 0);
	}

	public static void SetDodgeSuccess(int value)
	{
		EncryptedPlayerPrefs.SetInt(ProfileKey("bestDodge" + GameManager.CurrentMapID), value);
	}

	/// <summary>
	/// Merges this race's (name, score) pairs from GameManager.HighscoreByAllUsers into the best
	/// scores of map 1-5, keeps the top ones and empties the list. Shared by all profiles.
	/// Stored as "score:name\n" rows.
	/// </summary>
	public static void SaveHighscoreByMap(int mapNumber)
	{
		string key = highscoreKey + mapNumber;
		List<KeyValuePair<string, int>> rows = new List<KeyValuePair<string, int>>();
		string[] lines = GetEncryptedString(key).Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			int colon = lines[i].IndexOf(':');
			int score;
			if (colon > 0 && int.TryParse(lines[i].Substring(0, colon), out score))
			{
				rows.Add(new KeyValuePair<string, int>(lines[i].Substring(colon + 1), score));
			}
		}
		rows.AddRange(GameManager.HighscoreByAllUsers);
		// A stable sort keeps older rows ahead of newer ones with the same score.
		List<KeyValuePair<string, int>> sorted = new List<KeyValuePair<string, int>>();
		foreach (KeyValuePair<string, int> row in System.Linq.Enumerable.OrderByDescending(rows, r => r.Value))
		{
			if (sorted.Count >= maxHighscoreRows)
			{
				break;
			}
			sorted.Add(row);
		}
		string save = string.Empty;
		for (int i = 0; i < sorted.Count; i++)
		{
			save += sorted[i].Value + ":" + sorted[i].Key + "\n";
		}
		EncryptedPlayerPrefs.SetString(key, save);
		GameManager.HighscoreByAllUsers.Clear();
	}

	/// <summary>
	/// Difficulty index 0-3 into Common.difficulty; 0 by default.
	/// </summary>
	public static int GetCurrentDifficulty()
	{
		return GetEncryptedInt(ProfileKey("difficulty"), 0);
	}

	public static void SetCurrentDiffculty(int difficulty)
	{
		EncryptedPlayerPrefs.SetInt(ProfileKey("difficulty"), difficulty);
	}

	#endregion

	#region Logs

	/// <summary>
	/// The gold transaction log; "" when none. App-wide, like the single log TransactionLog
	/// keeps in memory.
	/// </summary>
	public static string GetTransactionLog()
	{
		return GetEncryptedString(goldLogKey);
	}

	public static void SaveTransactionLog(string log)
	{
		EncryptedPlayerPrefs.SetString(goldLogKey, log);
	}

	/// <summary>
	/// The screw transaction log; "" when none.
	/// </summary>
	public static string GetScrewTransactionLog()
	{
		return GetEncryptedString(screwLogKey);
	}

	public static void SaveScrewTransactionLog(string log)
	{
		EncryptedPlayerPrefs.SetString(screwLogKey, log);
	}

	#endregion

	#region Purchases

	/// <summary>
	/// Appends an upgrade bought but not yet sent, as "key-gold-screws," (key = tank × 100 +
	/// upgrade).
	/// </summary>
	public static void SaveUnCommitedUpgradeBuy(int key, int gold, int screws)
	{
		string pending = GetEncryptedString(unCommitedUpgradeKey);
		EncryptedPlayerPrefs.SetString(unCommitedUpgradeKey, pending + key + "-" + gold + "-" + screws + ",");
	}

	/// <summary>
	/// All upgrade records not yet accepted by the server, sent as "boughtstring".
	/// </summary>
	public static string GetUnCommitedUpgrade()
	{
		return GetEncryptedString(unCommitedUpgradeKey);
	}

	public static void ClearUnCommitedUpgradeBuy()
	{
		EncryptedPlayerPrefs.DeleteKey(unCommitedUpgradeKey);
	}

	/// <summary>
	/// Appends the purchase as "productId-orderId," to the products not yet sent, and returns all
	/// of them as the "productstrings" value, so the server's "OK" covers everything cleared.
	/// </summary>
	public static string GetAndroidProductsBuyString(GooglePurchase purchase)
	{
		string pending = GetEncryptedString(unCommitedProductKey) + purchase.productId + "-" + purchase.orderId + ",";
		EncryptedPlayerPrefs.SetString(unCommitedProductKey, pending);
		return pending;
	}

	/// <summary>
	/// Product records not yet accepted by the server.
	/// </summary>
	public static string GetUnCommitedProducts()
	{
		return GetEncryptedString(unCommitedProductKey);
	}

	public static void ClearUnCommitedProductBuy()
	{
		EncryptedPlayerPrefs.DeleteKey(unCommitedProductKey);
	}

	/// <summary>
	/// Stores the status (1 sent for verification, 0 consumed) in plain PlayerPrefs under the
	/// purchase's "orderId", which GoogleIABEventListener checks with PlayerPrefs.HasKey.
	/// </summary>
	public static void SaveWaitingVerifyPurchase(int status, string purchaseJson)
	{
		GooglePurchase purchase = new GooglePurchase(purchaseJson.dictionaryFromJson() as Dictionary<string, object>);
		PlayerPrefs.SetInt(purchase.orderId, status);
	}

	/// <summary>
	/// The status saved for the order; the caller checks PlayerPrefs.HasKey first.
	/// </summary>
	public static int GetWaitingOrderStatus(string orderId)
	{
		return PlayerPrefs.GetInt(orderId);
	}

	/// <summary>
	/// 1 while a purchase confirmation is pending, 0 once the server accepted it.
	/// </summary>
	public static void SaveConfirmVerifyPurchase(int pending)
	{
		EncryptedPlayerPrefs.SetInt(confirmVerifyPurchaseKey, pending);
	}

	#endregion

	#region Downloads

	/// <summary>
	/// True when the texture bundle of this version has been fully downloaded. App-wide.
	/// </summary>
	public static bool IsCompleteDownloadBundle(int version)
	{
		return EncryptedPlayerPrefs.HasKey(completeDownloadBundleKey)
			&& EncryptedPlayerPrefs.GetInt(completeDownloadBundleKey) == version;
	}

	public static void SetCompleteDownloadBundle(int version)
	{
		EncryptedPlayerPrefs.SetInt(completeDownloadBundleKey, version);
	}

	#endregion

	#region Grand Platium

	/// <summary>
	/// Grand Platium stars of the profile; 0 by default.
	/// </summary>
	public static int GetStarGrandPlatium()
	{
		return GetEncryptedInt(ProfileKey("starGrandPlatium"), 0);
	}

	public static void SetStarGrandPlatium(int stars)
	{
		EncryptedPlayerPrefs.SetInt(ProfileKey("starGrandPlatium"), stars);
	}

	/// <summary>
	/// Start time of the Grand Platium countdown (DateTime.Parse-able), or "" when none started.
	/// </summary>
	public static string GetTimeGrandPlatium()
	{
		return GetEncryptedString(ProfileKey("timeGrandPlatium"));
	}

	#endregion

	#region Achievements

	/// <summary>
	/// The "id-value-map," text of the current profile; "" when nothing is saved.
	/// </summary>
	public static string LoadAchievement()
	{
		return GetEncryptedString(GameManager.ProfileID + "_achievement");
	}

	public static void SaveAchievement(string achievements)
	{
		EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_achievement", achievements);
	}

	#endregion

	#region Helpers

	static string Key(string id, string field)
	{
		return id + "_" + field;
	}

	/// <summary>
	/// Key of a field of the current profile.
	/// </summary>
	static string ProfileKey(string field)
	{
		return Key(GameManager.ProfileID, field);
	}

	static string GetEncryptedString(string key)
	{
		if (!EncryptedPlayerPrefs.HasKey(key))
		{
			return string.Empty;
		}
		return EncryptedPlayerPrefs.GetString(key);
	}

	static int GetEncryptedInt(string key, int defaultValue)
	{
		if (!EncryptedPlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return EncryptedPlayerPrefs.GetInt(key);
	}

	static float GetEncryptedFloat(string key, float defaultValue)
	{
		if (!EncryptedPlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return EncryptedPlayerPrefs.GetFloat(key);
	}

	/// <summary>
	/// Adds the value to the comma-separated set under key and returns the whole set.
	/// </summary>
	static List<int> AddToIntSet(string key, int value)
	{
		List<int> values = new List<int>(ParseInts(GetEncryptedString(key)));
		if (!values.Contains(value))
		{
			values.Add(value);
			EncryptedPlayerPrefs.SetString(key, JoinInts(values));
		}
		return values;
	}

	/// <summary>
	/// Raises a one-off achievement (value 0, map 0) unless it is already done.
	/// </summary>
	static void RaiseOnce(AchievementIDEnum achievement)
	{
		if (!AchievementHandler.HasAchievementDone(achievement, 0, 0))
		{
			AchievementHandler.AddAchivement(achievement);
		}
	}

	static string JoinInts(IEnumerable<int> values)
	{
		return string.Join(",", values);
	}

	static int[] ParseInts(string text)
	{
		string[] parts = text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		List<int> values = new List<int>();
		for (int i = 0; i < parts.Length; i++)
		{
			int value;
			if (int.TryParse(parts[i], out value))
			{
				values.Add(value);
			}
		}
		return values.ToArray();
	}

	/// <summary>
	/// Reads an int array saved by JoinInts into a new array of the given length, zero-filled.
	/// </summary>
	static int[] LoadIntArray(string key, int length)
	{
		int[] result = new int[length];
		int[] stored = ParseInts(GetEncryptedString(key));
		Array.Copy(stored, result, Math.Min(stored.Length, length));
		return result;
	}

	/// <summary>
	/// Rows joined by ';', values by ','.
	/// </summary>
	static string JoinIntRows(List<int[]> rows)
	{
		List<string> parts = new List<string>();
		for (int i = 0; i < rows.Count; i++)
		{
			parts.Add(JoinInts(rows[i]));
		}
		return string.Join(";", parts.ToArray());
	}

	static List<int[]> ParseIntRows(string text)
	{
		List<int[]> rows = new List<int[]>();
		if (text.Length == 0)
		{
			return rows;
		}
		string[] parts = text.Split(';');
		for (int i = 0; i < parts.Length; i++)
		{
			rows.Add(ParseInts(parts[i]));
		}
		return rows;
	}

	/// <summary>
	/// "count:carType\n" rows.
	/// </summary>
	static string JoinWinnerCars(Dictionary<string, int> winners)
	{
		string save = string.Empty;
		foreach (KeyValuePair<string, int> winner in winners)
		{
			save += winner.Value + ":" + winner.Key + "\n";
		}
		return save;
	}

	static Dictionary<string, int> ParseWinnerCars(string text)
	{
		Dictionary<string, int> winners = new Dictionary<string, int>();
		string[] lines = text.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			int colon = lines[i].IndexOf(':');
			int count;
			if (colon > 0 && int.TryParse(lines[i].Substring(0, colon), out count))
			{
				winners[lines[i].Substring(colon + 1)] = count;
			}
		}
		return winners;
	}

	#endregion
}
