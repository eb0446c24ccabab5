/*
 * Holds the settings of a current staircase sweep on a primary SMU and, optionally, a synchronous
 * SMU, and turns them into instrument commands. The settings live in two mutable objects, wi for
 * the primary and wsi for the synchronous SMU, and a scale series. Double.NaN in either object
 * means a value has not been set. Getters and command output replace NaN with a fallback through
 * the Secure* helpers, and Verify* helpers check magnitudes against the SMU traits. Inspect is the
 * full validation pass: primary values first, then, only when a sync channel exists, sync values
 * derived from the primary, then log-sweep polarity. ToCommands fixes both objects and emits one
 * or two commands.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;

    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.InterOpModels;

    /// <summary>
    /// Overrides the abstract sweep hooks of SmuISweepIntrinsic so that each get and set reads or
    /// writes wi, wsi or scale. The XmlRoot lets the object be serialized through its public IO
    /// properties.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("SmuIStaircaseSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIStaircaseSweepIntrinsic : SmuISweepIntrinsic
    {
        /// <summary>
        /// Builds on a new VirtualSmu with no sync SMU, passing null as syncSmu to the main
        /// constructor.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic()
            : this(new VirtualSmu(), null)
        {
            return;
        }

        public SmuIStaircaseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
            return;
        }

        /// <summary>
        /// Start, stop, compliance and power compliance begin as NaN on both SMUs, so they stay
        /// unset until assigned. The Secure* helpers then supply the trait-limited defaults on
        /// read.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            this.wi = new Wi();
            this.wsi = new Wsi();
            // Only the primary object gets Mode and Step, because the sweep shape comes from the
            // primary side alone.
            this.wi.Mode = Default.Mode;
            this.wi.Step = Default.Step;
            this.wi.Ranging = this.wsi.Ranging = Default.Ranging;
            this.wi.Start = this.wsi.Start = Double.NaN;
            this.wi.Stop = this.wsi.Stop = Double.NaN;
            this.wi.Compliance = this.wsi.Compliance = Double.NaN;
            this.wi.PowerCompliance = this.wsi.PowerCompliance = Double.NaN;
            this.scale = Default.Scale;
            return;
        }

        /// <summary>
        /// Converts any SmuISweepIntrinsic into this staircase form. Mode and Step are copied
        /// straight across. Each value is then read through the prim and sync interfaces and
        /// verified against this instance's traits. A value that cannot be read or fails
        /// verification does not abort the conversion. It falls back to the default ranging or to
        /// NaN, so it is filled in later by the Secure* helpers.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic(SmuISweepIntrinsic x)
            : base(x)
        {
            this.wi = new Wi();
            this.wsi = new Wsi();
            this.wi.Mode = x.Mode;
            this.wi.Step = x.Step;
            
            ISmuPrimISweepIntrinsic primx = x;

            try { this.SetPrimRanging(primx.RangingValue); } catch { this.wi.Ranging = Default.Ranging; }
            // At this point scale has not been assigned yet (that happens at the end), so the
            // RecalcStep calls here see no ExponentialSeries and leave the copied Step unchanged.
            try { this.wi.Start = this.VerifyPrimSource(primx.StartValue); this.RecalcStep(); } catch { this.wi.Start = Double.NaN; }
            try { this.wi.Stop = this.VerifyPrimSource(primx.StopValue); this.RecalcStep(); } catch { this.wi.Stop = Double.NaN; }
            try { this.wi.Compliance = this.VerifyPrimCompliance(primx.ComplianceValue); } catch { this.wi.Compliance = Double.NaN; }
            try { this.wi.PowerCompliance = this.VerifyPrimPowerCompliance(primx.PowerComplianceValue); } catch { this.wi.PowerCompliance = Double.NaN; }

            ISmuSyncISweepIntrinsic syncx = x;

            try { this.SetSyncRanging(syncx.RangingValue); } catch { this.wsi.Ranging = Default.Ranging; }
            // Sync start and stop are copied without range checks. Inspect later recomputes them
            // from the primary values through SetSyncDomain.
            try { this.wsi.Start = syncx.StartValue; } catch { this.wsi.Start = Double.NaN; }
            try { this.wsi.Stop = syncx.StopValue; } catch { this.wsi.Stop = Double.NaN; }
            try { this.wsi.Compliance = this.VerifySyncCompliance(syncx.ComplianceValue); } catch { this.wsi.Compliance = Double.NaN; }
            try { this.wsi.PowerCompliance = this.VerifySyncPowerCompliance(syncx.PowerComplianceValue); } catch { this.wsi.PowerCompliance = Double.NaN; }

            this.scale = x.Scale;
            return;
        }

        /// <summary>
        /// Used by Clone. It clones both setting objects so the copy does not share them with x,
        /// but it keeps the same scale reference.
        /// </summary>
        protected SmuIStaircaseSweepIntrinsic(SmuIStaircaseSweepIntrinsic x)
            : base(x)
        {
            this.wi = (Wi)x.wi.Clone();
            this.wsi = (Wsi)x.wsi.Clone();
            this.scale = x.scale;
            return;
        }

        /// <summary>
        /// The setter stores the result of Clone on a non-null argument rather than the caller's
        /// object. The getter first runs FixWi, so NaN fields in the stored wi are replaced by
        /// secured values, and then returns a clone.
        /// </summary>
        public Wi WiIO
        {
            set { this.wi = (Wi)Verify.NotNull(value).Clone(); }
            get { return (Wi)this.FixWi().Clone(); }
        }

        /// <summary>
        /// Same contract as WiIO for the synchronous settings. The getter rewrites the stored wsi
        /// through FixWsi before cloning it.
        /// </summary>
        public Wsi WsiIO
        {
            set { this.wsi = (Wsi)Verify.NotNull(value).Clone(); }
            get { return (Wsi)this.FixWsi().Clone(); }
        }

        /// <summary>
        /// These attributes let the XML serializer read and write exactly these four Series
        /// subtypes for the scale. The setter passes the value through Verify.NotNull before
        /// storing it.
        /// </summary>
        [System.Xml.Serialization.XmlElement(typeof(Decadal25Series))]
        [System.Xml.Serialization.XmlElement(typeof(Decadal50Series))]
        [System.Xml.Serialization.XmlElement(typeof(LinearSeries))]
        [System.Xml.Serialization.XmlElement(typeof(Decadal10Series))]
        public Series ScaleIO
        {
            set { this.scale = Verify.NotNull<Series>(value); }
            get { return this.scale; }
        }

        public override Object Clone()
        {
            return new SmuIStaircaseSweepIntrinsic(this);
        }

        /// <summary>
        /// Validates the whole setup and returns this instance. Each statement first stores the
        /// qualified value from the getter back into the field and then verifies it. The stored
        /// values are therefore the qualified ones, and an out-of-range value throws from the
        /// Verify* or Assert* call.
        /// </summary>
        public override SmuISweepIntrinsic Inspect()
        {
            this.VerifyPrimSource(this.wi.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.wi.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(this.wi.Compliance = this.GetPrimCompliance().Value);
            this.VerifyPrimPowerCompliance(this.wi.PowerCompliance = this.GetPrimPowerCompliance().Value);
            // Runs after all four primary values are stored, because the check reads wi.Start,
            // wi.Stop and wi.Compliance together.
            this.AssertPrimPowerInRange();

            // Sync checks run only when the sync SMU is on a real channel. Otherwise the sync
            // values are left as they are.
            if (!this.SyncSmu.Channel.Equals(Channel.Null))
            {
                // Must come before the sync getters: it derives wsi.Start and wsi.Stop from the
                // just-stored primary start and stop.
                this.SetSyncDomain();
                this.VerifySyncSource(this.wsi.Start = this.GetSyncStart().Value);
                this.VerifySyncSource(this.wsi.Stop = this.GetSyncStop().Value);
                this.VerifySyncCompliance(this.wsi.Compliance = this.GetSyncCompliance().Value);
                this.VerifySyncPowerCompliance(this.wsi.PowerCompliance = this.GetSyncPowerCompliance().Value);
                this.AssertSyncPowerInRange();
            }

            // Runs last, so it sees the final primary and sync start and stop values.
            this.AssertLogSweepPolarityConsistency();
            return this;
        }

        /// <summary>
        /// Both Fix calls rewrite the stored objects with channels and secured values before
        /// output. Only wi is emitted when the sync channel is Null or equals the primary channel.
        /// Otherwise two commands are returned, primary first.
        /// </summary>
        public override ICommand[] ToCommands()
        {
            this.FixWi();
            this.FixWsi();
            return this.wsi.Channel.Equals(Channel.Null) || this.wi.Channel.Equals(this.wsi.Channel) ? new ICommand[] { this.wi } : new ICommand[] { this.wi, this.wsi };
        }

        protected override SweepMode GetMode()
        {
            return this.wi.Mode;
        }

        protected override IDescriptor GetLocus()
        {
            return this.wi.Mode.Locus;
        }

        /// <summary>
        /// Switches between the single and double variants while keeping the sweep family. For
        /// example, a LogSweepMode.Single with the double locus becomes LogSweepMode.Double. A
        /// locus that is already current returns early.
        /// </summary>
        protected override void SetLocus(IDescriptor value)
        {
            if (this.wi.Mode.Locus.Equals(value))
            {
                return;
            }

            // Any locus other than the Double one selects Single. A mode that is neither linear
            // nor log is left unchanged.
            if (this.wi.Mode is LinearSweepMode)
            {
                this.wi.Mode = LinearSweepMode.Double.Locus.Equals(value) ? LinearSweepMode.Double : LinearSweepMode.Single;
                return;
            }

            if (this.wi.Mode is LogSweepMode)
            {
                this.wi.Mode = LogSweepMode.Double.Locus.Equals(value) ? LogSweepMode.Double : LogSweepMode.Single;
                return;
            }
        }

        protected override Series GetScale()
        {
            return this.scale;
        }

        /// <summary>
        /// Keeps the mode family in step with the scale. LinearSeries gives a linear mode and
        /// ExponentialSeries gives a log mode, and in both cases the current single or double locus
        /// is kept.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                this.wi.Mode = LinearSweepMode.Double.Locus.Equals(this.wi.Mode.Locus) ? LinearSweepMode.Double : LinearSweepMode.Single;
                this.scale = value;
            }
            else if (value is ExponentialSeries)
            {
                this.wi.Mode = LogSweepMode.Double.Locus.Equals(this.wi.Mode.Locus) ? LogSweepMode.Double : LogSweepMode.Single;
                this.scale = value;
            }
            else
            {
                this.wi.Mode = LinearSweepMode.Single;
                this.scale = SweepScale.Linear;
            }

            // For an exponential scale, this recomputes Step as the sample count between the
            // current start and stop. For a linear scale, Step is left as set.
            this.RecalcStep();
            return;
        }

        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }

        protected override Int32 GetStep()
        {
            return this.wi.Step;
        }

        protected override void SetStep(Int32 value)
        {
            this.wi.Step = value;
            return;
        }

        protected override SmuIsRanging GetPrimRanging()
        {
            return this.wi.Ranging;
        }

        protected override void SetPrimRanging(SmuIsRanging value)
        {
            this.wi.Ranging = value;
            return;
        }

        /// <summary>
        /// A spot predicate, built from ranging alone, is used when the scale is exponential or
        /// power compliance is active. Otherwise a sweep predicate also gets the secured start and
        /// stop, so a range can be picked to cover the whole linear sweep.
        /// </summary>
        protected override ISmuIsRangePredicate CreatePrimRangePredicate()
        {
            return this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ? new SmuISpotRangePredicate(this.PrimTraits, this.GetPrimRanging()) : (ISmuIsRangePredicate)new SmuISweepRangePredicate(this.PrimTraits, this.GetPrimRanging(), this.SecurePrimStart(), this.SecurePrimStop());
        }

        protected override SmuIsRangingSet GetPrimRangings()
        {
            return this.PrimTraits.IsRangings;
        }

        protected override IQualifiedDouble GetPrimStart()
        {
            // The resolution follows the same split as the range predicate. With a log scale or
            // active power compliance, the start is qualified by the range for start alone.
            // Otherwise it uses the range covering the larger of |start| and |stop|. For example,
            // start 1e-6 and stop 1e-3 give the range for 1e-3.
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStart(), this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ? this.GetPrimStartRange().Resolution : this.GetPrimSourceRange().Resolution);
        }

        protected override void SetPrimStart(IQualifiedDouble value)
        {
            // A null argument re-stores the secured current start, which replaces NaN with the
            // fallback. Step is then recalculated because a log sweep's sample count depends on
            // start.
            this.wi.Start = this.VerifyPrimSource(value == null ? this.SecurePrimStart() : value.Value);
            this.RecalcStep();
            return;
        }

        protected override IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStop(), this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ? this.GetPrimStopRange().Resolution : this.GetPrimSourceRange().Resolution);
        }

        protected override void SetPrimStop(IQualifiedDouble value)
        {
            this.wi.Stop = this.VerifyPrimSource(value == null ? this.SecurePrimStop() : value.Value);
            this.RecalcStep();
            return;
        }

        protected override IQualifiedDouble GetPrimCompliance()
        {
            // With power compliance active, the voltage compliance is wrapped with resolution 0.0
            // and a false flag. Otherwise the traits build an auto-ranging voltage value from it.
            return !SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance()) ? SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimCompliance(), 0.0, false) : this.PrimTraits.CreateAutoRangingVsValue(this.SecurePrimCompliance());
        }

        protected override void SetPrimCompliance(IQualifiedDouble value)
        {
            this.wi.Compliance = this.VerifyPrimCompliance(value == null ? this.SecurePrimCompliance() : value.Value);
            return;
        }

        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.SecurePrimPowerCompliance());
        }

        protected override void SetPrimPowerCompliance(IQualifiedDouble value)
        {
            this.wi.PowerCompliance = this.VerifyPrimPowerCompliance(value == null ? this.SecurePrimPowerCompliance() : value.Value);
            return;
        }

        protected override SmuIsRanging GetSyncRanging()
        {
            return this.wsi.Ranging;
        }

        protected override void SetSyncRanging(SmuIsRanging value)
        {
            this.wsi.Ranging = value;
            return;
        }

        protected override SmuIsRangingSet GetSyncRangings()
        {
            return this.SyncTraits.IsRangings;
        }

        protected override ISmuIsRangePredicate CreateSyncRangePredicate()
        {
            return this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ? new SmuISpotRangePredicate(this.SyncTraits, this.GetSyncRanging()) : (ISmuIsRangePredicate)new SmuISweepRangePredicate(this.SyncTraits, this.GetSyncRanging(), this.SecureSyncStart(), this.SecureSyncStop());
        }

        /// <summary>
        /// Maps primary to sync linearly with the base class offset and ratio. For example, offset
        /// 0.001, ratio 2 and wi.Start 0.0005 give wsi.Start 0.001 + 2 × 0.0005 = 0.002.
        /// </summary>
        protected override void SetSyncDomain()
        {
            this.wsi.Start = this.offset + this.ratio * this.wi.Start;
            this.wsi.Stop = this.offset + this.ratio * this.wi.Stop;
            return;
        }

        /// <summary>
        /// Picks the smallest current range the sync source may use, from the secured sync start
        /// and stop.
        /// </summary>
        protected override SmuIsRange GetMinimumSyncSourceRange()
        {
            try
            {
                Double start = this.SecureSyncStart();
                Double stop = this.SecureSyncStop();
                // With a log scale or active power compliance, this uses the smaller magnitude
                // when start and stop share a sign, and 0.0 otherwise. For example, -1e-3 and 2e-3
                // give a product below zero, so 0.0 is used. A linear sweep with power compliance
                // off uses the larger magnitude.
                return this.SyncTraits.GetIsRange(this.wsi.Ranging, this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ? start * stop > 0.0 ? Math.Min(Math.Abs(start), Math.Abs(stop)) : 0.0 : Math.Max(Math.Abs(start), Math.Abs(stop)));
            }
            catch
            {
                // If range lookup throws, this falls back to auto ranging sized for the SMU's
                // maximum current.
                return this.SyncTraits.GetIsRange(SmuIsRanging.IsAuto, this.SyncTraits.GetMaxIsFor(0.0));
            }
        }

        protected override IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStart(), this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ? this.GetSyncStartRange().Resolution : this.GetSyncSourceRange().Resolution);
        }

        protected override IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStop(), this.scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ? this.GetSyncStopRange().Resolution : this.GetSyncSourceRange().Resolution);
        }

        protected override IQualifiedDouble GetSyncCompliance()
        {
            return !SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ? SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncCompliance(), 0.0, false) : this.SyncTraits.CreateAutoRangingVsValue(this.SecureSyncCompliance());
        }

        protected override void SetSyncCompliance(IQualifiedDouble value)
        {
            this.wsi.Compliance = this.VerifySyncCompliance(value == null ? this.SecureSyncCompliance() : value.Value);
            return;
        }

        protected override IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, this.SecureSyncPowerCompliance());
        }

        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
            this.wsi.PowerCompliance = this.VerifySyncPowerCompliance(value == null ? this.SecureSyncPowerCompliance() : value.Value);
            return;
        }

        protected override SmuIsRanging GetPrimRangingValue()
        {
            return this.wi.Ranging;
        }

        protected override Double GetPrimStartValue()
        {
            return this.wi.Start;
        }

        protected override Double GetPrimStopValue()
        {
            return this.wi.Stop;
        }

        protected override Double GetPrimComplianceValue()
        {
            return this.wi.Compliance;
        }

        protected override Double GetPrimPowerComplianceValue()
        {
            return this.wi.PowerCompliance;
        }

        protected override SmuIsRanging GetSyncRangingValue()
        {
            return this.wsi.Ranging;
        }

        protected override Double GetSyncStartValue()
        {
            return this.wsi.Start;
        }

        protected override Double GetSyncStopValue()
        {
            return this.wsi.Stop;
        }

        protected override Double GetSyncComplianceValue()
        {
            return this.wsi.Compliance;
        }

        protected override Double GetSyncPowerComplianceValue()
        {
            return this.wsi.PowerCompliance;
        }

        protected override SmuIBiasIntrinsic CreatePrimLeadBias()
        {
            SmuIStepBiasIntrinsic leadBias = new SmuIStepBiasIntrinsic(this.PrimSmu);
            leadBias.Source = this.GetPrimStart();
            // The lead bias takes the sweep start as its source. Its compliance comes from
            // SetupIntrinsic.PredicateCompliance, given that source, the voltage compliance and
            // the power compliance.
            leadBias.Compliance = SetupIntrinsic.PredicateCompliance(leadBias.Source, this.GetPrimCompliance(), this.GetPrimPowerCompliance());
            return leadBias;
        }

        protected override SmuIBiasIntrinsic CreateSyncLeadBias()
        {
            SmuIStepBiasIntrinsic leadBias = new SmuIStepBiasIntrinsic(this.SyncSmu);
            leadBias.Source = this.GetSyncStart();
            leadBias.Compliance = SetupIntrinsic.PredicateCompliance(leadBias.Source, this.GetSyncCompliance(), this.GetSyncPowerCompliance());
            return leadBias;
        }

        private void SetSyncStart(IQualifiedDouble value)
        {
            this.wsi.Start = value == null ? this.SecureSyncStart() : value.Value;
            return;
        }

        private void SetSyncStop(IQualifiedDouble value)
        {
            this.wsi.Stop = value == null ? this.SecureSyncStop() : value.Value;
            return;
        }

        /// <summary>
        /// The range must cover both ends of the sweep, so the larger magnitude of start and stop
        /// is looked up under the current ranging.
        /// </summary>
        private SmuIsRange GetPrimSourceRange()
        {
            try
            {
                return this.PrimTraits.GetIsRange(this.wi.Ranging, Math.Max(Math.Abs(this.SecurePrimStart()), Math.Abs(this.SecurePrimStop())));
            }
            catch
            {
                // A failed lookup falls back to auto ranging at the maximum current. This keeps
                // callers such as GetPrimStart from throwing.
                return this.PrimTraits.GetIsRange(SmuIsRanging.IsAuto, this.PrimTraits.GetMaxIsFor(0.0));
            }
        }

        private SmuIsRange GetPrimStartRange()
        {
            try
            {
                return this.PrimTraits.GetIsRange(this.wi.Ranging, this.SecurePrimStart());
            }
            catch
            {
                return this.PrimTraits.GetIsRange(SmuIsRanging.IsAuto, this.PrimTraits.GetMaxIsFor(0.0));
            }
        }

        private SmuIsRange GetPrimStopRange()
        {
            try
            {
                return this.PrimTraits.GetIsRange(this.wi.Ranging, this.SecurePrimStop());
            }
            catch
            {
                return this.PrimTraits.GetIsRange(SmuIsRanging.IsAuto, this.PrimTraits.GetMaxIsFor(0.0));
            }
        }

        /// <summary>
        /// Step is only derived for exponential series, where the series computes the count from
        /// start and stop. Linear sweeps keep whatever Step was set.
        /// </summary>
        private void RecalcStep()
        {
            if (this.scale is ExponentialSeries)
            {
                this.wi.Step = ((ExponentialSeries)this.scale).CalcSampleCount(this.SecurePrimStart(), this.SecurePrimStop());
            }

            return;
        }

        /// <summary>
        /// Limits the source to the current the SMU allows at 0 V. Math.Abs(NaN) &gt; max is false,
        /// so NaN passes through unchanged and still means unset.
        /// </summary>
        private Double VerifyPrimSource(Double value)
        {
            Double max = this.PrimTraits.GetMaxIsFor(0.0);

            if (Math.Abs(value) > max)
            {
                throw new SmuISrcOutOfRangeException(this.PrimTraits.Qualifier.Name, max);
            }

            return value;
        }

        private Double VerifyPrimCompliance(Double value)
        {
            Double max = this.PrimTraits.GetMaxVsFor(0.0);

            if (Math.Abs(value) > max)
            {
                throw new SmuVCmpOutOfRangeException(this.PrimTraits.Qualifier.Name, max);
            }

            return value;
        }

        private Double VerifyPrimPowerCompliance(Double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(this.PrimTraits, value);
        }

        private SmuIsRange GetSyncSourceRange()
        {
            try
            {
                return this.SyncTraits.GetIsRange(this.wsi.Ranging, Math.Max(Math.Abs(this.SecureSyncStart()), Math.Abs(this.SecureSyncStop())));
            }
            catch
            {
                return this.SyncTraits.GetIsRange(SmuIsRanging.IsAuto, this.SyncTraits.GetMaxIsFor(0.0));
            }
        }

        private SmuIsRange GetSyncStartRange()
        {
            try
            {
                return this.SyncTraits.GetIsRange(this.wsi.Ranging, this.SecureSyncStart());
            }
            catch
            {
                return this.SyncTraits.GetIsRange(SmuIsRanging.IsAuto, this.SyncTraits.GetMaxIsFor(0.0));
            }
        }

        private SmuIsRange GetSyncStopRange()
        {
            try
            {
                return this.SyncTraits.GetIsRange(this.wsi.Ranging, this.SecureSyncStop());
            }
            catch
            {
                return this.SyncTraits.GetIsRange(SmuIsRanging.IsAuto, this.SyncTraits.GetMaxIsFor(0.0));
            }
        }

        private Double SecurePrimStart()
        {
            return this.SecurePrimSource(this.wi.Start, Default.Start);
        }

        private Double SecurePrimStop()
        {
            return this.SecurePrimSource(this.wi.Stop, Default.Stop);
        }

        private Double SecurePrimCompliance()
        {
            return this.SecurePrimCompliance(this.wi.Compliance, Default.Compliance);
        }

        private Double SecurePrimPowerCompliance()
        {
            return this.SecurePrimPowerCompliance(this.wi.PowerCompliance, Default.PowerCompliance);
        }

        private Double SecureSyncStart()
        {
            return this.SecureSyncSource(this.wsi.Start, Default.Start);
        }

        private Double SecureSyncStop()
        {
            return this.SecureSyncSource(this.wsi.Stop, Default.Stop);
        }

        private Double SecureSyncCompliance()
        {
            return this.SecureSyncCompliance(this.wsi.Compliance, Default.Compliance);
        }

        private Double SecureSyncPowerCompliance()
        {
            return this.SecureSyncPowerCompliance(this.wsi.PowerCompliance, Default.PowerCompliance);
        }

        /// <summary>
        /// NaN means unset. In that case the result is whatever SetupIntrinsic.AbsMin returns for
        /// the SMU's maximum current at 0 V and the class default, so an unset value is bounded by
        /// the hardware limit. All Secure* helpers below follow this pattern with their own limit.
        /// </summary>
        private Double SecurePrimSource(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxIsFor(0.0), fallback);
        }

        private Double SecurePrimCompliance(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxVsFor(0.0), fallback);
        }

        private Double SecurePrimPowerCompliance(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.PrimTraits.MaxPower, fallback);
        }

        private Double SecureSyncSource(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxIsFor(0.0), fallback);
        }

        private Double SecureSyncCompliance(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxVsFor(0.0), fallback);
        }

        private Double SecureSyncPowerCompliance(Double value, Double fallback)
        {
            return !Double.IsNaN(value) ? value : SetupIntrinsic.AbsMin(this.SyncTraits.MaxPower, fallback);
        }

        private Double VerifySyncSource(Double value)
        {
            Double max = this.SyncTraits.GetMaxIsFor(0.0);

            if (Math.Abs(value) > max)
            {
                throw new SmuISrcOutOfRangeException(this.SyncTraits.Qualifier.Name, max);
            }

            return value;
        }

        private Double VerifySyncCompliance(Double value)
        {
            Double max = this.SyncTraits.GetMaxVsFor(0.0);

            if (Math.Abs(value) > max)
            {
                throw new SmuVCmpOutOfRangeException(this.SyncTraits.Qualifier.Name, max);
            }

            return value;
        }

        private Double VerifySyncPowerCompliance(Double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(this.SyncTraits, value);
        }

        /// <summary>
        /// A positive power compliance skips this check. Otherwise the voltage compliance must fit
        /// the lower of the maximum voltages allowed at the start current and at the stop current.
        /// </summary>
        private void AssertPrimPowerInRange()
        {
            if (this.wi.PowerCompliance > 0.0)
            {
                return;
            }

            // Taking the minimum makes the compliance valid at both ends. For example, limits of
            // 100 at start and 40 at stop allow at most 40.
            Double max = Math.Min(this.PrimTraits.GetMaxVsFor(this.wi.Start), this.PrimTraits.GetMaxVsFor(this.wi.Stop));

            if (Math.Abs(this.wi.Compliance) > max)
            {
                throw new SmuVCmpOutOfPowerRangeException(this.PrimTraits.Qualifier.Name, max);
            }

            return;
        }

        private void AssertSyncPowerInRange()
        {
            if (this.wsi.PowerCompliance > 0.0)
            {
                return;
            }

            Double max = Math.Min(this.SyncTraits.GetMaxVsFor(this.wsi.Start), this.SyncTraits.GetMaxVsFor(this.wsi.Stop));

            if (Math.Abs(this.wsi.Compliance) > max)
            {
                throw new SmuVCmpOutOfPowerRangeException(this.SyncTraits.Qualifier.Name, max);
            }

            return;
        }

        /// <summary>
        /// A log sweep cannot cross or touch zero, so start and stop must share a strict sign.
        /// Linear modes return early.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (!(this.wi.Mode is LogSweepMode))
            {
                return;
            }

            // The product is zero or negative when either end is zero or the signs differ. For
            // example, 1e-6 and -1e-3 give -1e-9, which throws.
            if (this.wi.Start * this.wi.Stop <= 0.0)
            {
                throw new SmuLogSweepPolarityException();
            }

            // Without a sync channel, only the primary sweep needs the polarity check.
            if (this.SyncSmu.Channel.Equals(Channel.Null))
            {
                return;
            }

            if (this.wsi.Start * this.wsi.Stop <= 0.0)
            {
                throw new SmuLogSweepPolarityException();
            }

            return;
        }

        /// <summary>
        /// Unlike the Secure* getters, this writes the secured values and the current primary
        /// channel back into wi. After a call, the stored object holds no NaN in these four fields.
        /// </summary>
        private Wi FixWi()
        {
            this.wi.Channel = this.PrimSmu.Channel;
            this.wi.Start = this.SecurePrimStart();
            this.wi.Stop = this.SecurePrimStop();
            this.wi.Compliance = this.SecurePrimCompliance();
            this.wi.PowerCompliance = this.SecurePrimPowerCompliance();
            return this.wi;
        }

        private Wsi FixWsi()
        {
            this.wsi.Channel = this.SyncSmu.Channel;
            this.wsi.Start = this.SecureSyncStart();
            this.wsi.Stop = this.SecureSyncStop();
            this.wsi.Compliance = this.SecureSyncCompliance();
            this.wsi.PowerCompliance = this.SecureSyncPowerCompliance();
            return this.wsi;
        }

        /// <summary>
        /// wi and wsi are owned by this instance. The IO properties and Clone exchange clones of
        /// them rather than the stored objects.
        /// </summary>
        private Wi wi;
        private Wsi wsi;
        private Series scale;

        /// <summary>
        /// Hides the base Default with the same name, adding the initial Mode and Scale. Start,
        /// Stop, Step, Ranging and the compliances still come from the base Default.
        /// </summary>
        public new class Default : SmuISweepIntrinsic.Default
        {
            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
        }
    }
}
