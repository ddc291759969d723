/// <summary>
/// Implemented by objects that react to a close event through CloseEvent.
/// </summary>
public interface ICloseEventHandler
{
    void CloseEvent();
}
