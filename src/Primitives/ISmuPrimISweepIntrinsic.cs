using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuPrimISweepIntrinsic
    {
        /// <summary>
        /// SMUのスイープモードを取得します。
        /// </summary>
        SweepMode Mode { get; }

        /// <summary>
        /// SMUの I/F 分離を使った制限モードの設定を取得または設定します。初期値はOFFです。SWEEP以外は無視されます。
        /// </summary>
        IDescriptor Locus { get; set; }

        /// <summary>
        /// Read-only set of locus descriptors offered next to Locus.
        /// </summary>
        IDescriptorSet Loci { get; }

        /// <summary>
        /// SMUソース値のスケールを取得または設定します。
        /// </summary>
        Series Scale { get; set; }

        /// <summary>
        /// Read-only set of series offered next to Scale.
        /// </summary>
        SeriesSet Scales { get; }
        
        /// <summary>
        /// SMUがソースとして設定しているレンジを取得または設定します。
        /// </summary>
        SmuIsRanging Ranging { get; set; }

        /// <summary>
        /// Read-only set of rangings offered next to Ranging.
        /// </summary>
        SmuIsRangingSet Rangings { get; }

        /// <summary>
        /// SMUのソース値の開始値を取得または設定します。
        /// </summary>
        IQualifiedDouble Start { get; set; }

        /// <summary>
        /// SMUのソース値の終了値を取得または設定します。
        /// </summary>
        IQualifiedDouble Stop { get; set; }

        /// <summary>
        /// SMUのソース値を変化させる時のステップサイズを取得または設定します。
        /// </summary>
        int Step { get; set; }

        /// <summary>
        /// SMUがソース値を測定する制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble Compliance { get; set; }

        /// <summary>
        /// SMUの消費電力制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble PowerCompliance { get; set; }


        /// <summary>
        /// Read-only values named after Ranging, Start, Stop, Compliance and PowerCompliance, given
        /// as a ranging and plain doubles rather than qualified values.
        /// </summary>
        SmuIsRanging RangingValue { get; }

        double StartValue { get; }

        double StopValue { get; }

        double ComplianceValue { get; }

        double PowerComplianceValue { get; }


        /// <summary>
        /// Returns the predicate that picks an I-form range from a source value.
        /// </summary>
        ISmuIsRangePredicate CreateRangePredicate();

        SmuIBiasIntrinsic CreateLeadBias();


    }
}
