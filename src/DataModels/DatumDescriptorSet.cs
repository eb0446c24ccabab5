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

        int IndexOf(string name);
    }

    /// <summary>
    /// An ordered set of datum descriptors: they keep the order they were added in, a name is there
    /// at most once, and they are found by name.
    /// </summary>
    [Serializable]
    public class DatumDescriptorSet : AutoMarshalByRefObject, IDatumDescriptorSet, IEnumerable
    {
        private List<DatumDescriptor> items;

        public DatumDescriptorSet()
        {
            items = new List<DatumDescriptor>();
        }

        public DatumDescriptorSet(params DatumDescriptor[] items)
            : this()
        {
            if (items == null) throw new ArgumentNullException("items");
            foreach (var item in items) Add(item);
        }

        protected DatumDescriptorSet(DatumDescriptorSet x)
        {
            if (x == null) throw new ArgumentNullException("x");
            items = new List<DatumDescriptor>(x.items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public DatumDescriptor this[int index]
        {
            get { return items[index]; }
        }

        IDescriptor IDescriptorSet.this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Adds a datum; a datum of a name already there is refused.</summary>
        public void Add(DatumDescriptor item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (IndexOf(item.Name) >= 0) throw new ArgumentException("Duplicate data name: " + item.Name, "item");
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

        public DatumDescriptor[] ToArray()
        {
            return items.ToArray();
        }

        IDescriptor[] IDescriptorSet.ToArray()
        {
            return items.ToArray();
        }

        public DatumDescriptorSet Clone()
        {
            var result = (DatumDescriptorSet)MemberwiseClone();
            result.items = new List<DatumDescriptor>(items);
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
