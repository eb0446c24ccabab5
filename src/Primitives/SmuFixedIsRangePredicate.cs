/*
 * Current-source range predicate that ignores the value it is asked about and always answers with
 * the range given to its constructor.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    public abstract class SmuFixedIsRangePredicate : ISmuIsRangePredicate
    {
        private readonly SmuIsRange range;
        protected SmuFixedIsRangePredicate(SmuIsRange range)
        {
            this.range = Verify.NotNull<SmuIsRange>(range);
        }

        /// <summary>
        /// The value is ignored, so even an out-of-range value gets the stored range and no
        /// exception.
        /// </summary>
        public SmuIsRange Range(double value)
        {
            return range;
        }
    }
}
