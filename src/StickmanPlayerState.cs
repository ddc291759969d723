/// <summary>
/// Two enums: a stickman's life state and how its motion begins.
/// </summary>
public enum StickmanPlayerState
{
    alive,
    dead
}

public enum StickmanMotionStartType
{
    run,
    jump
}
