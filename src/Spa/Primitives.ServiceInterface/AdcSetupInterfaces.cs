using Agilent.B1500.DataModels;
using SI = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The A/D converters of the instrument: high speed and high resolution.
    /// </summary>
    public interface IAdcSetup
    {
        IHsAdcSetup HsAdc { get; }

        IHrAdcSetup HrAdc { get; }
    }

    /// <summary>
    /// The high speed A/D converter: its averaging.
    /// </summary>
    public interface IHsAdcSetup
    {
        SI.IHsAdcAutoAveragingSetup Auto { get; }

        SI.IHsAdcManualAveragingSetup Manual { get; }

        SI.IHsAdcPlcAveragingSetup Plc { get; }

        SI.IHsAdcTimeAveragingSetup Time { get; }
    }

    /// <summary>
    /// The high resolution A/D converter: its integration time and its auto zero.
    /// </summary>
    public interface IHrAdcSetup
    {
        IDescriptor AutoZeroSwitch { get; set; }

        IDescriptorSet AutoZeroSwitches { get; }

        IHrAdcAutoIntegTimeSetup Auto { get; }

        IHrAdcManualIntegTimeSetup Manual { get; }

        IHrAdcPlcIntegTimeSetup Plc { get; }
    }

    /// <summary>
    /// The integration time of the high resolution A/D converter.
    /// </summary>
    public interface IHrAdcIntegTimeSetup
    {
    }

    public interface IHrAdcAutoIntegTimeSetup : IHrAdcIntegTimeSetup
    {
    }

    public interface IHrAdcManualIntegTimeSetup : IHrAdcIntegTimeSetup
    {
    }

    public interface IHrAdcPlcIntegTimeSetup : IHrAdcIntegTimeSetup
    {
    }
}
