/*
 * Configures an SMU as a voltage monitor. The ADC choice is held in an Aad command, and the
 * measurement mode and ranging are kept as optional values that fall back to defaults whenever
 * they are read while unset. Ranging can be set whole, by code, or by mode and boundary; each path
 * resolves against the SMU's voltage-measurement rangings. SetUp validates the boundary, then
 * writes an Aad command (on an E5270B mainframe only), then Cmm, then Rv to Context.Cuio, all on
 * the SMU's channel. CloneForPulsed yields a copy forced to the high-speed ADC and VmAuto ranging.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
  [XmlRoot("SmuVMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
  public class SmuVMonitorSetup : SmuMonitorSetup, ISmuVMonitorSetup {
    /// <summary>
    /// Preferred ranging, used only when the SMU's traits list it; otherwise VmAuto is used.
    /// </summary>
    public struct Default {
      public static readonly SmuVmRanging Ranging = SmuVmRanging.Vm2VLimitedAuto;
    }

    private Aad aad_;
    private IDescriptor measurement_;
    /// <summary>
    /// Null means unset; SecureRanging then works out the default on each read without storing it.
    /// </summary>
    private SmuVmRanging ranging_;

    public SmuVMonitorSetup()
      : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
    }

    public SmuVMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context, smuDscr) {
      aad_ = new Aad { AdcType = DefaultAdcTypeFor(smuDscr.Qualifier) };
      measurement_ = null;
      ranging_ = null;
    }

    protected SmuVMonitorSetup(SmuVMonitorSetup x)
      : base(x) {
      aad_ = (Aad)x.aad_.Clone();
      // The Aad command is cloned, while the measurement and ranging references are shared with
      // the source.
      measurement_ = x.measurement_;
      ranging_ = x.ranging_;
    }

    [XmlIgnore]
    public override string DatumName {
      get { return SmuDscr.VName; }
    }

    [XmlIgnore]
    ISmuVmRanging ISmuVMonitorSetup.Ranging {
      get { return SecureRanging(); }
      set { SetRanging(value); }
    }

    [XmlIgnore]
    public SmuVmRanging Ranging {
      get { return SecureRanging(); }
      set { SetRanging(value); }
    }

    public int RangingCode {
      get { return SecureRanging().Code; }
      // This is the only property in this class without XmlIgnore. Its setter checks the decoded
      // ranging against VirtualSmuTraits, not the live SMU's traits.
      set { SetRanging(SmuVmRanging.Decode(value), new VirtualSmuTraits()); }
    }

    [XmlIgnore]
    ISmuVmRangingSet ISmuVMonitorSetup.Rangings {
      get { return GetSmu().Traits.VmRangings; }
    }

    [XmlIgnore]
    public virtual IDescriptor RangingMode {
      get { return Ranging.Mode; }
      set {
        // The mode must belong to SmuRanging.Mode.Set; the new ranging keeps the current boundary.
        if (SmuRanging.Mode.Set.IndexOf(value) < 0) {
          throw new SmuVmRangingModeOutOfOptionsException(SmuDscr.ToString(), value, SmuRanging.Mode.Set);
        }
        SetRanging(GetSmu().Traits.VmRangings.Resolve(value, Ranging.Boundary));
      }
    }

    [XmlIgnore]
    public IDescriptorSet RangingModes {
      get { return SmuRanging.Mode.Set; }
    }

    [XmlIgnore]
    public virtual IDescriptor RangeBoundary {
      get { return Ranging.Boundary; }
      set {
        IDescriptorSet alts = RangeBoundaries;
        // VBoundary.None is accepted even though RangeBoundaries never contains it. The new
        // ranging keeps the current mode.
        if (alts.IndexOf(value) < 0 && !SmuRanging.VBoundary.None.Equals(value)) {
          throw new SmuVmRangeOutOfOptionsException(GetSmu().Traits.Qualifier.ToString(), value, alts);
        }
        SetRanging(GetSmu().Traits.VmRangings.Resolve(Ranging.Mode, value));
      }
    }

    [XmlIgnore]
    public IDescriptorSet RangeBoundaries {
      get {
        // Collects distinct boundaries with non-empty names, in the order they first appear in the
        // SMU's rangings.
        SmuVmRangingSet srcRangings = GetSmu().Traits.VmRangings;
        var boundaries = new DescriptorSet();
        for (int i = 0; i < srcRangings.Count; ++i) {
          if (boundaries.IndexOf(srcRangings[i].Boundary) < 0 && srcRangings[i].Boundary.Name.Length > 0) {
            boundaries.Add(srcRangings[i].Boundary);
          }
        }
        return boundaries;
      }
    }

    public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection) {
      Throw.ForNull(selection);

      int index = selection.IndexOf(new DatumDescriptor(DatumName));
      if (index >= 0) {
        return GetSmu().CreateVmDataDecoder(selection[index]).SetAdcType(AdcType);
      }
      return null;
    }

    public override void Inspect() {
      InspectBoundary();
    }

    public override SmuMonitorSetup CloneForPulsed() {
      var clone = new SmuVMonitorSetup(this);
      clone.AdcType = AdcType.HsAdc;
      clone.ranging_ = SmuVmRanging.VmAuto;
      return clone;
    }

    public override void SetUp() {
      // Inspect comes first so that a boundary the current SMU does not offer throws before any
      // command is written.
      Inspect();

      var rv = new Rv {
        Ranging = SecureRanging()
      };
      var cmm = new Cmm {
        Mode = DecodeToCmmMode(SecureMeasurement())
      };
      aad_.Channel = (cmm.Channel = (rv.Channel = GetSmu().Channel));
      if (Context.Configuration.MainFrame.Model.Equals("E5270B")) {
        // AdjustAdcType may substitute HsAdc on a clone, so aad_ itself keeps the configured ADC.
        Context.Cuio.Write(AdjustAdcType());
      }
      Context.Cuio.Write(cmm);
      Context.Cuio.Write(rv);
    }

    public override object Clone() {
      return new SmuVMonitorSetup(this);
    }

    private void SetRanging(ISmuVmRanging value) {
      SetRanging(value, GetSmu().Traits);
    }

    private void SetRanging(ISmuVmRanging value, SmuTraits traits) {
      // Stores the instance held by the traits rather than the value passed in.
      ranging_ = traits.VmRangings[Verify.ContainedIn(traits.VmRangings, value)];
    }

    private void InspectBoundary() {
      var boundary = RangeBoundary;
      var alts = RangeBoundaries;
      if ((alts.IndexOf(boundary) < 0) && !SmuRanging.VBoundary.None.Equals(boundary)) {
        throw new SmuVmRangeOutOfOptionsException(SmuDscr.ToString(), boundary, alts);
      }
    }

    private Aad AdjustAdcType() {
      AdcTypeSet alts = GetAdcTypes();
      if (DescriptorFinder.Find(aad_.AdcType.Name, alts) != null) {
        return aad_;
      }
      var clone = (Aad)aad_.Clone();
      clone.AdcType = AdcType.HsAdc;
      return clone;
    }

    protected override AdcType GetAdcType() {
      AdcType value = aad_.AdcType;
      AdcTypeSet alts = GetAdcTypes();
      // With a single supported ADC, that one is reported regardless of the stored choice.
      if (alts.Count == 1) {
        value = alts[0];
      }
      return value;
    }

    protected override void SetAdcType(IAdcType value) {
      // Unsupported ADC types are silently ignored, and any supported name other than HrAdc maps
      // to HsAdc.
      if (DescriptorFinder.Find(value.Name, GetAdcTypes()) == null) {
        return;
      }
      aad_.AdcType = (value.Name == AdcType.HrAdc.Name)
        ? AdcType.HrAdc
        : AdcType.HsAdc;
    }

    protected override AdcTypeSet GetAdcTypes() {
      return GetSmu().Traits.GetAdcTypes();
    }

    protected override IDescriptor SecureMeasurement() {
      // The stored measurement is decoded to a Cmm mode and secured again on every read.
      return SecureMeasurement(
        (measurement_ == null) ? GetDefaultMonitorable() : DecodeToCmmMode(measurement_));
    }

    protected override void SetMeasurement(IDescriptor value) {
      measurement_ = SecureMeasurement(
        (value == null) ? GetDefaultMonitorable() : DecodeToCmmMode(value));
    }

    protected override Cmm.Modes GetComplianceSideCmmMode() {
      return Cmm.Modes.Voltage;
    }

    private SmuVmRanging SecureRanging() {
      if (ranging_ != null) {
        return ranging_;
      }
      return SecureDefaultRanging();
    }

    private SmuVmRanging SecureDefaultRanging() {
      if (!GetSmu().Traits.VmRangings.Contains(SmuVMonitorSetup.Default.Ranging)) {
        return SmuVmRanging.VmAuto;
      }
      return SmuVMonitorSetup.Default.Ranging;
    }
  }
}
