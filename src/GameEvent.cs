/// <summary>
/// GameAction is a parameterless callback; GameEvent names the events callbacks register for.
/// </summary>
public delegate void GameAction();

public enum GameEvent
{
    on_initialization,
    on_start_motion,
    on_start_gameplay,
    on_end_gameplay,
    on_restart
}
