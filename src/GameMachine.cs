/*
 * State machine that registers GamingState after its base initialization; GameState is the shared
 * base that binds states to this machine.
 */
using UnityEngine;

public class GameState : WGameState
{
    public GameState(GameMachine machine) : base(machine)
    {

    }
}

public class GameMachine : WGameMachine
{
    public GameMachine() : base()
    {

    }

    public override void Initialize()
    {
        base.Initialize();
        RegistState(new GamingState(this));
    }
}

public class GamingState : GameState
{
    public GamingState(GameMachine machine) : base(machine)
    {
    }
}
