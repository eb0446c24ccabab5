/*
 * Decodes SMU monitor data as voltage readings, relying on SmuMonitorDataDecoder for everything
 * except the type test.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    using System;
    using IO = System.IO;
    using DM = Agilent.B1500.DataModels;
    using HW = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using HI = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using HL= Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

    public class HpSmuVmDataDecoder : SmuMonitorDataDecoder {
        public HpSmuVmDataDecoder() : base() {
        }
        public HpSmuVmDataDecoder(DM.DatumDescriptor datumDscr) : base(datumDscr) {
        }
        /// <summary>
        /// Accepts a record only when its C_DataType compares equal to "V" under Equals; otherwise
        /// returns false.
        /// </summary>
        protected override bool TestType(HW.DataFmtAscH13D data) {
            return data.C_DataType.Equals("V");
        }
    }
}
