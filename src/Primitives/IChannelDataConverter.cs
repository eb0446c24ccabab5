using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// データを交通整理するためのオブジェクトによるインスタンスを定義します。
    /// </summary>
    public interface IChannelDataConverter
    {
        /// <summary>
        /// 変換します
        /// </summary>
        /// <returns>変換された QualifiedDouble のリスト</returns>
        IQualifiedDouble[] Convert();
    }
}
