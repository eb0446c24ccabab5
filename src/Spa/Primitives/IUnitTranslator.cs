using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Converts a unit string (as the SPA manual names a unit) to its resource descriptor.
    /// </summary>
    public interface IUnitTranslator
    {
    }
}
