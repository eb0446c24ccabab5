/*
 * Declares the settings of a synchronous sweep in its V form. Its source is given by an offset and
 * a ratio, so Start and Stop can only be read. The other members and factories mirror the I-form
 * synchronous sweep with V-form ranging types.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuSyncVSweepIntrinsic
    {
        /// <summary>
        /// SMUがソースとして設定しているレンジを取得または設定します。
        /// </summary>
        SmuVsRanging Ranging { get; set; }

        /// <summary>
        /// Read-only set of V-form rangings offered next to Ranging.
        /// </summary>
        SmuVsRangingSet Rangings { get; }

        /// <summary>
        /// SMUのソース値のオフセットを取得または設定します。
        /// </summary>
        IQualifiedDouble Offset { get; set; }

        /// <summary>
        /// SMUのソース値の比率を取得または設定します。
        /// </summary>
        IQualifiedDouble Ratio { get; set; }

        /// <summary>
        /// Read-only here; only Offset and Ratio are set on a synchronous sweep.
        /// </summary>
        IQualifiedDouble Start { get; }

        IQualifiedDouble Stop { get; }

        /// <summary>
        /// SMUがソース値を測定する制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble Compliance { get; set; }

        /// <summary>
        /// SMUの消費電力制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble PowerCompliance { get; set; }

        /// <summary>
        /// Read-only values named after Ranging, Start, Stop, Compliance and PowerCompliance, as a
        /// ranging and plain doubles.
        /// </summary>
        SmuVsRanging RangingValue { get; }

        double StartValue { get; }

        double StopValue { get; }

        double ComplianceValue { get; }

        double PowerComplianceValue { get; }


        ISmuVsRangePredicate CreateRangePredicate();

        /// <summary>
        /// Returns a bias intrinsic of the matching V form.
        /// </summary>
        SmuVBiasIntrinsic CreateLeadBias();
    }
}
