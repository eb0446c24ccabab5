using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// VirtualSmuなモニタデータのデコーダーの実装を提供します。
    /// </summary>
    /// <remarks>
    /// SmuがIzで、かつレンジがVirtualRangingなら true を返します。
    /// モニタデータの場合は、Time と Index は NaN にします。
    /// </remarks>
    public class VirtualSmuImDataDecoder : SmuMonitorDataDecoder
    {
        /// <summary>
        /// VirualSmuImDataDecoder の新しいインスタンスを生成します。
        /// </summary>
        public VirtualSmuImDataDecoder() { }

        /// <summary>
        /// VirualSmuImDataDecoder の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="datumDscr">チャネル及びインデックスの番号を指定します</param>
        public VirtualSmuImDataDecoder(DatumDescriptor datumDscr)
            : base(datumDscr) { }

        /// <summary>
        /// Decides whether this decoder accepts a datum. This override looks only at the data type
        /// field.
        /// </summary>
        protected override bool TestType(DataFmtAscH13D data)
        {
            // Accepts only data whose C_DataType equals "I". No other field is examined here.
            return data.C_DataType.Equals("I");
        }
    }


    /// <summary>
    /// VirtualSmuなモニタデータのデコーダーの実装を提供します。
    /// </summary>
    /// <remarks>
    /// SmuがVzで、かつレンジがVirtualRangingなら true を返します。
    /// モニタデータの場合は、Time と Index は NaN にします。
    /// </remarks>
    public class VirtualSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        /// <summary>
        /// VirualSmuVmDataDecoder の新しいインスタンスを生成します。
        /// </summary>
        public VirtualSmuVmDataDecoder() { }

        /// <summary>
        /// VirualSmuVmDataDecoder の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="datumDscr">チャネル及びインデックスの番号を指定します</param>
        public VirtualSmuVmDataDecoder(DatumDescriptor datumDscr)
            : base(datumDscr) { }

        /// <summary>
        /// Decides whether this decoder accepts a datum. This override looks only at the data type
        /// field.
        /// </summary>
        protected override bool TestType(DataFmtAscH13D data)
        {
            // Accepts only data whose C_DataType equals "V". No other field is examined here.
            return data.C_DataType.Equals("V");
        }
    }
}
