using UnityEngine.UI;

/// <summary>
/// Shown by WLoadingState while a loader runs; shows the progress in Text_progress.
/// </summary>
public class WLoadingPanel : WPanel
{
    private Text _text_progress;

    public WLoadingPanel() : base("loading_panel", int.MinValue, false)
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_progress = GetComponentInNode<Text>("Text_progress");
    }

    /// <summary>
    /// progress from 0 to 1, shown as a percentage.
    /// </summary>
    public void SetProgress(float progress)
    {
        if (_text_progress != null)
        {
            _text_progress.text = UnityEngine.Mathf.RoundToInt(progress * 100) + "%";
        }
    }
}

/// <summary>
/// Panel of the asset cache check (prefab verify_cache_panel). The assets ship with the program,
/// so there is no remote cache to verify; it is registered and preloaded like every panel.
/// </summary>
public class WVerifyCachePanel : WPanel
{
    public WVerifyCachePanel() : base("verify_cache_panel", int.MinValue, false)
    {
    }
}
