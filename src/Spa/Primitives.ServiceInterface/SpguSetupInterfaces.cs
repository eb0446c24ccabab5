namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The pulse generator units (SPGU) of several channels.
    /// </summary>
    public interface IMultiChannelSpguSetup
    {
        ISpguRunControlSetup RunControl { get; }

        IMultiChannelSpguLoadSetup Load { get; }

        IMultiChannelSpguPulseSetup Pulse { get; }

        IMultiChannelSpguAlwgSetup Alwg { get; }

        IMultiChannelSpguOutputImpedanceSetup OutputImpedance { get; }
    }

    /// <summary>
    /// How the SPGUs run.
    /// </summary>
    public interface ISpguRunControlSetup
    {
    }

    /// <summary>
    /// The loads of the SPGU channels.
    /// </summary>
    public interface IMultiChannelSpguLoadSetup
    {
    }

    /// <summary>
    /// The pulses of the SPGU channels.
    /// </summary>
    public interface IMultiChannelSpguPulseSetup
    {
    }

    /// <summary>
    /// The arbitrary linear waveforms of the SPGU channels.
    /// </summary>
    public interface IMultiChannelSpguAlwgSetup
    {
    }

    /// <summary>
    /// The output impedances of the SPGU channels.
    /// </summary>
    public interface IMultiChannelSpguOutputImpedanceSetup
    {
    }
}
