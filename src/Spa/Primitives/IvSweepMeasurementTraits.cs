using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// The limits of the number of samples of a sweep measurement: the samples of the primary sweep (up to
    /// 1001 steps, twice that for a double sweep) times the steps of the secondary sweep (up to 1001).
    /// </summary>
    public static class IvSweepMeasurementTraits
    {
        public const int MaxPrimarySampleCount = 2002;
        public const int MaxSecondaryCount = 1001;

        /// <summary>
        /// Makes sure a sweep with <paramref name="primarySampleCount"/> samples of the primary sweep and
        /// <paramref name="secondaryCount"/> steps of the secondary sweep can be measured.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">A count is less than 1 or beyond its limit.</exception>
        public static void AssertInRange(int primarySampleCount, int secondaryCount)
        {
            if (primarySampleCount < 1 || primarySampleCount > MaxPrimarySampleCount)
            {
                throw new ArgumentOutOfRangeException("primarySampleCount", primarySampleCount,
                    "The samples of the primary sweep must be 1 to " + MaxPrimarySampleCount + ".");
            }
            if (secondaryCount < 1 || secondaryCount > MaxSecondaryCount)
            {
                throw new ArgumentOutOfRangeException("secondaryCount", secondaryCount,
                    "The steps of the secondary sweep must be 1 to " + MaxSecondaryCount + ".");
            }
        }
    }
}
