/*
 * Narrows the SMU monitor decoder to current readings: only the type test is overridden, and
 * status handling and value creation are inherited.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class AsHrSmuImDataDecoder : SmuMonitorDataDecoder
	{

		public AsHrSmuImDataDecoder() {}

		public AsHrSmuImDataDecoder( DatumDescriptor datumDscr ) : base( datumDscr ) {}


		/// <summary>
		/// A match is an exact, case-sensitive comparison against "I"; any other data-type letter
		/// fails.
		/// </summary>
		protected override bool	TestType( DataFmtAscH13D data ) {
			return data.C_DataType.Equals( "I" );
		}

	}
}
