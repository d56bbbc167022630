/*
 * Gaming-scene loader that adds nothing to GamingSceneLoader's block, effect and audio preloading.
 */
using UnityEngine;
using Common;
using WXlsx;


public class BaseEndlessSceneLoader : GamingSceneLoader
{
    public BaseEndlessSceneLoader()
    {
    }
}
