using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Converts the measurement range names of an SMU monitor setup to their descriptors.
    /// </summary>
    public interface ISmuMonitorSetupTranslator
    {
    }
}
