/*
 * Decodes current-monitor readings exactly as its base decoder does, and also holds an
 * SmuIOffsetInfo given at construction. The one-argument constructor supplies a fresh default
 * SmuIOffsetInfo, and a null one is rejected.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class AsHrSmuImAdjustedDataDecoder : AsHrSmuImDataDecoder
	{

		private SmuIOffsetInfo	offsetInfo;
		
	
		public AsHrSmuImAdjustedDataDecoder( DatumDescriptor datumDscr )
					: this( datumDscr, new SmuIOffsetInfo() ) {}
		
		public AsHrSmuImAdjustedDataDecoder( DatumDescriptor datumDscr, SmuIOffsetInfo offsetInfo )
					: base( datumDscr )
		{
			Throw.ForNull( offsetInfo );

			this.offsetInfo	= offsetInfo;
		}

	}
}
