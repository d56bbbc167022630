/// <summary>
/// Base of everything the framework drives: managers, pools, scenes, loaders, panels and entities.
/// </summary>
public abstract class WLogic
{
    private bool _isDestroyed = false;

    public bool isDestroyed
    {
        get { return _isDestroyed; }
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void DoFixedUpdate()
    {
    }

    public virtual void DoLateUpdate()
    {
    }

    public virtual void DoOnGUI()
    {
    }

    /// <summary>
    /// Releases what the logic holds; it may run more than once.
    /// </summary>
    public virtual void DoClean()
    {
    }

    /// <summary>
    /// Runs DoClean once and marks the logic destroyed; later calls do nothing.
    /// </summary>
    public virtual void DoDestroy()
    {
        if (_isDestroyed)
        {
            return;
        }
        DoClean();
        _isDestroyed = true;
    }
}
