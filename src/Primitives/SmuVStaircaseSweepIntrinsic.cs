namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System.Xml.Serialization;
    using I = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using R = Agilent.B1500.DataModels;
    using RS = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using RT = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

    /// <summary>
    /// <para>Represents the primitive of the staircase sweep with regard to any SMU, furthermore
    /// it may configure staircase sweep for up to two SMUs simultaneously.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// This primitive unit either configures one SMU for staircase sweep
    /// or simultaneously configures the SMU and the SMU synchronized with it for staircase sweep.
    /// <list type="bullet">
    ///     <item>
    ///         <para>Class prefix <c>Smu</c> indicates
    ///         that the primitive configures either the current SMU or the SMU
    ///         synchronized with it.</para>
    ///     </item>
    ///     <item>
    ///         <para>Class name suffix <c>Intrinsic</c>
    ///         denotes that the primitive configures various properties of the model resource
    ///         represented by its base class, but the primitive does not directly control
    ///         the model resource.</para>
    ///     </item>
    /// </list>
    /// </remarks>
    /// 
    /// <threadsafety>
    /// Any <c>public static (Shared in Visual Basic)</c> members of this type are safe for multithreaded operations.
    /// Any instance members are not guaranteed to be thread-safe.
    /// </threadsafety>
    /// 
    [XmlRoot("SmuVStaircaseSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuVStaircaseSweepIntrinsic : SmuVSweepIntrinsic
    {
        /// <summary>
        /// Holds the primary SMU settings and is returned as the WV command.
        /// </summary>
        private I::Wv wv;
        /// <summary>
        /// Holds the synchronized SMU settings and is returned as the WSV command when a separate
        /// synchronized channel is set.
        /// </summary>
        private I::Wsv wsv;
        /// <summary>
        /// Selects linear or log mode in SetScale, and whether RecalcStep derives the step count.
        /// </summary>
        private Series scale;

        /// <summary>
        /// <para>Initialize an instance of <see cref="SmuVStaircaseSweepIntrinsic">SmuVStaircaseSweepIntrinsic</see>
        /// with a <see cref="VirtualSmu">VirtualSmu</see> for the primary SMU and
        /// <see langword="null">Nothing</see> reference for the secondary SMU.</para>
        /// </summary>
        /// 
        /// <remarks>
        /// The default constructor initializes
        /// <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.PrimSmu">PrimSmu</see>
        /// and <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.SyncSmu">SyncSmu</see>
        /// properties to create a stimulus primitive for a solo SMU.
        /// </remarks>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when arguments are <see langword="null">Nothing</see>.</exception>
        /// 
        public SmuVStaircaseSweepIntrinsic() : this(new VirtualSmu(), null)
        {
            // DO NOTHING
        }

        /// <summary>
        /// <para>Initialize an instance of <see cref="SmuVStaircaseSweepIntrinsic">SmuVStaircaseSweepIntrinsic</see>
        /// with the given primary SMU and <see langword="null">Nothing</see> reference for the secondary SMU.</para>
        /// </summary>
        /// 
        /// <remarks>
        /// Constructing a stimulus primitive for a solo SMU with a single argument,
        /// ha it initializes <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.PrimSmu">PrimSmu</see>
        /// property with the argument and sets <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.SyncSmu">SyncSmu</see>
        /// property with a <see cref="VirtualSmu">VirtualSmu</see>.
        /// </remarks>
        /// 
        /// <param name="primSmu">Primary SMU to construct the stimulus primitive.</param>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when arguments are <see langword="null">Nothing</see>.</exception>
        /// 
        public SmuVStaircaseSweepIntrinsic(Smu primSmu) : this(primSmu, null)
        {
            // DO NOTHING
        }

        /// <summary>
        /// <para>Initialize an instance of <see cref="SmuVStaircaseSweepIntrinsic">SmuVStaircaseSweepIntrinsic</see>
        /// with the given primary and secondary SMU objects.</para>
        /// </summary>
        /// 
        /// <param name="primSmu">Primary SMU to construct the stimulus primitive.</param>
        /// <param name="syncSmu">Secondary SMU to construct the stimulus primitive, which may be <see langword="null">Nothing</see>.</param>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when <paramref name="primSmu"/> is <see langword="null">Nothing</see>.</exception>
        /// 
        public SmuVStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu) : base(primSmu, syncSmu)
        {
            // Both commands are created even for a solo SMU, so wv and wsv are never null.
            wv = new I::Wv();
            wsv = new I::Wsv();

            // Default here is the nested class below, whose Mode hides the base default.
            wv.Mode = Default.Mode;  // uses Default.Mode
            wv.Step = Default.Step;
            // Ranging is read from the base Default explicitly, since the nested class does not
            // redeclare it.
            wv.Ranging = wsv.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            // NaN marks start, stop, compliance and power compliance as unset. The Secure methods
            // supply a fallback when these are read, and FixWv writes that fallback in.
            wv.Start = wsv.Start = double.NaN;
            wv.Stop = wsv.Stop = double.NaN;
            wv.Compliance = wsv.Compliance = double.NaN;
            wv.PowerCompliance = wsv.PowerCompliance = double.NaN;
            scale = Default.Scale; // uses Default.Scale
        }

        /// <summary>
        /// <para>Copy constructor of the class.</para>
        /// </summary>
        /// 
        /// <param name="x"></param>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when <paramref name="x"/> argument is <see langword="null"/>.</exception>
        /// 
        public SmuVStaircaseSweepIntrinsic(SmuVSweepIntrinsic x) : base(x)
        {
            wv = new I::Wv();
            wsv = new I::Wsv();

            wv.Mode = x.Mode;
            wv.Step = x.Step;

            ISmuPrimVSweepIntrinsic pViSweep = x;

            // Each value is copied in its own try block, so one rejected value falls back to its
            // default or NaN and the remaining values are still copied.
            try
            {
                this.SetPrimRanging(pViSweep.RangingValue);
            }
            catch
            {
                wv.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            }

            try
            {
                // The start is checked against the channel limit. On failure, Start becomes NaN,
                // meaning unset.
                wv.Start = this.VerifyPrimSource(pViSweep.StartValue);
                // RecalcStep changes Step only when scale is an ExponentialSeries.
                this.RecalcStep();
            }
            catch
            {
                wv.Start = double.NaN;
            }

            try
            {
                wv.Stop = this.VerifyPrimSource(pViSweep.StopValue);
                this.RecalcStep();
            }
            catch
            {
                wv.Stop = double.NaN;
            }

            try
            {
                wv.Compliance = this.VerifyPrimCompliance(pViSweep.ComplianceValue);
            }
            catch
            {
                wv.Compliance = double.NaN;
            }

            try
            {
                wv.PowerCompliance = this.VerifyPrimPowerCompliance(pViSweep.PowerComplianceValue);
            }
            catch
            {
                wv.PowerCompliance = double.NaN;
            }

            ISmuSyncVSweepIntrinsic sViSweep = x;

            try
            {
                this.SetSyncRanging(sViSweep.RangingValue);
            }
            catch
            {
                wsv.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            }

            try
            {
                // The synchronized start and stop are taken without a source check. Inspect later
                // recomputes them from the primary sweep through SetSyncDomain.
                wsv.Start = sViSweep.StartValue;
            }
            catch
            {
                wsv.Start = double.NaN;
            }

            try
            {
                wsv.Stop = sViSweep.StopValue;
            }
            catch
            {
                wsv.Stop = double.NaN;
            }

            try
            {
                wsv.Compliance = this.VerifySyncCompliance(sViSweep.ComplianceValue);
            }
            catch
            {
                wsv.Compliance = double.NaN;
            }

            try
            {
                wsv.PowerCompliance = this.VerifySyncPowerCompliance(sViSweep.PowerComplianceValue);
            }
            catch
            {
                wsv.PowerCompliance = double.NaN;
            }

            // The Series instance is shared by reference with the source.
            scale = x.Scale;
        }

        /// <summary>
        /// <para>Copy constructor of the class.</para>
        /// </summary>
        /// 
        /// <param name="x"></param>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when <paramref name="x"/> argument is <see langword="null"/>.</exception>
        /// 
        protected SmuVStaircaseSweepIntrinsic(SmuVStaircaseSweepIntrinsic x)
            : base(x)
        {
            // The commands are cloned so the copy and the source never share the mutable command
            // objects.
            wv = (I::Wv)x.wv.Clone();
            wsv = (I::Wsv)x.wsv.Clone();
            // The Series instance is shared by reference, as in the other copy constructor.
            scale = x.scale;
        }

        /// <summary>
        /// <para>Gets or sets WV command.</para>
        /// </summary>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when setting <see langword="null"/> value.</exception>
        /// 
        /// <remarks>
        /// <para>Overwritten if the property <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.RequiresSecuringIO">RequiresSecuringIO</see>
        /// returns <see langword="true"/>.</para>
        /// </remarks>
        /// 
        public I::Wv WvIO
        {
            get
            {
                // FixWv updates the internal command first. The clone keeps callers from changing
                // wv through the returned object.
                return (I::Wv)FixWv().Clone();
            }
            set
            {
                // The given command is cloned, so later changes to the caller's object do not
                // reach this primitive. A null value throws from Verify.NotNull.
                wv = (I::Wv)Verify.NotNull<I::Wv>(value).Clone();
            }
        }

        /// <summary>
        /// <para>Gets or sets WSV command.</para>
        /// </summary>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when setting <see langword="null"/> value.</exception>
        /// 
        /// <remarks>
        /// <para>Overwitten if the property <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.RequiresSecuringIO">RequiresSecuringIO</see>
        /// returns <see langword="true"/>.</para>
        /// </remarks>
        /// 
        public I::Wsv WsvIO
        {
            get
            {
                // Same as WvIO: the internal wsv is fixed in place, and a clone is returned.
                return (I::Wsv)FixWsv().Clone();
            }
            set
            {
                wsv = (I::Wsv)Verify.NotNull<I::Wsv>(value).Clone();
            }
        }

        /// <summary>
        /// <para>Gets or sets type of sweep scale.</para>
        /// </summary>
        /// 
        /// <exception cref="R::NullReferenceException">
        /// Thrown when setting <see langword="null"/> value.</exception>
        /// 
        [XmlElement(typeof(Decadal25Series))] // Add the derived classes' type for serialization
        [XmlElement(typeof(LinearSeries))] // Add the derived classes' type for serialization
        [XmlElement(typeof(Decadal10Series))] // Add the derived classes' type for serialization
        [XmlElement(typeof(Decadal50Series))] // Add the derived classes' type for serialization
        public Series ScaleIO
        {
            // XmlSerializer accepts only the Series types listed in the XmlElement attributes.
            // Storing any other Series type here makes serialization fail.
            get
            {
                return this.scale;
            }
            set
            {
                // The setter bypasses SetScale, so mode and step are not adjusted to the new
                // scale.
                scale = Verify.NotNull<Series>(value);
            }
        }

        /// <summary>
        /// <para>See inherited <see cref="M:System.ICloneable.Clone">ICloneable.Clone</see> method.</para>
        /// </summary>
        /// 
        /// <returns>New instance of <see cref="SmuVStaircaseSweepIntrinsic">SmuVStaircaseSweepIntrinsic</see></returns>
        /// 
        public override object Clone()
        {
            // Goes through the protected copy constructor, so wv and wsv are deep-copied.
            return new SmuVStaircaseSweepIntrinsic(this);
        }

        /// <summary>
        /// <para>Inspects the host-side proxy and subsequently updates the settings of all properties with the ones in the proxy.</para>
        /// </summary>
        /// 
        public override SmuVSweepIntrinsic Inspect()
        {
            // inspects the proxy side
            this.VerifyPrimSource(wv.Start = this.GetPrimStart().Value);
            // Each value is read through a Get method, which applies the NaN fallbacks, and is
            // stored into wv before it is verified. A value that fails verification is therefore
            // already stored when the exception leaves Inspect.
            this.VerifyPrimSource(wv.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(wv.Compliance = this.GetPrimCompliance().Value);
            this.VerifyPrimPowerCompliance(wv.PowerCompliance = this.GetPrimPowerCompliance().Value);

            // Runs only after all four primary values are stored, because it reads wv directly.
            this.AssertPrimPowerInRange();

            // Synchronized values are inspected only when the synchronized SMU has a channel.
            // Otherwise wsv is left as it is.
            if (!(this.SyncSmu.Channel.Equals(I::Channel.Null)))
            {
                // Must run before the synchronized values are read, because it derives wsv start
                // and stop from the primary values just stored.
                this.SetSyncDomain();

                this.VerifySyncSource(wsv.Start = this.GetSyncStart().Value);
                this.VerifySyncSource(wsv.Stop = this.GetSyncStop().Value);
                this.VerifySyncCompliance(wsv.Compliance = this.GetSyncCompliance().Value);
                this.VerifySyncPowerCompliance(wsv.PowerCompliance = this.GetSyncPowerCompliance().Value);

                this.AssertSyncPowerInRange();
            }

            // Comes last because it reads start and stop of both commands.
            this.AssertLogSweepPolarityConsistency();

            // Returns this same instance, not a copy.
            return this;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.Generic.Primitives.IntrinsicBase.ToCommands">IntrinsicBase{I::ICommand}.ToCommands</see> method.</para>
        /// </summary>
        /// 
        /// <returns>Array of WV command and WSV command.</returns>
        /// 
        /// <remarks>
        /// If the property <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuStimulusIntrinsic.SyncSmu">SyncSmu</see> is <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Channel.Null">Channel.Null</see>
        /// or the property <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Wsv.Channel">Wsv.Channel</see> equals the property
        /// <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Wv.Channel">Wv.Channel</see>, then this method returns
        /// an array containing only a WV command; otherwise, this method returns an array containing both a WV command and a WSV command.
        /// </remarks>
        /// 
        public override I::ICommand[] ToCommands()
        {
            // Both commands are fixed before the test below, because FixWsv sets the wsv.Channel
            // that the test reads.
            this.FixWv();
            this.FixWsv();

            // With no synchronized SMU, or a synchronized SMU on the primary channel, only WV is
            // returned.
            if (this.wsv.Channel.Equals(I::Channel.Null) || this.wv.Channel.Equals(this.wsv.Channel))
            {
                return new I::ICommand[] { wv };
            }
            else
            {
                return new I::ICommand[] { wv, wsv };
            }
        }

        // Traits implementation

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetMode">SmuVSweepIntrinsic.GetMode</see> method.</para>
        /// </summary>
        /// 
        protected override I::SweepMode GetMode()
        {
            return wv.Mode;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetLocus">SmuVSweepIntrinsic.GetLocus</see> method.</para>
        /// </summary>
        /// 
        protected override R::IDescriptor GetLocus()
        {
            return wv.Mode.Locus;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetLocus">SmuVSweepIntrinsic.SetLocus</see> method.</para>
        /// </summary>
        /// 
        protected override void SetLocus(R::IDescriptor value)
        {
            // No change when the locus already matches.
            if (wv.Mode.Locus.Equals(value))
            {
                return;
            }

            // Only Single or Double changes within the current mode family, and a locus that is
            // not the family's Double gives Single. Mode types other than linear and log are left
            // unchanged.
            if (wv.Mode is I::LinearSweepMode)
            {
                wv.Mode = (I::LinearSweepMode.Double.Locus.Equals(value)) ? I::LinearSweepMode.Double : I::LinearSweepMode.Single;
            }
            else if (wv.Mode is I::LogSweepMode)
            {
                wv.Mode = (I::LogSweepMode.Double.Locus.Equals(value)) ? I::LogSweepMode.Double : I::LogSweepMode.Single;
            }
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetScale">SmuVSweepIntrinsic.GetScale</see> method.</para>
        /// </summary>
        /// 
        protected override Series GetScale()
        {
            return scale;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetScale">SmuVSweepIntrinsic.SetScale</see> method.</para>
        /// </summary>
        /// 
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                // Single or Double is read from the current locus before the mode is replaced, so
                // Double is kept only when that locus equals the target family's Double locus.
                wv.Mode = (I::LinearSweepMode.Double.Locus.Equals(wv.Mode.Locus)) ? I::LinearSweepMode.Double : I::LinearSweepMode.Single;
                scale = value;
            }
            else if (value is ExponentialSeries)
            {
                // Same rule as the linear branch, applied to the log family.
                wv.Mode = (I::LogSweepMode.Double.Locus.Equals(wv.Mode.Locus)) ? I::LogSweepMode.Double : I::LogSweepMode.Single;
                scale = value;
            }
            else
            {
                // Any other series, including null, resets both mode and scale to linear single.
                wv.Mode = I::LinearSweepMode.Single;
                scale = SweepScale.Linear;
            }

            // Runs after the scale is stored, because RecalcStep reads scale to decide whether the
            // step follows start and stop.
            this.RecalcStep();
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetScales">SmuVSweepIntrinsic.GetScales</see> method.</para>
        /// </summary>
        /// 
        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetStep">SmuVSweepIntrinsic.GetStep</see> method.</para>
        /// </summary>
        /// 
        protected override int GetStep()
        {
            return wv.Step;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetStep">SmuVSweepIntrinsic.SetStep</see> method.</para>
        /// </summary>
        /// 
        protected override void SetStep(int value)
        {
            // Stored as given. While the scale is exponential, RecalcStep replaces it on the next
            // start, stop or scale change.
            wv.Step = value;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimRanging">SmuVSweepIntrinsic.GetPrimRanging</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRanging GetPrimRanging()
        {
            return wv.Ranging;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetPrimRanging">SmuVSweepIntrinsic.SetPrimRanging</see> method.</para>
        /// </summary>
        /// 
        protected override void SetPrimRanging(I::SmuVsRanging value)
        {
            wv.Ranging = value;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimRangings">SmuVSweepIntrinsic.GetPrimRangings</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRangingSet GetPrimRangings()
        {
            return this.PrimTraits.VsRangings;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.CreatePrimRangePredicate">SmuVSweepIntrinsic.CreatePrimRangePredicate</see> method.</para>
        /// </summary>
        /// 
        protected override ISmuVsRangePredicate CreatePrimRangePredicate()
        {
            // With power compliance off, the predicate takes both sweep endpoints into account.
            // With it on, only the ranging mode is passed.
            return (SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance())) ?
                (ISmuVsRangePredicate)new SmuVSweepRangePredicate(this.PrimTraits, this.GetPrimRanging(), this.SecurePrimStart(), this.SecurePrimStop()) :
                (ISmuVsRangePredicate)new SmuVSpotRangePredicate(this.PrimTraits, this.GetPrimRanging());
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimStart">SmuVSweepIntrinsic.GetPrimStart</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetPrimStart()
        {
            // With power compliance off, the resolution comes from the range covering both
            // endpoints. Otherwise it comes from the range for the start value alone.
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStart(),
                (SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance())) ? this.GetPrimSourceRange().Resolution : this.GetPrimStartRange().Resolution);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetPrimStart">SmuVSweepIntrinsic.SetPrimStart</see> method.</para>
        /// </summary>
        /// 
        protected override void SetPrimStart(R::IQualifiedDouble value)
        {
            // A null value re-verifies the current start, or its fallback if it is NaN, and stores
            // it, so Start is no longer NaN afterwards.
            wv.Start = this.VerifyPrimSource(value == null ? this.SecurePrimStart() : value.Value);
            this.RecalcStep();
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimStop">SmuVSweepIntrinsic.GetPrimStop</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetPrimStop()
        {
            // Same resolution rule as the start, using the range for the stop value when power
            // compliance is on.
            return SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimStop(),
                (SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance())) ? this.GetPrimSourceRange().Resolution : this.GetPrimStopRange().Resolution);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetPrimStop">SmuVSweepIntrinsic.SetPrimStop</see> method.</para>
        /// </summary>
        /// 
        protected override void SetPrimStop(R::IQualifiedDouble value)
        {
            // A null value stores the current stop, or its fallback, after verification.
            wv.Stop = this.VerifyPrimSource(value == null ? this.SecurePrimStop() : value.Value);
            this.RecalcStep();
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimCompliance">SmuVSweepIntrinsic.GetPrimCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetPrimCompliance()
        {
            // With power compliance off, the compliance is qualified through the auto-ranging
            // traits. With it on, a plain value with resolution 0 is returned.
            return (SetupIntrinsic.IsPwrCmpOff(this.SecurePrimPowerCompliance())) ?
                PrimTraits.CreateAutoRangingIsValue(this.SecurePrimCompliance()) :
                SetupIntrinsic.CreateQualifiedDouble(this.SecurePrimCompliance(), 0, false);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetPrimCompliance">SmuVSweepIntrinsic.SetPrimCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override void SetPrimCompliance(R::IQualifiedDouble value)
        {
            // A null value stores the current compliance, or its fallback, after verification.
            wv.Compliance = this.VerifyPrimCompliance(value == null ? this.SecurePrimCompliance() : value.Value);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimPowerCompliance">SmuVSweepIntrinsic.GetPrimPowerCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.SecurePrimPowerCompliance());
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetPrimPowerCompliance">SmuVSweepIntrinsic.SetPrimPowerCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override void SetPrimPowerCompliance(R::IQualifiedDouble value)
        {
            // A null value stores the current power compliance, or its fallback, after
            // verification.
            wv.PowerCompliance = this.VerifyPrimPowerCompliance(value == null ? this.SecurePrimPowerCompliance() : value.Value);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncRanging">SmuVSweepIntrinsic.GetSyncRanging</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRanging GetSyncRanging()
        {
            return wsv.Ranging;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetSyncRanging">SmuVSweepIntrinsic.SetSyncRanging</see> method.</para>
        /// </summary>
        /// 
        protected override void SetSyncRanging(I::SmuVsRanging value)
        {
            wsv.Ranging = value;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncRangings">SmuVSweepIntrinsic.GetSyncRangings</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRangingSet GetSyncRangings()
        {
            return this.SyncTraits.VsRangings;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.CreateSyncRangePredicate">SmuVSweepIntrinsic.CreateSyncRangePredicate</see> method.</para>
        /// </summary>
        /// 
        protected override ISmuVsRangePredicate CreateSyncRangePredicate()
        {
            // Same choice as the primary predicate, using the synchronized traits and endpoints.
            return (SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance())) ?
                (ISmuVsRangePredicate)new SmuVSweepRangePredicate(this.SyncTraits, this.GetSyncRanging(), this.SecureSyncStart(), this.SecureSyncStop()) :
                (ISmuVsRangePredicate)new SmuVSpotRangePredicate(this.SyncTraits, this.GetSyncRanging());
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetSyncDomain">SmuVSweepIntrinsic.SetSyncDomain</see> method.</para>
        /// </summary>
        /// 
        protected override void SetSyncDomain()
        {
            // The synchronized sweep is a linear map of the primary sweep, wsv = offset + ratio *
            // wv. For example, offset 0.5 and ratio 2 turn a primary sweep from -1 to 3 into a
            // synchronized sweep from -1.5 to 6.5. A NaN primary endpoint gives a NaN synchronized
            // endpoint.
            wsv.Start = this.offset + (this.ratio * wv.Start);
            wsv.Stop = this.offset + (this.ratio * wv.Stop);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetMinimumSyncSourceRange">SmuVSweepIntrinsic.GetMinimumSyncSourceRange</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRange GetMinimumSyncSourceRange() // throws RS::SmuVSrcOutOfRangeException
        {
            try
            {
                // Both endpoints are resolved to concrete values before the range lookup. Any
                // exception from the lookup ends in the auto ranging result below.
                double strt = this.SecureSyncStart();
                double stop = this.SecureSyncStop();

                
                // With power compliance off, the range must cover the larger magnitude of the two
                // endpoints. With it on, the smaller magnitude is used when both endpoints share a
                // sign, and 0 otherwise. For start 2 and stop 5 this gives 5 when off and 2 when
                // on. For start -1 and stop 4 the product is negative, so 0 is used.
                return this.SyncTraits.GetVsRange(wsv.Ranging, SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance()) ?
                    System.Math.Max(System.Math.Abs(strt), System.Math.Abs(stop)) :
                    (strt * stop) > 0 ? System.Math.Min(System.Math.Abs(strt), System.Math.Abs(stop)) : 0);
            }
            catch
            {
                return this.SyncTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncStart">SmuVSweepIntrinsic.GetSyncStart</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetSyncStart()
        {
            // Same resolution rule as the primary start, using the synchronized ranges.
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStart(),
                (SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance())) ? this.GetSyncSourceRange().Resolution : this.GetSyncStartRange().Resolution);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncStop">SmuVSweepIntrinsic.GetSyncStop</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncStop(),
                (SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance())) ? this.GetSyncSourceRange().Resolution : this.GetSyncStopRange().Resolution);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncCompliance">SmuVSweepIntrinsic.GetSyncCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetSyncCompliance()
        {
            return (SetupIntrinsic.IsPwrCmpOff(this.SecureSyncPowerCompliance())) ?
                SyncTraits.CreateAutoRangingIsValue(this.SecureSyncCompliance()) :
                SetupIntrinsic.CreateQualifiedDouble(this.SecureSyncCompliance(), 0, false);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetSyncCompliance">SmuVSweepIntrinsic.SetSyncCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override void SetSyncCompliance(R::IQualifiedDouble value)
        {
            // A null value stores the current synchronized compliance, or its fallback, after
            // verification.
            wsv.Compliance = this.VerifySyncCompliance(value == null ? this.SecureSyncCompliance() : value.Value);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncPowerCompliance">SmuVSweepIntrinsic.GetSyncPowerCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override R::IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, this.SecureSyncPowerCompliance());
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.SetSyncPowerCompliance">SmuVSweepIntrinsic.SetSyncPowerCompliance</see> method.</para>
        /// </summary>
        /// 
        protected override void SetSyncPowerCompliance(R::IQualifiedDouble value)
        {
            // A null value stores the current synchronized power compliance, or its fallback,
            // after verification.
            wsv.PowerCompliance = this.VerifySyncPowerCompliance(value == null ? this.SecureSyncPowerCompliance() : value.Value);
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimRangingValue">SmuVSweepIntrinsic.GetPrimRangingValue</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRanging GetPrimRangingValue()
        {
            return wv.Ranging;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimStartValue">SmuVSweepIntrinsic.GetPrimStartValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetPrimStartValue()
        {
            return wv.Start;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimStopValue">SmuVSweepIntrinsic.GetPrimStopValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetPrimStopValue()
        {
            return wv.Stop;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimComplianceValue">SmuVSweepIntrinsic.GetPrimComplianceValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetPrimComplianceValue()
        {
            return wv.Compliance;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetPrimPowerComplianceValue">SmuVSweepIntrinsic.GetPrimPowerComplianceValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetPrimPowerComplianceValue()
        {
            return wv.PowerCompliance;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncRangingValue">SmuVSweepIntrinsic.GetSyncRangingValue</see> method.</para>
        /// </summary>
        /// 
        protected override I::SmuVsRanging GetSyncRangingValue()
        {
            return wsv.Ranging;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncStartValue">SmuVSweepIntrinsic.GetSyncStartValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetSyncStartValue()
        {
            return wsv.Start;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncStopValue">SmuVSweepIntrinsic.GetSyncStopValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetSyncStopValue()
        {
            return wsv.Stop;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncComplianceValue">SmuVSweepIntrinsic.GetSyncComplianceValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetSyncComplianceValue()
        {
            return wsv.Compliance;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.GetSyncPowerComplianceValue">SmuVSweepIntrinsic.GetSyncPowerComplianceValue</see> method.</para>
        /// </summary>
        /// 
        protected override double GetSyncPowerComplianceValue()
        {
            return wsv.PowerCompliance;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.CreatePrimLeadBias">SmuVSweepIntrinsic.CreatePrimLeadBias</see> method.</para>
        /// </summary>
        /// 
        protected override SmuVBiasIntrinsic CreatePrimLeadBias()
        {
            // The lead bias holds the primary SMU at the sweep start value.
            SmuVStepBiasIntrinsic iVBias = new SmuVStepBiasIntrinsic(this.PrimSmu);
            iVBias.Source = this.GetPrimStart();
            // The bias compliance is derived from the source, the compliance and the power
            // compliance together.
            iVBias.Compliance = SetupIntrinsic.PredicateCompliance(iVBias.Source, this.GetPrimCompliance(), this.GetPrimPowerCompliance());

            return iVBias;
        }

        /// <summary>
        /// <para>See inherited <see cref="M:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.CreateSyncLeadBias">SmuVSweepIntrinsic.CreateSyncLeadBias</see> method.</para>
        /// </summary>
        /// 
        protected override SmuVBiasIntrinsic CreateSyncLeadBias()
        {
            // Same as the primary lead bias, built for the synchronized SMU at its start value.
            SmuVStepBiasIntrinsic iVBias = new SmuVStepBiasIntrinsic(this.SyncSmu);
            iVBias.Source = this.GetSyncStart();
            iVBias.Compliance = SetupIntrinsic.PredicateCompliance(iVBias.Source, this.GetSyncCompliance(), this.GetSyncPowerCompliance());

            return iVBias;
        }

        // Private internal methods

        private void SetSyncStart(R::IQualifiedDouble value)
        {
            wsv.Start = (value == null) ? this.SecureSyncStart() : value.Value;
        }

        private void SetSyncStop(R::IQualifiedDouble value)
        {
            wsv.Stop = (value == null) ? this.SecureSyncStop() : value.Value;
        }

        private I::SmuVsRange GetPrimSourceRange()
        {
            try
            {
                // The source range must cover the larger magnitude of start and stop. If the
                // lookup fails, auto ranging is returned instead.
                return this.PrimTraits.GetVsRange(wv.Ranging, System.Math.Max(System.Math.Abs(this.SecurePrimStart()), System.Math.Abs(this.SecurePrimStop())));
            }
            catch
            {
                return this.PrimTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private I::SmuVsRange GetPrimStartRange()
        {
            try
            {
                // The range is looked up for the start value alone and is used for its resolution
                // when power compliance is on.
                return this.PrimTraits.GetVsRange(wv.Ranging, this.SecurePrimStart());
            }
            catch
            {
                return this.PrimTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private I::SmuVsRange GetPrimStopRange()
        {
            try
            {
                return this.PrimTraits.GetVsRange(wv.Ranging, this.SecurePrimStop());
            }
            catch
            {
                return this.PrimTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.PrimTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private I::SmuVsRange GetSyncSourceRange()
        {
            try
            {
                // Same rule as the primary source range, using the synchronized ranging and
                // endpoints.
                return this.SyncTraits.GetVsRange(wsv.Ranging, System.Math.Max(System.Math.Abs(this.SecureSyncStart()), System.Math.Abs(this.SecureSyncStop())));
            }
            catch
            {
                return this.SyncTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private I::SmuVsRange GetSyncStartRange()
        {
            try
            {
                return this.SyncTraits.GetVsRange(wsv.Ranging, this.SecureSyncStart());
            }
            catch
            {
                return this.SyncTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private I::SmuVsRange GetSyncStopRange()
        {
            try
            {
                return this.SyncTraits.GetVsRange(wsv.Ranging, this.SecureSyncStop());
            }
            catch
            {
                return this.SyncTraits.GetVsRange(I::SmuVsRanging.VsAuto, this.SyncTraits.GetMaxVsFor(0)); // critical rule: If ranging shifts, then set auto.
            }
        }

        private void RecalcStep()
        {
            // Only an exponential scale ties the step count to the endpoints. With a linear scale,
            // the step set by the user is kept.
            ExponentialSeries expo = this.scale as ExponentialSeries;

            if (expo != null)
            {
                // The resolved endpoints are used, so a NaN start or stop still yields a sample
                // count from the fallbacks.
                wv.Step = expo.CalcSampleCount(this.SecurePrimStart(), this.SecurePrimStop());
            }
        }

        private double SecurePrimStart()
        {
            return this.SecurePrimSource(wv.Start, Default.Start);
        }

        private double SecurePrimStop()
        {
            return this.SecurePrimSource(wv.Stop, Default.Stop);
        }

        private double SecurePrimCompliance()
        {
            return this.SecurePrimCompliance(wv.Compliance, Default.Compliance);
        }

        private double SecurePrimPowerCompliance()
        {
            return this.SecurePrimPowerCompliance(wv.PowerCompliance, Default.PowerCompliance);
        }

        private double SecureSyncStart()
        {
            return this.SecureSyncSource(wsv.Start, Default.Start);
        }

        private double SecureSyncStop()
        {
            return this.SecureSyncSource(wsv.Stop, Default.Stop);
        }

        private double SecureSyncCompliance()
        {
            return this.SecureSyncCompliance(wsv.Compliance, Default.Compliance);
        }

        private double SecureSyncPowerCompliance()
        {
            return this.SecureSyncPowerCompliance(wsv.PowerCompliance, Default.PowerCompliance);
        }

        /// <summary>
        /// A NaN value means unset. The result is then AbsMin of GetMaxVsFor(0) and the fallback,
        /// and the field itself stays NaN.
        /// </summary>
        private double SecurePrimSource(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxVsFor(0), fallback);
            }
        }

        /// <summary>
        /// Same fallback rule, with the current limit from GetMaxIsFor(0).
        /// </summary>
        private double SecurePrimCompliance(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.PrimTraits.GetMaxIsFor(0), fallback);
            }
        }

        /// <summary>
        /// Same fallback rule, with the channel's MaxPower.
        /// </summary>
        private double SecurePrimPowerCompliance(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.PrimTraits.MaxPower, fallback);
            }
        }

        /// <summary>
        /// Same fallback rule for the synchronized source, with the synchronized traits.
        /// </summary>
        private double SecureSyncSource(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxVsFor(0), fallback);
            }
        }

        private double SecureSyncCompliance(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.SyncTraits.GetMaxIsFor(0), fallback);
            }
        }

        private double SecureSyncPowerCompliance(double value, double fallback)
        {
            if (!(double.IsNaN(value)))
            {
                return value;
            }
            else
            {
                return SetupIntrinsic.AbsMin(this.SyncTraits.MaxPower, fallback);
            }
        }

        private double VerifyPrimSource(double value) // throws RS::SmuVSrcOutOfRangeException
        {
            // In staircased SMU sweep, source value of polarity is not taken into account
            // to calculate max range.

            var max = this.PrimTraits.GetMaxVsFor(0);

            // Math.Abs(NaN) > max is false, so NaN passes unchanged and still means unset. Both
            // polarities are held to the single bound from GetMaxVsFor(0).
            if (System.Math.Abs(value) > max)
            {
                throw new RS::SmuVSrcOutOfRangeException(this.PrimTraits.Qualifier.Name, max);
            }

            return value;
        }

        private double VerifyPrimCompliance(double value) // throws RS::SmuICmpOutOfRangeException
        {
            // In staircased SMU sweep, source value of polarity is not taken into account
            // to calculate max range.

            var max = this.PrimTraits.GetMaxIsFor(0);

            // Same rule as the source check, with the bound from GetMaxIsFor(0). NaN passes
            // unchanged.
            if (System.Math.Abs(value) > max)
            {
                throw new RS::SmuICmpOutOfRangeException(this.PrimTraits.Qualifier.Name, max);
            }

            return value;
        }

        private double VerifyPrimPowerCompliance(double value) // throws RS::SmuPwrOutOfRangeException
        {
            // The power compliance check is shared with the other setup primitives.
            return SetupIntrinsic.VerifyPowerCompliance(this.PrimTraits, value);
        }

        private double VerifySyncSource(double value) // throws RS::SmuVSrcOutOfRangeException
        {
            // In staircased SMU sweep, source value of polarity is not taken into account
            // to calculate max range.

            var max = this.SyncTraits.GetMaxVsFor(0);

            if (System.Math.Abs(value) > max)
            {
                throw new RS::SmuVSrcOutOfRangeException(this.SyncTraits.Qualifier.Name, max);
            }

            return value;
        }

        private double VerifySyncCompliance(double value) // throws RS::SmuICmpOutOfRangeException
        {
            // In staircased SMU sweep, source value of polarity is not taken into account
            // to calculate max range.

            var max = this.SyncTraits.GetMaxIsFor(0);

            if (System.Math.Abs(value) > max)
            {
                throw new RS::SmuICmpOutOfRangeException(this.SyncTraits.Qualifier.Name, max);
            }

            return value;
        }

        private double VerifySyncPowerCompliance(double value) // throws RS::SmuPwrOutOfRangeException
        {
            return SetupIntrinsic.VerifyPowerCompliance(this.SyncTraits, value);
        }

        private void AssertPrimPowerInRange() // throws RS::SmuICmpOutOfPowerRangeException
        {
            // Only a positive power compliance skips the check. Zero, a negative value or NaN all
            // fall through to the current limit test.
            if (wv.PowerCompliance > 0)
            {
                return; // just returns for the power compliance being turned on.
            }

            // The allowed compliance is the smaller of the current limits at the start and stop
            // voltages, so it holds at every step of the staircase. With limits of 0.1 at start
            // and 0.02 at stop, a compliance of 0.05 throws.
            double maxWv = System.Math.Min(this.PrimTraits.GetMaxIsFor(wv.Start), this.PrimTraits.GetMaxIsFor(wv.Stop));

            if (System.Math.Abs(wv.Compliance) > maxWv)
            {
                throw new RS::SmuICmpOutOfPowerRangeException(this.PrimTraits.Qualifier.Name, maxWv);
            }
        }

        private void AssertSyncPowerInRange() // throws RS::SmuICmpOutOfPowerRangeException
        {
            if (wsv.PowerCompliance > 0)
            {
                return; // just returns for the power compliance being turned on.
            }

            // Same rule as the primary check, using the synchronized endpoints and current limits.
            double maxWsv = System.Math.Min(this.SyncTraits.GetMaxIsFor(wsv.Start), this.SyncTraits.GetMaxIsFor(wsv.Stop));

            if (System.Math.Abs(wsv.Compliance) > maxWsv)
            {
                throw new RS::SmuICmpOutOfPowerRangeException(this.SyncTraits.Qualifier.Name, maxWsv);
            }
        }

        private void AssertLogSweepPolarityConsistency() // throws RS::SmuLogSweepPolarityException
        {
            if (!(wv.Mode is I::LogSweepMode))
            {
                return;
            }

            // A log sweep needs both endpoints nonzero and of the same sign. A product of zero or
            // below covers a zero endpoint as well as a sign change: -1 to 2 gives -2 and throws,
            // and 0.1 to 0 gives 0 and throws. A NaN endpoint makes the comparison false, so it
            // passes.
            if (wv.Start * wv.Stop <= 0)
            {
                throw new RS::SmuLogSweepPolarityException();
            }

            // The synchronized endpoints are checked only when the synchronized SMU has a channel.
            if (this.SyncSmu.Channel.Equals(I::Channel.Null))
            {
                return;
            }

            if (wsv.Start * wsv.Stop <= 0)
            {
                throw new RS::SmuLogSweepPolarityException();
            }
        }

        private I::Wv FixWv() // throws RS::SmuVSrcOutOfRangeException
        {
            // FixWv writes the channel and the resolved fallbacks back into wv. After any call,
            // NaN no longer marks these fields as unset, so reading WvIO or calling ToCommands
            // changes the object's state.
            wv.Channel = this.PrimSmu.Channel;
            wv.Start = this.SecurePrimStart();
            wv.Stop = this.SecurePrimStop();
            wv.Compliance = this.SecurePrimCompliance();
            wv.PowerCompliance = this.SecurePrimPowerCompliance();

            return wv;
        }

        private I::Wsv FixWsv() // throws RS::SmuVSrcOutOfRangeException
        {
            // Runs even when the synchronized SMU has no channel, so wsv always ends up with
            // concrete values and the channel of SyncSmu.
            wsv.Channel = this.SyncSmu.Channel;
            wsv.Start = this.SecureSyncStart();
            wsv.Stop = this.SecureSyncStop();
            wsv.Compliance = this.SecureSyncCompliance();
            wsv.PowerCompliance = this.SecureSyncPowerCompliance();

            return wsv;
        }

        // Inner classes

        /// <summary>
        /// <para>Represents the class that encapsulates the factory defaults of <see cref="SmuVStaircaseSweepIntrinsic">SmuVStaircaseSweepIntrinsic</see>.</para>
        /// </summary>
        /// 
        public new class Default : SmuVSweepIntrinsic.Default
        {
            /// <summary>
            /// <para>Represents the factory default of <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.Mode">Mode</see> which is <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SweepMode.LinearSingle">SweepMode.LinearSingle</see>.</para>
            /// </summary>
            /// 
            public static readonly new I::SweepMode Mode = I::SweepMode.LinearSingle;

            /// <summary>
            /// <para>Represents the factory default of <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SmuVSweepIntrinsic.Scale">Scale</see> which is <see cref="P:Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SweepScale.Linear">SweepScale.Linear</see>.</para>
            /// </summary>
            /// 
            public static readonly new Series Scale = SweepScale.Linear;
        }
    }
}
