using System;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A named item; two descriptors are equal when their names are.
    /// </summary>
    [Serializable]
    public class Descriptor : AutoMarshalByRefObject, IDescriptor
    {
        internal string name; // set after construction only by SmuDescriptor.Unit (XML)

        public Descriptor()
            : this(string.Empty)
        {
        }

        public Descriptor(string name)
            : this(name, null)
        {
        }

        public Descriptor(string name, string description)
            : this(name, description, null)
        {
        }

        public Descriptor(string name, string description, string tag)
        {
            this.name = name ?? string.Empty;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>A copy of the same kind (a descriptor's name, description and tag don't change).</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            var x = obj as IDescriptor;
            if (x == null) throw new ArgumentException("obj");
            return string.CompareOrdinal(name, x.Name);
        }

        public override bool Equals(object obj)
        {
            var x = obj as IDescriptor;
            return x != null && x.Name == name;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
