using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// An ordered set of datum descriptors.
    /// </summary>
    public interface IDatumDescriptorSet : IDescriptorSet
    {
        new DatumDescriptor this[int index] { get; }
    }

    /// <summary>
    /// An ordered set of datum descriptors: they keep the order they were added in, a name is there
    /// at most once, and they are found by name.
    /// </summary>
    [Serializable]
    public class DatumDescriptorSet : DescriptorList<DatumDescriptor>, IDatumDescriptorSet
    {
        public DatumDescriptorSet()
        {
        }

        IDescriptor IDescriptorSet.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>Adds a datum; a datum of a name already there is refused.</summary>
        public void Add(DatumDescriptor item)
        {
            Add(item, "Duplicate data name: ");
        }

        IDescriptor[] IDescriptorSet.ToArray()
        {
            return ToArray();
        }

        public DatumDescriptorSet Clone()
        {
            return (DatumDescriptorSet)CloneList();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
