/// <summary>
/// ENVIRONMENT_LAYER is a compile-time constant, always equal to Common.layerRoad.
/// </summary>
public class LoadingManager
{
	public const int ENVIRONMENT_LAYER = Common.layerRoad;
}
