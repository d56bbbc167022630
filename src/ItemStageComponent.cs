/*
 * Shows one challenge level as a numbered cell whose background and crown reflect finished,
 * unlocked or locked state, and starts that level on confirmation. ChallengePanel creates these
 * cells, rebinds them with UpdateItemSceneRowData and hides them with HideItem while recycling;
 * each refresh through UpdateItemState shows the cell again. Clicking an unlocked level opens a
 * tips panel whose first button loads the level's scene and closes ChallengePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemStageComponent : WPoolUIComponent
{
    private SceneRowData _sceneRowData;
    private Text _title_text;
    private Image _crown_img;
    private Image _itemBg_img;
    private Button _item_button;

    public ItemStageComponent(SceneRowData rowData, RectTransform parentRectTf) : base("item_challenge_component", parentRectTf)
    {
        _sceneRowData = rowData;
        _title_text = this.GetComponentInNode<Text>("Text_item_title");
        _crown_img = this.GetComponentInNode<Image>("Image_crown_icon");
        _itemBg_img = this.GetComponentInNode<Image>("Image_item_bg");
        _item_button = this.GetComponentInNode<Button>("item_challenge_component");
        _title_text.text = _sceneRowData.levelSort.ToString();
        _item_button.onClick.AddListener(OnClick);
        UpdateItemState();
    }

    public override void DoDestroy()
    {
        _sceneRowData = null;
        _item_button.onClick.RemoveAllListeners();
        // The object is made active again before base destruction, so a cell hidden by recycling
        // is not left inactive.
        if (!rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(true);
        }
        base.DoDestroy();
    }

    private void OnClick()
    {
        // The row is copied into a local so the tip's button action keeps the row it was opened
        // for. This holds even if the cell is rebound, or destroyed (which nulls _sceneRowData),
        // before the button is pressed.
        SceneRowData tempRowData = _sceneRowData;
        // A level is open once the number of finished levels reaches unlockLimit; with 4 finished
        // and a limit of 5, the locked tip is shown instead.
        if (DataRecord.FinishedLevelKeys.Length >= tempRowData.unlockLimit)
        {
            string tipContent = string.Empty;
            // Step levels show their step limit in the tip, move levels get a fixed text, and
            // other types leave the tip content empty.
            if (tempRowData.gameType == E_GameType.Challenge_Step)
            {
                tipContent = string.Format(WTools.GetLanguageText(109003, ClientConfig.LANGUAGE), tempRowData.stepLimit);
            }
            else if (tempRowData.gameType == E_GameType.Challenge_Move)
            {
                tipContent = WTools.GetLanguageText(109004, ClientConfig.LANGUAGE);
            }
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<TipsPanel>(false, null, new TipsPanelArgs(string.Format(WTools.GetLanguageText(109002, ClientConfig.LANGUAGE), tempRowData.levelSort), tipContent, new string[] { WTools.GetLanguageText(109006, ClientConfig.LANGUAGE), WTools.GetLanguageText(109005, ClientConfig.LANGUAGE) }, new System.Action[] {
                () => {
                    // Both level types go through WLoadingState with their own loader, passing the
                    // scene logic and the level key. Each opens GamePanel in its completion
                    // callback.
                    switch (tempRowData.gameType)
                    {
                        case E_GameType.Challenge_Step:
                            LoadingStateArgs stepStageLoadingStateArgs = new LoadingStateArgs(WEntry.instance.GetLogic<StepStageSceneLoader>(), new object[] { WEntry.instance.GetLogic<StepStageScene>(), tempRowData.key }, typeof(GamingState), null, (bool obj) => {
                                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();
                            });
                            WEntry.instance.gameMachine.Enter<WLoadingState>(stepStageLoadingStateArgs);
                            break;
                        case E_GameType.Challenge_Move:
                            LoadingStateArgs downStageLoadingStateArgs = new LoadingStateArgs(WEntry.instance.GetLogic<DownStageSceneLoader>(), new object[] { WEntry.instance.GetLogic<DownStageScene>(), tempRowData.key }, typeof(GamingState), null, (bool obj) => {
                                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();
                            });
                            WEntry.instance.gameMachine.Enter<WLoadingState>(downStageLoadingStateArgs);
                            break;
                        default:
                            Debug.LogError("关卡配置表：" + tempRowData.key + "配置出错！");
                            break;
                    }

                    // ChallengePanel is closed on confirm even for an unknown game type, after
                    // only the error log.
                    WEntry.instance.GetManager<GameUIManager>().ClosePanel<ChallengePanel>();
                },
                null
            }));
        }
        else
        {
            // The locked tip has one button with no action and names how many levels are needed.
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<TipsPanel>(false, null, new TipsPanelArgs(WTools.GetLanguageText(109010, ClientConfig.LANGUAGE), string.Format(WTools.GetLanguageText(109011, ClientConfig.LANGUAGE), tempRowData.unlockLimit), new string[] { WTools.GetLanguageText(109012, ClientConfig.LANGUAGE) }, new System.Action[] { null }));
        }
    }

    public void UpdateItemSceneRowData(SceneRowData rowData)
    {
        _sceneRowData = rowData;
        // Rebinding rewrites the number and reruns UpdateItemState, which also makes a hidden
        // recycled cell visible again.
        _title_text.text = _sceneRowData.levelSort.ToString();
        UpdateItemState();
    }

    public void UpdateItemState()
    {
        // ShowItem runs first, so every refresh reactivates the cell.
        ShowItem();
        if (DataRecord.IsFinishedLevel(_sceneRowData.key))
        {
            _crown_img.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_crown_1");
            _itemBg_img.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.BgBox_Atlas, "img_challenge_box_1");
        }
        else
        {
            // Unfinished levels get the open background once enough levels are finished and the
            // locked background otherwise; both use the unfinished crown.
            if (DataRecord.FinishedLevelKeys.Length >= _sceneRowData.unlockLimit)
            {
                _itemBg_img.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.BgBox_Atlas, "img_challenge_box_1");
            }
            else
            {
                _itemBg_img.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.BgBox_Atlas, "img_challenge_box_2");
            }
            _crown_img.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_crown_2");
        }
    }

    public void HideItem()
    {
        if (rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(false);
        }
    }

    public void ShowItem()
    {
        if (!rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(true);
        }
    }
}
