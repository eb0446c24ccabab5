using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

  using LormeTix.Intrinsics;

  /// <summary>
  /// A SMU voltage source range predicate object for spot measurement
  /// </summary>
  /// <remarks>
  /// Its range is confined to be flexible with configuration,
  /// that is, its qualifier is flexible. This object is useful
  /// to compose SMU voltage sweep setups, which does not have
  /// the initial voltage baseline for list sweep.
  /// </remarks>
  public class SmuVPulseSpotRangePredicate: SmuFloatingVsRangePredicate {

    /// <summary>
    /// Stored as a magnitude, so the sign of the base does not affect range selection.
    /// </summary>
    private readonly double pulseBase;

    /// <summary>
    /// Constructs an object with specified parameters
    /// </summary>
    /// <param name="traits">SMU traits</param>
    /// <param name="ranging">SMU voltage ranging setting</param>
    /// <param name="pulseBase">pulse baseine voltage value</param>
    public SmuVPulseSpotRangePredicate(SmuTraits traits, SmuVsRanging ranging, double pulseBase)
      : base(new PulsedSmuTraits(traits), ranging) {
      // Only the magnitude matters. A -2 V base and a 2 V base confine values the same way.
      this.pulseBase = Math.Abs(pulseBase);
    }

    /// <summary>
    /// Confines a value within a limited range
    /// </summary>
    /// <param name="value">evaluated value</param>
    /// <returns>confined value</returns>
    protected override double Confine(double value) {
      // The confined value never falls below the base. Example: base 2 V and value -1.5 V give 2,
      // so the range still covers the base.
      return Math.Max(this.pulseBase, Math.Abs(value));
    }
  }
}
