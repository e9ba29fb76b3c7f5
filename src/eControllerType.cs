// Control codes: 0 = buttons, 1 = tilt, 2 = touch left/right.
public enum eControllerType
{
	DOUBLE = 0,
	BOUNCE = 1,
	SINGLE = 2
}
