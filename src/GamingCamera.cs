using UnityEngine;

/// <summary>
/// Orthographic camera of a game scene. The play field (view_Rect, world units, centred on the
/// origin) is horizontallMaxNum by vertictallMaxNum blocks of the scene row's blockSize; the camera
/// is sized so the field and its side gaps fill the screen width.
/// </summary>
public class GamingCamera : WCamera
{
    /// <summary>
    /// Used when the scene row has no field (the main scene).
    /// </summary>
    private const float DefaultOrthographicSize = 5f;
    private Transform _transform;
    private Camera _camera;
    private Rect _viewRect;
    private float _pixel2WorldUnit;
    private int _horizontallMaxNum;
    private int _verticalMaxNum;

    public GamingCamera(GameScene scene)
    {
        SceneRowData rowData = scene.sceneLoader.sceneRowData;
        _horizontallMaxNum = rowData.horizontallMaxNum;
        _verticalMaxNum = rowData.vertictallMaxNum;
        float width = _horizontallMaxNum * rowData.blockSize.x;
        float height = _verticalMaxNum * rowData.blockSize.y;
        _viewRect = new Rect(-width / 2, -height / 2, width, height);

        _transform = new GameObject("GamingCamera").transform;
        _camera = new GameObject("Camera").AddComponent<Camera>();
        _camera.transform.SetParent(_transform);
        _camera.transform.localPosition = new Vector3(0, 0, -10);
        _camera.orthographic = true;
        // Fits the width (field plus a side gap each side); a field taller than that fits its height.
        float aspect = (float)Screen.width / Screen.height;
        float size = Mathf.Max((width / 2 + rowData.sideGap) / aspect, height / 2 + rowData.sideGap);
        _camera.orthographicSize = width > 0 && height > 0 ? size : DefaultOrthographicSize;
        _pixel2WorldUnit = Screen.height / (2 * _camera.orthographicSize);
    }

    public Transform transform
    {
        get { return _transform; }
    }

    public Camera camera
    {
        get { return _camera; }
    }

    /// <summary>
    /// The play field in world units.
    /// </summary>
    public Rect view_Rect
    {
        get { return _viewRect; }
    }

    /// <summary>
    /// Screen pixels per world unit, so a world size times this is its size on screen.
    /// </summary>
    public float pixel2WorldUnit
    {
        get { return _pixel2WorldUnit; }
    }

    public int horizontallMaxNum
    {
        get { return _horizontallMaxNum; }
    }

    public int verticalMaxNum
    {
        get { return _verticalMaxNum; }
    }

    public override void DoClean()
    {
        if (_transform != null)
        {
            Object.Destroy(_transform.gameObject);
            _transform = null;
            _camera = null;
        }
        base.DoClean();
    }
}
