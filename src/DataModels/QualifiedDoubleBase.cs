/*
 * Holds a double together with its significant digits, resolution and validity, as the common base
 * of the qualified doubles. Derived types supply Clone, usually through the copy constructor,
 * which clones the validity. Equality and hashing look at the value and the valid flag only.
 */
using System;
using System.Globalization;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// Common part of the qualified doubles: the value and its qualifiers.
    /// </summary>
    [Serializable]
    public abstract class QualifiedDoubleBase : IQualifiedDouble
    {
        private double value;
        private int significantDigits;
        private double resolution;
        private ValidityQualifier validity;

        protected QualifiedDoubleBase(double value, int significantDigits, double resolution, ValidityQualifier validity)
        {
            this.value = value;
            this.significantDigits = significantDigits;
            this.resolution = resolution;
            // A null validity is replaced by a valid one, so Validity is never null.
            this.validity = validity ?? new ValidValidityQualifier();
        }

        protected QualifiedDoubleBase(QualifiedDoubleBase x)
        {
            if (x == null) throw new ArgumentNullException("x");
            value = x.value;
            significantDigits = x.significantDigits;
            resolution = x.resolution;
            // The validity is cloned so that a copy's qualifier is its own object.
            validity = (ValidityQualifier)x.validity.Clone();
        }

        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public int SignificantDigits
        {
            get { return significantDigits; }
        }

        public double Resolution
        {
            get { return resolution; }
        }

        public ValidityQualifier Validity
        {
            get { return validity; }
        }

        public abstract object Clone();

        public override bool Equals(object obj)
        {
            var x = obj as IQualifiedDouble;
            // NaN equals NaN here; digits, resolution and the validity reason are ignored, so 1.0
            // valid equals 1.0 valid with any reason text.
            return x != null && (x.Value == value || double.IsNaN(x.Value) && double.IsNaN(value))
                && x.Validity.Valid == validity.Valid;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            // Uses invariant culture, so 0.5 prints as "0.5" on every locale.
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
