using System.Xml.Serialization;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a DC dumping port.
    /// </summary>
    [XmlRoot("NullSmuPort", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class NullSmuPort : ChannelUnitPort
    {

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public NullSmuPort()
        {
            // do nothing;
        }

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public NullSmuPort(NullSmu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            // do nothing;
        }

        /// <summary>
        /// Idles the channel; the null SMU sends nothing.
        /// </summary>
        protected override void IdleChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Activates the channel; the null SMU sends nothing.
        /// </summary>
        protected override void ActivateChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Inactivates the channel; the null SMU sends nothing.
        /// </summary>
        protected override void InactivateChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Dumps the channel; the null SMU sends nothing.
        /// </summary>
        protected override void DampChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Stabilizes the channel; the null SMU sends nothing.
        /// </summary>
        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Resumes the channel; the null SMU sends nothing.
        /// </summary>
        protected override void ResumeChannel(IControlUnitIO cuio)
        {
            // do nothing;
        }

        /// <summary>
        /// Determines whether the zero bias is applicable for this port.
        /// </summary>
        /// <returns><c>true</c></returns>
        protected override bool PredicateZeroBias()
        {
            // The result depends on no port or channel state, so every call reports zero bias as
            // applicable. None of the channel overrides in this class sends anything to the
            // control unit, and no setting is held here that could change the answer. Any future
            // override that sources output through this port must revisit this predicate.
            return true;
        }

    }

}
