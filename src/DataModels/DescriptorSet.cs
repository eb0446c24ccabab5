using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// The list both descriptor sets keep (DescriptorSet, DatumDescriptorSet): items keep the order they were
    /// added in, a name is there at most once, and they are found by name.
    /// </summary>
    [Serializable]
    public abstract class DescriptorList<T> : AutoMarshalByRefObject, IEnumerable
        where T : class, IDescriptor
    {
        private List<T> items;

        protected DescriptorList()
        {
            items = new List<T>();
        }

        protected DescriptorList(DescriptorList<T> x)
        {
            if (x == null) throw new ArgumentNullException("x");
            items = new List<T>(x.items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Adds an item; an item of a name already there is refused with the given message.</summary>
        protected void Add(T item, string duplicateMessage)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (IndexOf(item.Name) >= 0) throw new ArgumentException(duplicateMessage + item.Name, "item");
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

        public T[] ToArray()
        {
            return items.ToArray();
        }

        /// <summary>A shallow copy with its own list.</summary>
        protected DescriptorList<T> CloneList()
        {
            var result = (DescriptorList<T>)MemberwiseClone();
            result.items = new List<T>(items);
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// An ordered set of descriptors: items keep the order they were added in, and are found by name.
    /// </summary>
    [Serializable]
    public class DescriptorSet : DescriptorList<IDescriptor>, IDescriptorSet
    {
        public DescriptorSet()
        {
        }

        public DescriptorSet(params IDescriptor[] items)
            : this()
        {
            if (items == null) throw new ArgumentNullException("items");
            foreach (var item in items) Add(item);
        }

        protected DescriptorSet(DescriptorSet x)
            : base(x)
        {
        }

        /// <summary>Adds an item; an item of the same name is refused.</summary>
        public virtual void Add(IDescriptor item)
        {
            Add(item, "Duplicate name: ");
        }

        public virtual object Clone()
        {
            return CloneList();
        }
    }
}
