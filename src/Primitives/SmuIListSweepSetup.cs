/*
 * Configures one SMU as a current-forcing list sweep and hands almost every value and command to a
 * single intrinsic object. The intrinsic's runtime type records the pulse mode: setting
 * PulseSourced or PulseBiased swaps it between the multi-channel, pulsed and staircase variants,
 * passing the existing intrinsic into the new one's constructor. CollectData registers two data,
 * the forced current and the voltage compliance, while SelectDatum builds a data generator only
 * for the current. SetUp pushes the intrinsic's lead bias into an associated bias setup, if there
 * is one, and then inspects the intrinsic. Step turns an output index into an instrument command.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuIListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuIListSweepSetup : SmuListSweepSetup, ISmuIListSweepSetup
    {
        /// <summary>
        /// Kept apart from the intrinsic's Smu, which is re-resolved from this descriptor through
        /// SecureSmu in Preset and SetSmuDscr.
        /// </summary>
        private SmuDescriptor smuDscr;
        /// <summary>
        /// No separate pulse flags are stored; the PulseSourced and PulseBiased getters test this
        /// object's type, so replacing it is how the mode changes.
        /// </summary>
        private SmuIListSweepIntrinsic intrinsic;
        /// <summary>
        /// Stays null until Associate(SmuIBiasSetup) is called; FixUpBias does nothing while it is
        /// null.
        /// </summary>
        private SmuIBiasSetup bias;

        public SmuIListSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            Throw.ForNull(smuDscr);

            this.smuDscr = smuDscr;
            // A new setup starts with the multi-channel variant, so both pulse flags read false
            // until set.
            this.intrinsic = new SmuIMultiChannelListSweepIntrinsic(SecureSmu(this.smuDscr));
            this.bias = null;
        }

        protected SmuIListSweepSetup(SmuIListSweepSetup x)
            : base(x)
        {
            // The descriptor and intrinsic are cloned so the copy can be changed without touching
            // the original.
            this.smuDscr = x.smuDscr.Clone();
            this.intrinsic = (SmuIListSweepIntrinsic)x.intrinsic.Clone();
            // The bias association is not copied, so a clone must be associated again before its
            // SetUp updates any bias.
            this.bias = null;
        }

        [XmlIgnore]
        public override bool PulseSourced
        {
            get
            {
                // True only while the intrinsic is the pulsed variant; turning on PulseBiased
                // replaces it, so this flag then follows the new object's type.
                return (this.intrinsic is SmuIPulseListSweepIntrinsic);
            }
            set
            {
                SetPulseSourced(value);
            }
        }

        [XmlIgnore]
        public override bool PulseBiased
        {
            get
            {
                return (this.intrinsic is SmuIStaircaseListSweepIntrinsic);
            }
            set
            {
                SetPulseBiased(value);
            }
        }

        [XmlIgnore]
        public override string DatumName
        {
            get
            {
                // The current datum's name; SelectDatum looks the selection up by this same name,
                // so the two match.
                return this.smuDscr.IName;
            }
        }

        [XmlIgnore]
        public override QualifiedDoubleTable Sources
        {
            get
            {
                return this.intrinsic.Sources;
            }
            set
            {
                this.intrinsic.Sources = value;
            }
        }

        [XmlIgnore]
        public override IQualifiedDoubleRange SourcesRange
        {
            get
            {
                return this.intrinsic.SourcesRange;
            }
        }

        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get
            {
                return GetCompliance();
            }
            set
            {
                SetCompliance(value);
            }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get
            {
                // Compliance options for a current source are voltage values, taken from the
                // intrinsic's traits.
                return this.intrinsic.Traits.GetTypicalVCompliances();
            }
        }

        [XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get
            {
                return GetPowerCompliance();
            }
            set
            {
                SetPowerCompliance(value);
            }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            get
            {
                return this.intrinsic.Traits.GetTypicalPowerCompliances();
            }
        }

        [XmlIgnore]
        public override int Count
        {
            get
            {
                return this.intrinsic.Count;
            }
        }

        public override object Clone()
        {
            // Goes through the copy constructor, so the clone gets its own descriptor and
            // intrinsic but no bias association.
            return new SmuIListSweepSetup(this);
        }

        public override void Inspect()
        {
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// Registers the current datum first and then the voltage datum. If the voltage name is
        /// already present, the exception comes after the current datum was added, which leaves
        /// that entry in the collection.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor iSrcDatum = CreateISrcDatum();
            if (collection.IndexOf(iSrcDatum) >= 0)
            {
                throw new DuplicateDataNameException(iSrcDatum.Name);
            }

            collection.Add(iSrcDatum);

            DatumDescriptor vCmpDatum = CreateVCmpDatum();
            if (collection.IndexOf(vCmpDatum) >= 0)
            {
                throw new DuplicateDataNameException(vCmpDatum.Name);
            }

            collection.Add(vCmpDatum);
        }

        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNullArgs(selection);

            // Searches by a name-only descriptor; when the current datum is not selected the
            // method returns null, and callers must allow for that.
            int index = selection.IndexOf(new DatumDescriptor(DatumName));

            if (index >= 0)
            {
                // Passes the selection's own entry, not the name-only probe, to the generator.
                return CreateDataGenerator(selection[index], sampleCountPerStep);
            }
            else
            {
                return null;
            }
        }

        public override void Preset(ISetupContext context)
        {
            // The base preset runs before the SMU is re-resolved from the descriptor.
            base.Preset(context);

            Preset();
        }

        /// <summary>
        /// Links a pulse channel only when this sweep is pulse-sourced and both setups use an equal
        /// SMU descriptor. It returns false without changing anything otherwise.
        /// </summary>
        public bool Associate(SmuIPulseChannelSetup setup)
        {
            Throw.ForNull(setup);

            SmuIPulseListSweepIntrinsic intrinsic = this.intrinsic as SmuIPulseListSweepIntrinsic;
            if (intrinsic == null)
            {
                return false;
            }

            if (!setup.SmuDscr.Equals(this.smuDscr))
            {
                return false;
            }

            setup.Associate(intrinsic);

            return true;
        }

        /// <summary>
        /// Storing null clears the association, and SetUp then leaves any bias alone.
        /// </summary>
        public void Associate(SmuIBiasSetup bias)
        {
            this.bias = bias;
        }

        public override void SetUp()
        {
            // The bias is reset from the intrinsic's lead bias before the intrinsic is inspected.
            FixUpBias();

            this.intrinsic.Inspect();
        }

        public override ICommand Step(int outputIndex)
        {
            return this.intrinsic.ToCommand(outputIndex);
        }

        public override ICommand Step(int outputIndex, int outputOrder)
        {
            return this.intrinsic.ToCommand(outputIndex, outputOrder);
        }

        private void Preset()
        {
            this.intrinsic.Smu = SecureSmu(this.smuDscr);
        }

        /// <summary>
        /// Does nothing when the requested state already holds. Turning pulsing off replaces only
        /// the pulsed variant, so a staircase intrinsic is left as it is.
        /// </summary>
        private void SetPulseSourced(bool pulseSourced)
        {
            if (pulseSourced)
            {
                if (!(intrinsic is SmuIPulseListSweepIntrinsic))
                {
                    intrinsic = new SmuIPulseListSweepIntrinsic(intrinsic);
                }
            }
            else if (intrinsic is SmuIPulseListSweepIntrinsic)
            {
                intrinsic = new SmuIMultiChannelListSweepIntrinsic(intrinsic);
            }
        }

        private void SetPulseBiased(bool pulseBiased)
        {
            if (pulseBiased)
            {
                if (!(intrinsic is SmuIStaircaseListSweepIntrinsic))
                {
                    intrinsic = new SmuIStaircaseListSweepIntrinsic(intrinsic);
                }
            }
            else if (intrinsic is SmuIStaircaseListSweepIntrinsic)
            {
                intrinsic = new SmuIMultiChannelListSweepIntrinsic(intrinsic);
            }
        }

        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // Stores the new descriptor and rebinds the intrinsic's Smu to it in one expression.
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        private IQualifiedDouble GetCompliance()
        {
            return this.intrinsic.Compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            this.intrinsic.Compliance = value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return this.intrinsic.PowerCompliance;
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            this.intrinsic.PowerCompliance = value;
        }

        private DatumDescriptor CreateISrcDatum()
        {
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Current, CreateRange(intrinsic.Sources));
        }

        private DatumDescriptor CreateVCmpDatum()
        {
            // The absolute value makes the range symmetric about zero whatever the compliance
            // sign; for a compliance of -2 or 2, the range is -2 to 2.
            var range = new QualifiedDoubleRange(); double limit = Math.Abs(this.intrinsic.Compliance.Value);
            range.MinValue.Value = -1.0 * limit; range.MaxValue.Value = limit;
            // Named with the descriptor's VName, so it cannot clash with the current datum, which
            // uses IName.
            return new DatumDescriptor(SmuDscr.VName, null, PhysicalUnit.Voltage, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            // The generator gets the SMU traits, the intrinsic's range predicate and the first
            // entry of Sources.
            return new SmuIListSweepDataGenerator(datum, this.intrinsic.Smu.Traits, this.intrinsic.CreateRangePredicate(),
                this.intrinsic.Sources[0], sampleCountPerStep);
        }

        private void FixUpBias()
        {
            if (this.bias == null)
            {
                return;
            }

            // The lead bias is computed from the intrinsic's current state, which is why SetUp
            // calls this before inspection.
            this.bias.Reset(this.intrinsic.CreateLeadBias());
        }
    }

}
