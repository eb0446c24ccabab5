/*
 * Models a Smu module that reports the model string E5291A, sharing one static traits object among
 * all instances. Its Im decoder is the offset-adjusted one when QueryIOffsetInfo returns data for
 * the given ranging and Ait, and the plain one otherwise. The Vm decoder, the descriptor and the
 * Im auto-ranging equivalent are built the same way as for MpSmu8A.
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
	public class MpSmu9A : Smu, IMpSmu
	{
		private static readonly MpSmu9ATraits traits = new MpSmu9ATraits();
		
		public MpSmu9A() {}
		
		public MpSmu9A( ModuleSlot slot ) : this( slot, null ) {}

		public MpSmu9A( ModuleSlot slot, String revision ) 
			: base( slot, revision ) {}
		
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
			// A null result means no offset applies, so the plain decoder below, also returned by
			// the one-argument overload, is used.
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
			return "E5291A";
		}

		protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			// Returns a new ranging object on each call, so callers never share one.
			return ( new SmuIm1nALimitedAutoRanging() );
		}
	}
}
