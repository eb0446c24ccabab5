/*
 * Builds the monitor setup for one channel unit as an abstract, XML-serializable class, with a
 * provider base and a provider set that picks a concrete setup. Subclasses supply the channel
 * unit, the resource descriptor and the decoder that selects a datum. The explicit interface
 * members and the public ChannelUnit and ResDscr properties all call those abstract getters on
 * every read, so nothing is cached. ChannelUnitMonitorSetupProviderSet.Create asks each registered
 * provider in array order and returns the first non-null setup, or null when none produces one.
 */
#region using

using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// The XML namespace here differs from the CLR namespace, so serialized documents must use this
    /// string, not the namespace the class lives in.
    /// </summary>
    [XmlRoot("ChannelUnitMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class ChannelUnitMonitorSetup : Setup, IChannelUnitMonitorSetup
    {
        /// <summary>
        /// Monitoring flag: false in a newly built setup, and carried across by the copy
        /// constructor.
        /// </summary>
        private bool enabled;

        #region Public Methods

        public abstract ChannelDataDecoder SelectDatum(DatumDescriptorSet data);
        /// <summary>
        /// By default this wraps the single decoder from SelectDatum in a one-element array, so a
        /// null from SelectDatum gives an array holding one null element; override it when a
        /// monitor yields several decoders.
        /// </summary>
        public virtual ChannelDataDecoder[] SelectDatumSet(DatumDescriptorSet data)
        {
            return new[] {SelectDatum(data)};
        }

        #endregion

        #region Protected Methods

        protected ChannelUnitMonitorSetup(ISetupContext context) : base(context)
        {
            enabled = false;
        }

        /// <summary>
        /// Copy constructor: the base copies the Setup state, and this one adds only the enabled
        /// flag.
        /// </summary>
        protected ChannelUnitMonitorSetup(ChannelUnitMonitorSetup x) : base(x)
        {
            enabled = x.enabled;
        }

        protected abstract ChannelUnit GetChannelUnit();

        protected abstract ResourceDescriptor GetResDscr();

        #endregion

        #region Public Properties

        public bool Enabled
        {
        	get { return enabled; }
        	set { enabled = value; }
        }

        [ XmlIgnore]
        IChannelUnit IChannelUnitMonitorSetup.ChannelUnit { get { return (GetChannelUnit()); } }

        public ChannelUnit ChannelUnit { get { return (GetChannelUnit()); } }

        [ XmlIgnore]
        IResourceDescriptor IChannelUnitMonitorSetup.ResDscr { get { return (GetResDscr()); } }
        
        public ResourceDescriptor ResDscr { get { return (GetResDscr()); } }

        #endregion
    }

    /// <summary>
    /// The provider set below never calls Test and treats a null from Create as "not handled", so
    /// Create should return null for unsupported descriptors; a throw would end the whole search.
    /// </summary>
    public abstract class ChannelUnitMonitorSetupProvider
    {
        #region Public Methods

        public abstract bool Test(IResourceDescriptor dscr);
        public abstract ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr);
        
        #endregion

        #region Protected Methods

        protected ChannelUnitMonitorSetupProvider(){}

        #endregion
    }

    public class ChannelUnitMonitorSetupProviderSet
    {
        /// <summary>
        /// Static, so every set instance shares it; it holds one SmuIvMonitorSetupProvider.
        /// </summary>
        private static readonly ChannelUnitMonitorSetupProvider[]
            setupProviders = new ChannelUnitMonitorSetupProvider[]
                              {
                                  new SmuIvMonitorSetupProvider(),
                              };

        #region Public Methods

        public ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr)
        {
            ChannelUnitMonitorSetupProvider[] providers = GetProviders();

            foreach (ChannelUnitMonitorSetupProvider provider in providers)
            {
                ChannelUnitMonitorSetup setup = provider.Create(context, dscr);
                if (setup != null)
                    return setup;
            }
            // Reached when every provider returns null, or when GetProviders yields an empty
            // array.
            return null;
        }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Override to supply a different provider list; Create reads it again on each call.
        /// </summary>
        protected virtual ChannelUnitMonitorSetupProvider[] GetProviders()
        {
            return (setupProviders);
        }

        #endregion
    }
}
