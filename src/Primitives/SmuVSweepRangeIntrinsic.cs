/*
 * Holds the start, stop, current compliance, power compliance and ranging of a voltage-sweep SMU
 * channel, with NaN in a numeric field meaning not set. Reads go through the Secure* helpers,
 * which replace NaN with a default bounded by the channel traits, so unset values still yield
 * usable numbers. Inspect writes those resolved values back into the fields and checks them
 * against the channel limits. It then checks power and log-sweep polarity, after which ToCommand
 * turns the state into a Wv or Wnx command. CreateLeadBias and CreateRangePredicate derive a bias
 * and a range predicate from the same resolved values.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuVSweepRangeIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuVSweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuVSweepRangeIntrinsic
    {
        /// <summary>
        /// Fallback values used by the Secure* helpers when a field is NaN, and the ranging given
        /// to new instances.
        /// </summary>
        public class Default
        {
            public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
            public const double Start = 0d;
            public const double Stop = 1d;
            public const double Compliance = 0.1d;
            public const double PowerCompliance = 0.0d;
        }

        private SmuVsRanging ranging;
        private double start, stop;
        private double compliance;
        private double powerCompliance;

        public SmuVSweepRangeIntrinsic()
            : this(new VirtualSmu())
        {
        }

        public SmuVSweepRangeIntrinsic (Smu smu) : base (smu)
		{
            // Numeric fields start as NaN, meaning unset; reads substitute Default values, and
            // Inspect fixes them into the fields.
            ranging = Default.Ranging;
            start = double.NaN;
            stop = double.NaN;
            compliance = double.NaN;
            powerCompliance = double.NaN;
        }

        public SmuVSweepRangeIntrinsic(ISmuVSweepRangeIntrinsic x) : base(x.Smu)
        {
            // Each field is copied and verified on its own, so one bad value does not discard the
            // others: a start beyond the maximum voltage becomes NaN while a valid stop is kept.
            try
            {
                SetRanging(x.RangingValue);
            }
            catch
            {
                ranging = Default.Ranging;
            }

            try
            {
                start = VerifySource(x.StartValue);
            }
            catch
            {
                start = double.NaN;
            }

            try
            {
                stop = VerifySource(x.StopValue);
            }
            catch
            {
                stop = double.NaN;
            }

            try
            {
                compliance = VerifyCompliance(x.ComplianceValue);
            }
            catch
            {
                compliance = double.NaN;
            }

            try
            {
                powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue);
            }
            catch
            {
                powerCompliance = double.NaN;
            }
        }

        /// <summary>
        /// Copies the raw fields, NaN included, with no verification; Clone reaches this overload
        /// because the class-typed parameter is a closer match than the interface one.
        /// </summary>
        protected SmuVSweepRangeIntrinsic(SmuVSweepRangeIntrinsic x) : base(x)
        {
            ranging = x.ranging;
            start = x.start;
            stop = x.stop;
            compliance = x.compliance;
            powerCompliance = x.powerCompliance;
        }

        #region ISmuVBiasIntrinsic Members

        /// <summary>
        /// The read/write *IO properties and RangingCode are what XmlSerializer writes, since the
        /// other members are XmlIgnore or read-only. Getters return the resolved value, so an unset
        /// field is written as its default; setters store the value unverified, leaving the checks
        /// to Inspect.
        /// </summary>
        public double StartIO
        {
            get { return SecureStart(); }
            set { start = value; }
        }

        public double StopIO
        {
            get { return SecureStop(); }
            set { stop = value; }
        }

        public double ComplianceIO
        {
            get { return SecureCompliance(); }
            set { compliance = value; }
        }

        public double PowerComplianceIO
        {
            get { return SecurePowerCompliance(); }
            set { powerCompliance = value; }
        }

        #endregion

        #region ISmuVSweepRangeIntrinsic Members

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return GetRanging(); }
            set { SetRanging(value); }
        }

        /// <summary>
        /// Ranging as its integer code; the setter rebuilds the value through SmuVsRanging.Decode.
        /// </summary>
        public int RangingCode
        {
            get { return GetRangingCode(); }
            set { SetRangingCode(value); }
        }

        [XmlIgnore]
        public SmuVsRangingSet Rangings
        {
            get { return Traits.VsRangings; }
        }

        /// <summary>
        /// The *Value getters expose the raw fields, NaN included, which the constructor taking the
        /// interface copies and verifies.
        /// </summary>
        [XmlIgnore]
        public SmuVsRanging RangingValue
        {
            get { return ranging; }
        }

        [XmlIgnore]
        public double StartValue
        {
            get { return start; }
        }

        [XmlIgnore]
        public double StopValue
        {
            get { return stop; }
        }

        [XmlIgnore]
        public double ComplianceValue
        {
            get { return compliance; }
        }

        [XmlIgnore]
        public double PowerComplianceValue
        {
            get { return powerCompliance; }
        }

        #endregion

        #region ICloneable Members

        public override Object Clone()
        {
            return new SmuVSweepRangeIntrinsic(this);
        }

        #endregion

        #region ISmuVBiasDatumRangePredicateFactory Members

        /// <summary>
        /// When SetupIntrinsic.IsPwrCmpOff reports power compliance off, the predicate uses one
        /// fixed range covering both start and stop; otherwise it depends only on the ranging.
        /// </summary>
        public ISmuVsRangePredicate CreateRangePredicate()
        {
            return SetupIntrinsic.IsPwrCmpOff (SecurePowerCompliance())
                ? (ISmuVsRangePredicate)new SmuVSweepRangePredicate (Traits, GetRanging(), SecureStart(), SecureStop())
                : (ISmuVsRangePredicate)new SmuVSpotRangePredicate (Traits, GetRanging());
        }

        #endregion

        #region ISmuVSweepRangeIntrinsic Members

        public SmuVBiasIntrinsic CreateLeadBias()
        {
            // The lead bias sources the start voltage, with its compliance chosen by
            // SetupIntrinsic.PredicateCompliance from the current and power compliance.
            SmuVStepBiasIntrinsic leadBias = new SmuVStepBiasIntrinsic(Smu);
            leadBias.Source = GetStart();
            leadBias.Compliance = SetupIntrinsic.PredicateCompliance (leadBias.Source, GetCompliance(), GetPowerCompliance());
            return leadBias;
        }

        #endregion

        #region ISmuSweepRangeIntrinsic Members

        public override SmuSweepRangeIntrinsic Inspect (SweepMode mode)
        {
            Throw.ForNull(mode);

            // Each assignment stores the resolved value before it is verified, so NaN fields
            // become concrete defaults; if a check throws, fields assigned before it keep their
            // new values.
            VerifySource(start = GetStart().Value);
            VerifySource(stop = GetStop().Value);
            VerifyCompliance(compliance = GetCompliance().Value);
            VerifyPowerCompliance(powerCompliance = GetPowerCompliance().Value);

            // Both cross-field checks run only after every single value has passed its own limit
            // check.
            AssertPowerInRange (); 
            AssertLogSweepPolarityConsistency (mode); 

            return this;    // For convenience.
        }

        public override ICommand ToCommand (SweepMode mode, int step)
        {
            // Uses the resolved values, so a field never set still yields its default rather than
            // NaN.
            return new Wv
            {
                Channel = Smu.Channel,
                Mode = mode,
                Ranging = ranging,
                Start = SecureStart(),
                Stop = SecureStop(),
                Step = step,
                Compliance = SecureCompliance(),
                PowerCompliance = SecurePowerCompliance()
            };
        }

        public override ICommand ToCommand (int outputNumber)
        {
            // Same values as the Wv form, but addressed by output number and carrying the ranging
            // as its integer code.
            return new Wnx
            {
                OutputNumber = outputNumber,
                Channel = Smu.Channel,
                RangingCode = ranging.Code,
                Start = SecureStart(),
                Stop = SecureStop(),
                Compliance = SecureCompliance(),
                PowerCompliance = SecurePowerCompliance()
            };
        }

        #endregion

        #region Helpers

        protected override IQualifiedDouble GetStart()
        {
            // The resolution comes from the range spanning both ends when power compliance is off,
            // and from the start's own range otherwise.
            return SetupIntrinsic.CreateQualifiedDouble(SecureStart(), SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()) ? GetRange().Resolution : GetStartRange().Resolution);
        }

        protected override void SetStart(IQualifiedDouble value)
        {
            // A null value re-stores the current resolved start, turning an unset field into its
            // default; a value outside the voltage limit throws and leaves the field unchanged.
            start = VerifySource(value == null ? SecureStart() : value.Value);
        }

        protected override IQualifiedDouble GetStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(SecureStop(), SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()) ? GetRange().Resolution : GetStopRange().Resolution);
        }

        protected override void SetStop(IQualifiedDouble value)
        {
            stop = VerifySource(value == null ? SecureStop() : value.Value);
        }

        protected override IQualifiedDouble GetCompliance()
        {
            // With power compliance on, the compliance goes through
            // SetupIntrinsic.CreateQualifiedDouble with zero resolution; with it off,
            // Traits.CreateAutoRangingIsValue builds it.
            if (!SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()))
                return SetupIntrinsic.CreateQualifiedDouble(SecureCompliance(), 0d, false);

            return Traits.CreateAutoRangingIsValue(SecureCompliance());
        }

        protected override void SetCompliance(IQualifiedDouble value)
        {
            compliance = VerifyCompliance(value == null ? SecureCompliance() : value.Value);
        }

        protected override IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(Smu, SecurePowerCompliance());
        }

        protected override void SetPowerCompliance(IQualifiedDouble value)
        {
            // Only the magnitude is kept, so a power compliance of -0.5 is stored as 0.5 after
            // verification.
            powerCompliance = VerifyPowerCompliance(value == null ? SecurePowerCompliance() : Math.Abs(value.Value));
        }

        private SmuVsRanging GetRanging()
        {
            return ranging;
        }

        private void SetRanging(SmuVsRanging value)
        {
            ranging = value;
        }

        private int GetRangingCode()
        {
            return ranging.Code;
        }

        private void SetRangingCode(int value)
        {
            ranging = SmuVsRanging.Decode(value);
        }

        /// <summary>
        /// Looks up the range for the larger magnitude of start and stop, e.g. start -3 and stop 2
        /// give 3; if the traits throw, it falls back to auto ranging at GetMaxVsFor(0).
        /// </summary>
        private SmuVsRange GetRange()
        {
            try
            {
                return Traits.GetVsRange(ranging, Math.Max(Math.Abs(SecureStart()), Math.Abs(SecureStop())));
            }
            catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        /// <summary>
        /// Same as GetRange but for the start value alone, sign included.
        /// </summary>
        private SmuVsRange GetStartRange()
        {
            try
            {
                return Traits.GetVsRange(ranging, SecureStart());
            }
            catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        private SmuVsRange GetStopRange()
        {
            try
            {
                return Traits.GetVsRange(ranging, SecureStop());
            }
            catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        private double SecureStart()
        {
            return SecureSource(start, Default.Start);
        }

        private double SecureStop()
        {
            return SecureSource(stop, Default.Stop);
        }

        private double SecureCompliance()
        {
            return SecureCompliance(compliance, Default.Compliance);
        }

        private double SecurePowerCompliance()
        {
            return SecurePowerCompliance(powerCompliance, Default.PowerCompliance);
        }

        /// <summary>
        /// NaN marks an unset field; any other value, even one outside limits, is returned
        /// unchanged.
        /// </summary>
        private double SecureSource(double value, double fallback)
        {
            if (!double.IsNaN(value))
                return value;

            return SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0), fallback);
        }

        private double SecureCompliance(double value, double fallback)
        {
            if (!double.IsNaN(value))
                return value;

            return SetupIntrinsic.AbsMin(Traits.GetMaxIsFor(0), fallback);
        }

        private double SecurePowerCompliance(double value, double fallback)
        {
            if (!double.IsNaN(value))
                return value;

            return SetupIntrinsic.AbsMin(Traits.MaxPower, fallback);
        }
        
        /// <summary>
        /// A magnitude equal to the limit passes; only a larger magnitude throws, carrying the
        /// channel name and the limit.
        /// </summary>
        private double VerifySource(double value)
        {
            double max = Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }

        private double VerifyCompliance(double value)
        {
            double max = Traits.GetMaxIsFor(0);
            if (Math.Abs (value) > max)
                throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }

        private double VerifyPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(Traits, value);
        }

        /// <summary>
        /// Runs only when power compliance is zero or negative; then the current compliance must
        /// fit the smaller of the maximum currents allowed at start and stop, so the stricter end
        /// decides.
        /// </summary>
        private void AssertPowerInRange()
        {
            if (powerCompliance > 0d)
                return;

            double maxIs = Math.Min(Traits.GetMaxIsFor(start), Traits.GetMaxIsFor(stop));

            if (Math.Abs(compliance) > maxIs)
                throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, maxIs);
        }

        private void AssertLogSweepPolarityConsistency (SweepMode mode)
        {
            if (!(mode is LogSweepMode))
                return;

            // A log sweep needs both ends nonzero and of one sign: start -1 and stop 2 give -2 and
            // throw, and a zero at either end gives 0 and throws too.
            if (start * stop <= 0d)
                throw new SmuLogSweepPolarityException ();
        }

        #endregion
    }
}
