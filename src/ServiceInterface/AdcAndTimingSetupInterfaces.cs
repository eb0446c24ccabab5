using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Averaging of the high speed ADC.
    /// </summary>
    public interface IHsAdcAveragingSetup
    {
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
    }
}
