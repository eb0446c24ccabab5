using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
#if !AT_PALLADIO

#endif

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuSecondaryISweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSecondaryVSweepSetup : SmuSecondarySweepSetup, ISmuSecondaryVSweepSetup
    {
        public class Default : SmuSecondarySweepSetup.Default
        {
            public const double Start = 0d;
            public const double StepWidth = 0.5;
            public const double Compliance = 0.0001;
            public const double PowerCompliance = 0d;
        }

        private static readonly IQualifiedDouble[] typicalStepWidths =
        {
            new FullScaleQualifiedDouble(0.005), new FullScaleQualifiedDouble(0.01), new FullScaleQualifiedDouble(0.02),
            new FullScaleQualifiedDouble(0.05), new FullScaleQualifiedDouble(0.1), new FullScaleQualifiedDouble(0.2),
            new FullScaleQualifiedDouble(0.5), new FullScaleQualifiedDouble(1), new FullScaleQualifiedDouble(2),
            new FullScaleQualifiedDouble(5), new FullScaleQualifiedDouble(10), new FullScaleQualifiedDouble(20)
        };

        private SmuDescriptor smuDscr;
        private double start;
        private double stepWidth;
        private int count;
        private double compliance;
        private double powerCompliance;
        private SmuVBiasIntrinsic intrinsic;
        private SmuVBiasSetup bias; // for VBias

        public SmuSecondaryVSweepSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuSecondaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);
            start = Default.Start;
            stepWidth = Default.StepWidth;
            count = Default.Count;
            compliance = Default.Compliance;
            powerCompliance = Default.PowerCompliance;
            intrinsic = new SmuVStepBiasIntrinsic();
            intrinsic.Smu = SecureSmu(this.smuDscr);
            bias = null;
        }

        protected SmuSecondaryVSweepSetup(SmuSecondaryVSweepSetup x)
            : base(x)
        {
            smuDscr = x.smuDscr.Clone();
            start = x.start;
            stepWidth = x.stepWidth;
            count = x.count;
            compliance = x.compliance;
            powerCompliance = x.powerCompliance;
            intrinsic = (SmuVBiasIntrinsic) x.intrinsic.Clone();
            bias = null;
        }

        [XmlElement(typeof(SmuVPulseBiasIntrinsic))]
        [XmlElement(typeof(SmuVStepBiasIntrinsic))]
        public SmuVBiasIntrinsic IntrinsicIO
        {
            get { return (SmuVBiasIntrinsic) intrinsic.Clone(); }
            set
            {
                intrinsic = (SmuVBiasIntrinsic) Verify.NotNull(value).Clone();
            }
        }

        [XmlIgnore]
        public override bool Pulsed
        {
            get { return intrinsic is SmuVPulseBiasIntrinsic; }
            set { SetPulsed(value); }
        }

        [XmlIgnore]
        public override bool MultiChannelPulsed
        {
            get { return false; }
            set
            {
            }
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

        // for Serialization
        public double StartIO
        {
            get { return start; }
            set { start = value; }
        }

        [XmlIgnore]
        public override IQualifiedDouble Stop
        {
            get { return GetStop(); }
        }

        [XmlIgnore]
        public override IQualifiedDouble StepWidth
        {
            get { return GetStepWidth(); }
            set { SetStepWidth(value); }
        }

        [XmlIgnore]
        public override IQualifiedDouble[] StepWidths
        {
            get { return typicalStepWidths; }
        }

        // for Serialization
        public double StepWidthIO
        {
            get { return stepWidth; }
            set { stepWidth = value; }
        }

        [XmlIgnore]
        public override int Count
        {
            get { return count; }
            set { SetCount(value); }
        }

        // for Serialization
        public new int CountIO
        {
            get { return count; }
            set { count = ClipCount(value); }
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

        // for Serialization
        public double ComplianceIO
        {
            get { return compliance; }
            set { compliance = value; }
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

        // for Serialization
        public double PowerComplianceIO
        {
            get { return powerCompliance; }
            set { powerCompliance = value; }
        }

        public override object Clone()
        {
            return new SmuSecondaryVSweepSetup(this);
        }

        public override void Inspect()
        {
            InspectIntrinsic();
        }

        public bool Associate(SmuVPulseSetup setup)
        {
            Throw.ForNull(setup);
            var intrinsic = this.intrinsic as ISmuVPulseIntrinsic;
            if (intrinsic == null || !setup.SmuDscr.Equals(smuDscr))
                return false;

            setup.Associate(intrinsic);
            return true;
        }

        public override void ConfineSourceRange()
        {
            var start = Math.Abs(GetStart().Value);
            var stop = Math.Abs(GetStop().Value);
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, Math.Max(start, stop));
        }

        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);
            var vsDscr = CreateVSrcDatum();
            if (collection.IndexOf(vsDscr) >= 0)
                throw new DuplicateDataNameException(vsDscr.Name);
            collection.Add(vsDscr);
            var iDscr = CreateICmpDatum();
            if (collection.IndexOf(iDscr) >= 0)
                throw new DuplicateDataNameException(iDscr.Name);
            collection.Add(iDscr);
        }

        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNull(selection);
            var key = new DatumDescriptor(DatumName);
            var index = selection.IndexOf(key);
            return index >= 0 ? CreateDataGenerator(selection[index], sampleCountPerStep) : null;
        }

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }

        public override void SetUp()
        {
            InspectIntrinsic();
            FixUpBias();
        }

        public override double GetStopValue()
        {
            return GetStop().Value;
        }

        public override void Step(int index)
        {
            if (index < 0 || index >= count)
                throw new ArgumentOutOfRangeException();

            var source = (IQualifiedDouble) intrinsic.Source.Clone();
            source.Value = GetStart().Value + index * GetStepWidth().Value;
            intrinsic.Source = source;
            AdjustIntrinsicCompliance();
            Context.Cuio.SetStep(index);
            if (smuDscr.Qualifier is NullSmuQualifier)
                return;
            EnqueuePowerComparison();
            Context.Cuio.Enqueue(intrinsic.ToCommand());
        }

        public override void Step(int index, int outputOrder)
        {
            if (index < 0 || index >= count)
                throw new ArgumentOutOfRangeException();

            var source = (IQualifiedDouble) intrinsic.Source.Clone();
            source.Value = GetStart().Value + index * GetStepWidth().Value;
            intrinsic.Source = source;
            AdjustIntrinsicCompliance();
            if (smuDscr.Qualifier is NullSmuQualifier)
                return;
            EnqueuePowerComparison();
            Context.Cuio.Enqueue(intrinsic.ToCommand());
        }

        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
        }

        #region Protected / Privates

        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        protected override void SetSmuDscr(SmuDescriptor value)
        {
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        protected void SetStep(IQualifiedDouble width, IQualifiedDouble count)
        {
            var stepWidth = width.Value;
            var numSteps = ClipCount((int) Math.Round(count.Value));
            var stop = (IQualifiedDouble) intrinsic.Source.Clone();
            stop.Value = CalcStop(start, stepWidth, numSteps);
            intrinsic.Source = stop;
            this.stepWidth = stepWidth;
            this.count = numSteps;
            MaximizeIntrinsicSource();
        }

        private void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        private void MaximizeIntrinsicSource()
        {
            try
            {
                var stop = CalcStop();
                var source = (IQualifiedDouble) intrinsic.Source.Clone();
                source.Value = Math.Abs(start) > Math.Abs(stop) ? start : stop;
                intrinsic.Source = source;
            }
            catch (SetupException)
            {
                /* just quit */
            }
        }

        private void SetPulsed(bool pulsed)
        {
            if (pulsed)
            {
                if (!(intrinsic is SmuVPulseBiasIntrinsic))
                    intrinsic = new SmuVPulseBiasIntrinsic(intrinsic);
            }
            else if (intrinsic is SmuVPulseBiasIntrinsic)
            {
                intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
            }
        }

        private IQualifiedDouble GetStart()
        {
            var start = (IQualifiedDouble) intrinsic.Source.Clone();
            start.Value = this.start;
            return start;
        }

        private void SetStart(IQualifiedDouble value)
        {
            var source = (IQualifiedDouble) intrinsic.Source.Clone();
            source.Value = ReferenceEquals(value, null) ? Default.Start : value.Value;
            intrinsic.Source = source;
            start = intrinsic.Source.Value;
            MaximizeIntrinsicSource();
        }

        private double CalcStop()
        {
            return CalcStop(start, stepWidth, count);
        }

        private IQualifiedDouble GetStop()
        {
            var stop = (IQualifiedDouble) intrinsic.Source.Clone();
            stop.Value = CalcStop();
            return stop;
        }

        private IQualifiedDouble GetStepWidth()
        {
            var peak = (IQualifiedDouble) intrinsic.Source.Clone();
            peak.Value = Math.Max(Math.Abs(start), Math.Abs(CalcStop()));
            return new QualifiedDouble(stepWidth, peak.SignificantDigits, peak.Resolution,
                new ValidValidityQualifier());
        }

        private void SetStepWidth(IQualifiedDouble value)
        {
            var stepWidth = ReferenceEquals(value, null) ? Default.StepWidth : value.Value;
            var stop = (IQualifiedDouble) intrinsic.Source.Clone();
            stop.Value = CalcStop(start, stepWidth, count);
            intrinsic.Source = stop;
            stop.Value = Math.Max(Math.Abs(start), Math.Abs(stop.Value));
            this.stepWidth =
                new QualifiedDouble(stepWidth, stop.SignificantDigits, stop.Resolution,
                    new ValidValidityQualifier()).Value;
            MaximizeIntrinsicSource();
        }

        private void SetCount(int value)
        {
            value = ClipCount(value);
            var stop = (IQualifiedDouble) intrinsic.Source.Clone();
            stop.Value = CalcStop(start, stepWidth, value);
            intrinsic.Source = stop;
            count = value;
            MaximizeIntrinsicSource();
        }

        private IQualifiedDouble GetCompliance()
        {
            var compliance = (IQualifiedDouble) intrinsic.Compliance.Clone();
            compliance.Value = this.compliance;
            return compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            compliance = (intrinsic.Compliance = value).Value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(intrinsic.Smu, powerCompliance);
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            powerCompliance = ReferenceEquals(value, null)
                ? Default.PowerCompliance
                : SetupIntrinsic.VerifyPwrCmp(intrinsic.Traits, value.Value);
        }

        private DatumDescriptor CreateVSrcDatum()
        {
            var ranges = new QualifiedDoubleRange();
            ranges.MinValue.Value = GetStart().Value;
            ranges.MaxValue.Value = GetStop().Value;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, ranges);
        }

        private DatumDescriptor CreateICmpDatum()
        {
            var ranges = new QualifiedDoubleRange();
            var abs = Math.Abs(compliance);
            ranges.MinValue.Value = -1 * abs;
            ranges.MaxValue.Value = abs;
            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, ranges);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            return count == 1
                ? new SmuVBiasDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(),
                    GetStart().Value)
                : new SmuVStepDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(),
                    GetStart().Value, GetStop().Value, count, sampleCountPerStep);
        }

        private void InspectIntrinsic()
        {
            intrinsic.Source = GetStart();
            AdjustIntrinsicCompliance();
            intrinsic.Inspect();
            intrinsic.Source = GetStop();
            AdjustIntrinsicCompliance();
            intrinsic.Inspect();
        }

        private void AdjustIntrinsicCompliance()
        {
            intrinsic.Compliance = GetCompliance();
            intrinsic.ConformToPowerCompliance(GetPowerCompliance());
        }

        private void EnqueuePowerComparison()
        {
        }

        private void FixUpBias()
        {
            if (bias == null)
                return;
            intrinsic.Source = GetStart();
            intrinsic.Compliance = GetCompliance();
            bias.Reset(intrinsic.CreateLeadBias().ConformToPowerCompliance(GetPowerCompliance()));
        }

        #endregion
    }
}
