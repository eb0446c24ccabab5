/*
 * Port for a GnduSmu's channel. Every channel-state hook (idle, activate, inactivate, damp,
 * stabilize, resume) does nothing, and the port always reports zero bias. The parameterless
 * constructor lets XmlSerializer, which the XmlRoot attribute targets, create instances.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Xml.Serialization;
	using Agilent.B1500.ObjectModels;

	[XmlRoot("GnduPort", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class GnduPort : ChannelUnitPort
	{
		public GnduPort()
		{
		}

		/// <summary>
		/// unit goes through Verify.NotNull before its Channel is handed to the base constructor.
		/// </summary>
		public GnduPort(GnduSmu unit)
			: base(Verify.NotNull(unit).Channel)
		{
		}

		protected override void IdleChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		protected override void ActivateChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		protected override void InactivateChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		protected override void DampChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		protected override void StabilizeChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		protected override void ResumeChannel(IControlUnitIO cuio)
		{
			//no-op
		}

		/// <summary>
		/// Reports zero bias whatever the channel state, since this port never drives the channel.
		/// </summary>
		protected override bool PredicateZeroBias()
		{
			return true;
		}
	}
}
