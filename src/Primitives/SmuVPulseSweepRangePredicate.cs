using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

  using LormeTix.Intrinsics;

  /// <summary>
  /// SMU voltage range predicate for voltage sweep
  /// </summary>
  public class SmuVPulseSweepRangePredicate: SmuFixedVsRangePredicate {

    /// <summary>
    /// Constructs an object with specified parameters
    /// </summary>
    /// <param name="traits">SMU traits</param>
    /// <param name="ranging">SMU voltage ranging setting</param>
    /// <param name="pulseBase">pulse baseine voltage value</param>
    /// <param name="peakStart">pulse peak value in beginning</param>
    /// <param name="peakStop">pulse peak value in ending</param>
    public SmuVPulseSweepRangePredicate(SmuTraits traits, SmuVsRanging ranging, double pulseBase, double peakStart, double peakStop)
      : base((new PulsedSmuTraits(traits)).GetVsRange(
        Verify.NotNull<SmuVsRanging>(ranging), Math.Max(Math.Abs(pulseBase), Math.Max(Math.Abs(peakStart), Math.Abs(peakStop))))) {
    }
  }
}
