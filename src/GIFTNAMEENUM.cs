/// <summary>
/// Gift kinds with fixed values: Star is 0, TankRun is 1.
/// </summary>
public enum GIFTNAMEENUM
{
	Star = 0,
	TankRun = 1
}
