/// <summary>
/// Scene loader manager that, after base setup, registers the launch loader and five scene loaders.
/// </summary>
public class GameSceneLoaderManager : WSceneLoaderManager
{
    public GameSceneLoaderManager()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        AddLogic<LaunchLoader>();
        AddLogic<MainSceneLoader>();
        AddLogic<ClassicSceneLoader>();
        AddLogic<PropSceneLoader>();
        AddLogic<DownStageSceneLoader>();
        AddLogic<StepStageSceneLoader>();
    }
}
