/*
 * Holds one setup for each averaging mode and tracks which one is in effect, limited to an allowed
 * set of switches. The allowed set is FullSet (AUTO, MANUAL, PLC) or TimeBaseSet (PLC only),
 * chosen by Configure. Any switch outside it is replaced by the set's first member through Filter
 * whenever the effective setup is read or assigned through Mode or Averaging. SetUp passes this
 * setup's context to the effective setup and then calls its SetUp, which sends the command and
 * commits the setting; the other two setups keep their values but are not sent.
 */
using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Setup information for the A/D converter.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
    public class HsAdcSetup : Setup, IHsAdcSetup
    {
        /// <summary>
        /// Chooses which of the two static switch sets Configure installs as the allowed set.
        /// </summary>
        public enum Configuration
        {
            FullSet,
            TimeBaseSet
        }

        [System.Xml.Serialization.XmlType( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.HsAdcSetup" )]
        public enum SetupSwitch
        {
            Auto,
            Manual,
            Plc
        }

        /// <summary>
        /// Shared by every instance; the instance field set points at one of these objects rather
        /// than a copy.
        /// </summary>
        public static ISet<SetupSwitch> FullSet;
        public static ISet<SetupSwitch> TimeBaseSet;

        static HsAdcSetup()
        {
            FullSet = new Set<SetupSwitch>() { SetupSwitch.Auto, SetupSwitch.Manual, SetupSwitch.Plc };
            TimeBaseSet = new Set<SetupSwitch>() { SetupSwitch.Plc };
        }

        /// <summary>
        /// The three mode setups always exist; the IO properties replace them with clones and
        /// reject null.
        /// </summary>
        private HsAdcAutoAveragingSetup auto;
        private HsAdcManualAveragingSetup manual;
        private HsAdcPlcAveragingSetup plc;
        /// <summary>
        /// Raw selection, which may lie outside the allowed set when written through Effective;
        /// readers pass it through Filter.
        /// </summary>
        private SetupSwitch effective;
        private ISet<SetupSwitch> set;

        [System.Xml.Serialization.XmlIgnore]
        public virtual IDescriptor Mode
        {
            get
            {
                // Reads go through Filter, so under TimeBaseSet this reports PLC even if the
                // stored switch is AUTO.
                return ( GetEffectiveAveraging().Mode );
            }
            set
            {
                SetEffectiveAveraging( value );
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IDescriptorSet Modes
        {
            get { return ( GetModes() ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IHsAdcAveragingSetup Averaging
        {
            get
            {
                return ( GetEffectiveAveraging() );
            }
            set
            {
                // The value must be one of this object's own three setup instances, matched by
                // reference; a clone or any other object makes GetSwitch throw ArgumentException.
                SetEffectiveAveraging( value );
            }
        }

        public SetupSwitch Effective
        {
            get { return ( this.effective ); }
            // Writes the switch as given, without Filter; the allowed set is applied later, when
            // the setup is read or sent.
            set { this.effective = value; }
        }

        #region IHsAdcSetup members

        [System.Xml.Serialization.XmlIgnore]
        IHsAdcAutoAveragingSetup IHsAdcSetup.Auto
        {
            get { return ( this.auto ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public HsAdcAutoAveragingSetup Auto
        {
            get { return ( this.auto ); }
        }

        public virtual HsAdcAutoAveragingSetup AutoIO
        {
            get { return ( this.auto ); }
            // Stores a clone of the given setup, so later changes to the caller's object do not
            // reach this setup, and the getter returns a different instance from the one assigned.
            set { this.auto = ( HsAdcAutoAveragingSetup )Verify.NotNull( value ).Clone(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        IHsAdcManualAveragingSetup IHsAdcSetup.Manual
        {
            get { return ( this.manual ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public HsAdcManualAveragingSetup Manual
        {
            get { return ( this.manual ); }
        }

        public virtual HsAdcManualAveragingSetup ManualIO
        {
            get { return ( this.manual ); }
            set { this.manual = ( HsAdcManualAveragingSetup )Verify.NotNull( value ).Clone(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        IHsAdcPlcAveragingSetup IHsAdcSetup.Plc
        {
            get { return ( this.plc ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public HsAdcPlcAveragingSetup Plc
        {
            get { return ( this.plc ); }
        }

        public virtual HsAdcPlcAveragingSetup PlcIO
        {
            get { return ( this.plc ); }
            set { this.plc = ( HsAdcPlcAveragingSetup )Verify.NotNull( value ).Clone(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        IHsAdcTimeAveragingSetup IHsAdcSetup.Time
        {
            // No time-based averaging setup exists here, so this interface member returns null.
            get { return null; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Double EquivalentApertureTime
        {
            // NaN while AUTO is in effect, because that setup reports no aperture time.
            get { return GetEffectiveAveraging().EquivalentApertureTime; }
        }

        #endregion IHsAdcSetup members

        public HsAdcSetup() : this( new NullSetupContext() ) { }

        public HsAdcSetup( ISetupContext context ) : base( context )
        {
            // All three mode setups share the same context; AUTO starts as the effective switch
            // within the full set.
            this.auto = new HsAdcAutoAveragingSetup( context );
            this.manual = new HsAdcManualAveragingSetup( context );
            this.plc = new HsAdcPlcAveragingSetup( context );
            this.effective = SetupSwitch.Auto;
            this.set = FullSet;
        }

        protected HsAdcSetup(
            ISetupContext context,
            HsAdcAutoAveragingSetup auto,
            HsAdcManualAveragingSetup manual,
            HsAdcPlcAveragingSetup plc )
            : base( context )
        {
            this.auto = Verify.NotNull( auto );
            this.manual = Verify.NotNull( manual );
            this.plc = Verify.NotNull( plc );
            this.effective = SetupSwitch.Auto;
            this.set = FullSet;
        }

        protected HsAdcSetup( HsAdcSetup x ) : base( x )
        {
            // Deep-copies each mode setup but keeps the allowed set by reference, which is one of
            // the shared static sets.
            this.auto = ( HsAdcAutoAveragingSetup )x.auto.Clone();
            this.manual = ( HsAdcManualAveragingSetup )x.manual.Clone();
            this.plc = ( HsAdcPlcAveragingSetup )x.plc.Clone();
            this.effective = x.effective;
            this.set = x.set;
        }

        public void Configure( Configuration configuration )
        {
            switch ( configuration )
            {
                case Configuration.FullSet:
                    this.set = FullSet;
                    break;
                case Configuration.TimeBaseSet:
                    this.set = TimeBaseSet;
                    break;
                default:
                    // An unknown Configuration value, for example a cast integer, is rejected
                    // before the allowed set changes.
                    throw new ArgumentException();
            }

            // Re-filters the stored switch right away, so switching to TimeBaseSet turns a stored
            // MANUAL into PLC, the set's only member; switching back does not restore MANUAL.
            this.effective = Filter( this.effective );
        }

        public override void Preset( ISetupContext context )
        {
            base.Preset( context );
            // After the base preset runs, the private overload presets all three mode setups with
            // Context, not only the effective one.
            this.Preset();
        }

        public override void SetUp()
        {
            FixUpConfiguration();

            HsAdcAveragingSetup effective = GetEffectiveAveraging();

            // Passes this object's Context to the effective setup before its SetUp writes the
            // command.
            effective.Preset( Context );
            effective.SetUp();
        }

        public override Object Clone()
        {
            return ( new HsAdcSetup( this ) );
        }

        private void Preset()
        {
            this.auto.Preset( Context );
            this.manual.Preset( Context );
            this.plc.Preset( Context );
        }

        private HsAdcAveragingSetup GetEffectiveAveraging()
        {
            return ( GetAveraging( Filter( this.effective ) ) );
        }

        private void SetEffectiveAveraging( IHsAdcAveragingSetup x )
        {
            this.effective = Filter( GetSwitch( x ) );
        }
        
        private void SetEffectiveAveraging( IDescriptor mode )
        {
            this.effective = Filter( GetSwitch( mode ) );
        }
        
        private IDescriptorSet GetModes()
        {
            DescriptorSet modes = new DescriptorSet();

            foreach ( SetupSwitch item in this.set )
            {
                // Builds the descriptors in the allowed set's order, for example only the PLC
                // descriptor under TimeBaseSet.
                modes.Add( GetAveraging( item ).Mode );
            }

            return modes;
        }

        private HsAdcAveragingSetup GetAveraging( SetupSwitch effective )
        {
            switch ( effective )
            {
                case SetupSwitch.Auto:
                    return this.auto;
                case SetupSwitch.Manual:
                    return this.manual;
                case SetupSwitch.Plc:
                    return this.plc;
                default:
                    // Only reachable with a SetupSwitch value outside the three named members.
                    throw new InvalidOperationException();
            }
        }

        private SetupSwitch GetSwitch( IHsAdcAveragingSetup x )
        {
            if ( x == this.auto )
            {
                return SetupSwitch.Auto;
            }

            if ( x == this.manual )
            {
                return SetupSwitch.Manual;
            }

            if ( x == this.plc )
            {
                return SetupSwitch.Plc;
            }

            throw new ArgumentException();
        }

        private SetupSwitch GetSwitch( IDescriptor mode )
        {
            // Compares against each setup's Mode with Equals; a descriptor that matches neither
            // MANUAL nor PLC selects AUTO instead of throwing.
            if ( this.manual.Mode.Equals( mode ) )
            {
                return SetupSwitch.Manual;
            }
            
            if ( this.plc.Mode.Equals( mode ) )
            {
                return SetupSwitch.Plc;
            }

            return SetupSwitch.Auto;
        }

        private SetupSwitch Filter( SetupSwitch x )
        {
            // Falls back to the first member of the allowed set. With TimeBaseSet, AUTO or MANUAL
            // becomes PLC; with FullSet nothing changes, because all three switches are members.
            if ( !this.set.Contains( x ) )
            {
                return this.set[ 0 ];
            }

            return x;
        }

        private void FixUpConfiguration()
        {
        }
    }
}
