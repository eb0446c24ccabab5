/*
 * Fixes a current range once, at construction, from pulsed SMU traits. The range is taken for the
 * largest magnitude among pulse base, peak start and peak stop; for example 0.001, -0.05 and 0.02
 * give 0.05. The ranging argument is checked for null before use.
 */
using System;
using System.Linq;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class SmuIPulseSweepRangePredicate : SmuFixedIsRangePredicate
	{
        #region ## methods ##

        public SmuIPulseSweepRangePredicate (SmuTraits traits, SmuIsRanging ranging, double pulseBase, double peakStart, double peakStop)
			: base (new PulsedSmuTraits (traits).GetIsRange (Verify.NotNull (ranging), Math.Max (Math.Abs (pulseBase), Math.Max (Math.Abs (peakStart), Math.Abs (peakStop)))))
		{
		}

		#endregion
	}
}
