/*
 * Specializes SmuMonitorDataDecoder by overriding TestType so that it returns true only for
 * records whose C_DataType equals "I".
 */
using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    
	
	public class MpSmuImDataDecoder: SmuMonitorDataDecoder
	{
		public MpSmuImDataDecoder(): base() {}

        public MpSmuImDataDecoder(DatumDescriptor datumDscr): base(datumDscr) {}

        protected override bool TestType(DataFmtAscH13D data) 
        {
            return data.C_DataType.Equals("I");
        }
	}
}
