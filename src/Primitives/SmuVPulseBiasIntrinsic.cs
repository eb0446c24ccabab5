using System;
using System.Xml.Serialization;

using Agilent.B1500.Nls;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a pulsed voltage bias.
    /// </summary>
    [XmlRoot("SmuVPulseBiasIntrinsic", Namespace = PrimitivesDefaults.XmlNamespace)]
    public class
    SmuVPulseBiasIntrinsic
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
        #region SmuVPulseBiasIntrinsic
        /// <summary>
        /// Constructs with default setups.
        /// </summary>
        public
        SmuVPulseBiasIntrinsic()
        :
        this(new VirtualSmu())
        {
        }
        /// <summary>
        /// Constructs with default setups.
        /// </summary>
        /// <param name="smu">
        /// Associated SMU.
        /// </param>
        public
        SmuVPulseBiasIntrinsic(Smu smu)
        : base(smu)
        {
            // Unlike SmuVPulseChannelBiasIntrinsic, every field starts with a concrete default
            // rather than NaN, so a newly built object already serializes usable values.
            pv = new Pv();
            pv.Ranging = Default.Ranging;
            pv.PulseBase = Default.PulseBase;
            pv.PulsePeak = Default.PulsePeak;
            pv.Compliance = Default.Compliance;
        }
        /// <summary>
        /// Constructs as a copy of another <see cref="SmuVBiasIntrinsic"/>.
        /// </summary>
        /// <param name="x">
        /// source object.
        /// </param>
        public
        SmuVPulseBiasIntrinsic(SmuVBiasIntrinsic x)
        : base(x)
        {
            // Converts from any voltage bias. Each step below is guarded, so a value the pulsed
            // model rejects falls back to a default or to unset and does not abort construction.
            pv = new Pv();

            // The source's ranging may be rejected here. In that case auto ranging
            // (Default.Ranging) is used.
            try { SetRanging(x.Ranging); } catch { pv.Ranging = Default.Ranging; }

            // A plain voltage bias has no pulse base, so it starts as NaN (unset). The Secure
            // accessors are given Default.PulseBase as the fallback.
            pv.PulseBase = double.NaN;

            // The raw value is stored first. Only when it is a number does SetSource run it
            // through pulse-peak verification. If verification throws, the peak goes back to NaN
            // rather than keeping an unverified value.
            try { if (!double.IsNaN(pv.PulsePeak = x.SourceValue)) SetSource(x.Source); }
            catch { pv.PulsePeak = double.NaN; }

            // This follows the same pattern as the peak. A NaN compliance stays unset, and a
            // compliance that fails pulse verification is reset to NaN.
            try { if (!double.IsNaN(pv.Compliance = x.ComplianceValue)) SetCompliance(x.Compliance); }
            catch { pv.Compliance = double.NaN; }
        }
        #endregion

        //
        // Copy constructor
        //
        #region SmuVPulseBiasIntrinsic (copy)
        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected
        SmuVPulseBiasIntrinsic(SmuVPulseBiasIntrinsic x)
        : base(x)
        {
            // The Pv is cloned so the copy and the original never share, or mutate, the same
            // command object.
            pv = (Pv)x.pv.Clone();
        }
        #endregion

        //
        // Properties
        //
        #region PvIO
        /// <summary>
        /// Gets or sets the inner <see cref="Pv"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">
        /// The value is null.
        /// </exception>
        ///
        /// <value>
        /// a <see cref="Pv"/> object subject to isolation.
        /// </value>
        public Pv
        PvIO
        {
            get
            {
                // The getter is not read-only. FixPv first rewrites the stored pv (channel and
                // secured values), and the caller then receives a clone, so edits to it never
                // reach this object.
                return (Pv)FixPv().Clone();
            }
            set
            {
                // The stored Pv is a clone, so a caller holding the assigned object cannot change
                // this bias afterwards.
                pv = (Pv)Verify.NotNull(value).Clone();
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
                // This wraps the SMU traits in pulsed traits and builds a new wrapper on every
                // access. CreateRangePredicate and CreateLeadBias pass base.Traits rather than
                // this wrapper.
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
                // This is the raw field and may be NaN when unset. The conversion constructor
                // tests SourceValue for NaN to skip unset values.
                return pv.PulsePeak;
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
                return pv.Compliance;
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
            return new SmuVPulseBiasIntrinsic(this);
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
            // Each line writes back the value as qualified by the current source-range resolution,
            // then verifies it. Afterwards no field is NaN. The base is settled before the peak
            // because GetSourceRange depends on both.
            VerifyPulseBase(pv.PulseBase = GetPulseBase().Value);
            VerifyPulsePeak(pv.PulsePeak = GetSource().Value);
            VerifyPulseCompliance(pv.Compliance = GetCompliance().Value);

            // Cross-checks run only after all three values are fixed, so they see the same numbers
            // that will be sent.
            AssertVPulsePolarityConsistency(pv.PulseBase, pv.PulsePeak);
            AssertPowerInRangeForPulseBase(pv.PulseBase, pv.Compliance);
            AssertPowerInRangeForPulsePeak(pv.PulsePeak, pv.Compliance);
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
            // The lead bias is a step bias held at the pulse base. Its compliance is derived from
            // that base voltage and the pulsed compliance.
            SmuVStepBiasIntrinsic x = new SmuVStepBiasIntrinsic(Smu);

            x.Source = GetPulseBase();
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
            // This returns the internal pv itself, not a clone, after FixPv. Changes made to the
            // returned command change this bias.
            return FixPv();
        }
        #endregion

        #region GetRanging
        /// <summary>
        /// Gets the source ranging.
        /// </summary>
        protected override SmuVsRanging
        GetRanging()
        {
            return pv.Ranging;
        }
        #endregion
        #region SetRanging
        /// <summary>
        /// Sets the source ranging.
        /// </summary>
        protected override void
        SetRanging(SmuVsRanging value)
        {
            pv.Ranging = value;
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
            // The resolution comes from the range chosen for the larger magnitude of peak and
            // base, not of the peak alone.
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
            // A null value re-verifies the current peak, or Default.PulsePeak when unset, instead
            // of clearing it.
            pv.PulsePeak = VerifyPulsePeak(value == null ? SecurePulsePeak() : value.Value);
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
            // The compliance is always reported as an auto-ranging pulsed current value, whatever
            // was stored.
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
            pv.Compliance = VerifyPulseCompliance(value == null ? SecureCompliance() : value.Value);
        }
        #endregion
        #region AdjustToPowerCompliance
        /// <summary>
        /// Adjusts the value to be available in the supported power-compliance on demand.
        /// </summary>
        protected override SmuVBiasIntrinsic
        AdjustToPowerCompliance(IQualifiedDouble value)
        {
            // A null value means no power limit applies, and the compliance is left unchanged.
            if (value != null)
            {
                // The compliance is constrained first against the pulse base, then against the
                // peak. The second call starts from the compliance set by the first.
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
            pv.PulseBase = VerifyPulseBase(value == null ? SecurePulseBase() : value.Value);
        }
        #endregion
        #region GetSourceRange
        /// <summary>
        /// Gets range for the source.
        /// </summary>
        private SmuVsRange
        GetSourceRange()
        {
            // The range must cover both levels. For example, a peak of -5 V and a base of 2 V
            // select a range for 5 V. If the lookup throws, auto ranging for the maximum voltage
            // at 0.0 is used, so GetSource and GetPulseBase still get a resolution.
            try { return Traits.GetVsRange(pv.Ranging, Math.Max(Math.Abs(SecurePulsePeak()), Math.Abs(SecurePulseBase()))); }
            catch { return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0)); }
        }
        #endregion

        #region Internal accessors with secure access
        /// <summary>
        /// Returns a secured internal pulse base.
        /// </summary>
        private double SecurePulseBase() { return SecurePulseBase(pv.PulseBase, Default.PulseBase); }
        /// <summary>
        /// Returns a secured internal pulse peak.
        /// </summary>
        private double SecurePulsePeak() { return SecurePulsePeak(pv.PulsePeak, Default.PulsePeak); }
        /// <summary>
        /// Returns a secured internal compliance.
        /// </summary>
        private double SecureCompliance() { return SecurePulseCompliance(pv.Compliance, Default.Compliance); }
        #endregion

        #region FixPv
        /// <summary>
        /// Returns the inner PV after adjusting and fixing members.
        /// </summary>
        private Pv
        FixPv()
        {
            // The channel is refreshed from the SMU each time, so a reassociated SMU is reflected
            // in the command. Unset values are replaced by their secured values.
            pv.Channel = Smu.Channel;
            
            pv.PulseBase = SecurePulseBase();
            pv.PulsePeak = SecurePulsePeak();
            pv.Compliance = SecureCompliance();
            
            return pv;
        }
        #endregion

        //
        // Internal implementation
        //
        #region Internal data
        private Pv pv;
        #endregion
    }
}
