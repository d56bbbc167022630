/*
 * Keeps one state object per runtime type and forwards the four frame ticks to whichever state is
 * current, doing nothing until the first Enter. Initialize must run before any Enter, since only
 * registered types can be entered. Entering calls Exit on the old state and then Enter on the new
 * one, which sets its phase to Doing; Exit sets it back to Empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the game states by type and runs the current one; entering a state exits the previous.
/// </summary>
public class WGameMachine
{
    private readonly Dictionary<Type, WGameState> _type2State = new Dictionary<Type, WGameState>();
    private WGameState _currentState;

    public WGameMachine()
    {
    }

    /// <summary>
    /// Registers the framework's own states; overrides call it first, then add theirs.
    /// </summary>
    public virtual void Initialize()
    {
        RegistState(new WLoadingState(this));
    }

    protected void RegistState(WGameState state)
    {
        // Keyed by the concrete type, so registering a second state of the same type replaces the
        // first.
        _type2State[state.GetType()] = state;
    }

    public void Enter<T>(params object[] args) where T : WGameState
    {
        Enter(typeof(T), args);
    }

    public void Enter(Type stateType, params object[] args)
    {
        WGameState state;
        // An unregistered type logs and returns, leaving the current state running untouched.
        if (!_type2State.TryGetValue(stateType, out state))
        {
            UnityEngine.Debug.LogError("未注册的状态: " + stateType);
            return;
        }
        // Entering the state that is already current still runs its Exit, then its Enter again.
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = state;
        // Null args become an empty array, so states can read args.Length without a null check.
        state.Enter(args ?? new object[0]);
    }

    public virtual void DoUpdate()
    {
        if (_currentState != null)
        {
            _currentState.DoUpdate();
        }
    }

    public virtual void DoFixedUpdate()
    {
        if (_currentState != null)
        {
            _currentState.DoFixedUpdate();
        }
    }

    public virtual void DoLateUpdate()
    {
        if (_currentState != null)
        {
            _currentState.DoLateUpdate();
        }
    }

    public virtual void DoOnGUI()
    {
        if (_currentState != null)
        {
            _currentState.DoOnGUI();
        }
    }
}

/// <summary>
/// One state of the game machine.
/// </summary>
public class WGameState
{
    private readonly WGameMachine _machine;
    private EStatePhase _phase = EStatePhase.Empty;

    public WGameState(WGameMachine machine)
    {
        _machine = machine;
    }

    public WGameMachine machine
    {
        get { return _machine; }
    }

    public EStatePhase phase
    {
        get { return _phase; }
        protected set { _phase = value; }
    }

    public virtual void Enter(params object[] args)
    {
        _phase = EStatePhase.Doing;
    }

    public virtual void Exit()
    {
        _phase = EStatePhase.Empty;
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void DoFixedUpdate()
    {
    }

    public virtual void DoLateUpdate()
    {
    }

    public virtual void DoOnGUI()
    {
    }
}
