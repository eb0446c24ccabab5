/*
 * Keeps resource descriptors in insertion order and refuses duplicates. Contains and IndexOf use
 * the descriptors' Equals, which goes by name, so lookups accept any IResourceDescriptor. Clone
 * gives a copy with its own list but the same descriptor objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
    /// <summary>
    /// An ordered set of resource descriptors.
    /// </summary>
    public interface IResourceDescriptorSet
    {
        int Count { get; }

        IResourceDescriptor this[int index] { get; }
    }

    /// <summary>
    /// An ordered set of resource descriptors: they keep the order they were added in, each at most once.
    /// </summary>
    [Serializable]
    public class ResourceDescriptorSet : AutoMarshalByRefObject, IResourceDescriptorSet, ICloneable, IEnumerable
    {
        /// <summary>
        /// Not readonly because Clone swaps in a fresh list on the copy.
        /// </summary>
        private List<ResourceDescriptor> items;

        public ResourceDescriptorSet()
        {
            items = new List<ResourceDescriptor>();
        }

        public ResourceDescriptorSet(params ResourceDescriptor[] items)
            : this()
        {
            if (items == null) throw new ArgumentNullException("items");
            // A duplicate among the arguments throws ArgumentException, and no set is returned.
            foreach (var item in items) Add(item);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ResourceDescriptor this[int index]
        {
            get { return items[index]; }
        }

        IResourceDescriptor IResourceDescriptorSet.this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Adds a descriptor; one equal to a descriptor already there is refused.</summary>
        public void Add(ResourceDescriptor item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // Equality is by name, so a descriptor with the same name but a different qualifier
            // counts as a duplicate.
            if (items.Contains(item)) throw new ArgumentException("Duplicate resource: " + item.Name, "item");
            items.Add(item);
        }

        public bool Contains(IResourceDescriptor item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(IResourceDescriptor item)
        {
            if (item == null) return -1;
            for (int i = 0; i < items.Count; ++i)
            {
                // Matches the first descriptor whose name equals the item's; returns -1 for null
                // or no match.
                if (items[i].Equals(item)) return i;
            }
            return -1;
        }

        public ResourceDescriptorSet Clone()
        {
            var result = (ResourceDescriptorSet)MemberwiseClone();
            // The copy gets its own list, so adding to it leaves the original unchanged; the
            // descriptors themselves are shared.
            result.items = new List<ResourceDescriptor>(items);
            return result;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
