/// <summary>
/// Holds the registered scenes and the current one, and ticks the current scene every frame.
/// </summary>
public class WSceneManager : WManager
{
    private WScene _currentScene;

    public WScene currentScene
    {
        get { return _currentScene; }
    }

    /// <summary>
    /// Cleans the current scene and leaves no scene current.
    /// </summary>
    public void ExitScene()
    {
        WScene scene = _currentScene;
        _currentScene = null;
        if (scene != null)
        {
            scene.DoClean();
        }
    }

    /// <summary>
    /// Makes the scene current and enters it with its loader; on failure no scene is current.
    /// </summary>
    public bool EnterScene(WScene scene, WSceneLoader loader)
    {
        _currentScene = scene;
        if (!scene.Enter(loader))
        {
            _currentScene = null;
            return false;
        }
        return true;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_currentScene != null && !_currentScene.isDestroyed)
        {
            _currentScene.DoUpdate();
        }
    }

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        if (_currentScene != null && !_currentScene.isDestroyed)
        {
            _currentScene.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        if (_currentScene != null && !_currentScene.isDestroyed)
        {
            _currentScene.DoLateUpdate();
        }
    }

    public override void DoOnGUI()
    {
        base.DoOnGUI();
        if (_currentScene != null && !_currentScene.isDestroyed)
        {
            _currentScene.DoOnGUI();
        }
    }
}
