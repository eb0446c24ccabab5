/*
 * Describes one SMU module type: a shared static traits object, decoders for current and voltage
 * monitor data, a descriptor built by SmuDescriptor.CreateMp, and a fixed model string. The
 * current-monitor decoder applies offset correction only when QueryIOffsetInfo returns information
 * for the given ranging and Ait.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Xml = System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Xml.XmlRoot("MpSmu8B", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class MpSmu8B : Smu, IMpSmu
	{
		public MpSmu8B() {}

		public MpSmu8B(ModuleSlot slot)
			: this(slot, null) {}

		public MpSmu8B(ModuleSlot slot, string revision)
			: base(slot, revision) {}

		public override SmuTraits Traits
		{
			get { return traits; }
		}

		/// <summary>
		/// A single traits instance is shared by every MpSmu8B.
		/// </summary>
		private static readonly MpSmu8BTraits traits = new MpSmu8BTraits();

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return new MpSmuImDataDecoder(datumDscr);
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait)
		{
			SmuIOffsetInfo info = QueryIOffsetInfo(ranging, ait);
			// When no offset information is found, this falls back to the same unadjusted decoder
			// that the one-argument overload returns.
			return (null != info) ? new MpSmuImAdjustedDataDecoder(datumDscr, info) : new MpSmuImDataDecoder(datumDscr);
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return new MpSmuVmDataDecoder(datumDscr);
		}

		public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
		{
			return ServiceInterface.SmuDescriptor.CreateMp(number);
		}

		protected override string GetModel()
		{
			return "E5281B";
		}

		protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			// A new SmuIm1nALimitedAutoRanging is returned on each call.
			return new SmuIm1nALimitedAutoRanging();
		}
	}
}
