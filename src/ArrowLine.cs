using UnityEngine;

/// <summary>
/// The aim line: a LineRenderer on the loaded model, drawn in world space from the entity's
/// position along the aim angle.
/// </summary>
public class ArrowLine : WEntity
{
    private const string ResPath = "bundle_resources/assets/wmodels/arrow_line.prefab.bundle";
    private LineRenderer _lineRenderer;

    public ArrowLine(int key, GamingScene scene)
        : base(WEntry.instance.GetLogic<WEntityPool>())
    {
        transform.gameObject.name = "ArrowLine_" + key;
        LoadGameObject(ResPath);
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            loadGameobject.transform.localPosition = Vector3.zero;
            _lineRenderer = loadGameobject.GetComponent<LineRenderer>();
            if (_lineRenderer != null)
            {
                _lineRenderer.useWorldSpace = true;
                _lineRenderer.positionCount = 2;
            }
        }
    }

    protected override void CleanGameObject()
    {
        _lineRenderer = null;
        base.CleanGameObject();
    }

    /// <summary>
    /// Points the line at angleDeg (from +x) from the entity's position; its length is
    /// viewHeight scaled by rate (0..1).
    /// </summary>
    public void ShowMySelf(float angleDeg, float viewHeight, float rate)
    {
        if (_lineRenderer == null)
        {
            return;
        }
        float rad = angleDeg * Mathf.Deg2Rad;
        Vector3 start = transform.position;
        Vector3 end = start + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * (viewHeight * rate);
        _lineRenderer.SetPosition(0, start);
        _lineRenderer.SetPosition(1, end);
    }
}
