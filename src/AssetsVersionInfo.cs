/*
 * A Unity asset holding one version string, which defaults to "0.0.0".
 */
using UnityEngine;

public class AssetsVersionInfo : ScriptableObject
{
    public string supportMinVersionCode = "0.0.0";
}
