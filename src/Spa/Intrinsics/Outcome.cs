namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
    /// <summary>
    /// Whether an operation on the instrument succeeded.
    /// </summary>
    public enum Outcome
    {
        Success,
        Failure
    }
}
