/*
 * Holds the setup for a voltage list sweep on one SMU. Almost all sweep state lives in an
 * intrinsic object, and most members pass straight through to it. The concrete class of that
 * intrinsic encodes the pulse mode, so the PulseSourced and PulseBiased setters swap it for a new
 * one built from the old. CollectData registers a source-voltage datum and a compliance-current
 * datum. SetUp pushes the intrinsic's lead bias into any associated bias setup before inspecting,
 * and Step turns the intrinsic into an instrument command.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
  [XmlRoot("SmuVListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
  public class SmuVListSweepSetup : SmuListSweepSetup, ISmuVListSweepSetup {
    private SmuDescriptor smuDscr_;
    /// <summary>
    /// The pulse variant means PulseSourced, the staircase variant means PulseBiased, and the
    /// multi-channel variant means neither. Turning PulseBiased on while pulse-sourced replaces the
    /// pulse intrinsic, so PulseSourced then reads false.
    /// </summary>
    private SmuVListSweepIntrinsic intrinsic_;
    /// <summary>
    /// Optional bias setup linked through Associate. It stays null until then, and copies start
    /// without it.
    /// </summary>
    private SmuVBiasSetup bias_;

    public SmuVListSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context) {
      Throw.ForNull(smuDscr);

      smuDscr_ = smuDscr;
      intrinsic_ = new SmuVMultiChannelListSweepIntrinsic(SecureSmu(smuDscr_));
      bias_ = null;
    }

    /// <summary>
    /// Clones the descriptor and the intrinsic but drops the bias link, so a copy must be
    /// associated again before SetUp can update a bias.
    /// </summary>
    protected SmuVListSweepSetup(SmuVListSweepSetup x)
      : base(x) {
      smuDscr_ = x.smuDscr_.Clone();
      intrinsic_ = (SmuVListSweepIntrinsic)x.intrinsic_.Clone();
      bias_ = null;
    }

    [XmlIgnore]
    public override bool PulseSourced {
      get { return intrinsic_ is SmuVPulseListSweepIntrinsic; }
      set { SetPulseSourced(value); }
    }

    [XmlIgnore]
    public override bool PulseBiased {
      get { return intrinsic_ is SmuVStaircaseListSweepIntrinsic; }
      set { SetPulseBiased(value); }
    }

    [XmlIgnore]
    public override string DatumName {
      get { return smuDscr_.VName; }
    }

    [XmlIgnore]
    public override QualifiedDoubleTable Sources {
      get { return intrinsic_.Sources; }
      set { intrinsic_.Sources = value; }
    }

    [XmlIgnore]
    public override IQualifiedDoubleRange SourcesRange {
      get { return intrinsic_.SourcesRange; }
    }

    [XmlIgnore]
    public override IQualifiedDouble Compliance {
      get { return GetCompliance(); }
      set { SetCompliance(value); }
    }

    [XmlIgnore]
    public override IQualifiedDouble[] Compliances {
      get { return intrinsic_.Traits.GetTypicalICompliances(); }
    }

    [XmlIgnore]
    public override IQualifiedDouble PowerCompliance {
      get { return GetPowerCompliance(); }
      set { SetPowerCompliance(value); }
    }

    [XmlIgnore]
    public override IQualifiedDouble[] PowerCompliances {
      get { return intrinsic_.Traits.GetTypicalPowerCompliances(); }
    }

    [XmlIgnore]
    public override int Count {
      get { return intrinsic_.Count; }
    }

    public override object Clone() {
      return new SmuVListSweepSetup(this);
    }

    public override void Inspect() {
      intrinsic_.Inspect();
    }

    public override void ConfineSourceRange() {
      // Only the first row of Sources sets the peak, for example {-3, 1, 2} gives 3.
      intrinsic_.Smu.ConfineVsRange(intrinsic_.Ranging, GetPeak(intrinsic_.Sources));
    }

    /// <summary>
    /// Adds the voltage datum, then the current datum. If only the second name is already present,
    /// the first has been added before the exception is thrown.
    /// </summary>
    public override void CollectData(DatumDescriptorSet collection) {
      Throw.ForNull(collection);

      DatumDescriptor srcDatum = CreateVSrcDatum();
      if (collection.IndexOf(srcDatum) >= 0) {
        throw new DuplicateDataNameException(srcDatum.Name);
      }
      collection.Add(srcDatum);

      DatumDescriptor cmpDatum = CreateICmpDatum();
      if (collection.IndexOf(cmpDatum) >= 0) {
        throw new DuplicateDataNameException(cmpDatum.Name);
      }
      collection.Add(cmpDatum);
    }

    public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep) {
      Throw.ForNullArgs(selection);

      // Matches by the voltage name only and returns null when the selection lacks it, meaning
      // this sweep's source is not selected.
      int index = selection.IndexOf(new DatumDescriptor(DatumName));
      if (index >= 0) {
        return CreateDataGenerator(selection[index], sampleCountPerStep);
      }
      return null;
    }

    public override void Preset(ISetupContext context) {
      base.Preset(context);
      Preset();
    }

    public bool Associate(SmuVPulseChannelSetup setup) {
      Throw.ForNull(setup);

      // Only a pulse-sourced sweep on the same SMU descriptor links; otherwise the setup is left
      // untouched and false is returned.
      var intrinsic = intrinsic_ as SmuVPulseListSweepIntrinsic;
      if (intrinsic == null || !setup.SmuDscr.Equals(smuDscr_)) {
        return false;
      }
      setup.Associate(intrinsic);
      return true;
    }

    public void Associate(SmuVBiasSetup bias) {
      bias_ = bias;
    }

    public override void SetUp() {
      // Runs before Inspect so that the bias reflects the lead bias of the intrinsic as currently
      // configured.
      FixUpBias();

      intrinsic_.Inspect();
    }

    public override ICommand Step(int outputIndex) {
      return intrinsic_.ToCommand(outputIndex);
    }

    public override ICommand Step(int outputIndex, int outputOrder) {
      return intrinsic_.ToCommand(outputIndex, outputOrder);
    }

    private void Preset() {
      intrinsic_.Smu = SecureSmu(smuDscr_);
    }

    /// <summary>
    /// Each branch is a no-op when the intrinsic already has the wanted kind, so repeated sets do
    /// not rebuild it.
    /// </summary>
    private void SetPulseSourced(bool pulseSourced) {
      if (pulseSourced) {
        if (!(intrinsic_ is SmuVPulseListSweepIntrinsic)) {
          intrinsic_ = new SmuVPulseListSweepIntrinsic(intrinsic_);
        }
      } else {
        if (intrinsic_ is SmuVPulseListSweepIntrinsic) {
          intrinsic_ = new SmuVMultiChannelListSweepIntrinsic(intrinsic_);
        }
      }
    }

    private void SetPulseBiased(bool pulseBiased) {
      if (pulseBiased) {
        if (!(intrinsic_ is SmuVStaircaseListSweepIntrinsic)) {
          intrinsic_ = new SmuVStaircaseListSweepIntrinsic(intrinsic_);
        }
      } else {
        if (intrinsic_ is SmuVStaircaseListSweepIntrinsic) {
          intrinsic_ = new SmuVMultiChannelListSweepIntrinsic(intrinsic_);
        }
      }
    }

    protected override SmuDescriptor GetSmuDscr() {
      return smuDscr_;
    }

    protected override void SetSmuDscr(SmuDescriptor value) {
      // Stores the new descriptor and secures the SMU for it in one step, keeping smuDscr_ and
      // intrinsic_.Smu in step.
      intrinsic_.Smu = SecureSmu(smuDscr_ = value);
    }

    private IQualifiedDouble GetCompliance() {
      return intrinsic_.Compliance;
    }

    private void SetCompliance(IQualifiedDouble value) {
      intrinsic_.Compliance = value;
    }

    private IQualifiedDouble GetPowerCompliance() {
      return intrinsic_.PowerCompliance;
    }

    private void SetPowerCompliance(IQualifiedDouble value) {
      intrinsic_.PowerCompliance = value;
    }

    /// <summary>
    /// Reads effective[0] without a check, so an empty first row throws IndexOutOfRangeException.
    /// </summary>
    private double GetPeak(QualifiedDoubleTable source) {
      double[] effective = source[0];
      double peak = Math.Abs(effective[0]);
      for (int i = 1; i < effective.Length; ++i) {
        peak = Math.Max(peak, Math.Abs(effective[i]));
      }
      return peak;
    }

    private DatumDescriptor CreateVSrcDatum() {
      return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, CreateRange(intrinsic_.Sources));
    }

    /// <summary>
    /// The range is symmetric around zero, for example a compliance of -0.1 or 0.1 gives [-0.1,
    /// 0.1]. The name is the SMU's current name, unlike the voltage datum.
    /// </summary>
    private DatumDescriptor CreateICmpDatum() {
      var range = new QualifiedDoubleRange();
      double bound = Math.Abs(intrinsic_.Compliance.Value);
      range.MinValue.Value = -1.0 * bound;
      range.MaxValue.Value = bound;
      return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
    }

    private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep) {
      // Only the first row of Sources feeds the generator, matching GetPeak.
      return new SmuVListSweepDataGenerator(datum, intrinsic_.Smu.Traits, intrinsic_.CreateRangePredicate(), intrinsic_.Sources[0], sampleCountPerStep);
    }

    private void FixUpBias() {
      // Nothing to do when no bias setup has been associated.
      if (bias_ == null) {
        return;
      }
      bias_.Reset(intrinsic_.CreateLeadBias());
    }
  }
}
