using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Reads the data of the channels, one value per datum descriptor and per sample, in the order of
    /// <see cref="DatumDscrs"/>.
    /// </summary>
    public interface IChannelDataReader
    {
        /// <summary>The data read, in the order their values are written to the buffers.</summary>
        IDatumDescriptorSet DatumDscrs { get; }

        /// <summary>
        /// Reads one sample of every datum into <paramref name="buffer"/> from <paramref name="offset"/> on.
        /// </summary>
        /// <returns>The number of values read, or -1 when the data have ended.</returns>
        int Read(int timeout, IQualifiedDouble[] buffer, int offset);
    }
}
