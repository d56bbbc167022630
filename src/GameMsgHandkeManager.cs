/*
 * Message handle manager whose initialization only runs the base setup.
 */
using UnityEngine;

public class GameMsgHandkeManager : WMsgHandleManager
{
    public GameMsgHandkeManager()
    {

    }
    public override void Initialize()
    {
        base.Initialize();
    }
}
