/*
 * Models a Smu module that reports the model string E5281A, together with a collection of such
 * modules. Every instance shares one static traits object, and the Im decoder it builds depends on
 * whether QueryIOffsetInfo finds offset data for the given ranging and Ait. The collection keeps
 * its modules in a core object and copies any core passed in or handed out. It gains modules only
 * through Collect, which accepts E5281A units and at most one per slot.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// The model of the module that is equipped with MP onboard computer.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class MpSmu8A : Smu, IMpSmu
	{
		private static readonly MpSmu8ATraits traits = new MpSmu8ATraits();

		public MpSmu8A() { }

		public MpSmu8A( ModuleSlot slot ) : this( slot, null ) { }

		public MpSmu8A( ModuleSlot slot, String revision )
			: base( slot, revision ) { }

		public override SmuTraits Traits
		{
			get { return traits; }
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr )
		{
			return new MpSmuImDataDecoder( datumDscr );
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder( DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait )
		{
			// When offset data exists, the adjusted decoder receives it; otherwise the plain
			// decoder is used, the same one the single-argument overload returns.
			SmuIOffsetInfo iOffset = QueryIOffsetInfo( ranging, ait );

			if ( iOffset != null )
			{
				return new MpSmuImAdjustedDataDecoder( datumDscr, iOffset );
			}
			else
			{
				return new MpSmuImDataDecoder( datumDscr );
			}
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder( DatumDescriptor datumDscr )
		{
			return new MpSmuVmDataDecoder( datumDscr );
		}

		public override SmuDescriptor CreateDescriptor( Int32 number )
		{
			return ( SmuDescriptor.CreateMp( number ) );
		}

		protected override String GetModel()
		{
			// Collect compares unit queries against this same string, so both must change
			// together.
			return "E5281A";
		}

		protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			return ( new SmuIm1nALimitedAutoRanging() );
		}
	}

	/// <summary>
	/// The handling class for the collection of the module supported 
	/// onboard computer functionality.
	/// </summary>
	public class MpSmu8ACollection : ChannelUnitCollection, IChannelUnitCollectable, IMpSmuCollection
	{
		private MpSmu8ACollectionCore core;

		public MpSmu8ACollection()
		{
			this.core = new MpSmu8ACollectionCore();
		}

		public MpSmu8ACollection( MpSmu8ACollectionCore core )
		{
			// Clones the given core so the caller's core and this collection never share a list;
			// null is rejected first.
			this.core = ( MpSmu8ACollectionCore )Verify.NotNull( core ).Clone();
		}

		protected MpSmu8ACollection( MpSmu8ACollection x ) : base( x )
		{
			this.core = ( MpSmu8ACollectionCore )x.core.Clone();
		}

		#region IMpSmuCollection

		IMpSmu IMpSmuCollection.this[ Int32 index ]
		{
			get { return this.core[ index ]; }
		}

		#endregion IMpSmuCollection

		public MpSmu8A this[ Int32 index ]
		{
			// Returns the stored module itself, not a copy.
			get { return this.core[ index ]; }
		}

		public override object Clone()
		{
			return new MpSmu8ACollection( this );
		}

		public MpSmu8ACollectionCore ToCore()
		{
			// Hands out a copy of the core, so edits to it leave this collection unchanged.
			return ( MpSmu8ACollectionCore )this.core.Clone();
		}

		#region IChannelUnitCollectable members

		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return ToArray();
		}

		#endregion IChannelUnitCollectable members

		public MpSmu8A[] ToArray()
		{
			return this.core.ToArray();
		}

		public bool Collect( ModuleSlot slot, UntQR untQR )
		{
			try
			{
				// Returns false and adds nothing when the unit is another model or the slot
				// already holds a module; a null untQR raises NullReferenceException here, which
				// the catch turns into ArgumentNullException.
				if ( untQR.Model != "E5281A" )
				{
					return false;
				}

				if ( this.core.IndexOf( slot ) >= 0 )
				{
					return false;
				}

				this.core.Add( new MpSmu8A( slot, untQR.Revision ) );

				return true;
			}
			catch ( NullReferenceException )
			{
				throw new ArgumentNullException();
			}
		}

		public bool Collect( MpSmu8A mpSmu )
		{
			try
			{
				// Adds the given instance without cloning, so later changes to it show in the
				// collection; a null argument fails on Slot and is reported as
				// ArgumentNullException.
				if ( this.core.IndexOf( mpSmu.Slot ) >= 0 )
				{
					return false;
				}

				this.core.Add( mpSmu );

				return true;
			}
			catch ( NullReferenceException )
			{
				throw new ArgumentNullException();
			}
		}

		protected override ChannelUnitCollectionCore GetCore()
		{
			return this.core;
		}
	}

	/// <summary>
	/// The core of the collection of the module supported 
	/// onboard computer functionality.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class MpSmu8ACollectionCore : ChannelUnitCollectionCore
	{
		public MpSmu8ACollectionCore() { }
		protected MpSmu8ACollectionCore( MpSmu8ACollectionCore x ) : base( x ) { }

		public MpSmu8A[] MpSmu8As
		{
			get { return this.ToArray(); }
			set
			{
				// Checks the whole array before Clear, so the existing modules are discarded only
				// once the check returns.
				VerifyNoNullNoDup( value );
				this.Clear();
				this.AddRange( value );
			}
		}

		public MpSmu8A this[ Int32 index ]
		{
			// Casts the base element; entries arrive through Add and the MpSmu8As setter, both of
			// which take MpSmu8A.
			get { return ( MpSmu8A )base[ index ]; }
		}

		public override object Clone()
		{
			return new MpSmu8ACollectionCore( this );
		}

		public MpSmu8A[] ToArray()
		{
			return ( MpSmu8A[] )this.ToArray( typeof( MpSmu8A ) );
		}

		public void Add( MpSmu8A unit )
		{
			base.Add( unit );
		}
	}
}
