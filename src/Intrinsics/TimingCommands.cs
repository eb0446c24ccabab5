/*
 * Builds the WM, WT, PT and WAT commands for sweep and pulse timing. Each command keeps its values
 * in fields that its constructor gives defaults, and GetParameters returns them in the order of
 * the command's parameters. Times and coefficients are held as IQualifiedDouble objects:
 * [XmlIgnore] properties take or give those objects, while the matching plain double properties
 * re-create them with fixed resolutions, or for PT through SmuPulseTimingTraits. Clone goes
 * through copy constructors that clone each qualified value, and Pt.Conform swaps in new traits
 * and requalifies every value.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// The automatic abort of a sweep (WM abort): 1 disables it, 2 enables it.
    /// </summary>
    public enum AutoSweepAbortSwitch
    {
        /// <summary>
        /// Codes start at 1 here, not at 0 as in Switch.
        /// </summary>
        Off = 1,
        On = 2
    }

    /// <summary>
    /// The output after a sweep (WM post): 1 the start value, 2 the stop value.
    /// </summary>
    [Serializable]
    public sealed class PostSweepOutput : CodedCommandParameter
    {
        public static readonly PostSweepOutput StartValue = new PostSweepOutput("START", 1);
        public static readonly PostSweepOutput StopValue = new PostSweepOutput("STOP", 2);

        /// <summary>
        /// Declared after StartValue and StopValue so both are already set; index 0 is StartValue
        /// and index 1 is StopValue.
        /// </summary>
        public static readonly PostSweepOutputSet Set = new PostSweepOutputSet(new PostSweepOutput[] { StartValue, StopValue });

        private PostSweepOutput(string name, int code)
            : base(name, code)
        {
        }
    }

    /// <summary>
    /// An ordered set of post sweep outputs.
    /// </summary>
    [Serializable]
    public class PostSweepOutputSet : DescriptorSet
    {
        public PostSweepOutputSet(PostSweepOutput[] outputs)
            : base(Verifier.NotNull(outputs))
        {
        }

        /// <summary>
        /// Hides the base indexer with a typed one; the cast throws InvalidCastException if the
        /// item at that index is not a PostSweepOutput.
        /// </summary>
        public new PostSweepOutput this[int index]
        {
            get { return (PostSweepOutput)base[index]; }
        }
    }

    /// <summary>
    /// WM abort[,post]: the automatic abort of a sweep and the output after it.
    /// </summary>
    [Serializable]
    public class Wm : Command
    {
        public Wm()
            : base("WM")
        {
            // Defaults are automatic abort on (code 2) and output back at the start value (code
            // 1), so a new Wm sends those two codes.
            this.autoSweepAbort = AutoSweepAbortSwitch.On;
            this.postSweepOutput = PostSweepOutput.StartValue;
        }

        public AutoSweepAbortSwitch AutoSweepAbort
        {
            get { return this.autoSweepAbort; }
            set { this.autoSweepAbort = value; }
        }

        /// <summary>
        /// Left out of XML; PostSweepOutputCode below carries the same value as an int.
        /// </summary>
        [XmlIgnore]
        public PostSweepOutput PostSweepOutput
        {
            get { return this.postSweepOutput; }
            set { this.postSweepOutput = Verifier.NotNull(value); }
        }

        public int PostSweepOutputCode
        {
            get { return this.postSweepOutput.Code; }
            // Maps 2 to StopValue and every other int, such as 0, 1 or 7, to StartValue, so a
            // stored code always loads and the field is never left null.
            set { this.postSweepOutput = value == PostSweepOutput.StopValue.Code ? PostSweepOutput.StopValue : PostSweepOutput.StartValue; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.autoSweepAbort, this.postSweepOutput };
        }

        private AutoSweepAbortSwitch autoSweepAbort;
        private PostSweepOutput postSweepOutput;
    }

    /// <summary>
    /// WT hold,delay: the hold time before the first step and the delay time of each step of a sweep,
    /// in seconds.
    /// </summary>
    [Serializable]
    public class Wt : Command
    {
        /// <summary>The resolution of the hold time (10 ms) and of the delay time (0.1 ms).</summary>
        private const double HoldTimeResolution = 0.01;
        private const double DelayTimeResolution = 0.0001;

        public Wt()
            : base("WT")
        {
            // Both times start at 0 s, each with its own resolution, so hold and delay are
            // qualified differently even at the same value.
            this.holdTime = TimingValues.Create(0.0, HoldTimeResolution);
            this.delayTime = TimingValues.Create(0.0, DelayTimeResolution);
        }

        protected Wt(Wt x)
            : base(x)
        {
            // Clones each value so the copy and the original hold separate objects.
            this.holdTime = (IQualifiedDouble)x.holdTime.Clone();
            this.delayTime = (IQualifiedDouble)x.delayTime.Clone();
        }

        /// <summary>The hold time; null sets 0.</summary>
        [XmlIgnore]
        public IQualifiedDouble HoldTime
        {
            get { return this.holdTime; }
            // A non-null value is cloned as given and keeps its own resolution; only null, or
            // HoldTimeValue, re-creates it with HoldTimeResolution.
            set { this.holdTime = value == null ? TimingValues.Create(0.0, HoldTimeResolution) : (IQualifiedDouble)value.Clone(); }
        }

        /// <summary>The delay time; null sets 0.</summary>
        [XmlIgnore]
        public IQualifiedDouble DelayTime
        {
            get { return this.delayTime; }
            set { this.delayTime = value == null ? TimingValues.Create(0.0, DelayTimeResolution) : (IQualifiedDouble)value.Clone(); }
        }

        public double HoldTimeValue
        {
            get { return this.holdTime.Value; }
            // Re-creates the value with HoldTimeResolution on each set, so setting 0.5 stores a
            // new object with resolution 0.01.
            set { this.holdTime = TimingValues.Create(value, HoldTimeResolution); }
        }

        public double DelayTimeValue
        {
            get { return this.delayTime.Value; }
            set { this.delayTime = TimingValues.Create(value, DelayTimeResolution); }
        }

        public override object Clone()
        {
            return new Wt(this);
        }

        protected override object[] GetParameters()
        {
            // Sends the raw doubles in WT hold,delay order; hold 0.5 and delay 0.001 give
            // parameters 0.5 and 0.001.
            return new object[] { this.holdTime.Value, this.delayTime.Value };
        }

        private IQualifiedDouble holdTime;
        private IQualifiedDouble delayTime;
    }

    /// <summary>
    /// PT hold,width[,period[,Tdelay]]: the pulse timing, in seconds (period 0 is automatic).
    /// </summary>
    [Serializable]
    public class Pt : Command
    {
        public Pt()
            : base("PT")
        {
            // Starts from SmuPulseTimingTraits.Null; the traits must be set before the values
            // below because each is qualified through them, and Conform replaces them later.
            this.traits = SmuPulseTimingTraits.Null;
            this.holdTime = this.traits.QualifyHoldTime(0.0);
            this.duration = this.traits.QualifyDuration(this.traits.Duration.DefaultValue);
            this.period = this.traits.QualifyPeriod(this.traits.Period.DefaultValue);
            // Null means no trigger delay; TriggerDelayTimeValue reports it as NaN and
            // GetParameters puts null in the last slot.
            this.triggerDelayTime = null;
        }

        protected Pt(Pt x)
            : base(x)
        {
            // The traits are shared by reference, not cloned; only the qualified values are
            // copied.
            this.traits = x.traits;
            this.holdTime = (IQualifiedDouble)x.holdTime.Clone();
            this.duration = (IQualifiedDouble)x.duration.Clone();
            this.period = (IQualifiedDouble)x.period.Clone();
            this.triggerDelayTime = x.triggerDelayTime == null ? null : (IQualifiedDouble)x.triggerDelayTime.Clone();
        }

        /// <summary>The hold time before the first pulse; null sets 0.</summary>
        [XmlIgnore]
        public IQualifiedDouble HoldTime
        {
            get { return this.holdTime; }
            // Unlike Duration and Period, requalifies through the present traits using only
            // value.Value, so the given object's own resolution is dropped.
            set { this.holdTime = this.traits.QualifyHoldTime(value == null ? 0.0 : value.Value); }
        }

        /// <summary>The pulse width; null sets the default.</summary>
        [XmlIgnore]
        public IQualifiedDouble Duration
        {
            get { return this.duration; }
            // Null falls back to the traits' default duration; a non-null value is cloned as
            // given, not requalified.
            set { this.duration = value == null ? this.traits.QualifyDuration(this.traits.Duration.DefaultValue) : (IQualifiedDouble)value.Clone(); }
        }

        /// <summary>The pulse period (0: automatic); null sets the default.</summary>
        [XmlIgnore]
        public IQualifiedDouble Period
        {
            get { return this.period; }
            // Null goes through CreateDefaultPeriod, not QualifyPeriod as in the constructor.
            set { this.period = value == null ? this.traits.CreateDefaultPeriod() : (IQualifiedDouble)value.Clone(); }
        }

        public double HoldTimeValue
        {
            get { return this.holdTime.Value; }
            set { this.holdTime = this.traits.QualifyHoldTime(value); }
        }

        public double DurationValue
        {
            get { return this.duration.Value; }
            set { this.duration = this.traits.QualifyDuration(value); }
        }

        public double PeriodValue
        {
            get { return this.period.Value; }
            set { this.period = this.traits.QualifyPeriod(value); }
        }

        /// <summary>The measurement (trigger) delay from the pulse rise; NaN leaves it out.</summary>
        public double TriggerDelayTimeValue
        {
            get { return this.triggerDelayTime == null ? double.NaN : this.triggerDelayTime.Value; }
            // NaN is the only value that clears the delay; any other number, including 0, is
            // qualified and sent.
            set { this.triggerDelayTime = double.IsNaN(value) ? null : this.traits.QualifyMeasurementDelay(value); }
        }

        /// <summary>
        /// Qualifies the timing with the resolutions of the given SMU pulse timing.
        /// </summary>
        public Pt Conform(SmuPulseTimingTraits traits)
        {
            // The traits are stored first, then every value is requalified from its plain Value
            // against them, so a Pt built with the Null traits takes the resolutions of the given
            // SMU.
            this.traits = Verifier.NotNull(traits);
            this.holdTime = traits.QualifyHoldTime(this.holdTime.Value);
            this.duration = traits.QualifyDuration(this.duration.Value);
            // A period of exactly 0.0 means automatic and is rebuilt with CreateAutoPeriod rather
            // than qualified as a number.
            this.period = this.period.Value == 0.0 ? traits.Period.CreateAutoPeriod() : traits.QualifyPeriod(this.period.Value);
            if (this.triggerDelayTime != null)
                this.triggerDelayTime = traits.QualifyMeasurementDelay(this.triggerDelayTime.Value);
            // Returns this, not a copy, so calls can be chained and the receiver itself is
            // changed.
            return this;
        }

        public override object Clone()
        {
            return new Pt(this);
        }

        protected override object[] GetParameters()
        {
            // Four slots in PT hold,width,period,Tdelay order; the fourth is null when no trigger
            // delay is set.
            return new object[] {
                this.holdTime.Value, this.duration.Value, this.period.Value,
                this.triggerDelayTime == null ? null : (object)this.triggerDelayTime.Value
            };
        }

        private SmuPulseTimingTraits traits;
        private IQualifiedDouble holdTime;
        private IQualifiedDouble duration;
        private IQualifiedDouble period;
        private IQualifiedDouble triggerDelayTime;
    }

    /// <summary>
    /// WAT type,N[,offset]: the source (1) or monitor (2) wait time, N times the initial wait time plus the
    /// offset in seconds.
    /// </summary>
    [Serializable]
    public class Wat : Command
    {
        public enum Types
        {
            Src = 1,
            Mon = 2
        }

        /// <summary>The resolution of the coefficient (0.1) and of the offset (0.1 ms).</summary>
        private const double CoeffResolution = 0.1;
        private const double OffsetResolution = 0.0001;

        public Wat()
            : base("WAT")
        {
            this.type = Types.Src;
            // Defaults are type Src, N = 1 and offset 0, so a new Wat makes the source wait equal
            // to the initial wait time.
            this.coeff = TimingValues.Create(1.0, CoeffResolution);
            this.offset = TimingValues.Create(0.0, OffsetResolution);
        }

        protected Wat(Wat x)
            : base(x)
        {
            this.type = x.type;
            this.coeff = (IQualifiedDouble)x.coeff.Clone();
            this.offset = (IQualifiedDouble)x.offset.Clone();
        }

        public Types Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>N, 0 to 10; null sets 1.</summary>
        [XmlIgnore]
        public IQualifiedDouble Coeff
        {
            get { return this.coeff; }
            // A non-null value is cloned with its own resolution; null and CoeffValue use
            // CoeffResolution, 0.1.
            set { this.coeff = value == null ? TimingValues.Create(1.0, CoeffResolution) : (IQualifiedDouble)value.Clone(); }
        }

        /// <summary>The offset, 0 to 1 s; null sets 0.</summary>
        [XmlIgnore]
        public IQualifiedDouble Offset
        {
            get { return this.offset; }
            set { this.offset = value == null ? TimingValues.Create(0.0, OffsetResolution) : (IQualifiedDouble)value.Clone(); }
        }

        public double CoeffValue
        {
            get { return this.coeff.Value; }
            // For example, 2.5 is stored as a new value with resolution 0.1; with an offset of
            // 0.001 the wait becomes 2.5 times the initial wait plus 1 ms.
            set { this.coeff = TimingValues.Create(value, CoeffResolution); }
        }

        public double OffsetValue
        {
            get { return this.offset.Value; }
            set { this.offset = TimingValues.Create(value, OffsetResolution); }
        }

        public override object Clone()
        {
            return new Wat(this);
        }

        protected override object[] GetParameters()
        {
            // Order matches WAT type,N,offset; the type is passed as the enum, whose value is 1 or
            // 2.
            return new object[] { this.type, this.coeff.Value, this.offset.Value };
        }

        private Types type;
        private IQualifiedDouble coeff;
        private IQualifiedDouble offset;
    }

    /// <summary>
    /// Qualified timing values.
    /// </summary>
    internal static class TimingValues
    {
        public static IQualifiedDouble Create(double value, double resolution)
        {
            // Each call builds a new QualifiedDouble with a fresh ValidValidityQualifier, so no
            // two fields share one instance.
            return new QualifiedDouble(value, int.MaxValue, resolution, new ValidValidityQualifier());
        }
    }
}
