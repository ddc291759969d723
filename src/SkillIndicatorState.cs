/// <summary>
/// State of a skill indicator: locked, unlocked or used.
/// </summary>
public enum SkillIndicatorState
{
    locked = 0,
    unlocked = 1,
    used = 2
}
