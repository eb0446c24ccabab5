/*
 * Builds an SmuIvMonitorSetup for SMU resources: Test accepts only SmuDescriptor instances, and
 * Create returns null for any other descriptor.
 */
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  public class SmuIvMonitorSetupProvider : ChannelUnitMonitorSetupProvider
  {
    public override bool Test(IResourceDescriptor dscr)
    {
      return dscr is SmuDescriptor;
    }

    public override ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor resDscr)
    {
      var smuDscr = resDscr as SmuDescriptor;
      if (smuDscr != null)
      {
        return Create(context, smuDscr);
      }

      return null;
    }

    /// <summary>
    /// Subclasses can override this to return a different setup type for the same SMU descriptor.
    /// </summary>
    protected virtual ChannelUnitMonitorSetup Create(ISetupContext context, SmuDescriptor smuDscr)
    {
      return new SmuIvMonitorSetup(context, smuDscr);
    }
  }
}
