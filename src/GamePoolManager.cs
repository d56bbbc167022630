/*
 * Pool manager that, after base setup, registers the game's resource pools, including its own
 * GameAtlasPool in place of a plain atlas pool.
 */
using UnityEngine;
using WXlsx;
public class GamePoolManager : WPoolManager
{
    public GamePoolManager() :
        base()
    {

    }

    public override void Initialize()
    {
        base.Initialize();
        AddLogic<WAudioPool>();
        AddLogic<WComponentPool>();
        // LaunchLoader and GameAtlasPool's users fetch this exact type with
        // GetLogic<GameAtlasPool>.
        AddLogic<GameAtlasPool>();
        AddLogic<WPanelPool>();
        AddLogic<WEntityPool>();
        AddLogic<WEffectPool>();
        AddLogic<WUIEffectPool>();
        AddLogic<WMainfestPool>();
        AddLogic<WTexturePool>();
        AddLogic<WSheetDataPool>();
        AddLogic<WShaderPool>();
        AddLogic<WGameObjectPool>();
    }
}
