/*
 * Base panel for the game's UI. DoStart caches the prefab's RectTransform. When a close uncovers
 * HomePanel or OverPanel, it restarts that panel's icon. On Android, the Escape key is sent to
 * OnPressBack only for the panel on top.
 */
using UnityEngine;
using XFramework;

public class CPanel : WPanel
{
    /// <summary>
    /// 动画器
    /// </summary>
    private Animator _animator_panel;

    /// <summary>
    /// panel对应的预制件的RectTransform组件缓存
    /// </summary>
    private RectTransform _myRectTf;

    /// <summary>
    /// Every subclass passes int.MinValue and false to the WPanel base.
    /// </summary>
    public CPanel(string prefabName) : base(prefabName, int.MinValue, false) { }

    /// <summary>
    /// 动画器
    /// </summary>
    public Animator aimator_panel { get { return _animator_panel; } }

    /// <summary>
    /// panel对应的预制件的RectTransform组件
    /// </summary>
    public RectTransform myRectTf { get { return _myRectTf; } }

    public override void DoStart()
    {
        base.DoStart();
        _myRectTf = this.GetComponentInNode<RectTransform>(prefabName);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
    }

    public override void Close(bool direct = false)
    {
        base.Close(direct);
    }

    protected override void Closed()
    {
        base.Closed();
        //关闭之后，如果上一个界面是HomePanel，则启（继续）播放HomePanel的Icon上下动画
        if (WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop<HomePanel>() && !(this is HomePanel))
        {
            WEntry.instance.GetManager<GameUIManager>().GetPanel<HomePanel>().ShowIcon();
        }
        if (WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop<OverPanel>() && !(this is OverPanel))
        {
            WEntry.instance.GetManager<GameUIManager>().GetPanel<OverPanel>().ShowIcon();
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        //如果该界面在最顶上，并且接受到了Android的返回按键，则响应
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop(this))
        {
            OnPressBack();
        }
    }

    /// <summary>
    /// 收到返回事件按钮后
    /// </summary>
    protected virtual void OnPressBack()
    {
        // The default only logs; subclasses override it to act on the key.
        Debug.Log("响应返回事件按钮的panel是 " + prefabName);
    }
}
