/// <summary>
/// Player, value 0, is the sole member, so default(OwnerSide) is Player.
/// </summary>
public enum OwnerSide
{
	Player = 0
}
