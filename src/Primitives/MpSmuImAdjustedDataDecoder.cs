/*
 * Current-monitor decoder that also holds an SmuIOffsetInfo, either passed in or a new default
 * instance. A null offset info is refused through Throw.ForNull.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    
	
	public class MpSmuImAdjustedDataDecoder: MpSmuImDataDecoder
	{
        private SmuIOffsetInfo    offsetInfo;

		public MpSmuImAdjustedDataDecoder(DatumDescriptor datumDscr): this(datumDscr, new SmuIOffsetInfo()) {}

        public MpSmuImAdjustedDataDecoder(DatumDescriptor datumDscr, SmuIOffsetInfo offsetInfo): base(datumDscr) 
        {
            Throw.ForNull(offsetInfo);
            this.offsetInfo = offsetInfo;
        }
	}
}
