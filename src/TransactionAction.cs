// The names are written into the uploaded logs.
public enum TransactionAction
{
	BuyTank,
	ConfirmRewardFail,
	ConvertScrewToGold,
	EndMatch,
	FinishAchievement,
	InAppPurchaseAndroid,
	InAppPurchaseIOS,
	RewardAC,
	RewardFlurry,
	RewardGP,
	RewardPumpkin,
	RewardTapjoy
}
