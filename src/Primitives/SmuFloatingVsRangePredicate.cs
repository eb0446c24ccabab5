/*
 * Voltage-source range predicate that chooses a range per value. The subclass's Confine maps the
 * value first, and the traits then pick a range for the mapped value under the stored ranging
 * mode.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    public abstract class SmuFloatingVsRangePredicate : ISmuVsRangePredicate
    {
        private readonly SmuTraits traits;
        private readonly SmuVsRanging ranging;
        protected SmuFloatingVsRangePredicate(SmuTraits traits, SmuVsRanging ranging)
        {
            this.traits = Verify.NotNull<SmuTraits>(traits);
            this.ranging = Verify.NotNull<SmuVsRanging>(ranging);
        }

        /// <summary>
        /// Called on every Range call before the traits lookup; the mapping is defined entirely by
        /// the subclass.
        /// </summary>
        protected abstract double Confine(double value);

        public SmuVsRange Range(double value)
        {
            return traits.GetVsRange(ranging, Confine(value));
        }
    }
}
