/*
 * Stores a current pulse setup: it keeps the pulse timing handled by SmuPulseSetup and keeps the
 * pulse base level in an associated ISmuIPulseIntrinsic. Until Associate is called, the pulse base
 * reads as a zero value and writes to it are dropped. Associate also marks the setup enabled.
 * Typical pulse bases come from the traits of the SMU that GetSmu resolves.
 */
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuIPulseSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIPulseSetup : SmuPulseSetup, ISmuIPulseSetup
	{
        #region ## methods ##

        public SmuIPulseSetup ()
            : this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
        {
        }

        public SmuIPulseSetup (ISetupContext context, SmuDescriptor smuDscr)
            : base (context, smuDscr)
        {
            this.iPulse = null;
        }

        protected SmuIPulseSetup (SmuIPulseSetup x)
            : base (x)
        {
            // A clone does not share the source's intrinsic, so it reads a zero pulse base and
            // stays unassociated until Associate is called on it.
            this.iPulse = null;
        }

        [XmlIgnore]
        public override IQualifiedDouble[] PulseBases
        {
            get {
                return GetSmu ().Traits.GetTypicalIPulseBases ();
            }
        }

        public override object Clone ()
        {
            return new SmuIPulseSetup (this);
        }

        public void Associate (ISmuIPulseIntrinsic iPulse)
        {
            Throw.ForNull (iPulse);
            // Binding an intrinsic is what enables the setup; Disable in the base class clears the
            // flag but keeps this reference.
            this.iPulse = iPulse;
            this.enabled = true;
        }

        #endregion

        #region # local #

        protected override IQualifiedDouble GetPulseBase ()
        {
            // With no intrinsic bound, a zero qualified value is returned, so callers always get
            // an object and never null.
            return (iPulse == null) ? SetupIntrinsic.CreateQualifiedDouble (0.0, 0.0, false) : iPulse.PulseBase;
        }

        protected override void SetPulseBase (IQualifiedDouble value)
        {
            if (iPulse != null) {
                iPulse.PulseBase = value;
            }
        }

        #endregion

        #region # fields #

        private ISmuIPulseIntrinsic iPulse;

        #endregion
    }
}
