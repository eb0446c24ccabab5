/*
 * Range predicate for a pulsed current spot output that builds its base on pulsed SMU traits. The
 * value it confines is the larger of the pulse base magnitude and the value's magnitude, so the
 * pulse base is always covered.
 */
using System;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class SmuIPulseSpotRangePredicate : SmuFloatingIsRangePredicate
	{
		#region ## methods ##

		public SmuIPulseSpotRangePredicate (SmuTraits traits, SmuIsRanging ranging, double pulseBase)
			: base (new PulsedSmuTraits (traits), ranging)
		{
			this.pulseBase = Math.Abs (pulseBase);
		}

		#endregion

		#region # local #

		protected override double Confine (double value)
		{
			// Signs are dropped. For example, a pulse base of -0.01 with a value of 0.002 gives
			// 0.01, and a value of -0.05 gives 0.05.
			return Math.Max (pulseBase, Math.Abs (value));
		}

		#endregion

		#region # fields #

		private readonly double pulseBase;

		#endregion
	}
}
