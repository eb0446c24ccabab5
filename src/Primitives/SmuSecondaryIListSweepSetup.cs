/*
 * Configures a secondary SMU that steps through a list of current source values, pairing the list
 * with a voltage compliance and a power compliance. A bias intrinsic turns each step into an
 * instrument command. The constructors and SetSources seed or replace the list, and Inspect and
 * SetUp run every list value through the intrinsic so it can check range and compliance. SetUp
 * also resets any associated bias setup to the first value. Step writes the indexed value into the
 * intrinsic, reapplies both compliances and queues the command unless the descriptor's qualifier
 * is a NullSmuQualifier.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    using System;
    using System.Xml.Serialization;

    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    using Agilent.B1500.DataModels;
    using ME = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;

    [XmlRoot("SmuSecondaryIListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSecondaryIListSweepSetup : SmuSecondaryListSweepSetup,
        ISmuSecondaryIListSweepSetup
    {
        private ME smuDscr;
        /// <summary>
        /// Current source values, used in order by Step; the constructors fill it by copying
        /// element by element.
        /// </summary>
        private double[] sources;
        /// <summary>
        /// Requested voltage compliance value only; GetCompliance combines it with the qualifier of
        /// the intrinsic's current compliance.
        /// </summary>
        private double compliance;
        /// <summary>
        /// Power compliance value, reset to 0.0 when SetPowerCompliance receives null.
        /// </summary>
        private double powerCompliance;
        /// <summary>
        /// Either a step-bias or a pulse-channel-bias intrinsic; SetPulsed swaps between the two
        /// forms.
        /// </summary>
        private SmuIBiasIntrinsic intrinsic;

        /// <summary>
        /// Optional bias setup linked through Associate; only FixUpBias reads it, and copies start
        /// without one.
        /// </summary>
        private SmuIBiasSetup bias;

        public class Default {
            public const double Compliance = 2.0;
            public const double PowerCompliance = 0.0;
            public static readonly double[] Sources = { 0.0 };
        }

        /// <summary>
        /// Parameterless constructor, as XmlSerializer requires, binding to a NullSetupContext and
        /// a virtual SMU descriptor.
        /// </summary>
        public SmuSecondaryIListSweepSetup()
            : this(new NullSetupContext(), ME.CreateVirtual()) { }

        public SmuSecondaryIListSweepSetup(ISetupContext context, ME smuDscr)
            : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);

            // Copy the default list rather than keep a reference, because the static array is
            // shared by every instance.
            sources = new double[Default.Sources.Length];
            Default.Sources.CopyTo(sources, 0);
            this.compliance = Default.Compliance;
            this.powerCompliance = Default.PowerCompliance;
            // New setups start unpulsed, with a step-bias intrinsic.
            intrinsic = new SmuIStepBiasIntrinsic();
            intrinsic.Smu = SecureSmu(this.smuDscr);
            bias = null;
        }

        /// <summary>
        /// Copy constructor: the descriptor and intrinsic are cloned and the list is copied, but
        /// the bias association is dropped, so a copy must be associated again.
        /// </summary>
        protected SmuSecondaryIListSweepSetup(SmuSecondaryIListSweepSetup x)
            : base(x)
        {
            smuDscr = x.smuDscr.Clone();
            sources = new double[x.sources.Length];
            x.sources.CopyTo(sources, 0);
            this.compliance = x.compliance;
            this.powerCompliance = x.powerCompliance;
            this.intrinsic = (SmuIBiasIntrinsic) x.intrinsic.Clone();
            bias = null;
        }

        [XmlIgnore]
        public override bool Pulsed {
            get { return IsPulsed(); }
            set { SetPulsed(value); }
        }

        [XmlIgnore]
        public override string DatumName {
            get { return SmuDscr.IName; }
        }

        [XmlIgnore]
        public override QualifiedDoubleTable Sources {
            get { return GetSources(); }
            set { SetSources(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Compliance {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] Compliances {
            // A current source is limited in voltage, so the typical voltage compliances are
            // offered.
            get { return intrinsic.Traits.GetTypicalVCompliances(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble PowerCompliance {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances {
            get { return intrinsic.Traits.GetTypicalPowerCompliances(); }
        }

        [XmlIgnore]
        public override int Count {
            get { return sources.Length; }
        }

        public override object Clone()
        {
            return new SmuSecondaryIListSweepSetup(this);
        }

        public override void Inspect()
        {
            InspectIntrinsic();
        }

        /// <summary>
        /// Adds the current-source datum and then the voltage-compliance datum. If only the second
        /// clashes, the exception is thrown after the first has already been added.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor iSrcDatum = CreateISrcDatum();
            if (0 <= collection.IndexOf(iSrcDatum))
                throw new DuplicateDataNameException(iSrcDatum.Name);
            collection.Add(iSrcDatum);

            DatumDescriptor vCmpDatum = CreateVCmpDatum();
            if (0 <= collection.IndexOf(vCmpDatum))
                throw new DuplicateDataNameException(vCmpDatum.Name);
            collection.Add(vCmpDatum);
        }

        public override SmuSourceDataGenerator SelectDatum(
            DatumDescriptorSet selection,
            int sampleCountPerStep)
        {
            Throw.ForNull(selection);

            // A descriptor built from DatumName alone serves as the lookup key; null is returned
            // when this datum is not selected.
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            return 0 <= index ? CreateDataGenerator(selection[index], sampleCountPerStep) : null;
        }

        public override void Preset(ISetupContext context)
        {
            // The base preset runs first, then the SMU is secured again for the intrinsic.
            base.Preset(context);

            Preset();
        }

        public bool Associate(SmuIPulseChannelSetup setup)
        {
            Throw.ForNull(setup);

            ISmuIPulseIntrinsic pulseIntrinsic = intrinsic as ISmuIPulseIntrinsic;
            // Linking happens only for a pulse-capable intrinsic on the same SMU descriptor;
            // otherwise setup is left untouched and false is returned.
            if (null == pulseIntrinsic || !setup.SmuDscr.Equals(smuDscr))
                return false;

            setup.Associate(pulseIntrinsic);
            return true;
        }

        public void Associate(SmuIBiasSetup bias)
        {
            this.bias = bias;
        }

        public override void SetUp()
        {
            InspectIntrinsic();
            FixUpBias();
        }

        public override void Step(int index)
        {
            // The index wraps around the list, e.g. with 3 values index 4 uses sources[1]. The
            // source is cloned to keep its qualifier and is assigned back through the setter.
            IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;
            AdjustIntrinsicCompliance();

            // For a null qualifier the intrinsic state is still updated, but no command is queued.
            if (!(smuDscr.Qualifier is ServiceInterface.NullSmuQualifier))
                Context.Cuio.Enqueue(intrinsic.ToCommand());
        }

        /// <summary>
        /// Returns the next output order: a pulse-channel intrinsic uses one slot, e.g. 2 is passed
        /// to ToCommand and 3 is returned. Other intrinsics return the order unchanged. The
        /// increment happens even when no command is queued.
        /// </summary>
        public override int Step(int index, int outputOrder)
        {
            IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;
            AdjustIntrinsicCompliance();

            SmuIPulseChannelBiasIntrinsic smuIBiasIntrinsic = intrinsic as SmuIPulseChannelBiasIntrinsic;
            if (null != smuIBiasIntrinsic) {
                if (!(smuDscr.Qualifier is ServiceInterface.NullSmuQualifier))
                    Context.Cuio.Enqueue(smuIBiasIntrinsic.ToCommand(outputOrder));
                ++outputOrder;
            } else if (!(smuDscr.Qualifier is ServiceInterface.NullSmuQualifier)) {
                Context.Cuio.Enqueue(intrinsic.ToCommand());
            }
            return outputOrder;
        }

        private void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        /// <summary>
        /// Sets the intrinsic source to the list peak from GetPeak so that its range covers the
        /// list; a SetupException leaves the previous source in place.
        /// </summary>
        private void MaximizeIntrinsicSource()
        {
            // NOTE: Do it regardless of type of sweep to ensure proper range for secondary SMU
            try {
                IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
                source.Value = GetPeak(sources);
                intrinsic.Source = source;
            }
            catch (SetupException) {
            }
        }

        private bool IsPulsed()
        {
            return intrinsic is SmuIPulseChannelBiasIntrinsic;
        }

        private void SetPulsed(bool pulsed)
        {
            // Does nothing when already in the requested form; otherwise builds the new form from
            // the current intrinsic.
            if (pulsed) {
                if (!(intrinsic is SmuIPulseChannelBiasIntrinsic))
                    intrinsic = new SmuIPulseChannelBiasIntrinsic(intrinsic);
            } else {
                if (intrinsic is SmuIPulseChannelBiasIntrinsic)
                    intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
            }
        }

        protected override ME GetSmuDscr()
        {
            return smuDscr;
        }

        protected override void SetSmuDscr(ME value)
        {
            // Stores the descriptor first, then secures the SMU for the intrinsic with it.
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        private QualifiedDoubleTable GetSources()
        {
            return new QualifiedDoubleTable(
                Clone(sources),
                GetSourceQualifier());
        }

        private void SetSources(QualifiedDoubleTable value)
        {
            // A null table resets the list to a single 0.0.
            double[] source = Default.Sources;

            if (null != value) {
                // The table depth must be between 1 and MaxCount; only its first row becomes the
                // list.
                if (value.Depth < 1 || MaxCount < value.Depth)
                    throw new ServiceInterface.IvListSweepSecondaryListLengthOutOfRangeException(value.Depth, 1, MaxCount);
                source = value[0];
            }
            // The field is assigned only after VerifySource returns, so a value it rejects leaves
            // the old list in place.
            sources = VerifySource(Clone(source));
            MaximizeIntrinsicSource();
        }

        private IQualifiedDouble GetStart()
        {
            // Sets the first list value on the object returned by intrinsic.Source, which
            // FixUpBias assigns back.
            IQualifiedDouble start = intrinsic.Source;
            start.Value = sources[0];
            return start;
        }

        private IQualifiedDouble GetCompliance()
        {
            // Built on each call from the intrinsic's compliance qualifier and the stored value,
            // so the requested value is reapplied whatever the intrinsic currently holds.
            IQualifiedDouble cmp = (IQualifiedDouble) intrinsic.Compliance.Clone();
            cmp.Value = compliance;
            return cmp;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            // The intrinsic setter runs first; if it throws, the stored value is not changed.
            this.compliance = (intrinsic.Compliance = value).Value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(
                intrinsic.Smu,
                powerCompliance);
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            // Null clears the power compliance to 0.0; other values are checked against the
            // intrinsic's traits.
            powerCompliance = null == value ? 0.0 : SetupIntrinsic.VerifyPwrCmp(intrinsic.Traits, value.Value);
        }

        private IQualifiedDouble GetSourceQualifier()
        {
            // Auto-ranging yields an auto-ranging qualifier; otherwise the resolution comes from
            // the range chosen for the list peak.
            return intrinsic.Ranging is Intrinsics.SmuIsAutoRanging ?
                intrinsic.Traits.CreateAutoRangingIsValue(0.0) :
                CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
        }

        private Intrinsics.SmuIsRange GetSourceRange()
        {
            try {
                double peak = GetPeak(sources);

                SmuIPulseChannelBiasIntrinsic smuIPulseBiasIntrinsic = intrinsic as SmuIPulseChannelBiasIntrinsic;
                // For a pulsed intrinsic the pulse base magnitude also counts, e.g. a peak of 1e-3
                // and a base of -2e-3 give 2e-3.
                if (null != smuIPulseBiasIntrinsic)
                    peak = Math.Max(peak, Math.Abs(smuIPulseBiasIntrinsic.PulseBase.Value));

                return intrinsic.Traits.GetIsRange(intrinsic.Ranging, peak);
            }
            catch {
                // Any failure falls back to the auto-ranging range for the traits'
                // GetMaxIsFor(0.0).
                return intrinsic.Traits.GetIsRange(Intrinsics.SmuIsRanging.IsAuto, intrinsic.Traits.GetMaxIsFor(0.0));
            }
        }

        /// <summary>
        /// Assigns every value to a cloned intrinsic so that rejections surface without touching
        /// the live one. The qualifier reflects the current list's range, not the new one. The
        /// input is returned unchanged.
        /// </summary>
        private double[] VerifySource(double[] source)
        {
            SmuIBiasIntrinsic shadow = (SmuIBiasIntrinsic) intrinsic.Clone();

            IQualifiedDouble sourceQualifier = GetSourceQualifier();
            for (int index = 0; index < source.Length; ++index) {
                sourceQualifier.Value = source[index];
                shadow.Source = sourceQualifier;
            }

            return source;
        }

        private DatumDescriptor CreateISrcDatum()
        {
            return new DatumDescriptor(
                DatumName,
                null,
                PhysicalUnit.Current,
                CreateRange(sources));
        }

        private DatumDescriptor CreateVCmpDatum()
        {
            // The range is symmetric about zero, e.g. a compliance of -2 gives -2 to 2.
            QualifiedDoubleRange datumRange = new QualifiedDoubleRange();
            double extreme = Math.Abs(compliance);
            datumRange.MinValue.Value = -extreme;
            datumRange.MaxValue.Value = extreme;

            return new DatumDescriptor(
                SmuDscr.VName,
                null,
                PhysicalUnit.Voltage,
                datumRange);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            return new SmuIListStepDataGenerator(datum,
                intrinsic.Smu.Traits, intrinsic.CreateRangePredicate(),
                sources, sampleCountPerStep);
        }

        /// <summary>
        /// Each value is applied with its compliances and then inspected, which leaves the
        /// intrinsic holding the last list value.
        /// </summary>
        private void InspectIntrinsic()
        {
            IQualifiedDouble source = GetSourceQualifier();

            for (int index = 0; index < sources.Length; ++index) {
                source.Value = sources[index];
                intrinsic.Source = source;
                AdjustIntrinsicCompliance();

                intrinsic.Inspect();
            }
        }

        private void AdjustIntrinsicCompliance()
        {
            intrinsic.Compliance = GetCompliance();
            intrinsic.ConformToPowerCompliance(GetPowerCompliance());
        }

        private void FixUpBias()
        {
            // Without an associated bias there is nothing to reset.
            if (null == bias)
                return;

            intrinsic.Source = GetStart();
            intrinsic.Compliance = GetCompliance();
            // The bias is reset to a lead bias taken from the start value and compliance, then
            // conformed to the power compliance.
            bias.Reset(intrinsic.CreateLeadBias().ConformToPowerCompliance(GetPowerCompliance()));
        }
    }
}
