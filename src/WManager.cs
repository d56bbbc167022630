using System;
using System.Collections.Generic;

/// <summary>
/// Base of the managers held by WEntry; a manager registers its logics by concrete type.
/// </summary>
public abstract class WManager : WLogic
{
    protected Dictionary<Type, WLogic> _logicDict = new Dictionary<Type, WLogic>();

    /// <summary>
    /// Called once by WEntry right after the manager is created; overrides register their logics.
    /// </summary>
    public virtual void Initialize()
    {
    }

    public T AddLogic<T>() where T : WLogic, new()
    {
        T logic = new T();
        _logicDict[typeof(T)] = logic;
        return logic;
    }

    /// <summary>
    /// The logic registered as T, else the first one that derives from T, else null.
    /// </summary>
    public T GetLogic<T>() where T : WLogic
    {
        return GetLogic(typeof(T)) as T;
    }

    public WLogic GetLogic(Type logicType)
    {
        WLogic logic;
        if (_logicDict.TryGetValue(logicType, out logic))
        {
            return logic;
        }
        foreach (WLogic item in _logicDict.Values)
        {
            if (logicType.IsInstanceOfType(item))
            {
                return item;
            }
        }
        return null;
    }
}
