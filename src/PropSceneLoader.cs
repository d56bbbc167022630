/*
 * Gaming-scene loader that keeps GamingSceneLoader's block, effect and audio preloading unchanged.
 */
using UnityEngine;
using Common;
using WXlsx;


public class PropSceneLoader : GamingSceneLoader
{
    public PropSceneLoader()
    {
    }
}
