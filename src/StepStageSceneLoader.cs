/// <summary>
/// Stage loader that takes BaseStageSceneLoader's preloading as is.
/// </summary>
public class StepStageSceneLoader : BaseStageSceneLoader
{
    public StepStageSceneLoader() 
    {
    }
}
