/// <summary>
/// Seven modifier box kinds valued 0 to 6; random is the default.
/// </summary>
public enum ModifierBoxType
{
	random = 0,
	fake = 1,
	nitro = 2,
	gun = 3,
	drop = 4,
	homing = 5,
	_global = 6
}
