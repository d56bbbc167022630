/// <summary>
/// Stage loader with no changes of its own to BaseStageSceneLoader's preloading.
/// </summary>
public class DownStageSceneLoader : BaseStageSceneLoader
{
	public DownStageSceneLoader()
	{
	}
}
