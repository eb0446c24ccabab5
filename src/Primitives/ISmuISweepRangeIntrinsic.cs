using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Sweep range settings tied to one Smu. Inspect gives the settings as they would behave in a
    /// given SweepMode, and ToCommand turns them into a command.
    /// </summary>
    public interface ISmuISweepRangeIntrinsic
    {

        /// <summary>
        /// SMUのインスタンスを取得または設定します。
        /// </summary>
        Smu Smu { get; set; }

        /// <summary>
        /// SMUの特性を取得します。
        /// </summary>
        SmuTraits Traits { get; }

        /// <summary>
        /// SMUがソースに設定する設定するレンジ値を取得または設定します。
        /// </summary>
        SmuIsRanging Ranging { get; set; }

        /// <summary>
        /// SMUのソース値の開始値を取得または設定します。
        /// </summary>
        IQualifiedDouble Start { get; set; }

        /// <summary>
        /// SMUのソース値の終了値を取得または設定します。
        /// </summary>
        IQualifiedDouble Stop { get; set; }

        /// <summary>
        /// SMUがソース値を測定する制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble Compliance { get; set; }

        /// <summary>
        /// SMUの消費電力制限値を取得または設定します。
        /// </summary>
        IQualifiedDouble PowerCompliance { get; set; }

        /// <summary>
        /// SMUソース値のスケールを取得または設定します。
        /// </summary>
        Series Scale { get; set; }


        /// <summary>
        /// Read-only value of Ranging. This interface offers no setter, so changes go through
        /// Ranging.
        /// </summary>
        SmuIsRanging RangingValue { get; }

        /// <summary>
        /// Read-only double form of Start. Change it through Start.
        /// </summary>
        double StartValue { get; }

        /// <summary>
        /// Read-only double form of Stop. Change it through Stop.
        /// </summary>
        double StopValue { get; }

        /// <summary>
        /// Read-only double form of Compliance.
        /// </summary>
        double ComplianceValue { get; }

        /// <summary>
        /// Read-only double form of PowerCompliance.
        /// </summary>
        double PowerComplianceValue { get; }

        /// <summary>
        /// Decides an auto range from a source value.
        /// </summary>
        ISmuIsRangePredicate CreateRangePredicate();

        /// <summary>
        /// Creates a bias intrinsic from these settings.
        /// </summary>
        SmuIBiasIntrinsic CreateLeadBias();

        /// <summary>
        /// 指定ソースレンジスイープモードを指定して、この指定モードで動作した場合の設定値を挙動にしたがったうえで取得します。
        /// </summary>
        /// <param name="mode">スイープモード</param>
        SmuSweepRangeIntrinsic Inspect(SweepMode mode);

        /// <summary>
        /// 指定ソースレンジスイープモードにおけるステップを設定して、コマンドとして返却します。
        /// 通常チャネル番号部は0番扱いになります。
        /// </summary>
        /// <param name="mode">スイープモード</param>
        /// <param name="step">ステップ数</param>
        /// <returns>コマンド</returns>
        ICommand ToCommand(SweepMode mode, int step);

        /// <summary>
        /// ToCommand(mode, step) treats the channel number part as 0, whereas this overload takes
        /// an output number instead.
        /// </summary>
        ICommand ToCommand(int outputNumber);

        /// <summary>
        /// オブジェクトのクローンを返却します。
        /// </summary>
        /// <returns>インスタンスのクローン</returns>
        object Clone();


    }
}
