/*
 * Groups an Az object with three integration-time setups, one per mode, and an effective switch
 * that picks the active one. Mode and IntegTime read through the active setup, while their setters
 * only move the switch and never replace a setup. SetUp writes az to Context.Cuio for one
 * mainframe model only, then presets the active setup with this setup's Context and runs its
 * SetUp, which commits that setup's coefficient to the context. Preset hands the context to all
 * three setups. Serialization goes through AzIO, AutoIO, ManualIO, PlcIO and Effective, whose
 * setters store clones or plain values.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class HrAdcSetup : Setup, IHrAdcSetup
    {
        /// <summary>
        /// Members are serialized by name, so renaming one breaks stored documents that use the old
        /// name.
        /// </summary>
        [ XmlType( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.HrAdcSetup" ) ]
        public enum SetupSwitch
        {
            Auto,
            Manual,
            Plc
        }

        private Az az;
        private HrAdcAutoIntegTimeSetup auto;
        private HrAdcManualIntegTimeSetup manual;
        private HrAdcPlcIntegTimeSetup plc;
        /// <summary>
        /// Which of auto, manual and plc is active; the two non-copy constructors start it at Auto,
        /// and the copy constructor takes it from the source.
        /// </summary>
        private SetupSwitch effective;

        public 
        HrAdcSetup()
        : this( new NullSetupContext() )
        {
        }

        public 
        HrAdcSetup(
            ISetupContext context
        )
        : base( context )
        {
            this.az = new Az();
            // All three setups are built with the context given here, the same one passed to the
            // base.
            this.auto = new HrAdcAutoIntegTimeSetup( context );
            this.manual = new HrAdcManualIntegTimeSetup( context );
            this.plc = new HrAdcPlcIntegTimeSetup( context );
            this.effective = SetupSwitch.Auto;
        }

        /// <summary>
        /// Lets a derived class supply its own setups, each checked for null; az is still created
        /// new and the switch still starts at Auto whatever setups are passed.
        /// </summary>
        protected 
        HrAdcSetup(
            ISetupContext context,
            HrAdcAutoIntegTimeSetup auto,
            HrAdcManualIntegTimeSetup manual,
            HrAdcPlcIntegTimeSetup plc
        )
        : base( context )
        {
            this.az = new Az();
            this.auto = Verify.NotNull( auto );
            this.manual = Verify.NotNull( manual );
            this.plc = Verify.NotNull( plc );
            this.effective = SetupSwitch.Auto;
        }

        protected 
        HrAdcSetup(
            HrAdcSetup x
        )
        : base( x )
        {
            // Deep copy: every member is cloned and the switch copied, so the clone selects the
            // same mode but shares no state with x.
            this.az = (Az)x.az.Clone();
            this.auto = (HrAdcAutoIntegTimeSetup)x.auto.Clone();
            this.manual = (HrAdcManualIntegTimeSetup)x.manual.Clone();
            this.plc = (HrAdcPlcIntegTimeSetup)x.plc.Clone();
            this.effective = x.effective;
        }

        /*************************************
         *  IHrAdcSetup の実装
         *************************************/
        public Az AzIO
        {
            get
            {
                // Returns the live object, so changes made through it reach this setup and the
                // next SetUp.
                return az;
            }
            set
            {
                // Stores a clone, so the caller's object stays separate; AutoZeroSwitch from then
                // on reads and writes the clone.
                this.az = (Az)Verify.NotNull( value ).Clone();
            }
        }

        [ XmlIgnore ]
        IDescriptor IHrAdcSetup.AutoZeroSwitch
        {
            get
            {
                return AutoZeroSwitch;
            }
            set
            {
                // Only descriptors found in Switch.Set are accepted; any other value throws
                // ArgumentException, and the instance stored is the set's own element rather than
                // value.
                int index = Switch.Set.IndexOf( value );

                if ( index < 0 )
                {
                    throw new ArgumentException();
                }

                AutoZeroSwitch = Switch.Set[ index ];
            }
        }

        [ XmlIgnore ]
        IDescriptorSet IHrAdcSetup.AutoZeroSwitches
        {
            get
            {
                return Switch.Set;
            }
        }

        [ XmlIgnore ]
        public Switch AutoZeroSwitch
        {
            get
            {
                // Reads OffsetCancel of the current az; replacing az through AzIO changes what
                // this returns.
                return az.OffsetCancel;
            }
            set
            {
                az.OffsetCancel = Verify.NotNull( value );
            }
        }

        [ XmlIgnore ]
        public virtual IDescriptor Mode
        {
            get
            {
                // Follows the effective switch, so the result is the Mode descriptor of whichever
                // setup is active.
                return GetEffectiveIntegTime().Mode;
            }
            set
            {
                // Any descriptor matching neither the manual nor the PLC mode selects Auto,
                // including the Auto descriptor itself or an unknown one; this setter does not
                // throw.
                SetEffectiveIntegTime( value );
            }
        }

        [ XmlIgnore ]
        public IDescriptorSet Modes
        {
            get
            {
                // Outside the matching mainframe model this is null, so callers have to handle a
                // missing mode set.
                if ( Context.Configuration.MainFrame.Model.Equals( "E5270B" ) )
                {
                    return HrAdcIntegTimeSetup.IntegrationMode.Set;
                }
                return null;
            }
        }

        [ XmlIgnore ]
        public IHrAdcIntegTimeSetup IntegTime
        {
            get
            {
                return GetEffectiveIntegTime();
            }
            set
            {
                // Matches value by reference against the three owned setups; a clone, any other
                // instance or null throws ArgumentException, and the active setup's contents are
                // never replaced here.
                SetEffectiveIntegTime( value );
            }
        }

        /// <summary>
        /// Serialized so a deserialized setup selects the same mode; the setter accepts any value,
        /// and one outside the enum makes Mode, IntegTime and SetUp throw
        /// InvalidOperationException.
        /// </summary>
        public SetupSwitch Effective
        {
            get
            {
                return effective;
            }
            set
            {
                effective = value;
            }
        }

        [ XmlIgnore ]
        IHrAdcAutoIntegTimeSetup IHrAdcSetup.Auto
        {
            get
            {
                return auto;
            }
        }

        [ XmlIgnore ]
        public HrAdcAutoIntegTimeSetup Auto
        {
            get
            {
                // Returns the owned instance, so changes to its coefficient apply to this setup.
                return auto;
            }
        }

        /// <summary>
        ///     設定を取得するためのシリアライズ専用プロパティです。
        /// </summary>
        /// <remarks>
        ///     本プロパティは、『プロパティように複数のOnlyGetオーバーロードを用意してはならない』という責務を果たすために用意されています。
        /// </remarks>
        public virtual HrAdcAutoIntegTimeSetup AutoIO
        {
            get
            {
                return auto;
            }
            set
            {
                // Stores a clone of value; Auto, the explicit interface getter and AutoIO then all
                // return that clone.
                this.auto = (HrAdcAutoIntegTimeSetup)Verify.NotNull( value ).Clone();
            }
        }

        [ XmlIgnore ]
        IHrAdcManualIntegTimeSetup IHrAdcSetup.Manual
        {
            get
            {
                return manual;
            }
        }

        [ XmlIgnore ]
        public HrAdcManualIntegTimeSetup Manual
        {
            get
            {
                return manual;
            }
        }

        /// <summary>
        ///     設定を取得するためのシリアライズ専用プロパティです。
        /// </summary>
        /// <remarks>
        ///     本プロパティは、『プロパティように複数のOnlyGetオーバーロードを用意してはならない』という責務を果たすために用意されています。
        /// </remarks>
        public virtual HrAdcManualIntegTimeSetup ManualIO
        {
            get
            {
                return manual;
            }
            set
            {
                // Stores a clone of value, which Manual and ManualIO then return.
                this.manual = (HrAdcManualIntegTimeSetup)Verify.NotNull( value ).Clone();
            }
        }

        [ XmlIgnore ]
        IHrAdcPlcIntegTimeSetup IHrAdcSetup.Plc
        {
            get
            {
                return plc;
            }
        }

        [ XmlIgnore ]
        public HrAdcPlcIntegTimeSetup Plc
        {
            get
            {
                return plc;
            }
        }

        /// <summary>
        ///     設定を取得するためのシリアライズ専用プロパティです。
        /// </summary>
        /// <remarks>
        ///     本プロパティは、『プロパティように複数のOnlyGetオーバーロードを用意してはならない』という責務を果たすために用意されています。
        /// </remarks>
        public virtual HrAdcPlcIntegTimeSetup PlcIO
        {
            get
            {
                return plc;
            }
            set
            {
                // Stores a clone of value, which Plc and PlcIO then return.
                this.plc = (HrAdcPlcIntegTimeSetup)Verify.NotNull( value ).Clone();
            }
        }

        /*************************************
         *  Setup の実装
         *************************************/
        public override void Preset( ISetupContext context )
        {
            // Runs the base preset first, then the private Preset hands this setup's Context to
            // each of the three integration-time setups.
            base.Preset( context );
            Preset();
        }

        public override void SetUp()
        {
            // az is written to Cuio only for the matching mainframe model; the integration-time
            // setup below runs for any model.
            if( Context.Configuration.MainFrame.Model.Equals( "E5270B" ) )
            {
                Context.Cuio.Write( az );
            }

            // Only the active setup is preset and set up; presetting it with this Context first
            // makes its write and commit go through this setup's context, even when it was
            // assigned through AutoIO, ManualIO or PlcIO.
            HrAdcIntegTimeSetup setup = GetEffectiveIntegTime();
            setup.Preset( Context );
            setup.SetUp();
        }

        /*************************************
         *  Object の実装
         *************************************/
        public override object Clone()
        {
            return new HrAdcSetup( this );
        }
        private void Preset()
        {
            auto.Preset( Context );
            manual.Preset( Context );
            plc.Preset( Context );
        }

        private HrAdcIntegTimeSetup GetEffectiveIntegTime()
        {
            switch( effective )
            {
                case SetupSwitch.Auto:
                    return auto;
                case SetupSwitch.Manual:
                    return manual;
                case SetupSwitch.Plc:
                    return plc;
                default:
                    // Reached only when effective holds a value outside the enum, which the
                    // Effective setter allows.
                    throw new InvalidOperationException();
            }
        }

        private void SetEffectiveIntegTime( IHrAdcIntegTimeSetup x )
        {
            // Comparison through the interface type is by reference, so only the exact owned
            // instances match.
            if ( x == auto )
            {
                effective = SetupSwitch.Auto;
                return;
            }
            else if ( x == manual )
            {
                effective = SetupSwitch.Manual;
                return;
            }
            else if ( x == plc )
            {
                effective = SetupSwitch.Plc;
                return;
            }
            else
            {
                throw new ArgumentException();
            }
        }

        private void SetEffectiveIntegTime( IDescriptor mode )
        {
            // Manual and PLC are matched by Equals on their Mode; auto is the fallback, which is
            // why its descriptor needs no test.
            if ( manual.Mode.Equals( mode ) )
            {
                effective = SetupSwitch.Manual;
                return;
            }
            else if ( plc.Mode.Equals( mode ) )
            {
                effective = SetupSwitch.Plc;
                return;
            }
            else
            {
                effective = SetupSwitch.Auto;
                return;
            }
        }
    }
}
