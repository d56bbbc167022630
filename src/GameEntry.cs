using UnityEngine;
using XFramework;

/// <summary>
/// The start the engine calls: registers the game's managers and machine, runs the launch loader,
/// then loads the main scene and opens the home panel.
/// </summary>
public class GameEntry : WEntry
{
    protected override void Awake()
    {
        base.Awake();
        ClientConfig.LANGUAGE = Application.systemLanguage;
        XSingleton<RecordMgr>.Instance.Create();
        // The project's layer collision matrix: balls pass the bottom wall to the fail line, and
        // falling picked-up balls meet neither blocks nor props.
        Physics2D.IgnoreLayerCollision(MyDefine.LayerBall, MyDefine.LayerDownWall);
        Physics2D.IgnoreLayerCollision(MyDefine.LayerBallPre, MyDefine.LayerDownWall);
        Physics2D.IgnoreLayerCollision(MyDefine.LayerBallPre, MyDefine.LayerBlock);
        Physics2D.IgnoreLayerCollision(MyDefine.LayerBallPre, MyDefine.LayerBallProp);
        AddManager<GamePoolManager>();
        AddManager<GameSceneLoaderManager>();
        AddManager<GameSceneManager>();
        AddManager<GameUIManager>();
        AddManager<GameMsgHandkeManager>();
        AddManager<WAudioManager>();
        AddManager<WCallBackManager>();
        SetGameMachine<GameMachine>();
    }

    void Start()
    {
        gameMachine.Enter<WLoadingState>(new LoadingStateArgs(GetLogic<LaunchLoader>(), null, null, null, launched =>
        {
            gameMachine.Enter<WLoadingState>(new LoadingStateArgs(GetLogic<MainSceneLoader>(), new object[] { GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID }, typeof(GamingState), null, loaded =>
            {
                GetManager<GameUIManager>().OpenPanel<HomePanel>();
            }));
        }));
    }
}
