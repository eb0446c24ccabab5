/*
 * Defines the four sweep scales as shared static series and groups them into the full set, a
 * linear-only set and a log-only set, which reuse the same instances. FindInSet returns the first
 * series whose ToString equals the given text, or null.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>SMU Sweep Scale.</summary>
    public class SweepScale
    {
        public static readonly Series Linear;
        public static readonly Series Log10;
        public static readonly Series Log25;
        public static readonly Series Log50;

        public static readonly SeriesSet Set;
        public static readonly SeriesSet LinearSet;
        public static readonly SeriesSet LogSet;

        static SweepScale()
        {
            // Each field is assigned inside the array initializer, so the fields and all three
            // sets refer to the same objects.
            Series [] set = new [] { Linear = new LinearSeries(), Log10 = new Decadal10Series(), Log25 = new Decadal25Series(), Log50 = new Decadal50Series() };

            Set = new SeriesSet(set);
            LinearSet = new SeriesSet (new Series[] { Linear });
            LogSet = new SeriesSet (new Series[] { Log10, Log25, Log50 });
        }

        public static Series FindInSet(string value)
        {
            // The == comparison on strings is ordinal and case-sensitive, checked in the order
            // Linear, Log10, Log25, Log50.
            for (int i = 0; i < Set.Count; i++)
                if (Set[i].ToString() == value)
                    return Set[i];
            return null;
        }
    }
}
