/// <summary>
/// Enumerations shared across the program. They cover states for balls, bundle units, network
/// clients, loaders and audio, phases for state machines, and keys for config and saved
/// preferences. Every member has an explicit value, so renumbering one changes what any stored or
/// compared integer means.
/// </summary>
public enum BallState
{
    newball = 0,
    normal = 1,
    copyball = 2,
}

public enum BundleUnitState
{
    READY = 0,
    LOADING = 1,
    LOAD_BUNDLE = 2,
    LOAD_ASSET = 3,
    LOAD_COMPLETED = 4,
}

public enum ClientState
{
    NotConnect = 0,
    Connecting = 1,
    Connected = 2,
    Closing = 3,
}

public enum ConfigKey
{
    NONE = 0,
    GAME_SERVER_IP = 1,
    GAME_SERVER_PORT = 2,
    CDN = 3,
    UPDATE_MODE = 4,
    ASSETS_ENCRYPT = 5,
    WWW_SYNC_NUM = 6,
    SHOW_LOG = 7,
    SHOW_GUI = 8,
    TIME_SCALE = 9,
    CLEAN_CACHE = 10,
    FORCE_LANGUAGE = 11,
}

public enum EAssetLoaderState
{
    Adding = 0,
    Loading = 1,
    Initing = 2,
    Completed = 3,
}

public enum EAssetsUpdateMode
{
    Request = 0,
    Auto = 1,
    Wifi = 2,
    Off = 3,
}

public enum EAtlasType
{
    Game_Atlas = 0,
    Ball_Atlas = 1,
    Ball_bw_Atlas = 2,
    Blocks_Atlas = 3,
    BgBox_Atlas = 4,
}

public enum EAudioPlayState
{
    Loading = 0,
    Ready = 1,
    Playing = 2,
    Pause = 3,
    Sleeping = 4,
}

public enum EEntityPartsType
{
    Body = 0,
}

public enum ELanguage
{
    None = 0,
    SimpleChinese = 1,
}

public enum EResourcesProject
{
    /// <summary>
    /// Only Resources lies strictly between Min (0) and Max (2), so a range test between them
    /// admits only it.
    /// </summary>
    Min = 0,
    Resources = 1,
    Max = 2,
}

public enum ERetrieveType
{
    ToPool = 0,
    ToDestroy = 1,
    ToDestroyAndUnLoad = 2,
}

public enum EStateLevel
{
    Trunk = 0,
    Branch = 1,
}

/// <summary>
/// Empty is 0, so an uninitialised EStatePhase field reads as Empty.
/// </summary>
public enum EStatePhase
{
    Empty = 0,
    Doing = 1,
    Break = 2,
    Complete = 3,
}

public enum EWMultBatchLoaderState
{
    Waiting = 0,
    Loading = 1,
    Complete = 2,
}

public enum GiftType
{
    Coin = 0,
    Ball = 1,
}

public enum IconType
{
    none = 0,
    homeIcon = 1,
    overIcon = 2,
}

public enum MessageState
{
    Waiting = 0,
    Finish = 1,
    TimeOut = 2,
}

/// <summary>
/// The values run without gaps from 0 to 26. Add new keys at the end so existing members keep their
/// numbers.
/// </summary>
public enum PlayerPrefsKey
{
    BallzBounce = 0,
    PresentBallKey = 1,
    UnLockedBallsList = 2,
    CoinsNumber = 3,
    ScoreRecord = 4,
    ReliveNum = 5,
    IsShowRateBoard = 6,
    IsRateFinish = 7,
    IsClickIcon = 8,
    ClickIconTrack = 9,
    ClickIconVerson = 10,
    ShowIconTrack = 11,
    IsClickFacebook = 12,
    PlayTimeTrack = 13,
    PlayPropTrack = 14,
    PlayChallengeTrack = 15,
    WatchADTimeUTC = 16,
    TempBestScore = 17,
    DayPlayTime = 18,
    LastLoginTime = 19,
    ContiniousDay = 20,
    IsAdaptADjust = 21,
    AdjustEventRecord = 22,
    IsUnlockProp = 23,
    IsUnlockStage = 24,
    UnlockedLevelKeys = 25,
    FinishedLevelKeys = 26,
}

public enum RenderingMode
{
    /// <summary>
    /// The order and values match the four rendering modes of Unity's Standard shader: 0 opaque, 1
    /// cutout, 2 fade and 3 transparent.
    /// </summary>
    Opaque = 0,
    Cutout = 1,
    Fade = 2,
    Transparent = 3,
}

public enum ShopState
{
    isLocked = 0,
    unLocked = 1,
}

public enum UIAssetType
{
    Panel = 0,
    UIFont = 1,
    Component = 2,
    Atlas = 3,
    UIEffect = 4,
    Texture = 5,
}

/// <summary>
/// The values run without gaps from 0 to 6. Append new keys at the end so earlier members keep
/// their values.
/// </summary>
public enum WPlayerPrefsKey
{
    StartUpTimes = 0,
    Global_volume = 1,
    Music_volume = 2,
    Effect_volume = 3,
    Pre_manifest_version_code = 4,
    Valid_full_manifest_version_code = 5,
    Pre_language = 6,
}
