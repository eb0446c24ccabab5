using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Monitor (measurement) setup of one SMU.
    /// </summary>
    public interface ISmuMonitorSetup
    {
        IAdcType AdcType { get; set; }

        IAdcTypeSet AdcTypes { get; }
    }

    /// <summary>
    /// Current monitor setup of one SMU.
    /// </summary>
    public interface ISmuIMonitorSetup : ISmuMonitorSetup
    {
        ISmuImRanging Ranging { get; set; }

        ISmuImRangingSet Rangings { get; }
    }

    /// <summary>
    /// Voltage monitor setup of one SMU.
    /// </summary>
    public interface ISmuVMonitorSetup : ISmuMonitorSetup
    {
        ISmuVmRanging Ranging { get; set; }

        ISmuVmRangingSet Rangings { get; }
    }

    /// <summary>
    /// Current or voltage monitor setup of one SMU; one of them is effective.
    /// </summary>
    public interface ISmuIvMonitorSetup
    {
        ISmuDescriptor SmuDscr { get; }

        ISmuMonitorSetup Monitor { get; }

        ISmuIMonitorSetup IMonitor { get; }

        ISmuVMonitorSetup VMonitor { get; }

        bool Mutable { get; }
    }
}
