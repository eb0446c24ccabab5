/*
 * Holds SMU descriptors in the order they were added, in a private list that only this class
 * changes, and offers lookup by position or by equality plus copies as arrays. The array
 * constructor and Clone copy the references into a new list, so later changes to the source array
 * or to the clone leave this set unchanged.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// An ordered set of SMU descriptors.
    /// </summary>
    [Serializable]
    public class SmuDescriptorSet : ISmuDescriptorSet, ICloneable
    {
        private readonly List<SmuDescriptor> items;

        public SmuDescriptorSet()
        {
            items = new List<SmuDescriptor>();
        }

        public SmuDescriptorSet(SmuDescriptor[] items)
        {
            Throw.ForNull(items);
            this.items = new List<SmuDescriptor>(items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public SmuDescriptor this[int index]
        {
            get { return items[index]; }
        }

        public void Add(SmuDescriptor item)
        {
            Throw.ForNull(item);
            items.Add(item);
        }

        /// <summary>
        /// Returns the first position whose descriptor Equals the argument, so with duplicates the
        /// earliest wins; null or no match gives -1.
        /// </summary>
        public int IndexOf(IResourceDescriptor item)
        {
            if (item == null)
            {
                return -1;
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Equals(item))
                {
                    return i;
                }
            }
            return -1;
        }

        public SmuDescriptor[] ToArray()
        {
            return items.ToArray();
        }

        /// <summary>
        /// Shallow: the new set shares the descriptors themselves with this one.
        /// </summary>
        public SmuDescriptorSet Clone()
        {
            return new SmuDescriptorSet(items.ToArray());
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
