/*
 * Holds the settings for a pulsed current list sweep on one SMU and turns them into a
 * pulsed-current command for each output step. The fields use NaN to mean "not set". The Secure*
 * helpers resolve NaN when a value is read, taking SetupIntrinsic.AbsMin of the pulsed trait limit
 * and the class default. Each setter checks its own value against the trait limits and throws if
 * it is out of range. Inspect writes the resolved values back into the fields and then runs
 * cross-field checks on polarity, base against peak, and power. ToCommand builds a Pwi for one
 * list entry, rounded to the resolution of the chosen current range.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.License.ServiceInterface;
using Agilent.B1500.License;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	[XmlRoot("SmuIPulseListSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class SmuIPulseListSweepIntrinsic : SmuIListSweepIntrinsic, ISmuIPulseIntrinsic {
		public class Default : SmuIListSweepIntrinsic.Default {
			/// <summary>
			/// Fallback used by SecurePulseBase when the pulseBase field is still NaN.
			/// </summary>
			public const double  PulseBase = 0.0;
		}

		SmuIsRanging ranging;
		/// <summary>
		/// NaN until set. The conversion constructor always leaves this NaN, so the default
		/// applies.
		/// </summary>
		Double pulseBase;
		/// <summary>
		/// One entry per list point. Each NaN entry is resolved on its own by SecureSources.
		/// </summary>
		Double[] sources;
		Double compliance;
		Double powerCompliance;

		public SmuIPulseListSweepIntrinsic(Smu smu) : base(smu) {
			ranging = SmuIListSweepIntrinsic.Default.Ranging;
			pulseBase = double.NaN;
			// The list length starts as the base class's default source count, with every point
			// unset.
			sources = new Double[SmuIListSweepIntrinsic.Default.Sources.Length];
			for (int index = 0; index < sources.Length; index++) {
				sources[index] = double.NaN;
			}
			compliance = double.NaN;
			powerCompliance = double.NaN;
		}

		/// <summary>
		/// Converts a non-pulsed list sweep. Each value is kept only if it passes the pulsed
		/// limits. A value that fails falls back to default ranging or to NaN instead of throwing.
		/// </summary>
		public SmuIPulseListSweepIntrinsic(SmuIListSweepIntrinsic x) : base(x) {
			try {
				SetRanging(x.RangingValue);
			}

			catch {
				ranging = SmuIListSweepIntrinsic.Default.Ranging;
			}

			pulseBase = double.NaN;

			try {
				sources = VerifySources(x.SourcesValue);
			}

			catch {
				sources = new Double[SmuIListSweepIntrinsic.Default.Sources.Length];
				for (int index = 0; index < sources.Length; index++) {
					sources[index] = double.NaN;
				}
			}

			try {
				compliance = VerifyCompliance(x.ComplianceValue);
			}

			catch {
				compliance = double.NaN;
			}

			try {
				powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue);
			}

			catch {
				powerCompliance = double.NaN;
			}
		}

		protected SmuIPulseListSweepIntrinsic(SmuIPulseListSweepIntrinsic x)
			: base(x) {
			this.ranging = x.ranging;
			this.pulseBase = x.pulseBase;
			// Copies the source array so a clone and its original never share peak values.
			this.sources = new Double[x.sources.Length];
			x.sources.CopyTo(sources, 0);
			this.compliance = x.compliance;
			this.powerCompliance = x.powerCompliance;
		}

		[XmlIgnore]
		public override SmuTraits Traits {
			get {
				// Each read wraps the base traits in PulsedSmuTraits, so every Traits.* lookup in
				// this class uses pulse limits.
				return new PulsedSmuTraits(base.Traits);
			}
		}

		[XmlIgnore]
		public IQualifiedDouble PulseBase {
			set {
				SetPulseBase(value);
			}

			get {
				return GetPulseBase();
			}
		}

		public override object Clone() {
			return new SmuIPulseListSweepIntrinsic(this);
		}

		public override ISmuIsRangePredicate CreateRangePredicate() {
			// Receives the unwrapped base traits, together with the resolved pulse base.
			return new SmuIPulseSpotRangePredicate(base.Traits, GetRanging(), SecurePulseBase());
		}

		public override SmuIBiasIntrinsic CreateLeadBias() {
			SmuIStepBiasIntrinsic result = new SmuIStepBiasIntrinsic(Smu);

			result.Source = GetPulseBase();
			// The lead bias is a step bias at the pulse base level, with its voltage compliance
			// derived from the base, the compliance and the power compliance.
			result.Compliance = SetupIntrinsic.PredicatePulseBaseVCompliance(base.Traits, result.Source, GetCompliance(), GetPowerCompliance());

			return result;
		}

		public override SmuIListSweepIntrinsic Inspect() {
			// The assignments store the resolved values, so no field is NaN afterwards. The
			// assertions below read the fields directly, so they must run after this write-back.
			VerifyPulseBase(pulseBase = GetPulseBase().Value);
			VerifySources(sources = SecureSources());
			VerifyCompliance(compliance = GetCompliance().Value);
			VerifyPowerCompliance(powerCompliance = GetPowerCompliance().Value);

			AssertPulsePolarityConsistency();
			AssertBetweenIPulsePeakAndIPulseBaseConsistency();
			AssertPowerInRangeForPulseBase();
			AssertPowerInRangeForPulsePeak();

			return this;
		}

		public override ICommand ToCommand(int outputIndex) {
			return ToCommand(outputIndex, 1);
		}

		public override ICommand ToCommand(int outputIndex, int outputOrder) {
			// GetValue selects the list entry for outputIndex. AdjustSource then rounds it to the
			// resolution of the range that covers it and the pulse base.
			Double source = AdjustSource(GetValue(SecureSources(), outputIndex));

			// Start and stop are the same, so each command emits one peak level.
			return new Pwi() { Channel = Smu.Channel, RangingCode = ranging.Code, PulseBase = SecurePulseBase(), PulsePeakStart = source, PulsePeakStop = source, Compliance = SecureCompliance() };
		}

		protected override SmuIsRanging GetRanging() {
			return ranging;
		}

		protected override void SetRanging(SmuIsRanging value) {
			// A null value selects auto ranging.
			ranging = value == null ? SmuIsRanging.IsAuto : value;
		}

		protected override SmuIsRangingSet GetRangings() {
			return Traits.IsRangings;
		}

		protected override QualifiedDoubleTable GetSources() {
			return CreateTable();
		}

		protected override void SetSources(QualifiedDoubleTable value) {
			if (value == null) {
				// A null value restores the default list, re-verified against the current limits.
				sources = VerifySources(SmuIListSweepIntrinsic.Clone(SecureDefaultSources()));
				return;
			}

			// The depth must lie between 1 and MaxCount. Only the first column, value[0], is kept.
			if (value.Depth < 1 || value.Depth > MaxCount) {
				throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, 1, MaxCount);
			}

			sources = VerifySources(SmuIListSweepIntrinsic.Clone(value[0]));
		}

		protected override IQualifiedDouble GetCompliance() {
			return Traits.CreateAutoRangingVsValue(SecureCompliance());
		}

		protected override void SetCompliance(IQualifiedDouble value) {
			// A null value keeps the current resolved compliance but still re-verifies it.
			compliance = VerifyCompliance(value == null?SecureCompliance():value.Value);
		}

		protected override IQualifiedDouble GetPowerCompliance() {
			return CreatePwrCmp(Smu, SecurePowerCompliance());
		}

		protected override void SetPowerCompliance(IQualifiedDouble value) {
			powerCompliance = VerifyPowerCompliance(value == null ? SecurePowerCompliance() : value.Value);
		}

		protected override int GetCount() {
			// Counts unset (NaN) entries as well.
			return sources.Length;
		}

		protected override SmuIsRanging GetRangingValue() {
			return ranging;
		}

		protected override Double[] GetSourcesValue() {
			return sources;
		}

		protected override Double GetComplianceValue() {
			return compliance;
		}

		protected override Double GetPowerComplianceValue() {
			return powerCompliance;
		}

		QualifiedDoubleTable CreateTable() {
			// Wraps a copy of the resolved list, so changes to the table do not reach the field.
			return new QualifiedDoubleTable(SmuIListSweepIntrinsic.Clone(SecureSources()), GetSourceQualifier());
		}

		Double GetMaxVsForSources() {
			Double[] sourceArray = SecureSources();
			Double result = Traits.GetMaxVsFor(sourceArray[0]);

			for (int index = 1; index < sourceArray.Length; index++) {
				result = Math.Min(result, Traits.GetMaxVsFor(sourceArray[index]));
			}

			return result;
		}

		SmuIsRange GetSourceRange() {
			try {
				// The range must cover both levels. For example, a peak of 0.05 and a base of -0.1
				// look up the range for 0.1. If the lookup throws, the auto range for the 0 V
				// maximum current is used.
				return Traits.GetPulsedIsRange(ranging, Math.Max(GetPeak(SecureSources()), Math.Abs(SecurePulseBase())));
			}

			catch {
				return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
			}
		}

		SmuIsRange GetSourceRange(Double target) {
			try {
				return Traits.GetPulsedIsRange(ranging, Math.Max(Math.Abs(target), Math.Abs(SecurePulseBase())));
			}

			catch {
				return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
			}
		}

		IQualifiedDouble GetSourceQualifier() {
			// With auto ranging, an auto-ranging qualifier is returned. With fixed ranging, the
			// resolution comes from the range selected for the current peak and base.
			return ranging is SmuIsAutoRanging ? Traits.CreateAutoRangingPulsedIsValue(0.0) : CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
		}

		IQualifiedDouble GetPulseBase() {
			return CreateQualifiedDouble(SecurePulseBase(), GetSourceRange().Resolution);
		}

		void SetPulseBase(IQualifiedDouble value) {
			pulseBase = VerifyPulseBase(value == null ? SecurePulseBase() : value.Value);
		}

		Double AdjustSource(Double target) {
			// Quantizes one target using the range for the larger of |target| and |pulse base|,
			// not the whole list's peak.
			return CreateQualifiedDouble(target, GetSourceRange(target).Resolution).Value;
		}

		/// <summary>
		/// Checks each entry. The first one out of range throws, and a valid array is returned
		/// unchanged.
		/// </summary>
		Double[] VerifySources(Double[] values) {
			for (int index = 0; index < values.Length; index++) {
				VerifyPulsePeak(values[index]);
			}

			return values;
		}

		Double VerifyPulseBase(Double value) {
			// The symmetric bound is the trait limit at a compliance of 0.0. If that limit were
			// 1.0, then -1.0 and 1.0 pass and 1.5 throws.
			Double iBaseMax = Traits.GetMaxIPulseBaseForVCompliance(0.0);

			if (Math.Abs(value) > iBaseMax) {
				throw new SmuIPulseBaseOutOfRangeException(Traits.Qualifier.Name, -iBaseMax, iBaseMax);
			}

			return value;
		}

		Double VerifyPulsePeak(Double value) {
			Double iPeakMax = Traits.GetMaxIPulsePeakForVCompliance(0.0);

			if (Math.Abs(value) > iPeakMax) {
				throw new SmuIPulsePeakOutOfRangeException(Traits.Qualifier.Name, -iPeakMax, iPeakMax);
			}

			return value;
		}

		Double VerifyCompliance(Double value) {
			Double vCmpMax = Traits.GetMaxVComplianceForIPulsePeak(0.0);

			if (Math.Abs(value) > vCmpMax) {
				throw new SmuIPulsePeakVCmpOutOfRangeException(Traits.Qualifier.Name, -vCmpMax, vCmpMax);
			}

			return value;
		}

		Double VerifyPowerCompliance(Double value) {
			return SetupIntrinsic.VerifyPowerCompliance(new PulsedSmuTraits(base.Traits), value);
		}

		Double SecurePulseBase() {
			return SecurePulseBase(pulseBase, Default.PulseBase);
		}

		Double[] SecureDefaultSources() {
			Double[] result = new Double[SmuIListSweepIntrinsic.Default.Sources.Length];

			for (int index = 0; index < result.Length; index++) {
				// Every default entry gets the same resolved default peak.
				result[index] = SecurePulsePeak(double.NaN, Default.Source);
			}

			return result;
		}

		Double[] SecureSources() {
			Double[] result = new Double[sources.Length];

			for (int index = 0; index < result.Length; index++) {
				result[index] = SecurePulsePeak(sources[index], Default.Source);
			}

			return result;
		}

		Double SecureCompliance() {
			return SecureCompliance(compliance, Default.Compliance);
		}

		Double SecurePowerCompliance() {
			return SecurePowerCompliance(powerCompliance, Default.PowerCompliance);
		}

		Double SecurePulseBase(Double value, Double fallback) {
			// A set value is returned as is. Only NaN is replaced, using the trait limit and the
			// fallback.
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.GetMaxIPulseBaseForVCompliance(0.0), fallback) : value;
		}

		Double SecurePulsePeak(Double value, Double fallback) {
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.GetMaxIPulsePeakForVCompliance(0.0), fallback) : value;
		}

		Double SecureCompliance(Double value, Double fallback) {
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.GetMaxVComplianceForIPulsePeak(0.0), fallback) : value;
		}

		Double SecurePowerCompliance(Double value, Double fallback) {
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.MaxPulsedPower, fallback) : value;
		}

		void AssertPulsePolarityConsistency() {
			for (int index = 0; index < sources.Length; index++) {
				// A negative product means the base and the peak have opposite signs. For example,
				// a base of -0.01 with a peak of 0.02 throws. A zero on either side passes.
				if (pulseBase * sources[index] < 0.0) {
					throw new SmuPulsedISrcPolarityException();
				}
			}
		}

		void AssertBetweenIPulsePeakAndIPulseBaseConsistency() {
			// The allowed base is the smallest limit over all peaks, so a single large peak
			// tightens the bound for the whole list.
			Double maxIPBase = Traits.GetMaxIPulseBaseForIPulsePeak(sources[0]);

			for (int index = 1; index < sources.Length; index++) {
				 maxIPBase = Math.Min(maxIPBase, Traits.GetMaxIPulseBaseForIPulsePeak(sources[index]));
			}

			if (Math.Abs(pulseBase) > maxIPBase) {
				Double source = sources[0];
				int index;

				for (index = 0; index < sources.Length; index++) {
					source = Math.Max(source, sources[index]);
				}

				// The error reports the pulse timing key for the largest entry in the list.
				KeyValuePair<Double, SmuPulseTimingTraits> timing = Traits.GetPulseTimingForIPulsePeak(source);

				throw new SmuIPulsePeakIPulseBaseOutOfRangeException(Traits.Qualifier.Name, timing.Key, -maxIPBase, maxIPBase);
			}
		}

		void AssertPowerInRangeForPulseBase() {
			// Both power checks are skipped when the power compliance is above 0.0.
			if (powerCompliance > 0.0) {
				return;
			}

			Double iPBase = Traits.GetMaxIPulseBaseForVCompliance(compliance);

			if (Math.Abs(pulseBase) > iPBase) {
				Double vCmp = Traits.GetMaxVComplianceForIPulseBase(pulseBase);

				throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, vCmp);
			}
		}

		void AssertPowerInRangeForPulsePeak() {
			if (powerCompliance > 0.0) {
				return;
			}

			// Takes the smallest voltage compliance allowed across all peaks. The set compliance
			// must stay within ±that value.
			Double vCmp = Traits.GetMaxVComplianceForIPulsePeak(sources[0]);

			for (int index = 0; index < sources.Length; index++) {
				vCmp = Math.Min(vCmp, Traits.GetMaxVComplianceForIPulsePeak(sources[index]));
			}

			if (Math.Abs(compliance) > vCmp) {
				throw new SmuIPulsePeakVCmpOutOfPowerRangeException(Traits.Qualifier.Name, -vCmp, vCmp);
			}
		}
	}
}
