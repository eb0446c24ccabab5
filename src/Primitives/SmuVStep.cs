/*
 * Defines the port objects that hold an SMU channel at a set voltage, the voltage bias intrinsic
 * behind them, and two generators that produce voltage sequences. Each port owns a checked clone
 * of a SmuVStepBiasIntrinsic, and in its damp, stabilize and idle states it sends a Cn for its
 * channel followed by the intrinsic's command. The intrinsic keeps source, compliance and ranging
 * in a Dv, where NaN marks an unset value that is filled from Default when the command is built.
 * The step and sweep generators map a running index through a series function to produce
 * successive IQualifiedDouble voltages.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Port for an AsHrSmu channel that keeps applying the intrinsic's voltage in every state
    /// except inactive.
    /// </summary>
    [XmlRoot(Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuVStandbyFixedAsuPort : ChannelUnitPort
    {
        /// <summary>
        /// Owned by this port alone: every constructor either creates it or clones the caller's
        /// instance.
        /// </summary>
        private SmuVStepBiasIntrinsic intrinsic;

        /// <summary>
        /// Parameterless form for XmlSerializer; the intrinsic starts bound to a VirtualSmu.
        /// </summary>
        public SmuVStandbyFixedAsuPort()
        {
            intrinsic = new SmuVStepBiasIntrinsic();
        }

        /// <summary>
        /// Verify.NotNull runs inside the base argument, so a null unit fails before its Channel is
        /// read.
        /// </summary>
        public SmuVStandbyFixedAsuPort(
            AsHrSmu unit,
            IQualifiedDouble source,
            IQualifiedDouble compliance) :
            base(Verify.NotNull(unit).Channel)
        {
            intrinsic = new SmuVStepBiasIntrinsic(unit);
            intrinsic.Source = Verify.NotNull(source);
            intrinsic.Compliance = Verify.NotNull(compliance);
            // Inspect runs after both values are set because its power check needs source and
            // compliance together.
            intrinsic.Inspect();
        }

        public SmuVStandbyFixedAsuPort(AsHrSmu unit, SmuVStepBiasIntrinsic intrinsic) :
            base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);
            // The intrinsic must already be bound to this same unit, otherwise ArgumentException.
            if (false == unit.Equals(intrinsic.Smu)) throw new ArgumentException();
            // Works on a clone so the port's copy is inspected and kept apart from the caller's
            // instance.
            this.intrinsic = (SmuVStepBiasIntrinsic)intrinsic.Clone();
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// The inactive state sends nothing for this channel.
        /// </summary>
        protected override void InactivateChannel(IControlUnitIO cuio)
        {
            // nop
        }

        protected override void DampChannel(IControlUnitIO cuio)
        {
            // The Cn goes first and the intrinsic's command follows it.
            cuio.Enqueue(new Cn(channel));
            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            // Same sequence as DampChannel, but sent through Write instead of Enqueue.
            cuio.Write(new Cn(channel));
            cuio.Write(intrinsic.ToCommand());
        }

        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(channel));
            // Idle puts Fl with Switch.Off between the Cn and the bias command.
            cuio.Enqueue(new Fl(Switch.Off, channel));
            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override bool PredicateZeroBias()
        {
            // Reports false even when the source value is 0.
            return false;
        }
    }

    /// <summary>
    /// Port for the seven listed SMU types; its typed public constructors limit which units are
    /// accepted.
    /// </summary>
    [XmlRoot(Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuVStandbyPort : ChannelUnitPort
    {
        private SmuVStepBiasIntrinsic intrinsic;

        public SmuVStandbyPort()
        {
            intrinsic = new SmuVStepBiasIntrinsic();
        }

        /// <summary>
        /// Each typed overload reorders its arguments so that it reaches the private constructor
        /// taking the base Smu type instead of calling itself.
        /// </summary>
        public SmuVStandbyPort(HrSmu unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu8A unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu8B unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu9A unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu8A unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu8B unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu9A unit, IQualifiedDouble source, IQualifiedDouble compliance) :
            this(source, compliance, unit)
        {
            // nop
        }

        /// <summary>
        /// Shared body for the value overloads: null checks, binding, then Inspect once both values
        /// are set.
        /// </summary>
        private SmuVStandbyPort(IQualifiedDouble source, IQualifiedDouble compliance, Smu unit) :
            base(Verify.NotNull(unit).Channel)
        {
            intrinsic = new SmuVStepBiasIntrinsic(unit);
            intrinsic.Source = Verify.NotNull(source);
            intrinsic.Compliance = Verify.NotNull(compliance);
            intrinsic.Inspect();
        }

        /// <summary>
        /// Typed overloads for an existing intrinsic, forwarding in reversed argument order for the
        /// same reason.
        /// </summary>
        public SmuVStandbyPort(HrSmu unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu8A unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu8B unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(MpSmu9A unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu8A unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu8B unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        public SmuVStandbyPort(HpSmu9A unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit)
        {
            // nop
        }

        private SmuVStandbyPort(SmuVStepBiasIntrinsic intrinsic, Smu unit) :
            base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);
            // Rejects an intrinsic bound to a different unit, then validates a clone of it.
            if (false == unit.Equals(intrinsic.Smu)) throw new ArgumentException();
            this.intrinsic = (SmuVStepBiasIntrinsic)intrinsic.Clone();
            this.intrinsic.Inspect();
        }

        protected override void InactivateChannel(IControlUnitIO cuio)
        {
            // nop
        }

        protected override void DampChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(channel));
            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            cuio.Write(new Cn(channel));
            cuio.Write(intrinsic.ToCommand());
        }

        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(channel));
            // Unlike the ASU port, idle here also enqueues Ssr with Switch.Off before the Fl.
            cuio.Enqueue(new Ssr(channel, Switch.Off));
            cuio.Enqueue(new Fl(Switch.Off, channel));
            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override bool PredicateZeroBias()
        {
            return false;
        }

        private static SmuVStepBiasIntrinsic Zero(SmuVStepBiasIntrinsic intrinsic)
        {
            intrinsic.Source = zero;
            intrinsic.Compliance = zero;
            return intrinsic;
        }

        private static readonly IQualifiedDouble zero = new FullScaleQualifiedDouble(0.0);
    }

    /// <summary>
    /// Voltage bias parameters stored directly in a Dv, which doubles as the command returned by
    /// ToCommand.
    /// </summary>
    [XmlRoot(Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuVStepBiasIntrinsic : SmuVBiasIntrinsic
    {
        /// <summary>
        /// Fallbacks passed to SecureSource and SecureCompliance for values left as NaN.
        /// </summary>
        public struct Default
        {
            public const double Source = +0.0;
            public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
            public const double Compliance = 0.100;
        }

        /// <summary>
        /// Backing store for ranging, source, compliance and channel.
        /// </summary>
        private Dv dv;

        /// <summary>
        /// Parameterless form for serialization, bound to a VirtualSmu.
        /// </summary>
        public SmuVStepBiasIntrinsic() : this(new VirtualSmu())
        {
            // nop
        }

        public SmuVStepBiasIntrinsic(Smu smu) : base(smu)
        {
            dv = new Dv();

            // parameter defaults
            dv.Ranging = Default.Ranging;
            // NaN leaves source and compliance unset until FixDv or Inspect supplies values.
            dv.Source = Double.NaN;
            dv.Compliance = Double.NaN;
        }

        /// <summary>
        /// Converts another bias intrinsic one parameter at a time; a failure on one falls back to
        /// Default or NaN without stopping the others.
        /// </summary>
        public SmuVStepBiasIntrinsic(SmuVBiasIntrinsic x) : base(x)
        {
            dv = new Dv();

            try { SetRanging(x.Ranging); }
            catch { dv.Ranging = Default.Ranging; }

            // The raw SourceValue is stored first and then re-checked through SetSource; for
            // example, a value VerifySource rejects leaves NaN, and Default.Source applies later.
            try { if (Double.IsNaN(dv.Source = x.SourceValue) == false) SetSource(x.Source); }
            catch { dv.Source = Double.NaN; }

            try { if (Double.IsNaN(dv.Compliance = x.ComplianceValue) == false) SetCompliance(x.Compliance); }
            catch { dv.Compliance = Double.NaN; }
        }

        protected SmuVStepBiasIntrinsic(SmuVStepBiasIntrinsic x) : base(x)
        {
            // Gives the copy its own Dv clone.
            dv = (Dv)x.dv.Clone();
        }

        /// <summary>
        /// Public read-write and not XmlIgnore, so XmlSerializer reads and writes the parameters
        /// through this property.
        /// </summary>
        public Dv DvIO
        {
            // Reading has a side effect: FixDv writes the channel and secured values into dv
            // before the clone is taken.
            get { return (Dv)FixDv().Clone(); }
            set { dv = (Dv)Verify.NotNull(value).Clone(); }
        }

        [XmlIgnore]
        public override double SourceValue
        {
            // Raw stored value, which may be NaN, unlike GetSource.
            get { return dv.Source; }
        }

        [XmlIgnore]
        public override double ComplianceValue
        {
            get { return dv.Compliance; }
        }

        public override Object Clone()
        {
            // Uses the protected copy constructor, so the Dv is cloned too.
            return new SmuVStepBiasIntrinsic(this);
        }

        public override SmuVBiasIntrinsic Inspect()
        {
            // Replaces stored values with the secured ones from GetSource and GetCompliance, so
            // NaN does not survive an Inspect.
            VerifySource(dv.Source = GetSource().Value);
            VerifyCompliance(dv.Compliance = GetCompliance().Value);

            // Checks the source and compliance together after each has passed its own check.
            AssertPowerInRange(dv.Source, dv.Compliance);

            return this;
        }

        public override ISmuVsRangePredicate CreateRangePredicate()
        {
            // Built from the current ranging, so a later SetRanging needs a new predicate.
            return new SmuVSpotRangePredicate(Traits, GetRanging());
        }

        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            return new SmuVStepBiasIntrinsic(this);
        }

        public override ICommand ToCommand()
        {
            // Returns the live dv rather than a copy, so later changes to this intrinsic show in a
            // command already handed out.
            return FixDv();
        }

        protected override SmuVsRanging GetRanging()
        {
            return dv.Ranging;
        }

        protected override void SetRanging(SmuVsRanging value)
        {
            dv.Ranging = value;
        }

        protected override SmuVsRangingSet GetRangings()
        {
            return Traits.VsRangings;
        }

        protected override IQualifiedDouble GetSource()
        {
            // Pairs the secured source with the resolution of the range that holds it.
            return SetupIntrinsic.CreateQualifiedDouble(SecureSource(), GetSourceRange().Resolution);
        }

        protected override void SetSource(IQualifiedDouble value)
        {
            // A null value keeps the current secured source but still runs VerifySource on it.
            dv.Source = VerifySource(value == null ? SecureSource() : value.Value);
        }

        protected override IQualifiedDouble GetCompliance()
        {
            IQualifiedDouble result;
            // With auto compliance ranging the value comes from Traits; otherwise it takes the
            // fixed range's resolution.
            if (dv.ComplianceRanging is SmuIsAutoRanging)
            {
                result = Traits.CreateAutoRangingIsValue(SecureCompliance());
            }
            else
            {
                result = SetupIntrinsic.CreateQualifiedDouble(SecureCompliance(), GetComplianceRange().Resolution);
            }
            return result;
        }

        protected override void SetCompliance(IQualifiedDouble value)
        {
            dv.Compliance = VerifyCompliance(value == null ? SecureCompliance() : value.Value);
        }

        protected override SmuVBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value)
        {
            // A null limit leaves compliance unchanged; otherwise compliance becomes what
            // PredicateCompliance derives from source, compliance and the limit.
            if (value != null) SetCompliance(SetupIntrinsic.PredicateCompliance(GetSource(), GetCompliance(), value));

            return this;
        }

        private SmuVsRange GetSourceRange()
        {
            SmuVsRange result;
            // If the lookup throws, auto ranging at the maximum for 0.0 is used, so GetSource
            // always has a resolution.
            try { result = Traits.GetVsRange(dv.Ranging, SecureSource()); }
            catch { result = Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0)); }
            return result;
        }

        private SmuIsRange GetComplianceRange()
        {
            SmuIsRange result;
            // Same fallback for the compliance range: auto ranging at the maximum for 0.0.
            try { result = Traits.GetIsRange(dv.ComplianceRanging, SecureCompliance()); }
            catch { result = Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0)); }
            return result;
        }

        private double SecureSource()
        {
            // Passes the stored value together with Default.Source for the base helper.
            return SecureSource(dv.Source, Default.Source);
        }

        private double SecureCompliance()
        {
            return SecureCompliance(dv.Compliance, Default.Compliance);
        }

        private Dv FixDv()
        {
            // The channel is copied from Smu on each call, so the command follows the bound SMU.
            dv.Channel = Smu.Channel;
            dv.Source = SecureSource();
            dv.Compliance = SecureCompliance();
            return dv;
        }
    }

    /// <summary>
    /// Produces a staircase in which each of count step values is returned sampleCountPerStep times
    /// in a row.
    /// </summary>
    public class SmuVStepDataGenerator : SmuVsDataGenerator
    {
        private readonly double start, stop;
        private readonly int count;
        private readonly int sampleCountPerStep;

        private int index;
        private int sampleIndex;

        public SmuVStepDataGenerator(
            DatumDescriptor datumDscr,
            SmuTraits traits,
            ISmuVsRangePredicate ranging,
            double start,
            double stop,
            int count,
            int sampleCountPerStep) :
            base(datumDscr, traits, ranging)
        {
            // At least two steps and at least one sample per step are required.
            if (count < 2 ||
                sampleCountPerStep < 1) throw new ArgumentException();

            this.start = start;
            this.stop = stop;
            this.count = count;
            index = 0;

            this.sampleCountPerStep = sampleCountPerStep;
            sampleIndex = 0;
        }

        public override IQualifiedDouble Generate()
        {
            // index keeps growing; CirculateIndex maps it and count to the position given to
            // LinearSeries.Sample.
            double currentValue = LinearSeries.Sample(start, stop, count, CirculateIndex(index, count));
            IQualifiedDouble result = CreateVsValue(currentValue);

            // The increment comes after the value is built; with sampleCountPerStep 2, calls 1 and
            // 2 use index 0 and calls 3 and 4 use index 1.
            if (++sampleIndex % sampleCountPerStep == 0) ++index;

            return result;
        }
    }

    /// <summary>
    /// Sweep whose spacing and index order are chosen once, as delegates, at construction.
    /// </summary>
    public class SmuVSweepDataGenerator : SmuVsDataGenerator
    {
        private readonly double start, stop;
        private readonly int count;
        private readonly SamplingMethod sampling;
        private readonly IndexingMethod indexing;

        private int index;

        public SmuVSweepDataGenerator(
            DatumDescriptor datumDscr,
            SmuTraits traits,
            ISmuVsRangePredicate ranging,
            bool exponential,
            bool oscillatory,
            double start,
            double stop,
            int count) :
            base(datumDscr, traits, ranging)
        {
            if (count < 2) throw new ArgumentOutOfRangeException();

            this.start = start;
            this.stop = stop;
            this.count = count;
            index = 0;
            // Wrapping one branch in an explicit delegate gives the conditional expression a type,
            // since two bare method groups have none.
            sampling = exponential ? ExponentialSeries.Sample : new SamplingMethod(LinearSeries.Sample);
            indexing = oscillatory ? new IndexingMethod(OscillateIndex) : new IndexingMethod(CirculateIndex);
        }
        
        public override IQualifiedDouble Generate()
        {
            // The post-increment makes the first call use index 0.
            return CreateVsValue(sampling(start, stop, count, indexing(index++, count)));
        }
    }
}
