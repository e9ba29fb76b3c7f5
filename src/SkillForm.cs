// Sent over the network as one digit.
public enum SkillForm
{
	Normal = 0,
	Drop = 1,
	Homing = 2,
	Global = 3
}
