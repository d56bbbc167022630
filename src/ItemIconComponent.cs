/*
 * Builds a clickable promotion icon inside a given rect. The constructor wires the nodes, sets
 * render order and video output through Deal2Icon, and leaves the button inactive.
 * ShowOtherGameIcon picks one of five looks (static image with an animator state, glow or ring
 * effect, or looping video) or hides the icon; after that, ShowIcon and HideIcon only move the
 * button on or off screen. A click opens a URL from an online parameter, may credit 50 coins with
 * a popup on the owning panel, and hides the icon. DoDestroy frees the render texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using XFramework;

public class ItemIconComponent : WPoolUIComponent
{
    Button _icon_button;
    Image _icon_image;
    Image _bg_image;
    Image _reward_image;
    GameObject _quan_effect;
    GameObject _guang_effect;
    VideoPlayer _videoPlayer;
    RenderTexture _render_tex;
    Animator _icon_animator;
    IconType _icon_type;
    /// <summary>
    /// Rect of the owning panel. Reward popups are spawned here rather than under the icon's own
    /// rect.
    /// </summary>
    RectTransform _parentRect_panel;
    ItemGiftComponent _dialog_Comp;

    /// <summary>
    /// rectTf is the rect the icon component is built under. The button stays inactive until
    /// ShowOtherGameIcon runs, so a freshly built icon is invisible.
    /// </summary>
    public ItemIconComponent(RectTransform parentRect_panel, RectTransform rectTf, IconType iconType) : base("item_icon_component", rectTf)
    {
        _icon_type = iconType;
        _parentRect_panel = parentRect_panel;
        _icon_button = GetComponentInNode<Button>("Button_icon");
        _icon_image = GetComponentInNode<Image>("Image_icon");
        _icon_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "icon_otherGame");
        _reward_image = GetComponentInNode<Image>("Image_reward");
        _reward_image.gameObject.SetActive(false);
        _bg_image = GetComponentInNode<Image>("Image_bg");

        _videoPlayer = GetComponentInNode<VideoPlayer>("VideoPlayer_icon");
        _guang_effect = GetComponentInNode<RectTransform>("guang_effect").gameObject;
        _quan_effect = GetComponentInNode<RectTransform>("quan_effect").gameObject;
        _icon_animator = GetComponentInNode<Animator>("Button_icon");
        _icon_button.onClick.AddListener(OnClickIcon);
        Deal2Icon();
        _icon_button.gameObject.SetActive(false);
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
        _dialog_Comp = null;
        _icon_button.gameObject.SetActive(false);
        // Releases the render texture created in Deal2Icon, which the video was drawing into.
        Object.Destroy(_render_tex);
    }
    /// <summary>
    /// Subscribed to prepareCompleted in Deal2Icon, so playback starts only after the Prepare call
    /// in the video case finishes.
    /// </summary>
    void Prepared(VideoPlayer player)
    {
        player.Play();
    }

    void OnClickIcon()
    {
        string url = string.Empty;
        string eventName = string.Empty;
        var config_str = MagicSDKUtil.MagicGetOnlineParam("in_game_url");
        // Only home and over icons map to a URL key. Any other type leaves url empty, so a click
        // then opens nothing, logs no event, grants no reward and adds no click count, yet still
        // hides the icon.
        switch (_icon_type)
        {
            case IconType.homeIcon:
                url = MagicSDKUtil.ParseUMengOnlineConfig(config_str, "guide_icon_url_home");
                eventName = MyDefine.Guide_btn_home;
                break;
            case IconType.overIcon:
                url = MagicSDKUtil.ParseUMengOnlineConfig(config_str, "guide_icon_url_result");
                eventName = MyDefine.Guide_btn_result;
                break;
            default:
                break;
        }
        Debug.Log("url = " + url);

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);

            MagicSDKUtil.MagicOnEvent(eventName);
            // Each successful click credits 50 coins while IsNeed2GetIconReward is true, and the
            // popup is placed on the owning panel's rect.
            if (DataSingleton.Instance.IsNeed2GetIconReward())
            {
                DataRecord.Coins += 50;
                new ItemGiftComponent(_parentRect_panel, new ItemGiftArgs(GiftType.Coin, 50, WTools.GetLanguageText(110001, ClientConfig.LANGUAGE), WTools.GetLanguageText(110002, ClientConfig.LANGUAGE)));
            }
            DataRecord.ClickIconTrack++;
        }
        HideIcon();
    }


    /// <summary>
    /// type selects the look: 1 and 2 are a plain image with animator state 2 or 1, 3 adds the glow
    /// effect, 4 adds the ring effect, and 5 plays the video instead of the image. Both effects are
    /// reset first so only one is ever on.
    /// </summary>
    public void ShowOtherGameIcon(int type)
    {
        _guang_effect.SetActive(false);
        _quan_effect.SetActive(false);
        if (DataSingleton.Instance.IsNeed2GetIconReward())
        {
            _reward_image.gameObject.SetActive(true);
        }
        else
        {
            _reward_image.gameObject.SetActive(false);
        }

        switch (type)
        {
            case 1:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", 2);
                }
                break;
            case 2:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", 1);
                }
                break;
            case 3:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _guang_effect.SetActive(true);
                _icon_button.gameObject.SetActive(true);

                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", 0);
                }
                break;
            case 4:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _quan_effect.SetActive(true);
                _icon_button.gameObject.SetActive(true);

                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", 0);
                }
                break;
            case 5:
                _videoPlayer.gameObject.SetActive(true);
                _videoPlayer.Prepare();
                _icon_image.gameObject.SetActive(false);
                _icon_button.gameObject.SetActive(true);

                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", 0);
                }
                break;
            default:
                // An unknown type such as 0 deactivates the button. The ShowIcon call below still
                // moves it back into place, but it stays invisible.
                _icon_button.gameObject.SetActive(false);
                break;
        }
        ShowIcon();
    }
    /// <summary>
    /// Moves the button 10000 units left instead of deactivating it, so the look chosen by
    /// ShowOtherGameIcon, including a playing video or animator state, is kept; ShowIcon restores
    /// local position zero.
    /// </summary>
    public void HideIcon()
    {
        _icon_button.gameObject.transform.localPosition = Vector3.left * 10000;
    }
    public void ShowIcon()
    {
        _icon_button.gameObject.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Sets render queues so the ring (3005) draws before the icon image (3010) and the glow (3015)
    /// draws after it, since higher queues render later. Effect children are moved to the UI layer.
    /// </summary>
    void Deal2Icon()
    {
        Material mat = _icon_image.material;
        mat.renderQueue = 3010;
       

        _quan_effect.layer = MyDefine.LayerUI;
        for (int i = 0, cnt = _quan_effect.transform.childCount; i < cnt; i++)
        {
            GameObject child = _quan_effect.transform.GetChild(i).gameObject;
            child.layer = MyDefine.LayerUI;
            var render = child.GetComponent<MeshRenderer>();
            var mat1 = render.material;
            if (null == mat1)
            {
                Debug.Log("mat == null");
                continue;
            }
            mat1.renderQueue = 3005;
        }

        _guang_effect.layer = MyDefine.LayerUI;
        for (int i = 0, cnt = _guang_effect.transform.childCount; i < cnt; i++)
        {
            GameObject child = _guang_effect.transform.GetChild(i).gameObject;
            child.layer = MyDefine.LayerUI;
            var render = child.GetComponent<MeshRenderer>();
            var mat1 = render.material;
            if (null == mat1)
            {
                Debug.Log("mat == null");
                continue;
            }
            mat1.renderQueue = 3015;

        }

        // The 256x256 render texture with no depth buffer is shared by the RawImage and the video
        // target, and is destroyed with the component. The video is stretched to fill it and loops.
        _render_tex = new RenderTexture(256, 256, 0);
        _videoPlayer.GetComponent<RawImage>().texture = _render_tex;
        string vedio_path = Application.streamingAssetsPath + "/icon_snake_2.mp4";
        Debug.Log(vedio_path);
        _videoPlayer.url = vedio_path;
        _videoPlayer.source = VideoSource.Url;
        _videoPlayer.renderMode = UnityEngine.Video.VideoRenderMode.RenderTexture;
        _videoPlayer.targetTexture = _render_tex;
        _videoPlayer.isLooping = true;
        _videoPlayer.aspectRatio = VideoAspectRatio.Stretch;
        // Prepare is not called here; playback waits until ShowOtherGameIcon prepares the video
        // and this handler fires.
        _videoPlayer.prepareCompleted += Prepared;
    }
}
