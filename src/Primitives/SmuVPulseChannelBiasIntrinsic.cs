using System;
using System.Xml.Serialization;

using Agilent.B1500.Nls;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a pulsed-channel voltage bias.
    /// </summary>
    [XmlRoot("SmuVPulseChannelBiasIntrinsic", Namespace = PrimitivesDefaults.XmlNamespace)]
    public class
    SmuVPulseChannelBiasIntrinsic
    : SmuVBiasIntrinsic
    , ISmuVPulseIntrinsic
    {
        //
        // Default values
        //
        #region Default
        /// <summary>
        /// Default values.
        /// </summary>
        public struct Default
        {
            /// <summary>
            /// Pulse base
            /// </summary>
            public const double PulseBase = 0.0;
            /// <summary>
            /// Pulse peak
            /// </summary>
            public const double PulsePeak = 0.0;
            /// <summary>
            /// Instrument setting of compliance
            /// </summary>
            public const double Compliance = 0.1;
            /// <summary>
            /// Instrument setting of measurement range
            /// </summary>
            public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
        }
        #endregion

        //
        // Constructors
        //
        #region SmuVPulseChannelBiasIntrinsic
        /// <summary>
        /// Constructs with default setups.
        /// </summary>
        public
        SmuVPulseChannelBiasIntrinsic()
        :
        this(new VirtualSmu())
        {
        }
        /// <summary>
        /// Constructs with default setups.
        /// </summary>
        /// <param name="smu">
        /// associated SMU.
        /// </param>
        public
        SmuVPulseChannelBiasIntrinsic(Smu smu)
        : base(smu)
        {
            // Unlike SmuVPulseBiasIntrinsic, all values start as NaN (unset). The Secure accessors
            // are given the Default values as fallback, and the IO properties report those secured
            // values.
            ranging = Default.Ranging;
            pulseBase = double.NaN;
            pulsePeak = double.NaN;
            compliance = double.NaN;
        }
        /// <summary>
        /// Constructs as a copy of another <see cref="SmuVBiasIntrinsic"/>.
        /// </summary>
        /// <param name="x">
        /// source object.
        /// </param>
        public
        SmuVPulseChannelBiasIntrinsic(SmuVBiasIntrinsic x)
        : base(x)
        {
            // An unsupported ranging from the source object falls back to auto ranging instead of
            // failing construction.
            try { SetRanging(x.Ranging); } catch { ranging = Default.Ranging; }

            // A plain voltage bias has no pulse base, so it stays unset.
            pulseBase = double.NaN;

            // The raw value is stored first. Only a number is run through pulse-peak verification,
            // and a rejected value reverts to NaN.
            try { if (!double.IsNaN(pulsePeak = x.SourceValue)) SetSource(x.Source); }
            catch { pulsePeak = double.NaN; }

            // A NaN compliance stays unset. One that fails pulse verification is reset to NaN
            // rather than kept.
            try { if (!double.IsNaN(compliance = x.ComplianceValue)) SetCompliance(x.Compliance); }
            catch { compliance = double.NaN; }
        }
        #endregion

        //
        // Copy constructor
        //
        #region SmuVPulseChannelBiasIntrinsic (copy)
        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected
        SmuVPulseChannelBiasIntrinsic(SmuVPulseChannelBiasIntrinsic x)
        : base(x)
        {
            // The raw fields are copied, so values that are unset (NaN) in the original stay unset
            // in the copy.
            ranging = x.ranging;
            pulseBase = x.pulseBase;
            pulsePeak = x.pulsePeak;
            compliance = x.compliance;
        }
        #endregion

        //
        // Properties
        //
        #region RangingCode
        /// <summary>
        /// Gets or sets the ranging code.
        /// </summary>
        public int
        RangingCode
        {
            get
            {
                // The ranging is persisted as its integer code. The setter rebuilds it with
                // SmuVsRanging.Decode.
                return ranging.Code;
            }
            set
            {
                ranging = SmuVsRanging.Decode(value);
            }
        }
        #endregion
        #region PulsePeakIO
        /// <summary>
        /// Gets or sets the pulse peak source value.
        /// </summary>
        public double
        PulsePeakIO
        {
            get
            {
                // Reads return the secured value, while writes store the raw value with no
                // verification. NaN written here means unset, and Inspect or SetSource verifies
                // the value later.
                return SecurePulsePeak();
            }
            set
            {
                pulsePeak = value;
            }
        }
        #endregion
        #region ComplianceIO
        /// <summary>
        /// Gets or sets the compliance value.
        /// </summary>
        public double
        ComplianceIO
        {
            get
            {
                // This is asymmetric like PulsePeakIO: secured on read, raw and unverified on
                // write.
                return SecureCompliance();
            }
            set
            {
                compliance = value;
            }
        }
        #endregion
        #region Traits
        /// <summary>
        /// Gets traits for an associated <see cref="Smu"/>.
        /// </summary>
        [XmlIgnore]
        public override SmuTraits
        Traits
        {
            get
            {
                return new PulsedSmuTraits(base.Traits);
            }
        }
        #endregion

        #region PulseBase
        /// <summary>
        /// Gets or sets the pulse base source value.
        /// </summary>
        ///
        /// <value>
        /// a <see cref="IQualifiedDouble"/>.
        /// </value>
        [XmlIgnore]
        public IQualifiedDouble
        PulseBase
        {
            get
            {
                return GetPulseBase();
            }
            set
            {
                SetPulseBase(value);
            }
        }
        #endregion
        #region PulseBaseIO
        /// <summary>
        /// Gets or sets the pulse base source value.
        /// </summary>
        /// 
        /// <value>
        /// A raw source value.
        /// </value>
        public double
        PulseBaseIO
        {
            get
            {
                // This is asymmetric like PulsePeakIO: secured on read, raw and unverified on
                // write.
                return SecurePulseBase();
            }
            set
            {
                pulseBase = value;
            }
        }
        #endregion
        #region SourceValue
        /// <summary>
        /// Gets the pulse peak source value.
        /// </summary>
        [XmlIgnore]
        public override double
        SourceValue
        {
            get
            {
                // This is the raw field and may be NaN. The conversion constructors test this
                // value to skip unset peaks.
                return pulsePeak;
            }
        }
        #endregion
        #region ComplianceValue
        /// <summary>
        /// Gets the compliance value.
        /// </summary>
        [XmlIgnore]
        public override double
        ComplianceValue
        {
            get
            {
                return compliance;
            }
        }
        #endregion

        //
        // Coimplementation of ICloneable
        //
        #region ICloneable Members
        public override object
        Clone()
        {
            return new SmuVPulseChannelBiasIntrinsic(this);
        }
        #endregion

        //
        // Overridable methods
        //
        #region Inspect
        /// <summary>
        /// Performs inspection.
        /// </summary>
        public override SmuVBiasIntrinsic
        Inspect()
        {
            // This writes back each value as qualified by the source-range resolution, then
            // verifies it. The base goes first because the range depends on both levels.
            VerifyPulseBase(pulseBase = GetPulseBase().Value);
            VerifyPulsePeak(pulsePeak = GetSource().Value);
            VerifyPulseCompliance(compliance = GetCompliance().Value);

            // Cross-checks run only once all three values are settled.
            AssertVPulsePolarityConsistency(pulseBase, pulsePeak);
            AssertPowerInRangeForPulseBase(pulseBase, compliance);
            AssertPowerInRangeForPulsePeak(pulsePeak, compliance);
            return this;
        }
        #endregion
        #region CreateRangePredicate
        /// <summary>
        /// Returns a spot range predicate.
        /// </summary>
        public override ISmuVsRangePredicate
        CreateRangePredicate()
        {
            return new SmuVPulseSpotRangePredicate(base.Traits, GetRanging(), SecurePulseBase());
        }
        #endregion
        #region CreateLeadBias
        /// <summary>
        /// Returns a voltage step-bias.
        /// </summary>
        public override SmuVBiasIntrinsic
        CreateLeadBias()
        {
            SmuVStepBiasIntrinsic x = new SmuVStepBiasIntrinsic(Smu);

            // PulseBase returns the same value as GetPulseBase(): the secured base qualified by
            // the source resolution.
            x.Source = PulseBase;
            x.Compliance = SetupIntrinsic.PredicatePulseBaseICompliance(base.Traits, x.Source, GetCompliance());

            return x;
        }
        #endregion
        #region ToCommand
        /// <summary>
        /// Converts to an equivalent command subset.
        /// </summary>
        public override ICommand
        ToCommand()
        {
            // The parameterless form always throws. Commands for this bias come only from
            // ToCommand(int).
            throw new NotSupportedException();
        }
        #endregion
        #region ToCommand (order)
        /// <summary>
        /// Converts to an equivalent command subset.
        /// </summary>
        ///
        /// <param name="outputOrder">
        /// 1-based output order.
        /// </param>
        public ICommand
        ToCommand(int outputOrder)
        {
            // A fresh Pv is built on every call from secured values, so no state is shared with
            // the caller.
            return new Pv
            {
                Channel = Smu.Channel,
                RangingCode = ranging.Code,
                PulseBase = SecurePulseBase(),
                PulsePeak = SecurePulsePeak(),
                Compliance = SecureCompliance()
            };
        }
        #endregion

        #region GetRanging
        /// <summary>
        /// Gets the source ranging.
        /// </summary>
        protected override SmuVsRanging
        GetRanging()
        {
            return ranging;
        }
        #endregion
        #region SetRanging
        /// <summary>
        /// Sets the source ranging.
        /// </summary>
        protected override void
        SetRanging(SmuVsRanging value)
        {
            ranging = value;
        }
        #endregion

        #region GetRangings
        /// <summary>
        /// Returns the voltage source rangings available.
        /// </summary>
        protected override SmuVsRangingSet
        GetRangings()
        {
            return Traits.VsRangings;
        }
        #endregion

        #region GetSource
        /// <summary>
        /// Gets the pulse-peak source value.
        /// </summary>
        protected override IQualifiedDouble
        GetSource()
        {
            return SetupIntrinsic.CreateQualifiedDouble(SecurePulsePeak(), GetSourceRange().Resolution);
        }
        #endregion
        #region SetSource
        /// <summary>
        /// Sets the pulse-peak source value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetSource(IQualifiedDouble value)
        {
            pulsePeak = VerifyPulsePeak(value == null ? SecurePulsePeak() : value.Value);
        }
        #endregion
        #region GetCompliance
        /// <summary>
        /// Gets the compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Returns the default when not set.
        /// </para>
        /// </remarks>
        protected override IQualifiedDouble
        GetCompliance()
        {
            return Traits.CreateAutoRangingPulsedIsValue(SecureCompliance());
        }
        #endregion
        #region SetCompliance
        /// <summary>
        /// Sets the compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetCompliance(IQualifiedDouble value)
        {
            compliance = VerifyPulseCompliance(value == null ? SecureCompliance() : value.Value);
        }
        #endregion
        #region AdjustToPowerCompliance
        /// <summary>
        /// Adjusts the value to be available in the supported power-compliance on demand.
        /// </summary>
        protected override SmuVBiasIntrinsic
        AdjustToPowerCompliance(IQualifiedDouble value)
        {
            if (value != null)
            {
                // The compliance is constrained against the pulse base, then against the peak. The
                // second call starts from the compliance the first one set.
                SetCompliance(SetupIntrinsic.PredicateCompliance(GetPulseBase(), GetCompliance(), value));
                SetCompliance(SetupIntrinsic.PredicateCompliance(GetSource(), GetCompliance(), value));
            }
            return this;
        }
        #endregion

        //
        // Own implementation of Setup
        //
        #region GetPulseBase
        /// <summary>
        /// Gets the source value.
        /// </summary>
        private IQualifiedDouble
        GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(SecurePulseBase(), GetSourceRange().Resolution);
        }
        #endregion
        #region SetPulseBase
        /// <summary>
        /// Sets the source value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        private void
        SetPulseBase(IQualifiedDouble value)
        {
            pulseBase = VerifyPulseBase(value == null ? SecurePulseBase() : value.Value);
        }
        #endregion
        #region GetSourceRange
        /// <summary>
        /// Gets range for the source.
        /// </summary>
        private SmuVsRange
        GetSourceRange()
        {
            // The range covers the larger magnitude of peak and base. For example, 3 V and -7 V
            // select a range for 7 V. On failure it falls back to auto ranging for the maximum
            // voltage at 0.0.
            try { return Traits.GetVsRange(ranging, Math.Max(Math.Abs(SecurePulsePeak()), Math.Abs(SecurePulseBase()))); }
            catch { return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0)); }
        }
        #endregion

        #region Internal accessors with secure access
        /// <summary>
        /// Returns a secured internal pulse base.
        /// </summary>
        private double SecurePulseBase() { return SecurePulseBase(pulseBase, Default.PulseBase); }
        /// <summary>
        /// Returns a secured internal pulse peak.
        /// </summary>
        private double SecurePulsePeak() { return SecurePulsePeak(pulsePeak, Default.PulsePeak); }
        /// <summary>
        /// Returns a secured internal compliance.
        /// </summary>
        private double SecureCompliance() { return SecurePulseCompliance(compliance, Default.Compliance); }
        #endregion

        //
        // Internal implementation
        //
        #region Internal data
        private SmuVsRanging ranging;
        /// <summary>
        /// NaN in these fields marks a value as unset.
        /// </summary>
        private double pulseBase;
        private double pulsePeak;
        private double compliance;
        #endregion
    }
}
