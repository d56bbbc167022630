/*
 * After the base Enter succeeds, plays the scene row's music and creates the XSingleton instance.
 */
using UnityEngine;
using XFramework;

public class MainScene : GameScene
{
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            WEntry.instance.GetManager<WAudioManager>().Play(sceneLoader.sceneRowData.music);
            XSingleton<AdjustSdk>.Instance.Create();
            return true;
        }
        return false;
    }
}
