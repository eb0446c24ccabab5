/*
 * Holds a current-source bias for one SMU in a Di object that is both the stored state and the
 * command sent out. Source and compliance start as NaN to mean unset. The Secure helpers hand them
 * to the base class together with the Default values whenever a number is needed. Getters pair the
 * stored value with the resolution of the chosen range, or build an auto-ranging value, and
 * Inspect writes those results back before checking them. ToCommand and DiIO both go through
 * FixDi, which refreshes the channel and values inside the held Di.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [System.Xml.Serialization.XmlRootAttribute("SmuIStepBiasIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIStepBiasIntrinsic : SmuIBiasIntrinsic
    {
        private Di di;

        public struct Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const double Source = 0.1e-3;
            public const double Compliance = 0.1;
        }

        public SmuIStepBiasIntrinsic()
            : this(new VirtualSmu())
        {
        }

        public SmuIStepBiasIntrinsic(Smu smu)
            : base(smu)
        {
            di = new Di();
            di.Ranging = Default.Ranging;
            di.Source = double.NaN;
            di.Compliance = double.NaN;
        }

        /// <summary>
        /// Converts any other current-bias intrinsic. Ranging, source and compliance are each
        /// copied in their own try. One that fails falls back to Default.Ranging or NaN without
        /// discarding the others.
        /// </summary>
        public SmuIStepBiasIntrinsic(SmuIBiasIntrinsic x)
            : base(x)
        {
            di = new Di();

            try
            {
                SetRanging(x.Ranging);
            }
            catch
            {
                di.Ranging = Default.Ranging;
            }

            try
            {
                // The raw value is stored first. If it is NaN the source stays unset and SetSource
                // is skipped; otherwise SetSource verifies it again through x.Source.
                if (!double.IsNaN(di.Source = x.SourceValue))
                    SetSource(x.Source);
            }
            catch
            {
                di.Source = double.NaN;
            }

            try
            {
                if (!double.IsNaN(di.Compliance = x.ComplianceValue))
                    SetCompliance(x.Compliance);
            }
            catch
            {
                di.Compliance = double.NaN;
            }
        }

        protected SmuIStepBiasIntrinsic(SmuIStepBiasIntrinsic x)
            : base(x)
        {
            // Cloning the Di keeps the copy and the original from sharing mutable state.
            di = (Di)x.di.Clone();
        }

        /// <summary>
        /// The getter settles the held Di with FixDi and hands out a clone. The setter stores a
        /// clone of a non-null value. Callers therefore never hold the Di this object keeps.
        /// </summary>
        public Di DiIO
        {
            get
            {
                return (Di)FixDi().Clone();
            }
            set
            {
                di = (Di)Verify.NotNull(value).Clone();
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override double SourceValue
        {
            get
            {
                // This is the raw stored value, which is NaN while the source is unset.
                return di.Source;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override double ComplianceValue
        {
            get
            {
                return di.Compliance;
            }
        }

        public override object Clone()
        {
            return new SmuIStepBiasIntrinsic(this);
        }

        public override SmuIBiasIntrinsic Inspect()
        {
            // Each value is settled, stored back into the Di and only then verified, so after
            // Inspect the Di holds exactly what was checked. The power check runs last, on both
            // stored numbers.
            VerifySource(di.Source = GetSource().Value);
            VerifyCompliance(di.Compliance = GetCompliance().Value);

            AssertPowerInRange(di.Source, di.Compliance);

            return this;
        }

        public override ISmuIsRangePredicate CreateRangePredicate()
        {
            return new SmuISpotRangePredicate(Traits, GetRanging());
        }

        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            return new SmuIStepBiasIntrinsic(this);
        }

        public override ICommand ToCommand()
        {
            // Returns the held Di itself, not a copy, after FixDi has written the channel and
            // settled values into it.
            return FixDi();
        }


        protected override SmuIsRanging GetRanging()
        {
            return di.Ranging;
        }

        protected override void SetRanging(SmuIsRanging value)
        {
            di.Ranging = value;
        }

        protected override SmuIsRangingSet GetRangings()
        {
            return Traits.IsRangings;
        }

        protected override IQualifiedDouble GetSource()
        {
            // With fixed ranging, the stored value (or its default) is paired with the resolution
            // of the range chosen for it. With auto ranging, Traits builds the value instead.
            if (!(di.Ranging is SmuIsAutoRanging))
                return SetupIntrinsic.CreateQualifiedDouble
                (SecureSource(), GetSourceRange().Resolution);

            return Traits.CreateAutoRangingIsValue
            (SecureSource());
        }

        protected override void SetSource(IQualifiedDouble value)
        {
            // A null value verifies the current stored value, or its default, again instead of
            // clearing it.
            di.Source = VerifySource((null == value)
            ? SecureSource() : value.Value);
        }

        protected override IQualifiedDouble GetCompliance()
        {
            // Compliance is a voltage here, so it is tested against SmuVsAutoRanging and takes a
            // voltage range's resolution.
            if (!(di.ComplianceRanging is SmuVsAutoRanging))
                return SetupIntrinsic.CreateQualifiedDouble
                (SecureCompliance(), GetComplianceRange().Resolution);

            return Traits.CreateAutoRangingVsValue
            (SecureCompliance());
        }

        protected override void SetCompliance(IQualifiedDouble value)
        {
            di.Compliance = VerifyCompliance((null == value)
            ? SecureCompliance() : value.Value);
        }

        protected override SmuIBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value)
        {
            // A null power compliance leaves the compliance unchanged.
            if (null != value)
                SetCompliance(SetupIntrinsic.PredicateCompliance
                (GetSource(), GetCompliance(), value));

            return this;
        }


        private SmuIsRange GetSourceRange()
        {
            try
            {
                return Traits.GetIsRange
                (di.Ranging, SecureSource());
            }
            catch
            {
                // If the lookup throws, the auto range for Traits.GetMaxIsFor(0) is used instead,
                // so GetSource still gets a resolution.
                return Traits.GetIsRange
                (SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }

        private SmuVsRange GetComplianceRange()
        {
            try
            {
                return Traits.GetVsRange
                (di.ComplianceRanging, SecureCompliance());
            }
            catch
            {
                return Traits.GetVsRange
                (SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        private double SecureSource()
        {
            return SecureSource(di.Source, Default.Source);
        }

        private double SecureCompliance()
        {
            return SecureCompliance(di.Compliance, Default.Compliance);
        }

        private Di FixDi()
        {
            di.Channel = Smu.Channel;

            di.Source = SecureSource();
            di.Compliance = SecureCompliance();

            return di;
        }
    }
}
