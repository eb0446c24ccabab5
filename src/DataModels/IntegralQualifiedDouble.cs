/*
 * Holds a whole number as a qualified double: both constructors give QualifiedDoubleBase
 * resolution 1 and int.MaxValue significant digits, and the one-argument form marks the value
 * valid.
 */
using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A whole number held as a qualified double (resolution 1).
    /// </summary>
    [Serializable]
    public class IntegralQualifiedDouble : QualifiedDoubleBase
    {
        public IntegralQualifiedDouble(double value)
            : this(value, new ValidValidityQualifier())
        {
        }

        public IntegralQualifiedDouble(double value, ValidityQualifier validity)
            : base(value, int.MaxValue, 1d, validity)
        {
        }

        protected IntegralQualifiedDouble(IntegralQualifiedDouble x)
            : base(x)
        {
        }

        public override object Clone()
        {
            // Builds a fresh object of this same type through the protected copy constructor.
            return new IntegralQualifiedDouble(this);
        }
    }
}
