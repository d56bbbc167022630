/*
 * Loader for the main scene using only GameSceneLoader's shared preloading, without block
 * preloading.
 */
using UnityEngine;
using Common;
using WXlsx;

public class MainSceneLoader : GameSceneLoader
{
    public MainSceneLoader()
    {
    }
}
