/*
 * Describes what a setup step can reach through its context: the unit configuration, the control
 * unit I/O that commands go through, the channels kept connected, and the ADC and selector
 * settings. It is cloneable alongside the base setup context.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// セットアップをするための方法を提供します。
    /// </summary>
    public interface ISetupContext : Spa.Primitives.ISetupContext, System.ICloneable
    {
        /// <summary>
        /// インストゥルメントの機器構成情報を取得します。
        /// </summary>
        UnitConfiguration Configuration { get; }

        /// <summary>
        /// インストゥルメントの制御ユニットの入出力のインターフェイスを取得します。
        /// </summary>
        IControlUnitIO Cuio { get; }

        /// <summary>
        /// 切断せずに残すチャネルのコレクションを取得します。
        /// </summary>
        ChannelUnitPortCollection Retention { get; }

        /// <summary>
        /// 内部A/Dコンバータのない高速－高分解能測定ユニット（HRSMU）や多チャネルメジャーメントユニット（MCMU）
        /// が設定したスロットに挿入されているとき、測定設定のうちスポット測定 （MM）のアパーチャ，算術積分時間
        ///（AIT）及び総合測定時間に対する設定（ITM）を整合させます。
        /// 高秒分解能測定ユニット（HRSMU）及び多チャネル測定ユニット（MCMU）が，設定したスロットに挿入されて
        /// いない場合は、それ以前に保持していた現状の設定値を保持し続けます。
        /// </summary>
        Intrinsics.AitHs HsAdcSetting { get; set; }

        /// <summary>
        /// Settable counterpart of HsAdcSetting, for the high-resolution ADC.
        /// </summary>
        Intrinsics.AitHr HrAdcSetting { get; set; }

        /// <summary>
        /// Settable flag for the selector, carried with the ADC settings on the same context.
        /// </summary>
        bool SelectorSetting { get; set; }
    }
}
