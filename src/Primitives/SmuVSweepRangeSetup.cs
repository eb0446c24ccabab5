/*
 * Configures one SMU channel as a voltage sweep source by holding a private
 * SmuVSweepRangeIntrinsic and forwarding start, stop and compliance properties to it. At setup,
 * the optional associated bias setup is first reset from the intrinsic's lead bias. The intrinsic
 * is then inspected and its command written through the context's Cuio. CollectData and
 * SelectDatum describe the channel's voltage and current data and build the generator for the
 * selected datum. Changing the SMU descriptor or presetting re-attaches the intrinsic to the SMU
 * returned by SecureSmu.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.License;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>Voltage Sweep SMU Range Setup.</summary>
    [XmlRoot("SmuVSweepRangeSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuVSweepRangeSetup : SmuSweepRangeSetup, ISmuVSweepRangeSetup
    {
        private SmuDescriptor smuDscr;
        /// <summary>
        /// Owned copy: IntrinsicIO clones on both read and write, so outside code never shares this
        /// instance.
        /// </summary>
        private ISmuVSweepRangeIntrinsic intrinsic;
        /// <summary>
        /// Optional bias setup kept in step with the sweep's start point; null unless Associate
        /// sets it, and not carried over by the copy constructor.
        /// </summary>
        private SmuVBiasSetup bias;

        public SmuVSweepRangeSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuVSweepRangeSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            Throw.ForNull(smuDscr);

            this.smuDscr = smuDscr;

            intrinsic = new SmuVSweepRangeIntrinsic();
            intrinsic.Smu = SecureSmu(this.smuDscr);

            bias = null;    // No associated bias SMU.
        }

        public SmuVSweepRangeSetup(SmuVSweepRangeSetup x) : base(x)
        {
            smuDscr = x.smuDscr.Clone();
            intrinsic = (ISmuVSweepRangeIntrinsic)x.intrinsic.Clone();

            bias = null;    // No associated bias SMU.
        }

        #region ISmuVSweepRangeSetup Members

        /// <summary>
        /// Names the concrete type so XmlSerializer can read the element into the abstract property
        /// type.
        /// </summary>
        [XmlElement(typeof(SmuVSweepRangeIntrinsic))]
        public SmuSweepRangeIntrinsic IntrinsicIO
        {
            get { return (SmuSweepRangeIntrinsic)intrinsic.Clone(); }
            set { intrinsic = (ISmuVSweepRangeIntrinsic)Verify.NotNull(value).Clone(); }
        }

        [XmlIgnore]
        public override bool MultiChannelPulsed
        {
            get { return false; }
            set { } // Ignore.
        }

        [XmlIgnore]
        public override string DatumName
        {
            get { return SmuDscr.VName; }
        }

        [XmlIgnore]
        public override IQualifiedDouble Start
        {
            get { return GetStart(); }
            set { SetStart(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] Starts
        {
            get { return intrinsic.Traits.GetTypicalVSources(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Stop
        {
            get { return GetStop(); }
            set { SetStop(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] Stops
        {
            get { return intrinsic.Traits.GetTypicalVSources(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get { return intrinsic.Traits.GetTypicalICompliances(); }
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
            get { return intrinsic.Traits.GetTypicalPowerCompliances(); }
        }

        #endregion

        #region ICloneable Members

        public override Object Clone()
        {
            return new SmuVSweepRangeSetup(this);
        }

        #endregion

        #region ISmuSweepRangeSetup Members

        public override void Inspect (SweepMode mode)
        {
            Throw.ForNull(mode);
            intrinsic.Inspect(mode);
        }

        /// <summary>
        /// Confines the SMU to the range for the larger start or stop magnitude, e.g. start -5 and
        /// stop 2 confine to 5.
        /// </summary>
        public override void ConfineSourceRange()
        {
            double start = Math.Abs(intrinsic.Start.Value);
            double stop = Math.Abs(intrinsic.Stop.Value);
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, Math.Max (start, stop));
        }

        public override void CollectData (DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            // The voltage datum is added before the current datum is checked, so a duplicate
            // current name throws after the voltage entry is already in the collection.
            DatumDescriptor data = CreateVSrcDatum();
            if (collection.IndexOf(data) >= 0)
                throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(data.Name);
            collection.Add(data);

            data = CreateICmpDatum();
            if (collection.IndexOf(data) >= 0)
                throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(data.Name);
            collection.Add(data);
        }

        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, SweepMode mode, int step)
        {
            Throw.ForNullArgs(selection, mode);

            var targetIndex = selection.IndexOf(new DatumDescriptor(DatumName));    // The index of the first match.
            if (targetIndex >= 0)
                return CreateDataGenerator(selection [targetIndex], mode, step);

            // Returns null when the channel's voltage datum is not in the selection.
            return null;
        }

        public override void Preset (ISetupContext context)
        {
            base.Preset (context);  // Should be called by its overrides.
            Preset ();              // Driver's preset should be called inside the main body of function.
        }

        #endregion

        #region ISmuVBiasSetup Members

        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
        }

        public bool Associate (SmuVPulseChannelSetup setup)
        {
            Throw.ForNull(setup);

            // Only an intrinsic that also implements ISmuVPulseIntrinsic and a setup for the same
            // SMU descriptor are linked; otherwise nothing changes and false is returned.
            ISmuVPulseIntrinsic pulse = intrinsic as ISmuVPulseIntrinsic;
            if (pulse == null || !setup.SmuDscr.Equals(SmuDscr))
                return false;

            setup.Associate (pulse);
            return true;
        }

        #endregion

        #region ISmuBaseSweepRangeSetup Members

        public override void SetUp()
        {
            // The associated bias SMU to be set up later.
        }

        public override void PrimarySetUp (SweepMode mode, int step)
        {
            Throw.ForNull(mode);

            // The bias is refreshed before Inspect; if Inspect throws on out-of-limit or
            // inconsistent values, no command is written.
            FixUpBias ();
            Context.Cuio.Write (intrinsic.Inspect(mode).ToCommand (mode, step));
        }

        public override void SubordinatelySetUp (SweepMode mode, int outputNumber)
        {
            Throw.ForNull(mode);

            // Same sequence as PrimarySetUp, but the command is addressed by output number instead
            // of carrying the sweep mode and step count.
            FixUpBias ();
            Context.Cuio.Write (intrinsic.Inspect(mode).ToCommand (outputNumber));
        }

        #endregion
        
        #region Helper

        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        protected override void SetSmuDscr (SmuDescriptor value)
        {
            // Stores the new descriptor and re-attaches the intrinsic to its SMU in one step, so
            // the two stay in agreement.
            intrinsic.Smu = SecureSmu (smuDscr = value);
        }

        private void Preset()
        {
            // Re-resolves the intrinsic's SMU from the stored descriptor after the base preset has
            // run.
            intrinsic.Smu = SecureSmu (smuDscr);
        }

        private IQualifiedDouble GetStart()
        {
            return intrinsic.Start;
        }

        private void SetStart(IQualifiedDouble value)
        {
            intrinsic.Start = value;
        }

        private IQualifiedDouble GetStop()
        {
            return intrinsic.Stop;
        }

        private void SetStop(IQualifiedDouble value)
        {
            intrinsic.Stop = value;
        }

        private IQualifiedDouble GetCompliance()
        {
            return intrinsic.Compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            intrinsic.Compliance = value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return intrinsic.PowerCompliance;
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            intrinsic.PowerCompliance = value;
        }

        private DatumDescriptor CreateVSrcDatum ()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // The voltage datum spans start to stop, using resolved values so an unset field
            // contributes its default.
            range.MinValue.Value = intrinsic.Start.Value;
            range.MaxValue.Value = intrinsic.Stop.Value;

            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, range);
        }

        private DatumDescriptor CreateICmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // Current is reported symmetrically about zero: a compliance of -0.1 or 0.1 yields the
            // range -0.1 to 0.1.
            double value = Math.Abs(intrinsic.Compliance.Value);

            range.MinValue.Value = -1 * value;
            range.MaxValue.Value = value;

            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator (DatumDescriptor datum, SweepMode mode, int step)
        {
            // With a step count below 2, a bias generator at the start voltage is used; otherwise
            // a sweep generator gets start, stop, the step count and flags read from the mode
            // type.
            if (step < 2)
                return new SmuVBiasDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), intrinsic.Start.Value);

            bool isLog = mode is LogSweepMode;
            // Double covers both the linear and the logarithmic double sweep modes.
            bool isDouble = mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode;

            return new SmuVSweepDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), isLog, isDouble, intrinsic.Start.Value, intrinsic.Stop.Value, step);
        }

        private void FixUpBias()
        {
            // Without an associated bias setup there is nothing to keep in step with the sweep.
            if (bias == null)
                return;

            bias.Reset(intrinsic.CreateLeadBias());
        }

        #endregion
    }
}
