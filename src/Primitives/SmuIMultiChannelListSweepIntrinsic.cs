/*
 * Holds a current-source list sweep setup for one SMU channel: a source ranging, an array of
 * source currents, a voltage compliance and a power compliance, where NaN means "not set". The
 * Secure helpers read these fields and replace NaN with a default limited against a Traits
 * maximum, without writing back to the fields. Inspect does write those values back and then
 * checks them, so it should run before values are relied on. The ToCommand overloads pick one
 * entry of the source list by index and emit a Wi or Wnx command whose start and stop are both
 * that entry.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRootAttribute("SmuIMultiChannelListSweepIntrinsic",
		Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SmuIMultiChannelListSweepIntrinsic : SmuIListSweepIntrinsic
	{
		SmuIsRanging ranging;
		/// <summary>
		/// NaN entries mean unset. The array length is what GetCount reports, whether or not the
		/// entries are set.
		/// </summary>
		double[] sources;
		double compliance;
		double powerCompliance;
		public SmuIMultiChannelListSweepIntrinsic(Smu smu)
			: base(smu)
		{
			ranging = Default.Ranging;
			// The array has the default list length with every entry NaN, so reads substitute
			// defaults until real values arrive.
			sources = new double[Default.Sources.Length];
			for (int i = 0; i < sources.Length; i++) sources[i] = double.NaN;
			compliance = double.NaN;
			powerCompliance = double.NaN;
		}
		public SmuIMultiChannelListSweepIntrinsic(SmuIListSweepIntrinsic x)
			: base(x)
		{
			// Each field is converted on its own, so a bad value in x resets only that field to
			// its default or unset state.
			try { SetRanging(x.RangingValue); } catch { ranging = Default.Ranging; }
			try { sources = VerifySources(x.SourcesValue); } catch
			{
				sources = new double[Default.Sources.Length];
				for (int i = 0; i < sources.Length; i++) sources[i] = double.NaN;
			}
			try { compliance = VerifyCompliance(x.ComplianceValue); } catch { compliance = double.NaN; }
			try { powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue); } catch { powerCompliance = double.NaN; }
		}
		protected SmuIMultiChannelListSweepIntrinsic(SmuIMultiChannelListSweepIntrinsic x)
			: base(x)
		{
			this.ranging = x.ranging;
			// The copy gets a fresh array, so editing one instance's list never changes the other.
			this.sources = new double[x.sources.Length];
			x.sources.CopyTo(this.sources, 0);
			this.compliance = x.compliance;
			this.powerCompliance = x.powerCompliance;
		}
		public override object Clone()
		{
			return new SmuIMultiChannelListSweepIntrinsic(this);
		}
		public override ISmuIsRangePredicate CreateRangePredicate()
		{
			return new SmuISpotRangePredicate(Traits, GetRanging());
		}
		public override SmuIBiasIntrinsic CreateLeadBias()
		{
			SmuIStepBiasIntrinsic lead = new SmuIStepBiasIntrinsic(Smu);
			// The lead bias uses list entry 0 at the resolution of its own range, and derives its
			// compliance from that source plus both compliances.
			lead.Source = CreateSource(GetValue(SecureSources(), 0));
			lead.Compliance = SetupIntrinsic.PredicateCompliance(lead.Source, GetCompliance(), GetPowerCompliance());
			return lead;
		}
		public override SmuIListSweepIntrinsic Inspect()
		{
			// Secured values are stored back here, so unset entries become concrete defaults.
			// AssertPowerInRange reads the fields directly, so it must come after these
			// assignments.
			VerifySources(sources = SecureSources());
			VerifyCompliance(compliance = GetCompliance().Value);
			VerifyPowerCompliance(powerCompliance = GetPowerCompliance().Value);
			AssertPowerInRange();
			return this;
		}
		public override ICommand ToCommand(int outputIndex)
		{
			double target = AdjustSource(GetValue(SecureSources(), outputIndex));
			// Start equals Stop, so this sweep holds the single value for outputIndex.
			return new Wi()
			{
				Channel = Smu.Channel,
				Mode = SweepMode.LinearSingle,
				Ranging = ranging,
				Start = target,
				Stop = target,
				Step = 1,
				Compliance = SecureCompliance(),
				PowerCompliance = SecurePowerCompliance(),
			};
		}
		/// <summary>
		/// outputOrder becomes the Wnx output number, and the ranging is sent as its code.
		/// </summary>
		public override ICommand ToCommand(int outputIndex, int outputOrder)
		{
			double target = AdjustSource(GetValue(SecureSources(), outputIndex));
			return new Wnx()
			{
				OutputNumber = outputOrder,
				Channel = Smu.Channel,
				OutputMode = Wnx.OutputModes.Current,
				RangingCode = ranging.Code,
				Start = target,
				Stop = target,
				Compliance = SecureCompliance(),
				PowerCompliance = SecurePowerCompliance(),
			};
		}
		protected override SmuIsRanging GetRanging()
		{
			return ranging;
		}
		protected override void SetRanging(SmuIsRanging value)
		{
			ranging = (value != null) ? value : SmuIsRanging.IsAuto;
		}
		protected override SmuIsRangingSet GetRangings()
		{
			return Traits.IsRangings;
		}
		protected override QualifiedDoubleTable GetSources()
		{
			return CreateTable();
		}
		protected override void SetSources(QualifiedDoubleTable value)
		{
			// A null table restores the default list. Otherwise the depth must lie in
			// MinCount..MaxCount, and only row 0 is kept.
			if (value == null) sources = VerifySources(Clone(SecureDefaultSources()));
			else
			{
				if ((value.Depth < MinCount) || (value.Depth > MaxCount))
					throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, MinCount, MaxCount);
				sources = VerifySources(Clone(value[0]));
			}
		}
		protected override IQualifiedDouble GetCompliance()
		{
			// While power compliance is active, the compliance gets a fixed (0, false) qualifier.
			// When it is off, the compliance gets the auto-ranging voltage qualifier.
			if (!SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()))
				return SetupIntrinsic.CreateQualifiedDouble(SecureCompliance(), 0, false);
			return Traits.CreateAutoRangingVsValue(SecureCompliance());
		}
		protected override void SetCompliance(IQualifiedDouble value)
		{
			// Null keeps the current (secured) compliance but still re-verifies it.
			compliance = VerifyCompliance((value != null) ? value.Value : SecureCompliance());
		}
		protected override IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp(Smu, SecurePowerCompliance());
		}
		protected override void SetPowerCompliance(IQualifiedDouble value)
		{
			// Power compliance is stored as a magnitude, so -2 and 2 give the same value.
			powerCompliance = VerifyPowerCompliance((value != null) ?
				Math.Abs(value.Value) : SecurePowerCompliance());
		}
		protected override int GetCount()
		{
			return sources.Length;
		}
		protected override SmuIsRanging GetRangingValue()
		{
			return ranging;
		}
		protected override double[] GetSourcesValue()
		{
			return sources;
		}
		protected override double GetComplianceValue()
		{
			return compliance;
		}
		protected override double GetPowerComplianceValue()
		{
			return powerCompliance;
		}
		private QualifiedDoubleTable CreateTable()
		{
			// The table gets a copy of the secured list, so edits to it do not reach the field.
			return new QualifiedDoubleTable(Clone(SecureSources()), GetSourceQualifier());
		}
		private double GetMaxVsForSources()
		{
			double[] sources = SecureSources();
			// The result is the smallest voltage limit over all entries. For example, limits of
			// 100 and 20 give 20. An empty list throws IndexOutOfRangeException here.
			double maxVs = Traits.GetMaxVsFor(sources[0]);
			for (int i = 1; i < sources.Length; i++)
				maxVs = Math.Min(maxVs, Traits.GetMaxVsFor(sources[i]));
			return maxVs;
		}
		private SmuIsRange GetSourceRange()
		{
			try
			{
				// The range is sized from the peak of the list. Any failure falls back to auto
				// ranging at the current maximum for 0 V.
				return Traits.GetIsRange(ranging, GetPeak(SecureSources()));
			}
			catch
			{
				return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
			}
		}
		private SmuIsRange GetSourceRange(double target)
		{
			try
			{
				return Traits.GetIsRange(ranging, target);
			}
			catch
			{
				return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
			}
		}
		private IQualifiedDouble GetSourceQualifier()
		{
			// Auto ranging gets an auto-ranging qualifier. A fixed ranging takes the resolution of
			// the range chosen for the list peak.
			return (ranging is SmuIsAutoRanging) ? Traits.CreateAutoRangingIsValue(0)
				: SetupIntrinsic.CreateQualifiedDouble(0, GetSourceRange().Resolution);
		}
		private IQualifiedDouble CreateSource(double value)
		{
			return SetupIntrinsic.CreateQualifiedDouble(value, GetSourceRange(value).Resolution);
		}
		private double AdjustSource(double target)
		{
			return CreateSource(target).Value;
		}
		private double[] VerifySources(double[] values)
		{
			for (int i = 0; i < values.Length; i++) VerifySource(values[i]);
			return values;
		}
		private double[] SecureDefaultSources()
		{
			double[] values = new double[Default.Sources.Length];
			// Passing NaN forces each entry to the limited default.
			for (int i = 0; i < values.Length; i++) values[i] = SecureSource(Double.NaN, Default.Source);
			return values;
		}
		private double[] SecureSources()
		{
			return SecureSources(sources, Default.Source);
		}
		private double SecureCompliance()
		{
			return SecureCompliance(compliance, Default.Compliance);
		}
		private double SecurePowerCompliance()
		{
			return SecurePowerCompliance(powerCompliance, Default.PowerCompliance);
		}
		private double[] SecureSources(double[] value, double fallback)
		{
			double[] values = new double[value.Length];
			// The result is a new array, so callers may change it freely.
			for (int i = 0; i < values.Length; i++) values[i] = SecureSource(value[i], fallback);
			return values;
		}
		private double SecureSource(double value, double fallback)
		{
			// For NaN, this returns SetupIntrinsic.AbsMin of the 0 V current maximum and the
			// fallback. Any other value passes through unchanged.
			return double.IsNaN(value) ?
				SetupIntrinsic.AbsMin(Traits.GetMaxIsFor(0), fallback)
				: value;
		}
		private double SecureCompliance(double value, double fallback)
		{
			return double.IsNaN(value) ?
				SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0), fallback)
				: value;
		}
		private double SecurePowerCompliance(double value, double fallback)
		{
			return double.IsNaN(value) ?
				SetupIntrinsic.AbsMin(Traits.MaxPower, fallback)
				: value;
		}
		private double VerifySource(double value)
		{
			double max = Traits.GetMaxIsFor(0);
			// Only the magnitude is tested. With a maximum of 0.1, both 0.1 and -0.1 pass, and
			// -0.2 throws.
			if (Math.Abs(value) > max)
				throw new SmuISrcOutOfRangeException(
					Traits.Qualifier.Name, max);
			return value;
		}
		private double VerifyCompliance(double value)
		{
			double max = Traits.GetMaxVsFor(0);
			if (Math.Abs(value) > max)
				throw new SmuVCmpOutOfRangeException(
					Traits.Qualifier.Name, max);
			return value;
		}
		private double VerifyPowerCompliance(double value)
		{
			return SetupIntrinsic.VerifyPowerCompliance(Traits, value);
		}
		private void AssertPowerInRange()
		{
			// A positive power compliance skips the check. Otherwise the compliance magnitude must
			// not exceed the tightest voltage limit over the list.
			if (powerCompliance > 0) return;
			double maxVs = GetMaxVsForSources();
			if (Math.Abs(compliance) > maxVs)
				throw new SmuVCmpOutOfPowerRangeException(
					Traits.Qualifier.Name, maxVs);
		}
	}
}
