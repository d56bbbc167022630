/// <summary>
/// A game scene; scenes are registered once and reused, entered with the loader that loaded them
/// and cleaned (not destroyed) when another scene replaces them.
/// </summary>
public abstract class WScene : WLogic
{
    private WSceneLoader _sceneLoader;

    /// <summary>
    /// The loader of the last Enter; it stays set after DoClean, which may run more than once.
    /// </summary>
    public WSceneLoader sceneLoader
    {
        get { return _sceneLoader; }
    }

    public virtual bool Enter(WSceneLoader loader)
    {
        if (loader == null)
        {
            return false;
        }
        _sceneLoader = loader;
        return true;
    }
}
