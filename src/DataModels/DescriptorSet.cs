using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// An ordered set of descriptors: items keep the order they were added in, and are found by name.
    /// </summary>
    [Serializable]
    public class DescriptorSet : AutoMarshalByRefObject, IDescriptorSet, IEnumerable
    {
        private List<IDescriptor> items;

        public DescriptorSet()
        {
            items = new List<IDescriptor>();
        }

        public DescriptorSet(params IDescriptor[] items)
            : this()
        {
            if (items == null) throw new ArgumentNullException("items");
            foreach (var item in items) Add(item);
        }

        protected DescriptorSet(DescriptorSet x)
        {
            if (x == null) throw new ArgumentNullException("x");
            items = new List<IDescriptor>(x.items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IDescriptor this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Adds an item; an item of the same name is refused.</summary>
        public virtual void Add(IDescriptor item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (IndexOf(item.Name) >= 0) throw new ArgumentException("Duplicate name: " + item.Name, "item");
            items.Add(item);
        }

        public bool Contains(IDescriptor item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(IDescriptor item)
        {
            return item == null ? -1 : IndexOf(item.Name);
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].Name == name) return i;
            }
            return -1;
        }

        public IDescriptor[] ToArray()
        {
            return items.ToArray();
        }

        public virtual object Clone()
        {
            var result = (DescriptorSet)MemberwiseClone();
            result.items = new List<IDescriptor>(items);
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
