/*
 * Pairs a minimum and a maximum qualified value behind an interface. Both bounds are required and
 * are fixed after construction. Cloning goes through the protected copy constructor, which clones
 * each bound.
 */
using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// The range a qualified value lies in: its minimum and maximum.
    /// </summary>
    public interface IQualifiedDoubleRange : ICloneable
    {
        IQualifiedDouble MinValue { get; }

        IQualifiedDouble MaxValue { get; }
    }

    /// <summary>
    /// A minimum and a maximum qualified value.
    /// </summary>
    [Serializable]
    public class QualifiedDoubleRange : IQualifiedDoubleRange
    {
        private readonly IQualifiedDouble minValue;
        private readonly IQualifiedDouble maxValue;

        /// <summary>
        /// The default range has both bounds at 0.
        /// </summary>
        public QualifiedDoubleRange()
            : this(new QualifiedDouble(0d), new QualifiedDouble(0d))
        {
        }

        public QualifiedDoubleRange(IQualifiedDouble minValue, IQualifiedDouble maxValue)
        {
            // No check that minValue is below maxValue; any order is kept.
            if (minValue == null) throw new ArgumentNullException("minValue");
            if (maxValue == null) throw new ArgumentNullException("maxValue");
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// Each bound is cloned, so a clone shares no bound object with its source.
        /// </summary>
        protected QualifiedDoubleRange(QualifiedDoubleRange x)
            : this((IQualifiedDouble)x.minValue.Clone(), (IQualifiedDouble)x.maxValue.Clone())
        {
        }

        public IQualifiedDouble MinValue
        {
            get { return minValue; }
        }

        public IQualifiedDouble MaxValue
        {
            get { return maxValue; }
        }

        public virtual object Clone()
        {
            return new QualifiedDoubleRange(this);
        }

        public override string ToString()
        {
            // Shows the bounds through their own ToString, in the form "[min, max]".
            return "[" + minValue + ", " + maxValue + "]";
        }
    }
}
