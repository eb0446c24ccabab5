using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
    /// <summary>
    /// The descriptors that tell an SMU ranging apart: its mode, the range boundary it is limited to or fixed
    /// at, and the range rating (how the current measurement range follows the value).
    /// </summary>
    public static class SmuRanging
    {
        /// <summary>
        /// The ranging modes: auto, limited auto (not below a boundary) and fixed.
        /// </summary>
        public static class Mode
        {
            public static readonly IDescriptor Auto;
            public static readonly IDescriptor LimitedAuto;
            public static readonly IDescriptor Fixed;
            public static readonly IDescriptorSet Set;

            static Mode()
            {
                DescriptorSet set = new DescriptorSet();
                set.Add(Auto = new Descriptor("Auto"));
                set.Add(LimitedAuto = new Descriptor("Limited Auto"));
                set.Add(Fixed = new Descriptor("Fixed"));
                Set = set;
            }
        }

        /// <summary>
        /// The boundaries of the current ranges; <see cref="None"/> (an empty name) for auto ranging.
        /// </summary>
        public static class IBoundary
        {
            public static readonly IDescriptor None;
            public static readonly IDescriptor I1pA;
            public static readonly IDescriptor I10pA;
            public static readonly IDescriptor I100pA;
            public static readonly IDescriptor I1nA;
            public static readonly IDescriptor I10nA;
            public static readonly IDescriptor I100nA;
            public static readonly IDescriptor I1uA;
            public static readonly IDescriptor I10uA;
            public static readonly IDescriptor I100uA;
            public static readonly IDescriptor I1mA;
            public static readonly IDescriptor I10mA;
            public static readonly IDescriptor I100mA;
            public static readonly IDescriptor I200mA;
            public static readonly IDescriptor I1A;
            public static readonly IDescriptorSet Set;

            static IBoundary()
            {
                DescriptorSet set = new DescriptorSet();
                set.Add(None = new Descriptor(string.Empty));
                set.Add(I1pA = new Descriptor("1pA"));
                set.Add(I10pA = new Descriptor("10pA"));
                set.Add(I100pA = new Descriptor("100pA"));
                set.Add(I1nA = new Descriptor("1nA"));
                set.Add(I10nA = new Descriptor("10nA"));
                set.Add(I100nA = new Descriptor("100nA"));
                set.Add(I1uA = new Descriptor("1uA"));
                set.Add(I10uA = new Descriptor("10uA"));
                set.Add(I100uA = new Descriptor("100uA"));
                set.Add(I1mA = new Descriptor("1mA"));
                set.Add(I10mA = new Descriptor("10mA"));
                set.Add(I100mA = new Descriptor("100mA"));
                set.Add(I200mA = new Descriptor("200mA"));
                set.Add(I1A = new Descriptor("1A"));
                Set = set;
            }

            /// <summary>
            /// The boundary named <paramref name="value"/> (e.g. "100nA"), or null when there is none.
            /// </summary>
            public static IDescriptor FindInSet(string value)
            {
                return DescriptorFinder.Find(value, Set);
            }
        }

        /// <summary>
        /// The boundaries of the voltage ranges; <see cref="None"/> (an empty name) for auto ranging.
        /// </summary>
        public static class VBoundary
        {
            public static readonly IDescriptor None;
            public static readonly IDescriptor V500mV;
            public static readonly IDescriptor V2V;
            public static readonly IDescriptor V5V;
            public static readonly IDescriptor V20V;
            public static readonly IDescriptor V40V;
            public static readonly IDescriptor V100V;
            public static readonly IDescriptor V200V;
            public static readonly IDescriptorSet Set;

            static VBoundary()
            {
                DescriptorSet set = new DescriptorSet();
                set.Add(None = new Descriptor(string.Empty));
                set.Add(V500mV = new Descriptor("0.5V"));
                set.Add(V2V = new Descriptor("2V"));
                set.Add(V5V = new Descriptor("5V"));
                set.Add(V20V = new Descriptor("20V"));
                set.Add(V40V = new Descriptor("40V"));
                set.Add(V100V = new Descriptor("100V"));
                set.Add(V200V = new Descriptor("200V"));
                Set = set;
            }

            /// <summary>
            /// The boundary named <paramref name="value"/> (e.g. "20V"), or null when there is none.
            /// </summary>
            public static IDescriptor FindInSet(string value)
            {
                return DescriptorFinder.Find(value, Set);
            }
        }

        /// <summary>
        /// The range ratings of the current measurement (RM): net (up and down), ceiling (up only),
        /// clipping (down only); <see cref="None"/> for a fixed range.
        /// </summary>
        public static class IRating
        {
            public static readonly IDescriptor None;
            public static readonly IDescriptor Net;
            public static readonly IDescriptor Ceiling;
            public static readonly IDescriptor Clipping;

            /// <summary>All the ratings, <see cref="None"/> included.</summary>
            public static readonly IDescriptorSet Set;

            /// <summary>The ratings a ranging that is not fixed can take.</summary>
            public static readonly IDescriptorSet Confines;

            static IRating()
            {
                DescriptorSet confines = new DescriptorSet();
                confines.Add(Net = new Descriptor("Net"));
                confines.Add(Ceiling = new Descriptor("Ceiling"));
                confines.Add(Clipping = new Descriptor("Clipping"));
                Confines = confines;

                DescriptorSet set = new DescriptorSet();
                set.Add(None = new Descriptor(string.Empty));
                set.Add(Net);
                set.Add(Ceiling);
                set.Add(Clipping);
                Set = set;
            }
        }
    }
}
