/// <summary>
/// A map element that can be put in use, released and queried.
/// </summary>
public interface IMapElement
{
    bool IsUsed();
    void StartUse();
    void StopUse();
}
