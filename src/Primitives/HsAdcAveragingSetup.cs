/*
 * Base for the three averaging setups. Each subclass supplies its own coefficient holder through
 * the abstract AitHs property, and every coefficient read and write here goes through it. SetUp
 * turns the holder's mode and coefficient into one Av command written to Context.Cuio, then stores
 * a clone of the holder as Context.HsAdcSetting. The nested AveragingMode class holds the shared
 * descriptors that subclasses return from Mode.
 */
using System;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Setup information for the A/D converter averaging mode.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
    public abstract class HsAdcAveragingSetup : Setup, IHsAdcAveragingSetup
    {
        public class AveragingMode
        {
            public static readonly IDescriptor Auto;
            public static readonly IDescriptor Manual;
            public static readonly IDescriptor Plc;
            public static readonly IDescriptorSet FullSet;
            public static readonly IDescriptorSet TimeBaseSet;

            /// <summary>
            /// The assignments inside the Add calls fill the public fields and FullSet in one pass,
            /// in the order AUTO, MANUAL, PLC; TimeBaseSet holds the same Plc descriptor object,
            /// not a new one.
            /// </summary>
            static AveragingMode()
            {
                DescriptorSet fullSet = new DescriptorSet();
                fullSet.Add( Auto = new Descriptor( "AUTO" ) );
                fullSet.Add( Manual = new Descriptor( "MANUAL" ) );
                fullSet.Add( Plc = new Descriptor( "PLC" ) );
                FullSet = fullSet;

                DescriptorSet timeBaseSet = new DescriptorSet();
                timeBaseSet.Add( Plc );
                TimeBaseSet = timeBaseSet;
            }

            /// <summary>
            /// Compares with String ==, so the match is ordinal and case-sensitive; returns null
            /// when no descriptor's ToString text matches.
            /// </summary>
            public static IDescriptor FindInSet( String value )
            {
                for ( Int32 i = 0; i < FullSet.Count; i++ )
                {
                    if ( FullSet[ i ].ToString() == value )
                    {
                        return FullSet[ i ];
                    }
                }

                return null;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IDescriptor Mode { get; }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble Coeff
        {
            get { return new IntegralQualifiedDouble( CoeffValue ); }
            // Rounds with Math.Round's default to-even rule before CoeffValue's range check, so
            // 2.5 becomes 2 and 3.5 becomes 4; a null value is rejected by Verify.NotNull first.
            set { CoeffValue = ( Int32 )Math.Round( Verify.NotNull( value ).Value ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual String Unit
        {
            get { return String.Empty; }
        }

        public virtual Int32 CoeffValue
        {
            get
            {
                return AitHs.Coeff;
            }
            set
            {
                // The bounds are inclusive and come from the current holder, so each mode enforces
                // its own range; an out-of-range value leaves the stored coefficient unchanged and
                // throws.
                if ( value >= AitHs.MinCoeff && value <= AitHs.MaxCoeff )
                {
                    AitHs.Coeff = value;
                }
                else
                {
                    throw new HsAdcAveragingCoeffOutOfRangeException( Mode, AitHs.MinCoeff, AitHs.MaxCoeff );
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Double EquivalentApertureTime
        {
            get { return GetEquivalentApertureTime(); }
        }

        protected abstract AitHs AitHs { get; }

        protected HsAdcAveragingSetup( ISetupContext context ) : base( context )
        {
        }

        protected HsAdcAveragingSetup( HsAdcAveragingSetup x ) : base( x )
        {
        }

        /// <summary>
        /// AUTO maps to Av.Modes.Auto and every other mode to Tcon, and a PLC coefficient is sent
        /// negated, so a PLC coefficient of 5 goes out as -5 with Tcon.
        /// </summary>
        public override void SetUp()
        {
            // Stays 1 only if the holder's mode is none of the three cases below.
            Int32 coeff = 1;
            Av.Modes mode = QueryMode( AitHs.Mode );

            switch ( AitHs.Mode )
            {
                case Ait.Modes.Auto:
                case Ait.Modes.Manual:
                    coeff = AitHs.Coeff;
                    break;
                case Ait.Modes.Plc:
                    coeff = -AitHs.Coeff;
                    break;
            }

            Context.Cuio.Write( new Av( coeff, mode ) );

            // Runs only after the write, so Context.HsAdcSetting reflects what was sent.
            CommitSetting();
        }

        protected void CommitSetting()
        {
            // Stores a clone so later edits to this setup do not change the committed setting held
            // by the context.
            Context.HsAdcSetting = ( AitHs )AitHs.Clone();
        }

        protected abstract Double GetEquivalentApertureTime();

        private static Av.Modes QueryMode( Ait.Modes x )
        {
            return ( x == Ait.Modes.Auto ) ? Av.Modes.Auto : Av.Modes.Tcon;
        }
    }
}
