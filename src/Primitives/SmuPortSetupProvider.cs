/*
 * Builds port setups for SMUs: Test accepts only SmuDescriptor resources, and Create turns such a
 * descriptor into a SmuPortSetup in the given context.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using SA = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using GP = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using SPSvc = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

    /// <summary>
    /// Creates a SMU's port setup.
    /// </summary>
    public class SmuPortSetupProvider : ChannelUnitPortSetupProvider
    {
        /// <summary>
        /// Tests scale-ability.
        /// </summary>
        public override bool Test(
            GP.IResourceDescriptor dscr
        )
        {
            // Any descriptor that is not a SmuDescriptor, including null, is rejected.
            return dscr is SPSvc.SmuDescriptor;
        }

        /// <summary>
        /// Makes a port setup.
        /// </summary>
        public override ChannelUnitPortSetup Create(
            ISetupContext context,
            GP.IResourceDescriptor resDscr
        )
        {
            SPSvc.SmuDescriptor smuDscr = resDscr as SPSvc.SmuDescriptor;
            if ( null != smuDscr ) {
                // Goes through the protected virtual overload, so a derived provider can return
                // another setup type.
                return Create( context, smuDscr );
            }

            // A non-SMU descriptor yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// Makes a port setup.
        /// </summary>
        protected virtual ChannelUnitPortSetup Create(
            ISetupContext context,
            SPSvc.SmuDescriptor smuDscr
        )
        {
            return new SmuPortSetup( context, smuDscr );
        }
    }
}
