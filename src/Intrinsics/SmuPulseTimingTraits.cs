namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Collections.Generic;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// The pulse timing limits of an SMU (PT): hold time, pulse delay, pulse width (duration), period and
    /// measurement delay, and the gap the period needs beyond the width.
    /// </summary>
    [Serializable]
    public sealed class SmuPulseTimingTraits
    {
        /// <summary>The SMUs of the mainframe (HPSMU, MPSMU, HRSMU): width 0.5 ms to 2 s, period 5 ms to 5 s.</summary>
        public static readonly SmuPulseTimingTraits AfSmu = CreateAfSmu();

        /// <summary>The virtual SMU: the same limits as the mainframe's SMUs.</summary>
        public static readonly SmuPulseTimingTraits VirtualSmu = CreateAfSmu();

        /// <summary>The virtual SMU of the E5270B model family.</summary>
        public static readonly SmuPulseTimingTraits VirtualSmuAgE5270B = CreateAfSmu();

        /// <summary>No SMU yet: no limits, the finest resolutions.</summary>
        public static readonly SmuPulseTimingTraits Null = new SmuPulseTimingTraits(
            new HoldTimeTraits(0.0, double.MaxValue, 0.0, 1e-6, new double[0]),
            new PulseDelayTraits(0.0, double.MaxValue, 0.0, 1e-6, new double[0]),
            new DurationTraits(0.0, double.MaxValue, 0.001, 1e-6, new double[0]),
            new PeriodTraits(0.0, double.MaxValue, 0.01, 1e-6, new double[0]),
            new MeasurementDelayTraits(0.0, double.MaxValue, 0.0, 1e-6, new double[0]),
            new DutyCycleTraits(double.MaxValue, 0.0, 0.0, 1.0));

        private SmuPulseTimingTraits(HoldTimeTraits holdTime, PulseDelayTraits pulseDelay, DurationTraits duration,
            PeriodTraits period, MeasurementDelayTraits measurementDelay, DutyCycleTraits dutyCycle)
        {
            this.holdTime = holdTime;
            this.pulseDelay = pulseDelay;
            this.duration = duration;
            this.period = period;
            this.measurementDelay = measurementDelay;
            this.dutyCycle = dutyCycle;
        }

        public HoldTimeTraits HoldTime
        {
            get { return this.holdTime; }
        }

        public PulseDelayTraits PulseDelay
        {
            get { return this.pulseDelay; }
        }

        public DurationTraits Duration
        {
            get { return this.duration; }
        }

        public PeriodTraits Period
        {
            get { return this.period; }
        }

        public MeasurementDelayTraits MeasurementDelay
        {
            get { return this.measurementDelay; }
        }

        public DutyCycleTraits DutyCycle
        {
            get { return this.dutyCycle; }
        }

        public IQualifiedDouble QualifyHoldTime(double value)
        {
            return this.holdTime.Qualify(value);
        }

        public IQualifiedDouble QualifyPulseDelay(double value)
        {
            return this.pulseDelay.Qualify(value);
        }

        public IQualifiedDouble QualifyDuration(double value)
        {
            return this.duration.Qualify(value);
        }

        public IQualifiedDouble QualifyPeriod(double value)
        {
            return value == 0.0 ? this.period.CreateAutoPeriod() : this.period.Qualify(value);
        }

        public IQualifiedDouble QualifyMeasurementDelay(double value)
        {
            return value == 0.0 ? this.measurementDelay.CreateAutoMeasurementDelay() : this.measurementDelay.Qualify(value);
        }

        public IQualifiedDouble CreateDefaultPeriod()
        {
            return QualifyPeriod(this.period.DefaultValue);
        }

        /// <summary>
        /// The gap the period needs beyond the end of a pulse of the given width.
        /// </summary>
        private double GetMinGap(double duration)
        {
            return duration <= this.dutyCycle.DurationThreshold
                ? this.dutyCycle.MinGapSubthreshold
                : this.dutyCycle.MinGapThreshold;
        }

        /// <summary>
        /// The shortest period for a pulse of the given delay and width.
        /// </summary>
        public IQualifiedDouble GetMinPeriod(double pulseDelay, double duration)
        {
            double value = Math.Max(this.period.MinValue, pulseDelay + duration + GetMinGap(duration));
            return this.period.QualifyUp(value);
        }

        /// <summary>
        /// The longest pulse delay for a pulse of the given width and period (also given in delayMax).
        /// </summary>
        public IQualifiedDouble GetMaxPulseDelay(double duration, double period, out double delayMax)
        {
            double value = period == 0.0
                ? this.pulseDelay.MaxValue
                : Math.Min(this.pulseDelay.MaxValue, period - duration - GetMinGap(duration));
            IQualifiedDouble max = this.pulseDelay.QualifyDown(Math.Max(0.0, value));
            delayMax = max.Value;
            return max;
        }

        /// <summary>
        /// The automatic measurement delay: the measurement ends with the pulse (NaN when the aperture does not
        /// fit in the pulse; an auto aperture, NaN, is the instrument's to fit).
        /// </summary>
        public IQualifiedDouble GetAutoMeasurementDelay(double pulseDelay, double duration, double aperture)
        {
            double value = pulseDelay + duration - (double.IsNaN(aperture) ? 0.0 : aperture);
            return this.measurementDelay.QualifyDown(value < this.measurementDelay.MinValue ? double.NaN : value);
        }

        /// <summary>
        /// The longest measurement delay for the given aperture and period: the measurement ends a gap before
        /// the next pulse.
        /// </summary>
        public IQualifiedDouble GetMaxMeasurementDelay(double aperture, double period)
        {
            double value = period == 0.0
                ? this.measurementDelay.MaxValue
                : Math.Min(this.measurementDelay.MaxValue, period - aperture - this.dutyCycle.MinGapSubthreshold);
            return this.measurementDelay.QualifyDown(Math.Max(0.0, value));
        }

        /// <summary>
        /// Tests the width against its limits.
        /// </summary>
        public bool TestDuration(double duration)
        {
            return duration >= this.duration.MinValue && duration <= this.duration.MaxValue;
        }

        /// <summary>
        /// Tests the width and the gap to the next pulse: period - width must be at least the minimum gap
        /// (2 ms for widths up to 100 ms, 10 ms beyond). A period of 0 (automatic) always conforms.
        /// </summary>
        public bool TestDurationGapConformity(double duration, double period)
        {
            if (!TestDuration(duration))
                return false;
            if (period == 0.0 || double.IsNaN(period))
                return true;
            return period - duration >= GetMinGap(duration) - 1e-12;
        }

        /// <summary>
        /// Tests the duty cycle (width / period) against its maximum.
        /// </summary>
        public bool TestDutyCycleConformity(double duration, double period)
        {
            if (period == 0.0 || double.IsNaN(period))
                return true;
            return duration / period <= this.dutyCycle.MaxValue + 1e-12;
        }

        private static SmuPulseTimingTraits CreateAfSmu()
        {
            return new SmuPulseTimingTraits(
                new HoldTimeTraits(0.0, 655.35, 0.0, 0.01,
                    new double[] { 0.0, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0 }),
                new PulseDelayTraits(0.0, 0.0, 0.0, 0.0001,
                    new double[] { 0.0 }),
                new DurationTraits(0.0005, 2.0, 0.001, 0.0001,
                    new double[] { 0.0005, 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0 }),
                new PeriodTraits(0.005, 5.0, 0.01, 0.0001,
                    new double[] { 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0 }),
                new MeasurementDelayTraits(0.0, 2.0, 0.0, 0.0001,
                    new double[] { 0.0001, 0.0002, 0.0005, 0.001, 0.002, 0.005, 0.01 }),
                new DutyCycleTraits(0.1, 0.002, 0.01, 1.0));
        }

        private readonly HoldTimeTraits holdTime;
        private readonly PulseDelayTraits pulseDelay;
        private readonly DurationTraits duration;
        private readonly PeriodTraits period;
        private readonly MeasurementDelayTraits measurementDelay;
        private readonly DutyCycleTraits dutyCycle;

        /// <summary>
        /// The limits, default, resolution and typical values of one time of the pulse.
        /// </summary>
        [Serializable]
        public abstract class TimeTraits
        {
            protected TimeTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
            {
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.defaultValue = defaultValue;
                this.resolution = resolution;
                this.typicalValues = new List<IQualifiedDouble>();
                foreach (double value in typicalValues)
                    this.typicalValues.Add(Qualify(value));
            }

            public double MinValue
            {
                get { return this.minValue; }
            }

            public double MaxValue
            {
                get { return this.maxValue; }
            }

            public double DefaultValue
            {
                get { return this.defaultValue; }
            }

            public double Resolution
            {
                get { return this.resolution; }
            }

            public List<IQualifiedDouble> TypicalValues
            {
                get { return new List<IQualifiedDouble>(this.typicalValues); }
            }

            internal IQualifiedDouble Qualify(double value)
            {
                return new QualifiedDouble(Round(value, Math.Round), int.MaxValue, this.resolution, new ValidValidityQualifier());
            }

            internal IQualifiedDouble QualifyUp(double value)
            {
                return new QualifiedDouble(Round(value, Math.Ceiling), int.MaxValue, this.resolution, new ValidValidityQualifier());
            }

            internal IQualifiedDouble QualifyDown(double value)
            {
                return new QualifiedDouble(Round(value, Math.Floor), int.MaxValue, this.resolution, new ValidValidityQualifier());
            }

            internal IQualifiedDouble CreateAuto()
            {
                return new QualifiedDoubleWithAlias(0.0, int.MaxValue, this.resolution, new ValidValidityQualifier(), "AUTO");
            }

            private double Round(double value, Func<double, double> round)
            {
                if (this.resolution <= 0.0 || double.IsNaN(value) || double.IsInfinity(value))
                    return value;
                double steps = value / this.resolution;
                double nearest = Math.Round(steps);
                if (Math.Abs(steps - nearest) < 1e-6)
                    steps = nearest;
                double perUnit = Math.Round(1.0 / this.resolution);
                return Math.Abs(perUnit * this.resolution - 1.0) < 1e-9
                    ? round(steps) / perUnit
                    : round(steps) * this.resolution;
            }

            private readonly double minValue;
            private readonly double maxValue;
            private readonly double defaultValue;
            private readonly double resolution;
            private readonly List<IQualifiedDouble> typicalValues;
        }

        [Serializable]
        public sealed class HoldTimeTraits : TimeTraits
        {
            internal HoldTimeTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
                : base(minValue, maxValue, defaultValue, resolution, typicalValues)
            {
            }
        }

        [Serializable]
        public sealed class PulseDelayTraits : TimeTraits
        {
            internal PulseDelayTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
                : base(minValue, maxValue, defaultValue, resolution, typicalValues)
            {
            }
        }

        [Serializable]
        public sealed class DurationTraits : TimeTraits
        {
            internal DurationTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
                : base(minValue, maxValue, defaultValue, resolution, typicalValues)
            {
            }
        }

        [Serializable]
        public sealed class PeriodTraits : TimeTraits
        {
            internal PeriodTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
                : base(minValue, maxValue, defaultValue, resolution, typicalValues)
            {
            }

            /// <summary>The automatic period: 0, shown as AUTO.</summary>
            public IQualifiedDouble CreateAutoPeriod()
            {
                return CreateAuto();
            }
        }

        [Serializable]
        public sealed class MeasurementDelayTraits : TimeTraits
        {
            internal MeasurementDelayTraits(double minValue, double maxValue, double defaultValue, double resolution, double[] typicalValues)
                : base(minValue, maxValue, defaultValue, resolution, typicalValues)
            {
            }

            /// <summary>The automatic measurement delay: 0, shown as AUTO.</summary>
            public IQualifiedDouble CreateAutoMeasurementDelay()
            {
                return CreateAuto();
            }
        }

        /// <summary>
        /// The gap a period needs beyond the pulse width (MinGapSubthreshold up to DurationThreshold,
        /// MinGapThreshold beyond) and the maximum duty cycle.
        /// </summary>
        [Serializable]
        public sealed class DutyCycleTraits
        {
            internal DutyCycleTraits(double durationThreshold, double minGapSubthreshold, double minGapThreshold, double maxValue)
            {
                this.durationThreshold = durationThreshold;
                this.minGapSubthreshold = minGapSubthreshold;
                this.minGapThreshold = minGapThreshold;
                this.maxValue = maxValue;
            }

            public double DurationThreshold
            {
                get { return this.durationThreshold; }
            }

            public double MinGapSubthreshold
            {
                get { return this.minGapSubthreshold; }
            }

            public double MinGapThreshold
            {
                get { return this.minGapThreshold; }
            }

            public double MaxValue
            {
                get { return this.maxValue; }
            }

            private readonly double durationThreshold;
            private readonly double minGapSubthreshold;
            private readonly double minGapThreshold;
            private readonly double maxValue;
        }
    }
}
