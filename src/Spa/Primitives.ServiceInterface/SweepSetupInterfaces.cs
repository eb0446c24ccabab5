using SI = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The primary sweep of a staircase sweep: one SMU, current or voltage.
    /// </summary>
    public interface IPrimaryIvSweepSetup
    {
        ISmuPrimarySweepSetup Sweep { get; }

        ISmuPrimaryISweepSetup ISweep { get; }

        ISmuPrimaryVSweepSetup VSweep { get; }
    }

    /// <summary>
    /// The secondary sweep of a staircase sweep: one SMU, current or voltage.
    /// </summary>
    public interface ISecondaryIvSweepSetup
    {
        ISmuSecondarySweepSetup Sweep { get; }

        SI.ISmuSecondaryISweepSetup ISweep { get; }

        SI.ISmuSecondaryVSweepSetup VSweep { get; }
    }

    /// <summary>
    /// The sources of a staircase sweep.
    /// </summary>
    public interface IIvSweepSourceSetup
    {
        IPrimaryIvSweepSetup Primary { get; }

        ISecondaryIvSweepSetup Secondary { get; }
    }

    /// <summary>
    /// The timing of a staircase sweep.
    /// </summary>
    public interface IIvSweepTimingSetup
    {
    }

    /// <summary>
    /// The primary sweep of a multi-channel sweep: several SMUs.
    /// </summary>
    public interface IPrimaryMultiChannelIvSweepSetup
    {
        ISmuIvSweepRangeSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The sources of a multi-channel sweep.
    /// </summary>
    public interface IMultiChannelIvSweepSourceSetup
    {
        IPrimaryMultiChannelIvSweepSetup Primary { get; }

        ISecondaryIvSweepSetup Secondary { get; }
    }

    /// <summary>
    /// The primary sweep of a list sweep: several SMUs.
    /// </summary>
    public interface IPrimaryIvListSweepSetup
    {
        ISmuIvListSweepSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The secondary sweep of a list sweep: one SMU, current or voltage.
    /// </summary>
    public interface ISecondaryIvListSweepSetup
    {
        ISmuSecondaryListSweepSetup Sweep { get; }

        ISmuSecondaryIListSweepSetup ISweep { get; }

        SI.ISmuSecondaryVListSweepSetup VSweep { get; }
    }

    /// <summary>
    /// The sources of a list sweep.
    /// </summary>
    public interface IIvListSweepSourceSetup
    {
        IPrimaryIvListSweepSetup Primary { get; }

        ISecondaryIvListSweepSetup Secondary { get; }
    }

    /// <summary>
    /// The timing of a list sweep.
    /// </summary>
    public interface IIvListSweepTimingSetup
    {
    }

    /// <summary>
    /// The pulse outputs of several SMU channels.
    /// </summary>
    public interface IMultiChannelIvPulseSetup
    {
        ISmuIvPulseChannelSetupSequence Sequence { get; }
    }
}
