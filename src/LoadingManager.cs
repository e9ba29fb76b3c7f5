public class LoadingManager
{
	// The road layer (Common.layerRoad).
	public const int ENVIRONMENT_LAYER = 12;
}
