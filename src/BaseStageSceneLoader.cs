/*
 * Shared base for the stage loaders, adding nothing to GamingSceneLoader's preloading.
 */
using UnityEngine;
using Common;
using WXlsx;


public class BaseStageSceneLoader : GamingSceneLoader
{
    public BaseStageSceneLoader()
    {
    }
}
