/*
 * Port for the channel of an AsHrSmu unit that always reports zero bias as true. It idles its
 * channel by writing three objects built from the channel, in a fixed order.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System.Xml.Serialization;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    [XmlRoot("SmuFixedAsuPort", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuFixedAsuPort : ChannelUnitPort
    {
        public SmuFixedAsuPort()
        {
        }

        public SmuFixedAsuPort(AsHrSmu unit)
            : base(Verify.NotNull<AsHrSmu>(unit).Channel)
        {
        }

        /// <summary>
        /// Writes directly rather than enqueueing, in the order Cn, In, then Fl with Switch.Off.
        /// </summary>
        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Write(new Cn(channel));
            cuio.Write(new In(channel));
            cuio.Write(new Fl(Switch.Off, channel));
        }

        /// <summary>
        /// Returns true regardless of any setting.
        /// </summary>
        protected override bool PredicateZeroBias()
        {
            return true;
        }
    }
}
