namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// What a setup needs to set the instrument up.
    /// </summary>
    public interface ISetupContext
    {
        /// <summary>
        /// The input and output of the instrument's control unit.
        /// </summary>
        IControlUnitIO Cuio { get; }
    }
}
