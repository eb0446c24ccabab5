using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Averaging of the high speed ADC.
    /// </summary>
    public interface IHsAdcAveragingSetup
    {
        IDescriptor Mode { get; }

        IQualifiedDouble Coeff { get; set; }

        double EquivalentApertureTime { get; }
    }

    public interface IHsAdcAutoAveragingSetup : IHsAdcAveragingSetup
    {
    }

    public interface IHsAdcManualAveragingSetup : IHsAdcAveragingSetup
    {
    }

    public interface IHsAdcPlcAveragingSetup : IHsAdcAveragingSetup
    {
    }

    public interface IHsAdcTimeAveragingSetup : IHsAdcAveragingSetup
    {
    }

    /// <summary>
    /// Wait times of the source and of the monitor.
    /// </summary>
    public interface IWaitTimeSetup
    {
        IQualifiedDouble SourceCoeff { get; set; }

        IQualifiedDouble SourceOffset { get; set; }

        IDescriptor SourceStat { get; set; }

        IDescriptorSet SourceStats { get; }

        IQualifiedDouble MonitorCoeff { get; set; }

        IQualifiedDouble MonitorOffset { get; set; }

        IDescriptor MonitorStat { get; set; }

        IDescriptorSet MonitorStats { get; }
    }
}
