/*
 * Voltage-source range predicate that ignores the value it is asked about and always answers with
 * the range given to its constructor.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    public abstract class SmuFixedVsRangePredicate : ISmuVsRangePredicate
    {
        private readonly SmuVsRange range;
        protected SmuFixedVsRangePredicate(SmuVsRange range)
        {
            this.range = Verify.NotNull<SmuVsRange>(range);
        }

        /// <summary>
        /// The value is ignored, so even an out-of-range value gets the stored range and no
        /// exception.
        /// </summary>
        public SmuVsRange Range(double value)
        {
            return range;
        }
    }
}
