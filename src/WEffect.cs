using UnityEngine;

/// <summary>
/// An effect from its EffectSheetData row: an empty root (made at once, so it can be placed) with
/// the row's prefab under it. The owner ticks it; the prefab shows after delayTime and the effect
/// destroys itself lastTime later (originTime, the prefab's own length, when lastTime is 0).
/// </summary>
public class WEffect : WLogic
{
    private GameObject _root;
    private readonly Transform _transform;
    private GameObject _effectObject;
    private readonly string _resPath;
    private readonly float _delayTime;
    private readonly float _lifeTime;
    private float _time = 0;

    public WEffect(int effectKey)
    {
        _root = WEntry.instance.GetLogic<WGameObjectPool>().Spawn(string.Empty);
        _root.name = "WEffect_" + effectKey;
        _transform = _root.transform;

        EffectRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>().GetRowData(effectKey);
        if (rowData == null)
        {
            return;
        }
        _resPath = rowData.resPath;
        _delayTime = Mathf.Max(0, rowData.delayTime);
        _lifeTime = _delayTime + (rowData.lastTime > 0 ? rowData.lastTime : Mathf.Max(0, rowData.originTime));
        _effectObject = WEntry.instance.GetLogic<WEffectPool>().Spawn(_resPath);
        if (_effectObject != null)
        {
            _effectObject.transform.SetParent(_transform, false);
            _effectObject.transform.localPosition = Vector3.zero;
            _effectObject.SetActive(_delayTime <= 0);
        }
    }

    public Transform transform
    {
        get { return _transform; }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (isDestroyed)
        {
            return;
        }
        _time += Time.deltaTime;
        if (_effectObject != null && !_effectObject.activeSelf && _time >= _delayTime)
        {
            _effectObject.SetActive(true);
        }
        if (_time >= _lifeTime)
        {
            DoDestroy();
        }
    }

    public override void DoClean()
    {
        base.DoClean();
        if (_effectObject != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Recycle(_resPath, _effectObject);
            _effectObject = null;
        }
        if (_root != null)
        {
            WEntry.instance.GetLogic<WGameObjectPool>().Recycle(string.Empty, _root);
            _root = null;
        }
    }
}
