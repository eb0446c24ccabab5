using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// An ordered set of values: each value at most once, in the order added.
    /// </summary>
    public interface ISet<T> : IEnumerable<T>
    {
        T this[int index] { get; }

        bool Contains(T item);
    }

    /// <summary>
    /// An ordered set of values: each value at most once, in the order added.
    /// </summary>
    [Serializable]
    public class Set<T> : ISet<T>
    {
        private readonly List<T> items;

        public Set()
        {
            items = new List<T>();
        }

        public Set(IEnumerable<T> items)
            : this()
        {
            if (items == null) throw new ArgumentNullException("items");
            foreach (var item in items) Add(item);
        }

        public Set(params T[] items)
            : this((IEnumerable<T>)items)
        {
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Adds an item unless it is there already; tells whether it was added.</summary>
        public bool Add(T item)
        {
            if (items.Contains(item)) return false;
            items.Add(item);
            return true;
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
