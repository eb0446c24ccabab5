/*
 * Abstract base for the bias setup of one SMU. It holds the SMU descriptor and a
 * compliance-masking flag, and declares what concrete setups must supply: pulsing and sampling
 * flags, source, base and compliance values, data collection, and ordered set-up and wrap-up. The
 * descriptor is turned into an Smu through SecureSmu and handed to the subclass via SetSmu, both
 * when SmuDscr is assigned and on Preset. Reading Smu asks the subclass through GetSmu, so this
 * class never stores the resolved SMU itself.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

    [XmlRoot("SmuBiasSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuBiasSetup : Setup, ISmuBiasSetup
    {
        /// <summary>
        /// Uses a null context and a virtual descriptor so an instance can exist without a real
        /// SMU.
        /// </summary>
        public SmuBiasSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }
        /// <summary>
        /// Only stores the descriptor; no Smu is resolved until Preset runs or SmuDscr is assigned.
        /// </summary>
        public SmuBiasSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.smuDscr = Verify.NotNull<SmuDescriptor>(smuDscr);
            this.maskingComplianceSide = false;
            this.stepIndexQuery = null;
        }

        /// <summary>
        /// Takes x.smuDscr.Clone() rather than the reference, copies the masking flag and resets
        /// the step index query to null. The copy therefore needs its own SetStepIndexQuery call.
        /// </summary>
        protected SmuBiasSetup(SmuBiasSetup x)
            : base(x)
        {
            this.smuDscr = x.smuDscr.Clone();
            this.maskingComplianceSide = x.maskingComplianceSide;
            this.stepIndexQuery = null;
        }

        #region -- members --

        public bool MaskingComplianceSide
        {
            get { return this.maskingComplianceSide; }
            set { this.maskingComplianceSide = value; }
        }
        protected bool maskingComplianceSide;

        public SmuDescriptor SmuDscr
        {
            get { return this.smuDscr; }
            set
            {
                // Stores the field first, then resolves that descriptor through SecureSmu and
                // passes the result to SetSmu, so the subclass sees the new SMU at once.
                this.SetSmu(this.SecureSmu(this.smuDscr = Verify.NotNull<SmuDescriptor>(value)));
            }
        }
        private SmuDescriptor smuDscr;

        public Smu Smu
        {
            get { return this.GetSmu(); }
        }
        /// <summary>
        /// Empty hook that subclasses may override to narrow their source range.
        /// </summary>
        public virtual void ConfineSourceRange()
        { 
        }
        /// <summary>
        /// Null until SetStepIndexQuery is called, and never carried over by the copy constructor.
        /// </summary>
        protected ChannelDataGenerator.IndexQuery stepIndexQuery;
        public void SetStepIndexQuery(ChannelDataGenerator.IndexQuery query)
        {
            this.stepIndexQuery = query;
        }
        #endregion

        /// <summary>
        /// The base preset runs first; the private Preset then re-resolves the SMU from the current
        /// descriptor.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }

        [XmlIgnore]
        public abstract bool Pulsed { get; set; }

        [XmlIgnore]
        public abstract bool MultiChannelPulsed { get; set; }

        [XmlIgnore]
        public abstract bool Sampling { get; set; }

        [XmlIgnore]
        public abstract String DatumName { get; }

        [XmlIgnore]
        public abstract String IName { get; }

        [XmlIgnore]
        public abstract String VName { get; }

        [XmlIgnore]
        public abstract IDescriptor SourceMode { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble Base { get; set; }

        [XmlIgnore]
        public abstract IQualifiedDouble Source { get; set; }

        [XmlIgnore]
        public abstract IQualifiedDouble Compliance { get; set; }

        public abstract void CollectData(DatumDescriptorSet collection);

        public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection);

        public abstract void Inspect();

        public abstract int SetUp(int outputOrder);

        public abstract void WrapUp();

        public abstract int WrapUp(int outputOrder);

        protected SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        /// <summary>
        /// Marker for a base that has no usable value: NaN with zero resolution and the invalid
        /// qualifier, shown as "----".
        /// </summary>
        protected static QualifiedDouble CreateInvalidBaseValue()
        {
            return new QualifiedDoubleWithAlias(Double.NaN, int.MaxValue, 0d, new InvalidValidityQualifier(), "----");
        }

        private void Preset()
        {
            SetSmu(SecureSmu(smuDscr));
        }

        /// <summary>
        /// Subclasses keep the resolved SMU behind these two methods; this class stores only the
        /// descriptor.
        /// </summary>
        protected abstract Smu GetSmu();
        protected abstract void SetSmu(Smu smu);
    }
}
