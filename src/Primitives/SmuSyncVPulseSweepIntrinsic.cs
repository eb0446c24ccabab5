/*
 * Models a paired sweep in which one SMU sweeps a DC voltage, held in a Wsv command, while a
 * second synchronised SMU sweeps pulsed voltage peaks above a pulse base, held in a Pwv command.
 * The two command objects hold every setting except the scale, and NaN in a numeric field means
 * unset; the Secure* helpers substitute a trait-limited default whenever such a value is read.
 * Most setters check one value against absolute trait limits through the Verify* helpers, while
 * Inspect resolves every value, writes it back and runs the cross-value Assert* checks. ToCommands
 * then fills in channels and emits either one merged Wv or the Pwv and Wsv pair. Sync peaks follow
 * the primary sweep as offset + ratio times the primary start or stop.
 */
using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using System.Xml.Serialization;
using ResourceQualifier = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceQualifier;
using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    // SYNC SMU : PULSED VOLTAGE SMU
    // PRIM SMU : VOLTAGE SMU
    [XmlRoot("SmuSyncVPulseSweepIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSyncVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic
    {
        /// <summary>
        /// Pulsed sweep command for the sync SMU; it is also the only holder of sweep Mode and
        /// Step, which GetMode, GetStep and ToCommands read for both SMUs.
        /// </summary>
        private Intrinsics.Pwv pwv;
        /// <summary>
        /// Voltage sweep command for the primary SMU; its Ranging, Start, Stop, Compliance and
        /// PowerCompliance back the Prim* accessors, with NaN meaning not yet set.
        /// </summary>
        private Intrinsics.Wsv wsv;
        /// <summary>
        /// Sample spacing series; SetScale keeps it matched to the linear or log family of
        /// pwv.Mode, and RecalcStep derives Step from it only when it is an ExponentialSeries.
        /// </summary>
        private Series scale;

        #region Ctor/Dctor
        /// <summary>
        /// Uses a VirtualSmu as the primary and no sync SMU.
        /// </summary>
        public SmuSyncVPulseSweepIntrinsic()
            : this(new VirtualSmu())
        {
        }

        /// <summary>
        /// Passes null as the sync SMU to the two-SMU constructor.
        /// </summary>
        public SmuSyncVPulseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
        }

        public SmuSyncVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            // Fresh commands start with default mode, step and ranging, and NaN for the numeric
            // values, so the Secure* helpers supply defaults until a value is set.
            this.pwv = new Intrinsics.Pwv();
            this.wsv = new Intrinsics.Wsv();
            this.pwv.Mode = Default.Mode;
            this.pwv.Step = Default.Step;
            this.pwv.Ranging = this.wsv.Ranging = Default.Ranging;
            this.pwv.PulsePeakStart = this.wsv.Start = double.NaN;
            this.pwv.PulsePeakStop = this.wsv.Stop = double.NaN;
            this.pwv.Compliance = this.wsv.Compliance = double.NaN;
            this.wsv.PowerCompliance = double.NaN;
            this.scale = Default.Scale;
        }

        /// <summary>
        /// Converts another voltage sweep intrinsic: mode and step are copied, then each primary
        /// and sync value is read through the prim and sync interfaces and checked on its own, so
        /// one rejected value becomes NaN (or the default ranging) without discarding the rest.
        /// </summary>
        public SmuSyncVPulseSweepIntrinsic(SmuVSweepIntrinsic x)
            : base(x)
        {
            this.pwv = new Intrinsics.Pwv();
            this.wsv = new Intrinsics.Wsv();
            this.pwv.Mode = x.Mode;
            this.pwv.Step = x.Step;
            // primary smu setup
            ISmuPrimVSweepIntrinsic primX = x;
            try { this.SetPrimRanging(primX.RangingValue); }
            catch { wsv.Ranging = Default.Ranging; }
            try { this.wsv.Start = VerifyPrimSource(primX.StartValue); }
            catch { this.wsv.Start = double.NaN; }
            try { this.wsv.Stop = VerifyPrimSource(primX.StopValue); }
            catch { this.wsv.Stop = double.NaN; }
            try { this.wsv.Compliance = VerifyPrimCompliance(primX.ComplianceValue); }
            catch { this.wsv.Compliance = double.NaN; }
            try { this.wsv.PowerCompliance = VerifyPrimPowerCompliance(primX.PowerComplianceValue); }
            catch { this.wsv.PowerCompliance = double.NaN; }
            // sync smu setup
            ISmuSyncVSweepIntrinsic syncX = x;
            // Sync ranging comes from the source's sync side; a failure resets only pwv.Ranging.
            try { this.SetSyncRanging(syncX.RangingValue); }
            catch { this.pwv.Ranging = Default.Ranging; }
            // The source carries no pulse base, so it stays unset and SecureSyncBase later
            // supplies the AbsMin of the trait limit and Default.PulseBase.
            this.pwv.PulseBase = double.NaN;
            // Peak values are taken as they are, without VerifySyncPeak; only an exception while
            // reading them or in RecalcStep clears the value to NaN.
            try { this.pwv.PulsePeakStart = syncX.StartValue; this.RecalcStep(); }
            catch { this.pwv.PulsePeakStart = double.NaN; }
            try { this.pwv.PulsePeakStop = syncX.StopValue; this.RecalcStep(); }
            catch { this.pwv.PulsePeakStop = double.NaN; }
            try { this.pwv.Compliance = VerifySyncCompliance(syncX.ComplianceValue); }
            catch { this.pwv.Compliance = double.NaN; }
            // model setup
            this.scale = x.Scale;
        }

        /// <summary>
        /// Copy constructor used by Clone; both command objects are cloned so the copy and the
        /// original never share Pwv or Wsv state, while the same scale object is assigned.
        /// </summary>
        protected SmuSyncVPulseSweepIntrinsic(SmuSyncVPulseSweepIntrinsic x)
            : base(x)
        {
            this.pwv = (Intrinsics.Pwv)x.pwv.Clone();
            this.wsv = (Intrinsics.Wsv)x.wsv.Clone();
            this.scale = x.scale;
        }
        #endregion

        #region Property
        /// <summary>
        /// Returns a new PulsedSmuTraits wrapper around the base sync traits on every read, so the
        /// sync limits used throughout are the pulsed ones; excluded from XML.
        /// </summary>
        [XmlIgnore]
        public override SmuTraits SyncTraits
        { get { return new PulsedSmuTraits(base.SyncTraits); } }

        /// <summary>
        /// Serialized form of the sync command: reading runs FixPwv first, which writes the channel
        /// and secured values into the live pwv, then hands out a clone; setting stores a clone of
        /// the given value.
        /// </summary>
        public Intrinsics.Pwv PwvIO
        { get { return (Intrinsics.Pwv)this.FixPwv().Clone(); } set { this.pwv = (Intrinsics.Pwv)Verify.NotNull(value).Clone(); } }

        /// <summary>
        /// Serialized form of the primary command: reading runs FixWsv, which permanently replaces
        /// NaN fields in wsv, then returns a clone; setting stores a clone.
        /// </summary>
        public Intrinsics.Wsv WsvIO
        { get { return (Intrinsics.Wsv)this.FixWsv().Clone(); } set { this.wsv = (Intrinsics.Wsv)Verify.NotNull(value).Clone(); } }

        /// <summary>
        /// Each XmlElement names a concrete Series type so XmlSerializer can write and read the
        /// polymorphic scale. Unlike SetScale, this setter leaves pwv.Mode and Step as they are.
        /// </summary>
        [XmlElement(typeof(LinearSeries))]
        [XmlElement(typeof(Decadal10Series))]
        [XmlElement(typeof(Decadal25Series))]
        [XmlElement(typeof(Decadal50Series))]
        public Series ScaleIO
        { get { return this.scale; } set { this.scale = Verify.NotNull(value); } }

        /// <summary>
        /// Pulse base voltage reported with the sync source range's resolution; the setter verifies
        /// it against the absolute base limit, and null re-stores the current secured value.
        /// </summary>
        [XmlIgnore]
        public DataModels.IQualifiedDouble PulseBase
        { get { return this.GetPulseBase(); } set { this.SetPulseBase(value); } }
        #endregion

        #region ICloneable methods
        /// <summary>
        /// Deep-copies through the protected copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new SmuSyncVPulseSweepIntrinsic(this);
        }
        #endregion

        #region ISmuPrimIntrinsic methods
        /// <summary>
        /// Resolves every setting through its getter, writes it back into wsv or pwv and checks it,
        /// then checks combinations. Each assignment happens before its Verify call, so a value
        /// that throws stays stored. Primary values come first because SetSyncDomain derives the
        /// sync peaks from wsv.Start and wsv.Stop, overwriting any peaks set directly.
        /// </summary>
        public override SmuVSweepIntrinsic Inspect()
        {
            // prim smu settings
            this.VerifyPrimSource(this.wsv.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.wsv.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(this.wsv.Compliance = this.GetPrimCompliance().Value);
            this.VerifyPrimPowerCompliance(this.wsv.PowerCompliance = this.GetPrimPowerCompliance().Value);
            this.AssertPrimPowerInRange();
            // sync smu settings
            this.SetSyncDomain(); 
            this.VerifySyncBase(this.pwv.PulseBase = this.GetPulseBase().Value);
            this.VerifySyncPeak(this.pwv.PulsePeakStart = this.GetSyncStart().Value);
            this.VerifySyncPeak(this.pwv.PulsePeakStop = this.GetSyncStop().Value);
            this.VerifySyncCompliance(this.pwv.Compliance = this.GetSyncCompliance().Value);
            // verify spot status
            this.AssertSyncVPulsePolarityConsistency();
            this.AssertSyncPowerInRangeForBase();
            this.AssertSyncPowerInRangeForPeak();
            this.AssertLogSweepPolarityConsistency();
            return this;
        }
        #endregion

        #region ISmuIntrinsic methods
        /// <summary>
        /// Fills channels and NaN values in both commands, then picks the command set. With a Null
        /// sync channel, or both SMUs on one channel, a single Wv carries the primary start, stop,
        /// compliances and ranging with the shared mode and step, and pwv is not sent. Otherwise
        /// pwv is emitted before wsv.
        /// </summary>
        public override Intrinsics.ICommand[] ToCommands()
        {
            this.FixWsv();
            this.FixPwv();
            if (this.pwv.Channel.Equals(Intrinsics.Channel.Null) || this.wsv.Channel.Equals(this.pwv.Channel))
            {
                Intrinsics.Wv wv = new Intrinsics.Wv();
                wv.Channel = this.wsv.Channel;
                wv.Mode = this.pwv.Mode;
                wv.Ranging = this.wsv.Ranging;
                wv.Start = this.wsv.Start;
                wv.Stop = this.wsv.Stop;
                wv.Step = this.pwv.Step;
                wv.Compliance = this.wsv.Compliance; 
                wv.PowerCompliance = this.wsv.PowerCompliance;
                return new Intrinsics.Wv[] { wv };
            }
            else
            {
                return new Intrinsics.ICommand[] { this.pwv, this.wsv };
            }
        }
        #endregion

        #region ISmuPrimVSweepIntrinsic methods
        /// <summary>
        /// Mode is stored only in pwv, so both SMUs sweep with the same mode.
        /// </summary>
        protected override Intrinsics.SweepMode GetMode()
        {
            return this.pwv.Mode;
        }
        #endregion

        #region ISmuSyncVSweepIntrinsic methods
        protected override DataModels.IDescriptor GetLocus()
        {
            return this.pwv.Mode.Locus;
        }

        /// <summary>
        /// Switches between single and double locus inside the current family (linear or log); any
        /// value other than the double locus selects single. If the mode is in neither family,
        /// nothing changes.
        /// </summary>
        protected override void SetLocus(DataModels.IDescriptor value)
        { 
            if (this.pwv.Mode.Locus.Equals(value)) 
            { 
                return; 
            }
            else if (this.pwv.Mode is Intrinsics.LinearSweepMode) 
            { 
                this.pwv.Mode = Intrinsics.LinearSweepMode.Double.Locus.Equals(value) ? 
                    Intrinsics.LinearSweepMode.Double : Intrinsics.LinearSweepMode.Single;    
            }
            else if (this.pwv.Mode is Intrinsics.LogSweepMode) 
            { 
                this.pwv.Mode = Intrinsics.LogSweepMode.Double.Locus.Equals(value) ? 
                    Intrinsics.LogSweepMode.Double : Intrinsics.LogSweepMode.Single; 
            }
        }

        protected override Series GetScale()
        {
            return this.scale;
        }

        /// <summary>
        /// Maps the series family onto the sweep mode while keeping the current single or double
        /// locus, then recomputes Step. Any other series, null included, forces linear single mode
        /// and stores SweepScale.Linear instead of the value.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                this.pwv.Mode = 
                    (Intrinsics.LinearSweepMode.Double.Locus.Equals(this.pwv.Mode.Locus)) ? 
                    Intrinsics.LinearSweepMode.Double : Intrinsics.LinearSweepMode.Single;
                this.scale = value;
            }
            else if (value is ExponentialSeries)
            {
                this.pwv.Mode =
                    (Intrinsics.LogSweepMode.Double.Locus.Equals(this.pwv.Mode.Locus)) ?
                    Intrinsics.LogSweepMode.Double : Intrinsics.LogSweepMode.Single;
                this.scale = value;
            }
            else
            {
                this.pwv.Mode = Intrinsics.LinearSweepMode.Single;
                this.scale = SweepScale.Linear;
            }
            this.RecalcStep();
        }

        /// <summary>
        /// The offered scales are the fixed SweepScale.Set, independent of SMU traits.
        /// </summary>
        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }

        protected override int GetStep()
        {
            return this.pwv.Step;
        }

        /// <summary>
        /// Stored as given; a later RecalcStep replaces it while the scale is exponential.
        /// </summary>
        protected override void SetStep(int value)
        {
            this.pwv.Step = value;
        }
        #endregion

        #region ISmuPrimVSweepIntrinsic methods
        protected override Intrinsics.SmuVsRanging GetPrimRanging()
        {
            return this.wsv.Ranging;
        }

        protected override void SetPrimRanging(Intrinsics.SmuVsRanging value)
        {
            this.wsv.Ranging = value;
        }

        /// <summary>
        /// Primary rangings come from PrimTraits, sync rangings from the pulsed SyncTraits.
        /// </summary>
        protected override Intrinsics.SmuVsRangingSet GetPrimRangings()
        {
            return this.PrimTraits.VsRangings;
        }

        /// <summary>
        /// With power compliance off the range must cover the whole sweep, so the predicate gets
        /// start and stop; otherwise only a spot predicate on the ranging is built.
        /// </summary>
        protected override ISmuVsRangePredicate CreatePrimRangePredicate()
        {
            return SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ?
                new SmuVSweepRangePredicate(this.PrimTraits, this.GetPrimRanging(), this.SecurePrimStart(), this.SecurePrimStop()) as ISmuVsRangePredicate:
                new SmuVSpotRangePredicate(this.PrimTraits, this.GetPrimRanging()) as ISmuVsRangePredicate;
        }

        /// <summary>
        /// Resolution comes from the range covering both endpoints when power compliance is off,
        /// else from the range chosen for the start value alone.
        /// </summary>
        protected override DataModels.IQualifiedDouble GetPrimStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStart(), SetupIntrinsic.IsPwrCmpOff(
                this.SecurePrimPowerCompliance()) ? this.GetPrimSourceRange().Resolution : this.GetPrimStartRange().Resolution);
        }

        /// <summary>
        /// A null value re-stores the current secured start. The sync peak start is rederived as
        /// offset + ratio * start so the pulse sweep tracks the primary; if VerifyPrimSource
        /// throws, neither field changes.
        /// </summary>
        protected override void SetPrimStart(DataModels.IQualifiedDouble value)
        {
            this.wsv.Start = VerifyPrimSource(value == null ? this.SecurePrimStart() : value.Value);
            this.pwv.PulsePeakStart = this.offset + this.ratio * this.wsv.Start;
        }

        protected override DataModels.IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStop(), SetupIntrinsic.IsPwrCmpOff(
                this.SecurePrimPowerCompliance()) ? this.GetPrimSourceRange().Resolution : this.GetPrimStopRange().Resolution);
        }

        /// <summary>
        /// Same as SetPrimStart for the stop endpoint and PulsePeakStop.
        /// </summary>
        protected override void SetPrimStop(DataModels.IQualifiedDouble value)
        { 
            this.wsv.Stop = VerifyPrimSource(value == null ? this.SecurePrimStop() : value.Value);
            this.pwv.PulsePeakStop = this.offset + this.ratio * this.wsv.Stop;
        }

        /// <summary>
        /// With power compliance off this yields an auto-ranging current value from PrimTraits;
        /// otherwise the compliance is returned with resolution 0.0 and the false flag.
        /// </summary>
        protected override DataModels.IQualifiedDouble GetPrimCompliance()
        {
            return SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ? 
                this.PrimTraits.CreateAutoRangingIsValue(this.SecurePrimCompliance()) : 
                SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimCompliance(), 0.0, false);
        }

        /// <summary>
        /// A null value writes the secured compliance back, replacing NaN with its default;
        /// otherwise the value must pass the absolute current limit.
        /// </summary>
        protected override void SetPrimCompliance(DataModels.IQualifiedDouble value)
        {
            this.wsv.Compliance = VerifyPrimCompliance(value == null ? this.SecurePrimCompliance() : value.Value);
        }

        protected override DataModels.IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.SecurePrimPowerCompliance());
        }

        protected override void SetPrimPowerCompliance(DataModels.IQualifiedDouble value)
        {
            this.wsv.PowerCompliance = VerifyPrimPowerCompliance(value == null ? this.SecurePrimPowerCompliance() : value.Value);
        }
        #endregion

        #region ISmuSyncLDSweepIntrinsic methods
        protected override Intrinsics.SmuVsRanging GetSyncRanging()
        {
            return this.pwv.Ranging;
        }

        protected override void SetSyncRanging(Intrinsics.SmuVsRanging value)
        {
            this.pwv.Ranging = value;
        }

        protected override Intrinsics.SmuVsRangingSet GetSyncRangings()
        {
            return this.SyncTraits.VsRangings;
        }

        /// <summary>
        /// The pulsed predicate receives the secured base, start and stop, so the chosen range has
        /// to serve the base as well as both peaks.
        /// </summary>
        protected override ISmuVsRangePredicate CreateSyncRangePredicate()
        {
            return new SmuVPulseSweepRangePredicate(this.SyncTraits, this.GetSyncRanging(), 
                this.SecureSyncBase(), this.SecureSyncStart(), this.SecureSyncStop());
        }

        /// <summary>
        /// Called by Inspect after wsv.Start and wsv.Stop are resolved; a NaN there would make the
        /// peaks NaN as well.
        /// </summary>
        protected override void SetSyncDomain()
        {
            this.pwv.PulsePeakStart = offset + ratio * this.wsv.Start;
            this.pwv.PulsePeakStop = offset + ratio * this.wsv.Stop;
        }

        /// <summary>
        /// The range is chosen for the largest magnitude among start, stop and base; e.g. start -3,
        /// stop 5 and base 0 give target 5. If GetVsRange or a Secure call throws, the auto range
        /// at GetMaxVsFor(0.0) is returned.
        /// </summary>
        protected override Intrinsics.SmuVsRange GetMinimumSyncSourceRange()
        { 
            try
            {
                double start = this.SecureSyncStart();
                double stop = this.SecureSyncStop();
                double peak = Math.Max(Math.Abs(start), Math.Abs(stop));
                double target = Math.Max(peak, Math.Abs(this.SecureSyncBase()));
                return this.SyncTraits.GetVsRange(this.pwv.Ranging, target);
            }
            catch
            {
                return this.SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// The sync side has no power compliance, so IsPwrCmpOff is always asked about 0.0 and the
        /// branch is the same on every call.
        /// </summary>
        protected override DataModels.IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStart(), 
                SetupIntrinsic.IsPwrCmpOff(0.0) ? 
                this.GetSyncSourceRange().Resolution : this.GetSyncStartRange().Resolution);
        }

        protected override DataModels.IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStop(), 
                SetupIntrinsic.IsPwrCmpOff(0.0) ? 
                this.GetSyncSourceRange().Resolution : this.GetSyncStopRange().Resolution);
        }

        /// <summary>
        /// Uses the pulsed auto-ranging current value, with the branch fixed by IsPwrCmpOff(0.0) as
        /// in GetSyncStart.
        /// </summary>
        protected override DataModels.IQualifiedDouble GetSyncCompliance()
        {
            return SetupIntrinsic.IsPwrCmpOff(0.0) ? 
                this.SyncTraits.CreateAutoRangingPulsedIsValue(this.SecureSyncCompliance()) : 
                SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncCompliance(), 0.0, false);
        }

        protected override void SetSyncCompliance(DataModels.IQualifiedDouble value)
        {
            this.pwv.Compliance = VerifySyncCompliance(value == null ? this.SecureSyncCompliance() : value.Value);
        }

        /// <summary>
        /// Sync power compliance is reported from a fixed 0.0, and SetSyncPowerCompliance ignores
        /// its argument, so it cannot be configured.
        /// </summary>
        protected override DataModels.IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, 0.0);
        }

        protected override void SetSyncPowerCompliance(DataModels.IQualifiedDouble value)
        { 
            ; 
        }
        #endregion

        #region SmuPVPulssdSweepIntrinsic methods
        /// <summary>
        /// Raw field reads for the *Value members: NaN is returned as it is, with no Secure
        /// fallback, and the sync power compliance is a constant 0.0.
        /// </summary>
        protected override Intrinsics.SmuVsRanging GetPrimRangingValue()
        {
            return this.wsv.Ranging;
        }

        protected override double GetPrimStartValue()
        {
            return this.wsv.Start;
        }

        protected override double GetPrimStopValue()
        {
            return this.wsv.Stop;
        }

        protected override double GetPrimComplianceValue()
        {
            return this.wsv.Compliance;
        }

        protected override double GetPrimPowerComplianceValue()
        {
            return this.wsv.PowerCompliance;
        }

        protected override Intrinsics.SmuVsRanging GetSyncRangingValue()
        {
            return this.pwv.Ranging;
        }

        protected override double GetSyncStartValue()
        {
            return this.pwv.PulsePeakStart;
        }

        protected override double GetSyncStopValue()
        {
            return this.pwv.PulsePeakStop;
        }

        protected override double GetSyncComplianceValue()
        {
            return this.pwv.Compliance;
        }

        protected override double GetSyncPowerComplianceValue()
        {
            return 0.0;
        }
        #endregion

        #region SmuVHoldBiasIntrinsic methods
        /// <summary>
        /// The primary lead bias holds the sweep start, with a compliance derived from the start,
        /// current compliance and power compliance.
        /// </summary>
        protected override SmuVBiasIntrinsic CreatePrimLeadBias()
        {
            return new SmuVStepBiasIntrinsic(this.PrimSmu) 
            { 
                Source = this.GetPrimStart(), 
                Compliance = SetupIntrinsic.PredicateCompliance(this.GetPrimStart(), this.GetPrimCompliance(), this.GetPrimPowerCompliance()) 
            };
        }

        /// <summary>
        /// The sync lead bias holds the pulse base, with its compliance predicated on
        /// base.SyncTraits rather than the pulsed wrapper.
        /// </summary>
        protected override SmuVBiasIntrinsic CreateSyncLeadBias()
        {
            return new SmuVStepBiasIntrinsic(this.SyncSmu) 
            { 
                Source = this.GetPulseBase(), 
                Compliance = SetupIntrinsic.PredicatePulseBaseICompliance(base.SyncTraits, this.GetPulseBase(), this.GetSyncCompliance(), this.GetSyncPowerCompliance()) 
            };
        }
        #endregion

        #region SmuVPulseSweepIntrinsic methods
        /// <summary>
        /// Stores a sync peak without range checks and recomputes Step for log scales; null keeps
        /// the current secured peak.
        /// </summary>
        private void SetSyncStart(DataModels.IQualifiedDouble value)
        { 
            this.pwv.PulsePeakStart = value == null ? this.SecureSyncStart() : value.Value;
            this.RecalcStep();
        }

        private void SetSyncStop(DataModels.IQualifiedDouble value)
        { 
            this.pwv.PulsePeakStop = value == null ? this.SecureSyncStop() : value.Value;
            this.RecalcStep();
        }

        /// <summary>
        /// Range for the larger magnitude of start and stop under the configured ranging; any
        /// exception falls back to the auto range at GetMaxVsFor(0.0).
        /// </summary>
        private Intrinsics.SmuVsRange GetPrimSourceRange()
        {
            try
            { return this.PrimTraits.GetVsRange(this.wsv.Ranging, Math.Max(Math.Abs(this.SecurePrimStart()), Math.Abs(this.SecurePrimStop()))); }
            catch
            { return this.PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0.0)); }
        }

        /// <summary>
        /// Range for the start value alone, with the same auto-range fallback.
        /// </summary>
        private Intrinsics.SmuVsRange GetPrimStartRange()
        {
            try
            { return this.PrimTraits.GetVsRange(this.wsv.Ranging, this.SecurePrimStart()); }
            catch
            { return this.PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0.0)); }
        }

        private Intrinsics.SmuVsRange GetPrimStopRange()
        {
            try
            { return this.PrimTraits.GetVsRange(this.wsv.Ranging, this.SecurePrimStop()); }
            catch
            { return this.PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0.0)); }
        }

        /// <summary>
        /// Same computation as GetMinimumSyncSourceRange: the target is the largest of |start|,
        /// |stop| and |base|.
        /// </summary>
        private Intrinsics.SmuVsRange GetSyncSourceRange()
        {
            try
            {
                double start = this.SecureSyncStart();
                double stop = this.SecureSyncStop();
                double peak = Math.Max(Math.Abs(start), Math.Abs(stop));
                double target = Math.Max(peak, Math.Abs(this.SecureSyncBase()));
                return this.SyncTraits.GetVsRange(this.pwv.Ranging, target);
            }
            catch
            {
                return this.SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// The target is the larger of |base| and |start|; e.g. base -2 and start 1 give 2.
        /// </summary>
        private Intrinsics.SmuVsRange GetSyncStartRange()
        {
            try
            { return this.SyncTraits.GetVsRange(this.pwv.Ranging, Math.Max(Math.Abs(this.SecureSyncBase()), Math.Abs(this.SecureSyncStart()))); }
            catch
            { return this.SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0.0)); }
        }

        private Intrinsics.SmuVsRange GetSyncStopRange()
        {
            try
            { return this.SyncTraits.GetVsRange(this.pwv.Ranging, Math.Max(Math.Abs(this.SecureSyncBase()), Math.Abs(this.SecureSyncStop()))); }
            catch
            { return this.SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0.0)); }
        }

        /// <summary>
        /// Only log sweeps derive Step: the exponential series counts samples between the secured
        /// sync start and stop. Linear scales keep Step as set.
        /// </summary>
        private void RecalcStep()
        {
            if (this.scale is ExponentialSeries)
            { this.pwv.Step = (this.scale as ExponentialSeries).CalcSampleCount(this.SecureSyncStart(), this.SecureSyncStop()); }
        }

        /// <summary>
        /// Resolution comes from the sync source range, whose target already includes the base.
        /// </summary>
        private DataModels.IQualifiedDouble GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncBase(), this.GetSyncSourceRange().Resolution);
        }

        private void SetPulseBase(DataModels.IQualifiedDouble value)
        {
            this.pwv.PulseBase = VerifySyncBase(value == null ? this.SecureSyncBase() : value.Value);
        }

        /// <summary>
        /// Secure* helpers return the stored value unless it is NaN, in which case the AbsMin of
        /// the matching trait limit and a default is used. They never write back; FixWsv and FixPwv
        /// do that.
        /// </summary>
        private double SecurePrimStart()
        {
            return this.SecurePrimSource(this.wsv.Start, Default.Start);
        }

        private double SecurePrimStop()
        {
            return this.SecurePrimSource(this.wsv.Stop, Default.Stop);
        }

        private double SecurePrimCompliance()
        {
            return this.SecurePrimCompliance(this.wsv.Compliance, Default.Compliance);
        }

        private double SecurePrimPowerCompliance()
        {
            return this.SecurePrimPowerCompliance(this.wsv.PowerCompliance, Default.PowerCompliance);
        }

        private double SecureSyncBase()
        {
            return this.SecureSyncBase(this.pwv.PulseBase, Default.PulseBase);
        }

        /// <summary>
        /// The fallback follows the primary as offset + ratio * secured primary start; e.g. offset
        /// 0, ratio 1 and primary start 2 give 2 before the trait limit is applied.
        /// </summary>
        private double SecureSyncStart()
        {
            double fallback = this.offset + this.ratio * SecurePrimStart();
            return this.SecureSyncPeak(this.pwv.PulsePeakStart, fallback);
        }

        private double SecureSyncStop()
        {
            double fallback = this.offset + this.ratio * SecurePrimStop();
            return this.SecureSyncPeak(this.pwv.PulsePeakStop, fallback);
        }

        /// <summary>
        /// The fallback here is the literal 0.1 rather than a Default member.
        /// </summary>
        private double SecureSyncCompliance()
        {
            return this.SecureSyncCompliance(this.pwv.Compliance, 0.1);
        }

        /// <summary>
        /// Limits are read with argument 0.0, so they do not depend on the other settings.
        /// </summary>
        private double SecurePrimSource(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxVsFor(0.0), fallback) : value;
        }

        private double SecurePrimCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxIsFor(0.0), fallback) : value;
        }

        private double SecurePrimPowerCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.PrimTraits.MaxPower, fallback) : value;
        }

        private double SecureSyncBase(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxVPulseBaseForICompliance(0.0), fallback) : value;
        }

        private double SecureSyncPeak(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxVPulsePeakForICompliance(0.0), fallback) : value;
        }

        private double SecureSyncCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxIComplianceForVPulsePeak(0.0), fallback) : value;
        }

        private double SecureSyncPowerCompliance(double value, double fallback)
        {
            return double.IsNaN(value) ? SetupIntrinsic.AbsMin(this.SyncTraits.MaxPulsedPower, fallback) : value;
        }

        /// <summary>
        /// Rejects a magnitude above the absolute primary source limit, e.g. max 100 and value -120
        /// throw; otherwise the value is returned unchanged, so calls can wrap assignments.
        /// </summary>
        private double VerifyPrimSource(double value)
        {
            double max = this.PrimTraits.GetMaxVsFor(0.0);
            if (Math.Abs(value) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException(this.PrimTraits.Qualifier.Name, max); }
            return value;
        }

        private double VerifyPrimCompliance(double value)
        {
            double max = this.PrimTraits.GetMaxIsFor(0.0);
            if (Math.Abs(value) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfRangeException(this.PrimTraits.Qualifier.Name, max); }
            return value;
        }

        /// <summary>
        /// Power compliance checking is delegated to SetupIntrinsic with the primary traits.
        /// </summary>
        private double VerifyPrimPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(this.PrimTraits, value);
        }

        /// <summary>
        /// Sync limits are symmetric, so these exceptions carry -max and max.
        /// </summary>
        private double VerifySyncBase(double value)
        {
            double max = this.SyncTraits.GetMaxVPulseBaseForICompliance(0.0);
            if (Math.Abs(value) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuVPulseOutOfRangeException(this.SyncTraits.Qualifier.Name, -max, max); }
            return value;
        }

        private double VerifySyncPeak(double value)
        {
            double max = this.SyncTraits.GetMaxVPulsePeakForICompliance(0.0);
            if (Math.Abs(value) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuVPulseOutOfRangeException(this.SyncTraits.Qualifier.Name, -max, max); }
            return value;
        }

        private double VerifySyncCompliance(double value)
        {
            double max = this.SyncTraits.GetMaxIComplianceForVPulsePeak(0.0);
            if (Math.Abs(value) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuVPulsePeakICmpOutOfRangeException(this.SyncTraits.Qualifier.Name, -max, max); }
            return value;
        }

        private double VerifySyncPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(new PulsedSmuTraits(base.SyncTraits), value);
        }

        /// <summary>
        /// Skipped when power compliance is positive. Otherwise the current compliance must fit the
        /// smaller of the currents allowed at start and at stop, so the tighter endpoint governs.
        /// </summary>
        private void AssertPrimPowerInRange()
        {
            if (this.wsv.PowerCompliance > 0.0) { return; }
            double max = Math.Min(this.PrimTraits.GetMaxIsFor(this.wsv.Start), this.PrimTraits.GetMaxIsFor(this.wsv.Stop));
            if (Math.Abs(this.wsv.Compliance) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException(this.PrimTraits.Qualifier.Name, max); }
        }

        /// <summary>
        /// Applies only when the base and a peak have opposite signs (a negative product), e.g.
        /// base -1 and peak 4 give -4; then the largest magnitude among base and both peaks must
        /// not exceed MaxBipolarPulsedVs. A zero base never triggers the check.
        /// </summary>
        private void AssertSyncVPulsePolarityConsistency()
        {
            if (this.pwv.PulseBase * this.pwv.PulsePeakStart < 0 || this.pwv.PulseBase * this.pwv.PulsePeakStop < 0)
            {
                double max = this.SyncTraits.MaxBipolarPulsedVs;
                double peak = Math.Max(Math.Abs(this.pwv.PulseBase), Math.Max(Math.Abs(this.pwv.PulsePeakStart), Math.Abs(this.pwv.PulsePeakStop)));
                if (peak > max)
                { throw new Spa.Primitives.ServiceInterface.SmuPulsedVSrcPolarityException(this.SyncTraits.Qualifier.Name, max); }
            }
        }

        /// <summary>
        /// Checks the base voltage against the limit for the set compliance; on failure the
        /// exception reports the largest compliance allowed at that base instead.
        /// </summary>
        private void AssertSyncPowerInRangeForBase()
        {
            double max = this.SyncTraits.GetMaxVPulseBaseForICompliance(this.pwv.Compliance);
            if (Math.Abs(this.pwv.PulseBase) > max)
            {
                double maxCompliance = this.SyncTraits.GetMaxIComplianceForVPulseBase(this.pwv.PulseBase);
                throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException(this.SyncTraits.Qualifier.Name, maxCompliance);
            }
        }

        /// <summary>
        /// The compliance must fit the smaller of the limits at the two peaks; e.g. 0.1 at start
        /// and 0.05 at stop give 0.05.
        /// </summary>
        private void AssertSyncPowerInRangeForPeak()
        {
            double max = Math.Min(this.SyncTraits.GetMaxIComplianceForVPulsePeak(this.pwv.PulsePeakStart), this.SyncTraits.GetMaxIComplianceForVPulsePeak(this.pwv.PulsePeakStop));
            if (Math.Abs(this.pwv.Compliance) > max)
            { throw new Spa.Primitives.ServiceInterface.SmuVPulsePeakICmpOutOfPowerRangeException(this.SyncTraits.Qualifier.Name, -max, max); }
        }

        /// <summary>
        /// For log sweeps both endpoints must share a sign and be non-zero, because a zero or
        /// negative product throws; e.g. start -1 and stop 2 give -2. Linear sweeps return at once.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (!(this.pwv.Mode is Intrinsics.LogSweepMode)) { return; }
            if (this.wsv.Start * this.wsv.Stop <= 0) 
            { throw new Spa.Primitives.ServiceInterface.SmuLogSweepPolarityException(); }
            if (this.SyncSmu.Channel.Equals(Intrinsics.Channel.Null)) { return; }  // skip check sync part for base-of-sweep mode
            if (this.pwv.PulsePeakStart * this.pwv.PulsePeakStop <= 0) 
            { throw new Spa.Primitives.ServiceInterface.SmuLogSweepPolarityException(); }
        }
        #endregion
        #region Local methods
        /// <summary>
        /// Writes the primary channel and secured values into wsv and returns the live object,
        /// leaving Ranging as set. Called by WsvIO and ToCommands, so reading either replaces NaN
        /// settings permanently.
        /// </summary>
        private Intrinsics.Wsv FixWsv()
        {
            this.wsv.Channel = this.PrimSmu.Channel;
            this.wsv.Start = this.SecurePrimStart();
            this.wsv.Stop = this.SecurePrimStop();
            this.wsv.Compliance = this.SecurePrimCompliance();
            this.wsv.PowerCompliance = this.SecurePrimPowerCompliance();
            return this.wsv;
        }

        /// <summary>
        /// Does the same for pwv with the sync channel, leaving Mode, Step and Ranging as set; a
        /// sync SMU on the Null channel leaves pwv.Channel Null, which ToCommands uses to merge
        /// into a single Wv.
        /// </summary>
        private Intrinsics.Pwv FixPwv()
        {
            this.pwv.Channel = this.SyncSmu.Channel;
            this.pwv.PulseBase = this.SecureSyncBase();
            this.pwv.PulsePeakStart = this.SecureSyncStart();
            this.pwv.PulsePeakStop = this.SecureSyncStop();
            this.pwv.Compliance = this.SecureSyncCompliance();
            return this.pwv;
        }
        #endregion

        /// <summary>
        /// Hides the base defaults to add sweep mode, scale and pulse base; Step, Ranging, Start,
        /// Stop, Compliance and PowerCompliance used above resolve to the inherited
        /// SmuVSweepIntrinsic.Default members.
        /// </summary>
        public new class Default : SmuVSweepIntrinsic.Default
        {
            public static readonly Intrinsics.SweepMode Mode = Intrinsics.SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
            public const double PulseBase = 0.0;
        }
    }
}
