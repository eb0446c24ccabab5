/*
 * Models a pulsed current bias on one SMU. It keeps a pulse base, a pulse peak and a compliance,
 * and maps the base class's source and compliance accessors onto the peak and the compliance. A
 * field holds NaN until it is set, and reads go through the Secure helpers, which receive the
 * matching Default constant. Setters and Inspect pass values through the base class's verify
 * helpers, and Inspect then runs the cross checks between base, peak and compliance. The IO
 * properties and RangingCode carry the serialized form.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuIPulseChannelBiasIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIPulseChannelBiasIntrinsic : SmuIBiasIntrinsic, ISmuIPulseIntrinsic
    {
        private SmuIsRanging ranging;
        /// <summary>
        /// NaN in any of these marks a value not yet set; the constructor taking an Smu starts all
        /// three that way.
        /// </summary>
        private double pulseBase, pulsePeak, compliance;

        public struct Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            /// <summary>
            /// These are the fallbacks handed to the Secure helpers together with the matching raw
            /// field.
            /// </summary>
            public const double PulseBase = 0.0, PulsePeak = 0.0001, Compliance = 0.1;
        }

        /// <summary>
        /// XML serialization needs a parameterless constructor; this one binds a VirtualSmu.
        /// </summary>
        public SmuIPulseChannelBiasIntrinsic() : this(new VirtualSmu()) {
        }

        public SmuIPulseChannelBiasIntrinsic(Smu smu) : base(smu) {
            this.ranging = Default.Ranging;

            this.pulseBase = Double.NaN;
            this.pulsePeak = Double.NaN;
            this.compliance = Double.NaN;
        }

        /// <summary>
        /// Converts another bias into a pulsed one. Its source value becomes the pulse peak and its
        /// compliance carries over, while the pulse base stays NaN. Each part is guarded on its
        /// own, so a value the pulsed checks reject falls back to NaN, or to auto ranging, and the
        /// other parts are still copied.
        /// </summary>
        public SmuIPulseChannelBiasIntrinsic(SmuIBiasIntrinsic x) : base(x) {
            try {
                SetRanging(x.Ranging);
            } catch {
                this.ranging = Default.Ranging;
            }
            
            this.pulseBase = Double.NaN;
            try {
                // The raw source value is stored before SetSource is called. If x.Source is null,
                // SetSource then re-verifies this value through SecurePulsePeak. A NaN source
                // skips verification and stays unset.
                if (!Double.IsNaN(this.pulsePeak=x.SourceValue)) {
                    SetSource(x.Source);
                }
            } catch {
                this.pulsePeak = Double.NaN;
            }
            try {
                if (!Double.IsNaN(this.compliance=x.ComplianceValue)) {
                    SetCompliance(x.Compliance);
                }
            } catch {
                this.compliance = Double.NaN;
            }
        }

        /// <summary>
        /// Copies the raw fields, NaN included, so a clone keeps unset values unset instead of
        /// fixing the defaults in place.
        /// </summary>
        protected SmuIPulseChannelBiasIntrinsic(SmuIPulseChannelBiasIntrinsic x) : base(x) {
            this.ranging = x.ranging;

            this.pulseBase = x.pulseBase;
            this.pulsePeak = x.pulsePeak;
            this.compliance = x.compliance;
        }

        // This is used when this is deserializing.
        public int RangingCode {
            get {
                return this.ranging.Code;
            }
            set {
                this.ranging = SmuIsRanging.Decode(value);
            }
        }

        /// <summary>
        /// The getter writes the secured peak. The setter stores the raw value without
        /// verification, and Inspect qualifies and checks it later.
        /// </summary>
        public double PulsePeakIO {
            get {
                return SecurePulsePeak();
            }
            set {
                this.pulsePeak = value;
            }
        }

        public double ComplianceIO {
            get {
                return SecureCompliance();
            }
            set {
                this.compliance = value;
            }
        }

        /// <summary>
        /// The base traits are wrapped on each read, so the rangings and ranges looked up through
        /// Traits come from the pulsed view.
        /// </summary>
        [XmlIgnore]
        public override SmuTraits Traits {
            get {
                return new PulsedSmuTraits(base.Traits);
            }
        }

        [XmlIgnore]
        public IQualifiedDouble PulseBase {
            get {
                return GetPulseBase();
            }
            set {
                SetPulseBase(value);
            }
        }

        public double PulseBaseIO {
            get {
                return SecurePulseBase();
            }
            set {
                this.pulseBase = value;
            }
        }

        [XmlIgnore]
        public override double SourceValue {
            get {
                return this.pulsePeak;
            }
        }

        [XmlIgnore]
        public override double ComplianceValue {
            get {
                return this.compliance;
            }
        }

        public override object Clone() {
            return new SmuIPulseChannelBiasIntrinsic(this);
        }

        /// <summary>
        /// Qualifies each stored value, writes it back and verifies it, in the order base, peak,
        /// compliance. The base is written first because GetSourceRange sizes the range from both
        /// base and peak, so the peak is then qualified against a range that already sees the final
        /// base. The polarity, base-to-peak and power checks run only after all three values are
        /// verified.
        /// </summary>
        public override SmuIBiasIntrinsic Inspect() {
            VerifyPulseBase(this.pulseBase=GetPulseBase().Value);
            VerifyPulsePeak(this.pulsePeak=GetSource().Value);
            VerifyPulseCompliance(this.compliance=GetCompliance().Value);

            AssertIPulsePolarityConsistency(this.pulseBase, this.pulsePeak);
            AssertBetweenIPulsePeakAndIPulseBaseConsistency(this.pulseBase, this.pulsePeak);
            AssertPowerInRangeForPulseBase(this.pulseBase, this.compliance);
            AssertPowerInRangeForPulsePeak(this.pulsePeak, this.compliance);

            return this;
        }

        public override ISmuIsRangePredicate CreateRangePredicate() {
            // Uses the unwrapped base traits rather than the pulsed Traits, together with the
            // secured pulse base.
            return new SmuIPulseSpotRangePredicate(base.Traits, GetRanging(), SecurePulseBase());
        }

        /// <summary>
        /// Builds a step bias on the same SMU that sits at the pulse base. Its compliance is
        /// derived from that base level and from this bias's compliance.
        /// </summary>
        public override SmuIBiasIntrinsic CreateLeadBias() {
            SmuIStepBiasIntrinsic x = new SmuIStepBiasIntrinsic(this.Smu);
            x.Source = this.PulseBase;
            x.Compliance = SetupIntrinsic.PredicatePulseBaseVCompliance(base.Traits, x.Source, this.GetCompliance());

            return x;
        }

        public override ICommand ToCommand() {
            throw new NotSupportedException();
        }

        public ICommand ToCommand(int outputOrder) {
            return null;
        }

        protected override SmuIsRanging GetRanging() {
            return ranging;
        }

        protected override void SetRanging(SmuIsRanging value) {
            this.ranging = value;
        }

        protected override SmuIsRangingSet GetRangings() {
            return Traits.PulsedIsRangings;
        }

        protected override IQualifiedDouble GetSource() {
            return SetupIntrinsic.CreateQualifiedDouble(SecurePulsePeak(), GetSourceRange().Resolution);
        }

        protected override void SetSource(IQualifiedDouble value) {
            // A null value re-verifies the current secured peak instead of clearing it.
            this.pulsePeak = VerifyPulsePeak((value==null)?SecurePulsePeak():value.Value);
        }

        protected override IQualifiedDouble GetCompliance() {
            return Traits.CreateAutoRangingVsValue(SecureCompliance());
        }

        protected override void SetCompliance(IQualifiedDouble value) {
            this.compliance = VerifyPulseCompliance((value==null)?SecureCompliance():value.Value);
        }

        /// <summary>
        /// The power limit is applied against the base and then against the peak. The second call
        /// starts from the compliance the first one produced, so the result takes both levels into
        /// account. A null limit leaves the compliance unchanged.
        /// </summary>
        protected override SmuIBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value) {
            if (value!=null) {
                SetCompliance(SetupIntrinsic.PredicateCompliance(GetPulseBase(), GetCompliance(), value));
                SetCompliance(SetupIntrinsic.PredicateCompliance(GetSource(), GetCompliance(), value));
            }

            return this;
        }

        private IQualifiedDouble GetPulseBase() {
            return SetupIntrinsic.CreateQualifiedDouble(SecurePulseBase(), GetSourceRange().Resolution);
        }

        private void SetPulseBase(IQualifiedDouble value) {
            this.pulseBase = VerifyPulseBase(
                (value==null) ?
                    SecurePulseBase()
                    :
                    value.Value
                );
        }

        /// <summary>
        /// Picks the pulsed range for the larger magnitude of peak and base. For example, with peak
        /// 1e-4 and base -5e-4 the range is looked up for 5e-4. If that lookup throws, the
        /// auto-ranging range for Traits.GetMaxIsFor(0.0) is returned, so callers still get a
        /// resolution.
        /// </summary>
        private SmuIsRange GetSourceRange() {
            try {
                return Traits.GetPulsedIsRange(ranging, Math.Max(Math.Abs(SecurePulsePeak()), Math.Abs(SecurePulseBase())));
            } catch {
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
            }
        }

        /// <summary>
        /// Each Secure helper passes the raw field and its Default fallback to the base class
        /// helper of the same name.
        /// </summary>
        private double SecurePulseBase() {
            return SecurePulseBase(this.pulseBase, Default.PulseBase);
        }

        private double SecurePulsePeak() {
            return SecurePulsePeak(this.pulsePeak, Default.PulsePeak);
        }

        private double SecureCompliance() {
            return SecurePulseCompliance(this.compliance, Default.Compliance);
        }
    }
}
