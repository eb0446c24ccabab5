/*
 * Supplies only the type test for the inherited SmuMonitorDataDecoder decoding, so it keeps data
 * items whose C_DataType is "V".
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Agilent.B1500.DataModels;

    public class HrSmuVmDataDecoder : SmuMonitorDataDecoder {
        public HrSmuVmDataDecoder() : base() { }
        public HrSmuVmDataDecoder(DatumDescriptor datumDscr) : base(datumDscr) { }

        /// <summary>
        /// String.Equals compares case-sensitively, so a lowercase "v" fails.
        /// </summary>
        protected override bool TestType(DataFmtAscH13D data) {
            return data.C_DataType.Equals("V");
        }
    }
}
