/*
 * Builds a fixed-range predicate from the range the traits give for the ranging and the larger
 * magnitude of start and stop, e.g. start -3, stop 2 give 3.
 */
using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>Voltage Sweep SMU Fixed Range Predicate.</summary>
    public class SmuVSweepRangePredicate : SmuFixedVsRangePredicate
    {
        public SmuVSweepRangePredicate(SmuTraits traits, SmuVsRanging ranging, double start, double stop)
            : base(Verify.NotNull(traits).GetVsRange(Verify.NotNull(ranging), Math.Max(Math.Abs(start), Math.Abs(stop))))
        {
        }
    }
}
