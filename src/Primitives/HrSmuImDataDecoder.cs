/*
 * Decodes monitored current data from high-resolution SMUs. The base decoder accepts a record only
 * when its data type field is exactly "I". The adjusted decoder also stores an SmuIOffsetInfo, and
 * when none is given it gets a new default one.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    #region HrSmuImDataDecoder

    public class HrSmuImDataDecoder : SmuMonitorDataDecoder
    {
        public HrSmuImDataDecoder()
            : base() { }

        public HrSmuImDataDecoder( DatumDescriptor datumDscr )
            : base( datumDscr ) { }

        override protected bool TestType( DataFmtAscH13D data )
        {
            // The comparison is exact and case-sensitive, so a lowercase "i" is rejected.
            return data.C_DataType.Equals( "I" );
        }
    }

    #endregion

    #region HrSmuImAdjustedDataDecoder

    public class HrSmuImAdjustedDataDecoder : HrSmuImDataDecoder
    {
        private SmuIOffsetInfo offsetInfo;

        public HrSmuImAdjustedDataDecoder( DatumDescriptor datumDscr )
            : this( datumDscr, new SmuIOffsetInfo() ) { }

        public HrSmuImAdjustedDataDecoder( DatumDescriptor datumDscr, SmuIOffsetInfo offsetInfo )
            : base( datumDscr )
        {
            Throw.ForNull( offsetInfo );

            this.offsetInfo = offsetInfo;
        }

    }

    #endregion
}
