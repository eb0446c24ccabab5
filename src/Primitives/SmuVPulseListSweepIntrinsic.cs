using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
  using LormeTix.Intrinsics;
  using DataModels;
  using Generic.Primitives.ServiceInterface;
  using Generic.Intrinsics;
  using Spa.Intrinsics.ServiceInterface;
  using Spa.Primitives.ServiceInterface;
  using ServiceInterface;

  /// <summary>
  /// SMU pulse voltage list sweep intrinsic
  /// </summary>
  [XmlRoot("SmuVPulseListSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuVPulseListSweepIntrinsic: SmuVListSweepIntrinsic, ISmuVPulseIntrinsic {

    /// <summary>
    /// Default values
    /// </summary>
    public new class Default: SmuVListSweepIntrinsic.Default {
      /// <summary>
      /// Initial pulse base value, in VOLT
      /// </summary>
      public const double PulseBase = 0.0;
    }

    //-.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.-
    #region member variables
    SmuVsRanging ranging;
    /// <summary>
    /// Pulse base in volts. NaN means unset, and SecurePulseBase substitutes a fallback whenever it
    /// is read.
    /// </summary>
    double pulseBase;

    /// <summary>
    /// Pulse peak list. Each NaN entry means unset and is secured entry by entry by SecureSources.
    /// </summary>
    double[] sources;
    double compliance;
    double powerCompliance;
    #endregion

    /// <summary>
    /// Constructs object with argument values
    /// </summary>
    /// <param name="smu">SMU instrument</param>
    public SmuVPulseListSweepIntrinsic(Smu smu): base(smu) {
      // Set initial values.
      this.ranging = Default.Ranging;
      // NaN marks every value as unset, so the Secure methods supply limits-aware defaults until a
      // setter stores a real value.
      this.pulseBase = Double.NaN;
      // The list length follows the default source list, with every entry left unset.
      this.sources = new double[Default.Sources.Length];
      for (int i = 0; i < this.sources.Length; i++) this.sources[i] = Double.NaN;
      this.compliance = Double.NaN;
      this.powerCompliance = Double.NaN;
    }

    /// <summary>
    /// Constructs object from specified object
    /// </summary>
    /// <remarks>
    /// If an argument value is invalid, a default value is used.
    /// </remarks>
    /// <param name="x">object to be copied</param>
    public SmuVPulseListSweepIntrinsic(SmuVListSweepIntrinsic x): base(x) {
      // Adopt argument values when valid.
      try { SetRanging(x.RangingValue); } catch { this.ranging = Default.Ranging; }
      // No pulse base is read from x, so it starts unset.
      this.pulseBase = Double.NaN;
      // One out-of-range peak discards the whole list, not just that entry, and replaces it with
      // unset entries.
      try { this.sources = VerifySources(x.SourcesValue); } catch {
        this.sources = new double[Default.Sources.Length];
        for (int i = 0; i < this.sources.Length; i++) this.sources[i] = Double.NaN;
      }
      // An out-of-range value leaves the field unset (NaN) instead of throwing.
      try { this.compliance = VerifyCompliance(x.ComplianceValue); } catch { this.compliance = Double.NaN; }
      try { this.powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue); } catch { this.powerCompliance = Double.NaN; }
    }

    /// <summary>
    /// Constructs object from specified object
    /// </summary>
    /// <param name="x">object to be copied</param>
    protected SmuVPulseListSweepIntrinsic(SmuVPulseListSweepIntrinsic x): base(x) {
      // Shallow copy.
      this.ranging         = x.ranging;
      this.pulseBase       = x.pulseBase;
      // The array is copied, so later edits to one object's list never show in the other.
      this.sources         = new double[x.sources.Length]; x.sources.CopyTo(this.sources, 0);
      this.compliance      = x.compliance;
      this.powerCompliance = x.powerCompliance;
    }

    /// <summary>
    /// SMU traits
    /// </summary>
    [XmlIgnore]
    public override SmuTraits Traits {
      // The traits are wrapped on every call, so every Verify and Secure limit read through Traits
      // is a pulsed limit.
      get { return new PulsedSmuTraits(base.Traits); }
    }

    /// <summary>
    /// Pulse base source value
    /// </summary>
    [XmlIgnore]
    public IQualifiedDouble PulseBase {
      // The returned value is rounded to the resolution of the range that covers both the peaks
      // and the base.
      get { return GetPulseBase(); }
      set { SetPulseBase(value); }
    }

    #region implements IClonable

    /// <summary>
    /// Creates a clone
    /// </summary>
    /// <returns>cloned object</returns>
    public override object Clone() {
      return new SmuVPulseListSweepIntrinsic(this);
    }
    #endregion

    #region overrides SmuVListSweepIntrinsic

    /// <summary>
    /// Creates a SMU voltage range predicate object for spot measurement
    /// </summary>
    /// <returns>created predicate object</returns>
    public override ISmuVsRangePredicate CreateRangePredicate() {
      // base.Traits is passed because the predicate wraps the traits in PulsedSmuTraits itself,
      // and Traits would wrap them twice.
      return new SmuVPulseSpotRangePredicate(base.Traits, GetRanging(), SecurePulseBase());
    }

    /// <summary>
    /// Creates a SMU voltage bias intrinsic for holding baseline pulse voltage
    /// </summary>
    /// <returns>created object</returns>
    public override SmuVBiasIntrinsic CreateLeadBias() {
      // The lead bias holds the pulse base level before the list is applied.
      SmuVStepBiasIntrinsic lead = new SmuVStepBiasIntrinsic(this.Smu);
      lead.Source = GetPulseBase();
      // The lead compliance comes from the base level together with the current and power
      // compliances.
      lead.Compliance = SetupIntrinsic.PredicatePulseBaseICompliance(base.Traits, lead.Source, GetCompliance(), GetPowerCompliance());
      return lead;
    }

    /// <summary>
    /// Inspects validity of properties
    /// </summary>
    /// <returns>self object</returns>
    public override SmuVListSweepIntrinsic Inspect() {
      // Each field is secured and written back before the Assert calls, which read the fields
      // directly and so never see NaN.
      VerifyPulseBase(this.pulseBase = GetPulseBase().Value);
      VerifySources(this.sources = SecureSources());
      VerifyCompliance(this.compliance = GetCompliance().Value);
      VerifyPowerCompliance(this.powerCompliance = GetPowerCompliance().Value);
      // Polarity is checked before the power limits.
      AssertVPulsePolarityConsistency();
      AssertPowerInRangeForPulseBase();
      AssertPowerInRangeForPulsePeak();
      return this;
    }

    /// <summary>
    /// Creates a command object
    /// </summary>
    /// <param name="outputIndex">indexing number of output data</param>
    /// <returns>created command object</returns>
    public override ICommand ToCommand(int outputIndex) {
      // Output order 1 is used when none is given.
      return ToCommand(outputIndex, 1);
    }

    /// <summary>
    /// Creates a command object
    /// </summary>
    /// <param name="outputIndex">indexing number of output data</param>
    /// <param name="outputOrder">output order</param>
    /// <returns>created command object</returns>
    public override ICommand ToCommand(int outputIndex, int outputOrder) {
      // Start and stop are the same value, so each command pulses once at one list entry, rounded
      // to the range that covers that entry and the base.
      double source = AdjustSource(GetValue(SecureSources(), outputIndex));
      return new Pwv() {
        Channel         = this.Smu.Channel,
        RangingCode     = this.ranging.Code,
        PulseBase       = SecurePulseBase(),
        PulsePeakStart  = source,
        PulsePeakStop   = source,
        Compliance      = SecureCompliance()
      };
    }
    #endregion

    #region overrides SmuVListSweepIntrinsic

    /// <summary>
    /// Gets the SMU voltage ranging setting
    /// </summary>
    /// <returns>original object</returns>
    protected override SmuVsRanging GetRanging() {
      return this.ranging;
    }

    /// <summary>
    /// Sets the specified SMU voltage ranging setting
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetRanging(SmuVsRanging value) {
      // Null selects auto ranging.
      this.ranging = (value == null)? SmuVsRanging.VsAuto: value;
    }

    /// <summary>
    /// Gets the available SMU voltage ranging settings
    /// </summary>
    /// <returns>original object</returns>
    protected override SmuVsRangingSet GetRangings() {
      return Traits.VsRangings;
    }

    /// <summary>
    /// Gets source values
    /// </summary>
    /// <returns>original object</returns>
    protected override QualifiedDoubleTable GetSources() {
      // A new table is built from a secured copy on every call, so editing it never changes the
      // stored list.
      return CreateTable();
    }

    /// <summary>
    /// Sets the specified source values
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetSources(QualifiedDoubleTable value) {
      // Null resets the list to the secured defaults.
      if (value == null) {
        this.sources = VerifySources(Clone(SecureDefaultSources()));
      }
      else {
        // The depth must lie in [MinCount, MaxCount]. Only the first row, value[0], is stored.
        if (value.Depth < MinCount || MaxCount < value.Depth) {
          throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, MinCount, MaxCount);
        }
        this.sources = VerifySources(Clone(value[0]));
      }
    }

    /// <summary>
    /// Gets the current compliance value with amperage qualifier
    /// </summary>
    /// <returns>original object</returns>
    protected override IQualifiedDouble GetCompliance() {
      // The compliance is secured, so an unset compliance is reported as its fallback and never as
      // NaN.
      return Traits.CreateAutoRangingPulsedIsValue(SecureCompliance());
    }

    /// <summary>
    /// Sets the specified current compliance value with amperage qualifier
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetCompliance(IQualifiedDouble value) {
      // Null re-stores the current secured value, which turns an unset compliance into a concrete
      // one.
      this.compliance = VerifyCompliance((value == null)? SecureCompliance(): value.Value);
    }

    /// <summary>
    /// Gets the target power compliance value with wattage qualifier
    /// </summary>
    /// <returns>original object</returns>
    protected override IQualifiedDouble GetPowerCompliance() {
      return SetupIntrinsic.CreatePwrCmp(this.Smu, SecurePowerCompliance());
    }

    /// <summary>
    /// Sets the specified target power compliance value with wattage qualifier
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetPowerCompliance(IQualifiedDouble value) {
      // Null re-stores the current secured value, as for the current compliance.
      this.powerCompliance = VerifyPowerCompliance((value == null)? SecurePowerCompliance(): value.Value);
    }
    
    /// <summary>
    /// Gets the length of the source list
    /// </summary>
    /// <returns>original object</returns>
    protected override int GetCount() {
      return this.sources.Length;
    }

    /// <summary>
    /// Gets the SMU voltage ranging setting
    /// </summary>
    /// <returns>original object</returns>
    protected override SmuVsRanging GetRangingValue() {
      return this.ranging;
    }

    /// <summary>
    /// Gets the source values
    /// </summary>
    /// <returns>original object</returns>
    protected override double[] GetSourcesValue() {
      // The internal array is returned, and its entries may still be NaN.
      return this.sources;
    }

    /// <summary>
    /// Gets the current compliance value
    /// </summary>
    /// <returns>original object</returns>
    protected override double GetComplianceValue() {
      return this.compliance;
    }

    /// <summary>
    /// Gets the power compliance value
    /// </summary>
    /// <returns>original object</returns>
    protected override double GetPowerComplianceValue() {
      return this.powerCompliance;
    }
    #endregion

    #region implements ISmuVPulseIntrinsic

    /// <summary>
    /// Gets the pulse base source value
    /// </summary>
    /// <returns>original object</returns>
    private IQualifiedDouble GetPulseBase() {
      // The resolution comes from the range chosen for the whole list together with the base.
      return SetupIntrinsic.CreateQualifiedDouble(SecurePulseBase(), GetSourceRange().Resolution);
    }

    /// <summary>
    /// Sets the specified pulse base source value
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    private void SetPulseBase(IQualifiedDouble value) {
      this.pulseBase = VerifyPulseBase((value == null)? SecurePulseBase(): value.Value);
    }
    #endregion

    /// <summary>
    /// Creates a table of device source values for list sweep
    /// </summary>
    /// <returns>created value</returns>
    private QualifiedDoubleTable CreateTable() {
      return new QualifiedDoubleTable(Clone(SecureSources()), GetSourceQualifier());
    }

    /// <summary>
    /// Gets maximum current compliance value for all sources
    /// </summary>
    /// <returns>original object</returns>
    private double GetMaxIsForSources() {
      // The tightest limit across the list wins. The list must be non-empty because sources[0] is
      // read first.
      double[] sources = SecureSources();
      double max = Traits.GetMaxIsFor(sources[0]);
      for (int i = 1; i < sources.Length; i++) {
        max = Math.Min(max, Traits.GetMaxIsFor(sources[i]));
      }
      return max;
    }

    /// <summary>
    /// Gets a voltage range according with configured values
    /// </summary>
    /// <returns>created value</returns>
    private SmuVsRange GetSourceRange() {
      try {
        // The range is chosen for GetPeak of the list compared with the base magnitude. On any
        // failure it falls back to the auto range for 0 V.
        return Traits.GetVsRange(this.ranging, Math.Max(SmuVListSweepIntrinsic.GetPeak(SecureSources()), Math.Abs(SecurePulseBase())));
      } catch { }
      return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0));
    }

    /// <summary>
    /// Gets a voltage range according with configured values
    /// </summary>
    /// <param name="value">reference value</param>
    /// <returns>created value</returns>
    private SmuVsRange GetSourceRange(double value) {
      try {
        // For example, a value of -3 V with a 1 V base selects the range for 3 V.
        return Traits.GetVsRange(this.ranging, Math.Max(Math.Abs(value), Math.Abs(SecurePulseBase())));
      } catch { }
      return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0));
    }

    /// <summary>
    /// Gets a qualifying value for the voltage source value
    /// </summary>
    /// <returns>created value</returns>
    private IQualifiedDouble GetSourceQualifier() {
      // Fixed ranging qualifies the value by the resolution of the chosen range. Auto ranging uses
      // the traits' auto-ranging qualifier.
      if (!(this.ranging is SmuVsAutoRanging)) {
        return SetupIntrinsic.CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
      }
      return Traits.CreateAutoRangingVsValue(0.0);
    }

    /// <summary>
    /// Adjusts a target source value to be appropriate for Ranging
    /// </summary>
    /// <param name="target">target value</param>
    /// <returns>adjusted value</returns>
    private double AdjustSource(double target) {
      // This rounds the target to the resolution of the range covering the target and the base.
      return SetupIntrinsic.CreateQualifiedDouble(target,  GetSourceRange(target).Resolution).Value;
    }

    /// <summary>
    /// Verifies the validity of each pulse peak values within source list
    /// </summary>
    /// <param name="values">values</param>
    /// <returns>values</returns>
    private double[] VerifySources(double[] values) {
      // Checking stops at the first out-of-range peak by throwing. The same array is returned.
      for (int i = 0; i < values.Length; i++) VerifyPulsePeak(values[i]);
      return values;
    }

    /// <summary>
    /// Verifies the validity of a pulse base source value
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>value</returns>
    private double VerifyPulseBase(double value) {
      // The limit is taken at zero compliance. The compliance-dependent check is left to
      // AssertPowerInRangeForPulseBase.
      double max = Traits.GetMaxVPulseBaseForICompliance(0.0);
      if (max < Math.Abs(value)) throw new SmuVPulseOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    /// <summary>
    /// Verifies the validity of a pulse peak source value
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>value</returns>
    private double VerifyPulsePeak(double value) {
      // The limit is taken at zero compliance. The compliance-dependent check is left to
      // AssertPowerInRangeForPulsePeak.
      double max = Traits.GetMaxVPulsePeakForICompliance(0.0);
      if (max < Math.Abs(value)) throw new SmuVPulseOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    /// <summary>
    /// Verifies the validity of a compliance value
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>value</returns>
    private double VerifyCompliance(double value) {
      // The limit is the one for a 0 V peak. Peak-dependent limits are checked in
      // AssertPowerInRangeForPulsePeak.
      double max = Traits.GetMaxIComplianceForVPulsePeak(0.0);
      if (max < Math.Abs(value)) throw new SmuVPulsePeakICmpOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    /// <summary>
    /// Verifies the validity of a power compliance value
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>value</returns>
    private double VerifyPowerCompliance(double value) {
      // base.Traits is wrapped here so the pulsed limits are not wrapped twice.
      return SetupIntrinsic.VerifyPowerCompliance(new PulsedSmuTraits(base.Traits), value);
    }

    /// <summary>
    /// Secures a pulse base value
    /// </summary>
    /// <returns>secured value</returns>
    private  double SecurePulseBase() {
      return SecurePulseBase(this.pulseBase, Default.PulseBase);
    }

    /// <summary>
    /// Secures default values of source list
    /// </summary>
    /// <returns>secured value</returns>
    private double[] SecureDefaultSources() {
      // Passing NaN forces the fallback, so every default entry gets the same secured default.
      double[] values = new double[Default.Sources.Length];
      for (int i = 0; i < values.Length; i++)
        values[i] = SecurePulsePeak(Double.NaN, Default.Source);
      return values;
    }

    /// <summary>
    /// Secures pulse peak values of source list
    /// </summary>
    /// <returns>secured value</returns>
    private double[] SecureSources() {
      // A new array is returned, and the stored list is left as it is.
      double[] sources = new double[this.sources.Length];
      for (int i = 0; i < sources.Length; i++)
        sources[i] = SecurePulsePeak(this.sources[i], Default.Source);
      return sources;
    }

    /// <summary>
    /// Secures a current compliance value
    /// </summary>
    /// <returns>secured value</returns>
    private double SecureCompliance() {
      return SecureCompliance(this.compliance, Default.Compliance);
    }

    /// <summary>
    /// Secures a target power compliance value
    /// </summary>
    /// <returns>secured value</returns>
    private double SecurePowerCompliance() {
      return SecurePowerCompliance(this.powerCompliance, Default.PowerCompliance);
    }

    /// <summary>
    /// Secures a pulse base value
    /// </summary>
    /// <param name="value">predicate value</param>
    /// <param name="fallback">secured value to be used if <paramref name="value"/> is invalid</param>
    /// <returns>secured value</returns>
    private double SecurePulseBase(double value, double fallback) {
      // Only NaN counts as unset. Any other value is returned unchanged, because range checks are
      // done in the Verify methods.
      if (!Double.IsNaN(value)) return value;
      return SetupIntrinsic.AbsMin(Traits.GetMaxVPulseBaseForICompliance(0.0), fallback);
    }

    /// <summary>
    /// Secures a pulse peak value
    /// </summary>
    /// <param name="value">predicate value</param>
    /// <param name="fallback">secured value to be used if <paramref name="value"/> is invalid</param>
    /// <returns>secured value</returns>
    private double SecurePulsePeak(double value, double fallback) {
      if (!Double.IsNaN(value)) return value;
      return SetupIntrinsic.AbsMin(Traits.GetMaxVPulsePeakForICompliance(0.0), fallback);
    }

    /// <summary>
    /// Secures a current compliance value
    /// </summary>
    /// <param name="value">predicate value</param>
    /// <param name="fallback">secured value to be used if <paramref name="value"/> is invalid</param>
    /// <returns>secured value</returns>
    private double SecureCompliance(double value, double fallback) {
      if (!Double.IsNaN(value)) return value;
      return SetupIntrinsic.AbsMin(Traits.GetMaxIComplianceForVPulsePeak(0.0), fallback);
    }

    /// <summary>
    /// Secures a target power compliance value
    /// </summary>
    /// <param name="value">predicate value</param>
    /// <param name="fallback">secured value to be used if <paramref name="value"/> is invalid</param>
    /// <returns>secured value</returns>
    private double SecurePowerCompliance(double value, double fallback) {
      if (!Double.IsNaN(value)) return value;
      // The power fallback is bounded by MaxPulsedPower.
      return SetupIntrinsic.AbsMin(Traits.MaxPulsedPower, fallback);
    }

    /// <summary>
    /// Asserts suitability of range observed for pulse base
    /// </summary>
    private void AssertVPulsePolarityConsistency() {
      for (int i = 0; i < sources.Length; i++) {
        // A negative product means base and peak have opposite signs, and a zero on either side
        // passes. Example: base -5 V, peak 10 V gives -50, so 10 V is checked against
        // MaxBipolarPulsedVs.
        if (pulseBase * sources[i] < 0.0) {
          double max = Traits.MaxBipolarPulsedVs;
          if (max < Math.Max(Math.Abs(pulseBase), Math.Abs(sources[i]))) throw new SmuPulsedVSrcPolarityException(Traits.Qualifier.Name, max);
        }
      }
    }

    /// <summary>
    /// Asserts compliance power range observed for pulse base
    /// </summary>
    private void AssertPowerInRangeForPulseBase() {
      // A positive power compliance skips this check. Only a zero or negative value proceeds.
      if (0.0 < this.powerCompliance) return;
      double max = Traits.GetMaxVPulseBaseForICompliance(compliance);
      if (max < Math.Abs(pulseBase)) {
        // The exception reports the largest current compliance allowed at this pulse base.
        max = Traits.GetMaxIComplianceForVPulseBase(pulseBase);
        throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, max);
      }
    }

    /// <summary>
    /// Asserts compliance power range observed for pulse peak
    /// </summary>
    private void AssertPowerInRangeForPulsePeak() {
      // A positive power compliance skips this check, as for the pulse base.
      if (0.0 < this.powerCompliance) return;
      // The tightest current limit over all peaks applies. The list must be non-empty.
      double max = Traits.GetMaxIComplianceForVPulsePeak(this.sources[0]);
      for (int i = 1; i < sources.Length; i++) max = Math.Min(max, Traits.GetMaxIComplianceForVPulsePeak(this.sources[i]));
      if (max < Math.Abs(this.compliance)) {
        throw new SmuVPulsePeakICmpOutOfPowerRangeException(Traits.Qualifier.Name, -max, max);
      }
    }
  }
}
