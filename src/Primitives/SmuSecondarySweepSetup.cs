/*
 * Abstract base for secondary SMU sweep setups, holding the enabled flag and fixing the locus to
 * single and the scale to linear. It declares the source, compliance and stepping members that
 * derived classes implement. StepCount maps onto Count, and SmuDscr goes through the abstract
 * GetSmuDscr and SetSmuDscr pair after a null check. Static helpers clip counts to the range 1 to
 * MaxCount and compute the stop value of a linear sweep.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    using System;
    using System.Xml.Serialization;

    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    using Agilent.B1500.DataModels;

    using SweepMode = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SweepMode;

    using ME = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;

    [XmlRoot("SmuSecondarySweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuSecondarySweepSetup : Setup,
        ISmuSecondarySweepSetup
    {
        /// <summary>
        /// Upper bound that ClipCount applies to step counts.
        /// </summary>
        public const int MaxCount = 1001;

        /// <summary>
        /// One array shared by every instance and returned as it is by StepCounts.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalStepCounts;

        static SmuSecondarySweepSetup() {
            typicalStepCounts = new IQualifiedDouble[] {
                new IntegralQualifiedDouble(2),
                new IntegralQualifiedDouble(3),
                new IntegralQualifiedDouble(4),
                new IntegralQualifiedDouble(5),
                new IntegralQualifiedDouble(10),
                new IntegralQualifiedDouble(20),
                new IntegralQualifiedDouble(50),
            };
        }

        public class Default {
            public const int Count = 5;
        }

        protected bool enabled;

        protected SmuSecondarySweepSetup(ISetupContext context)
            : base(context)
        {
            enabled = false;
        }

        protected SmuSecondarySweepSetup(SmuSecondarySweepSetup x)
            : base(x)
        {
            // The copy constructor carries the enabled flag over from the source setup.
            enabled = x.enabled;
        }

        public bool Enabled {
            get { return enabled; }
            set { enabled = value; }
        }

        [XmlIgnore]
        public abstract bool Pulsed {
            get;
            set;
        }

        [XmlIgnore]
        public abstract bool MultiChannelPulsed {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface member returning the same descriptor as SmuDscr.
        /// </summary>
        [XmlIgnore]
        ISmuDescriptor ISmuSecondarySweepSetup.SmuDscr {
            get { return GetSmuDscr(); }
        }

        public ME SmuDscr {
            get { return GetSmuDscr(); }
            // Null is rejected here, before the derived setter ever sees the value.
            set { SetSmuDscr(Verify.NotNull(value)); }
        }

        [XmlIgnore]
        public IDescriptor Locus {
            get { return SweepMode.SingleLocus; }
        }

        [XmlIgnore]
        public IDescriptor Scale {
            get { return SweepMode.LinearScale; }
        }

        [XmlIgnore]
        public abstract string DatumName {
            get;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble Start {
            get;
            set;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble[] Starts {
            get;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble Stop {
            get;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble StepWidth {
            get;
            set;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble[] StepWidths {
            get;
        }

        [XmlIgnore]
        public abstract int Count {
            get;
            set;
        }

        [XmlIgnore]
        public virtual IQualifiedDouble StepCount {
            get { return new IntegralQualifiedDouble(Count); }
            // Null maps to 1; other values are rounded with Math.Round's default to-even rule,
            // e.g. 4.5 gives 4 and 5.5 gives 6.
            set { Count = null == value ? 1 : (int) Math.Round(value.Value); }
        }

        [XmlIgnore]
        public IQualifiedDouble[] StepCounts {
            get { return typicalStepCounts; }
        }

        [XmlIgnore]
        public abstract IQualifiedDouble Compliance {
            get;
            set;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble[] Compliances {
            get;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble PowerCompliance {
            get;
            set;
        }

        [XmlIgnore]
        public abstract IQualifiedDouble[] PowerCompliances {
            get;
        }

        public abstract void Inspect();

        public abstract void CollectData(DatumDescriptorSet collection);

        public abstract SmuSourceDataGenerator SelectDatum(
            DatumDescriptorSet selection,
            int sampleCountPerStep);

        /// <summary>
        /// Does nothing by default; derived classes may override it.
        /// </summary>
        public virtual void ConfineSourceRange()
        {
        }

        public abstract double GetStopValue();

        public abstract void Step(int index);

        public abstract void Step(int index, int outputOrder);

        protected void ParseAsPowerCompliance(String symbol)
        {
            // Assigning through the property lets the derived setter check the parsed value.
            this.PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
        }

        protected static int ClipCount(int value)
        {
            // Clamps to the range 1 to MaxCount, e.g. 0 gives 1 and 2000 gives 1001.
            return Math.Max(1, Math.Min(MaxCount, value));
        }

        protected static double CalcStop(double start, double step, int count)
        {
            // Linear stop value, e.g. start 0, step 0.5 and count 5 give 2.0, while a count of 1
            // returns start.
            return start + step * (count - 1);
        }

        protected abstract ME GetSmuDscr();

        protected abstract void SetSmuDscr(ME value);
    }
}
