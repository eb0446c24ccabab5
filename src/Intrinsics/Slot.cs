/*
 * Represents a mainframe slot by an integer code; equality, hashing, ordering and text all come
 * from that code alone, so slots of any subclass compare and sort by code.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// A slot of the mainframe, known by its code; two slots are equal when their codes are.
    /// </summary>
    [Serializable]
    public class Slot : ISlot, IComparable
    {
        /// <summary>
        /// Protected, so slots are only made through subclasses.
        /// </summary>
        protected Slot(int code)
        {
            this.code = code;
        }

        public int Code
        {
            get { return this.code; }
        }

        public int CompareTo(object obj)
        {
            // Null sorts before every slot; a non-Slot argument throws ArgumentException.
            if (obj == null)
                return 1;
            Slot x = obj as Slot;
            if (x == null)
                throw new ArgumentException();
            return this.code.CompareTo(x.code);
        }

        public override bool Equals(object obj)
        {
            Slot x = obj as Slot;
            return x != null && x.code == this.code;
        }

        public override int GetHashCode()
        {
            // The code itself serves as the hash, matching Equals.
            return this.code;
        }

        public override string ToString()
        {
            return this.code.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private readonly int code;
    }
}
