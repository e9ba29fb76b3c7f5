/// <summary>
/// Two AI states with fixed values; Visible (0) is the default.
/// </summary>
public enum AISTATE
{
	Visible = 0,
	Simulating = 1
}
