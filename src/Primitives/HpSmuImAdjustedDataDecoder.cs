/*
 * Decodes current-monitor data the same way HpSmuImDataDecoder does. It also holds an
 * SmuIOffsetInfo, which is either passed in or newly created by the one-argument constructor.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class HpSmuImAdjustedDataDecoder : HpSmuImDataDecoder
	{
        private SmuIOffsetInfo offsetInfo;

        public HpSmuImAdjustedDataDecoder(DatumDescriptor datumDscr)
            : this(datumDscr, new SmuIOffsetInfo())
        {
        }

        public HpSmuImAdjustedDataDecoder(DatumDescriptor datumDscr, SmuIOffsetInfo offsetInfo)
            : base(datumDscr)
        {
            // Checks the argument before the field is assigned.
            Throw.ForNull(offsetInfo);

            this.offsetInfo = offsetInfo;
        }
    }
}
