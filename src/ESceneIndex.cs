/// <summary>
/// Scene indices; OpeningScreen, index 0, is the only listed scene.
/// </summary>
public enum ESceneIndex
{
	OpeningScreen = 0
}
