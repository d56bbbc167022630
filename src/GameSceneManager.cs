/*
 * Scene manager that registers the main, classic, prop, down-stage and step-stage scenes after
 * base initialization.
 */
using WXlsx;

public class GameSceneManager : WSceneManager
{
    public GameSceneManager()
    {   
    }

    public override void Initialize()
    {
        base.Initialize();

        AddLogic<MainScene>();
        AddLogic<ClassicScene>();
        AddLogic<PropScene>();
        AddLogic<DownStageScene>();
        AddLogic<StepStageScene>();
    }
}
