/// <summary>
/// Implemented by objects reset on a level restart; Grab returns to its starting transform.
/// </summary>
public interface ILevelRestartable
{
    void OnLevelRestart();
}
