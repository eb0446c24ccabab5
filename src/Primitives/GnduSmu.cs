/*
 * Smu model for the ground unit. All instances share one static VirtualSmuTraits, the model string
 * is "GNDU", and the descriptor comes from SmuDescriptor.CreateGndu. Monitoring is not offered.
 * Both current decoder factories and the auto-ranging equivalent throw NotSupportedException, but
 * the voltage decoder factory throws InvalidOperationException, so a caller that catches only one
 * of these types misses the other.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System;
	using System.Xml.Serialization;
	using Agilent.B1500.ObjectModels;
	using Agilent.B1500.DataModels;
	using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

	[XmlRoot("GnduSmu", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class GnduSmu : Smu
	{
		static readonly VirtualSmuTraits traits = new VirtualSmuTraits();

		public GnduSmu()
		{
		}

		public override SmuTraits Traits
		{
			get { return GnduSmu.traits; }
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			throw new NotSupportedException();
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, 
			Intrinsics.SmuImRanging ranging, Intrinsics.Ait ait)
		{
			throw new NotSupportedException();
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// number is ignored; every instance gets the same GNDU descriptor.
		/// </summary>
		public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
		{
			return ServiceInterface.SmuDescriptor.CreateGndu();
		}

		protected override string GetModel()
		{
			return "GNDU";
		}

		protected override Intrinsics.SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			throw new NotSupportedException();
		}
	}
}
