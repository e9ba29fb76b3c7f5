// Ailment ids passed straight to new Ailment(int).
public static class AilmentType
{
	public const int Exhausted = 7;
	public const int ReserveControl = 8;
}
