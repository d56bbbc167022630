/// <summary>
/// Holds the message handlers; the game registers none beyond the base.
/// </summary>
public class WMsgHandleManager : WManager
{
}
