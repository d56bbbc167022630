using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the UI canvas (720x1280, screen space through its own UI camera) and the panels: opening
/// and closing with callbacks after they finish, the stack of open panels, and the ticks of open
/// panels and live pooled UI components.
/// </summary>
public class WUIManager : WManager
{
    public const float DESIGN_WIDTH = 720;
    public const float DESIGN_HEIGHT = 1280;

    private Canvas _canvas;
    private Camera _camera;
    private readonly List<WPanel> _panelStack = new List<WPanel>();
    private readonly List<WPoolUIComponent> _components = new List<WPoolUIComponent>();

    public Canvas canvas
    {
        get { return _canvas; }
    }

    public Camera camera
    {
        get { return _camera; }
    }

    public override void Initialize()
    {
        base.Initialize();

        GameObject cameraObject = new GameObject("UICamera");
        cameraObject.layer = WDefine.Layer_UI;
        _camera = cameraObject.AddComponent<Camera>();
        _camera.orthographic = true;
        _camera.orthographicSize = DESIGN_HEIGHT / 2;
        _camera.cullingMask = 1 << WDefine.Layer_UI;
        _camera.transform.position = new Vector3(0, 0, -100);

        GameObject canvasObject = new GameObject("UICanvas");
        canvasObject.layer = WDefine.Layer_UI;
        RectTransform canvasRectTf = canvasObject.AddComponent<RectTransform>();
        canvasRectTf.sizeDelta = new Vector2(DESIGN_WIDTH, DESIGN_HEIGHT);
        _canvas = canvasObject.AddComponent<Canvas>();
        _canvas.renderMode = RenderMode.ScreenSpaceCamera;
        _canvas.worldCamera = _camera;
        CanvasScaler scaler = canvasObject.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(DESIGN_WIDTH, DESIGN_HEIGHT);
    }

    /// <summary>
    /// The bundle path of a UI asset, e.g. ("home_panel", Panel) gives
    /// bundle_resources/assets/wpanels/home_panel.prefab.bundle.
    /// </summary>
    public string GetUIAssetShortPath(string assetName, UIAssetType type)
    {
        string root;
        string extension = ".prefab";
        switch (type)
        {
            case UIAssetType.Panel:
                root = WDefine.panel_prefab_root;
                break;
            case UIAssetType.Component:
                root = WDefine.component_prefab_root;
                break;
            case UIAssetType.Atlas:
                root = WDefine.atlas_prefab_root;
                break;
            case UIAssetType.UIEffect:
                root = WDefine.two_d_effect_prefab_root;
                break;
            case UIAssetType.Texture:
                root = WDefine.two_d_texture_root;
                extension = ".png";
                break;
            default:
                Debug.LogError("不支持的UI资源类型: " + type);
                return string.Empty;
        }
        return WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + (root + "/" + assetName + extension).ToLower() + WDefine.BUNDLE_SUFFIX;
    }

    /// <summary>
    /// Loads the panel on its first open, puts it on top of the stack, runs Open(direct, args) and
    /// Opened, then calls onOpened.
    /// </summary>
    public void OpenPanel<T>(bool direct = false, Action<WPanel> onOpened = null, params object[] args) where T : WPanel
    {
        OpenPanel(typeof(T), direct, onOpened, args);
    }

    public void OpenPanel(Type panelType, bool direct = false, Action<WPanel> onOpened = null, params object[] args)
    {
        WPanel panel = GetLogic(panelType) as WPanel;
        if (panel == null)
        {
            Debug.LogError("未注册的面板: " + panelType);
            return;
        }
        if (!panel.Load(_canvas.transform))
        {
            return;
        }
        _panelStack.Remove(panel);
        _panelStack.Add(panel);
        panel.BeginOpen();
        panel.Open(direct, args ?? new object[0]);
        panel.FinishOpen();
        if (onOpened != null)
        {
            onOpened(panel);
        }
    }

    public void ClosePanel<T>(bool direct = false, Action<WPanel> onClosed = null) where T : WPanel
    {
        ClosePanel(typeof(T), direct, onClosed);
    }

    /// <summary>
    /// Takes the panel off the stack, runs Close(direct) and Closed, then calls onClosed. A panel
    /// that is not open is left alone, and onClosed is still called.
    /// </summary>
    public void ClosePanel(Type panelType, bool direct = false, Action<WPanel> onClosed = null)
    {
        WPanel panel = GetLogic(panelType) as WPanel;
        if (panel == null)
        {
            Debug.LogError("未注册的面板: " + panelType);
            return;
        }
        if (_panelStack.Remove(panel))
        {
            panel.Close(direct);
            panel.FinishClose();
        }
        if (onClosed != null)
        {
            onClosed(panel);
        }
    }

    public T GetPanel<T>() where T : WPanel
    {
        return GetLogic<T>();
    }

    /// <summary>
    /// Whether the top-most open panel is a T.
    /// </summary>
    public bool IsPanelOnTop<T>() where T : WPanel
    {
        return _panelStack.Count > 0 && _panelStack[_panelStack.Count - 1] is T;
    }

    public bool IsPanelOnTop(WPanel panel)
    {
        return _panelStack.Count > 0 && _panelStack[_panelStack.Count - 1] == panel;
    }

    /// <summary>
    /// Ticked from now on until it is destroyed; called by WPoolUIComponent.
    /// </summary>
    internal void AddComponent(WPoolUIComponent component)
    {
        _components.Add(component);
    }

    internal void RemoveComponent(WPoolUIComponent component)
    {
        _components.Remove(component);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        WPanel[] panels = _panelStack.ToArray();
        for (int i = 0; i < panels.Length; i++)
        {
            if (_panelStack.Contains(panels[i]))
            {
                panels[i].DoUpdate();
            }
        }
        WPoolUIComponent[] components = _components.ToArray();
        for (int i = 0; i < components.Length; i++)
        {
            if (!components[i].isDestroyed)
            {
                components[i].DoUpdate();
            }
        }
    }
}
