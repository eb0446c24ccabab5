/*
 * Smu model reporting "E5290A", sharing one static HpSmu9ATraits across instances. The
 * parameterless constructor serves XML serialization, and the slot constructors pass slot and
 * optional revision to the base Smu. With ranging and ait given, the current decoder factory asks
 * the base class for offset information. It builds an adjusted decoder when some exists and a
 * plain HpSmuImDataDecoder when none does. The voltage decoder is always HpSmuVmDataDecoder.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Xml.Serialization;
	using Agilent.B1500.ObjectModels;
	using Agilent.B1500.DataModels;
	using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
	
	[XmlRoot("HpSmu9A", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class HpSmu9A : Smu, ServiceInterface.IHpSmu
	{
		static readonly HpSmu9ATraits traits = new HpSmu9ATraits();

		public HpSmu9A() {}
		/// <summary>
		/// Given only a slot, the revision is null.
		/// </summary>
		public HpSmu9A(Intrinsics.ModuleSlot slot) : this(slot, null) {}
		public HpSmu9A(Intrinsics.ModuleSlot slot, string revision)
			: base(slot, revision) {}
			
		public override SmuTraits Traits
		{
			get { return HpSmu9A.traits; }
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return new HpSmuImDataDecoder(datumDscr);
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, 
			Intrinsics.SmuImRanging ranging, Intrinsics.Ait ait)
		{
			// A null result means no offset data, so the unadjusted decoder follows.
			var offsetInfo = QueryIOffsetInfo(ranging, ait);
			if (offsetInfo != null)
				return new HpSmuImAdjustedDataDecoder(datumDscr, offsetInfo);
			return new HpSmuImDataDecoder(datumDscr);
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return new HpSmuVmDataDecoder(datumDscr);
		}

		public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
		{
			// The descriptor takes the caller's number, as for the E5280A model.
			return ServiceInterface.SmuDescriptor.CreateHp(number);
		}

		protected override string GetModel()
		{
			return "E5290A";
		}

		protected override Intrinsics.SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			// 1 nA limited auto-ranging is reported as this unit's auto-ranging equivalent.
			return new Intrinsics.SmuIm1nALimitedAutoRanging();
		}
	}
}
