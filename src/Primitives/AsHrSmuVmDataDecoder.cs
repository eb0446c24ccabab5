/*
 * Decodes SMU monitor data, accepting only records whose data type field is V.
 */
using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class AsHrSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        public AsHrSmuVmDataDecoder()
        {
        }

        public AsHrSmuVmDataDecoder(DataModels.DatumDescriptor datumDscr)
            : base(datumDscr)
        {
        }

        protected override bool TestType(DataFmtAscH13D data)
        {
            // An ordinal, case-sensitive match, so only an exact uppercase V passes.
            return data.C_DataType.Equals("V");
        }
    }
}
