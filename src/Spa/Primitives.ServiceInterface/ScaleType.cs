namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The scale of a series of values.
    /// </summary>
    public enum ScaleType
    {
        Linear,
        Logarithmic
    }

    /// <summary>
    /// How a value between two points of a table is found.
    /// </summary>
    public enum InterpolationType
    {
        Linear,
        Logarithmic
    }
}
