/*
 * Holds a double with caller-chosen significant digits, resolution and validity; the one-argument
 * form uses int.MaxValue digits, resolution 0 and a valid qualifier.
 */
using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A double value with its significant digits, its resolution and its validity.
    /// </summary>
    [Serializable]
    public class QualifiedDouble : QualifiedDoubleBase
    {
        public QualifiedDouble(double value)
            : this(value, int.MaxValue, 0d, new ValidValidityQualifier())
        {
        }

        public QualifiedDouble(double value, int significantDigits, double resolution, ValidityQualifier validity)
            : base(value, significantDigits, resolution, validity)
        {
        }

        protected QualifiedDouble(QualifiedDouble x)
            : base(x)
        {
        }

        public override object Clone()
        {
            // Returns a QualifiedDouble, so a subclass with fields of its own overrides Clone, as
            // QualifiedDoubleWithAlias does.
            return new QualifiedDouble(this);
        }
    }
}
