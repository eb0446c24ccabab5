/*
 * Abstract base for a list-sweep current source that holds the SMU and routes each setting through
 * a public property backed by a protected abstract accessor, so subclasses decide storage and
 * validation. Settings come in a qualified form (Ranging, Sources, Compliance, PowerCompliance)
 * and a plain value form (the ...Value properties). Traits are read from the current Smu. Static
 * helpers handle wrapped indexing, peak magnitude and array copying, and Default holds starting
 * values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuIListSweepIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public abstract class SmuIListSweepIntrinsic : SetupIntrinsic, ISmuIListSweepIntrinsic
	{
		#region Constructors and a destructor

		protected SmuIListSweepIntrinsic(Smu smu)
		{
			Throw.ForNull(smu);

			this.smu = smu;
		}

		protected SmuIListSweepIntrinsic(SmuIListSweepIntrinsic x) :
			base(x)
		{
			// The copy takes x's Smu as it is, without cloning it.
			this.smu = x.smu;
		}

		#endregion
		#region SmuIListSweepSetup implementations

		[XmlIgnore]
		public Smu Smu
		{
			get { return this.smu; }
			// Null is rejected; Traits reads through Smu.
			set { this.smu = Verify.NotNull(value); }
		}

		[XmlIgnore]
		public virtual SmuTraits Traits
		{
			// Traits follow Smu, so assigning another Smu changes the traits used for ranges.
			get { return this.Smu.Traits; }
		}

		[XmlIgnore]
		public SmuIsRanging Ranging
		{
			get { return GetRanging(); }
			set { SetRanging(value); }
		}

		[XmlIgnore]
		public SmuIsRangingSet Rangings
		{
			get { return GetRangings(); }
		}

		[XmlIgnore]
		public QualifiedDoubleTable Sources
		{
			get { return GetSources(); }
			set { SetSources(value); }
		}

		[XmlIgnore]
		public IQualifiedDoubleRange SourcesRange
		{
			// The permitted list length runs from MinCount (1) to MaxCount (1001) entries.
			get { return new QualifiedDoubleRange(new QualifiedDouble(MinCount, System.Int32.MaxValue, 1d, new ValidValidityQualifier()), new QualifiedDouble(MaxCount, System.Int32.MaxValue, 1d, new ValidValidityQualifier())); }
		}

		[XmlIgnore]
		public IQualifiedDouble Compliance
		{
			get { return GetCompliance(); }
			set { SetCompliance(value); }
		}

		[XmlIgnore]
		public IQualifiedDouble PowerCompliance
		{
			get { return GetPowerCompliance(); }
			set { SetPowerCompliance(value); }
		}

		[XmlIgnore]
		public int Count
		{
			get { return GetCount(); }
		}

		[XmlIgnore]
		public SmuIsRanging RangingValue
		{
			get { return GetRangingValue(); }
		}

		[XmlIgnore]
		public double[] SourcesValue
		{
			get { return GetSourcesValue(); }
		}

		[XmlIgnore]
		public double ComplianceValue
		{
			get { return GetComplianceValue(); }
		}

		[XmlIgnore]
		public double PowerComplianceValue
		{
			get { return GetPowerComplianceValue(); }
		}

		#endregion
		#region Common methods

		protected static double GetValue(double[] source, int index)
		{
			// The index wraps, so with three entries index 4 reads entry 1; the array needs at
			// least one entry.
			return source[index % source.Length];
		}

		protected static double GetPeak(double[] source)
		{
			// Returns the largest magnitude, for example 3 for {-3, 2}. Starting from the first
			// entry requires a non-empty array.
			double value = Math.Abs(source[0]);
			for (int i = 0; i < source.Length; ++i) { value = (value < Math.Abs(source[i])) ? Math.Abs(source[i]) : value; }
			return value;
		}

		protected static double[] Clone(double[] source)
		{
			// The result is a separate array of doubles, so later writes to either array do not
			// affect the other.
			double[] value = new double[source.Length];
			source.CopyTo(value, 0);
			return value;
		}

		#endregion
		#region Nested types

		public class Default
		{
			/// <summary>
			/// Defaults are one source entry of 0.0, a compliance of 1.0 and a power compliance of
			/// 0.0.
			/// </summary>
			public const double Source = 0.0;
			public const double Compliance = 1.0;
			public const double PowerCompliance = 0.0;

			public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
			public static readonly double[] Sources = new double[]{ 0.0 };
		}

		#endregion
		#region Interface members

		public abstract ISmuIsRangePredicate CreateRangePredicate();

		public abstract SmuIBiasIntrinsic CreateLeadBias();

		public abstract SmuIListSweepIntrinsic Inspect();

		public abstract ICommand ToCommand(int outputIndex);

		public abstract ICommand ToCommand(int outputIndex, int outputOrder);

		#endregion
		#region Protected sub-interface members for specilization

		public const int MinCount = 1;
		public const int MaxCount = 1001;

		protected abstract SmuIsRanging GetRanging();

		protected abstract void SetRanging(SmuIsRanging value);

		protected abstract SmuIsRangingSet GetRangings();

		protected abstract QualifiedDoubleTable GetSources();

		protected abstract void SetSources(QualifiedDoubleTable value);

		protected abstract IQualifiedDouble GetCompliance();

		protected abstract void SetCompliance(IQualifiedDouble value);

		protected abstract IQualifiedDouble GetPowerCompliance();

		protected abstract void SetPowerCompliance(IQualifiedDouble value);

		protected abstract int GetCount();

		protected abstract SmuIsRanging GetRangingValue();

		protected abstract double[] GetSourcesValue();

		protected abstract double GetComplianceValue();

		protected abstract double GetPowerComplianceValue();

		#endregion
		#region Members

		private Smu smu;

		#endregion
	}
}
