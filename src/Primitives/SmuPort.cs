/*
 * Binds a port to the channel of one of several SMU unit types, and defines the commands used to
 * idle that channel.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
   using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

   using System.Xml.Serialization;

   [XmlRoot(ElementName = nameof(SmuPort), Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
   public class SmuPort : ChannelUnitPort
   {
      public SmuPort() {}

      /// <summary>
      /// Each typed constructor rejects a null unit and then takes its Channel. The parameterless
      /// constructor serves XML serialization.
      /// </summary>
      public SmuPort(HrSmu6A unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(HrSmu unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(MpSmu8A unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(MpSmu8B unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(MpSmu9A unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(HpSmu8A unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(HpSmu8B unit) : base(Verify.NotNull(unit).Channel) {}

      public SmuPort(HpSmu9A unit) : base(Verify.NotNull(unit).Channel) {}

      protected override void IdleChannel(IControlUnitIO cuio)
      {
         // Writes four commands to the control unit for this port's channel, in this fixed order.
         // The last two pass Switch.Off.
         cuio.Write(new Cn(new Channel[] { channel }));
         cuio.Write(new In(new Channel[] { channel }));
         cuio.Write(new Ssr(channel, Switch.Off));
         cuio.Write(new Fl(Switch.Off, new Channel[] { channel }));
      }

      /// <summary>
      /// Returns true unconditionally for this port type.
      /// </summary>
      protected override bool PredicateZeroBias() => true;
   }
}
