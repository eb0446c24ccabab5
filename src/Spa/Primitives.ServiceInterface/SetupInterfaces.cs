using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// A setup of the instrument.
    /// </summary>
    public interface ISetup
    {
    }

    /// <summary>
    /// The connection of one channel unit.
    /// </summary>
    public interface IChannelUnitPortSetup
    {
        IResourceDescriptor ResDscr { get; }
    }

    /// <summary>
    /// The connection of one SMU.
    /// </summary>
    public interface ISmuPortSetup
    {
        ISmuDescriptor SmuDscr { get; }
    }

    /// <summary>
    /// The connections of the channel units, in the order they are set up.
    /// </summary>
    public interface IPortSetupSequence
    {
        IChannelUnitPortSetup this[int index] { get; }
    }

    /// <summary>
    /// The connections of several channel units.
    /// </summary>
    public interface IMultiChannelPortSetup
    {
        IPortSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The bias output of one channel unit.
    /// </summary>
    public interface IChannelUnitBiasSetup
    {
        IChannelUnit ChannelUnit { get; }

        IResourceDescriptor ResDscr { get; }
    }

    /// <summary>
    /// The bias outputs of the channel units, in the order they are set up.
    /// </summary>
    public interface IBiasSetupSequence
    {
        IChannelUnitBiasSetup this[int index] { get; }
    }

    /// <summary>
    /// The bias outputs of several channel units.
    /// </summary>
    public interface IMultiChannelBiasSetup
    {
        IBiasSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The monitor (measurement) of one channel unit.
    /// </summary>
    public interface IChannelUnitMonitorSetup
    {
        IChannelUnit ChannelUnit { get; }

        IResourceDescriptor ResDscr { get; }
    }

    /// <summary>
    /// The monitors of the channel units, in the order they are set up.
    /// </summary>
    public interface IMonitorSetupSequence
    {
        IChannelUnitMonitorSetup this[int index] { get; }
    }

    /// <summary>
    /// The monitors of several channel units.
    /// </summary>
    public interface IMultiChannelMonitorSetup
    {
        IMonitorSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The monitors of several SMUs.
    /// </summary>
    public interface IMultiChannelSmuMonitorSetup
    {
        IMonitorSetupSequence Sequence { get; }
    }

    /// <summary>
    /// The monitors of a multi-channel sweep.
    /// </summary>
    public interface IMultiChannelIvSweepMonitorSetup
    {
    }

    /// <summary>
    /// The monitors of a staircase sweep.
    /// </summary>
    public interface IIvSweepMonitorSetup
    {
    }

    /// <summary>
    /// The monitors of a list sweep.
    /// </summary>
    public interface IIvListSweepMonitorSetup
    {
    }

    /// <summary>
    /// What the sources output after a sweep.
    /// </summary>
    public interface IPostOutputSetup
    {
    }

    /// <summary>
    /// The selector (SMU/PGU selector) of the instrument.
    /// </summary>
    public interface ISelectorController
    {
    }

    /// <summary>
    /// The semiconductor relays of the selector.
    /// </summary>
    public interface ISelectorSemiconductorRelaySetup
    {
    }
}
