using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

  using LormeTix.Intrinsics;
  using DataModels;
  using ServiceInterface;
  using Spa.Intrinsics.ServiceInterface;
  using Spa.Primitives.ServiceInterface;

  /// <summary>
  /// SMU pulse voltage monitor setup
  /// </summary>
  [XmlRoot("SmuVPulseMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuVPulseMonitorSetup: SmuMonitorSetup, ISmuVMonitorSetup {

    //-.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.-
    #region member variables
    Aad aad;
    /// <summary>
    /// Null means the default monitorable is used.
    /// </summary>
    IDescriptor measurement;

    /// <summary>
    /// Only auto ranging is offered, and the ranging setters discard their values.
    /// </summary>
    Rv rv;
    #endregion

    /// <summary>
    /// Constructs object with default values
    /// </summary>
    public SmuVPulseMonitorSetup(): this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
    }

    /// <summary>
    /// Constructs object with argument values
    /// </summary>
    /// <param name="context">reference of execution context</param>
    /// <param name="smuDscr">SMU descriptor</param>
    public SmuVPulseMonitorSetup(ISetupContext context, SmuDescriptor smuDscr): base(context, smuDscr) {
      // The ADC is fixed to high-speed, which matches GetAdcType and GetAdcTypes.
      this.aad = new Aad();
      this.aad.AdcType = AdcType.HsAdc;
      this.measurement = null;

      this.rv = new Rv();
      this.rv.Ranging = SmuVmRanging.VmAuto;
    }

    /// <summary>
    /// Constructs object from specified object
    /// </summary>
    /// <param name="x">object to be copied</param>
    protected SmuVPulseMonitorSetup(SmuVPulseMonitorSetup x): base(x) {
      // Topology
      this.aad = (Aad)x.aad.Clone();
      // The descriptor is shared, not cloned, while aad and rv are cloned.
      this.measurement = x.measurement;
      // Ranging
      this.rv = (Rv)x.rv.Clone();
    }

    /// <summary>
    /// Name of detecting target
    /// </summary>
    [XmlIgnore]
    public override String DatumName {
      get { return this.SmuDscr.VName; }
    }

    #region implements ISmuVMonitorSetup

    /// <summary>
    /// Voltage ranging setting
    /// </summary>
    [XmlIgnore]
    ISmuVmRanging ISmuVMonitorSetup.Ranging {
      get { return this.rv.Ranging; }
      // Writes are discarded, so the ranging stays as constructed.
      set {
        // ignore
      }
    }

    /// <summary>
    /// Voltage ranging setting
    /// </summary>
    [XmlIgnore]
    public SmuVmRanging Ranging {
      get { return this.rv.Ranging; }
      set {
        // ignore
      }
    }

    /// <summary>
    /// Enumeration of voltage rangings
    /// </summary>
    [XmlIgnore]
    ISmuVmRangingSet ISmuVMonitorSetup.Rangings {
      get {
        // VmAuto is the only choice offered, matching the ignored setters.
        return new SmuVmRangingSet(new SmuVmRanging[]{ SmuVmRanging.VmAuto });
      }
    }

    /// <summary>
    /// Voltage ranging setting
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor RangingMode {
      // The mode and boundary follow the fixed auto ranging.
      get { return this.Ranging.Mode; }
      set {
        // ignore
      }
    }

    /// <summary>
    /// Enumeration of voltage ranging modes
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet RangingModes {
      get {
        DescriptorSet modes = new DescriptorSet();
        modes.Add(SmuVmRanging.VmAuto.Mode);
        return modes;
      }
    }

    /// <summary>
    /// Voltage ranging setting
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor RangeBoundary {
      get { return this.Ranging.Boundary; }
      set {
        // ignore
      }
    }

    /// <summary>
    /// Enumeration of voltage range boundaries
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet RangeBoundaries {
      get {
        DescriptorSet boundaries = new DescriptorSet();
        boundaries.Add(SmuVmRanging.VmAuto.Boundary);
        return boundaries;
      }
    }
    #endregion

    #region overrides SmuMonitorSetup

    /// <summary>
    /// Selects specified device state datum for data decoding
    /// </summary>
    /// <param name="selection">specifiers for selected devices state data</param>
    /// <returns>created data decoder for specified data, <b>null</b> if not selected</returns>
    public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection) {
      Throw.ForNull(selection);
      // if target datum is contained in collection
      int index = selection.IndexOf(new DatumDescriptor(this.DatumName));
      if (0 <= index) {
        // The decoder takes the ADC type from AdcType, which is always HsAdc here.
        return GetSmu().CreateVmDataDecoder(selection[index]).SetAdcType(AdcType);
      }
      // Null tells the caller this setup's datum was not selected.
      return null;
    }

    /// <summary>
    /// Creates a SMU pulsed measurement setup
    /// </summary>
    /// <returns>created object</returns>
    public override SmuMonitorSetup CloneForPulsed() {
      return new SmuVPulseMonitorSetup(this);
    }

    /// <summary>
    /// SMU function setup
    /// </summary>
    public override void SetUp() {
      // Inspect runs first, so an invalid state throws before any command is written.
      Inspect();
      Cmm cmm = new Cmm();
      // Null or unset measurement resolves to the default monitorable before the mode is decoded.
      cmm.Mode = DecodeToCmmMode(SecureMeasurement());
      // final adjustments
      this.aad.Channel = cmm.Channel = this.rv.Channel = GetSmu().Channel;
      // command generation and output
      if (Context.Configuration.MainFrame.Model.Equals("E5270B")) {
        // Aad is written only for the E5270B mainframe. Other models get only Cmm and Rv.
        Context.Cuio.Write(this.aad);
      }
      // Cmm is written before Rv.
      Context.Cuio.Write(cmm);
      Context.Cuio.Write(this.rv);
    }
    #endregion

    #region implements ICloneable

    /// <summary>
    /// Creates a clone
    /// </summary>
    /// <returns>created object</returns>
    public override object Clone() {
      return new SmuVPulseMonitorSetup(this);
    }
    #endregion

    #region overrides SmuMonitorSetup

    /// <summary>
    /// Gets an enumerator value denoting ADC target characteristics
    /// </summary>
    /// <returns>original object</returns>
    protected override AdcType GetAdcType() {
      return AdcType.HsAdc;
    }

    /// <summary>
    /// Sets an enumerator value denoting ADC target characteristics
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetAdcType(IAdcType value) {
      // ignore
    }

    /// <summary>
    /// Gets an enumerator value denoting measured sides
    /// </summary>
    /// <returns>original object</returns>
    protected override AdcTypeSet GetAdcTypes() {
      return new AdcTypeSet(new AdcType[]{ AdcType.HsAdc });
    }

    /// <summary>
    /// Decodes to secured enum value according with measured sides
    /// </summary>
    /// <returns>original object</returns>
    protected override IDescriptor SecureMeasurement() {
      // Null falls back to the default monitorable.
      return SecureMeasurement((this.measurement == null)? this.GetDefaultMonitorable(): DecodeToCmmMode(this.measurement));
    }

    /// <summary>
    /// Encodes to specified enum value according with measured sides
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetMeasurement(IDescriptor value) {
      // Null stores the secured default instead of clearing the value.
      this.measurement = SecureMeasurement((value == null)? this.GetDefaultMonitorable(): DecodeToCmmMode(value));
    }

    /// <summary>
    /// Gets CMM mode corresponding to compliance measurement
    /// </summary>
    /// <returns>original object</returns>
    protected override Cmm.Modes GetComplianceSideCmmMode() {
      // Compliance is measured on the voltage side.
      return Cmm.Modes.Voltage;
    }
    #endregion
  }
}
