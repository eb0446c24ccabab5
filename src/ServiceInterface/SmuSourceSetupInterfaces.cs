using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Spot bias output of one SMU.
    /// </summary>
    public interface ISmuBiasSetup
    {
    }

    /// <summary>
    /// Voltage bias output of one SMU.
    /// </summary>
    public interface ISmuVBiasSetup : ISmuBiasSetup
    {
    }

    /// <summary>
    /// Current or voltage bias output of one SMU; one of them is effective.
    /// </summary>
    public interface ISmuIvBiasSetup
    {
        ISmuDescriptor SmuDscr { get; }

        ISmuBiasSetup Bias { get; }

        ISmuIBiasSetup IBias { get; }

        ISmuVBiasSetup VBias { get; }
    }

    /// <summary>
    /// List sweep output of one SMU.
    /// </summary>
    public interface ISmuListSweepSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Current list sweep output of one SMU.
    /// </summary>
    public interface ISmuIListSweepSetup : ISmuListSweepSetup
    {
    }

    /// <summary>
    /// Voltage list sweep output of one SMU.
    /// </summary>
    public interface ISmuVListSweepSetup : ISmuListSweepSetup
    {
    }

    /// <summary>
    /// Current or voltage list sweep output of one SMU; one of them is effective.
    /// </summary>
    public interface ISmuIvListSweepSetup
    {
        ISmuListSweepSetup Sweep { get; }

        ISmuIListSweepSetup ISweep { get; }

        ISmuVListSweepSetup VSweep { get; }
    }

    /// <summary>
    /// Voltage list sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondaryVListSweepSetup : ISmuSecondaryListSweepSetup
    {
    }

    /// <summary>
    /// Current staircase sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondaryISweepSetup : ISmuSecondarySweepSetup
    {
    }

    /// <summary>
    /// Voltage staircase sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondaryVSweepSetup : ISmuSecondarySweepSetup
    {
    }

    /// <summary>
    /// Current sweep output of an SMU synchronous with the primary sweep.
    /// </summary>
    public interface ISmuSynchronousISweepSetup : ISmuSynchronousSweepSetup
    {
    }

    /// <summary>
    /// Voltage sweep output of an SMU synchronous with the primary sweep.
    /// </summary>
    public interface ISmuSynchronousVSweepSetup : ISmuSynchronousSweepSetup
    {
    }

    /// <summary>
    /// Pulse output of one SMU channel.
    /// </summary>
    public interface ISmuPulseChannelSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Voltage pulse output of one SMU channel.
    /// </summary>
    public interface ISmuVPulseChannelSetup : ISmuPulseChannelSetup
    {
    }

    /// <summary>
    /// Current or voltage pulse output of one SMU channel; one of them is effective.
    /// </summary>
    public interface ISmuIvPulseChannelSetup
    {
        ISmuPulseChannelSetup Pulse { get; }

        ISmuIPulseChannelSetup IPulse { get; }

        ISmuVPulseChannelSetup VPulse { get; }
    }
}
