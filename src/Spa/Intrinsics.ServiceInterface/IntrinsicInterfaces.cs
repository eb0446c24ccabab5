namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
    using Agilent.B1500.DataModels;

    /// <summary>
    /// A current measurement ranging of an SMU.
    /// </summary>
    public interface ISmuImRanging : IDescriptor
    {
    }

    /// <summary>
    /// A voltage measurement ranging of an SMU.
    /// </summary>
    public interface ISmuVmRanging : IDescriptor
    {
    }

    /// <summary>
    /// The current measurement rangings an SMU offers.
    /// </summary>
    public interface ISmuImRangingSet : IDescriptorSet
    {
    }

    /// <summary>
    /// The voltage measurement rangings an SMU offers.
    /// </summary>
    public interface ISmuVmRangingSet : IDescriptorSet
    {
    }

    /// <summary>
    /// An A/D converter of the measurement units (high speed, high resolution).
    /// </summary>
    public interface IAdcType : IDescriptor
    {
    }

    /// <summary>
    /// The A/D converters a measurement unit offers.
    /// </summary>
    public interface IAdcTypeSet : IDescriptorSet
    {
    }

    /// <summary>
    /// A slot of the instrument's mainframe.
    /// </summary>
    public interface ISlot
    {
    }

    /// <summary>
    /// A channel of the instrument (the output of a channel unit).
    /// </summary>
    public interface IChannel
    {
    }
}
