using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
#if !AT_PALLADIO

#endif

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuSynchronousSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuSynchronousSweepSetup : Setup, ISmuSynchronousSweepSetup
    {
        public class Default
        {
            public const double Offset = 0;
            public const double Ratio = 1;
        }

        private static readonly IQualifiedDouble[] typicalRatios =
        {
            new FullScaleQualifiedDouble(0.01), new FullScaleQualifiedDouble(0.02), new FullScaleQualifiedDouble(0.05),
            new FullScaleQualifiedDouble(0.1), new FullScaleQualifiedDouble(0.2), new FullScaleQualifiedDouble(0.5),
            new FullScaleQualifiedDouble(1), new FullScaleQualifiedDouble(2), new FullScaleQualifiedDouble(5),
            new FullScaleQualifiedDouble(10), new FullScaleQualifiedDouble(20), new FullScaleQualifiedDouble(50)
        };

        protected bool enabled;

        protected SmuSynchronousSweepSetup(ISetupContext context)
            : base(context)
        {
            enabled = false;
        }

        protected SmuSynchronousSweepSetup(SmuSynchronousSweepSetup x)
            : base(x)
        {
            enabled = x.enabled;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [XmlIgnore]
        ISmuDescriptor ISmuSynchronousSweepSetup.SmuDscr
        {
            get { return GetSmuDscr(); }
        }

        public SmuDescriptor SmuDscr
        {
            get { return GetSmuDscr(); }
            set { SetSmuDscr(Verify.NotNull(value)); }
        }

        [XmlIgnore]
        public abstract string DatumName { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble Offset { get; set; }

        [XmlIgnore]
        public abstract IQualifiedDouble[] Offsets { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble Ratio { get; set; }

        [XmlIgnore]
        public IQualifiedDouble[] Ratios
        {
            get { return typicalRatios; }
        }

        [XmlIgnore]
        public abstract IQualifiedDouble Compliance { get; set; }

        [XmlIgnore]
        public abstract IQualifiedDouble[] Compliances { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble PowerCompliance { get; set; }

        [XmlIgnore]
        public virtual bool PowerCompliant
        {
            get { return !SetupIntrinsic.IsPwrCmpOff(PowerCompliance.Value); }
        }

        [XmlIgnore]
        public abstract IQualifiedDouble[] PowerCompliances { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble Start { get; }

        [XmlIgnore]
        public abstract IQualifiedDouble Stop { get; }

        public override void SetUp()
        {
            FixUpBias();
        }

        public abstract void CollectData(DatumDescriptorSet collection);

        public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection);

        protected abstract void FixUpBias();

        protected abstract SmuDescriptor GetSmuDscr();

        protected abstract void SetSmuDscr(SmuDescriptor value);

        protected void ParseAsPowerCompliance(string symbol)
        {
            PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
        }
    }
}
