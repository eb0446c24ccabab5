/*
 * Models two source/measure unit types that differ in the model string they report and the traits
 * object they share; both build current-monitor and voltage-monitor data decoders and descriptors
 * made with SmuDescriptor.CreateHr. The current decoder is the adjusted kind when QueryIOffsetInfo
 * returns offset data for the given ranging and Ait, otherwise the plain kind. HrSmu6ACollection
 * finds HrSmu6A units: Collect adds one per slot whose query result reports the matching model,
 * skipping slots already held. Its units live in a HrSmu6ACollectionCore, which is cloned on the
 * way in and out and serializes as the HrSmu6As array.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class
    HrSmu
    : Smu
    , IHrSmu
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; the base constructor is called without slot
        /// or revision.
        /// </summary>
        public HrSmu()
        {
        }

        /// <summary>
        /// Passes a null revision to the two-argument constructor.
        /// </summary>
        public HrSmu( ModuleSlot slot )
        : this( slot, null )
        {
        }

        public HrSmu( ModuleSlot slot, string revision )
        : base( slot, revision )
        {
        }

        public override SmuTraits Traits
        {
            // Returns one static instance shared by every HrSmu object.
            get { return traits; }
        }

        public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr )
        {
            return new HrSmuImDataDecoder( datumDscr );
        }

        public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait )
        {
            // Offset information depends on both the ranging and the Ait; when there is none, the
            // unadjusted decoder is used, the same kind the single-argument overload returns.
            SmuIOffsetInfo iOffsetInfo = QueryIOffsetInfo( ranging, ait );

            if ( iOffsetInfo != null )
                return new HrSmuImAdjustedDataDecoder( datumDscr, iOffsetInfo );
            else
                return new HrSmuImDataDecoder( datumDscr );
        }

        public override SmuMonitorDataDecoder CreateVmDataDecoder( DatumDescriptor datumDscr )
        {
            return new HrSmuVmDataDecoder( datumDscr );
        }

        public override SmuDescriptor CreateDescriptor( int number )
        {
            return SmuDescriptor.CreateHr( number );
        }

        protected override string GetModel()
        {
            // Fixed model string reported by this unit; HrSmu6A reports a different one, and
            // HrSmu6ACollection.Collect accepts only the HrSmu6A string.
            return "E5287A";
        }

        protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
        {
            // Creates a new instance on each call, so no ranging object is shared between callers.
            return new SmuIm10pALimitedAutoRanging();
        }

        /// <summary>
        /// Created once per type when the class is initialized.
        /// </summary>
        static readonly HrSmuTraits traits = new HrSmuTraits();
    }

    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class
    HrSmu6A
    : Smu
    , IHrSmu
    {
        /// <summary>
        /// Same construction path as HrSmu: parameterless for XmlSerializer, and the slot-only form
        /// passes a null revision.
        /// </summary>
        public HrSmu6A()
        {
        }

        public HrSmu6A( ModuleSlot slot )
        : this( slot, null )
        {
        }

        public HrSmu6A( ModuleSlot slot, string revision )
        : base( slot, revision )
        {
        }

        public override SmuTraits Traits
        {
            get { return traits; }
        }

        public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr )
        {
            return new HrSmuImDataDecoder( datumDscr );
        }

        public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait )
        {
            // Same offset rule as HrSmu: the adjusted decoder is used only when QueryIOffsetInfo
            // returns information.
            SmuIOffsetInfo iOffsetInfo = QueryIOffsetInfo( ranging, ait );

            if ( iOffsetInfo != null )
                return new HrSmuImAdjustedDataDecoder( datumDscr, iOffsetInfo );
            else
                return new HrSmuImDataDecoder( datumDscr );
        }

        public override SmuMonitorDataDecoder CreateVmDataDecoder( DatumDescriptor datumDscr )
        {
            return new HrSmuVmDataDecoder( datumDscr );
        }

        public override SmuDescriptor CreateDescriptor( int number )
        {
            return SmuDescriptor.CreateHr( number );
        }

        protected override string GetModel()
        {
            // This is the string HrSmu6ACollection.Collect compares against untQR.Model.
            return "E5286A";
        }

        protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
        {
            return new SmuIm10pALimitedAutoRanging();
        }

        /// <summary>
        /// A separate traits type from HrSmu, shared by every HrSmu6A instance.
        /// </summary>
        static readonly HrSmu6ATraits traits = new HrSmu6ATraits();
    }

    public class
    HrSmu6ACollection
    : ChannelUnitCollection
    , IChannelUnitCollectable
    , IHrSmuCollection
    {
        /// <summary>
        /// Holds the collected units; the base collection reaches it through GetCore.
        /// </summary>
        private HrSmu6ACollectionCore core;

        public
        HrSmu6ACollection()
        {
            this.core = new HrSmu6ACollectionCore();
        }

        public
        HrSmu6ACollection(
            HrSmu6ACollectionCore core
        )
        {
            // Clones the given core so that later changes to the caller's object do not affect
            // this collection.
            this.core = (HrSmu6ACollectionCore)Verify.NotNull( core ).Clone();
        }

        /*******************************
         *  コピーコンストラクタ
         *******************************/
        protected 
        HrSmu6ACollection(
            HrSmu6ACollection x
        )
        : base( x )
        {
            // Deep copy of the core, so the copy can collect units without changing x.
            this.core = (HrSmu6ACollectionCore)x.core.Clone();
        }

        /*********************************
         *  IHrSmuCollection の実装
         *********************************/
        IHrSmu IHrSmuCollection.this[int index]
        {
            get
            {
                // Returns the core's element typed as IHrSmu; index checks are left to the core.
                return core[ index ];
            }
        }

        public HrSmu6A this[int index]
        {
            get
            {
                return core[index];
            }
        }

        /*****************************
         *  Object の実装
         *****************************/
        public override object Clone()
        {
            return new HrSmu6ACollection( this );
        }

        public HrSmu6ACollectionCore ToCore()
        {
            // Returns a clone, so changing the result does not change this collection.
            return (HrSmu6ACollectionCore)this.core.Clone();
        }

        /*****************************
         *  IChannelUnitCollectable の実装
         *****************************/
        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            // Relies on array covariance to hand the HrSmu6A array out as ChannelUnit[]; storing a
            // unit of another type into that array throws ArrayTypeMismatchException.
            return ToArray();
        }

        /*****************************
         *  IChannelUnitCollection の実装
         *****************************/
        public HrSmu6A[] ToArray()
        {
            return core.ToArray();
        }

        /*****************************
         *  IChannelUnitCollectable の実装
         *****************************/
        public bool Collect( ModuleSlot slot, UntQR untQR )
        {
            // Returns true only when a unit was added: collecting the same slot twice gives true
            // and then false, and a query result with another model gives false without adding
            // anything.
            try
            {
                if ( untQR.Model != "E5286A" ) 
                {
                    return false;
                }
                else if ( core.IndexOf( slot ) >= 0 ) 
                {
                    return false;
                }
                else 
                {
                    core.Add( new HrSmu6A( slot, untQR.Revision ) );
                    return true;
                }
            }
            catch ( NullReferenceException )
            {
                // Any NullReferenceException inside the try, whether from a null untQR or from the
                // core, is turned into an ArgumentNullException without a parameter name.
                throw new ArgumentNullException();
            }
        }

        /*****************************
         *  この型固有の処理
         *****************************/
        protected override ChannelUnitCollectionCore GetCore()
        {
            // Gives the base class the live core rather than a clone, so its operations change
            // this collection.
            return core;
        }
    }

    [ XmlRoot( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" ) ]
    public class
    HrSmu6ACollectionCore
    : ChannelUnitCollectionCore
    {
        public
        HrSmu6ACollectionCore()
        {
        }

        /*******************************
         *  コピーコンストラクタ
         *******************************/
        protected 
        HrSmu6ACollectionCore(
            HrSmu6ACollectionCore x
        )
        : base( x )
        {
        }
        /*****************************
         *  プロパティ
         *****************************/
        public HrSmu6A[] HrSmu6As
        {
            get    { return ToArray(); }
            // VerifyNoNullNoDup runs before Clear, so the check sees value while the old units are
            // still held; then all units are replaced by the array's contents.
            set    { VerifyNoNullNoDup( value ); Clear(); AddRange( value ); }
        }

        public HrSmu6A this[int index]
        {
            // Casts the base element to HrSmu6A; units enter this type through Add or the HrSmu6As
            // setter.
            get { return (HrSmu6A)base[index]; }
        }

        /*****************************
         *  Object の実装
         *****************************/
        public override object Clone()
        {
            return new HrSmu6ACollectionCore( this );
        }

        /*****************************
         *  ChannelUnitCollectionCore の実装
         *****************************/
        public HrSmu6A[] ToArray()
        {
            // Asks the base for an array whose element type is HrSmu6A and casts the result back
            // to that array type.
            return (HrSmu6A[])ToArray( typeof (HrSmu6A) );
        }

        /*****************************
         *  固有の処理
         *****************************/
        public void Add( HrSmu6A unit ) { base.Add( unit ); }
    }
}
