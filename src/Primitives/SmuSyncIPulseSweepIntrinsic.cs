/*
 * Builds a current sweep on a primary unit (PrimSmu) with a synchronized pulsed-current output on
 * a second unit (SyncSmu). Primary settings live in the wsi command object. Sync pulse settings,
 * together with the sweep mode and step that both outputs share, live in pwi, and scale picks
 * linear or exponential behaviour. Unset values are stored as NaN; the Secure* helpers replace
 * them with fallbacks clipped to trait limits, and the Verify* helpers reject values above those
 * limits. Inspect commits the effective values and runs the consistency assertions, and ToCommands
 * emits either one merged Wi command or the pair pwi, wsi.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuSyncIPulseSweepIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuSyncIPulseSweepIntrinsic : SmuISweepIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// Mode and Scale start the sweep as linear single. PulseBase 0.0 is the fallback
        /// SecureSyncBase uses while pwi.PulseBase is NaN.
        /// </summary>
        public class Default : SmuISweepIntrinsic.Default
        {
            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
            public const double PulseBase = 0.0;
        }

        /// <summary>
        /// Besides the sync pulse values, this holds Mode and Step for the whole sweep; ToCommands
        /// copies both into Wi when the outputs are merged.
        /// </summary>
        Pwi pwi;
        /// <summary>
        /// Primary ranging, start, stop, compliance and power compliance; its Channel is only
        /// filled in by FixWsi.
        /// </summary>
        Wsi wsi;
        /// <summary>
        /// Checked with "is ExponentialSeries" in the range predicates, the resolution choices and
        /// RecalcStep, so it changes how values are qualified, not just the step.
        /// </summary>
        Series scale;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one starts with a
        /// VirtualSmu and no sync unit.
        /// </summary>
        public SmuSyncIPulseSweepIntrinsic() : this(new VirtualSmu(), null)
        {
        }

        public SmuSyncIPulseSweepIntrinsic(Smu primSmu) : this(primSmu, null)
        {
        }

        public SmuSyncIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu) : base(primSmu, syncSmu)
        {
            // Every value starts as NaN, meaning unset, so reads go through the Secure* fallbacks
            // until a value is set or Inspect/FixWsi/FixPwi writes concrete numbers.
            this.pwi = new Pwi();
            this.wsi = new Wsi();
            this.pwi.Mode = Default.Mode;
            this.pwi.Step = Default.Step;
            this.pwi.Ranging = this.wsi.Ranging = Default.Ranging;
            this.pwi.PulseBase = double.NaN;
            this.pwi.PulsePeakStart = this.wsi.Start = double.NaN;
            this.pwi.PulsePeakStop = this.wsi.Stop = double.NaN;
            this.pwi.Compliance = this.wsi.Compliance = double.NaN;
            this.wsi.PowerCompliance = double.NaN;
            this.scale = Default.Scale;
        }

        /// <summary>
        /// Converts a plain sweep intrinsic. base(x) runs first, so PrimTraits and SyncTraits are
        /// available to the Verify* calls. Each value is copied separately, and a failure only
        /// resets that one value to NaN or Default.Ranging, so the conversion itself does not throw
        /// on one bad value.
        /// </summary>
        public SmuSyncIPulseSweepIntrinsic(SmuISweepIntrinsic x) : base(x)
        {
            this.pwi = new Pwi();
            this.pwi.Mode = x.Mode;
            this.pwi.Step = x.Step;
            this.wsi = new Wsi();
            // Viewing x through the primary interface reads its primary-side values.
            ISmuPrimISweepIntrinsic pri = x;
            try { SetPrimRanging(pri.RangingValue); }
            catch { this.wsi.Ranging = Default.Ranging; }
            try { this.wsi.Start = VerifyPrimSource(pri.StartValue); }
            catch { this.wsi.Start = double.NaN; }
            try { this.wsi.Stop = VerifyPrimSource(pri.StopValue); }
            catch { this.wsi.Stop = double.NaN; }
            try { this.wsi.Compliance = VerifyPrimCompliance(pri.ComplianceValue); }
            catch { this.wsi.Compliance = double.NaN; }
            try { this.wsi.PowerCompliance = VerifyPrimPowerCompliance(pri.PowerComplianceValue); }
            catch { this.wsi.PowerCompliance = double.NaN; }
            // The same object viewed through the sync interface supplies the values that seed the
            // pulse peaks and the sync compliance.
            ISmuSyncISweepIntrinsic sync = x;
            try { SetSyncRanging(sync.RangingValue); }
            catch { this.pwi.Ranging = Default.Ranging; }
            this.pwi.PulseBase = double.NaN;
            // scale is not assigned until the end of this constructor, so RecalcStep here finds no
            // exponential scale and keeps the Step copied from x.
            try { this.pwi.PulsePeakStart = sync.StartValue; RecalcStep(); }
            catch { this.pwi.PulsePeakStart = double.NaN; }
            try { this.pwi.PulsePeakStop = sync.StopValue; RecalcStep(); }
            catch { this.pwi.PulsePeakStop = double.NaN; }
            try { this.pwi.Compliance = VerifySyncCompliance(sync.ComplianceValue); }
            catch { this.pwi.Compliance = double.NaN; }
            this.scale = x.Scale;
        }

        protected SmuSyncIPulseSweepIntrinsic(SmuSyncIPulseSweepIntrinsic x) : base(x)
        {
            // Clones the command objects so that the copy and the source never share mutable pwi
            // or wsi instances.
            this.pwi = (Pwi)x.pwi.Clone();
            this.wsi = (Wsi)x.wsi.Clone();
            this.scale = x.scale;
        }

        public Pwi PwiIO
        {
            // The getter has a side effect: FixPwi first overwrites NaN fields in the internal pwi
            // with secured values. It then returns a clone, so callers cannot change internal
            // state through the returned object.
            get { return (Pwi)FixPwi().Clone(); }
            // Stores a clone, so the caller keeps no reference into this instance.
            set { pwi = (Pwi)Verify.NotNull(value).Clone(); }
        }

        public Wsi WsiIO
        {
            get { return (Wsi)FixWsi().Clone(); }
            set { wsi = (Wsi)Verify.NotNull(value).Clone(); }
        }

        [XmlIgnore]
        public override SmuTraits SyncTraits
        {
            // A new PulsedSmuTraits wrapper is built on each access, and every sync limit in this
            // class goes through it. CreateSyncLeadBias is the exception, because it passes
            // base.SyncTraits.
            get { return new PulsedSmuTraits(base.SyncTraits); }
        }

        /// <summary>
        /// The serializer maps these concrete Series types to elements of ScaleIO.
        /// </summary>
        [XmlElement(typeof(Decadal10Series))]
        [XmlElement(typeof(Decadal25Series))]
        [XmlElement(typeof(Decadal50Series))]
        [XmlElement(typeof(LinearSeries))]
        public Series ScaleIO
        {
            get { return scale; }
            set { scale = Verify.NotNull(value); }
        }

        [XmlIgnore]
        public IQualifiedDouble PulseBase
        {
            // Yields the secured base, qualified by the resolution of the range that covers the
            // base and both peaks.
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }

        /* ICloneable */

        public override object Clone()
        {
            // Goes through the protected copy constructor, so pwi and wsi are cloned deeply.
            return new SmuSyncIPulseSweepIntrinsic(this);
        }

        /* SmuISweepIntrinsic */

        public override SmuISweepIntrinsic Inspect()
        {
            {   // assert resource compatibility
                // Each line first writes the effective value into wsi and then verifies it. After
                // a successful Inspect, no NaN is left in these fields. If a check throws, the
                // fields written before it keep their new values.
                VerifyPrimSource(wsi.Start = GetPrimStart().Value);
                VerifyPrimSource(wsi.Stop = GetPrimStop().Value);
                VerifyPrimCompliance(wsi.Compliance = GetPrimCompliance().Value);
                VerifyPrimPowerCompliance(wsi.PowerCompliance = GetPrimPowerCompliance().Value);
                {   // assert synchro-ability
                    // The primary values have to be committed first: the power check reads wsi
                    // directly, and SetSyncDomain derives the peaks from wsi.Start and wsi.Stop.
                    AssertPrimPowerInRange();
                    {   // assert measurement settings consistency
                        // Overwrites any separately set pulse peaks, so after Inspect the peaks
                        // always equal offset + ratio times the primary start and stop.
                        SetSyncDomain();
                        VerifySyncBase(pwi.PulseBase = GetPulseBase().Value);
                        VerifySyncPeak(pwi.PulsePeakStart = GetSyncStart().Value);
                        VerifySyncPeak(pwi.PulsePeakStop = GetSyncStop().Value);
                        VerifySyncCompliance(pwi.Compliance = GetSyncCompliance().Value);
                        // These assertions read the pwi fields committed just above, so they must
                        // run after those writes.
                        AssertSyncIPulsePolarityConsistency();
                        AssertSyncBetweenIPulsePeakAndIPulseBaseConsistency();
                        AssertSyncPowerInRangeForBase();
                        AssertSyncPowerInRangeForPeak();
                        AssertLogSweepPolarityConsistency();
                    }
                }
            }
            // Returns itself once every check has passed; any violation surfaces as one of the
            // exceptions thrown above.
            return this;
        }

        public override ICommand[] ToCommands()
        {
            // Both Fix calls fill in the channels and replace NaN values before the command
            // objects are compared or emitted.
            FixWsi();
            FixPwi();
            // When no sync channel is set, or both outputs share one channel, a single Wi is built
            // from the primary values plus pwi's Mode and Step. In that case the pulse base, peaks
            // and sync compliance are not emitted.
            if (pwi.Channel.Equals(Channel.Null) || wsi.Channel.Equals(pwi.Channel))
            {
                Wi wi = new Wi();
                wi.Channel = wsi.Channel;
                wi.Mode = pwi.Mode;
                wi.Ranging = wsi.Ranging;
                wi.Start = wsi.Start;
                wi.Stop = wsi.Stop;
                wi.Step = pwi.Step;
                wi.Compliance = wsi.Compliance;
                wi.PowerCompliance = wsi.PowerCompliance;
                return new ICommand[] { wi };
            }
            else
                return new ICommand[] { pwi, wsi };
        }

        protected override SweepMode GetMode() { return pwi.Mode; }

        protected override IDescriptor GetLocus() { return pwi.Mode.Locus; }
        protected override void SetLocus(IDescriptor value)
        {
            // Only switches between the Single and Double variant of the current family. A mode
            // that is neither linear nor logarithmic is left unchanged. Example:
            // LinearSweepMode.Single with value equal to LinearSweepMode.Double.Locus becomes
            // LinearSweepMode.Double.
            if (pwi.Mode.Locus.Equals(value)) return;
            if (pwi.Mode is LinearSweepMode)
                pwi.Mode = LinearSweepMode.Double.Locus.Equals(value) ? LinearSweepMode.Double : LinearSweepMode.Single;
            else if (pwi.Mode is LogSweepMode)
                pwi.Mode = LogSweepMode.Double.Locus.Equals(value) ? LogSweepMode.Double : LogSweepMode.Single;
        }

        protected override Series GetScale() { return scale; }
        protected override void SetScale(Series value)
        {
            // Switching family keeps the current locus: a log double sweep moved to a LinearSeries
            // becomes LinearSweepMode.Double.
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
            else    //  Decadal scale series is deemed to be linear in staircase sweep measurement.
            {
                // Any other series is replaced by SweepScale.Linear with single mode, so the value
                // passed in is not stored.
                pwi.Mode = LinearSweepMode.Single;
                scale = SweepScale.Linear;
            }
            // Recomputes the step only when the new scale is exponential; a linear step keeps its
            // previous value.
            RecalcStep();
        }

        protected override SeriesSet GetScales() { return SweepScale.Set; }

        protected override int GetStep() { return pwi.Step; }
        /// <summary>
        /// The step is stored in pwi only; wsi does not keep one.
        /// </summary>
        protected override void SetStep(int value) { pwi.Step = value; }

        protected override SmuIsRanging GetPrimRanging() { return wsi.Ranging; }
        protected override void SetPrimRanging(SmuIsRanging value) { wsi.Ranging = value; }
        protected override SmuIsRangingSet GetPrimRangings() { return PrimTraits.IsRangings; }
        protected override ISmuIsRangePredicate CreatePrimRangePredicate()
        {
            // Uses a spot predicate on the start alone when the scale is exponential or when
            // SetupIntrinsic.IsPwrCmpOff reports the power compliance as not off. Otherwise a
            // sweep predicate covers both start and stop.
            return scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(SecurePrimPowerCompliance())
                ? (ISmuIsRangePredicate)new SmuISpotRangePredicate(PrimTraits, GetPrimRanging())
                : new SmuISweepRangePredicate(PrimTraits, GetPrimRanging(), SecurePrimStart(), SecurePrimStop())
                ;
        }
        protected override IQualifiedDouble GetPrimStart()
        {
            // Uses the same condition as CreatePrimRangePredicate: the resolution comes from the
            // range for the start value alone, or from the range covering both start and stop.
            return SetupIntrinsic.CreateQualifiedDouble(
                SecurePrimStart(),
                scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(SecurePrimPowerCompliance())
                    ? GetPrimStartRange().Resolution
                    : GetPrimSourceRange().Resolution
                );
        }
        protected override void SetPrimStart(IQualifiedDouble value)
        {
            // Null re-verifies the current secured start. A value above the limit throws before
            // anything is stored.
            wsi.Start = VerifyPrimSource(value == null ? SecurePrimStart() : value.Value);
            // Keeps the pulse peak locked to the primary start. For example, offset 0 and ratio 2
            // turn a start of 1e-3 into a peak start of 2e-3.
            pwi.PulsePeakStart = offset + ratio * wsi.Start;
        }
        protected override IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                SecurePrimStop(),
                scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(SecurePrimPowerCompliance())
                    ? GetPrimStopRange().Resolution
                    : GetPrimSourceRange().Resolution
                );
        }
        protected override void SetPrimStop(IQualifiedDouble value)
        {
            wsi.Stop = VerifyPrimSource(value == null ? SecurePrimStop() : value.Value);
            // Same mapping for the stop; the peak stop follows whatever primary stop was just
            // stored.
            pwi.PulsePeakStop = offset + ratio * wsi.Stop;
        }
        protected override IQualifiedDouble GetPrimCompliance()
        {
            // When power compliance is off, the value is qualified by the primary traits'
            // auto-ranging voltage. Otherwise it is wrapped with resolution 0.0 and a false flag.
            return SetupIntrinsic.IsPwrCmpOff(SecurePrimPowerCompliance())
                ? PrimTraits.CreateAutoRangingVsValue(SecurePrimCompliance())
                : SetupIntrinsic.CreateQualifiedDouble(SecurePrimCompliance(), 0.0, false);
        }
        protected override void SetPrimCompliance(IQualifiedDouble value) { wsi.Compliance = VerifyPrimCompliance(value == null ? SecurePrimCompliance() : value.Value); }
        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            // The qualified power compliance is built against PrimSmu itself rather than against
            // PrimTraits.
            return
                SetupIntrinsic.CreatePwrCmp(PrimSmu, SecurePrimPowerCompliance());
        }
        protected override void SetPrimPowerCompliance(IQualifiedDouble value) { wsi.PowerCompliance = VerifyPrimPowerCompliance(value == null ? SecurePrimPowerCompliance() : value.Value); }

        protected override SmuIsRanging GetSyncRanging() { return pwi.Ranging; }
        protected override void SetSyncRanging(SmuIsRanging value)
        {
            pwi.Ranging = value;
        }
        protected override SmuIsRangingSet GetSyncRangings() { return SyncTraits.IsRangings; }
        protected override ISmuIsRangePredicate CreateSyncRangePredicate()
        {
            // With an exponential scale, only the base feeds a spot predicate. With any other
            // scale, the predicate spans the base, the start and the stop.
            return scale is ExponentialSeries
                ? (ISmuIsRangePredicate)new SmuIPulseSpotRangePredicate(SyncTraits, GetSyncRanging(), SecureSyncBase())
                : new SmuIPulseSweepRangePredicate(SyncTraits, GetSyncRanging(), SecureSyncBase(), SecureSyncStart(), SecureSyncStop())
                ;
        }
        protected override void SetSyncDomain()
        {
            // Any peak set earlier is discarded in favour of the mapping from the primary start
            // and stop.
            pwi.PulsePeakStart = offset + ratio * wsi.Start;
            pwi.PulsePeakStop = offset + ratio * wsi.Stop;
        }
        protected override SmuIsRange GetMinimumSyncSourceRange()
        {
            try
            {
                double start = SecureSyncStart();
                double stop = SecureSyncStop();
                // Exponential example: start 1e-6 and stop 1e-3 give 1e-6, the smaller magnitude.
                // Opposite signs, or a zero, give 0. Linear takes the larger magnitude, 1e-3. The
                // result is then raised to at least |base|.
                double secured = scale is ExponentialSeries
                    ? start * stop > 0 ? Math.Min(Math.Abs(start), Math.Abs(stop)) : 0
                    : Math.Max(Math.Abs(start), Math.Abs(stop))
                    ;
                return SyncTraits.GetPulsedIsRange(pwi.Ranging, Math.Max(secured, Math.Abs(SecureSyncBase())));
            }
            catch { return SyncTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0)); }
        }

        protected override IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                SecureSyncStart(),
                scale is ExponentialSeries ? GetSyncStartRange().Resolution : GetSyncSourceRange().Resolution);
        }
        protected override IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                SecureSyncStop(),
                scale is ExponentialSeries ? GetSyncStopRange().Resolution : GetSyncSourceRange().Resolution);
        }
        /// <summary>
        /// The sync compliance is always qualified through auto-ranging, whatever the power
        /// compliance is.
        /// </summary>
        protected override IQualifiedDouble GetSyncCompliance() { return SyncTraits.CreateAutoRangingVsValue(SecureSyncCompliance()); }
        protected override void SetSyncCompliance(IQualifiedDouble value) { pwi.Compliance = VerifySyncCompliance(value == null ? SecureSyncCompliance() : value.Value); }
        /// <summary>
        /// The sync side has no power compliance here: the getter returns 0, the setter ignores its
        /// input, and GetSyncPowerComplianceValue returns 0 as well.
        /// </summary>
        protected override IQualifiedDouble GetSyncPowerCompliance() { return SetupIntrinsic.CreateQualifiedDouble(0, 0, false); }
        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
        }

        /// <summary>
        /// These raw accessors return the stored fields, which may still be NaN. The Get* qualified
        /// accessors return secured values instead.
        /// </summary>
        protected override SmuIsRanging GetPrimRangingValue() { return wsi.Ranging; }
        protected override double GetPrimStartValue() { return wsi.Start; }
        protected override double GetPrimStopValue() { return wsi.Stop; }
        protected override double GetPrimComplianceValue() { return wsi.Compliance; }
        protected override double GetPrimPowerComplianceValue() { return wsi.PowerCompliance; }
        protected override SmuIsRanging GetSyncRangingValue() { return pwi.Ranging; }
        protected override double GetSyncStartValue() { return pwi.PulsePeakStart; }
        protected override double GetSyncStopValue() { return pwi.PulsePeakStop; }
        protected override double GetSyncComplianceValue() { return pwi.Compliance; }
        protected override double GetSyncPowerComplianceValue() { return 0; }

        protected override SmuIBiasIntrinsic CreatePrimLeadBias()
        {
            // The primary lead bias starts at the qualified primary start, with a compliance
            // derived from the start, the compliance and the power compliance.
            SmuIStepBiasIntrinsic primLeadBias = new SmuIStepBiasIntrinsic(PrimSmu);
            primLeadBias.Source = GetPrimStart();
            primLeadBias.Compliance = SetupIntrinsic.PredicateCompliance(primLeadBias.Source, GetPrimCompliance(), GetPrimPowerCompliance());
            return primLeadBias;
        }

        protected override SmuIBiasIntrinsic CreateSyncLeadBias()
        {
            SmuIStepBiasIntrinsic syncLeadBias = new SmuIStepBiasIntrinsic(SyncSmu);
            // The sync lead bias sits at the pulse base. Its compliance is derived from the
            // unwrapped base.SyncTraits, not from the pulsed SyncTraits.
            syncLeadBias.Source = GetPulseBase();
            syncLeadBias.Compliance = SetupIntrinsic.PredicatePulseBaseVCompliance(base.SyncTraits, syncLeadBias.Source, GetSyncCompliance(), GetSyncPowerCompliance());
            return syncLeadBias;
        }

        // internals

        private void SetSyncStart(IQualifiedDouble value)
        {
            // Null re-verifies the current secured peak. The step is then recomputed because the
            // exponential sample count depends on both peaks.
            pwi.PulsePeakStart = VerifySyncPeak(value == null ? SecureSyncStart() : value.Value);
            RecalcStep();
        }

        private void SetSyncStop(IQualifiedDouble value)
        {
            pwi.PulsePeakStop = VerifySyncPeak(value == null ? SecureSyncStop() : value.Value);
            RecalcStep();
        }

        private SmuIsRange GetPrimSourceRange()
        {
            try
            {
                // Sized for the larger magnitude of start and stop. Any exception falls back to
                // the auto-ranging range for the maximum current at 0.
                return PrimTraits.GetIsRange(wsi.Ranging, Math.Max(Math.Abs(SecurePrimStart()), Math.Abs(SecurePrimStop())));
            }
            catch { return PrimTraits.GetIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0)); }
        }

        private SmuIsRange GetPrimStartRange()
        {
            // The signed start is passed as it is, without Math.Abs.
            try { return PrimTraits.GetIsRange(wsi.Ranging, SecurePrimStart()); }
            catch { return PrimTraits.GetIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0)); }
        }

        private SmuIsRange GetPrimStopRange()
        {
            try { return PrimTraits.GetIsRange(wsi.Ranging, SecurePrimStop()); }
            catch { return PrimTraits.GetIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0)); }
        }

        private SmuIsRange GetSyncSourceRange()
        {
            try
            {
                // Covers both peaks and, on the next line, the base as well, because the pulsed
                // output swings between base and peak.
                double syncMax = Math.Max(Math.Abs(SecureSyncStart()), Math.Abs(SecureSyncStop()));
                return SyncTraits.GetPulsedIsRange(pwi.Ranging, Math.Max(syncMax, Math.Abs(SecureSyncBase())));
            }
            catch { return SyncTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0)); }
        }

        private SmuIsRange GetSyncStartRange()
        {
            // Only the base and this one peak decide the range; the other peak is ignored.
            try { return SyncTraits.GetPulsedIsRange(pwi.Ranging, Math.Max(Math.Abs(SecureSyncBase()), Math.Abs(SecureSyncStart()))); }
            catch { return SyncTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0)); }
        }

        private SmuIsRange GetSyncStopRange()
        {
            try { return SyncTraits.GetPulsedIsRange(pwi.Ranging, Math.Max(Math.Abs(SecureSyncBase()), Math.Abs(SecureSyncStop()))); }
            catch { return SyncTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0)); }
        }

        private void RecalcStep()
        {
            // Only an exponential scale derives the step, by counting samples between the sync
            // start and stop. Linear steps stay as they were set.
            ExponentialSeries exponentialScale = scale as ExponentialSeries;
            if (exponentialScale != null)
                pwi.Step = exponentialScale.CalcSampleCount(SecureSyncStart(), SecureSyncStop());
        }

        private IQualifiedDouble GetPulseBase() { return SetupIntrinsic.CreateQualifiedDouble(SecureSyncBase(), GetSyncSourceRange().Resolution); }
        private void SetPulseBase(IQualifiedDouble value)
        {
            // Null re-verifies the current secured base.
            pwi.PulseBase = VerifySyncBase(value == null ? SecureSyncBase() : value.Value);
        }

        /// <summary>
        /// Each Secure* call returns the stored value, or a fallback if the stored value is NaN.
        /// Nothing is written back.
        /// </summary>
        private double SecurePrimStart() { return SecurePrimSource(wsi.Start, Default.Start); }
        private double SecurePrimStop() { return SecurePrimSource(wsi.Stop, Default.Stop); }
        private double SecurePrimCompliance() { return SecurePrimCompliance(wsi.Compliance, Default.Compliance); }
        private double SecurePrimPowerCompliance() { return SecurePrimPowerCompliance(wsi.PowerCompliance, Default.PowerCompliance); }
        private double SecureSyncBase() { return SecureSyncBase(pwi.PulseBase, Default.PulseBase); }
        /// <summary>
        /// When no peak is stored, the fallback follows the primary sweep as offset + ratio times
        /// the secured primary start.
        /// </summary>
        private double SecureSyncStart() { return SecureSyncPeak(pwi.PulsePeakStart, offset + ratio * SecurePrimStart()); }
        private double SecureSyncStop() { return SecureSyncPeak(pwi.PulsePeakStop, offset + ratio * SecurePrimStop()); }
        private double SecureSyncCompliance() { return SecureSyncCompliance(pwi.Compliance, 1.0); }

        /// <summary>
        /// A non-NaN value is returned unchecked; range checks only happen in the Verify* helpers.
        /// A NaN becomes SetupIntrinsic.AbsMin of the trait limit and the fallback.
        /// </summary>
        private double SecurePrimSource(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(PrimTraits.GetMaxIsFor(0), fallback) : value; }
        private double SecurePrimCompliance(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(PrimTraits.GetMaxVsFor(0), fallback) : value; }
        private double SecurePrimPowerCompliance(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(PrimTraits.MaxPower, fallback) : value; }
        private double SecureSyncBase(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(SyncTraits.GetMaxIPulseBaseForVCompliance(0), fallback) : value; }
        private double SecureSyncPeak(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(SyncTraits.GetMaxIPulsePeakForVCompliance(0), fallback) : value; }
        private double SecureSyncCompliance(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(SyncTraits.GetMaxVComplianceForIPulsePeak(0), fallback) : value; }
        private double SecureSyncPowerCompliance(double value, double fallback) { return double.IsNaN(value) ? SetupIntrinsic.AbsMin(SyncTraits.MaxPulsedPower, fallback) : value; }

        private double VerifyPrimSource(double value)
        {
            // Checks the magnitude against the limit at 0. With a limit of 0.1, -0.1 passes and
            // -0.15 throws, with the limit carried in the exception.
            double maxIs = PrimTraits.GetMaxIsFor(0);
            if (Math.Abs(value) > maxIs)
                throw new SmuISrcOutOfRangeException(PrimTraits.Qualifier.Name, maxIs);
            else
                return value;
        }

        private double VerifyPrimCompliance(double value)
        {
            double maxVs = PrimTraits.GetMaxVsFor(0);
            if (Math.Abs(value) > maxVs)
                throw new SmuVCmpOutOfRangeException(PrimTraits.Qualifier.Name, maxVs);
            else
                return value;
        }

        private double VerifyPrimPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(PrimTraits, value);
        }

        private double VerifySyncBase(double value)
        {
            // The base, peak and compliance checks below report a symmetric range from minus to
            // plus the limit.
            double maxIPulseBase = SyncTraits.GetMaxIPulseBaseForVCompliance(0);
            if (Math.Abs(value) > maxIPulseBase)
                throw new SmuIPulseBaseOutOfRangeException(SyncTraits.Qualifier.Name, -maxIPulseBase, maxIPulseBase);
            else
                return value;
        }

        private double VerifySyncPeak(double value)
        {
            double maxIPulsePeak = SyncTraits.GetMaxIPulsePeakForVCompliance(0);
            if (Math.Abs(value) > maxIPulsePeak)
                throw new SmuIPulsePeakOutOfRangeException(SyncTraits.Qualifier.Name, -maxIPulsePeak, maxIPulsePeak);
            else
                return value;
        }

        private double VerifySyncCompliance(double value)
        {
            double maxVCompliance = SyncTraits.GetMaxVComplianceForIPulsePeak(0);
            if (Math.Abs(value) > maxVCompliance)
                throw new SmuIPulsePeakVCmpOutOfRangeException(SyncTraits.Qualifier.Name, -maxVCompliance, maxVCompliance);
            else
                return value;
        }

        private double VerifySyncPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(new PulsedSmuTraits(base.SyncTraits), value);
        }

        private void AssertPrimPowerInRange()
        {
            // This check is skipped when the power compliance is positive. Otherwise the voltage
            // compliance has to fit the smaller of the limits allowed at the start current and at
            // the stop current.
            if (wsi.PowerCompliance > 0)
                return;

            double maxVMeasurement = Math.Min(PrimTraits.GetMaxVsFor(wsi.Start), PrimTraits.GetMaxVsFor(wsi.Stop));
            if (Math.Abs(wsi.Compliance) > maxVMeasurement)
                throw new SmuVCmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, maxVMeasurement);
        }

        private void AssertSyncIPulsePolarityConsistency()
        {
            // Throws if any two of base, peak start and peak stop have opposite signs. Zero
            // passes, because its product is 0, not below 0. Example: base 0, start 1e-3, stop
            // -1e-3 throws because start times stop is negative.
            if (pwi.PulseBase * pwi.PulsePeakStart < 0d || pwi.PulseBase * pwi.PulsePeakStop < 0d || pwi.PulsePeakStart * pwi.PulsePeakStop < 0d)
                throw new SmuPulsedISrcPolarityException();
        }

        private void AssertSyncBetweenIPulsePeakAndIPulseBaseConsistency()
        {
            // The base is limited by the stricter of the base limits allowed for each of the two
            // peaks.
            double maxIPulseBase = Math.Min(SyncTraits.GetMaxIPulseBaseForIPulsePeak(pwi.PulsePeakStart), SyncTraits.GetMaxIPulseBaseForIPulsePeak(pwi.PulsePeakStop));
            if (Math.Abs(pwi.PulseBase) > maxIPulseBase)
            {
                // The reported timing key comes from the signed larger peak, Math.Max, not from
                // the larger magnitude.
                KeyValuePair<double, SmuPulseTimingTraits> pair = SyncTraits.GetPulseTimingForIPulsePeak(Math.Max(pwi.PulsePeakStart, pwi.PulsePeakStop));
                throw new SmuIPulsePeakIPulseBaseOutOfRangeException(SyncTraits.Qualifier.Name, pair.Key, -maxIPulseBase, maxIPulseBase);
            }
        }

        private void AssertSyncPowerInRangeForBase()
        {
            // The base has to fit within the limit for the committed compliance. If it does not,
            // the exception reports the highest compliance that base would allow.
            double maxIPulseBase = SyncTraits.GetMaxIPulseBaseForVCompliance(pwi.Compliance);
            if (Math.Abs(pwi.PulseBase) > maxIPulseBase)
            {
                double maxVCompliance = SyncTraits.GetMaxVComplianceForIPulseBase(pwi.PulseBase);
                throw new SmuVCmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, maxVCompliance);
            }
        }

        private void AssertSyncPowerInRangeForPeak()
        {
            // The compliance has to fit the voltage limits for both peaks, so the stricter one
            // applies.
            double maxVCompliance = Math.Min(SyncTraits.GetMaxVComplianceForIPulsePeak(pwi.PulsePeakStart), SyncTraits.GetMaxVComplianceForIPulsePeak(pwi.PulsePeakStop));
            if (Math.Abs(pwi.Compliance) > maxVCompliance)
                throw new SmuIPulsePeakVCmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, -maxVCompliance, maxVCompliance);
        }

        private void AssertLogSweepPolarityConsistency()
        {
            if (!(pwi.Mode is LogSweepMode))
                return;

            // A log sweep needs start and stop strictly of the same sign, so a zero endpoint is
            // rejected as well.
            if (wsi.Start * wsi.Stop <= 0)
                throw new SmuLogSweepPolarityException();

            // Without a sync channel, the peaks are never emitted, so their polarity is not
            // checked.
            if (SyncSmu.Channel.Equals(Channel.Null))
                return;

            if (pwi.PulsePeakStart * pwi.PulsePeakStop <= 0)
                throw new SmuLogSweepPolarityException();
        }

        private Wsi FixWsi()
        {
            // Writes the channel and the secured values into the field itself, replacing NaN;
            // ranging is left untouched. ToCommands and the WsiIO getter both rely on this write.
            wsi.Channel = PrimSmu.Channel;
            wsi.Start = SecurePrimStart();
            wsi.Stop = SecurePrimStop();
            wsi.Compliance = SecurePrimCompliance();
            wsi.PowerCompliance = SecurePrimPowerCompliance();
            return wsi;
        }

        private Pwi FixPwi()
        {
            // Same as FixWsi for the sync side; Mode, Step and Ranging are left as they are.
            pwi.Channel = SyncSmu.Channel;
            pwi.PulseBase = SecureSyncBase();
            pwi.PulsePeakStart = SecureSyncStart();
            pwi.PulsePeakStop = SecureSyncStop();
            pwi.Compliance = SecureSyncCompliance();
            return pwi;
        }
    }
}
