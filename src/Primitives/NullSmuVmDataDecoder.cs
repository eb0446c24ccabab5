/*
 * Decodes voltage monitor data for a position with no SMU. It keeps the SmuMonitorDataDecoder base
 * behaviour and narrows only the test that decides which data items belong to it.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Voltage monitor data decoder for no SMU.
    /// </summary>
    public class NullSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        #region Setup
        public NullSmuVmDataDecoder ()
        { }

        public NullSmuVmDataDecoder (DatumDescriptor datumDscr)
            : base (datumDscr)
        { }
        #endregion

        #region MonitorDataDecoder override
        protected override bool TestType (DataFmtAscH13D data)
        {
            // Accepts a data item only when its data type field equals "V"; items of any other
            // type are left to other decoders.
            return data.C_DataType.Equals ("V");
        }
        #endregion
    }
}
