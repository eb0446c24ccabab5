namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// The current source rangings an SMU offers.
    /// </summary>
    [Serializable]
    public class SmuIsRangingSet : DescriptorSet
    {
        public SmuIsRangingSet(params SmuIsRanging[] rangings)
            : base(Verifier.NotNull(rangings))
        {
        }
    }

    /// <summary>
    /// The voltage source rangings an SMU offers.
    /// </summary>
    [Serializable]
    public class SmuVsRangingSet : DescriptorSet
    {
        public SmuVsRangingSet(params SmuVsRanging[] rangings)
            : base(Verifier.NotNull(rangings))
        {
        }
    }

    /// <summary>
    /// The current measurement rangings an SMU offers.
    /// </summary>
    [Serializable]
    public class SmuImRangingSet : DescriptorSet, ISmuImRangingSet
    {
        public SmuImRangingSet(params SmuImRanging[] rangings)
            : base(Verifier.NotNull(rangings))
        {
        }

        public new SmuImRanging this[int index]
        {
            get { return (SmuImRanging)base[index]; }
        }

        /// <summary>
        /// Returns the ranging of this set with the given mode and boundary.
        /// </summary>
        public SmuImRanging Resolve(IDescriptor mode, IDescriptor boundary)
        {
            for (int n = 0; n < Count; n++)
            {
                if (this[n].Mode.Equals(mode) && this[n].Boundary.Equals(boundary))
                    return this[n];
            }
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The voltage measurement rangings an SMU offers.
    /// </summary>
    [Serializable]
    public class SmuVmRangingSet : DescriptorSet, ISmuVmRangingSet
    {
        public SmuVmRangingSet(params SmuVmRanging[] rangings)
            : base(Verifier.NotNull(rangings))
        {
        }

        public new SmuVmRanging this[int index]
        {
            get { return (SmuVmRanging)base[index]; }
        }

        /// <summary>
        /// Returns the ranging of this set with the given mode and boundary.
        /// </summary>
        public SmuVmRanging Resolve(IDescriptor mode, IDescriptor boundary)
        {
            for (int n = 0; n < Count; n++)
            {
                if (this[n].Mode.Equals(mode) && this[n].Boundary.Equals(boundary))
                    return this[n];
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
