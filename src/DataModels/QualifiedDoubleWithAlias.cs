/*
 * Adds a display symbol to a qualified double: ToString shows the alias when one is set, and
 * Equals also requires matching aliases when both sides carry one.
 */
using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A qualified double that stands for a symbol (e.g. "OFF") and shows as that symbol.
    /// </summary>
    [Serializable]
    public class QualifiedDoubleWithAlias : QualifiedDouble
    {
        private readonly string alias;

        /// <summary>
        /// A symbol-only value: its number is NaN, with a valid qualifier.
        /// </summary>
        public QualifiedDoubleWithAlias(string alias)
            : this(double.NaN, int.MaxValue, 0d, new ValidValidityQualifier(), alias)
        {
        }

        public QualifiedDoubleWithAlias(double value, int significantDigits, double resolution, ValidityQualifier validity, string alias)
            : base(value, significantDigits, resolution, validity)
        {
            this.alias = alias;
        }

        protected QualifiedDoubleWithAlias(QualifiedDoubleWithAlias x)
            : base(x)
        {
            alias = x.alias;
        }

        public override object Clone()
        {
            return new QualifiedDoubleWithAlias(this);
        }

        public override string ToString()
        {
            return alias ?? base.ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as QualifiedDoubleWithAlias;
            // Only another aliased value is checked here, so a plain QualifiedDouble falls through
            // to the base comparison alone.
            if (other != null && !string.Equals(alias, other.alias))
            {
                return false;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The alias stays out of the hash; any pair this Equals accepts has also passed
            // base.Equals.
            return base.GetHashCode();
        }
    }
}
