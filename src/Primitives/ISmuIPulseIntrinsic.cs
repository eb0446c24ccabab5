/*
 * Declares the one setting an I-form pulse adds: the pulse base level as a qualified value.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuIPulseIntrinsic
    {
        /// <summary>
        /// ソースを設定したSMUのインスタンスに対するパルスのベースレベルを取得または設定します。
        /// </summary>
        IQualifiedDouble PulseBase { get; set; }
    }
}
