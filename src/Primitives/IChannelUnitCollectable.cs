using System.Collections;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// チャネルのコレクションの収集者になり得るオブジェクトのインスタンスを定義します。
    ///  全てのチャネル及びモジュールから ChannelUnit の情報を 引き抜いて、管理することができる。
    ///  管理するだけならICollectionがふさわしいが、LETCALをチャネル全部以外をおこなう必要のある機種があるため、
    ///  全チャネルから取り出す仕組みが必要なため。
    ///  モジュールから取得できるということがミソ。
    /// </summary>
    public interface IChannelUnitCollectable : ICollection
    {
        /// <summary>
        /// instrumentの指定したモジュールからチャネルの情報を収集して、ChannelUnitのオブジェクトを生成し成功すればTrueを返します。
        /// </summary>
        /// <param name="slot">モジュールスロットを指定します</param>
        /// <param name="untQR">モジュールの情報を指定します</param>
        /// <returns>指定したモジュールから生成できればTrueさもなければFalse</returns>
        bool Collect(ModuleSlot slot, UntQR untQR);

        /// <summary>
        /// コレクションに収集したチャネルの情報を配列にして返します
        /// </summary>
        /// <returns>収集したチャネルの情報</returns>
        ChannelUnit[] ToArray();
    }
}
