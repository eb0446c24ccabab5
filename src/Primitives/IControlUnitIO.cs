using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// インストゥルメントの制御ユニットで入出力を実装するにふさわしいオブジェクトのインスタンスであることを定義します。
    /// </summary>
    public interface IControlUnitIO : Spa.Primitives.IControlUnitIO, ICommandWriter, IResponseReader, IQuery
    {
        /// <summary>
        /// Line frequency of the control unit, held as an XxLfq.Frequencies value. Both get and set
        /// are exposed, so callers can change it as well as read it.
        /// </summary>
        XxLfq.Frequencies LineFrequency { get; set; }

        /// <summary>
        /// Read-only flag. Despite the Descriptor in its name it is a bool, not an IDescriptor, so
        /// it cannot be offered as a choice set the way the other descriptors are.
        /// </summary>
        bool FixtureModelDescriptor { get; }

        /// <summary>
        /// Declared with the plain EventHandler, so subscribers get only the sender and empty
        /// EventArgs. Any interlock detail has to be read back from the control unit itself.
        /// </summary>
        event EventHandler InterlockOpened;

        /// <summary>
        /// 制御ユニットを閉じます。
        /// </summary>
        void Close();

        /// <summary>
        /// チャネル構成情報のキャッシュと履歴、及びレスポンスバッファをクリアします。 保留コマンの発行。1ms以上の時間がかかります。
        /// </summary>
        void Clear();

        /// <summary>
        /// すべてのチャネル構成をクリアします
        /// </summary>
        /// <remarks>
        /// リセットに関わるコマンド（CL,RC,DCなど…）は使われないので
        /// CLR,EXAコマンドやコンフィグの初期化処理を実施します。
        /// </remarks>
        void Reset();

        /// <summary>
        /// レスポンスバッファを空にします。
        /// </summary>
        void ClearBuffer();

        /// <summary>
        /// NERにて NEA をクリアします。
        /// エラーは一つだけクリアされます。
        /// 
        /// 従来の PeekErrorReport と違い、ErrorReport をリストにしていません。
        /// 初期チェックで稀にエラーが残っているケースがあるのでそれを無視するためです。
        /// ErrorReport のリストを直接捌きたい場合は QueryAsString で処理できます。
        /// </summary>
        /// <remarks>1ms以上の時間がかかることがあります</remarks>
        void ClearError();

        /// <summary>
        /// 制御ユニットの実行が完了するまで(OPC? = 1)になるまで待機します。
        /// </summary>
        /// <param name="timeout">最大待機時間[ms]</param>
        /// <returns>制御ユニットの実行完了を検知できた場合は true</returns>
        /// <remarks>指定時間経過後に OPC? = 可能になることもあります。少し猶予を持って判断を行うとよいでしょう</remarks>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentException">楽器で未処理の例外</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentTimeoutException">タイムアウト</exception>
        /// <exception cref="Models.Spa.Primitives.ServiceInterface.InstrumentErrorException">楽器がエラーを表示</exception>
        bool WaitForIssue(TimeSpan timeout);

        /// <summary>
        /// printer/timer を振り切るように読み込み、制御ユニットの実行が完了するまで(printer or timer の enable 状態が 0 )になるまで待機します。
        /// </summary>
        /// <param name="timeout">最大待機時間[ms]</param>
        /// <returns>制御ユニットの実行完了を検知できた場合は true</returns>
        bool WaitForZero(TimeSpan timeout);

        /// <summary>
        /// printer/timer を振り切るように読み込み、制御ユニットの実行が完了するまで(printer or timer の enable 状態が 0 )になるまで待機します。
        /// </summary>
        bool WaitForZero();

        /// <summary>
        /// 拡張コマンドモードに入るためのエスケープ文字列を送信します。
        /// </summary>
        void EnterExtendedCommandMode();

        /// <summary>
        /// 拡張コマンドを抜けるためのエスケープ文字列を送信します。
        /// </summary>
        void ExitExtendedCommandMode();

        /// <summary>
        /// Takes no command argument, unlike the Write overloads inherited from ICommandWriter, so
        /// callers cannot pass a timeout or a queued command here.
        /// </summary>
        void WriteAb();

        /// <summary>
        /// Execは楽器の変更にアクセスするのでリエントラントではない代わりに、ロックを取る必要があります。
        /// 他の楽器アクセスはExecからの呼び出しが保証されているので、ロックを取る必要がありません。
        /// LockContextメソッドはExecのロックを同時に行うために作りました。
        /// </summary>
        /// <param name="timeout">ロックまでの待機時間/ms</param>
        IDisposable LockContext(TimeSpan timeout);


        /// <summary>
        /// Execは楽器の変更にアクセスするのでリエントラントではない代わりに、ロックを取る必要があります。
        /// 他の楽器アクセスはExecからの呼び出しが保証されているので、ロックを取る必要がありません。
        /// LockContextメソッドはExecのロックを同時に行うために作りました。
        /// </summary>
        IDisposable LockContext();
    }
}
