/*
 * Range predicate for a non-pulsed current spot output that uses the SMU traits as given.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class SmuISpotRangePredicate : SmuFloatingIsRangePredicate
	{
		#region ## methods ##

		public SmuISpotRangePredicate (SmuTraits traits, SmuIsRanging ranging)
			: base (traits, ranging)
		{
		}

		#endregion

		#region # local #

		protected override double Confine (double value)
		{
			// The value is passed on unchanged, sign included, unlike the pulsed variant, which
			// takes magnitudes.
			return value;
		}

		#endregion

	}
}
