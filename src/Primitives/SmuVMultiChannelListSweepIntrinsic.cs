using System;
using System.Xml.Serialization;

using Agilent.B1500.Nls;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents multi-channel voltage list-sweep sources.
    /// </summary>
    [XmlRoot("SmuVMultiChannelListSweepIntrinsic", Namespace = PrimitivesDefaults.XmlNamespace)]
    public class
    SmuVMultiChannelListSweepIntrinsic
    : SmuVListSweepIntrinsic
    {
        //
        // Constructor
        //
        #region SmuVMultiChannelListSweepIntrinsic
        /// <summary>
        /// Constructs with the default voltage list.
        /// </summary>
        /// <param name="smu">
        /// associated SMU.
        /// </param>
        public
        SmuVMultiChannelListSweepIntrinsic(Smu smu)
        : base(smu)
        {
            // Every value starts unset (NaN). The Secure accessors replace NaN with a default
            // limited by the SMU's Traits, and they do this each time a value is read.
            ranging = Default.Ranging;

            sources = new double[Default.Sources.Length];
            for (int x = 0; x < sources.Length; x++) sources[x] = double.NaN;

            compliance = double.NaN;
            powerCompliance = double.NaN;
        }

        /// <summary>
        /// Constructs as a copy of another <see cref="SmuVListSweepIntrinsic"/>.
        /// </summary>
        /// <param name="x">
        /// source object.
        /// </param>
        public
        SmuVMultiChannelListSweepIntrinsic(SmuVListSweepIntrinsic x)
        : base(x)
        {
            // Each field is taken over in its own try block, so one invalid value falls back to
            // its default alone and the others are kept. SetRanging maps null to auto ranging.
            try { SetRanging(x.RangingValue); }
            catch { ranging = Default.Ranging; }

            // If any entry exceeds the maximum voltage magnitude, the whole list reverts to an
            // all-NaN list of the default length. On success this stores the array that
            // SourcesValue returns, without a further copy.
            try { sources = VerifySources(x.SourcesValue); }
            catch
            {
                sources = new double[Default.Sources.Length];
                for (int s = 0; s < sources.Length; s++) sources[s] = double.NaN;
            }

            // A NaN compliance passes VerifyCompliance, because comparisons with NaN are false, so
            // an unset value stays unset.
            try { compliance = VerifyCompliance(x.ComplianceValue); }
            catch { compliance = double.NaN; }

            try { powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue); }
            catch { powerCompliance = double.NaN; }
        }
        #endregion

        //
        // Copy constructor
        //
        #region SmuVMultiChannelListSweepIntrinsic (copy)
        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected
        SmuVMultiChannelListSweepIntrinsic(SmuVMultiChannelListSweepIntrinsic x)
        : base(x)
        {
            ranging = x.ranging;

            // A fresh array keeps the clone from sharing list entries with the original; NaN
            // entries are copied as unset.
            sources = new double[x.sources.Length];
            x.sources.CopyTo(sources, 0);

            compliance = x.compliance;
            powerCompliance = x.powerCompliance;
        }
        #endregion

        //
        // Coimplementation of ICloneable
        //
        #region ICloneable Members
        public override object
        Clone()
        {
            // Goes through the protected copy constructor, so the raw fields, including NaN ones,
            // are duplicated rather than re-verified.
            return new SmuVMultiChannelListSweepIntrinsic(this);
        }
        #endregion

        //
        // Overridable methods
        //
        #region CreateRangePredicate
        /// <summary>
        /// Returns a spot-range predicate.
        /// </summary>
        public override ISmuVsRangePredicate
        CreateRangePredicate()
        {
            return new SmuVSpotRangePredicate(Traits, GetRanging());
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

            // The lead bias is the first list entry, quantized to the resolution of its own range.
            // Its compliance is derived from that source together with the current and power
            // compliances.
            x.Source = CreateSource(GetValue(SecureSources(), 0));
            x.Compliance = SetupIntrinsic.PredicateCompliance(x.Source, GetCompliance(), GetPowerCompliance());

            return x;
        }
        #endregion

        #region Inspect
        /// <summary>
        /// Performs inspection.
        /// </summary>
        public override
        SmuVListSweepIntrinsic Inspect()
        {
            // Each assignment writes the secured value back before verifying it, so after Inspect
            // no field holds NaN. AssertPowerInRange must stay last because it reads the
            // compliance and powerCompliance fields directly.
            VerifySources(sources = SecureSources());
            VerifyCompliance(compliance = GetCompliance().Value);
            VerifyPowerCompliance(powerCompliance = GetPowerCompliance().Value);
            AssertPowerInRange();
            return this;
        }
        #endregion
        #region ToCommand (index only)
        /// <summary>
        /// Converts to an equivalent command subset.
        /// </summary>
        ///
        /// <param name="outputIndex">
        /// 0-based output index.
        /// </param>
        public override ICommand
        ToCommand(int outputIndex)
        {
            // Start and Stop are the same list entry, so this one-point sweep outputs that value
            // as a constant, quantized to the resolution of its range.
            double value = AdjustSource(GetValue(SecureSources(), outputIndex));

            return new Wv
            {
                Channel = Smu.Channel,
                Mode = SweepMode.LinearSingle,
                Ranging = ranging,
                Start = value,
                Stop = value,
                Step = 1,
                Compliance = SecureCompliance(),
                PowerCompliance = SecurePowerCompliance()
            };
        }
        #endregion
        #region ToCommand (index & order)
        /// <summary>
        /// Converts to an equivalent command subset.
        /// </summary>
        ///
        /// <param name="outputIndex">
        /// 0-based output index.
        /// </param>
        ///
        /// <param name="outputOrder">
        /// 1-based output order.
        /// </param>
        public override ICommand
        ToCommand(int outputIndex, int outputOrder)
        {
            // The same constant output as the index-only overload, tagged with the 1-based
            // outputOrder and the ranging code.
            double value = AdjustSource(GetValue(SecureSources(), outputIndex));

            return new Wnx
            {
                OutputNumber = outputOrder,
                Channel = Smu.Channel,
                RangingCode = ranging.Code,
                Start = value,
                Stop = value,
                Compliance = SecureCompliance(),
                PowerCompliance = SecurePowerCompliance()
            };
        }
        #endregion

        #region GetRanging
        /// <summary>
        /// Gets the raw source ranging.
        /// </summary>
        protected override SmuVsRanging
        GetRanging()
        {
            return ranging;
        }
        #endregion
        #region SetRanging
        /// <summary>
        /// Sets the raw source ranging.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the auto ranging when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetRanging(SmuVsRanging value)
        {
            // After this call the field is never null.
            ranging = value == null ? SmuVsRanging.VsAuto : value;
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

        #region GetSources
        /// <summary>
        /// Gets the voltage source value.
        /// </summary>
        protected override QualifiedDoubleTable
        GetSources()
        {
            return CreateTable();
        }
        #endregion
        #region SetSources
        /// <summary>
        /// Sets the voltage source value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetSources(QualifiedDoubleTable value)
        {
            // null resets the list to the secured defaults.
            if (value == null)
            {
                sources = VerifySources(Clone(SecureDefaultSources()));
                return;
            }

            // Depth must lie within MinCount..MaxCount, and only the first row, value[0], is
            // stored.
            if (value.Depth < MinCount || value.Depth > MaxCount) throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, MinCount, MaxCount);
            sources = VerifySources(Clone(value[0]));
        }
        #endregion

        #region GetCompliance
        /// <summary>
        /// Gets the current compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Returns the default when not set.
        /// </para>
        /// </remarks>
        protected override IQualifiedDouble
        GetCompliance()
        {
            // With power compliance off, the current compliance is qualified for auto ranging;
            // with it on, a plain qualified value is returned.
            return
            SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance())
            ? Traits.CreateAutoRangingIsValue(SecureCompliance())
            : SetupIntrinsic.CreateQualifiedDouble(SecureCompliance(), 0.0, false);
        }
        #endregion
        #region SetCompliance
        /// <summary>
        /// Sets the current compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetCompliance(IQualifiedDouble value)
        {
            // null re-stores the current secured value, which turns an unset compliance into its
            // default. The sign of a given value is kept.
            compliance = VerifyCompliance(value == null ? SecureCompliance() : value.Value);
        }
        #endregion
        #region GetPowerCompliance
        /// <summary>
        /// Gets the power compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Returns the default when not set.
        /// </para>
        /// </remarks>
        protected override IQualifiedDouble
        GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(Smu, SecurePowerCompliance());
        }
        #endregion
        #region SetPowerCompliance
        /// <summary>
        /// Sets the power compliance value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Applies the default when the value is null.
        /// </para>
        /// </remarks>
        protected override void
        SetPowerCompliance(IQualifiedDouble value)
        {
            // Only the magnitude is stored: -0.2 becomes 0.2. null re-stores the current secured
            // value.
            powerCompliance = VerifyPowerCompliance(value == null ? SecurePowerCompliance() : Math.Abs(value.Value));
        }
        #endregion

        #region GetCount
        /// <summary>
        /// Gets the list length.
        /// </summary>
        protected override int
        GetCount()
        {
            // Counts raw entries, including unset NaN ones.
            return sources.Length;
        }
        #endregion
        #region GetRangingValue
        /// <summary>
        /// Gets the internal ranging for serialization.
        /// </summary>
        protected override SmuVsRanging
        GetRangingValue()
        {
            return ranging;
        }
        #endregion
        #region GetSourcesValue
        /// <summary>
        /// Gets the internal sources for serialization.
        /// </summary>
        protected override double[]
        GetSourcesValue()
        {
            // Returns the live array, not a copy, so changes made by the caller reach this object.
            return sources;
        }
        #endregion
        #region GetComplianceValue
        /// <summary>
        /// Gets the internal compliance for serialization.
        /// </summary>
        protected override double
        GetComplianceValue()
        {
            return compliance;
        }
        #endregion
        #region GetPowerComplianceValue
        /// <summary>
        /// Gets the internal power compliance for serialization.
        /// </summary>
        protected override double
        GetPowerComplianceValue()
        {
            return powerCompliance;
        }
        #endregion

        //
        // Operation methods
        //
        #region CreateTable
        /// <summary>
        /// Generates the voltage source table.
        /// </summary>
        private QualifiedDoubleTable
        CreateTable()
        {
            // Entries are secured before the table is built, so readers never see NaN. One
            // qualifier applies to the whole table.
            return new QualifiedDoubleTable(Clone(SecureSources()), GetSourceQualifier());
        }
        #endregion

        #region GetMaxIsForSources
        /// <summary>
        /// Calculates and returns the max current through the limiting-output.
        /// </summary>
        private double
        GetMaxIsForSources()
        {
            // The limit is the smallest across all list points, so the compliance must fit the
            // most restrictive voltage. Limits of 0.1 A and 0.02 A give 0.02 A. The list must not
            // be empty, or sources[0] throws.
            double[] sources = SecureSources();

            double max = Traits.GetMaxIsFor(sources[0]);
            for (int x = 1; x < sources.Length; x++) max = Math.Min(max, Traits.GetMaxIsFor(sources[x]));

            return max;
        }
        #endregion
        #region GetSourceRange
        /// <summary>
        /// Gets range for the source.
        /// </summary>
        private SmuVsRange
        GetSourceRange()
        {
            // If the ranging cannot serve the list peak, this falls back to auto ranging at the
            // maximum voltage, so callers always get a range whose Resolution can be read.
            try { return Traits.GetVsRange(ranging, GetPeak(SecureSources())); }
            catch { return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0)); }
        }
        #endregion
        #region GetSourceRange (arg)
        /// <summary>
        /// Gets range for the source.
        /// </summary>
        private SmuVsRange
        GetSourceRange(double target)
        {
            // The same fallback applies for a single target value.
            try { return Traits.GetVsRange(ranging, target); }
            catch { return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0)); }
        }
        #endregion
        #region GetSourceQualifier
        /// <summary>
        /// Gets qualifed source using the auto ranging.
        /// </summary>
        private IQualifiedDouble
        GetSourceQualifier()
        {
            // Auto ranging gets an auto-ranging qualifier; a fixed ranging uses the resolution of
            // the range chosen for the list peak.
            return
            ranging is SmuVsAutoRanging
            ? Traits.CreateAutoRangingVsValue(0.0)
            : SetupIntrinsic.CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
        }
        #endregion

        #region CreateSource
        /// <summary>
        /// Creates qualified source.
        /// </summary>
        private IQualifiedDouble
        CreateSource(double value)
        {
            // The value is quantized with the resolution of the range chosen for this value
            // itself, not for the list peak.
            return SetupIntrinsic.CreateQualifiedDouble(value, GetSourceRange(value).Resolution);
        }
        #endregion
        #region AdjustSource
        /// <summary>
        /// Adjusts the value to the quantized one.
        /// </summary>
        private double
        AdjustSource(double target)
        {
            return CreateSource(target).Value;
        }
        #endregion

        //
        // Verification methods
        //
        #region VerifySources
        /// <summary>
        /// Verifies sources.
        /// </summary>
        /// <param name="values">
        /// The source voltages to be verified.
        /// </param>
        ///
        /// <exception cref="SmuVSrcOutOfRangeException">
        /// Any source is out of range.
        /// </exception>
        private double[]
        VerifySources(double[] values)
        {
            // Returns the same array so the call can sit inside an assignment. An empty array
            // passes.
            for (int index = 0; index < values.Length; index++)
            {
                VerifySource(values[index]);
            }
            return values;
        }
        /// <summary>
        /// Verifies sources.
        /// </summary>
        /// <param name="value">
        /// The source voltages to be verified.
        /// </param>
        ///
        /// <exception cref="SmuVSrcOutOfRangeException">
        /// Any source is out of range.
        /// </exception>
        private double
        VerifySource(double value)
        {
            // Only the magnitude is checked, so both +limit and -limit pass. NaN also passes,
            // because comparisons with NaN are false.
            double limit = Traits.GetMaxVsFor(0.0);
            if (Math.Abs(value) > limit) throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, limit);
            return value;
        }
        #endregion

        #region VerifyCompliance
        /// <summary>
        /// Verifies the current compliance value.
        /// </summary>
        /// <param name="value">
        /// The value to be verified.
        /// </param>
        ///
        /// <exception cref="SmuICmpOutOfRangeException">
        /// The value is out of range.
        /// </exception>
        private double
        VerifyCompliance(double value)
        {
            // Same rule as VerifySource: a value equal to the limit passes, and so does NaN.
            double limit = Traits.GetMaxIsFor(0.0);
            if (Math.Abs(value) > limit) throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, limit);
            return value;
        }
        #endregion
        #region VerifyPowerCompliance
        /// <summary>
        /// Verifies the power compliance value.
        /// </summary>
        /// <param name="value">
        /// The value to be verified.
        /// </param>
        ///
        /// <exception cref="SmuPwrCmpOutOfRangeException">
        /// The value is out of range.
        /// </exception>
        private double
        VerifyPowerCompliance(double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance(Traits, value);
        }
        #endregion

        #region SecureDefaultSources
        /// <summary>
        /// Returns default sources.
        /// </summary>
        private double[]
        SecureDefaultSources()
        {
            // Each default entry is what an unset entry would be secured to, using Default.Source
            // as the fallback.
            double[] sources = new double[Default.Sources.Length];
            for (int x = 0; x < sources.Length; x++) sources[x] = SecureSource(double.NaN, Default.Source);
            return sources;
        }
        #endregion
        #region Internal accessors with secure access
        /// <summary>
        /// Returns secured internal sources.
        /// </summary>
        private double[] SecureSources() { return SecureSources(sources, Default.Source); }
        /// <summary>
        /// Returns secured internal compliance.
        /// </summary>
        private double SecureCompliance() { return SecureCompliance(compliance, Default.Compliance); }
        /// <summary>
        /// Returns secured internal power compliance.
        /// </summary>
        private double SecurePowerCompliance() { return SecurePowerCompliance(powerCompliance, Default.PowerCompliance); }
        /// <summary>
        /// Forms secured sources.
        /// </summary>
        private double[]
        SecureSources(double[] value, double fallback)
        {
            // Builds a new array, so the stored one is not modified and NaN stays in the field
            // until Inspect or a setter writes back.
            double[] sources = new double[value.Length];
            for (int x = 0; x < sources.Length; x++) sources[x] = SecureSource(value[x], fallback);
            return sources;
        }
        /// <summary>
        /// Forms a secure value of a source.
        /// </summary>
        private double
        SecureSource(double value, double fallback)
        {
            // NaN marks an unset entry. It is replaced by the fallback, limited through
            // SetupIntrinsic.AbsMin against the channel's maximum voltage.
            return
            double.IsNaN(value)
            ? SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0.0), fallback)
            : value;
        }
        /// <summary>
        /// Forms a secure value of compliance.
        /// </summary>
        private double
        SecureCompliance(double value, double fallback)
        {
            return
            double.IsNaN(value)
            ? SetupIntrinsic.AbsMin(Traits.GetMaxIsFor(0.0), fallback)
            : value;
        }
        /// <summary>
        /// Forms a secure value of power-compliance.
        /// </summary>
        private double
        SecurePowerCompliance(double value, double fallback)
        {
            return
            double.IsNaN(value)
            ? SetupIntrinsic.AbsMin(Traits.MaxPower, fallback)
            : value;
        }
        #endregion

        #region AssertPowerInRange
        /// <summary>
        /// Verifies a current compliance value is applicable to the power-compliance.
        /// </summary>
        ///
        /// <exception cref="SmuICmpOutOfPowerRangeException">
        /// The current compliance value is out of range.
        /// </exception>
        private void
        AssertPowerInRange()
        {
            // Zero, negative or NaN power compliance falls through to the per-source current check
            // below.
            if (powerCompliance > 0.0) return;      // Available for any current compliance.

            // This is the smallest current permitted across all list voltages.
            double limit = GetMaxIsForSources();

            // The value equal to the limit is available.
            if (Math.Abs(compliance) > limit) throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, limit);
        }
        #endregion

        //
        // Internal implementation
        //
        #region Internal data
        private SmuVsRanging ranging;
        /// <summary>
        /// NaN in sources, compliance or powerCompliance means unset; the Secure accessors
        /// substitute defaults when these are read.
        /// </summary>
        private double[] sources;
        private double compliance;
        private double powerCompliance;
        #endregion
    }
}
