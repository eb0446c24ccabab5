/*
 * Holds a current-forced list sweep for one SMU: a ranging, a list of source currents, a voltage
 * compliance and a power compliance. NaN in any field means unset, and the Secure helpers replace
 * it on read with a default capped by the SMU's zero-voltage limits. Inspect writes those resolved
 * values back into the fields and checks the limits. ToCommand turns one list entry into a command
 * with equal start and stop. The converting constructor takes each part from another list sweep
 * intrinsic and falls back to unset when that part fails verification.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuIStaircaseListSweepIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class SmuIStaircaseListSweepIntrinsic : SmuIListSweepIntrinsic
	{
        #region ## methods ##

        public SmuIStaircaseListSweepIntrinsic (Smu smu)
            : base (smu)
        {
            // New sweeps start with as many sources as Default.Sources, all NaN, so the defaults
            // are only resolved when the values are read.
            this.ranging = Default.Ranging;
            this.sources = new Double[Default.Sources.Length];
            for (int i = 0; i < sources.Length; i++) {
                this.sources[i] = Double.NaN;
            }
            this.compliance = Double.NaN;
            this.powerCompliance = Double.NaN;
        }

        public SmuIStaircaseListSweepIntrinsic (SmuIListSweepIntrinsic x)
            : base (x)
        {
            // Each part is verified on its own, so one invalid part falls back to its default
            // without discarding the parts that did verify.
            try {
                SetRanging (x.RangingValue);
            } catch {
                this.ranging = Default.Ranging;
            }
            try {
                // Throws when any source magnitude exceeds the SMU's maximum current at zero
                // volts; the catch then resets the whole list to NaN.
                this.sources = VerifySources (x.SourcesValue);
            } catch {
                this.sources = new Double[Default.Sources.Length];
                for (int i = 0; i < sources.Length; i++) {
                    this.sources[i] = Double.NaN;
                }
            }
            try {
                this.compliance = VerifyCompliance (x.ComplianceValue);
            } catch {
                this.compliance = Double.NaN;
            }
            try {
                this.powerCompliance = VerifyPowerCompliance (x.PowerComplianceValue);
            } catch {
                this.powerCompliance = Double.NaN;
            }
        }

        protected SmuIStaircaseListSweepIntrinsic (SmuIStaircaseListSweepIntrinsic x)
            : base (x)
        {
            this.ranging = x.ranging;
            // The array is copied element by element, so the clone and the original can change
            // their lists independently.
            this.sources = new Double[x.sources.Length]; x.sources.CopyTo (sources, 0);
            this.compliance = x.compliance;
            this.powerCompliance = x.powerCompliance;
        }

        public override object Clone ()
        {
            return new SmuIStaircaseListSweepIntrinsic (this);
        }

        public override ISmuIsRangePredicate CreateRangePredicate ()
        {
            return new SmuISpotRangePredicate (Traits, GetRanging ());
        }

        public override SmuIBiasIntrinsic CreateLeadBias ()
		{
            SmuIStepBiasIntrinsic step = new SmuIStepBiasIntrinsic (Smu);
            // The first secured entry becomes the step source, qualified with the resolution of
            // the range chosen for that single value.
            step.Source = CreateSource (GetValue (SecureSources (), 0));
            step.Compliance = PredicateCompliance (step.Source, GetCompliance (), GetPowerCompliance ());

            return step;
		}
		
		public override SmuIListSweepIntrinsic Inspect ()
		{
			// The secured values are assigned before verification, so NaN entries become concrete
			// defaults even if a later check throws.
			VerifySources (sources = SecureSources ());
			VerifyCompliance (compliance = GetCompliance ().Value);
			VerifyPowerCompliance (powerCompliance = GetPowerCompliance ().Value);

			// This runs after the fields are secured, because the power check reads the raw
			// compliance and powerCompliance fields.
			AssertPowerInRange ();
			
			return this;
		}
		
		public override Intrinsics.ICommand ToCommand (int outputIndex)
		{
            // Only the entry at outputIndex is used, and AdjustSource replaces it with the value
            // of its qualified form for that entry's own range.
            Double source = AdjustSource (GetValue (SecureSources (), outputIndex));

            // Start and Stop are the same value, so the command describes a single level for this
            // output point.
            return new Wi () {
                Channel = Smu.Channel,
                Mode = SweepMode.LinearSingle,
                Ranging = this.ranging,
                Start = source,
				Stop = source,
				Step = 1,
                Compliance = SecureCompliance (),
                PowerCompliance = SecurePowerCompliance ()
            };
		}
		
		public override Intrinsics.ICommand ToCommand (int outputIndex, int outputOrder)
		{
            Double source = AdjustSource (GetValue (SecureSources (), outputIndex));

            // outputOrder sets the command's output number, while outputIndex only selects which
            // list entry is sourced.
            return new Wnx () {
                OutputNumber = outputOrder,
                Channel = Smu.Channel,
                OutputMode = Wnx.OutputModes.Current,
                RangingCode = this.ranging.Code,
                Start = source,
                Stop = source,
                Compliance = SecureCompliance (),
                PowerCompliance = SecurePowerCompliance ()
            };
		}

		#endregion

        #region # local #

        protected override SmuIsRanging GetRanging ()
        {
            return ranging;
        }

        protected override void SetRanging (SmuIsRanging value)
        {
            // A null ranging is stored as auto ranging, so GetRanging never returns null.
            ranging = (value == null) ? SmuIsRanging.IsAuto : value;
        }

        protected override SmuIsRangingSet GetRangings ()
        {
            return Traits.IsRangings;
        }

        protected override QualifiedDoubleTable GetSources ()
        {
            return CreateTable ();
        }

        protected override void SetSources (QualifiedDoubleTable value)
        {
            if (value == null) {
                // A null table resets the list to the secured defaults instead of clearing it.
                sources = VerifySources (Clone (SecureDefaultSources ()));
            } else if (value.Depth < 1 || value.Depth > MaxCount) {
                throw new IvListSweepPrimaryListLengthOutOfRangeException (value.Depth, 1, MaxCount);
            } else {
                sources = VerifySources (Clone (value[0]));
            }
        }

        protected override IQualifiedDouble GetCompliance ()
        {
            // When IsPwrCmpOff holds for the effective power compliance, the compliance is
            // reported as an auto-ranging voltage value; otherwise it is a plain value with a zero
            // qualifier.
            return IsPwrCmpOff (SecurePowerCompliance ())
                ? Traits.CreateAutoRangingVsValue (SecureCompliance ())
                : CreateQualifiedDouble (SecureCompliance (), 0, false);
        }

        protected override void SetCompliance (IQualifiedDouble value)
        {
            // A null value stores the current effective compliance, so an unset NaN becomes the
            // capped default.
            compliance = VerifyCompliance ((value == null) ? SecureCompliance () : value.Value);
        }

        protected override IQualifiedDouble GetPowerCompliance ()
        {
            return CreatePwrCmp (Smu, SecurePowerCompliance ());
        }

        protected override void SetPowerCompliance (IQualifiedDouble value)
        {
            // Only the magnitude is stored, so -2 and 2 give the same power compliance; null keeps
            // the effective value.
            powerCompliance = VerifyPowerCompliance ((value == null) ? SecurePowerCompliance () : Math.Abs (value.Value));
        }

        protected override int GetCount ()
        {
            // The count includes unset NaN entries, because it is the raw array length.
            return sources.Length;
        }

        protected override SmuIsRanging GetRangingValue ()
        {
            return ranging;
        }

        /// <summary>
        /// These accessors return the raw fields with NaN intact, which is what the converting
        /// constructor reads from another intrinsic.
        /// </summary>
        protected override Double[] GetSourcesValue ()
        {
            return sources;
        }

        protected override Double GetComplianceValue ()
        {
            return compliance;
        }

        protected override Double GetPowerComplianceValue ()
        {
            return powerCompliance;
        }

        private QualifiedDoubleTable CreateTable ()
        {
            // The table holds a copy of the secured sources, so edits made through it do not reach
            // the field until SetSources is called.
            return new QualifiedDoubleTable (Clone (SecureSources ()), GetSourceQualifier ());
        }

        /// <summary>
        /// Returns the smallest maximum voltage over all secured sources; for example, per-source
        /// limits of 100 and 20 give 20. At least one entry is expected, since values[0] is read
        /// first.
        /// </summary>
        private Double GetMaxVsForSources ()
        {
            Double[] values = SecureSources ();
            Double minVs = Traits.GetMaxVsFor (values[0]);

            for (int i = 1; i < values.Length; i++) {
                minVs = Math.Min (minVs, Traits.GetMaxVsFor (values[i]));
            }

            return minVs;
        }

        private SmuIsRange GetSourceRange ()
        {
            try {
                // The range is chosen for the peak of the list; if the traits throw, the auto
                // range for the maximum current at zero volts is used instead.
                return Traits.GetIsRange (this.ranging, GetPeak (SecureSources ()));
            } catch {
                return Traits.GetIsRange (SmuIsRanging.IsAuto, Traits.GetMaxIsFor (0.0));
            }
        }

        private SmuIsRange GetSourceRange (Double target)
        {
            try {
                return Traits.GetIsRange (this.ranging, target);
            } catch {
                return Traits.GetIsRange (SmuIsRanging.IsAuto, Traits.GetMaxIsFor (0.0));
            }
        }

        private IQualifiedDouble GetSourceQualifier ()
        {
            // Under auto ranging the qualifier comes from the auto-ranging traits; otherwise it
            // carries the resolution of the peak's range.
            return (this.ranging is SmuIsAutoRanging)
                ? Traits.CreateAutoRangingIsValue (0.0)
                : CreateQualifiedDouble (0.0, GetSourceRange ().Resolution);
        }

        private IQualifiedDouble CreateSource (Double value)
        {
            // Unlike GetSourceQualifier, the resolution comes from the range for this one value,
            // not for the list's peak.
            return CreateQualifiedDouble (value, GetSourceRange (value).Resolution);
        }

        private Double AdjustSource (Double target)
        {
            return CreateSource (target).Value;
        }

        private Double[] VerifySources (Double[] values)
		{
            for (int i = 0; i < values.Length; i++) {
                VerifySource (values[i]);
            }

			return values;
		}
		
		private Double VerifySource (Double value)
		{
            // The bound is the maximum current at zero volts, checked against the magnitude; NaN
            // passes, because any comparison with NaN is false.
            Double maxIs = Traits.GetMaxIsFor (0.0);

            if (Math.Abs (value) > maxIs) {
                throw new SmuISrcOutOfRangeException (Traits.Qualifier.Name, maxIs);
            }

			return value;
		}

		private Double VerifyCompliance (Double value)
		{
            Double maxVs = Traits.GetMaxVsFor (0.0);

            // The voltage limit is also taken at zero current; NaN passes here for the same
            // reason.
            if (Math.Abs (value) > maxVs) {
                throw new SmuVCmpOutOfRangeException (Traits.Qualifier.Name, maxVs);
            }

            return value;
		}

		private Double VerifyPowerCompliance (Double value)
		{
			return VerifyPowerCompliance (Traits, value);
		}

        private Double[] SecureDefaultSources ()
        {
            Double[] sources = new Double[Default.Sources.Length];

            for (int i = 0; i < sources.Length; i++) {
                // Passing NaN makes every entry take the fallback path in SecureSource.
                sources[i] = SecureSource (Double.NaN, Default.Source);
            }

            return sources;
        }
	
        private Double[] SecureSources ()
        {
            return SecureSources (sources, Default.Source);
        }

        private Double SecureCompliance ()
        {
            return this.SecureCompliance (this.compliance, Default.Compliance);
        }

        private Double SecurePowerCompliance ()
        {
            return this.SecurePowerCompliance (this.powerCompliance, Default.PowerCompliance);
        }
		
		private Double[] SecureSources (Double[] value, Double fallback)
		{	
            Double[] values = new Double[value.Length];

            for (int i = 0; i < values.Length; i++) {
                values[i] = SecureSource (value[i], fallback);
            }

            return values;
		}

        private Double SecureSource (Double value, Double fallback)
        {
            // Only NaN is replaced; any set value, even one out of range, is returned as it is.
            return Double.IsNaN (value) ? AbsMin (Traits.GetMaxIsFor (0.0), fallback) : value;
        }

        private Double SecureCompliance (Double value, Double fallback)
        {
            return Double.IsNaN (value) ? AbsMin (Traits.GetMaxVsFor (0.0), fallback) : value;
        }

        private Double SecurePowerCompliance (Double value, Double fallback)
        {
            return Double.IsNaN (value) ? AbsMin (Traits.MaxPower, fallback) : value;
        }

        private void AssertPowerInRange ()
        {
            // A positive power compliance skips the check; zero or negative means the voltage
            // compliance must fit the tightest per-source voltage limit. For example, a compliance
            // of 40 against a limit of 20 throws.
            if (powerCompliance > 0.0) {
                return;
            }

            Double maxVs = GetMaxVsForSources ();

            if (Math.Abs (compliance) > maxVs) {
                throw new SmuVCmpOutOfPowerRangeException (Traits.Qualifier.Name, maxVs);
            }
        }

        #endregion

        #region # fields #

        private SmuIsRanging ranging;
        private Double [] sources;
        private Double compliance;
        private Double powerCompliance;

        #endregion
    }
}
