/// <summary>
/// Reward services with fixed values: Flurry 0, Tapjoy 1, AdColony 2.
/// </summary>
public enum RewardService
{
	Flurry = 0,
	Tapjoy = 1,
	AdColony = 2
}
