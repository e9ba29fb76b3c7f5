/*
 * Sends game, purchase and log data to server endpoints as WWW form posts, and applies the replies
 * to the player's currency and purchase state. Awake stores the instance in a static field, and
 * the static entry points start coroutines on it, so an instance must have woken before any of
 * them is called. The flows are iOS receipt validation, reward polling and claiming, purchase and
 * upgrade commits, and log upload. Failed log uploads are queued in PlayerPrefs and resent on the
 * next Start. Google purchase verification runs new or continue, then confirm, then clear,
 * checking each reply against a hash chain driven by the "makeTokenNumber" counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PHPHandler : MonoBehaviour {
	/// <summary>
	/// Holds the instance that woke last; every static wrapper that starts a coroutine goes through
	/// it, so it must be set first.
	/// </summary>
	static PHPHandler staticScript; 
	
	void Awake() {
		staticScript = this;
	}
	
	void Start() {
		// The key is deleted before resending. If the upload fails again, IECommitAllLogs re-saves
		// the string instead of appending it to the copy that is still stored, which would
		// duplicate it.
		string oldLogs = PlayerPrefs.GetString("recommitlogs");
		if (!string.IsNullOrEmpty(oldLogs)) {
			PlayerPrefs.DeleteKey("recommitlogs");
			CommitAllLogs(oldLogs);
		}
	}
	
	void Update() {
	}
	
	/// <summary>
	/// Fire-and-forget: the request is created but the reply is never read.
	/// </summary>
	public static void LogChartboost(int adPos) {
		WWWForm form = new WWWForm();
		form.AddField("clickpos", adPos);
		WWW chartboostWWW = new WWW(Common.logChartBoostURL, form);
	}
	
	public static void ValidateReceipt(StoreKitTransaction transaction) {
		staticScript.StartCoroutine(staticScript.IEValidateReceipt(transaction));
	}
	
	/// <summary>
	/// Only a reply body exactly equal to "OK" counts as valid. A network error and any other body
	/// both take the reversal path, and the transaction is finished with StoreKit on every path.
	/// </summary>
	IEnumerator IEValidateReceipt(StoreKitTransaction transaction) {
		WWWForm form = new WWWForm();
		form.AddField("transactionid", transaction.transactionIdentifier);
		form.AddField("receipt", transaction.base64EncodedTransactionReceipt);
		WWW newWWW = new WWW(Common.validateStorekitURL, form);
		yield return newWWW;
		if (!string.IsNullOrEmpty(newWWW.error)) {
			HandleNotValidatedReceipt(transaction);
			Debug.LogError("Error with ValidateReceipt " + newWWW.error);
		}
		else if (newWWW.text == "OK") {
			StoreKitBinding.finishPendingTransaction(transaction.transactionIdentifier);
			// productIdentifiers and productAmounts are parallel arrays, e.g. a product at index 1
			// credits productAmounts[1]. A product not in the list is finished but gets no credit.
			if (Array.IndexOf<string>(Common.productIdentifiers, transaction.productIdentifier) >= 0) {
				TransactionLog.AddScrewAction(TransactionAction.InAppPurchaseIOS, Common.productAmounts[Array.IndexOf<string>(Common.productIdentifiers, transaction.productIdentifier)]);
			}
			Debug.Log("Purchase validated");
		}
		else {
			HandleNotValidatedReceipt(transaction);
			Debug.LogError("Error with ValidateReceipt " + newWWW.text);
		}
	}
	
	/// <summary>
	/// Undoes the purchase by product index. Index 0 sets IsFake and removes its screws. Index 1
	/// does the same and also sets FakeAdDisabled. Index 2 re-enables ads and sets FakeAdDisabled.
	/// Any other product is only finished, and in every case the profile is saved.
	/// </summary>
	void HandleNotValidatedReceipt(StoreKitTransaction transaction) {
		StoreKitBinding.finishPendingTransaction(transaction.transactionIdentifier);
		if (transaction.productIdentifier == Common.productIdentifiers[0]) {
			EncryptedPlayerPrefs.SetInt("IsFake", 1);
			GameManager.Screws -= Common.productAmounts[0];
		}
		else if (transaction.productIdentifier == Common.productIdentifiers[1]) {
			EncryptedPlayerPrefs.SetInt("IsFake", 1);
			GameManager.Screws -= Common.productAmounts[1];
			EncryptedPlayerPrefs.SetInt("FakeAdDisabled", 1);
		}
		else if(transaction.productIdentifier == Common.productIdentifiers[2]) {
			GameManager.IsAdEnabled = true;
			EncryptedPlayerPrefs.SetInt("FakeAdDisabled", 1);
		}
		PlayerData.SaveProfile(GameManager.ProfileID);
	}

	public static void GetReward(RewardService rewardService) {
		staticScript.StartCoroutine(staticScript.IEGetReward(rewardService));
	}
	
	/// <summary>
	/// A RewardService value outside the three cases posts no "action" field. IsCheckingReward is
	/// cleared as soon as any reply arrives, whatever it holds.
	/// </summary>
	IEnumerator IEGetReward(RewardService rewardService) {
		WWWForm form = new WWWForm();
		switch (rewardService) {
			case RewardService.Flurry:
				form.AddField("action", "requestreward");
				break;
			case RewardService.Tapjoy:
				form.AddField("action", "requestreward_tapjoy");
				break;
			case RewardService.AdColony:
				form.AddField("action", "requestreward_adcolony");
				break;
		}
		form.AddField("udid", SystemInfo.deviceUniqueIdentifier);
		WWW newWWW = new WWW(Common.rewardURL, form);
		yield return newWWW;
		GameManager.IsCheckingReward = false;
		if (!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with getting reward " + newWWW.error);
		}
		else if (newWWW.text.Contains(":")) {
			Debug.Log("newWWW.text: " + newWWW.text);
			// A reply like "50:abc" splits into quantity 50 and id "abc". int.Parse throws if the
			// part before the colon is not an integer.
			string[] rewardInfos = newWWW.text.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			GameManager.OnRewardReceived(int.Parse(rewardInfos[0]), rewardInfos[1], rewardService);
		}
		else {
			Debug.Log("no reward " + newWWW.text);
		}
	}
	
	public static void ConfirmReward(string fguid, int quantity, RewardService rewardService) {
		staticScript.StartCoroutine(staticScript.IEConfirmReward(fguid, quantity, rewardService));
	}
	
	/// <summary>
	/// On a network error the already granted quantity is taken back from Gold and ForCheckGold,
	/// logged and saved. Polling then resumes after 30 seconds. On "OK" polling resumes after 30
	/// seconds, but any other body stops the polling loop.
	/// </summary>
	IEnumerator IEConfirmReward(string fguid, int quantity, RewardService rewardService) {
		WWWForm form = new WWWForm();
		switch (rewardService) {
			case RewardService.Flurry:
				form.AddField("action", "confirmclaim");
				break;
			case RewardService.Tapjoy:
				form.AddField("action", "confirmclaim_tapjoy");
				break;
			case RewardService.AdColony:
				form.AddField("action", "confirmclaim_adcolony");
				break;
		}
		form.AddField("udid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("fguid", fguid);
		WWW newWWW = new WWW(Common.rewardURL, form);
		yield return newWWW;
		if (!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with confirming reward " + newWWW.error);
			GameManager.Gold -= quantity;
			GameManager.ForCheckGold -= quantity;
			TransactionLog.AddAction(TransactionAction.ConfirmRewardFail, quantity);
			PlayerData.SaveProfile(GameManager.ProfileID);
			yield return new WaitForSeconds(30);
			GameManager.CheckForReward(rewardService);
		}
		else if (newWWW.text != "OK") {
			Debug.Log("Error confirming reward+ " + newWWW.text);
		}
		else {
			Debug.Log("Reward received");
			yield return new WaitForSeconds(30);
			GameManager.CheckForReward(rewardService);
		}
	}
	
	//COMMIT TRANSACTION
	public static void CommitRealMoneyTransaction(string productStrings, int isFake) {
		staticScript.StartCoroutine(staticScript.IECommitRealMoneyTransaction(productStrings, isFake));
	}
	
	/// <summary>
	/// A non-zero isFake selects the fake-money action. Uncommitted product buys are cleared only
	/// on an exact "OK", so errors leave them queued.
	/// </summary>
	IEnumerator IECommitRealMoneyTransaction(string productStrings, int isFake) {
		WWWForm form = new WWWForm();
		if (isFake != 0) {
			form.AddField("action", "commitfakemoney");
		}
		else {
			form.AddField("action", "commitrealmoney");
		}
		form.AddField("udid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("productstrings", productStrings);
		WWW newWWW = new WWW(Common.transactionURL, form);
		yield return newWWW;
		if (!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with CommitRealMoneyTransaction " + newWWW.error); 
		}
		else if (newWWW.text == "OK") {
			PlayerData.ClearUnCommitedProductBuy();
		}
		else {
			Debug.Log("Commited fail: " + newWWW.text); 
		}
	}
	
	//COMMIT BUY
	public static void CommitBuy(string boughtString) {
		staticScript.StartCoroutine(staticScript.IECommitBuy(boughtString));
	}
	
	IEnumerator IECommitBuy(string boughtString) {
		WWWForm form = new WWWForm();
		form.AddField("action", "commitbuy");
		form.AddField("udid", SystemInfo.deviceUniqueIdentifier);
		// The OS field is always "android" here, whatever the running platform.
		form.AddField("deviceos", "android");
		form.AddField("boughtstring", boughtString);
		WWW newWWW = new WWW(Common.analysisURL, form);
		yield return newWWW;
		if (!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with commiting buy " + newWWW.error); 
		}
		else if (newWWW.text == "OK") {
			PlayerData.ClearUnCommitedUpgradeBuy();
		}
		else {
			Debug.Log("Commited fail: " + newWWW.text); 
		}
	}
	
	//PUSH NOTIFICATION AND CONTROL
	public static void InitPushNotificationAndControl() {
	}
	
	/// <summary>
	/// Fire-and-forget, like LogChartboost.
	/// </summary>
	public static void ChangeControl(int controlType) {
		WWWForm form = new WWWForm();
		form.AddField("controlType", controlType);
		WWW controlWWW = new WWW(Common.changeControlURL, form);
	}
	
	//COMMIT TRANSACTION ACTIVITIES
	public static void CommitTransactionActivities() {
		staticScript.StartCoroutine(staticScript.IECommitTransactionActivities());
	}
	
	/// <summary>
	/// Uploads the gold and screw logs with device, profile and platform tags; the reply is only
	/// written to the debug log.
	/// </summary>
	IEnumerator IECommitTransactionActivities() {
		WWWForm form = new WWWForm();
		form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("profileid", GameManager.ProfileID);
		form.AddField("version", GameManager.SubVersion);
		if (Application.platform == RuntimePlatform.Android) {
			form.AddField("deviceos", "ANDROID");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			form.AddField("deviceos", "IOS");
		}
		else {
			form.AddField("deviceos", "TEST");
		}
		form.AddField("goldlog", TransactionLog.AllGoldTransactionLog);
		form.AddField("screwlog", TransactionLog.AllScrewTransactionLog);
		WWW newWWW = new WWW(Common.transactionLogURL, form);
		yield return newWWW;
		Debug.Log("dasklhdasjkd " + newWWW.error);
	}
	
	public static void CommitAllLogs(string allLogsString) {
		staticScript.StartCoroutine(staticScript.IECommitAllLogs(allLogsString));
	}
	
	IEnumerator IECommitAllLogs(string allLogsString) {
		Debug.Log(allLogsString);
		WWWForm form = new WWWForm();
		form.AddField("all_log_string", allLogsString);
		if (Application.platform == RuntimePlatform.Android) {
			form.AddField("deviceos", "ANDROID");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			form.AddField("deviceos", "IOS");
		}
		else {
			form.AddField("deviceos", "TEST");
		}
		form.AddField("version", GameManager.SubVersion);
		WWW userLogWWW = new WWW(Common.userLogURL, form);
		yield return userLogWWW;
		// Both a network error and a body without "OK" queue the string for resending. Entries are
		// joined with ",,,", so a stored "A" plus a new "B" becomes "A,,,B". This check uses
		// Contains, unlike the exact "OK" match used elsewhere.
		if (!string.IsNullOrEmpty(userLogWWW.error)) {
			Debug.Log(userLogWWW.error);
			string oldLog = PlayerPrefs.GetString("recommitlogs");
			if (!string.IsNullOrEmpty(oldLog)) {
				PlayerPrefs.SetString("recommitlogs", oldLog + ",,," + allLogsString);
			}
			else {
				PlayerPrefs.SetString("recommitlogs", allLogsString);
			}
		}
		else if (!userLogWWW.text.Contains("OK")) {
			Debug.Log(userLogWWW.text);
			string oldLog = PlayerPrefs.GetString("recommitlogs");
			if (!string.IsNullOrEmpty(oldLog)) {
				PlayerPrefs.SetString("recommitlogs", oldLog + ",,," + allLogsString);
			}
			else {
				PlayerPrefs.SetString("recommitlogs", allLogsString);
			}
		}
	}

	//VERIFY GOOGLE PAY
	public static void VerifyPurchaseComplete(string signature, string deviceID, string purchaseData) {
		// With no connection nothing is sent or saved; the caller gets no signal.
		if (GameManager.CheckInternetConnection()) {
			staticScript.StartCoroutine(staticScript._VerifyPurchaseComplete(signature, deviceID, purchaseData));
		}
	}
	
	IEnumerator _VerifyPurchaseComplete(string signature, string deviceID, string purchaseData) {
		// The waiting purchase is saved before the request, so it stays pending if the app stops
		// mid-request.
		GameManager.IsContinueVerify = false;
		PlayerData.SaveWaitingVerifyPurchase(1, purchaseData);
		// The counter starts at 0 on the first call and is incremented on each later call. The
		// server receives it as "tokentimes", and CheckStringVerifyPurchase expects a reply built
		// from that same count.
		if (PlayerPrefs.HasKey("makeTokenNumber")) {
			int _tokenNo = PlayerPrefs.GetInt("makeTokenNumber");
			_tokenNo++;
			PlayerPrefs.SetInt("makeTokenNumber", _tokenNo);
		} else {
			PlayerPrefs.SetInt("makeTokenNumber", 0);
		}
		
		Debug.Log("VerifyPurchaseComplete");
		WWWForm form = new WWWForm();
		form.AddField("action", "new");
		form.AddField("signature", signature);
		form.AddField("deviceid", deviceID);
		form.AddField("tokentimes", PlayerPrefs.GetInt("makeTokenNumber"));
		form.AddField("purchasedata", purchaseData);
		WWW verifyWWW = new WWW(Common.verifyPurchaseURL, form);	
		yield return verifyWWW;
		if (!string.IsNullOrEmpty(verifyWWW.error)) {
			Debug.Log("ERROR php: " + verifyWWW.error);
		} else {
			// Both branches consume the product and start the confirm step; the only difference is
			// that a failed check sets isFakePurchase.
			if (CheckStringVerifyPurchase(verifyWWW.text)) {
				Debug.Log("Verify Success: " + verifyWWW.text);
				// purchaseData is the purchase JSON; its productId is what gets consumed.
				GooglePurchase purchaseObj = new GooglePurchase(purchaseData.dictionaryFromJson() as Dictionary<string, object>);
				GoogleIAB.consumeProduct(purchaseObj.productId);
				ConfirmVerifyPurchase(deviceID);
			} else {
				Debug.Log("Verify Fail: " + verifyWWW.text);
				GameManager.isFakePurchase = true;
				GooglePurchase purchaseObj = new GooglePurchase(purchaseData.dictionaryFromJson() as Dictionary<string, object>);
				GoogleIAB.consumeProduct(purchaseObj.productId);
				ConfirmVerifyPurchase(deviceID);
			}
		}
	}
	
	public static void ContinueVerifyPurchase(string deviceID, string purchaseData) {
		if (GameManager.CheckInternetConnection()) {
			staticScript.StartCoroutine(staticScript._ContinueVerifyPurchase(deviceID, purchaseData));
		}
	}
	
	/// <summary>
	/// Same as the verify step but with action "continue". It sets IsContinueVerify instead of
	/// saving a waiting purchase, and it also advances the token counter.
	/// </summary>
	IEnumerator _ContinueVerifyPurchase(string deviceID, string purchaseData) {
		GameManager.IsContinueVerify = true;
		if (PlayerPrefs.HasKey("makeTokenNumber")) {
			int _tokenNo = PlayerPrefs.GetInt("makeTokenNumber");
			_tokenNo++;
			PlayerPrefs.SetInt("makeTokenNumber", _tokenNo);
		} else {
			PlayerPrefs.SetInt("makeTokenNumber", 0);
		}
		
		Debug.Log("ContinueVerifyPurchase");
		WWWForm form = new WWWForm();
		form.AddField("action", "continue");
		form.AddField("purchasedata", purchaseData);
		form.AddField("tokentimes", PlayerPrefs.GetInt("makeTokenNumber"));
		form.AddField("deviceid", deviceID);
		WWW verifyWWW = new WWW(Common.verifyPurchaseURL, form);
		yield return verifyWWW;
		if (!string.IsNullOrEmpty(verifyWWW.error)) {
			Debug.Log("ERROR php: " + verifyWWW.error);
		} else {
			if (CheckStringVerifyPurchase(verifyWWW.text)) {
				Debug.Log("Verify Successfully: " + verifyWWW.text);
				GooglePurchase purchaseObj = new GooglePurchase(purchaseData.dictionaryFromJson() as Dictionary<string, object>);
				GoogleIAB.consumeProduct(purchaseObj.productId);
				ConfirmVerifyPurchase(deviceID);
			} else {
				Debug.Log("Verify Fail: " + verifyWWW.text);
				GameManager.isFakePurchase = true;
				GooglePurchase purchaseObj = new GooglePurchase(purchaseData.dictionaryFromJson() as Dictionary<string, object>);
				GoogleIAB.consumeProduct(purchaseObj.productId);
				ConfirmVerifyPurchase(deviceID);
			}
		}
	}
	
	public static void ConfirmVerifyPurchase(string deviceID) {
		if (GameManager.CheckInternetConnection()) {
			staticScript.StartCoroutine(staticScript._ConfirmVerifyPurchase(deviceID));
		}
	}
	
	IEnumerator _ConfirmVerifyPurchase(string deviceID) {
		// The flag is set before the request and reset to 0 only on a reply containing "OK". A
		// body without "OK" retries every 15 seconds with no limit. A network error does not retry
		// and leaves the flag at 1.
		PlayerData.SaveConfirmVerifyPurchase(1);
		
		Debug.Log("ConfirmVerifyPurchase");
		WWWForm form = new WWWForm();
		form.AddField("action", "confirm");
		form.AddField("deviceid", deviceID);
		WWW verifyWWW = new WWW(Common.verifyPurchaseURL, form);	
		yield return verifyWWW;
		if (!string.IsNullOrEmpty(verifyWWW.error)) {
			Debug.Log("ERROR php: " + verifyWWW.error);
		} else {
			if (!verifyWWW.text.Contains("OK")) {
				Debug.Log("Confirm Fails");
				yield return new WaitForSeconds(15);
				ConfirmVerifyPurchase(deviceID);
			} else {
				Debug.Log("Confirm Success");
				PlayerData.SaveConfirmVerifyPurchase(0);
			}
		}
	}
	
	public static void ClearVerifyPurchase(string deviceID) {
		if (GameManager.CheckInternetConnection()) {
			staticScript.StartCoroutine(staticScript._ClearVerifyPurchase(deviceID));
		}
	}
	
	/// <summary>
	/// Retries every 15 seconds on a body without "OK". On success it deletes the token counter, so
	/// the next verify starts the chain again at 0.
	/// </summary>
	IEnumerator _ClearVerifyPurchase(string deviceID) {
		Debug.Log("ClearVerifyPurchase");
		WWWForm form = new WWWForm();
		form.AddField("action", "clear");
		form.AddField("deviceid", deviceID);
		WWW verifyWWW = new WWW(Common.verifyPurchaseURL, form);
		yield return verifyWWW;
		if (!string.IsNullOrEmpty(verifyWWW.error)) {
			Debug.Log("ERROR Verify php: " + verifyWWW.error);
		} else {
			if (!verifyWWW.text.Contains("OK")) {	
				Debug.Log("Clear Fails");
				yield return new WaitForSeconds(15);
				ClearVerifyPurchase(deviceID);
			} else {
				Debug.Log("Clear Success");
				PlayerPrefs.SetInt("FirstStartGame", 0);
				PlayerPrefs.DeleteKey("makeTokenNumber");
			}
		}
	}
	
	/// <summary>
	/// Reads the counter when the reply arrives. The expected reply is the MD5 of the chained token
	/// plus the fixed salt and "OK", and it must match exactly.
	/// </summary>
	bool CheckStringVerifyPurchase(string stringVerifyPurchase) {
		int _x = 0;
		if (PlayerPrefs.HasKey("makeTokenNumber")) {			
			_x = PlayerPrefs.GetInt("makeTokenNumber");	
		}	 
		string _tryToken = EncryptedPlayerPrefs.Md5(GenerateVerifyPurchaseToken(_x) + "<VERIFY_PURCHASE_SALT>OK");
		
		if (_tryToken == stringVerifyPurchase) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Hashes the device id once per step with the fixed salt appended: a count of 0 returns the
	/// raw id, and 2 gives Md5(Md5(id + salt) + salt).
	/// </summary>
	string GenerateVerifyPurchaseToken(int makeTokenNumber) {
		string _tokenSeed = SystemInfo.deviceUniqueIdentifier;
		for (int i = 0; i < makeTokenNumber; ++i) {
			_tokenSeed = EncryptedPlayerPrefs.Md5(_tokenSeed + "<VERIFY_PURCHASE_SALT>");
		}
		return _tokenSeed;
	}
}
