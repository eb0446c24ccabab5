/*
 * Holds and applies the port setup of one SMU: the descriptor it is bound to, a series-resistor
 * command (ssr) and a filter command (fl). Setters check values and store them in these commands;
 * SetUp later maps the descriptor to a live Smu through the context, gives both commands that
 * SMU's channel and writes them to the context's command writer. The series-resistor options and
 * the default filter both come from the mapped SMU's traits, so the context must be able to
 * resolve the descriptor. The output voltage comparison, low state and high capacitance members
 * return fixed values and ignore writes. The nested Resistor class maps switch states to and from
 * the NONE and 1MOHM descriptors.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Xml.Serialization;
    using DM = Agilent.B1500.DataModels;
    using GI = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
    using GP = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using SA = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using SP = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
    using SPSvc = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
    using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    /// <summary>
    /// Summarizes the setup of an SMU port.
    /// </summary>
    [XmlRootAttribute( "SmuPortSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives" )]
    public class SmuPortSetup : ChannelUnitPortSetup, Spa.ISmuPortSetup
    {
        /// <summary>
        /// Kept non-null: the constructor, the SmuDscr setter and SmuDscrIO all pass it through
        /// Verify.NotNull.
        /// </summary>
        private SPSvc.SmuDescriptor smuDscr;

        /// <summary>
        /// Always present: it is created in the constructor and cloned in the copy constructor, so
        /// members read ssr.SeriesResistor without a null check.
        /// </summary>
        private SA.Ssr ssr;
        /// <summary>
        /// Null until a filter is set explicitly; while null, SecureFl builds a default from the
        /// SMU traits on each call instead.
        /// </summary>
        private SA.Fl fl;

        /// <summary>
        /// Only matters while fl is null: it picks the pulse or the normal default filter switch in
        /// SecureFl.
        /// </summary>
        private bool pulsed;

        /// <summary>
        /// Gets the descriptor to an SMU.
        /// </summary>
        [XmlIgnore]
        Spa.ISmuDescriptor Spa.ISmuPortSetup.SmuDscr {
            // Goes through the virtual SmuDscr property, so an override in a derived class also
            // applies to interface callers.
            get { return SmuDscr; }
        }

        /// <summary>
        /// Makes a launderer.
        /// </summary>
        public SmuPortSetup()
            : this( new NullSetupContext(), SPSvc.SmuDescriptor.CreateVirtual() ) { }

        /// <summary>
        /// Makes a launderer in the specified context with the specified identity.
        /// </summary>
        public SmuPortSetup( ISetupContext context, SPSvc.SmuDescriptor smuDscr )
            : base( context )
        {
            Verify.NotNull( smuDscr );

            this.smuDscr = smuDscr;

            ssr = new SA.Ssr();
            // A null filter means "not chosen"; the default is worked out at read time, so it
            // follows later changes to pulsed or the descriptor.
            fl = null;

            pulsed = false;
        }

        /// <summary>
        /// copy ctor.
        /// </summary>
        protected SmuPortSetup( SmuPortSetup x )
            : base( x )
        {
            smuDscr = x.smuDscr.Clone();

            ssr = Typesafe.Clone( x.ssr );
            // A null filter stays null in the copy, so the copy also keeps deriving its default
            // filter.
            fl = null == x.fl ? null : Typesafe.Clone( x.fl );

            pulsed = x.pulsed;
        }

        /// <summary>
        /// Gets/sets the descriptor to an SMU.
        /// </summary>
        [XmlIgnore]
        public virtual SPSvc.SmuDescriptor SmuDscr {
            get { return smuDscr; }
            // Changing the descriptor changes which SMU traits are later used for series-resistor
            // checks and filter defaults.
            set { SetSmuDscr( Verify.NotNull( value ) ); }
        }

        /// <summary>
        /// Gets whether the setup may be changed.
        /// </summary>
        [XmlIgnore]
        public override bool Mutable {
            get {
                // A setup bound to a GNDU qualifier is reported read-only whatever the base class
                // says; SetUp likewise writes nothing for a GnduSmu.
                if ( smuDscr.Qualifier is SPSvc.GnduQualifier ) {
                    return false;
                }
                return base.Mutable;
            }
        }

        /// <summary>
        /// Gets/sets the descriptor to an SMU for serialization.
        /// </summary>
        public SPSvc.SmuDescriptor SmuDscrIO {
            get { return smuDscr; }
            // The serialization path stores the value directly and bypasses the virtual SmuDscr
            // setter, so its overrides are not run during XML loading.
            set { smuDscr = Verify.NotNull( value ); }
        }

        /// <summary>
        /// Gets/sets the series resistor switch code.
        /// </summary>
        public int SeriesResistorSwitchCode {
            get { return ssr.SeriesResistor.Code; }
            // The code is decoded to a switch and then checked against the SMU's offered switches;
            // a value that is not offered throws SmuSeriesResistorOutOfOptionsException and leaves
            // the stored resistor unchanged.
            set { SetSeriesResistor( SA.Switch.Decode( value ) ); }
        }

        /// <summary>
        /// Gets/sets the series resistor.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptor SeriesResistor {
            get { return SmuPortSetup.Resistor.Decode( ssr.SeriesResistor ); }
            // Encode turns only the 1MOHM descriptor into On; any other descriptor becomes Off
            // before the same check.
            set { SetSeriesResistor( SmuPortSetup.Resistor.Encode( value ) ); }
        }

        /// <summary>
        /// Gets the series resistors.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptorSet SeriesResistors {
            // Rebuilt from the mapped SMU's traits on every read.
            get { return GetSeriesResistors(); }
        }

        /// <summary>
        /// Gets/sets the filter switch code.
        /// </summary>
        public int FilterSwitchCode {
            // If no filter was set, this returns the traits default for the current pulsed flag
            // and does not store it.
            get { return SecureFl().Filter.Code; }
            set { SetFilter( SA.Switch.Decode( value ) ); }
        }

        /// <summary>
        /// Gets/sets the filter.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptor Filter {
            get { return SecureFl().Filter; }
            set {
                // Only a value equal to Switch.On turns the filter on; any other value stores Off.
                SetFilter(
                    SA.Switch.On.Equals( value ) ?
                        SA.Switch.On : SA.Switch.Off
                );
            }
        }

        /// <summary>
        /// Gets the filters.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptorSet Filters {
            // Offers every switch state, not a list narrowed by the SMU traits.
            get { return SA.Switch.Set; }
        }

        /// <summary>
        /// Gets/sets the output voltage comparison value.
        /// </summary>
        public double OutputVoltageComparisonValue {
            // Not configurable in this setup: the getter always returns NaN and the setter drops
            // the value.
            get { return double.NaN; }
            set { }
        }

        /// <summary>
        /// Gets/sets the output voltage comparison.
        /// </summary>
        [XmlIgnore]
        public virtual DM.IQualifiedDouble OutputVoltageComparison {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Gets the output voltage comparisons.
        /// </summary>
        [XmlIgnore]
        public DM.IQualifiedDouble[] OutputVoltageComparisons {
            get { return null; }
        }

        /// <summary>
        /// Gets/sets the low state switch code.
        /// </summary>
        public int LowStateSwitchCode {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Gets/sets the low state.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptor LowState {
            // Always Grounded, and LowStates offers that single option.
            get { return SA.LowStateSwitch.Grounded; }
            set { }
        }

        /// <summary>
        /// Gets the low states.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptorSet LowStates {
            get { return SA.LowStateSwitch.GroundedSingleton; }
        }

        /// <summary>
        /// Gets/sets the high capacitance switch code.
        /// </summary>
        public int HighCapSwitchCode {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Gets/sets the high capacitance.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptor HighCap {
            // Always Off, and HighCaps offers only Off.
            get { return SA.Switch.Off; }
            set { }
        }

        /// <summary>
        /// Gets the high capacitances.
        /// </summary>
        [XmlIgnore]
        public DM.IDescriptorSet HighCaps {
            get { return SA.Switch.OffSingleton; }
        }

        /// <summary>
        /// Clones itself.
        /// </summary>
        public override object Clone()
        {
            return new SmuPortSetup( this );
        }

        /// <summary>
        /// Launders itself.
        /// </summary>
        public override void SetUp()
        {
            // Resolves the descriptor to a live SMU in the current context; GNDU and null SMUs are
            // left alone with no commands written.
            Smu smu = MapInCtxt( smuDscr );

            if (smu is GnduSmu) {
                return; // can't launder a GNDU
            }
            else if ( smu is NullSmu ) {
                return; // can't launder NullSmu either.
            }

            // verify
            VerifySeriesResistor( ssr.SeriesResistor );
            // Either the stored filter or a new default; a default gets its channel below and is
            // written, but it is not kept in the field.
            SA.Fl fl = SecureFl();

            // pick
            ssr.Channel = smu.Channel;
            // Both commands are aimed only at this SMU's channel.
            fl.Channels = new SA.ChannelCollection( new SA.Channel[] { smu.Channel } );

            // For an AsHrSmu the series-resistor command is not sent, and an On resistor throws
            // before any command is written.
            if ( smu is AsHrSmu ) {
                if (ssr.SeriesResistor.Equals( SA.Switch.On )) {
                    throw new SPSvc.AsuSeriesResistorException();
                }
            }
            else {
                ( (ICommandWriter)Context.Cuio ).Write( ssr );
            }

            ( (ICommandWriter)Context.Cuio ).Write( fl );
        }

        /// <summary>
        /// Obtains the resource descriptor.
        /// </summary>
        protected override GP.ResourceDescriptor GetResDscr()
        {
            return smuDscr;
        }

        // internal

        void SetSmuDscr(
            SPSvc.SmuDescriptor value
        )
        {
            // No check here beyond the caller's null check.
            smuDscr = value;
        }

        void SetSeriesResistor(
            SA.Switch value
        )
        {
            // The value is stored only after the check passes, so a rejected value keeps the
            // earlier resistor.
            ssr.SeriesResistor = VerifySeriesResistor( value );
        }

        SA.Switch VerifySeriesResistor(
            SA.Switch value
        )
        {
            SA.SwitchSet seriesResistorSwitches =
                GetSeriesResistorSwitches();

            // Matches by descriptor name against the switches the SMU offers; the exception
            // carries the SMU qualifier name, the requested resistor and the offered resistors.
            if ( null == DM.DescriptorFinder.Find( value.Name, seriesResistorSwitches ) ) {
                throw new SP.ServiceInterface.SmuSeriesResistorOutOfOptionsException(
                    SecureSmu( smuDscr ).Traits.Qualifier.Name,
                    Resistor.Decode( value ),
                    GetSeriesResistors()
                );
            }

            return value;
        }

        DM.IDescriptorSet GetSeriesResistors()
        {
            // Each offered switch is decoded to its resistor; for example, traits offering Off and
            // On give {NONE, 1MOHM}.
            DM.DescriptorSet seriesResistors = new DM.DescriptorSet();
            SA.SwitchSet seriesResistorSwitches = GetSeriesResistorSwitches();

            for ( int i = 0; i < seriesResistorSwitches.Count; ++i ) {
                seriesResistors.Add( SmuPortSetup.Resistor.Decode( seriesResistorSwitches[ i ] ) );
            }

            return seriesResistors;
        }

        SA.SwitchSet GetSeriesResistorSwitches()
        {
            return SecureSmu( smuDscr ).Traits.GetSeriesResistorSwitches();
        }

        /// <summary>
        /// pulsed operation
        /// </summary>
        [XmlIgnore]
        public bool Pulsed
        {
            // Changing this alters the filter only while none was set explicitly.
            set { pulsed = value; }
            get { return pulsed; }
        }

        SA.Fl SecureFl()
        {
            // The default is not cached, so each call with no filter set makes a new Fl from the
            // current pulsed flag and traits.
            if ( null != fl ) {
                return fl;
            }
            return new SA.Fl(
                pulsed ?
                    SecureSmu( smuDscr ).Traits.GetDefaultPulseFilterSwitch() :
                    SecureSmu( smuDscr ).Traits.GetDefaultFilterSwitch()
            );
        }

        void SetFilter(
            SA.Switch value
        )
        {
            // The first explicit set creates and keeps an Fl; after that SecureFl returns it and
            // pulsed no longer affects the filter.
            SA.Fl fl =
                null != this.fl ?
                    this.fl : ( this.fl = new SA.Fl() );

            fl.Filter = value;
        }

        /// <summary />
        public class Resistor
        {
            /// <summary />
            public static readonly DM.IDescriptor R0Ohm;

            /// <summary />
            public static readonly DM.IDescriptor R1MOhm;

            /// <summary />
            public static readonly DM.IDescriptorSet Set;

            /// <summary />
            public static readonly DM.IDescriptorSet SetR0Ohm; // setup-able

            /// <summary>
            /// Set holds both resistors; SetR0Ohm holds only NONE.
            /// </summary>
            static Resistor()
            {
                DM.DescriptorSet set = new DM.DescriptorSet();

                set.Add( R0Ohm = new DM.Descriptor( "NONE" ) );
                set.Add( R1MOhm = new DM.Descriptor( "1MOHM" ) );

                Set = set;

                DM.DescriptorSet setR0Ohm = new DM.DescriptorSet();

                setR0Ohm.Add( R0Ohm );

                SetR0Ohm = setR0Ohm;
            }

            /// <summary>
            /// Encodes.
            /// </summary>
            public static SA.Switch Encode(
                DM.IDescriptor value
            )
            {
                // Only 1MOHM maps to On; every other value, NONE included, maps to Off.
                return
                    R1MOhm.Equals( value ) ?
                        SA.Switch.On : SA.Switch.Off;
            }

            /// <summary>
            /// Decodes.
            /// </summary>
            public static DM.IDescriptor Decode(
                SA.Switch value
            )
            {
                // On decodes to 1MOHM; every other switch decodes to NONE.
                return
                    SA.Switch.On.Equals( value ) ?
                        R1MOhm : R0Ohm;
            }

            /// <summary>
            /// Finds the specified value in the target set.
            /// </summary>
            public static DM.IDescriptor FindInSet( string value )
            {
                // Compares the text against each entry's ToString result and returns the first
                // match, or null if none match.
                for ( int i = 0; i < Set.Count; ++i ) {
                    if ( Set[ i ].ToString() == value ) {
                        return Set[ i ];
                    }
                }
                return null;
            }
        } // enum Resistor
    }
}
