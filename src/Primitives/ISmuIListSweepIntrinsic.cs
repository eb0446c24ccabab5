/*
 * Declares the settings of an I-form list sweep. Its source values come as a QualifiedDoubleTable
 * rather than a start and stop, alongside range, compliance and power compliance. It also has
 * factories for a range predicate and a lead bias.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuIListSweepIntrinsic
    {
        /// <summary>
        /// SMUがソースとして設定しているレンジを取得または設定します。
        /// </summary>
        SmuIsRanging Ranging { get; set; }

        SmuIsRangingSet Rangings { get; }

        /// <summary>
        /// SMUのソースの情報を取得または設定します。
        /// </summary>
        QualifiedDoubleTable Sources { get; set; }


        /// <summary>
        /// Read-only range reported for the table in Sources.
        /// </summary>
        IQualifiedDoubleRange SourcesRange { get; }

        /// <summary>
        /// SMUのコンプライアンスの情報を取得または設定します。
        /// </summary>
        IQualifiedDouble Compliance { get; set; }

        IQualifiedDouble PowerCompliance { get; set; }

        ISmuIsRangePredicate CreateRangePredicate();

        SmuIBiasIntrinsic CreateLeadBias();
    }
}
