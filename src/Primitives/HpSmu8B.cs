/*
 * Provides an SMU module whose decoders, descriptor, model string, auto-ranging equivalent and
 * traits come from the HP-specific variants. Its current-monitor decoder switches to an
 * offset-adjusted decoder when offset information is available for the given ranging and Ait.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("HpSmu8B", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class HpSmu8B : Smu, IHpSmu
    {
        public HpSmu8B() { }
        /// <summary>
        /// Chains to the two-argument constructor with a null revision.
        /// </summary>
        public HpSmu8B(ModuleSlot slot) : this(slot, null) { }
        public HpSmu8B(ModuleSlot slot, string revision) : base(slot, revision) { }

        public override SmuTraits Traits { get { return traits; } }

        public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
        {
            return new HpSmuImDataDecoder(datumDscr);
        }

        public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr,
            SmuImRanging ranging, Ait ait)
        {
            // A null result means no offset data applies, so the plain decoder is used, the same
            // one the single-argument overload returns.
            SmuIOffsetInfo offInfo = QueryIOffsetInfo(ranging, ait);
            if (offInfo != null)
                return new HpSmuImAdjustedDataDecoder(datumDscr, offInfo);
            return new HpSmuImDataDecoder(datumDscr);
        }

        public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
        {
            return new HpSmuVmDataDecoder(datumDscr);
        }

        public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
        {
            return ServiceInterface.SmuDescriptor.CreateHp(number);
        }

        protected override string GetModel() { return "E5280B"; }

        /// <summary>
        /// Each call builds a new ranging object rather than sharing one.
        /// </summary>
        protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent() { return new SmuIm1nALimitedAutoRanging(); }

        /// <summary>
        /// One static instance is shared by all HpSmu8B objects through Traits.
        /// </summary>
        private static readonly HpSmu8BTraits traits = new HpSmu8BTraits();
    }
}
