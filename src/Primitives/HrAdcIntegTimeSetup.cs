/*
 * Keeps the coefficient of an integration-time setting in an AitHr object that each concrete
 * subclass owns and exposes through the abstract AitHr property, while each subclass reports a
 * fixed Mode descriptor for auto, manual or PLC. Coeff wraps CoeffValue, which checks a new value
 * against that AitHr's own MinCoeff and MaxCoeff before storing it. SetUp writes the AitHr to
 * Context.Cuio for one mainframe model only, then CommitSetting stores a clone in
 * Context.HrAdcSetting. Copy constructors clone the backing AitHr, so a setup made through Clone
 * shares no coefficient state with its source. IntegrationMode builds the three mode descriptors
 * and their set once, in a static constructor.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// The XML namespace here differs from the C# namespace; XmlSerializer writes it into
    /// serialized documents and expects it when reading them back, so changing it stops stored
    /// setups from being read.
    /// </summary>
    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public abstract class HrAdcIntegTimeSetup : Setup, IHrAdcIntegTimeSetup
    {
        [ XmlIgnore ]
        public abstract IDescriptor Mode { get; }

        /// <summary>
        /// Every coefficient read and write, the write to Cuio and the commit go through this
        /// property, so the AitHr it returns decides which bounds apply and what gets sent; each
        /// subclass returns its own private field.
        /// </summary>
        protected abstract AitHr AitHr { get; }

        protected
        HrAdcIntegTimeSetup(
            ISetupContext context
        )
        : base( context )
        {
        }

        protected
        HrAdcIntegTimeSetup(
            HrAdcIntegTimeSetup x
        )
        : base( x )
        {
        }

        /*************************************
         *  IHrAdcIntegTimeSetup の実装
         *************************************/
        [ XmlIgnore ]
        public virtual IQualifiedDouble Coeff
        {
            // Wraps the current integer coefficient in a new IntegralQualifiedDouble on each read,
            // so changing the returned object does not change this setup.
            get
            {
                return new IntegralQualifiedDouble( CoeffValue );
            }
            set
            {
                // Verify.NotNull rejects a null value; Math.Round uses banker's rounding by
                // default, so 2.5 becomes 2 and 3.5 becomes 4 before the range check in CoeffValue
                // runs.
                CoeffValue = (int)Math.Round( Verify.NotNull( value ).Value );
            }
        }

        /// <summary>
        /// Public and not marked XmlIgnore, so this integer is the form in which the coefficient is
        /// serialized; Coeff is only a view over it.
        /// </summary>
        public int CoeffValue
        {
            get
            {
                return AitHr.Coeff;
            }
            set
            {
                // Bounds are inclusive: with MinCoeff 1 and MaxCoeff 100, values 1 and 100 are
                // stored, while 0 or 101 throw with Mode and both bounds, leaving the stored
                // coefficient unchanged.
                if( value < AitHr.MinCoeff || value > AitHr.MaxCoeff )
                {
                    throw new HrAdcIntegTimeCoeffOutOfRangeException(
                        Mode,
                        AitHr.MinCoeff,
                        AitHr.MaxCoeff
                    );
                }

                AitHr.Coeff = value;
            }
        }

        /*************************************
         *  Setup の実装
         *************************************/
        public override void SetUp()
        {
            // The AitHr is sent to Cuio only when the mainframe model string matches; for any
            // other model nothing is written, but the setting is still committed below.
            if( Context.Configuration.MainFrame.Model.Equals( "E5270B" ) )
            {
                Context.Cuio.Write( AitHr );
            }
            CommitSetting();
        }

        /*************************************
         *  派生クラス向けの処理
         *************************************/
        protected void CommitSetting()
        {
            // Stores a clone so that later changes to this setup's coefficient do not alter the
            // value already held in Context.HrAdcSetting.
            Context.HrAdcSetting = (AitHr)AitHr.Clone();
        }

        /*************************************
         *  定数定義
         *************************************/
        public class IntegrationMode
        {
            /// <summary>
            /// Assigned once by the static constructor; the Mode getters of the three subclasses
            /// return these same instances.
            /// </summary>
            public static readonly IDescriptor Auto;
            public static readonly IDescriptor Manual;
            public static readonly IDescriptor Plc;
            public static readonly IDescriptorSet Set;
            static
            IntegrationMode()
            {
                // Each block creates one descriptor, adds it to the set and keeps a reference in
                // the matching field; descriptors are added in the order Auto, Manual, Plc.
                DescriptorSet set = new DescriptorSet();
                {
                    Descriptor d;
                    set.Add( d = new Descriptor( "AUTO" ) );
                    Auto = d;
                }
                {
                    Descriptor d;
                    set.Add( d = new Descriptor( "MANUAL" ) );
                    Manual = d;
                }
                {
                    Descriptor d;
                    set.Add( d = new Descriptor( "PLC" ) );
                    Plc = d;
                }
                Set = set;
            }

            /// <summary>
            /// Linear scan comparing each descriptor's ToString with value using ordinal,
            /// case-sensitive string equality; returns the first match, or null when nothing
            /// matches.
            /// </summary>
            public static IDescriptor FindInSet( string value )
            {
                for ( int i = 0; i < Set.Count; ++i )
                {
                    if ( Set[ i ].ToString() == value )
                    {
                        return Set[ i ];
                    }
                }
                return null;
            }
        }
    }

    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class HrAdcAutoIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcAutoIntegTimeSetup
    {
        /// <summary>
        /// Backing object for the auto mode; created fresh by the context constructor and cloned by
        /// the copy constructor, so it is not shared with another setup.
        /// </summary>
        private AitHrAuto aitHrAuto;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one starts with a
        /// NullSetupContext, and HrAdcSetup passes its own context through Preset before calling
        /// SetUp.
        /// </summary>
        public 
        HrAdcAutoIntegTimeSetup()
        : this( new NullSetupContext() )
        {
        }

        public 
        HrAdcAutoIntegTimeSetup(
            ISetupContext context
        )
        : base( context )
        {
            this.aitHrAuto = new AitHrAuto();
        }

        protected 
        HrAdcAutoIntegTimeSetup(
            HrAdcAutoIntegTimeSetup x
        )
        : base( x )
        {
            // Cloning keeps the copy's coefficient independent of the source's.
            this.aitHrAuto = (AitHrAuto)x.aitHrAuto.Clone();
        }

        /*************************************
         *  HrAdcIntegTimeSetup の実装
         *************************************/
        [ XmlIgnore ]
        public override IDescriptor Mode
        {
            get
            {
                return IntegrationMode.Auto;
            }
        }

        /*************************************
         *  Object の実装
         *************************************/
        public override object Clone()
        {
            // Returns a copy through the protected copy constructor, which clones the backing
            // AitHrAuto.
            return new HrAdcAutoIntegTimeSetup( this );
        }

        protected override AitHr AitHr
        {
            get
            {
                return aitHrAuto;
            }
        }
    }

    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class HrAdcManualIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcManualIntegTimeSetup
    {
        private AitHrManual aitHrManual;

        public 
        HrAdcManualIntegTimeSetup()
        : this( new NullSetupContext() )
        {
        }

        public 
        HrAdcManualIntegTimeSetup(
            ISetupContext context
        )
        : base( context )
        {
            this.aitHrManual = new AitHrManual();
        }

        protected 
        HrAdcManualIntegTimeSetup(
            HrAdcManualIntegTimeSetup x
        )
        : base( x )
        {
            // As in the auto variant, the copy gets its own AitHrManual.
            this.aitHrManual = (AitHrManual)x.aitHrManual.Clone();
        }

        /*************************************
         *  HrAdcIntegTimeSetup の実装
         *************************************/
        [ XmlIgnore ]
        public override IDescriptor Mode
        {
            get
            {
                // Fixed to the manual descriptor; HrAdcSetup compares against this value with
                // Equals when its Mode is set.
                return IntegrationMode.Manual;
            }
        }

        /*************************************
         *  Object の実装
         *************************************/
        public override object Clone()
        {
            return new HrAdcManualIntegTimeSetup( this );
        }

        protected override AitHr AitHr
        {
            get
            {
                return aitHrManual;
            }
        }
    }

    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class HrAdcPlcIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcPlcIntegTimeSetup
    {
        private AitHrPlc aitHrPlc;

        public 
        HrAdcPlcIntegTimeSetup()
        : this( new NullSetupContext() )
        {
        }

        public 
        HrAdcPlcIntegTimeSetup(
            ISetupContext context
        )
        : base( context )
        {
            this.aitHrPlc = new AitHrPlc();
        }

        protected 
        HrAdcPlcIntegTimeSetup(
            HrAdcPlcIntegTimeSetup x
        )
        : base( x )
        {
            // As in the auto variant, the copy gets its own AitHrPlc.
            this.aitHrPlc = (AitHrPlc)x.aitHrPlc.Clone();
        }

        /*************************************
         *  HrAdcIntegTimeSetup の実装
         *************************************/
        [ XmlIgnore ]
        public override IDescriptor Mode
        {
            get
            {
                // Fixed to the PLC descriptor; HrAdcSetup compares against this value with Equals
                // when its Mode is set.
                return IntegrationMode.Plc;
            }
        }

        /*************************************
         *  Object の実装
         *************************************/
        public override object Clone()
        {
            return new HrAdcPlcIntegTimeSetup( this );
        }

        protected override AitHr AitHr
        {
            get
            {
                return aitHrPlc;
            }
        }
    }
}
