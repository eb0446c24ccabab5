/*
 * Abstract base for the current-source bias of one SMU: the source current, its voltage compliance
 * and the ranging, all checked against the SMU's traits. Public properties forward to abstract
 * getters and setters that subclasses implement. The protected Secure helpers replace a NaN input
 * with a fallback capped by a traits limit taken at zero. The Verify and Assert helpers throw
 * typed exceptions when a value or a source/compliance pair breaks a traits limit, the pulse
 * polarity rule or the power envelope.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;

    [System.Xml.Serialization.XmlRoot("SmuIBiasIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuIBiasIntrinsic : SetupIntrinsic, ISmuIBiasIntrinsic
    {
        /// <summary>
        /// Set by the constructors and the Smu setter; Traits reads through it.
        /// </summary>
        private Smu smu;

        [XmlIgnore]
        public Smu Smu
        {
            get { return smu; }
            set { smu = Verify.NotNull<Smu>(value); }
        }

        /// <summary>
        /// Virtual so a subclass can supply traits other than the SMU's own.
        /// </summary>
        [XmlIgnore]
        public virtual SmuTraits Traits { get { return this.Smu.Traits; } }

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
        public IQualifiedDouble Source
        {
            get { return GetSource(); }
            set { SetSource(value); }
        }

        [XmlIgnore]
        public abstract double SourceValue { get; }

        [XmlIgnore]
        public IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        [XmlIgnore]
        public abstract double ComplianceValue { get; }

        public abstract SmuIBiasIntrinsic Inspect();

        public abstract ISmuIsRangePredicate CreateRangePredicate();

        /// <summary>
        /// Returns this, not the result of AdjustToPowerCompliance, so callers can chain on this
        /// instance.
        /// </summary>
        public SmuIBiasIntrinsic ConformToPowerCompliance(IQualifiedDouble value)
        {
            AdjustToPowerCompliance(value);
            return this;
        }

        public abstract SmuIBiasIntrinsic CreateLeadBias();

        public abstract ICommand ToCommand();

        /// <summary>
        /// Assigns the field directly, bypassing the Smu setter, so the null check is done here.
        /// </summary>
        protected SmuIBiasIntrinsic(Smu smu)
        {
            Throw.ForNull(smu);
            this.smu = smu;
        }

        /// <summary>
        /// The copy refers to the same Smu object as the original.
        /// </summary>
        protected SmuIBiasIntrinsic(SmuIBiasIntrinsic x)
            : base(x)
        {
            this.smu = x.smu;
        }

        /// <summary>
        /// Only NaN triggers the fallback, which is then passed through AbsMin with the largest
        /// current allowed at zero volts. With a limit of 0.1, a fallback of -0.5 gives 0.1 and a
        /// fallback of 0.05 gives 0.05. Values that are not NaN pass unchanged even when out of
        /// range; VerifySource handles that case.
        /// </summary>
        protected double SecureSource(double value, double fallback)
        {
            return Double.IsNaN(value) ? AbsMin(Traits.GetMaxIsFor(0d), fallback) : value;
        }
        /// <summary>
        /// The limit is the largest current allowed at zero volts, compared by magnitude, so both
        /// polarities are allowed and a value equal to the limit passes. NaN also passes, because
        /// the comparison is false.
        /// </summary>
        protected double VerifySource(double value)
        {
            double max = Traits.GetMaxIsFor(0d);
            if (Math.Abs(value) > max) throw new SmuISrcOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }

        /// <summary>
        /// Same pattern as SecureSource, but the cap is the largest voltage allowed at zero
        /// current.
        /// </summary>
        protected double SecureCompliance(double value, double fallback)
        {
            return Double.IsNaN(value) ? AbsMin(Traits.GetMaxVsFor(0d), fallback) : value;
        }
        /// <summary>
        /// Magnitude check against the voltage limit at zero current; a value equal to the limit
        /// passes.
        /// </summary>
        protected double VerifyCompliance(double value)
        {
            double max = Traits.GetMaxVsFor(0d);
            if (Math.Abs(value) > max) throw new SmuVCmpOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }
        /// <summary>
        /// Checks the compliance against the largest voltage the traits allow at this source
        /// current, i.e. the power envelope. A failure raises the power-range exception rather than
        /// the plain range one.
        /// </summary>
        protected void AssertPowerInRange(double source, double compliance)
        {
            double max = Traits.GetMaxVsFor(source);
            if (Math.Abs(compliance) > max) throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, max);
        }

        /// <summary>
        /// NaN falls back to the fallback, capped by the pulse base limit for a zero voltage
        /// compliance; other values pass unchanged.
        /// </summary>
        protected double SecurePulseBase(double value, double fallback)
        {
            return Double.IsNaN(value) ? AbsMin(Traits.GetMaxIPulseBaseForVCompliance(0d), fallback) : value;
        }
        /// <summary>
        /// Magnitude check; the exception reports symmetric bounds -max to max.
        /// </summary>
        protected double VerifyPulseBase(double value)
        {
            double max = Traits.GetMaxIPulseBaseForVCompliance(0d);
            if (Math.Abs(value) > max) throw new SmuIPulseBaseOutOfRangeException(Traits.Qualifier.Name, -max, max);
            return value;
        }

        /// <summary>
        /// NaN falls back to the fallback, capped by the pulse peak limit for a zero voltage
        /// compliance; other values pass unchanged.
        /// </summary>
        protected double SecurePulsePeak(double value, double fallback)
        {
            return Double.IsNaN(value) ? AbsMin(Traits.GetMaxIPulsePeakForVCompliance(0d), fallback) : value;
        }
        protected double VerifyPulsePeak(double value)
        {
            double max = Traits.GetMaxIPulsePeakForVCompliance(0d);
            if (Math.Abs(value) > max) throw new SmuIPulsePeakOutOfRangeException(Traits.Qualifier.Name, -max, max);
            return value;
        }

        /// <summary>
        /// NaN falls back to the fallback, capped by the compliance limit for a zero pulse peak;
        /// other values pass unchanged.
        /// </summary>
        protected double SecurePulseCompliance(double value, double fallback)
        {
            return Double.IsNaN(value) ? AbsMin(Traits.GetMaxVComplianceForIPulsePeak(0d), fallback) : value;
        }
        protected double VerifyPulseCompliance(double value)
        {
            double max = Traits.GetMaxVComplianceForIPulsePeak(0d);
            if (Math.Abs(value) > max) throw new SmuIPulsePeakVCmpOutOfRangeException(Traits.Qualifier.Name, -max, max);
            return value;
        }

        /// <summary>
        /// A negative product means opposite signs, so zero on either side passes. Example: base
        /// -1e-3 with peak 2e-3 throws.
        /// </summary>
        protected void AssertIPulsePolarityConsistency(double pulseBase, double pulsePeak)
        {
            if (pulseBase * pulsePeak < 0d) throw new SmuPulsedISrcPolarityException();
        }
        /// <summary>
        /// The allowed base depends on the peak. The pulse timing for that peak is looked up only
        /// on failure, and its Key goes into the exception.
        /// </summary>
        protected void AssertBetweenIPulsePeakAndIPulseBaseConsistency(double pulseBase, double pulsePeak)
        {
            double max = Traits.GetMaxIPulseBaseForIPulsePeak(pulsePeak);
            if (Math.Abs(pulseBase) > max)
            {
                var timingTr = Traits.GetPulseTimingForIPulsePeak(pulsePeak);
                throw new SmuIPulsePeakIPulseBaseOutOfRangeException(Traits.Qualifier.Name, timingTr.Key, -max, max);
            }
        }
        /// <summary>
        /// The check uses the base limit for this compliance, but the exception reports the largest
        /// compliance allowed for this pulse base.
        /// </summary>
        protected void AssertPowerInRangeForPulseBase(double pulseBase, double compliance)
        {
            double max = Traits.GetMaxIPulseBaseForVCompliance(compliance);
            if (Math.Abs(pulseBase) > max) {
                double maxVComplianceForIPulseBase = Traits.GetMaxVComplianceForIPulseBase(pulseBase);
                throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, maxVComplianceForIPulseBase);
            }
        }

        /// <summary>
        /// Compliance is checked by magnitude against the largest voltage allowed for this peak
        /// current; the exception reports symmetric bounds.
        /// </summary>
        protected void AssertPowerInRangeForPulsePeak(double pulsePeak, double compliance)
        {
            double max = Traits.GetMaxVComplianceForIPulsePeak(pulsePeak);
            if (Math.Abs(compliance) > max)
            {
                throw new SmuIPulsePeakVCmpOutOfPowerRangeException(Traits.Qualifier.Name, -max, max);
            }
        }

        /// <summary>
        /// Subclasses apply power compliance here; the abstract get/set pairs below back the public
        /// properties.
        /// </summary>
        protected abstract SmuIBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value);
        protected abstract SmuIsRanging GetRanging();
        protected abstract void SetRanging(SmuIsRanging value);
        protected abstract SmuIsRangingSet GetRangings();
        protected abstract IQualifiedDouble GetSource();
        protected abstract void SetSource(IQualifiedDouble value);
        protected abstract IQualifiedDouble GetCompliance();
        protected abstract void SetCompliance(IQualifiedDouble value);

    }
}
