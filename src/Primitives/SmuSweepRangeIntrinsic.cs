/*
 * Abstract base for sweep settings tied to one SMU. It holds the unit and exposes Start, Stop,
 * Compliance and PowerCompliance as properties that forward to protected abstract accessors.
 * Verification and command building are left to subclasses. Each public property carries
 * XmlIgnore, so any serialized form comes from what subclasses add. Callers pass a SweepMode when
 * inspecting and when building the sweep command, and an output number for the other ToCommand
 * form.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [System.Xml.Serialization.XmlRootAttribute("SmuSweepRangeIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public abstract class SmuSweepRangeIntrinsic : SetupIntrinsic
    {
        private Smu smu;

        protected SmuSweepRangeIntrinsic(Smu smu)
        {
            // The unit is required; a null smu throws before anything is stored.
            Throw.ForNull(smu);
            this.smu = smu;
        }

        protected SmuSweepRangeIntrinsic(SmuSweepRangeIntrinsic x)
            : base(x)
        {
            // A copy refers to the same smu as the original.
            smu = x.smu;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public Smu Smu
        {
            get
            {
                return smu;
            }
            set
            {
                smu = Verify.NotNull(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public virtual SmuTraits Traits
        {
            get
            {
                return Smu.Traits;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public IQualifiedDouble Start
        {
            get
            {
                return GetStart();
            }
            // Setting goes through the abstract SetStart, so a subclass decides how the value is
            // checked and stored.
            set
            {
                SetStart(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public IQualifiedDouble Stop
        {
            get
            {
                return GetStop();
            }
            set
            {
                SetStop(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public IQualifiedDouble Compliance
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

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public IQualifiedDouble PowerCompliance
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

        public abstract SmuSweepRangeIntrinsic Inspect
        (SweepMode mode);

        public abstract ICommand ToCommand(SweepMode mode,
        int step);

        public abstract ICommand ToCommand(int outputNumber);

        protected abstract IQualifiedDouble GetStart();

        protected abstract void SetStart(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetStop();

        protected abstract void SetStop(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetCompliance();

        protected abstract void SetCompliance(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetPowerCompliance();

        protected abstract void SetPowerCompliance(IQualifiedDouble value);
    }
}
