using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// データ変換機能を持ったデコーダーが持つべきインターフェイスを定義します
    /// </summary>
    public interface IConvertableDataDecoder
    {
        /// <summary>
        /// 内包するコンバーターを取得します
        /// </summary>
        IChannelDataConverter Converter { get; }

    }
}
