// Ailment ids, as the switch in Ailment selects its SpecifiedAilment.
public enum AilmentEnum
{
	Slippery = 1,
	Paralyze = 3,
	Stun = 3,
	MaximumSpeedOn = 5,
	MaximumSpeedOff = 6,
	CantHandling = 7,
	BeingLifted = 10
}
