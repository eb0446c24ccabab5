/*
 * Current-source range predicate that chooses a range per value. The subclass's Confine maps the
 * value first, and the traits then pick a range for the mapped value under the stored ranging
 * mode.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    public abstract class SmuFloatingIsRangePredicate : ISmuIsRangePredicate
    {
        private readonly SmuTraits traits;
        private readonly SmuIsRanging ranging;
        protected SmuFloatingIsRangePredicate(SmuTraits traits, SmuIsRanging ranging)
        {
            this.traits = Verify.NotNull<SmuTraits>(traits);
            this.ranging = Verify.NotNull<SmuIsRanging>(ranging);
        }

        /// <summary>
        /// Called on every Range call before the traits lookup; the mapping is defined entirely by
        /// the subclass.
        /// </summary>
        protected abstract double Confine(double value);

        public SmuIsRange Range(double value)
        {
            return traits.GetIsRange(ranging, Confine(value));
        }
    }
}
