using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The framework's root behaviour: holds the managers in registration order and the game machine,
/// and drives both from the engine's frame messages. A game derives from it and registers its
/// managers and machine in Awake.
/// </summary>
public class WEntry : MonoBehaviour
{
    public static WEntry instance;

    private readonly List<WManager> _managers = new List<WManager>();
    private WGameMachine _gameMachine;

    public WGameMachine gameMachine
    {
        get { return _gameMachine; }
    }

    protected virtual void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Creates the manager, adds it after the ones already registered and initializes it.
    /// </summary>
    protected T AddManager<T>() where T : WManager, new()
    {
        T manager = new T();
        _managers.Add(manager);
        manager.Initialize();
        return manager;
    }

    /// <summary>
    /// Creates the game machine and initializes it, which registers its states.
    /// </summary>
    protected T SetGameMachine<T>() where T : WGameMachine, new()
    {
        T machine = new T();
        _gameMachine = machine;
        machine.Initialize();
        return machine;
    }

    /// <summary>
    /// The first registered manager that is T or derives from T.
    /// </summary>
    public T GetManager<T>() where T : WManager
    {
        for (int i = 0, count = _managers.Count; i < count; i++)
        {
            T manager = _managers[i] as T;
            if (manager != null)
            {
                return manager;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches every manager, in registration order, for a logic registered as or deriving from T.
    /// </summary>
    public T GetLogic<T>() where T : WLogic
    {
        for (int i = 0, count = _managers.Count; i < count; i++)
        {
            T logic = _managers[i].GetLogic<T>();
            if (logic != null)
            {
                return logic;
            }
        }
        return null;
    }

    /// <summary>
    /// The machine ticks first, so a state entered during the previous frame starts its work here,
    /// after the code that entered it has returned.
    /// </summary>
    protected virtual void Update()
    {
        if (_gameMachine != null)
        {
            _gameMachine.DoUpdate();
        }
        for (int i = 0; i < _managers.Count; i++)
        {
            _managers[i].DoUpdate();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (_gameMachine != null)
        {
            _gameMachine.DoFixedUpdate();
        }
        for (int i = 0; i < _managers.Count; i++)
        {
            _managers[i].DoFixedUpdate();
        }
    }

    protected virtual void LateUpdate()
    {
        if (_gameMachine != null)
        {
            _gameMachine.DoLateUpdate();
        }
        for (int i = 0; i < _managers.Count; i++)
        {
            _managers[i].DoLateUpdate();
        }
    }

    protected virtual void OnGUI()
    {
        if (_gameMachine != null)
        {
            _gameMachine.DoOnGUI();
        }
        for (int i = 0; i < _managers.Count; i++)
        {
            _managers[i].DoOnGUI();
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
