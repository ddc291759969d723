public class RunStartEventParams
{
    // 0..1 share of the run speed range.
    public float runForce;
}
