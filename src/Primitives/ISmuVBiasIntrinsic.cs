/*
 * Declares the settings of an SMU bias in its V form: the V-form source range, the source value
 * and its compliance. It mirrors the I-form bias member for member.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuVBiasIntrinsic
    {
        /// <summary>
        /// SMUがソースとして設定しているレンジを取得または設定します。
        /// </summary>
        SmuVsRanging Ranging { get; set; }

        /// <summary>
        /// Read-only set of V-form rangings offered next to the settable Ranging.
        /// </summary>
        SmuVsRangingSet Rangings { get; }

        /// <summary>
        /// SMUのソースの情報を取得または設定します。
        /// </summary>
        IQualifiedDouble Source {get;set;}


        /// <summary>
        /// SMUのコンプライアンスの情報を取得または設定します。
        /// </summary>
        IQualifiedDouble Compliance {get; set;}


    }
}
