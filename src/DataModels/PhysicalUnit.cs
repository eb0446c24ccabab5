namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// The physical unit of a datum.
    /// </summary>
    public enum PhysicalUnit
    {
        None,
        Voltage,
        Current,
        Time
    }
}
