/// <summary>
/// Game-wide constants. They hold row keys for audio, scene and effect entries, game-type codes,
/// block and prop type codes, physics layer indices, sprite names for the sound and music toggles,
/// event name strings, a coin amount and a link. They are compile-time constants, so any assembly
/// that uses them holds a copy of each value. Changing a value means rebuilding every user. Row
/// keys must exist in their sheet, since GetRowData returns null and logs a warning for a missing
/// non-zero key.
/// </summary>
public static class MyDefine
{
    /// <summary>
    /// Scene sheet key of the main scene, loaded at start and on every return home.
    /// </summary>
    public const int EMPTY_SCENE_ID = 10000;
    /// <summary>
    /// Keys in the 10000 range. Each sheet has its own dictionary, so the same number may also be a
    /// key in another sheet.
    /// </summary>
    public const int BUTTON_AUDIO = 10003;
    public const int DELINE_AUDIO = 10004;
    public const int GAMEOVER_AUDIO = 10006;
    public const int NEWRECORD_AUDIO = 10007;
    public const int BGM_AUDIO = 10008;

    /// <summary>
    /// Game type codes 1 to 4, distinct so that a switch can tell the modes apart.
    /// </summary>
    public const int CLASSIC_TYPE = 1;
    public const int PROP_TYPE = 2;
    public const int LEVEL_TYPE_STEP = 3;
    public const int LEVEL_TYPE_DOWN = 4;

    /// <summary>
    /// Effect sheet key of the effect shown where a block is removed.
    /// </summary>
    public const int BLOCK_EFFECT = 10001;

    /// <summary>
    /// Joined around a ball number, as StartPathName + 3 + EndPathName, they give
    /// bundle_resources/assets/wmodels/balls/ball_3.prefab.bundle. The prefix begins with
    /// WDefine.project_resources_bundle_folder_name, and the suffix ends with
    /// WDefine.BUNDLE_SUFFIX.
    /// </summary>
    public const string StartPathName = "bundle_resources/assets/wmodels/balls/ball_";
    public const string EndPathName = ".prefab.bundle";

    /// <summary>
    /// Sprite names for the on and off states of the sound and music toggles.
    /// </summary>
    public const string SOUND_ON = "btn_sound_medium";
    public const string SOUND_OFF = "btn_sound_off_medium";
    public const string MUSIC_ON = "btn_music_medium";
    public const string MUSIC_OFF = "btn_music_off_medium";

    /// <summary>
    /// Block and prop type codes. The four triangle codes, 7 to 10, are consecutive, one for each
    /// suffix, so a test for 7 to 10 picks out any triangle.
    /// </summary>
    public const int SquareBlock = 1;
    public const int AddBallProp = 5;
    public const int AddStarProp = 6;
    public const int TriangleBlockBL = 7;
    public const int TriangleBlockBR = 8;
    public const int TriangleBlockTL = 9;
    public const int TriangleBlockTR = 10;
    public const int CopyProp = 11;
    public const int ScatterProp = 12;
    public const int RaycastPropR = 13;
    public const int RaycastPropC = 14;
    public const int ReboundProp = 15;
    public const int DeadProp = 16;

    /// <summary>
    /// Unity layer indices, each within 0 to 31. 0 and 5 equal WDefine.Layer_Default and Layer_UI.
    /// As a LayerMask bit, a layer is 1 &lt;&lt; index, so LayerBlock 11 gives 2048.
    /// </summary>
    public const int LayerDefault = 0;
    public const int LayerUI = 5;
    public const int LayerWall = 8;
    public const int LayerDownWall = 9;
    public const int LayerFailCheck = 10;
    public const int LayerBlock = 11;
    public const int LayerBall = 12;
    public const int LayerBallPre = 13;
    public const int LayerBallProp = 14;
    public const int LayerBallRebound = 15;

    /// <summary>
    /// Event name strings. UmengStage is a prefix, so appending 3 gives Stage_3.
    /// </summary>
    public const string Revive_Video = "revive_video";
    public const string Shop_Buy_Theme = "shop_buy_theme";
    public const string Shop_Video = "shop_video";
    public const string Game_start_classic = "Game_start_classic";
    public const string Game_start_prop = "Game_start_prop";
    public const string New_start = "New_start";
    public const string Checkpoint_start = "Checkpoint_start";
    public const string Save_start = "Save_start";
    public const string Game_start_challenge = "Game_start_challenge";
    public const string Game_failed_challenge = "Game_failed_challenge";
    public const string UmengStage = "Stage_";
    public const string UnLockProp = "UnLockProp";
    public const string UnLockStage = "UnLockStage";
    public const string Guide_btn_home = "Guide_btn_home";
    public const string Guide_btn_result = "Guide_btn_result";
    public const string Facebook_btn = "Facebook_btn";

    /// <summary>
    /// A fixed coin amount of 50.
    /// </summary>
    public const int COINREWARD = 50;

    /// <summary>
    /// The query string carries two targets: an app link and a normal web link.
    /// </summary>
    public const string FaceBookURL = "http://webappcallup.studio.example/transfer.html?fbUrl=fb://page/000000000000000&normalUrl=https://link.example/page";
}
