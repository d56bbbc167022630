using System;
using UnityEngine;
using WXlsx.Logic;

/// <summary>
/// What WLoadingState loads: the loader and its Enter arguments (a scene loader takes
/// { WScene scene, int sceneKey }; a loader without a scene, such as the launch loader, takes any),
/// the state to enter afterwards (null keeps none) with its arguments, and the callback.
/// </summary>
public class LoadingStateArgs
{
    private readonly WMultBatchLoader _loader;
    private readonly object[] _loaderArgs;
    private readonly Type _nextState;
    private readonly object[] _nextStateArgs;
    private readonly Action<bool> _onLoaded;

    public LoadingStateArgs(WMultBatchLoader loader, object[] loaderArgs, Type nextState, object[] nextStateArgs, Action<bool> onLoaded)
    {
        _loader = loader;
        _loaderArgs = loaderArgs ?? new object[0];
        _nextState = nextState;
        _nextStateArgs = nextStateArgs ?? new object[0];
        _onLoaded = onLoaded;
    }

    public WMultBatchLoader loader
    {
        get { return _loader; }
    }

    public object[] loaderArgs
    {
        get { return _loaderArgs; }
    }

    /// <summary>
    /// The scene to switch to: the first loader argument when it is a scene, else null.
    /// </summary>
    public WScene scene
    {
        get { return _loaderArgs.Length > 0 ? _loaderArgs[0] as WScene : null; }
    }

    public Type nextState
    {
        get { return _nextState; }
    }

    public object[] nextStateArgs
    {
        get { return _nextStateArgs; }
    }

    public Action<bool> onLoaded
    {
        get { return _onLoaded; }
    }
}

/// <summary>
/// Enter(LoadingStateArgs) only records the request; the work starts on the machine's next update,
/// after the caller has returned. Then: show WLoadingPanel, clean the current scene (when a scene
/// is given), run the loader one batch per frame, hide the panel, enter the new scene, enter the
/// next state and call back with the result.
/// </summary>
public class WLoadingState : WGameState
{
    private LoadingStateArgs _args;
    private bool _started = false;

    public WLoadingState(WGameMachine machine) : base(machine)
    {
    }

    public override void Enter(params object[] args)
    {
        base.Enter(args);
        _args = args != null && args.Length > 0 ? args[0] as LoadingStateArgs : null;
        _started = false;
        if (_args == null)
        {
            Debug.LogError("WLoadingState 需要 LoadingStateArgs");
            phase = EStatePhase.Complete;
        }
    }

    public override void Exit()
    {
        _args = null;
        _started = false;
        base.Exit();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_args == null || phase != EStatePhase.Doing)
        {
            return;
        }

        WMultBatchLoader loader = _args.loader;
        WUIManager uiManager = WEntry.instance.GetManager<WUIManager>();
        if (!_started)
        {
            _started = true;
            uiManager.OpenPanel<WLoadingPanel>(true);
            SetProgress(0);
            if (_args.scene != null)
            {
                WEntry.instance.GetManager<WSceneManager>().ExitScene();
            }
            if (loader != null && !loader.Enter(_args.loaderArgs))
            {
                Debug.LogError("加载失败: " + loader.GetType());
                Finish(false);
            }
            return;
        }

        if (loader != null && loader.state == EWMultBatchLoaderState.Loading)
        {
            loader.DoUpdate();
            SetProgress(loader.progress);
        }
        if (loader == null || loader.state != EWMultBatchLoaderState.Loading)
        {
            Finish(true);
        }
    }

    private void SetProgress(float progress)
    {
        WLoadingPanel panel = WEntry.instance.GetManager<WUIManager>().GetPanel<WLoadingPanel>();
        if (panel != null)
        {
            panel.SetProgress(progress);
        }
    }

    /// <summary>
    /// The callback runs last, so it may enter another loading state.
    /// </summary>
    private void Finish(bool result)
    {
        LoadingStateArgs args = _args;
        _args = null;
        phase = EStatePhase.Complete;

        WEntry.instance.GetManager<WUIManager>().ClosePanel<WLoadingPanel>(true);
        if (result && args.scene != null)
        {
            result = WEntry.instance.GetManager<WSceneManager>().EnterScene(args.scene, args.loader as WSceneLoader);
        }
        if (args.nextState != null)
        {
            machine.Enter(args.nextState, args.nextStateArgs);
        }
        if (args.onLoaded != null)
        {
            args.onLoaded(result);
        }
    }
}
