using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Checks ports against one Selector and rewraps them. Wrap takes and returns
    /// SelectorChannelUnitPort, so its result can be wrapped again by another Selector. The
    /// overload with selectors also tests subordinate ports against those other selectors.
    /// </summary>
    public interface ISelectorPortWrapper
    {
        /// <summary>
        /// 指定ポートが該当するSelectorの配下ポートかをチェックします。
        /// </summary>
        /// <param name="port">チェック対象となるポート情報</param>
        /// <returns>Selectorの配下ポートなら true</returns>
        bool IsSubordinate(ChannelUnitPort port);

        /// <summary>
        /// 指定ポート配下の入力リストを取得します。
        /// </summary>
        /// <param name="port">Channel</param>
        /// <returns>接続されている入力ポートのリストを返す</returns>
        IList<Channel> QueryInputs(Channel port);

        /// <summary>
        /// 指定ポートの情報を Selector に置き換えた SelectorChannelUnitPort を生成します。
        /// </summary>
        /// <param name="port">保持対象</param>
        /// <returns>SelectorChannelUnitPort</returns>
        SelectorChannelUnitPort Wrap(SelectorChannelUnitPort port);

        /// <summary>
        /// 指定ポートの情報を Selector に置き換えた SelectorChannelUnitPort を生成します。
        /// </summary>
        /// <param name="port">保持対象</param>
        /// <param name="selectors">対象以外に配下ポートが該当するかを別途チェックするSelectorを指定する</param>
        /// <returns>SelectorChannelUnitPort</returns>
        SelectorChannelUnitPort Wrap(SelectorChannelUnitPort port, IList<ISelectorPortWrapper> selectors);
    }
}
