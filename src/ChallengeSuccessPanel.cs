/*
 * Shows the challenge success screen: on open it attaches two UI-layer effects to the current
 * stage scene, then each frame waits for the tracked effect to be destroyed before loading the
 * main scene and opening ChallengePanel. The single field _successEffect links Open, DoUpdate and
 * Close. After Open it refers to the second effect created, so that effect's lifetime decides when
 * the panel moves on, and Close destroys it if the panel is shut first.
 */
using UnityEngine;
using UnityEngine.UI;
using XFramework;

/// <summary>
/// challenge视角成功面板
/// </summary>
public class ChallengeSuccessPanel : CPanel
{
    /// <summary>
    /// 提示文字
    /// </summary>
    private Text _content;
    /// <summary>
    /// 皇冠图片
    /// </summary>
    private Image _crown_image;
    /// <summary>
    /// 皇冠成功特效
    /// </summary>
    private WEffect _successEffect;


    public ChallengeSuccessPanel() : base("challenge_success_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        _content = GetComponentInNode<Text>("Text_content");
        _crown_image = GetComponentInNode<Image>("Image_crown");
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);

        BaseStageScene currentStageScene = WEntry.instance.GetManager<WSceneManager>().currentScene as BaseStageScene;

        // Outside a BaseStageScene no effect is created, so _successEffect stays null and DoUpdate
        // never starts the scene change.
        if (currentStageScene != null)
        {
            //皇冠特效
            _successEffect = new WEffect(10004) ;
            _successEffect.transform.parent = _crown_image.transform;
            _successEffect.transform.localPosition = Vector3.forward;
            WTools.SetLayer(_successEffect.transform.gameObject, MyDefine.LayerUI, true);
            currentStageScene.AddEffect(_successEffect);
            //白色背景圆圈
            _successEffect = new WEffect(10003) ;
            _successEffect.transform.parent = gameobject.transform;
            _successEffect.transform.localScale = Vector3.one;
            _successEffect.transform.localPosition = Vector3.forward;
            WTools.SetLayer(_successEffect.transform.gameObject, MyDefine.LayerUI, true);
            currentStageScene.AddEffect(_successEffect);
        }
    }

    protected override void Opened()
    {
        base.Opened();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        if (_successEffect != null && _successEffect.isDestroyed)
        {

            // Loads the main scene through MainSceneLoader; once it is loaded, ChallengePanel
            // opens, and its callback adds RatePanel when MagicSDKUtil reports that the rating
            // board is due.
            LoadingStateArgs loadingState = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(),
               new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID },
               typeof(GamingState), null, (loaded) =>
               {
                   WEntry.instance.GetManager<WUIManager>().OpenPanel<ChallengePanel>(false, (panel) =>
                   {
                       if (MagicSDKUtil.NeedToShowRateBoard())
                       {
                           WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
                       }
                   });
               });
            WEntry.instance.gameMachine.Enter<WLoadingState>(loadingState);
            // Cleared before ClosePanel so that Close does not destroy the effect again and the
            // next frame does not start a second load.
            _successEffect = null;

            WEntry.instance.GetManager<WUIManager>().ClosePanel(GetType());
        }
    }

    public override void Close(bool direct = false)
    {
        if (_successEffect != null && !_successEffect.isDestroyed)
        {
            _successEffect.DoDestroy();
        }
        _successEffect = null;
        base.Close(direct);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _content.text = WTools.GetLanguageText(109007, currentLanguage);
    }
}
