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
  public class SmuVSpotRangePredicate: SmuFloatingVsRangePredicate {

    /// <summary>
    /// Constructs an object with the specified traits
    /// </summary>
    /// <param name="traits">SMU traits</param>
    /// <param name="ranging">SMU voltage ranging setting</param>
    public SmuVSpotRangePredicate(SmuTraits traits, SmuVsRanging ranging): base(traits, ranging) {
    }

    /// <summary>
    /// Confines a value within a limited range
    /// </summary>
    /// <param name="value">evaluated value</param>
    /// <returns>confined value</returns>
    protected override double Confine(double value) {
      // The value passes through unchanged, because there is no base level to cover. Unlike the
      // pulse variant, the sign is kept as given.
      return value;
    }
  }
}
