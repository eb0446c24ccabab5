using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A named item (a mode, a switch position, a datum...).
    /// </summary>
    public interface IDescriptor : ICloneable, IComparable
    {
        string Name { get; }
    }

    /// <summary>
    /// An ordered set of descriptors.
    /// </summary>
    public interface IDescriptorSet : ICloneable
    {
        int Count { get; }

        IDescriptor this[int index] { get; }

        int IndexOf(IDescriptor item);

        IDescriptor[] ToArray();
    }
}
