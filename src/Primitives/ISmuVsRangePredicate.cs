/*
 * Declares a rule that turns a source value into the SmuVsRange to use for auto-ranging. The
 * V-form intrinsics hand one out from CreateRangePredicate.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public interface ISmuVsRangePredicate
    {
         /// <summary>
        /// ソース値からオートレンジを判定します。
        /// </summary>
        /// <param name="source">ソース値</param>
        /// <returns>判定した結果のレンジ</returns>
        SmuVsRange Range(double source);
    }
}
