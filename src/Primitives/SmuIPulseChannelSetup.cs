/*
 * Sets up a current-pulse channel. It keeps delay, duration and SMU handling from
 * SmuPulseChannelSetup but hands its pulse base to an ISmuIPulseIntrinsic attached with Associate.
 * Until an intrinsic is attached, the pulse base reads as a qualified 0.0 and writes to it are
 * dropped.
 */
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Exception;
using Agilent.B1500.Instrumentation.Models.Spa.Exception.Utility;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuIPulseChannelSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIPulseChannelSetup : SmuPulseChannelSetup, ISmuIPulseChannelSetup
    {
        private ISmuIPulseIntrinsic iPulse;

        public SmuIPulseChannelSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
        }

        public SmuIPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context, smuDscr) {
            this.iPulse = null;
        }

        /// <summary>
        /// The association is not copied. A clone starts detached and needs its own Associate call.
        /// </summary>
        protected SmuIPulseChannelSetup(SmuIPulseChannelSetup x) : base(x) {
            this.iPulse = null;
        }

        [XmlIgnore]
        public override IQualifiedDouble[] PulseBases {
            get {
                // The offered choices come from the resolved SMU's traits, not from the associated
                // intrinsic.
                return GetSmu().Traits.GetTypicalIPulseBases();
            }
        }

        public override object Clone() {
            return new SmuIPulseChannelSetup(this);
        }

        public void Associate(ISmuIPulseIntrinsic iPulse) {
            // Throw.ForNull rejects a null intrinsic, so this method cannot detach a setup once it
            // has been associated.
            Throw.ForNull(iPulse);

            this.iPulse = iPulse;
        }

        protected override IQualifiedDouble GetPulseBase() {
            if (this.iPulse!=null) {
                return this.iPulse.PulseBase;
            } else {
                return SetupIntrinsic.CreateQualifiedDouble(0.0, 0.0, false);
            }
        }

        protected override void SetPulseBase(IQualifiedDouble value) {
            if (this.iPulse!=null) {
                this.iPulse.PulseBase = value;
            }
        }
    }
}
