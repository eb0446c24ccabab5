using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// 応答の受信を提供します。
    /// </summary>
    public interface IResponseReader
    {
        /// <summary>
        /// 整修値の応答を受信します。
        /// </summary>
        /// <returns>受信した整数値</returns>
        int ReadAsInt();

        /// <summary>
        /// 指定した時間内に、整数値の応答を受信します。
        /// </summary>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <returns>受信した整数値</returns>
        int ReadAsInt(int timeout);

        /// <summary>
        /// 文字列の応答を受信します。
        /// </summary>
        /// <returns>受信した文字列</returns>
        string ReadAsString();

        /// <summary>
        /// 指定した時間内に、文字列の応答を受信します。
        /// </summary>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <returns>受信した文字列</returns>
        string ReadAsString(int timeout);

        /// <summary>
        /// コンマ区切りの文字列の応答を受信し、文字列の配列に変換して返します。
        /// </summary>
        /// <returns>変換された文字列の配列</returns>
        string[] ReadCsvAsStringArray();

        /// <summary>
        /// 指定した制指定した時間内に、コンマ区切りの文字列の応答を受信し、文字列の配列に変換して返します。
        /// </summary>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <returns>変換された文字列の配列</returns>
        string[] ReadCsvAsStringArray(int timeout);

        /// <summary>
        /// セミコロン区切りの文字列の応答を受信し、文字列の配列に変換して返します。
        /// </summary>
        /// <returns>変換された文字列の配列</returns>
        string[] ReadSsvAsStringArray();

        /// <summary>
        /// 指定した制指定した時間内に、セミコロン区切りの文字列の応答を受信し、文字列の配列に変換して返します。
        /// </summary>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <returns>変換された文字列の配列</returns>
        string[] ReadSsvAsStringArray(int timeout);

        /// <summary>
        /// 指定した個数のバイナリ列の応答を受信して、byte配列で返します。
        /// </summary>
        /// <param name="count">指定したいbyte列の個数</param>
        /// <returns>指定した個数のbyte列</returns>
        byte[] ReadAsByteArray(int count);

        /// <summary>
        /// 指定した時間内に指定した個数のバイナリ列の応答を受信して、byte配列で返します。
        /// </summary>
        /// <param name="count">指定したいbyte列の個数</param>
        /// <returns>指定した個数のbyte列</returns>
        byte[] ReadAsByteArray(int count, int timeout);

        /// <summary>
        /// Unlike the other readers, this fills a buffer the caller owns instead of returning a new
        /// array. Check the int result rather than assuming that count items were read.
        /// </summary>
        int Read(DataFmtAscH13DCollection buffer, int count);

        /// <summary>
        /// Same as the two-argument Read, with timeout given in milliseconds as in the other
        /// timeout overloads of this interface.
        /// </summary>
        int Read(DataFmtAscH13DCollection buffer, int count, int timeout);
    }
}
