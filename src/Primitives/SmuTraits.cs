/*
 * Describes the capabilities of one SMU model. Abstract members expose its ranging sets, power
 * limits, pulse timing and typical values, and protected static helpers let subclasses resolve
 * ranges from ordered tables. Range tables are IsPair or VsPair arrays that pair a ranging with
 * its range. The search helpers scan them upward from the first entry, so a table must be in
 * ascending order of AbsMaxValue for the smallest fitting range to be found. SearchMaxVs and
 * SearchMaxIs read PowerRange arrays sorted by ascending voltage.
 */
using System;
using System.Collections.Generic;

using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public abstract class SmuTraits
	{

		public abstract SmuQualifier Qualifier						{ get; }

		public abstract bool SupportingDirectSampling				{ get; }

		public abstract double DirectSamplingResolution				{ get; }

		public abstract int MaxDirectSamplingCount					{ get; }

		public abstract SmuIsRangingSet IsRangings					{ get; }

		public abstract SmuIsRangingSet PulsedIsRangings			{ get; }

		public abstract SmuVsRangingSet VsRangings					{ get; }

		public abstract SmuImRangingSet ImRangings					{ get; }

		public abstract SmuVmRangingSet VmRangings					{ get; }

		public abstract double MaxPower								{ get; }

		public abstract double MaxPulsedPower						{ get; }

		public abstract double PowerResolution						{ get; }

		public abstract bool PowerComplianceApplicable				{ get; }

		public abstract double MaxBipolarPulsedVs					{ get; }

		public abstract SmuPulseTimingTraits PulseTiming			{ get; }


		/// <summary>
		/// Defaults to the sampling resolution itself; models with a separate timing step override
		/// it.
		/// </summary>
		public virtual double DirectSamplingTimingResolution		{
			get
				{	return DirectSamplingResolution;	}
		}

		/// <summary>
		/// Defaults to false, consistent with GetMaxOutputVoltageComparison returning 0.0 and
		/// GetTypicalOutputVoltageComparisons returning an empty array; a model that supports
		/// comparison overrides all three.
		/// </summary>
		public virtual bool OutputVoltageComparisonApplicable		{
			get
				{	return false;	}
		}


		public abstract SmuIsRange GetIsRange( SmuIsRanging ranging, double source );

		public abstract SmuIsRange GetPulsedIsRange( SmuIsRanging ranging, double source );

		public abstract SmuVsRange GetVsRange( SmuVsRanging ranging, double source );

		public virtual double GetMaxOutputVoltageComparison() {
			return 0.0;
		}

		public abstract double GetMaxVsFor( double isrc );

		public abstract double GetMaxIsFor( double vsrc );

		public abstract double GetMaxVPulseBaseForICompliance( double value );

		public abstract double GetMaxVPulsePeakForICompliance( double value );

		public abstract double GetMaxIPulseBaseForVCompliance( double value );

		public abstract double GetMaxIPulsePeakForVCompliance( double value );

		public abstract double GetMaxVPulseBaseForVPulsePeak( double value );

		public abstract double GetMaxIPulseBaseForIPulsePeak( double value );

		public abstract double GetMaxIComplianceForVPulseBase( double value );

		public abstract double GetMaxVComplianceForIPulseBase( double value );

		public abstract double GetMaxIComplianceForVPulsePeak( double value );

		public abstract double GetMaxVComplianceForIPulsePeak( double value );

		public abstract KeyValuePair<double, SmuPulseTimingTraits>
							GetPulseTimingForIPulsePeak( double value );

		public abstract KeyValuePair<double, SmuPulseTimingTraits>
							GetPulseTimingForICompliance( double value );

		public abstract IQualifiedDouble	CreateAutoRangingIsValue( double value );

		public abstract IQualifiedDouble	CreateAutoRangingPulsedIsValue( double value );

		public abstract IQualifiedDouble	CreateAutoRangingVsValue( double value );

		public virtual IQualifiedDouble[] 	GetTypicalOutputVoltageComparisons() {
			return new IQualifiedDouble[0];
		}

		public abstract IQualifiedDouble[]	GetTypicalISources();

		public abstract IQualifiedDouble[]	GetTypicalVCompliances();

		public abstract IQualifiedDouble[]	GetTypicalVSources();

		public abstract IQualifiedDouble[]	GetTypicalICompliances();

		public abstract IQualifiedDouble[]	GetTypicalPowerCompliances();

		public abstract IQualifiedDouble[]	GetTypicalIPulseBases();

		public abstract IQualifiedDouble[]	GetTypicalIPulsePeaks();

		public abstract IQualifiedDouble[]	GetTypicalPulsedVCompliances();

		public abstract IQualifiedDouble[]	GetTypicalVPulseBases();

		public abstract IQualifiedDouble[]	GetTypicalVPulsePeaks();

		public abstract IQualifiedDouble[]	GetTypicalPulsedICompliances();

		public abstract IQualifiedDouble[]	GetTypicalPulsedPowerCompliances();

		public abstract AdcTypeSet	GetAdcTypes();

		public abstract DataModels.ISet<Cmm.Modes>	GetMonitorables();

		public abstract Cmm.Modes	GetDefaultMonitorable();

		/// <summary>
		/// The filter defaults to On unless a model overrides this.
		/// </summary>
		public virtual Switch			GetDefaultFilterSwitch() {
			return Switch.On;
		}

		public abstract SmuImRanging	GetDefaultImRanging();

		public abstract SwitchSet		GetSeriesResistorSwitches();

		public abstract Switch			GetDefaultPulseFilterSwitch();

		public abstract SmuImRanging	GetImFixedRanging( double source );

		public abstract SmuVmRanging	GetVmFixedRanging( double source );


		protected	SmuTraits() {}


		/// <summary>
		/// Picks the first entry whose AbsMaxValue covers |source|, or the last entry when none
		/// does, and maps that entry's source ranging to a measurement ranging. With limits 1e-9,
		/// 1e-6, 1e-3 and a source of -5e-7, index 1 is chosen; with a source of 1 the last entry
		/// is used. An empty table gives index -1 and throws IndexOutOfRangeException.
		/// </summary>
		protected SmuImRanging			SearchImFixedRanging( IsPair[] isRangeMap, double source, bool bHpSmu = false ) {
			source = Math.Abs( source );

			var	i	= isRangeMap.Length - 1;
			for ( var j = 0; j < isRangeMap.Length; j++ ) {
				if ( source <= isRangeMap[j].Range.AbsMaxValue ) {
					i = j;
					break;
				}
			}

			return IsRangingToImFixedRanging( isRangeMap[i].Ranging, bHpSmu );
		}

		/// <summary>
		/// This is the same first-fit search as SearchImFixedRanging, applied to voltage tables,
		/// with the same fallback to the last entry.
		/// </summary>
		protected SmuVmRanging			SearchVmFixedRanging( VsPair[] vsRangeMap, double source ) {
			source = Math.Abs( source );

			var	i	= vsRangeMap.Length - 1;
			for ( var j = 0; j < vsRangeMap.Length; j++ ) {
				if ( source <= vsRangeMap[j].Range.AbsMaxValue ) {
					i = j;
					break;
				}
			}

			return VsRangingToVmFixedRanging( vsRangeMap[i].Ranging );
		}

		/// <summary>
		/// For auto ranging the search starts at the lowest table entry whose ranging is allowed;
		/// otherwise it starts at the requested ranging's entry. That range is returned if it
		/// covers |source|. Otherwise the loop moves upward to the first entry that both covers the
		/// source and is allowed. With limits 1e-6, 1e-3, 1e-1, a fixed start at index 0 and a
		/// source of 2e-3, index 1 is returned if allowed, else index 2. A start index of -1 throws
		/// IndexOutOfRangeException, and a source that no entry covers throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected static SmuIsRange		SearchIsRange( SmuIsRangingSet rangings, SmuIsRanging ranging, double source, IsPair[] isRangeMap ) {
			Verify.ContainedIn( rangings, ranging );

			source = Math.Abs( source );

			var	i	= ranging.Equals( SmuIsRanging.IsAuto ) ? MinIndexOf( rangings, isRangeMap ) : IndexOf( ranging, isRangeMap );

			if ( source <= isRangeMap[i].Range.AbsMaxValue )
				return isRangeMap[i].Range;


			for ( var j = i; j < isRangeMap.Length; j++ ) {
				if ( source > isRangeMap[j].Range.AbsMaxValue )
					continue;

				if ( rangings.IndexOf( isRangeMap[j].Ranging ) < 0 )
					continue;

				return isRangeMap[j].Range;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Uses the same start-then-climb search as SearchIsRange, over voltage tables.
		/// </summary>
		protected static SmuVsRange		SearchVsRange( SmuVsRangingSet rangings, SmuVsRanging ranging, double source, VsPair[] vsRangeMap ) {
			Verify.ContainedIn( rangings, ranging );

			source = Math.Abs( source );

			var	i	= ranging.Equals( SmuVsRanging.VsAuto ) ? MinIndexOf( rangings, vsRangeMap ) : IndexOf( ranging, vsRangeMap );

			if ( source <= vsRangeMap[i].Range.AbsMaxValue )
				return vsRangeMap[i].Range;


			for ( var j = i; j < vsRangeMap.Length; j++ ) {
				if ( source > vsRangeMap[j].Range.AbsMaxValue )
					continue;

				if ( rangings.IndexOf( vsRangeMap[j].Ranging ) < 0 )
					continue;

				return vsRangeMap[j].Range;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Walks downward from the highest-voltage entry and returns the voltage of the first entry
		/// whose current limit admits |isrc|, so the highest permitted voltage wins. With (20 V,
		/// 100 mA) and (40 V, 50 mA), an isrc of 80 mA fails against 50 mA and returns 20 V. A
		/// current above every limit throws ArgumentOutOfRangeException.
		/// </summary>
		protected static double			SearchMaxVs( PowerRange[] sortedByVoltage, double isrc ) {
			isrc = Math.Abs( isrc );

			for ( var i = sortedByVoltage.Length; i > 0; ) {
				if ( isrc <= sortedByVoltage[--i].Current )
					return sortedByVoltage[i].Voltage;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Scans upward and returns the current of the first entry whose voltage covers |vsrc|.
		/// With the table above, 30 V gives 50 mA and 10 V gives 100 mA. A voltage above the top
		/// entry throws ArgumentOutOfRangeException.
		/// </summary>
		protected static double			SearchMaxIs( PowerRange[] sortedByVoltage, double vsrc ) {
			vsrc = Math.Abs( vsrc );

			for ( var i = 0; i < sortedByVoltage.Length; i++ ) {
				if ( vsrc <= sortedByVoltage[i].Voltage )
					return sortedByVoltage[i].Current;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Power compliance that is off is represented as a valid zero with zero resolution, shown
		/// with the alias "OFF".
		/// </summary>
		protected static IQualifiedDouble	CreatePowerComplianceOff() {
			return new QualifiedDoubleWithAlias( 0.0, int.MaxValue, 0.0, new ValidValidityQualifier(), "OFF" );
		}

		/// <summary>
		/// Builds one [AbsMaxValue, Resolution] row per range, in argument order. A null array is
		/// rejected and an empty one gives an empty table.
		/// </summary>
		protected static ResolutionTable	CreateResolutionTable( params SmuIsRange[] ranges ) {
			Throw.ForNull( ranges );

			var	values	= new double[ranges.Length][];
			for ( var i = 0; i < values.Length; i++ ) {
				var	range	= ranges[i];
				values[i]	= new[] { range.AbsMaxValue, range.Resolution };
			}

			return new ResolutionTable( values );
		}

		protected static ResolutionTable	CreateResolutionTable( params SmuVsRange[] ranges ) {
			Throw.ForNull( ranges );

			var	values	= new double[ranges.Length][];
			for ( var i = 0; i < values.Length; i++ ) {
				var	range	= ranges[i];
				values[i]	= new[] { range.AbsMaxValue, range.Resolution };
			}

			return new ResolutionTable( values );
		}


		/// <summary>
		/// Returns -1 when the ranging is absent; SearchIsRange indexes with the result directly.
		/// </summary>
		private static int	IndexOf( SmuIsRanging ranging, IsPair[] isRangeMap ) {
			for ( var i = 0; i < isRangeMap.Length; i++ ) {
				if ( isRangeMap[i].Ranging.Equals( ranging ) )
					return i;
			}
			return -1;
		}

		private static int	IndexOf( SmuVsRanging ranging, VsPair[] vsRangeMap ) {
			for ( var i = 0; i < vsRangeMap.Length; i++ ) {
				if ( vsRangeMap[i].Ranging.Equals( ranging ) )
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns the first table position whose ranging is in the allowed set, which is the
		/// lowest permitted range when the table is ascending, or -1 if there is none.
		/// </summary>
		private static int	MinIndexOf( SmuIsRangingSet rangings, IsPair[] isRangeMap ) {
			for ( var i = 0; i < isRangeMap.Length; i++ ) {
				if ( rangings.IndexOf( isRangeMap[i].Ranging ) >= 0 )
					return i;
			}
			return -1;
		}

		private static int	MinIndexOf( SmuVsRangingSet rangings, VsPair[] vsRangeMap ) {
			for ( var i = 0; i < vsRangeMap.Length; i++ ) {
				if ( rangings.IndexOf( vsRangeMap[i].Ranging ) >= 0 )
					return i;
			}
			return -1;
		}

		/// <summary>
		/// A measurement ranging counts as the counterpart when its IntegralValue is the negation
		/// of the source ranging's; a source value of n matches a measurement value of -n. The
		/// standard set is tried first, then the HP set only when bHpSmu is true, then the extended
		/// set. If no set matches, ArgumentOutOfRangeException is thrown.
		/// </summary>
		private SmuImRanging	IsRangingToImFixedRanging( SmuIsRanging isRanging, bool bHpSmu ) {
			foreach ( SmuImRanging ranging in SmuImRanging.Set ) {
				if ( ranging.IntegralValue + isRanging.IntegralValue == 0 )
					return ranging;
			}

			if ( bHpSmu ) {
				foreach ( SmuImRanging ranging in SmuImRanging.SetHp ) {
					if ( ranging.IntegralValue + isRanging.IntegralValue == 0 )
						return ranging;
				}
			}

			foreach ( SmuImRanging ranging in SmuImRanging.SetExtend ) {
				if ( ranging.IntegralValue + isRanging.IntegralValue == 0 )
					return ranging;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Uses the same negated-value matching as IsRangingToImFixedRanging, with no HP set to
		/// consult.
		/// </summary>
		private SmuVmRanging					VsRangingToVmFixedRanging( SmuVsRanging vsRanging ) {
			foreach ( SmuVmRanging ranging in SmuVmRanging.Set ) {
				if ( ranging.IntegralValue + vsRanging.IntegralValue == 0 )
					return ranging;
			}

			foreach ( SmuVmRanging ranging in SmuVmRanging.SetExtend ) {
				if ( ranging.IntegralValue + vsRanging.IntegralValue == 0 )
					return ranging;
			}

			throw new ArgumentOutOfRangeException();
		}


		/// <summary>
		/// Holds one voltage limit paired with its current limit; arrays of these must be in
		/// ascending voltage order for SearchMaxVs and SearchMaxIs.
		/// </summary>
		protected internal class PowerRange
		{
			public readonly double		Voltage;
			public readonly double		Current;


			public PowerRange( double voltage, double current ) {
				Voltage	= voltage;
				Current	= current;
			}
		}

		/// <summary>
		/// Pairs a current-source ranging with its range, forming one row of the tables used by the
		/// search helpers.
		/// </summary>
		protected class IsPair
		{
			public readonly SmuIsRanging	Ranging;
			public readonly SmuIsRange		Range;


			public IsPair( SmuIsRanging ranging, SmuIsRange range ) {
				Ranging	= ranging;
				Range	= range;
			}
		}

		/// <summary>
		/// Pairs a voltage-source ranging with its range, the voltage counterpart of IsPair.
		/// </summary>
		protected class VsPair
		{
			public readonly SmuVsRanging	Ranging;
			public readonly SmuVsRange		Range;


			public VsPair( SmuVsRanging ranging, SmuVsRange range ) {
				Ranging	= ranging;
				Range	= range;
			}
		}
	}
}
