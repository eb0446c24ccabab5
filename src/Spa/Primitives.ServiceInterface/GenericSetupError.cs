namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// Error codes (ERR?) that a setup tells apart when the instrument reports them as a
    /// <see cref="GenericSetupException"/>: those of the high voltage module, which a bias retention needs.
    /// </summary>
    public enum GenericSetupError
    {
        InternalReferenceLevelCalibration = 651,
        InternalLowDrivingStageNotReady = 652,
        HighVoltageModuleNotFound = 653
    }
}
