/// <summary>
/// Main menu states 0 to 4; _continue is underscored since continue is a keyword.
/// </summary>
public enum MainMenuState
{
	main = 0,
	startgame = 1,
	_continue = 2,
	setting = 3,
	help = 4
}
