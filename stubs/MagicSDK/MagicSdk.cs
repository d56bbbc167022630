// Stand-in for the ad / analytics / online-config SDK: the SDK object behind MagicSingleton.
/// <summary>
/// The SDK instance; only the exit prompt is used.
/// </summary>
public class MagicSdk
{
    /// <summary>
    /// The SDK's "quit the game?" prompt; here it only reports the request.
    /// </summary>
    public void ShowExit()
    {
        MagicSDKUtil.Log("show exit prompt");
    }
}
