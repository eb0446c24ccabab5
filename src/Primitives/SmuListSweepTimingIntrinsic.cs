using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Nls;
using System.Xml.Serialization;
using Lex = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// An abstract base class representing a step-by-step setup for a SMU.
    /// </summary>
    [XmlRoot("SmuListSweepTimingIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuListSweepTimingIntrinsic : SetupIntrinsic
    {
        #region Manifest constants //--------------------------------------------

        /// <summary>
        /// Minimum number of the step.
        /// </summary>
        public const int MinCount = 1;

        /// <summary>
        /// Maximum number of the step.
        /// </summary>
        public const int MaxCount = 1001;

        #endregion
        #region Manifest constants //--------------------------------------------

        /// <summary>
        /// Attributes of <see cref="HoldTime"/>.
        /// </summary>
        public class HoldTimeTraits
        {
            /// <summary>
            /// Minimum value (s).
            /// </summary>
            public const double MinValue = 0d;

            /// <summary>
            /// Maximum value (s).
            /// </summary>
            public const double MaxValue = 655.35;

            /// <summary>
            /// Resolution (s).
            /// </summary>
            public const double Resolution = 0.01;

            /// <summary>
            /// Default value (s).
            /// </summary>
            public const double DefaultValue = 0d;
        }

        /// <summary>
        /// Attributes of <see cref="DelayTime"/> and <see cref="DelayTimeSclr"/>.
        /// </summary>
        public class DelayTimeTraits
        {
            /// <summary>
            /// Minimum value (s).
            /// </summary>
            public const double MinValue = 0d;

            /// <summary>
            /// Maximum value (s).
            /// </summary>
            public const double MaxValue = 65.535;

            /// <summary>
            /// Resolution (s).
            /// </summary>
            public const double Resolution = 0.0001;

            /// <summary>
            /// Default value (s).
            /// </summary>
            public const double DefaultValue = 0d;
        }

        /// <summary>
        /// Defaults for <see cref="SmuListSweepTimingIntrinsic"/>.
        /// </summary>
        public class Default
        {
            /// <summary>
            /// Hold time (s).
            /// </summary>
            public const double HoldTime = 0d;

            /// <summary>
            /// Step delay times (s).
            /// </summary>
            public static readonly double[] DelayTimes = new double[] {0d};
        }

        #endregion
        #region Object references   //--------------------------------------------
        #endregion
        #region Fields              //--------------------------------------------

        /// <summary>
        /// Typical allowed values of <see cref="HoldTime"/>.
        /// This field may be used as the input for the parameter
        /// setup probe set. Note that this field does NOT necessarily
        /// allow the input of HoldTimeTraits.MinValue and HoldTimeTraits.MaxValue
        /// </summary>
        protected static readonly IQualifiedDouble[] typicalHoldTimes = new IQualifiedDouble[] 
            {
                new FullScaleQualifiedDouble(HoldTimeTraits.MinValue),
                new FullScaleQualifiedDouble(1d),
                new FullScaleQualifiedDouble(2d),
                new FullScaleQualifiedDouble(5d),
                new FullScaleQualifiedDouble(10d),
                new FullScaleQualifiedDouble(20d),
                new FullScaleQualifiedDouble(50d)
            };

        /// <summary>
        /// Typical allowed values of <see cref="DelayTime"/>.
        /// This field may be used as the input for the parameter
        /// setup probe set. Note that this field does NOT necessarily
        /// allow the input of <see cref="DelayTimeTraits.MinValue"/> and 
        /// <see cref="DelayTimeTraits.MaxValue"/>.
        /// </summary>
        protected static readonly IQualifiedDouble[] typicalDelayTimes = new IQualifiedDouble[] 
            {
                new FullScaleQualifiedDouble(DelayTimeTraits.MinValue),
                new FullScaleQualifiedDouble(0.05),
                new FullScaleQualifiedDouble(0.1),
                new FullScaleQualifiedDouble(0.2),
                new FullScaleQualifiedDouble(0.5),
                new FullScaleQualifiedDouble(1.0),
                new FullScaleQualifiedDouble(2.0)
            };

        #endregion
        #region Construction/destruction //--------------------------------------
        #endregion
        #region Public properties   //-------------------------------------------

        /// <summary>
        /// Gets or sets hold time before step start (s).
        /// It is marked as optional (you need not input the value) and
        /// the default value is 0 s.
        /// </summary>
        [XmlIgnore]
        public virtual IQualifiedDouble HoldTime
        {
            get { return GetHoldTime(); }
            set { SetHoldTime(value); }
        }

        /// <summary>
        /// Gets allowed values of <see cref="HoldTime"/>.
        /// A typical subset may be fetched from the member property
        /// <see cref="typicalHoldTimes"/>.
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] HoldTimes
        {
            // This returns the shared static array itself, so an element written through it
            // changes for every instance.
            get { return typicalHoldTimes; }
        }

        /// <summary>
        /// Gets or sets step delay times (s).
        /// The count must be in the range from <see cref="MinCount"/> to <see cref="MaxCount"/>
        /// inclusive.
        /// </summary>
        [XmlIgnore]
        public virtual QualifiedDoubleTable DelayTime
        {
            get { return GetDelayTime(); }
            set { SetDelayTime(value); }
        }

        /// <summary>
        /// Gets allowed values of <see cref="DelayTime"/>.
        /// A typical subset may be fetched from the member property
        /// <see cref="typicalDelayTimes"/>.
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] DelayTimes
        {
            get { return typicalDelayTimes; }
        }

        /// <summary>
        /// Gets or sets step delay times (s) as a scalar.
        /// </summary>
        [XmlIgnore]
        public virtual IQualifiedDouble DelayTimeSclr
        {
            get { return GetDelayTimeSclr(); }
            set { SetDelayTimeSclr(value); }
        }

        /// <summary>
        /// Gets allowed values of <see cref="DelayTime"/>.
        /// A typical subset may be fetched from the member property
        /// <see cref="typicalDelayTimes"/>.
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] DelayTimeSclrs
        {
            // This shares the same typical list as DelayTimes, so the scalar and step forms offer
            // the same choices.
            get { return typicalDelayTimes; }
        }

        /// <summary>
        /// Gets number of the steps.
        /// </summary>
        [XmlIgnore]
        public int Count
        {
            get { return GetCount(); }
        }

        #endregion
        #region Public operations   //-------------------------------------------

        /// <summary>
        /// Converts to a commmand for the specified step.
        /// </summary>
        /// <param name="index">Step index.</param>
        /// <returns>Command.</returns>
        public abstract Lex.ICommand ToCommand(int index);

        /// <summary>
        /// Inspects if a new setup is allowed.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// You made a forbidden setup.
        /// </exception>
        public abstract void Inspect();

        #endregion
        #region Protected operations //------------------------------------------

        /// <summary>
        /// Implement this operation to get value of <see cref="HoldTime"/>.
        /// </summary>
        /// <returns>Value.</returns>
        protected abstract IQualifiedDouble GetHoldTime();

        /// <summary>
        /// Implement this operation to set value of <see cref="HoldTime"/>.
        /// </summary>
        /// <param name="value">Value.</param>
        protected abstract void SetHoldTime(IQualifiedDouble value);

        /// <summary>
        /// Implement this operation to get value of <see cref="DelayTime"/>.
        /// </summary>
        /// <returns>Value.</returns>
        protected abstract QualifiedDoubleTable GetDelayTime();

        /// <summary>
        /// Implement this operation to set value of <see cref="DelayTime"/>.
        /// </summary>
        /// <param name="value">Value.</param>
        protected abstract void SetDelayTime(QualifiedDoubleTable value);

        /// <summary>
        /// Implement this operation to get value of <see cref="DelayTimeSclr"/>.
        /// </summary>
        /// <returns>Value.</returns>
        protected abstract IQualifiedDouble GetDelayTimeSclr();

        /// <summary>
        /// Implement this operation to set value of <see cref="DelayTimeSclr"/>.
        /// </summary>
        /// <param name="value">Value.</param>
        protected abstract void SetDelayTimeSclr(IQualifiedDouble value);

        /// <summary>
        /// Implement this operation to get value of <see cref="Count"/>.
        /// </summary>
        /// <returns>Value.</returns>
        protected abstract int GetCount();

        /// <summary>
        /// Verifies a hold time.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <exception cref="SmuSweepHoldTimeOutOfRangeException"><paramref name="value"/>
        /// is out of range.</exception>
        protected static void VerifyHoldTime(IQualifiedDouble value)
        {
            // Verify sanity.
            if (value == null)
            {
                // The null test comes first so that value.Value below is never read on a null
                // reference.
                throw new System.ArgumentNullException();
            }

            // Verify hold time.
            if (!InHoldTimeRange(value.Value))
            {
                // The message reports the nominal limits, but the test itself accepts values up to
                // one resolution step beyond them (see InHoldTimeRange).
                throw new SmuSweepHoldTimeOutOfRangeException(
                            HoldTimeTraits.MinValue, HoldTimeTraits.MaxValue);
            }

        }

        /// <summary>
        /// Verifies a delay time as step.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <exception cref="SmuSweepDelayTimeOutOfRangeException"><paramref name="value"/>
        /// is out of range.</exception>
        protected static void VerifyDelayTime(QualifiedDoubleTable value)
        {
            // Verify sanity.
            if (value == null)
            {
                // The null test comes first because both later checks dereference the table.
                throw new System.ArgumentNullException();
            }

            // Verify delay time.
            if (!InDelayTimeRange(value))
            {
                // Values are checked before the list length. A table that is both too long and out
                // of range therefore reports the range error.
                throw new SmuSweepDelayTimeOutOfRangeException(
                            DelayTimeTraits.MinValue, DelayTimeTraits.MaxValue);
            }
 
            // Verify list length.
            if (value.Depth < MinCount || value.Depth > MaxCount)
            {
                // Depth must be between MinCount and MaxCount inclusive (1 to 1001). For example,
                // 1002 entries throw here with Depth 1002.
                throw new ServiceInterface.IvListSweepDelayTimeListLengthOutOfRangeException(
                            value.Depth, MinCount, MaxCount);
            }

        }

        /// <summary>
        /// Creates a hold time.
        /// </summary>
        /// <param name="value">Value (s).</param>
        /// <returns>Instance.</returns>
        protected static IQualifiedDouble CreateHoldTime(double value)
        {
            // The value is not range-checked here; callers use VerifyHoldTime for that. It carries
            // the 0.01 s hold resolution and a valid qualifier.
            return new QualifiedDouble(
                        value, int.MaxValue, HoldTimeTraits.Resolution, new ValidValidityQualifier());
        }

        /// <summary>
        /// Creates a delay time as step.
        /// </summary>
        /// <param name="values">Values (s).</param>
        /// <returns>Instance.</returns>
        protected static QualifiedDoubleTable CreateDelayTime(double[] values)
        {
            // The second argument is a zero-valued template that carries the 0.0001 s delay
            // resolution for every entry. The values themselves are not range-checked here.
            return new QualifiedDoubleTable(
                        values,
                        new QualifiedDouble(
                            0d, int.MaxValue, DelayTimeTraits.Resolution,
                            new ValidValidityQualifier()));
        }

        /// <summary>
        /// Creates a delay time as scalar.
        /// </summary>
        /// <param name="value">Value (s).</param>
        /// <returns>Instance.</returns>
        protected static IQualifiedDouble CreateDelayTime(double value)
        {
            return new QualifiedDouble(
                        value, int.MaxValue, DelayTimeTraits.Resolution,
                        new ValidValidityQualifier());
        }

        /// <summary>
        /// Creates a delay time as scalar.
        /// </summary>
        /// <param name="value">Value (s).</param>
        /// <returns>Instance.</returns>
        protected static IQualifiedDouble CreateDelayTimeSclr(double value)
        {
            // The scalar form reuses the step form, so DelayTimeSclr and DelayTime always share
            // the 0.0001 s resolution.
            return CreateDelayTime(value);
        }

        #endregion
        #region Private functions //---------------------------------------------

        /// <summary>
        /// Tests if a hold time is in range.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>The flag that is true if the specified
        /// value is between <see cref="HoldTimeTraits.MinValue"/> and
        /// <see cref="HoldTimeTraits.MaxValue"/>.</returns>
        protected static bool InHoldTimeRange(double value)
        {
            // Both bounds are exclusive but widened by one resolution step. Accepted values are
            // above -0.01 and below 655.36, so -0.005 passes and 655.36 fails. NaN fails because
            // both comparisons are false.
            return value > HoldTimeTraits.MinValue - HoldTimeTraits.Resolution
                     && value < HoldTimeTraits.MaxValue + HoldTimeTraits.Resolution;
        }

        /// <summary>
        /// Tests if a delay time is in range.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>The flag that is true if the specified
        /// value is between <see cref="DelayTimeTraits.MinValue"/> and
        /// <see cref="DelayTimeTraits.MaxValue"/>.</returns>
        protected static bool InDelayTimeRange(QualifiedDoubleTable value)
        {
            // Only table[0] is scanned, and every entry must pass. An empty sequence returns true.
            foreach (double delayTime in value[0])
            {
                if (!InDelayTimeRange(delayTime))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests if a delay time is in range.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>The flag that is true if the specified
        /// value is between <see cref="DelayTimeTraits.MinValue"/> and
        /// <see cref="DelayTimeTraits.MaxValue"/>.</returns>
        protected static bool InDelayTimeRange(double value)
        {
            // Accepted values are above -0.0001 and below 65.5351, so 65.535 passes. NaN fails
            // because both comparisons are false.
            return value > DelayTimeTraits.MinValue - DelayTimeTraits.Resolution
                     && value < DelayTimeTraits.MaxValue + DelayTimeTraits.Resolution;
        }

        /// <summary>
        /// Gets a value for the specified index that is can be out of range.
        /// The definitions of this may be altered by the derived classes.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <param name="index">Index.</param>
        /// <returns>Value.</returns>
        protected static double GetValue(double[] values, int index)
        {
            // The index wraps: with 3 values, index 4 returns values[1]. An empty array throws
            // DivideByZeroException. A negative index keeps its sign under % (-1 % 3 is -1), so it
            // throws IndexOutOfRangeException.
            return values[index%values.Length];
        }

        #endregion
    }
}
