using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// コマンドの送信を提供します。
    /// </summary>
    public interface ICommandWriter
    {
        /// <summary>
        /// 指定したコマンドを送信します。
        /// </summary> 
        /// <param name="command">送信するコマンド</param>
        /// <exception cref="ObjectDisposedException">オブジェクトが解放済み</exception>
        /// <exception cref="InvalidOperationException">オブジェクトが無効な状態</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentException">楽器で未処理の例外</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentTimeoutException">タイムアウト</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentErrorException">楽器がエラーを表示</exception>
        void Write(ICommand command);

        /// <summary>
        /// 指定したコマンドを送信します。
        /// </summary> 
        /// <param name="command">送信するコマンド</param>
        /// <param name="timeout">タイムアウト値[ミリ秒]</param>
        /// <exception cref="ObjectDisposedException">オブジェクトが解放済み</exception>
        /// <exception cref="InvalidOperationException">オブジェクトが無効な状態</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentException">楽器で未処理の例外</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentTimeoutException">タイムアウト</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentErrorException">楽器がエラーを表示</exception>
        void Write(ICommand command, int timeout);

        /// <summary>
        /// キューをクリアする。
        /// </summary>
        void ResetQueue();

        /// <summary>
        /// キューを開く。
        /// </summary>
        void OpenQueue();

        /// <summary>
        /// キューを閉じる。
        /// </summary>
        void CloseQueue();
        
        /// <summary>
        /// キューに溜まっているコマンドを各ユニットに投げる
        /// </summary>
        void FlushQueue();
        
        /// <summary>
        /// 指定したコマンドをキューに入れる。
        /// </summary>
        /// <param name="command">追加するコマンド</param>
        /// <returns>成功すれば True, 失敗すれば False</returns>
        bool Enqueue(ICommand command);

        /// <summary>
        /// 指定したコマンドをキューに入れる。
        /// </summary>
        /// <param name="commands">追加するコマンド</param>
        /// <returns>成功すれば True, 失敗すれば False</returns>
        bool Enqueue(ICommand[] commands);
        

        /// <summary>
        /// Takes a step count. This interface sets no range for count, so what zero or a negative
        /// value does is up to the implementing writer.
        /// </summary>
        void SetStep(int count);
    }
}
