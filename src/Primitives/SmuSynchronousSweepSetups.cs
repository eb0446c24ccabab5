/*
 * Describes two SMU synchronous-sweep primitives, one sourcing current and one sourcing voltage.
 * Each pairs an SmuDescriptor with a sweep intrinsic that holds the sweep settings. Every public
 * setting (offset, ratio, compliance, power compliance, start, stop) is forwarded to the intrinsic
 * through its synchronous-sweep interface, while the lists of typical values come from the
 * intrinsic's SyncTraits. Whenever the descriptor or intrinsic is replaced, the intrinsic's
 * SyncSmu is reassigned through SecureSmu so both refer to the same SMU. CollectData publishes a
 * source datum and a compliance datum; SelectDatum turns the selected source datum into a bias or
 * sweep data generator, and FixUpBias resets an optionally associated bias setup from the
 * intrinsic's lead bias.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    #region using...

    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Intrins = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Prims = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

    #endregion

    // Implements objects that describeSMU Sweep Bias Primitive.
    //
    // {V,I}Source by SMU synchronous sweep, such as triangle sweep.

    // ReSharper disable InconsistentNaming
    [XmlRoot("SmuSynchronousISweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSynchronousISweepSetup : SmuSynchronousSweepSetup, ISmuSynchronousISweepSetup
    {
        #region Fields

        private SmuDescriptor smuDscr;
        /// <summary>
        /// Holds every sweep setting; the private accessors cast it to ISmuSyncISweepIntrinsic, so
        /// it must implement that interface as well as derive from SmuISweepIntrinsic.
        /// </summary>
        private SmuISweepIntrinsic intrinsic;
        /// <summary>
        /// Optional bias setup that FixUpBias resets; null until Associate(SmuIBiasSetup) supplies
        /// one, and null in every copy.
        /// </summary>
        private SmuIBiasSetup bias;

        #endregion

        #region Constructor/destructor

        /// <summary>
        /// Public parameterless form, as XmlSerializer requires, built on a null context, a virtual
        /// descriptor and a current staircase intrinsic.
        /// </summary>
        public SmuSynchronousISweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual(),
                                                  new SmuIStaircaseSweepIntrinsic())
        {
        }

        public SmuSynchronousISweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuISweepIntrinsic intrinsic)
            : base(context)
        {
            // Both arguments must be non-null, and they are checked before the intrinsic is
            // touched.
            Throw.ForNullArgs(smuDscr, intrinsic);

            this.smuDscr = smuDscr;
            this.intrinsic = intrinsic;
            // Binds the intrinsic to this SMU through SecureSmu, so intrinsic and smuDscr refer to
            // the same unit from the start.
            this.intrinsic.SyncSmu = SecureSmu(this.smuDscr);
            this.bias = null;
        }

        /// <summary>
        /// ***** Do NOT fix up bias for copy constructor *****
        /// </summary>
        protected SmuSynchronousISweepSetup(SmuSynchronousISweepSetup x) : base(x)
        {
            // Stores the Clone results of descriptor and intrinsic rather than the original's
            // references; bias stays null, so FixUpBias on the copy does nothing until
            // Associate(SmuIBiasSetup) is called on it.
            this.smuDscr = x.smuDscr.Clone();
            this.intrinsic = x.intrinsic.Clone() as SmuISweepIntrinsic;
            this.bias = null;
        }

        #endregion

        #region ISmuSynchronousISweepSetup Members

        #region Properties

        /// <summary>
        /// True only when the current intrinsic is a SmuSyncIPulseSweepIntrinsic; it changes
        /// whenever Associate swaps the intrinsic.
        /// </summary>
        [XmlIgnore]
        public bool Pulsed
        {
            get { return intrinsic is SmuSyncIPulseSweepIntrinsic; }
        }
        
        #endregion

        #region Methods

        #endregion

        #endregion

        #region ISmuSynchronousSweepSetup Members

        #region Properties

        /// <summary>
        /// Current-source setup, so the swept datum carries the SMU's current name; SelectDatum and
        /// CreateISrcDatum both depend on this name.
        /// </summary>
        [XmlIgnore]
        public override string DatumName
        {
            get { return SmuDscr.IName; }
        }

        /// <summary>
        /// Reads and writes go straight to the intrinsic; nothing is cached in this object.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Offset
        {
            get { return GetOffset(); }
            set { SetOffset(value); }
        }

        /// <summary>
        /// Choices offered for Offset: typical current-source values from the intrinsic's
        /// SyncTraits.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] Offsets
        {
            get { return intrinsic.SyncTraits.GetTypicalISources(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Ratio
        {
            get { return GetRatio(); }
            set { SetRatio(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        /// <summary>
        /// Compliance here is a voltage limit, which matches the voltage datum built by
        /// CreateVCmpDatum.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get { return intrinsic.SyncTraits.GetTypicalVCompliances(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            get { return intrinsic.SyncTraits.GetTypicalPowerCompliances(); }
        }

        /// <summary>
        /// No setter; this class only exposes the intrinsic's start value for reading.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Start
        {
            get { return GetStart(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Stop
        {
            get { return GetStop(); }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Goes through the protected copy constructor, so the clone holds its own descriptor and
        /// intrinsic and has no associated bias.
        /// </summary>
        public override object Clone()
        {
            return new SmuSynchronousISweepSetup(this);
        }

        #endregion

        #endregion

        #region ISmuSynchronousSweepSetup Members

        #region Methods

        /// <summary>
        /// Swaps in a new intrinsic and reapplies SyncSmu from the current smuDscr; the replaced
        /// intrinsic is not altered, and FixUpBias is not run here.
        /// </summary>
        public void Associate(SmuISweepIntrinsic intrinsic)
        {
            Throw.ForNull(intrinsic);

            this.intrinsic = intrinsic;
            this.intrinsic.SyncSmu = SecureSmu(smuDscr);
        }

        #endregion

        #endregion

        #region ICollectData Members

        #region Methods

        /// <summary>
        /// Adds two descriptors in order: the current-source datum ranging from Start to Stop, then
        /// the voltage-compliance datum. A name already present throws DuplicateDataNameException;
        /// if only the second clashes, the first has already been added and remains in the
        /// collection.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor datum;

            datum = CreateISrcDatum();
            if (collection.IndexOf(datum) >= 0)
            {
                throw new DuplicateDataNameException(datum.Name);
            }
            collection.Add(datum);

            datum = CreateVCmpDatum();
            if (collection.IndexOf(datum) >= 0)
            {
                throw new DuplicateDataNameException(datum.Name);
            }
            collection.Add(datum);
        }

        #endregion

        #endregion

        #region ISelectDatum Members

        #region Methods

        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);
            // Searches for a match to a descriptor built from DatumName alone; the matched entry
            // from selection, not this probe, goes to the generator. Returns null when this
            // setup's datum was not selected.
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return CreateDataGenerator(selection[index]);
            }
            return null;
        }

        #endregion

        #endregion

        #region Friend Members

        #region Methods

        /// <summary>
        /// Null is accepted and turns FixUpBias into a no-op.
        /// </summary>
        public void Associate(SmuIBiasSetup bias)
        {
            this.bias = bias;
        }

        #endregion

        #endregion

        #region Protected Members

        #region Methods

        /// <summary>
        /// With no bias associated there is nothing to update; otherwise the bias is reset from the
        /// intrinsic's CreateLeadBias result.
        /// </summary>
        protected override void FixUpBias()
        {
            if (bias == null)
            {
                return;
            }
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            bias.Reset(receptor.CreateLeadBias());
        }
        
        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        // setting property value to this.intrinsic is not allowed.
        // since some fixup is required.
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // The assignment stores value in smuDscr first and then passes it to SecureSmu, so the
            // field and intrinsic.SyncSmu change together.
            intrinsic.SyncSmu = SecureSmu(smuDscr = value);
        }
        
        #endregion

        #endregion

        #region Private Members

        #region Methods

        /// <summary>
        /// Each private accessor below casts intrinsic to ISmuSyncISweepIntrinsic and forwards a
        /// single property.
        /// </summary>
        private IQualifiedDouble GetOffset()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.Offset;
        }

        private void SetOffset(IQualifiedDouble value)
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            receptor.Offset = value;
        }

        private IQualifiedDouble GetRatio()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.Ratio;
        }

        private void SetRatio(IQualifiedDouble value)
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            receptor.Ratio = value;
        }

        private IQualifiedDouble GetCompliance()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.Compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            receptor.Compliance = value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.PowerCompliance;
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            receptor.PowerCompliance = value;
        }

        private IQualifiedDouble GetStart()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.Start;
        }

        private IQualifiedDouble GetStop()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            return receptor.Stop;
        }

        private DatumDescriptor CreateISrcDatum()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            // Start becomes the minimum and Stop the maximum as given, without reordering; for
            // example, Start 0 and Stop 1e-3 give a range of 0 to 1e-3.
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            range.MinValue.Value = receptor.Start.Value;
            range.MaxValue.Value = receptor.Stop.Value;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Current, range);
        }

        private DatumDescriptor CreateVCmpDatum()
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            // Compliance magnitude mirrored about zero: a compliance of either -2 or 2 gives a
            // range of -2 to 2.
            double compl = Math.Abs(receptor.Compliance.Value);
            range.MinValue.Value = -1 * compl;
            range.MaxValue.Value = compl;
            // Named by the SMU's voltage name, so it cannot be confused with the source datum's
            // current name unless the descriptor reuses one name.
            return new DatumDescriptor(SmuDscr.VName, null, PhysicalUnit.Voltage, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
        {
            ISmuSyncISweepIntrinsic receptor = intrinsic as ISmuSyncISweepIntrinsic;
            // Fewer than two steps means a single point or none, so a fixed-bias generator at
            // Start is used and Stop and Mode are ignored; Step 1 with Start 5e-3 yields a
            // constant 5e-3.
            if (intrinsic.Step < 2)
            {
                return new SmuIBiasDataGenerator(datum, intrinsic.SyncTraits,
                                                 receptor.CreateRangePredicate(),
                                                 receptor.Start.Value);
            }
            // The log flag comes from an is-test against LogSweepMode, and the double flag is set
            // for either linear or log double sweeps; for example, Step 11 in
            // LinearDoubleSweepMode gives isLogMode false and isDoubleMode true.
            bool isLogMode =
                intrinsic.Mode is Intrins.LogSweepMode;
            bool isDoubleMode =
                intrinsic.Mode is Intrins.LinearDoubleSweepMode ||
                intrinsic.Mode is Intrins.LogDoubleSweepMode;
            // The sweep generator receives the range predicate, both mode flags, Start, Stop and
            // Step, from which it produces the point values.
            return new SmuISweepDataGenerator(datum, intrinsic.SyncTraits,
                                              receptor.CreateRangePredicate(),
                                              isLogMode, isDoubleMode,
                                              receptor.Start.Value, receptor.Stop.Value,
                                              intrinsic.Step);
        }
        
        #endregion

        #endregion
    }

    // Implements objects that describeSMU Sweep Bias Primitive.
    //
    // {V,I}Source by SMU synchronous sweep, such as triangle sweep.

    // ReSharper disable InconsistentNaming
    [XmlRoot("SmuSynchronousVSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSynchronousVSweepSetup : SmuSynchronousSweepSetup, ISmuSynchronousVSweepSetup
    {
        #region Fields

        /// <summary>
        /// SMU descriptor, kept in step with intrinsic.SyncSmu exactly as in the current-source
        /// setup.
        /// </summary>
        private SmuDescriptor smuDscr;
        /// <summary>
        /// Sweep settings; the private accessors cast it to ISmuSyncVSweepIntrinsic, so it must
        /// implement that interface too.
        /// </summary>
        private SmuVSweepIntrinsic intrinsic;
        /// <summary>
        /// Optional voltage bias setup; null until Associate(SmuVBiasSetup) supplies one, and null
        /// in every copy.
        /// </summary>
        private SmuVBiasSetup bias;

        #endregion

        #region Constructor/destructor

        /// <summary>
        /// Public parameterless form for XmlSerializer, using a voltage staircase intrinsic.
        /// </summary>
        public SmuSynchronousVSweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual(),
                                                  new SmuVStaircaseSweepIntrinsic())
        {
        }

        public SmuSynchronousVSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuVSweepIntrinsic intrinsic)
            : base(context)
        {
            Throw.ForNullArgs(smuDscr, intrinsic);

            this.smuDscr = smuDscr;
            this.intrinsic = intrinsic;
            // Binds the new intrinsic to this SMU through SecureSmu before the object is used.
            this.intrinsic.SyncSmu = SecureSmu(this.smuDscr);
            this.bias = null;
        }

        /// <summary>
        /// ***** Do NOT fix up bias for copy constructor *****
        /// </summary>
        protected SmuSynchronousVSweepSetup(SmuSynchronousVSweepSetup x) : base(x)
        {
            // Stores Clone results of descriptor and intrinsic and drops the bias link, so
            // FixUpBias on the copy is a no-op until a bias is associated.
            this.smuDscr = x.smuDscr.Clone();
            this.intrinsic = x.intrinsic.Clone() as SmuVSweepIntrinsic;
            this.bias = null;
        }

        #endregion

        #region ISmuSynchronousVSweepSetup Members

        #region Properties

        /// <summary>
        /// True only when the current intrinsic is a SmuSyncVPulseSweepIntrinsic.
        /// </summary>
        [XmlIgnore]
        public bool Pulsed
        {
            get { return intrinsic is SmuSyncVPulseSweepIntrinsic; }
        }
        
        #endregion

        #region Methods

        #endregion

        #endregion


        #region ISmuSynchronousSweepSetup Members

        #region Properties

        /// <summary>
        /// Voltage-source setup, so the swept datum carries the SMU's voltage name.
        /// </summary>
        [XmlIgnore]
        public override string DatumName
        {
            get { return SmuDscr.VName; }
        }

        [XmlIgnore]
        public override IQualifiedDouble Offset
        {
            get { return GetOffset(); }
            set { SetOffset(value); }
        }

        /// <summary>
        /// Choices offered for Offset: typical voltage-source values from SyncTraits.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] Offsets
        {
            get { return intrinsic.SyncTraits.GetTypicalVSources(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Ratio
        {
            get { return GetRatio(); }
            set { SetRatio(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        /// <summary>
        /// Compliance here is a current limit, which matches the current datum built by
        /// CreateICmpDatum.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get { return intrinsic.SyncTraits.GetTypicalICompliances(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        /// <summary>
        /// Typical power-compliance values, taken from the same SyncTraits call the current-source
        /// setup uses.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            get { return intrinsic.SyncTraits.GetTypicalPowerCompliances(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Start
        {
            get { return GetStart(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Stop
        {
            get { return GetStop(); }
        }

        #endregion

        #region Methods

        #endregion

        #region ISetContext Members

        #region Methods

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copy made through the protected constructor, with no associated bias.
        /// </summary>
        public override object Clone()
        {
            return new SmuSynchronousVSweepSetup(this);
        }

        #endregion

        #endregion

        #endregion

        #region ISmuSynchronousSweepSetup Members

        #region Methods

        /// <summary>
        /// Replaces the intrinsic and rebinds its SyncSmu to the current smuDscr; FixUpBias is not
        /// triggered here.
        /// </summary>
        public void Associate(SmuVSweepIntrinsic intrinsic)
        {
            Throw.ForNull(intrinsic);

            this.intrinsic = intrinsic;
            this.intrinsic.SyncSmu = SecureSmu(smuDscr);
        }

        #endregion

        #endregion

        #region ICollectData Members

        #region Methods

        /// <summary>
        /// Adds the voltage-source datum and then the current-compliance datum; a clash on the
        /// second leaves the first already added.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor datum;

            datum = CreateVSrcDatum();
            if (collection.IndexOf(datum) >= 0)
            {
                throw new DuplicateDataNameException(datum.Name);
            }
            collection.Add(datum);

            datum = CreateICmpDatum();
            if (collection.IndexOf(datum) >= 0)
            {
                throw new DuplicateDataNameException(datum.Name);
            }
            collection.Add(datum);
        }

        #endregion

        #endregion

        #region ISelectDatum Members

        #region Properties

        /// <summary>
        /// Returns null when no entry matches a descriptor built from DatumName alone.
        /// </summary>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return CreateDataGenerator(selection[index]);
            }
            return null;
        }

        #endregion

        #endregion

        #region Friend Members

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// Null is accepted and disables FixUpBias.
        /// </summary>
        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
        }

        #endregion

        #endregion

        #region Protected Members

        #region Methods

        /// <summary>
        /// Skips the reset when no bias is associated; otherwise the bias is rebuilt from the
        /// intrinsic's lead bias.
        /// </summary>
        protected override void FixUpBias()
        {
            if (bias == null)
            {
                return;
            }
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            bias.Reset(receptor.CreateLeadBias());
        }
        
        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        // setting property value to this.intrinsic is not allowed.
        // since some fixup is required.
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // smuDscr is assigned first and the same value is passed to SecureSmu, so field and
            // SyncSmu stay matched.
            intrinsic.SyncSmu = SecureSmu(smuDscr = value);
        }
        
        #endregion

        #endregion

        #region Private Members

        #region Methods

        /// <summary>
        /// Each private accessor below casts intrinsic to ISmuSyncVSweepIntrinsic and forwards one
        /// property.
        /// </summary>
        private IQualifiedDouble GetOffset()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.Offset;
        }

        private void SetOffset(IQualifiedDouble value)
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            receptor.Offset = value;
        }

        private IQualifiedDouble GetRatio()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.Ratio;
        }

        private void SetRatio(IQualifiedDouble value)
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            receptor.Ratio = value;
        }

        private IQualifiedDouble GetCompliance()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.Compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            receptor.Compliance = value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.PowerCompliance;
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            receptor.PowerCompliance = value;
        }

        private IQualifiedDouble GetStart()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.Start;
        }

        private IQualifiedDouble GetStop()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            return receptor.Stop;
        }

        private DatumDescriptor CreateVSrcDatum()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            // Start and Stop are taken as minimum and maximum as given; Start -1 and Stop 1 give a
            // range of -1 to 1.
            range.MinValue.Value = receptor.Start.Value;
            range.MaxValue.Value = receptor.Stop.Value;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, range);
        }

        private DatumDescriptor CreateICmpDatum()
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            // A compliance of 0.1 or -0.1 gives a symmetric range of -0.1 to 0.1.
            double compl = Math.Abs(receptor.Compliance.Value);
            range.MinValue.Value = -1 * compl;
            range.MaxValue.Value = compl;
            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
        {
            ISmuSyncVSweepIntrinsic receptor = intrinsic as ISmuSyncVSweepIntrinsic;
            // With Step 0 or 1 a constant-bias generator at Start is used instead of a sweep.
            if (intrinsic.Step < 2)
            {
                return new SmuVBiasDataGenerator(datum, intrinsic.SyncTraits,
                                                 receptor.CreateRangePredicate(),
                                                 receptor.Start.Value);
            }
            // Same flag rules as the current-source setup: the log flag comes from an is-test
            // against LogSweepMode, and the double flag covers both double modes.
            bool isLogMode =
                intrinsic.Mode is Intrins.LogSweepMode;
            bool isDoubleMode =
                intrinsic.Mode is Intrins.LinearDoubleSweepMode ||
                intrinsic.Mode is Intrins.LogDoubleSweepMode;
            return new SmuVSweepDataGenerator(datum, intrinsic.SyncTraits,
                                              receptor.CreateRangePredicate(),
                                              isLogMode, isDoubleMode,
                                              receptor.Start.Value, receptor.Stop.Value,
                                              intrinsic.Step);
        }
        
        #endregion

        #endregion
    }
}
