/*
 * Initialize registers each game panel as a logic of this UI manager. PreLoadAllPanel then walks
 * every registered logic and preloads those that are WPanel, so it has to run after Initialize.
 */
using UnityEngine;
using XFramework;

public class GameUIManager : WUIManager
{
    public override void Initialize()
    {
        base.Initialize();

        this.AddLogic<WVerifyCachePanel>();
        this.AddLogic<WLoadingPanel>();
        this.AddLogic<HomePanel>();
        this.AddLogic<GamePanel>();
        this.AddLogic<PausePanel>();
        this.AddLogic<RevivePanel>();
        this.AddLogic<OverPanel>();
        this.AddLogic<RatePanel>();
        this.AddLogic<ThankPanel>();
        this.AddLogic<ShopPanel>();
        this.AddLogic<ChallengePanel>();
        this.AddLogic<ChallengeSuccessPanel>();
        this.AddLogic<TipsPanel>();
        this.AddLogic<Celebration_panel>();
        this.AddLogic<ErrorTipPanel>();
    }

    public void PreLoadAllPanel()
    {
        WPanel _panelBase;
        foreach (WLogic _logic in _logicDict.Values)
        {
            // Logics that are not WPanel yield null here and are skipped.
            _panelBase = _logic as WPanel;
            if (_panelBase != null)
            {
                _panelBase.PreLoad();
            }
        }
    }
}
