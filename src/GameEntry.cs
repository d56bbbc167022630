using UnityEngine;

/// <summary>
/// The start the engine calls: registers the game's managers and machine, runs the launch loader,
/// then loads the main scene and opens the home panel.
/// </summary>
public class GameEntry : WEntry
{
    protected override void Awake()
    {
        base.Awake();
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
