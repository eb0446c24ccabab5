using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// When a sweep stops: never, at any abnormal measurement (compliance, overflow, oscillation...), or it
    /// skips the rest of a step at any abnormal measurement. With a power compliance the sweep must stop or skip.
    /// </summary>
    public static class SweepStopCriterion
    {
        public static readonly IDescriptor None;
        public static readonly IDescriptor StopAnyAbnormal;
        public static readonly IDescriptor SkipAnyAbnormal;

        /// <summary>All the criteria.</summary>
        public static readonly IDescriptorSet Set;

        /// <summary>The criteria a sweep with a power compliance can take.</summary>
        public static readonly IDescriptorSet PowerCompliantSet;

        static SweepStopCriterion()
        {
            DescriptorSet set = new DescriptorSet();
            set.Add(None = new Descriptor("None"));
            set.Add(StopAnyAbnormal = new Descriptor("Stop at any abnormal"));
            set.Add(SkipAnyAbnormal = new Descriptor("Skip at any abnormal"));
            Set = set;

            DescriptorSet powerCompliantSet = new DescriptorSet();
            powerCompliantSet.Add(StopAnyAbnormal);
            powerCompliantSet.Add(SkipAnyAbnormal);
            PowerCompliantSet = powerCompliantSet;
        }

        /// <summary>
        /// The criterion named <paramref name="value"/>, or null when there is none.
        /// </summary>
        public static IDescriptor FindInSet(string value)
        {
            return DescriptorFinder.Find(value, Set);
        }
    }
}
