namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// Current bias output of one SMU.
    /// </summary>
    public interface ISmuIBiasSetup : LormeTix.Primitives.ServiceInterface.ISmuBiasSetup
    {
    }

    /// <summary>
    /// Sweep output of the primary SMU of a staircase sweep.
    /// </summary>
    public interface ISmuPrimarySweepSetup
    {
        ISmuDescriptor SmuDscr { get; }

        ISmuSynchronousSweepSetup Synchronous { get; }
    }

    /// <summary>
    /// Current sweep output of the primary SMU of a staircase sweep.
    /// </summary>
    public interface ISmuPrimaryISweepSetup : ISmuPrimarySweepSetup
    {
        new LormeTix.Primitives.ServiceInterface.ISmuSynchronousISweepSetup Synchronous { get; }
    }

    /// <summary>
    /// Voltage sweep output of the primary SMU of a staircase sweep.
    /// </summary>
    public interface ISmuPrimaryVSweepSetup : ISmuPrimarySweepSetup
    {
        new LormeTix.Primitives.ServiceInterface.ISmuSynchronousVSweepSetup Synchronous { get; }
    }

    /// <summary>
    /// Sweep output of an SMU synchronous with the primary sweep.
    /// </summary>
    public interface ISmuSynchronousSweepSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Staircase sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondarySweepSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// List sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondaryListSweepSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Current list sweep output of a secondary SMU.
    /// </summary>
    public interface ISmuSecondaryIListSweepSetup : ISmuSecondaryListSweepSetup
    {
    }

    /// <summary>
    /// Sweep output of one SMU of a multi-channel sweep.
    /// </summary>
    public interface ISmuSweepRangeSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Current sweep output of one SMU of a multi-channel sweep.
    /// </summary>
    public interface ISmuISweepRangeSetup : ISmuSweepRangeSetup
    {
    }

    /// <summary>
    /// Voltage sweep output of one SMU of a multi-channel sweep.
    /// </summary>
    public interface ISmuVSweepRangeSetup : ISmuSweepRangeSetup
    {
    }

    /// <summary>
    /// Current or voltage sweep output of one SMU of a multi-channel sweep; one of them is effective.
    /// </summary>
    public interface ISmuIvSweepRangeSetup
    {
        ISmuSweepRangeSetup Sweep { get; }

        ISmuISweepRangeSetup ISweep { get; }

        ISmuVSweepRangeSetup VSweep { get; }
    }

    /// <summary>
    /// The sweep outputs of the SMUs of a multi-channel sweep, in order.
    /// </summary>
    public interface ISmuIvSweepRangeSetupSequence
    {
        ISmuIvSweepRangeSetup this[int index] { get; }
    }

    /// <summary>
    /// The list sweep outputs of the SMUs of a list sweep, in order.
    /// </summary>
    public interface ISmuIvListSweepSetupSequence
    {
        LormeTix.Primitives.ServiceInterface.ISmuIvListSweepSetup this[int index] { get; }
    }

    /// <summary>
    /// Pulse output of one SMU.
    /// </summary>
    public interface ISmuPulseSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// Current pulse output of one SMU.
    /// </summary>
    public interface ISmuIPulseSetup : ISmuPulseSetup
    {
    }

    /// <summary>
    /// Voltage pulse output of one SMU.
    /// </summary>
    public interface ISmuVPulseSetup : ISmuPulseSetup
    {
    }

    /// <summary>
    /// Current or voltage pulse output of one SMU; one of them is effective.
    /// </summary>
    public interface ISmuIvPulseSetup
    {
        ISmuPulseSetup Pulse { get; }

        ISmuIPulseSetup IPulse { get; }

        ISmuVPulseSetup VPulse { get; }
    }

    /// <summary>
    /// Current pulse output of one SMU channel of a multi-channel pulse.
    /// </summary>
    public interface ISmuIPulseChannelSetup : LormeTix.Primitives.ServiceInterface.ISmuPulseChannelSetup
    {
    }

    /// <summary>
    /// The pulse outputs of the SMU channels of a multi-channel pulse, in order.
    /// </summary>
    public interface ISmuIvPulseChannelSetupSequence
    {
        LormeTix.Primitives.ServiceInterface.ISmuIvPulseChannelSetup this[int index] { get; }
    }
}
