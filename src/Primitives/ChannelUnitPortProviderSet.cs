/*
 * Picks a replacement SMU port for standby or non-standby, on or off, by asking each registered
 * ISmuPortProvider in turn. Each of the five methods takes the first non-null port a provider
 * returns, copies the current port's SelectorPort onto it, and returns it. When no provider
 * answers, currentPort itself comes back unchanged. The provider array is static and shared by all
 * instances, and its order decides which provider wins when more than one would answer.
 */
#region using

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class ChannelUnitPortProviderSet
    {
        /// <summary>
        /// Asked in this order; an earlier provider that returns a port hides every later one.
        /// </summary>
        private static readonly ISmuPortProvider[] smuProviders
            = new ISmuPortProvider[]
                  {
                      new HrSmuPortProvider(),

                      new MpSmuPortProvider(),
                      new HpSmuPortProvider(),

                      new AsHrSmuPortProvider(),
                  };

        #region Smu 

        /// <summary>
        /// The voltage-step bias alone drives the provider's choice; currentPort supplies only the
        /// SelectorPort and the fallback, and it must be non-null whenever a provider matches,
        /// because its SelectorPort is read.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic,
                                               ChannelUnitPort currentPort)
        {
            foreach (ISmuPortProvider provider in smuProviders)
            {
                ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
                if (port != null)
                {
                    // Overwrites any SelectorPort the provider set, so the replacement keeps the
                    // current port's selector.
                    port.SelectorPort = currentPort.SelectorPort;
                    return (port);
                }
            }
            return (currentPort);
        }
        /// <summary>
        /// The same search as the overload above, for a current-step bias.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic,
                                               ChannelUnitPort currentPort)
        {
            foreach (ISmuPortProvider provider in smuProviders)
            {
                ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
                if (port != null)
                {
                    port.SelectorPort = currentPort.SelectorPort;
                    return (port);
                }
            }
            return (currentPort);
        }
        /// <summary>
        /// Here the provider also gets currentPort, so it can build the new port from it.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit,
                                                  ChannelUnitPort currentPort)
        {
            foreach (ISmuPortProvider provider in smuProviders)
            {
                ChannelUnitPort port = provider.CreateNonStandbyOn(unit, currentPort);
                if (port != null)
                {
                    port.SelectorPort = currentPort.SelectorPort;
                    return (port);
                }
            }
            return (currentPort);
        }
        /// <summary>
        /// Providers get only the unit; currentPort is used only for the selector and the fallback.
        /// </summary>
        public ChannelUnitPort CreateStandbyOff(ChannelUnit unit,
                                                  ChannelUnitPort currentPort)
        {
            foreach (ISmuPortProvider provider in smuProviders)
            {
                ChannelUnitPort port = provider.CreateStandbyOff(unit);
                if (port != null)
                {
                    port.SelectorPort = currentPort.SelectorPort;
                    return (port);
                }
            }
            return (currentPort);
        }
        /// <summary>
        /// As in CreateNonStandbyOn, the provider receives currentPort along with the unit.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit,
                                                  ChannelUnitPort currentPort)
        {
            foreach (ISmuPortProvider provider in smuProviders)
            {
                ChannelUnitPort port = provider.CreateNonStandbyOff(unit, currentPort);
                if (port != null)
                {
                    port.SelectorPort = currentPort.SelectorPort;
                    return (port);
                }
            }
            // No provider matched, so the caller keeps its existing port object.
            return (currentPort);
        }

        #endregion
    }
}
