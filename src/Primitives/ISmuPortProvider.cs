/*
 * Declares factories that build a ChannelUnitPort for an SMU, split by standby on or off and by
 * whether the SELutP option is present. The two standby-on factories take a step-bias intrinsic,
 * one per form. The standby-off and non-standby factories start from the ChannelUnit instead. Both
 * non-standby factories also take the port currently in use, so the new port can be built with the
 * existing one in view.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// CMUの分担配置に対応してチャネルの情報を動的に扱いやすくするためのインターフェイスを提供します。
    /// </summary>
    public interface ISmuPortProvider
    {
        /// <summary>
        /// SMU(HPSMU)のSELutPオプション（SMUにsweepやstepさせられる機能）付きのチャネルの情報を扱うためのオブジェクトのインスタンスを生成して返します。
        /// </summary>
        ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic);

        /// <summary>
        /// I-form overload of CreateStandbyOn; it takes an SmuIStepBiasIntrinsic in place of the
        /// V-form one.
        /// </summary>
        ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic);

        /// <summary>
        /// SMU(HPSMU)のSELutPオプション（SMUにsweepやstepさせられる機能）のないチャネルの情報を扱うためののオブジェクトのインスタンスを生成して返します。
        /// </summary>
        /// <param name="unit">チャネルの構成情報</param>
        /// <returns>該当条件に合致したチャネルの情報</returns>
        ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort);

        /// <summary>
        /// SMU(HCSMU/HVSMU)のSELutPオプション（SMUにsweepやstepさせられる機能）付きのチャネルの情報を扱うためのオブジェクトのインスタンスを生成して返します。
        /// </summary>
        /// <param name="unit">チャネルの構成情報</param>
        /// <returns>該当条件に合致したチャネルの情報</returns>
        ChannelUnitPort CreateStandbyOff(ChannelUnit unit);

        /// <summary>
        /// SMU(HCSMU/HVSMU)のSELutPオプション（SMUにsweepやstepさせられる機能）のないチャネルの情報を扱うためののオブジェクトのインスタンスを生成して返します。
        /// </summary>
        /// <param name="unit">チャネルの構成情報</param>
        /// <returns>該当条件に合致したチャネルの情報</returns>
        ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort);
    }
}
