namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Converts unit string to ResourceDescriptor object.
    /// </summary>
    public class UnitTranslator
        : Spa.Primitives.IUnitTranslator
    {
        /// <summary>
        /// Converts unit string to corresponding ResourceDescriptor instance.
        /// </summary>
        /// <param name="unit">Unit string which is defined in SPA manual.</param>
        /// <returns>Corresponding ResourceDescriptor instance.</returns>
        public Generic.Primitives.ServiceInterface.ResourceDescriptor Translate(string unit)
        {
            // Parsing is left entirely to SmuDescriptor.Parse, so invalid or null unit strings
            // behave as that method does.
            return ServiceInterface.SmuDescriptor.Parse(unit);
        }
    }
}
