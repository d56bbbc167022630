/*
 * Base for grid-placed entities taken from the shared entity pool. It keeps the row, column and
 * owning scene, names its object after its type, row and column, and caches the sprite renderer
 * when the object loads, clearing it on clean. Its state machine is a BounceEntityMachine, and
 * SaveData and UpdateState are empty hooks for subclasses.
 */
using UnityEngine;

public class BounceEntity : WEntity
{
    private int _row;
    private int _column;
    private GameScene _ownerScene;
    private GamingCamera _gamingCamera;
    private SpriteRenderer _spriteRender;
    public BounceEntity(int row, int column, GameScene scene)
        : base(WEntry.instance.GetLogic<WEntityPool>())
    {
        _ownerScene = scene;
        _row = row;
        _column = column;
        if (scene != null)
        {
            // With a null scene, gamingCamera stays null.
            _gamingCamera = scene.GetCamera<GamingCamera>();
        }
        // Gives names such as SquareBlock_3_2, built from the type name, row and column.
        transform.gameObject.name = this.GetType().ToString() + "_" + this.row + "_" + this.column;
        transform.gameObject.layer = MyDefine.LayerDefault;
    }

    public virtual int row
    {
        get { return _row; }
    }

    public virtual int column
    {
        get { return _column; }
    }

    public GamingScene ownerScene
    {
        get
        {
            // Returns null when the owning scene is not a GamingScene.
            return _ownerScene as GamingScene;
        }
    }
    public GamingCamera gamingCamera
    {
        get
        {
            return _gamingCamera;
        }
    }
    public SpriteRenderer spriteRenderer
    {
        get
        {
            return _spriteRender;
        }
    }
    protected override void CleanGameObject()
    {
        _spriteRender = null;
        // The cached renderer is cleared before the base releases the object, so no stale
        // reference is left.
        base.CleanGameObject();
    }
    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            _spriteRender = loadGameobject.GetComponent<SpriteRenderer>();
        }
    }

    protected override WEntityMachine CreateMachine()
    {
        return new BounceEntityMachine(this);
    }

    public virtual void SaveData(int key, int currentScore)
    { 
    }
    //更新状态
    public virtual void UpdateState()
    { 
    }
}
