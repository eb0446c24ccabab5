using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// The mainframe: its identity and its power line frequency.
    /// </summary>
    public interface IMainFrame
    {
    }

    /// <summary>
    /// The accessories of the mainframe (the ASU LEDs).
    /// </summary>
    public interface IAccessory
    {
        IDescriptor LedSwitch { get; set; }

        IDescriptorSet LedSwitches { get; }
    }

    /// <summary>
    /// A source/monitor unit.
    /// </summary>
    public interface ISmu : IChannelUnit
    {
    }

    /// <summary>
    /// A high power SMU.
    /// </summary>
    public interface IHpSmu : ISmu
    {
    }

    /// <summary>
    /// A medium power SMU.
    /// </summary>
    public interface IMpSmu : ISmu
    {
    }

    /// <summary>
    /// A high resolution SMU.
    /// </summary>
    public interface IHrSmu : ISmu
    {
    }

    /// <summary>
    /// A high resolution SMU with its atto sense and switch unit.
    /// </summary>
    public interface IAsHrSmu : ISmu
    {
    }

    public interface IHpSmuCollection : IChannelUnitCollection
    {
        new IHpSmu this[int index] { get; }
    }

    public interface IMpSmuCollection : IChannelUnitCollection
    {
        new IMpSmu this[int index] { get; }
    }

    public interface IHrSmuCollection : IChannelUnitCollection
    {
        new IHrSmu this[int index] { get; }
    }

    public interface IAsHrSmuCollection : IChannelUnitCollection
    {
        new IAsHrSmu this[int index] { get; }
    }
}
