using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The states of a semiconductor relay of the selector: the default path, or the PGU path opened.
    /// </summary>
    public static class SemiconductorRelayState
    {
        public static readonly IDescriptor Default;
        public static readonly IDescriptor PGOpen;
        public static readonly IDescriptorSet Set;

        static SemiconductorRelayState()
        {
            DescriptorSet set = new DescriptorSet();
            set.Add(Default = new Descriptor("DEFAULT"));
            set.Add(PGOpen = new Descriptor("PG OPEN"));
            Set = set;
        }

        /// <summary>
        /// The state of <see cref="Set"/> equal to <paramref name="value"/>, or null when there is none.
        /// </summary>
        public static IDescriptor FindInSet(IDescriptor value)
        {
            int index = Set.IndexOf(value);
            return index < 0 ? null : Set[index];
        }
    }
}
