using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A double value known at full scale: every digit counts, no resolution limit.
    /// </summary>
    [Serializable]
    public class FullScaleQualifiedDouble : QualifiedDoubleBase
    {
        public FullScaleQualifiedDouble(double value)
            : this(value, new ValidValidityQualifier())
        {
        }

        /// <summary>
        /// int.MaxValue significant digits with resolution 0 sets no digit or step limit on the
        /// value.
        /// </summary>
        public FullScaleQualifiedDouble(double value, ValidityQualifier validity)
            : base(value, int.MaxValue, 0d, validity)
        {
        }

        protected FullScaleQualifiedDouble(FullScaleQualifiedDouble x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new FullScaleQualifiedDouble(this);
        }
    }
}
