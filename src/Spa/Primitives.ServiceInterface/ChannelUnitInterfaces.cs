using System.Collections;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// A unit of the instrument that has a channel (an SMU, the GNDU, ...).
    /// </summary>
    public interface IChannelUnit
    {
        ISlot Slot { get; }

        IChannel Channel { get; }
    }

    /// <summary>
    /// The channel units of one kind.
    /// </summary>
    public interface IChannelUnitCollection : ICollection
    {
        IChannelUnit this[int index] { get; }
    }

    /// <summary>
    /// The kind of an SMU.
    /// </summary>
    public interface ISmuQualifier
    {
    }

    /// <summary>
    /// Names one SMU.
    /// </summary>
    public interface ISmuDescriptor : IResourceDescriptor
    {
        ISmuQualifier Qualifier { get; }
    }

    /// <summary>
    /// An ordered set of SMU descriptors.
    /// </summary>
    public interface ISmuDescriptorSet
    {
    }
}
