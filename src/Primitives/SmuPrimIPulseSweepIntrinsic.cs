/*
 * Models a current-pulse sweep on a primary SMU, with an optional synchronous SMU that sweeps
 * current alongside it. All state lives in three fields: pwi holds the primary's mode, step,
 * ranging, pulse base, peak start/stop and compliance; wsi holds the sync channel's ranging,
 * start, stop, compliance and power compliance; scale selects linear or exponential stepping.
 * Setters check each value against the pulsed or sync traits and store it, with NaN meaning "not
 * set". The Secure* helpers turn NaN into a bounded default whenever a value is read. Inspect
 * resolves every value, writes it back and runs the cross-field checks; ToCommands fills in
 * channels and unset fields, then emits pwi alone or pwi followed by wsi.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuPrimIPulseSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuPrimIPulseSweepIntrinsic : SmuISweepIntrinsic,
        ISmuIPulseIntrinsic
    {
        #region defaults

        /// <summary>
        /// Extends the base defaults with pulse-specific ones. A new sweep starts as a linear
        /// single sweep, and an unset pulse base falls back toward 0.
        /// </summary>
        public class Default : SmuISweepIntrinsic.Default
        {
            public const double PulseBase = 0;

            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
        }

        #endregion

        #region constructor

        /// <summary>
        /// Uses a VirtualSmu as the primary and no sync SMU, so an instance can exist before real
        /// hardware is assigned.
        /// </summary>
        public SmuPrimIPulseSweepIntrinsic()
            : this(new VirtualSmu(), null)
        {
        }

        public SmuPrimIPulseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
        }

        public SmuPrimIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            // pwi and wsi are created here, before any setter or Secure* helper runs, because
            // every other member reads them.
            pwi = new Pwi();
            wsi = new Wsi();

            //(setter-side) default setup
            pwi.Mode = Default.Mode;
            pwi.Step = Default.Step;

            pwi.Ranging = wsi.Ranging = Default.Ranging;
            // NaN marks each value as unset, so readers get a trait-bounded default through the
            // Secure* helpers instead of a fixed number.
            pwi.PulseBase = Double.NaN;
            pwi.PulsePeakStart = wsi.Start = Double.NaN;
            pwi.PulsePeakStop = wsi.Stop = Double.NaN;
            pwi.Compliance = wsi.Compliance = Double.NaN;
            wsi.PowerCompliance = Double.NaN;

            scale = Default.Scale;
        }

        /// <summary>
        /// Converts another sweep intrinsic into a pulsed one. Each value is copied inside its own
        /// try, so one value out of pulsed limits does not stop the others from being copied.
        /// </summary>
        public SmuPrimIPulseSweepIntrinsic(SmuISweepIntrinsic x)
            : base(x)
        {
            pwi = new Pwi();
            wsi = new Wsi();

            //(setter-side) default setup
            pwi.Mode = x.Mode;
            pwi.Step = x.Step;

            // If x does not implement this interface, x1 is null and every access below throws;
            // each catch then leaves that value at its default or NaN.
            ISmuPrimISweepIntrinsic
                x1 = x as ISmuPrimISweepIntrinsic;

            try
            {
                // Ranging is copied before the peaks because the peak checks and the range helpers
                // read pwi.Ranging.
                SetPrimRanging(x1.RangingValue);
            }
            catch
            {
                pwi.Ranging = Default.Ranging;
            }
            pwi.PulseBase = Double.NaN;
            try
            {
                // VerifyPrimPeak applies pulse limits, which can be narrower than the source
                // sweep's DC limits, so a value valid there may be reset to NaN here.
                pwi.PulsePeakStart = VerifyPrimPeak(x1.StartValue);
                RecalcStep();
            }
            catch
            {
                pwi.PulsePeakStart = Double.NaN;
            }
            try
            {
                pwi.PulsePeakStop = VerifyPrimPeak(x1.StopValue);
                RecalcStep();
            }
            catch
            {
                pwi.PulsePeakStop = Double.NaN;
            }
            try
            {
                pwi.Compliance = VerifyPrimCompliance(x1.ComplianceValue);
            }
            catch
            {
                pwi.Compliance = Double.NaN;
            }

            ISmuSyncISweepIntrinsic
                x2 = x as ISmuSyncISweepIntrinsic;

            try
            {
                SetSyncRanging(x2.RangingValue);
            }
            catch
            {
                wsi.Ranging = Default.Ranging;
            }
            try
            {
                // Sync start and stop are copied without a range check, unlike the compliance
                // values below; Inspect checks them later.
                wsi.Start = x2.StartValue;
            }
            catch
            {
                wsi.Start = Double.NaN;
            }
            try
            {
                wsi.Stop = x2.StopValue;
            }
            catch
            {
                wsi.Stop = Double.NaN;
            }
            try
            {
                wsi.Compliance = VerifySyncCompliance(x2.ComplianceValue);
            }
            catch
            {
                wsi.Compliance = Double.NaN;
            }
            try
            {
                wsi.PowerCompliance = VerifySyncPowerCompliance(x2.PowerComplianceValue);
            }
            catch
            {
                wsi.PowerCompliance = Double.NaN;
            }

            scale = x.Scale;
        }

        /// <summary>
        /// Clones both command objects, so the copy and the source never share the mutable pwi or
        /// wsi.
        /// </summary>
        protected SmuPrimIPulseSweepIntrinsic(SmuPrimIPulseSweepIntrinsic x)
            : base(x)
        {
            pwi = (Pwi)x.pwi.Clone();
            wsi = (Wsi)x.wsi.Clone();
            scale = x.scale;
        }

        #endregion

        #region public properties

        [XmlIgnore]
        public override SmuTraits PrimTraits
        {
            // Wraps the base traits in PulsedSmuTraits, so every primary limit and range lookup in
            // this class uses the pulsed capabilities.
            get { return new PulsedSmuTraits(base.PrimTraits); }
        }

        /// <summary>
        /// Serialized form of pwi. The getter first runs FixPwi, which writes the channel and
        /// defaults for NaN fields into the live object, then returns a clone. The setter also
        /// stores a clone, so callers never hold the internal instance.
        /// </summary>
        public Pwi PwiIO
        {
            get { return (Pwi)FixPwi().Clone(); }
            set { pwi = (Pwi)Verify.NotNull(value).Clone(); }
        }

        public Wsi WsiIO
        {
            get { return (Wsi)FixWsi().Clone(); }
            set { wsi = (Wsi)Verify.NotNull(value).Clone(); }
        }

        /// <summary>
        /// Lists the concrete Series types so XmlSerializer can write and read the polymorphic
        /// scale.
        /// </summary>
        [XmlElement(typeof(LinearSeries))]
        [XmlElement(typeof(Decadal50Series))]
        [XmlElement(typeof(Decadal10Series))]
        [XmlElement(typeof(Decadal25Series))]
        public Series ScaleIO
        {
            get { return scale; }
            set { scale = Verify.NotNull(value); }
        }

        /// <summary>
        /// Not serialized directly, because the base value travels inside PwiIO.
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble PulseBase
        {
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }

        #endregion

        #region public methods

        public override object Clone()
        {
            return new SmuPrimIPulseSweepIntrinsic(this);
        }

        /// <summary>
        /// Each line stores the resolved value into pwi and then checks it, so a value that fails
        /// still stays stored when the exception propagates. Single-value limits run before the
        /// cross checks, which compare the fields just written.
        /// </summary>
        public override SmuISweepIntrinsic Inspect()
        {
            VerifyPrimBase(pwi.PulseBase = GetPulseBase().Value);
            VerifyPrimPeak(pwi.PulsePeakStart = GetPrimStart().Value);
            VerifyPrimPeak(pwi.PulsePeakStop = GetPrimStop().Value);
            VerifyPrimCompliance(pwi.Compliance = GetPrimCompliance().Value);

            // Order matters: polarity first, then base against peaks, then the
            // compliance-dependent power limits for the base and then the peaks.
            AssertPrimIPulsePolarityConsistency();
            AssertPrimBetweenIPulsePeakAndIPulseBaseConsistency();
            AssertPrimPowerInRangeForBase();
            AssertPrimPowerInRangeForPeak();

            // Sync values are resolved only when a sync channel exists. Otherwise wsi keeps
            // whatever it had.
            if (!SyncSmu.Channel.Equals(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Channel.Null))
            {
                // Recomputes the sync start and stop from the primary peaks before they are
                // checked, which replaces any sync start or stop set earlier.
                SetSyncDomain();
                VerifySyncSource(wsi.Start = GetSyncStart().Value);
                VerifySyncSource(wsi.Stop = GetSyncStop().Value);
                VerifySyncCompliance(wsi.Compliance = GetSyncCompliance().Value);
                VerifySyncPowerCompliance(wsi.PowerCompliance = GetSyncPowerCompliance().Value);
                AssertSyncPowerInRange();
            }

            // Runs last, so it sees the final peak values and, when there is a sync channel, the
            // sync values written above.
            AssertLogSweepPolarityConsistency();

            return this;
        }

        /// <summary>
        /// Both Fix calls fill in channels and secured values first, so no NaN reaches the emitted
        /// commands.
        /// </summary>
        public override ICommand[] ToCommands()
        {
            FixPwi();
            FixWsi();

            // A missing sync channel, or one on the same channel as the primary, yields only the
            // pulse command, so the same channel is never programmed twice.
            if (wsi.Channel.Equals(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Channel.Null) ||
                pwi.Channel.Equals(wsi.Channel))
            {
                return new ICommand[] { pwi };
            }
            return new ICommand[] { pwi, wsi };
        }

        #endregion

        #region abstract impl

        protected override SweepMode GetMode()
        {
            return pwi.Mode;
        }

        protected override IDescriptor GetLocus()
        {
            return pwi.Mode.Locus;
        }

        /// <summary>
        /// Changes only single versus double within the current family. For example, a log single
        /// sweep given the double locus becomes LogSweepMode.Double. A mode of any other type is
        /// left unchanged.
        /// </summary>
        protected override void SetLocus(IDescriptor value)
        {
            if (pwi.Mode.Locus.Equals(value))
            {
                return;
            }

            if (pwi.Mode is LinearSweepMode)
            {
                pwi.Mode = LinearSweepMode.Double.Locus.Equals(value) ? LinearSweepMode.Double : LinearSweepMode.Single;
            }
            else if (pwi.Mode is LogSweepMode)
            {
                pwi.Mode = LogSweepMode.Double.Locus.Equals(value) ? LogSweepMode.Double : LogSweepMode.Single;
            }
        }

        protected override Series GetScale()
        {
            return scale;
        }

        /// <summary>
        /// Switching the scale keeps the current locus but moves the mode into the matching family.
        /// For example, a linear double sweep given an exponential series becomes
        /// LogSweepMode.Double. An unrecognized series falls back to a linear single sweep with the
        /// linear scale.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                pwi.Mode = LinearSweepMode.Double.Locus.Equals(pwi.Mode.Locus) ? LinearSweepMode.Double : LinearSweepMode.Single;
                scale = value;
            }
            else if (value is ExponentialSeries)
            {
                pwi.Mode = LogSweepMode.Double.Locus.Equals(pwi.Mode.Locus) ? LogSweepMode.Double : LogSweepMode.Single;
                scale = value;
            }
            else
            {
                pwi.Mode = LinearSweepMode.Single;
                scale = SweepScale.Linear;
            }
            // For an exponential scale, the step count is derived from start and stop, so it must
            // be recomputed whenever the scale changes.
            RecalcStep();
        }

        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }

        protected override int GetStep()
        {
            return pwi.Step;
        }

        protected override void SetStep(int value)
        {
            pwi.Step = value;
        }

        protected override SmuIsRanging GetPrimRanging()
        {
            return pwi.Ranging;
        }

        protected override void SetPrimRanging(SmuIsRanging value)
        {
            pwi.Ranging = value;
        }

        protected override SmuIsRangingSet GetPrimRangings()
        {
            return PrimTraits.IsRangings;
        }

        /// <summary>
        /// A log sweep is ranged like a spot at the pulse base, while a linear sweep's range
        /// predicate also covers the start and stop peaks.
        /// </summary>
        protected override ISmuIsRangePredicate CreatePrimRangePredicate()
        {
            if (scale is ExponentialSeries)
            {
                return new SmuIPulseSpotRangePredicate(PrimTraits, GetPrimRanging(), SecurePrimBase());
            }
            else
            {
                return new SmuIPulseSweepRangePredicate(PrimTraits, GetPrimRanging(), SecurePrimBase(), SecurePrimStart(), SecurePrimStop());
            }
        }

        /// <summary>
        /// The resolution depends on the scale. A log sweep uses the range for the base and start
        /// only; a linear sweep uses one range covering base, start and stop. For example, base 0,
        /// start 1 mA and stop 50 mA give a start range sized for 1 mA when log and for 50 mA when
        /// linear.
        /// </summary>
        protected override IQualifiedDouble GetPrimStart()
        {
            return CreateQualifiedDouble(SecurePrimStart(),
                scale is ExponentialSeries ? GetPrimStartRange().Resolution : GetPrimSourceRange().Resolution);
        }

        /// <summary>
        /// A null value keeps the current secured start and checks it again. RecalcStep then
        /// updates the exponential step count.
        /// </summary>
        protected override void SetPrimStart(IQualifiedDouble value)
        {
            pwi.PulsePeakStart = VerifyPrimPeak(value == null ? SecurePrimStart() : value.Value);
            RecalcStep();
        }

        protected override IQualifiedDouble GetPrimStop()
        {
            return CreateQualifiedDouble(SecurePrimStop(),
                scale is ExponentialSeries ? GetPrimStopRange().Resolution : GetPrimSourceRange().Resolution);
        }

        protected override void SetPrimStop(IQualifiedDouble value)
        {
            pwi.PulsePeakStop = VerifyPrimPeak(value == null ? SecurePrimStop() : value.Value);
            RecalcStep();
        }

        protected override IQualifiedDouble GetPrimCompliance()
        {
            return PrimTraits.CreateAutoRangingVsValue(SecurePrimCompliance());
        }

        protected override void SetPrimCompliance(IQualifiedDouble value)
        {
            pwi.Compliance = VerifyPrimCompliance(value == null ? SecurePrimCompliance() : value.Value);
        }

        /// <summary>
        /// The pulsed primary has no power compliance of its own: the getter always uses 0, and the
        /// setter below ignores its input.
        /// </summary>
        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            return CreatePwrCmp(PrimSmu, 0);
        }

        protected override void SetPrimPowerCompliance(IQualifiedDouble value)
        {
        }

        protected override SmuIsRanging GetSyncRanging()
        {
            return wsi.Ranging;
        }

        protected override void SetSyncRanging(SmuIsRanging value)
        {
            wsi.Ranging = value;
        }

        protected override SmuIsRangingSet GetSyncRangings()
        {
            return SyncTraits.IsRangings;
        }

        /// <summary>
        /// A log scale, or a power compliance that is switched on, ranges the sync channel like a
        /// spot. Only a linear sweep without power compliance uses the sweep predicate across start
        /// and stop.
        /// </summary>
        protected override ISmuIsRangePredicate CreateSyncRangePredicate()
        {
            return scale is ExponentialSeries || !IsPwrCmpOff(SecureSyncPowerCompliance()) ?
                (ISmuIsRangePredicate)new SmuISpotRangePredicate(SyncTraits, GetSyncRanging()) :
                new SmuISweepRangePredicate(SyncTraits, GetSyncRanging(), SecureSyncStart(), SecureSyncStop());
        }

        /// <summary>
        /// The sync sweep follows the primary as offset + ratio × peak. For example, offset 0 and
        /// ratio 2 with peaks 1 mA to 5 mA give sync values 2 mA to 10 mA. offset and ratio are not
        /// declared in this class.
        /// </summary>
        protected override void SetSyncDomain()
        {
            wsi.Start = offset + ratio * pwi.PulsePeakStart;
            wsi.Stop = offset + ratio * pwi.PulsePeakStop;
        }

        /// <summary>
        /// In spot-style ranging, same-sign endpoints use the smaller magnitude, and endpoints that
        /// cross or touch zero use 0. For example, 1 mA and 5 mA give 1 mA, while -1 mA and 2 mA
        /// give 0. Otherwise the larger magnitude is used, giving 5 mA for the first pair. If the
        /// lookup throws, the auto range for SyncTraits.GetMaxIsFor(0) is returned.
        /// </summary>
        protected override SmuIsRange GetMinimumSyncSourceRange()
        {
            double
                start = SecureSyncStart(),
                stop = SecureSyncStop();

            try
            {
                return SyncTraits.GetIsRange(wsi.Ranging, scale is ExponentialSeries || !IsPwrCmpOff(SecureSyncPowerCompliance()) ?
                    (start * stop > 0 ?
                        Math.Min(Math.Abs(start), Math.Abs(stop)) :
                        0) :
                    Math.Max(Math.Abs(start), Math.Abs(stop)));
            }
            catch
            {
                return SyncTraits.GetIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0));
            }
        }

        protected override IQualifiedDouble GetSyncStart()
        {
            return CreateQualifiedDouble(SecureSyncStart(), scale is ExponentialSeries || !IsPwrCmpOff(SecureSyncPowerCompliance()) ?
                GetSyncStartRange().Resolution : GetSyncSourceRange().Resolution);
        }

        protected override IQualifiedDouble GetSyncStop()
        {
            return CreateQualifiedDouble(SecureSyncStop(), scale is ExponentialSeries || !IsPwrCmpOff(SecureSyncPowerCompliance()) ?
                GetSyncStopRange().Resolution : GetSyncSourceRange().Resolution);
        }

        /// <summary>
        /// With power compliance on, the compliance is reported with resolution 0 and the false
        /// flag instead of an auto-ranged value.
        /// </summary>
        protected override IQualifiedDouble GetSyncCompliance()
        {
            if (!IsPwrCmpOff(SecureSyncPowerCompliance()))
            {
                return CreateQualifiedDouble(SecureSyncCompliance(), 0, false);
            }

            return SyncTraits.CreateAutoRangingVsValue(SecureSyncCompliance());
        }

        protected override void SetSyncCompliance(IQualifiedDouble value)
        {
            // A null value resets the compliance to Default.Compliance rather than keeping the
            // current one, unlike the other setters.
            wsi.Compliance = VerifySyncCompliance(value == null ? Default.Compliance : value.Value);
        }

        protected override IQualifiedDouble GetSyncPowerCompliance()
        {
            return CreatePwrCmp(SyncSmu, SecureSyncPowerCompliance());
        }

        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
            wsi.PowerCompliance = VerifySyncPowerCompliance(value == null ? SecureSyncPowerCompliance() : value.Value);
        }

        #endregion

        #region impl

        protected override SmuIsRanging GetPrimRangingValue()
        {
            return pwi.Ranging;
        }

        protected override double GetPrimStartValue()
        {
            return pwi.PulsePeakStart;
        }

        protected override double GetPrimStopValue()
        {
            return pwi.PulsePeakStop;
        }

        protected override double GetPrimComplianceValue()
        {
            return pwi.Compliance;
        }

        /// <summary>
        /// Reports 0 to the base class, which matches the fixed power compliance used by
        /// GetPrimPowerCompliance.
        /// </summary>
        protected override double GetPrimPowerComplianceValue()
        {
            return 0;
        }

        protected override SmuIsRanging GetSyncRangingValue()
        {
            return wsi.Ranging;
        }

        protected override double GetSyncStartValue()
        {
            return wsi.Start;
        }

        protected override double GetSyncStopValue()
        {
            return wsi.Stop;
        }

        protected override double GetSyncComplianceValue()
        {
            return wsi.Compliance;
        }

        protected override double GetSyncPowerComplianceValue()
        {
            return wsi.PowerCompliance;
        }

        /// <summary>
        /// The lead bias holds the primary at the pulse base. Its compliance is derived from
        /// base.PrimTraits, the unwrapped DC traits, rather than the pulsed ones.
        /// </summary>
        protected override SmuIBiasIntrinsic CreatePrimLeadBias()
        {
            SmuIStepBiasIntrinsic
                x = new SmuIStepBiasIntrinsic(PrimSmu);
            x.Source = GetPulseBase();
            x.Compliance = PredicatePulseBaseVCompliance(base.PrimTraits, x.Source, GetPrimCompliance(), GetPrimPowerCompliance());
            return x;
        }

        /// <summary>
        /// The sync lead bias starts at the sync sweep's first point, with compliance derived from
        /// both the voltage and power compliance.
        /// </summary>
        protected override SmuIBiasIntrinsic CreateSyncLeadBias()
        {
            SmuIStepBiasIntrinsic
                x = new SmuIStepBiasIntrinsic(SyncSmu);
            x.Source = GetSyncStart();
            x.Compliance = PredicateCompliance(x.Source, GetSyncCompliance(), GetSyncPowerCompliance());
            return x;
        }

        private void SetSyncStart(IQualifiedDouble value)
        {
            wsi.Start = value == null ? SecureSyncStart() : value.Value;
        }

        private void SetSyncStop(IQualifiedDouble value)
        {
            wsi.Stop = value == null ? SecureSyncStop() : value.Value;
        }

        /// <summary>
        /// The range must cover base, start and stop together. Any failure in the lookup falls back
        /// to auto ranging sized for the trait maximum, so callers always get a range.
        /// </summary>
        private SmuIsRange GetPrimSourceRange()
        {
            try
            {
                double value = Math.Max(Math.Abs(SecurePrimStart()), Math.Abs(SecurePrimStop()));
                return PrimTraits.GetPulsedIsRange(pwi.Ranging, Math.Max(value, Math.Abs(SecurePrimBase())));
            }
            catch
            {
                return PrimTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// Covers only the base and the start peak, giving the per-point range used when the scale
        /// is exponential.
        /// </summary>
        private SmuIsRange GetPrimStartRange()
        {
            try
            {
                return PrimTraits.GetPulsedIsRange(pwi.Ranging,
                    Math.Max(Math.Abs(SecurePrimBase()), Math.Abs(SecurePrimStart())));
            }
            catch
            {
                return PrimTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0));
            }
        }

        private SmuIsRange GetPrimStopRange()
        {
            try
            {
                return PrimTraits.GetPulsedIsRange(pwi.Ranging,
                    Math.Max(Math.Abs(SecurePrimBase()), Math.Abs(SecurePrimStop())));
            }
            catch
            {
                return PrimTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// Sync ranges ignore the base, because the sync channel is a plain source and not pulsed.
        /// </summary>
        private SmuIsRange GetSyncSourceRange()
        {
            try
            {
                return SyncTraits.GetIsRange(wsi.Ranging,
                    Math.Max(Math.Abs(SecureSyncStart()), Math.Abs(SecureSyncStop())));
            }
            catch
            {
                return SyncTraits.GetIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// The signed start is passed unchanged, unlike GetSyncSourceRange, which passes absolute
        /// values.
        /// </summary>
        private SmuIsRange GetSyncStartRange()
        {
            try
            {
                return SyncTraits.GetIsRange(wsi.Ranging,
                    SecureSyncStart());
            }
            catch
            {
                return SyncTraits.GetIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0));
            }
        }

        private SmuIsRange GetSyncStopRange()
        {
            try
            {
                return SyncTraits.GetIsRange(wsi.Ranging,
                    SecureSyncStop());
            }
            catch
            {
                return SyncTraits.GetIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// Only an exponential series sets the step count. For a linear scale the stored Step is
        /// kept as set.
        /// </summary>
        private void RecalcStep()
        {
            ExponentialSeries
                x = scale as ExponentialSeries;
            if (x != null)
            {
                pwi.Step = x.CalcSampleCount(SecurePrimStart(), SecurePrimStop());
            }
        }

        private IQualifiedDouble GetPulseBase()
        {
            return CreateQualifiedDouble(SecurePrimBase(), GetPrimSourceRange().Resolution);
        }

        private void SetPulseBase(IQualifiedDouble value)
        {
            pwi.PulseBase = VerifyPrimBase(value == null ? SecurePrimBase() : value.Value);
        }

        /// <summary>
        /// Each Secure* helper without arguments reads the stored field and substitutes the Default
        /// value, bounded by the traits, when the field is NaN.
        /// </summary>
        private double SecurePrimBase()
        {
            return SecurePrimBase(pwi.PulseBase, Default.PulseBase);
        }

        private double SecurePrimStart()
        {
            return SecurePrimPeak(pwi.PulsePeakStart, Default.Start);
        }

        private double SecurePrimStop()
        {
            return SecurePrimPeak(pwi.PulsePeakStop, Default.Stop);
        }

        private double SecurePrimCompliance()
        {
            return SecurePrimCompliance(pwi.Compliance, Default.Compliance);
        }

        private double SecureSyncStart()
        {
            return SecureSyncSource(wsi.Start, Default.Start);
        }

        private double SecureSyncStop()
        {
            return SecureSyncSource(wsi.Stop, Default.Stop);
        }

        private double SecureSyncCompliance()
        {
            return SecureSyncCompliance(wsi.Compliance, Default.Compliance);
        }

        private double SecureSyncPowerCompliance()
        {
            return SecureSyncPowerCompliance(wsi.PowerCompliance, Default.PowerCompliance);
        }

        /// <summary>
        /// A NaN value is replaced by AbsMin of the trait maximum for zero compliance and the
        /// fallback. Any other value is returned unchanged and is not checked.
        /// </summary>
        private double SecurePrimBase(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(PrimTraits.GetMaxIPulseBaseForVCompliance(0), fallback) : value;
        }

        private double SecurePrimPeak(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(PrimTraits.GetMaxIPulsePeakForVCompliance(0), fallback) : value;
        }

        private double SecurePrimCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(PrimTraits.GetMaxVComplianceForIPulsePeak(0), fallback) : value;
        }

        private double SecurePrimPowerCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(PrimTraits.MaxPulsedPower, fallback) : value;
        }

        private double SecureSyncSource(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(SyncTraits.GetMaxIsFor(0), fallback) : value;
        }

        private double SecureSyncCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(SyncTraits.GetMaxVsFor(0), fallback) : value;
        }

        private double SecureSyncPowerCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? AbsMin(SyncTraits.MaxPower, fallback) : value;
        }

        /// <summary>
        /// The limit is symmetric and taken at zero compliance. For example, a maximum of 0.1 makes
        /// -0.2 throw with the range -0.1..0.1, while 0.1 itself passes.
        /// </summary>
        private double VerifyPrimBase(double value)
        {
            double
                maxValue = PrimTraits.GetMaxIPulseBaseForVCompliance(0);
            if (Math.Abs(value) > maxValue)
            {
                throw new SmuIPulseBaseOutOfRangeException(PrimTraits.Qualifier.Name, -maxValue, maxValue);
            }
            return value;
        }

        private double VerifyPrimPeak(double value)
        {
            double
                maxValue = PrimTraits.GetMaxIPulsePeakForVCompliance(0);
            if (Math.Abs(value) > maxValue)
            {
                throw new SmuIPulsePeakOutOfRangeException(PrimTraits.Qualifier.Name, -maxValue, maxValue);
            }
            return value;
        }

        private double VerifyPrimCompliance(double value)
        {
            double
                maxValue = PrimTraits.GetMaxVComplianceForIPulsePeak(0);
            if (Math.Abs(value) > maxValue)
            {
                throw new SmuIPulsePeakVCmpOutOfRangeException(PrimTraits.Qualifier.Name, -maxValue, maxValue);
            }
            return value;
        }

        /// <summary>
        /// Uses a fresh pulsed wrapper of the base traits, which gives the same limits as
        /// PrimTraits.
        /// </summary>
        private double VerifyPrimPowerCompliance(double value)
        {
            return VerifyPowerCompliance(new PulsedSmuTraits(base.PrimTraits), value);
        }

        private double VerifySyncSource(double value)
        {
            double
                maxValue = SyncTraits.GetMaxIsFor(0);
            if (Math.Abs(value) > maxValue)
            {
                throw new SmuISrcOutOfRangeException(SyncTraits.Qualifier.Name, maxValue);
            }
            return value;
        }

        private double VerifySyncCompliance(double value)
        {
            double
                maxValue = SyncTraits.GetMaxVsFor(0);
            if (Math.Abs(value) > maxValue)
            {
                throw new SmuVCmpOutOfRangeException(SyncTraits.Qualifier.Name, maxValue);
            }
            return value;
        }

        private double VerifySyncPowerCompliance(double value)
        {
            return VerifyPowerCompliance(SyncTraits, value);
        }

        /// <summary>
        /// Base, start and stop must not have opposite signs. A zero value passes every product, so
        /// base 0 with start 2 and stop 5 is accepted, while start -1 with stop 1 fails on the
        /// third product.
        /// </summary>
        private void AssertPrimIPulsePolarityConsistency()
        {
            if (pwi.PulseBase * pwi.PulsePeakStart < 0 ||
                pwi.PulseBase * pwi.PulsePeakStop < 0 ||
                pwi.PulsePeakStart * pwi.PulsePeakStop < 0)
            {
                throw new SmuPulsedISrcPolarityException();
            }
        }

        /// <summary>
        /// The allowed base depends on the peak, so the tighter limit of the two endpoint peaks
        /// applies. The exception reports the timing entry chosen from the larger of the two signed
        /// peak values.
        /// </summary>
        private void AssertPrimBetweenIPulsePeakAndIPulseBaseConsistency()
        {
            double
                maxValue = Math.Min(PrimTraits.GetMaxIPulseBaseForIPulsePeak(pwi.PulsePeakStart),
                        PrimTraits.GetMaxIPulseBaseForIPulsePeak(pwi.PulsePeakStop));
            if (Math.Abs(pwi.PulseBase) > maxValue)
            {
                KeyValuePair<double, SmuPulseTimingTraits>
                    timing = PrimTraits.GetPulseTimingForIPulsePeak(Math.Max(pwi.PulsePeakStart, pwi.PulsePeakStop));

                throw new SmuIPulsePeakIPulseBaseOutOfRangeException(PrimTraits.Qualifier.Name, timing.Key, -maxValue, maxValue);
            }
        }

        /// <summary>
        /// The base must fit the power envelope at the stored compliance. The error reports the
        /// largest compliance that would still allow this base.
        /// </summary>
        private void AssertPrimPowerInRangeForBase()
        {
            double
                maxValue = PrimTraits.GetMaxIPulseBaseForVCompliance(pwi.Compliance);
            if (Math.Abs(pwi.PulseBase) > maxValue)
            {
                double limit = PrimTraits.GetMaxVComplianceForIPulseBase(pwi.PulseBase);
                throw new SmuVCmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, limit);
            }
        }

        /// <summary>
        /// The compliance must fit the power limit at both endpoint peaks, so the smaller of the
        /// two maxima is the bound.
        /// </summary>
        private void AssertPrimPowerInRangeForPeak()
        {
            double
                maxValue = Math.Min(PrimTraits.GetMaxVComplianceForIPulsePeak(pwi.PulsePeakStart), PrimTraits.GetMaxVComplianceForIPulsePeak(pwi.PulsePeakStop));
            if (Math.Abs(pwi.Compliance) > maxValue)
            {
                throw new SmuIPulsePeakVCmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, -maxValue, maxValue);
            }
        }

        /// <summary>
        /// A positive power compliance replaces this voltage check, so the method returns early.
        /// </summary>
        private void AssertSyncPowerInRange()
        {
            if (wsi.PowerCompliance > 0)
            {
                return;
            }

            // For example, if the maxima are 10 at start and 8 at stop, a compliance of 9 throws
            // with limit 8.
            double
                maxValue = Math.Min(SyncTraits.GetMaxVsFor(wsi.Start), SyncTraits.GetMaxVsFor(wsi.Stop));
            if (Math.Abs(wsi.Compliance) > maxValue)
            {
                throw new SmuVCmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, maxValue);
            }
        }

        /// <summary>
        /// A log sweep needs both endpoints strictly on the same side of zero, so zero or a sign
        /// change throws. The sync endpoints are checked only when a sync channel exists.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (!(pwi.Mode is LogSweepMode))
            {
                return;
            }

            if (pwi.PulsePeakStart * pwi.PulsePeakStop <= 0)
            {
                throw new SmuLogSweepPolarityException();
            }

            if (SyncSmu.Channel.Equals(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Channel.Null))
            {
                return;
            }

            if (wsi.Start * wsi.Stop <= 0)
            {
                throw new SmuLogSweepPolarityException();
            }
        }

        /// <summary>
        /// Writes the channel and secured values into the stored pwi itself, so after ToCommands or
        /// PwiIO the NaN markers are replaced and later reads see those concrete values.
        /// </summary>
        private Pwi FixPwi()
        {
            pwi.Channel = PrimSmu.Channel;
            pwi.PulseBase = SecurePrimBase();
            pwi.PulsePeakStart = SecurePrimStart();
            pwi.PulsePeakStop = SecurePrimStop();
            pwi.Compliance = SecurePrimCompliance();
            return pwi;
        }

        private Wsi FixWsi()
        {
            wsi.Channel = SyncSmu.Channel;
            wsi.Start = SecureSyncStart();
            wsi.Stop = SecureSyncStop();
            wsi.Compliance = SecureSyncCompliance();
            wsi.PowerCompliance = SecureSyncPowerCompliance();
            return wsi;
        }

        #endregion

        #region data

        /// <summary>
        /// Reassigned only by the constructors and the PwiIO setter; all other members mutate this
        /// one instance in place.
        /// </summary>
        private Pwi pwi;
        private Wsi wsi;
        private Series scale;

        #endregion
    }
}
