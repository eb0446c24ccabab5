using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// IQuery メソッド
    /// システムコンテキストは、IQuery の実装を提供します。
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// コマンドを送信し、指定のヘッダを含む応答を受信します。
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <returns>受信した応答のペイロード</returns>
        string QueryAsString(ICommand command);

        /// <summary>
        /// コマンドを送信し、指定のヘッダを含む応答を受信します。
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <param name="timeout">受信するまでの最大待機時間</param>
        /// <returns>受信した応答のペイロード</returns>
        string QueryAsString(ICommand command, int timeout);

    }
}
