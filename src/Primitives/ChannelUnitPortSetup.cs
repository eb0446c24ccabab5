/*
 * Builds the port setup for a channel unit as an abstract XML-serializable class, with a provider
 * base and a provider set that returns the first setup a provider produces. Subclasses supply only
 * the resource descriptor, which the interface and public ResDscr both read through GetResDscr on
 * every access. The class holds no state of its own, so both constructors pass straight through to
 * Setup.
 */
#region using
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("ChannelUnitPortSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class ChannelUnitPortSetup : Setup, IChannelUnitPortSetup
    {
        #region Protected Methods

        protected ChannelUnitPortSetup(ISetupContext context) : base(context)
        { }

        protected ChannelUnitPortSetup(ChannelUnitPortSetup x) : base(x)
        { }

        protected abstract ResourceDescriptor GetResDscr();

        #endregion

        #region Public Properties

        [XmlIgnore]
        IResourceDescriptor IChannelUnitPortSetup.ResDscr { get { return (GetResDscr()); } }

        /// <summary>
        /// Not serialized; it is always recomputed from GetResDscr.
        /// </summary>
        [XmlIgnore]
        public ResourceDescriptor ResDscr { get { return (GetResDscr()); } }

        /// <summary>
        /// True here; a subclass can override it to report false. It is left out of XML.
        /// </summary>
        [XmlIgnore]
        public virtual bool Mutable { get { return (true); } }

        #endregion
    }

    /// <summary>
    /// The set below never calls Test and moves on when Create returns null, so Create should
    /// return null for descriptors it does not handle.
    /// </summary>
    public abstract class ChannelUnitPortSetupProvider
    {
        #region Public Methods

        public abstract bool Test(IResourceDescriptor dscr);
        public abstract ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr);

        #endregion

        #region Protected Methods

        protected ChannelUnitPortSetupProvider() { }

        #endregion
    }

    public class ChannelUnitPortSetupProviderSet
    {
        /// <summary>
        /// Static and shared by every set instance; it holds one SmuPortSetupProvider.
        /// </summary>
        private static readonly ChannelUnitPortSetupProvider[]
            setupProviders = new ChannelUnitPortSetupProvider[]
                              {
                                  new SmuPortSetupProvider(),
                              };

        #region Public Methods

        /// <summary>
        /// Returns null when no provider produces a setup, including when GetProviders returns an
        /// empty array.
        /// </summary>
        public ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr)
        {
            ChannelUnitPortSetupProvider[] providers = GetProviders();

            foreach (ChannelUnitPortSetupProvider provider in providers)
            {
                ChannelUnitPortSetup setup = provider.Create(context, dscr);
                if (setup != null)
                    return setup;
            }
            return null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Override hook for the provider list, read again on each Create call.
        /// </summary>
        protected virtual ChannelUnitPortSetupProvider[] GetProviders()
        {
            return (setupProviders);
        }

        #endregion
    }
}
