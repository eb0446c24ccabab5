/*
 * Decodes an SMU monitor record. The status letter is first turned into a validity qualifier. An
 * invalid record becomes NaN, and a valid one is wrapped with a fixed 1e-15 resolution by
 * whichever value-creation delegate is currently selected. SetAdcType and InvalidateAdcType switch
 * that delegate, and SetAdcType also records the ADC full count for subclasses; both return this
 * so calls can be chained.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public abstract class SmuMonitorDataDecoder : ChannelDataDecoder
	{

		/// <summary>
		/// Fixed resolution attached to every valid decoded value, whatever ADC is selected.
		/// </summary>
		private const double					resolution	= 1e-15;


		private delegate IQualifiedDouble	CreateValueMethod( DataFmtAscH13D data, ValidityQualifier validity );


		protected double					adcFullCount;
		/// <summary>
		/// Set to the preset-count method by the constructors and SetAdcType, and to the
		/// immediate-count method by InvalidateAdcType; CreateValue dispatches through it.
		/// </summary>
		private CreateValueMethod			createValueMethd;


		/// <summary>
		/// Status letters as they appear in the record's A_Status field; Normal is the empty
		/// status.
		/// </summary>
		public class StatusDescription
		{
			public const string	Normal			= "";
			public const string	AdcOverflowed	= "V";
			public const string	Oscillated		= "X";
			public const string	OtherComplied	= "T";
			public const string	ThisComplied	= "C";
			public const string	SearchFailed	= "G";
			public const string	SearchStopped	= "S";
		}


		protected SmuMonitorDataDecoder() : this( AdcType.HsAdc ) {}

		protected SmuMonitorDataDecoder( AdcType adc )
		{
			adcFullCount		= adc.FullCount;
			createValueMethd	= CreateValueWithPresetAdcFullCount;
		}

		protected SmuMonitorDataDecoder( DatumDescriptor datumDscr ) : this( datumDscr, AdcType.HsAdc ) {}

		protected SmuMonitorDataDecoder( DatumDescriptor datumDscr, AdcType adc ) : base( datumDscr )
		{
			adcFullCount		= adc.FullCount;
			createValueMethd	= CreateValueWithPresetAdcFullCount;
		}


		public virtual SmuMonitorDataDecoder	SetAdcType( AdcType adc ) {
			Throw.ForNull( adc );

			adcFullCount		= adc.FullCount;
			createValueMethd	= CreateValueWithPresetAdcFullCount;

			return this;
		}

		public virtual SmuMonitorDataDecoder	InvalidateAdcType() {
			createValueMethd	= CreateValueWithImmediateAdcFullCount;

			return this;
		}

		/// <summary>
		/// Only status "V" produces an invalid qualifier, which gives a NaN value and NaN
		/// resolution with int.MaxValue digits. An ArgumentException raised while building the
		/// qualifier or the value also becomes an invalid NaN result instead of propagating. A null
		/// status throws NullReferenceException from CompareTo, and this catch does not handle it.
		/// </summary>
		public override IQualifiedDouble	Decode( DataFmtAscH13D data ) {
			ValidityQualifier	qualifier;

			try {
				qualifier	= CreateValidityQualifier( data.A_Status );

				if ( !qualifier.Valid )
					return new QualifiedDouble( double.NaN, int.MaxValue, double.NaN, qualifier );

				return CreateValue( data, qualifier );
			} catch ( ArgumentException ) {
				return new QualifiedDouble( double.NaN, int.MaxValue, double.NaN, new InvalidValidityQualifier() );
			}
		}

		protected virtual IQualifiedDouble	CreateValue( DataFmtAscH13D data, ValidityQualifier validity ) {
			return createValueMethd( data, validity );
		}

		/// <summary>
		/// Defaults to the high-resolution ADC; subclasses override this to pick the ADC from the
		/// record.
		/// </summary>
		protected virtual AdcType	ResolveAdc( DataFmtAscH13D data ) {
			return AdcType.HrAdc;
		}

		protected static double	GetCount( DataFmtAscH13D data ) {
			return data.D_Data;
		}


		private IQualifiedDouble	CreateValueWithPresetAdcFullCount( DataFmtAscH13D data, ValidityQualifier validity ) {
			return new QualifiedDouble( data.D_Data, int.MaxValue, resolution, validity );
		}

		private IQualifiedDouble	CreateValueWithImmediateAdcFullCount( DataFmtAscH13D data, ValidityQualifier validity ) {
			return new QualifiedDouble( data.D_Data, int.MaxValue, resolution, validity );
		}

		/// <summary>
		/// Each test is an exact comparison, so at most one letter matches and reason holds that
		/// single letter. "C" yields valid with reason "C", "V" yields invalid with reason "V", and
		/// an empty or unknown status yields valid with an empty reason. "W" returns early with a
		/// qualifier built without any reason.
		/// </summary>
		private static ValidityQualifier	CreateValidityQualifier( string a_Status ) {
			if ( a_Status.CompareTo( "W" ) == 0 )
				return new ValidityQualifier( true );

			var	valid	= true;
			var	reason	= string.Empty;

			if ( a_Status.CompareTo( "V" ) == 0 ) {
				reason	+= "V";
				valid	 = false;
			}

			if ( a_Status.CompareTo( "X" ) == 0 ) {
				reason	+= "X";
			}

			if ( a_Status.CompareTo( "T" ) == 0 ) {
				reason	+= "T";
			}

			if ( a_Status.CompareTo( "C" ) == 0 ) {
				reason	+= "C";
			}

			if ( a_Status.CompareTo( "G" ) == 0 ) {
				reason	+= "G";
			}

			if ( a_Status.CompareTo( "S" ) == 0 ) {
				reason	+= "S";
			}

			return new ValidityQualifier( valid, reason );
		}

	}
}
