using System;

/// <summary>
/// Holds the asset pools.
/// </summary>
public class WPoolManager : WManager
{
    /// <summary>
    /// Cleans pools by type: with except true every pool except the listed ones (a scene exit keeps
    /// what the launch loaded), with false only the listed ones.
    /// </summary>
    public void DoClean(Type[] poolTypes, bool except)
    {
        foreach (WLogic pool in _logicDict.Values)
        {
            bool listed = Array.Exists(poolTypes, type => type.IsInstanceOfType(pool));
            if (listed != except)
            {
                pool.DoClean();
            }
        }
    }
}
