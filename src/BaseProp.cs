/*
 * Base for collectible props on the grid. It loads its sheet row's object on the ball-prop layer,
 * routes trigger contacts to OnTriggerEnter2D for subclasses, and pulses its size like blocks do.
 * UpdateState destroys the prop once _propExist is zero or below, or once _isTouch is set; both
 * fields are protected so derived classes can change them.
 */
using UnityEngine;

public abstract class BaseProp : BounceEntity
{
    protected BlockRowData _rowData;
    protected Trigger2DDivertor _trigger2DDivertor;
    protected int _entityType;
    protected int _propExist;
    protected bool _isTouch;

    private Vector2 _normalSize = Vector2.zero;
    protected int _scaleCount = -1;
    public BaseProp(int key, int row, int column, int entityType, GamingScene scene)
        : base(row, column, scene)
    {
        _entityType = entityType;
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>(string.Empty).GetRowData(key);
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath);
            // A deadLine of 0 or less gives 99.
            _propExist = _rowData.deadLine > 0 ? _rowData.deadLine : 99;
        }
    }
    public BlockRowData rowData
    {
        get { return _rowData; }
    }
    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            loadGameobject.layer = MyDefine.LayerBallProp;
            if (spriteRenderer != null)
            {
                _normalSize = spriteRenderer.size;
            }
            if (collider2D != null)
            {
                _trigger2DDivertor = collider2D.gameObject.AddComponent<Trigger2DDivertor>();
                _trigger2DDivertor.onTriggerEnter2D += OnTriggerEnter2D;
            }
        }
    }
    public override void DoUpdate()
    {
        base.DoUpdate();
        // Same pulse as blocks: 3 updates at 110%, then back to normal size and -1.
        if (_scaleCount > 0 && spriteRenderer != null)
        {
            _scaleCount--;
            if (_normalSize != Vector2.zero)
            {
                spriteRenderer.size = _normalSize * 1.1f;
            }
            if (_scaleCount == 0)
            {
                spriteRenderer.size = _normalSize;
                _scaleCount = -1;
            }
        }
    }
    /// <summary>
    /// Empty here; derived props override it to react when a ball enters the trigger.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D obj)
    {

    }
    public override void DoDestroy()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.size = _normalSize;
        }
        if (_trigger2DDivertor != null)
        {
            _trigger2DDivertor.onTriggerEnter2D -= OnTriggerEnter2D;
            MonoBehaviour.Destroy(_trigger2DDivertor);
            _trigger2DDivertor = null;
        }
        base.DoDestroy();
    }
    public override void SaveData(int key, int currentScore)
    {
        // Props are always saved with a number of 0, and their row is stored relative to
        // currentScore as for blocks.
        DataRecord.AutoSaveBlock(key, currentScore - row, column, _entityType, 0);
    }
    public override void UpdateState()
    {
        base.UpdateState();
        if (_propExist <= 0 || _isTouch)
        {
            DoDestroy();
        }
    }
}
