using System;
using System.Xml.Serialization;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// <i><b>SmuIvPulseChannelSetup</b></i> describes the initial settings
  /// of <i>SMU Pulsed I or SMU Pulsed V</i>.
  /// </summary>
  [XmlRoot("SmuIvPulseChannelSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuIvPulseChannelSetup : Setup,
    ISmuIvPulseChannelSetup
  {
    /// <summary>
    /// SMU pulse setup instances.
    /// </summary>
    private SmuIPulseChannelSetup iPulse;

    /// <summary>
    /// SMU pulse setup instances.
    /// </summary>
    private SmuVPulseChannelSetup vPulse;

    /// <summary>
    /// Effective switch.
    /// </summary>
    private SetupSwitch effective;

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvPulseChannelSetup</b> class.
    /// </summary>
    public SmuIvPulseChannelSetup()
      : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvPulseChannelSetup</b> class.
    /// </summary>
    /// <param name="context">
    /// Instrument model's setup context.
    /// </param>
    /// <param name="smuDscr">
    /// An SMU descriptor.
    /// </param>
    public SmuIvPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context)
    {
      Throw.ForNull(smuDscr);

      // SMU pulse setup instances are constructed.
      iPulse = new SmuIPulseChannelSetup(context, smuDscr);
      // Both pulse setups share one context and one SMU, so switching Effective never changes
      // which SMU is driven.
      vPulse = new SmuVPulseChannelSetup(context, smuDscr);

      // The I-Pulse is effective initially.
      effective = SetupSwitch.IPulse;
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvPulseChannelSetup</b> class.
    /// </summary>
    protected SmuIvPulseChannelSetup(ISetupContext context,
      SmuDescriptor smuDscr, SmuIPulseChannelSetup iPulse, SmuVPulseChannelSetup vPulse)
      : base(context)
    {
      // The supplied pulse setups are preset with this context and bound to smuDscr, replacing any
      // descriptor they carried.
      Throw.ForNullArgs(smuDscr, iPulse, vPulse);

      // SMU pulse setup instances are constructed.
      (this.iPulse = iPulse).Preset(context);
      this.iPulse.SmuDscr = smuDscr;
      (this.vPulse = vPulse).Preset(context);
      this.vPulse.SmuDscr = smuDscr;

      // The I-Pulse is effective initially.
      effective = SetupSwitch.IPulse;
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvPulseChannelSetup</b> class.
    /// </summary>
    /// <param name="x">An original object.</param>
    protected SmuIvPulseChannelSetup(SmuIvPulseChannelSetup x)
      : base(x)
    {
      // This is a deep copy. The clone owns its own pulse setups, so editing it leaves the
      // original unchanged.
      this.iPulse = (SmuIPulseChannelSetup)x.iPulse.Clone();
      this.vPulse = (SmuVPulseChannelSetup)x.vPulse.Clone();
      this.effective = x.effective;
    }

    #region Properties

    /// <summary>
    /// SMU descriptor.
    /// </summary>
    [XmlIgnore]
    public SmuDescriptor SmuDscr
    {
      // This reads from the effective pulse only. The setter writes both pulses, so they agree
      // afterwards whichever one is effective.
      get { return GetEffectivePulse().SmuDscr; }

      set
      {
        Throw.ForNull(value);
        iPulse.SmuDscr = value;
        vPulse.SmuDscr = value;
      }
    }

    /// <summary>
    /// Resource descriptor.
    /// </summary>
    [XmlIgnore]
    public IResourceDescriptor ResDscr
    {
      get { return GetEffectivePulse().SmuDscr; }
    }

    /// <summary>
    /// Effective pulse setup interface.
    /// </summary>
    [XmlIgnore]
    ISmuPulseChannelSetup ISmuIvPulseChannelSetup.Pulse
    {
      get { return this.Pulse; }
    }

    /// <summary>
    /// Effective pulse setup.
    /// </summary>
    [XmlIgnore]
    public SmuPulseChannelSetup Pulse
    {
      // This returns the owned instance, not a copy. Only that same instance is accepted back by
      // the setter.
      get { return GetEffectivePulse(); }
      set { SetEffectivePulse(value); }
    }

    /// <summary>
    /// Effective switch.
    /// </summary>
    public SetupSwitch Effective
    {
      get { return effective; }
      // The value is not checked here. A value outside SetupSwitch throws later, when
      // GetEffectivePulse runs.
      set { this.effective = value; }
    }


    /// <summary>
    /// SMU pulsed I setup interface.
    /// </summary>
    [XmlIgnore]
    ISmuIPulseChannelSetup ISmuIvPulseChannelSetup.IPulse
    {
      get { return this.IPulse; }
    }

    /// <summary>
    /// SMU pulsed I setup.
    /// </summary>
    [XmlIgnore]
    public SmuIPulseChannelSetup IPulse
    {
      get { return this.iPulse; }
    }

    /// <summary>
    /// SMU pulsed I setup.
    /// </summary>
    public virtual SmuIPulseChannelSetup IPulseIO
    {
      // This copies in both directions and, unlike IPulse, is not XmlIgnore, so it carries the
      // I-pulse through XML. Edits to a returned copy do not reach this setup.
      get { return (SmuIPulseChannelSetup)this.iPulse.Clone(); }
      // This replaces the owned instance. References taken earlier from IPulse or Pulse no longer
      // match it, and the Pulse setter then rejects them.
      set { this.iPulse = (SmuIPulseChannelSetup)Verify.NotNull(value).Clone(); }
    }


    /// <summary>
    /// SMU pulsed V setup interface.
    /// </summary>
    [XmlIgnore]
    ISmuVPulseChannelSetup ISmuIvPulseChannelSetup.VPulse
    {
      get { return this.VPulse; }
    }

    /// <summary>
    /// SMU pulsed V setup.
    /// </summary>
    [XmlIgnore]
    public SmuVPulseChannelSetup VPulse
    {
      get { return this.vPulse; }
    }

    /// <summary>
    /// SMU pulsed V setup.
    /// </summary>
    public virtual SmuVPulseChannelSetup VPulseIO
    {
      get { return (SmuVPulseChannelSetup)this.vPulse.Clone(); }
      // As with IPulseIO, earlier VPulse references stop matching the owned instance.
      set { this.vPulse = (SmuVPulseChannelSetup)Verify.NotNull(value).Clone(); }
    }

    #endregion


    #region ISetup implementation

    public override object Clone()
    {
      return new SmuIvPulseChannelSetup(this);
    }

    public override void Preset(ISetupContext context)
    {
      // The base call runs first. Preset() then presets both pulses with the Context property, not
      // with the argument.
      base.Preset(context);
      Preset();
    }

    public override void SetUp()
    {
      // Only the effective pulse is preset and set up. The inactive one is left untouched.
      var pulse = GetEffectivePulse();
      pulse.Preset(Context);
      pulse.SetUp();
    }

    /// <summary>
    /// Registers the effective SMU pulse as single SMU setup to
    /// the instrument model.
    /// </summary>
    public void SetUpForSingle()
    {
      var pulse = GetEffectivePulse();
      pulse.Preset(Context); ;
      pulse.SetUpForSingle();
    }

    #endregion

    #region Service

    /// <summary>
    /// Presets all pulse setups.
    /// </summary>
    private void Preset()
    {
      iPulse.Preset(Context);
      vPulse.Preset(Context);
    }

    /// <summary>
    /// Gets the pulse setup indicated by <b>Effective</b>.
    /// </summary>
    private SmuPulseChannelSetup GetEffectivePulse()
    {
      switch (effective)
      {
        case SetupSwitch.IPulse: return iPulse;
        case SetupSwitch.VPulse: return vPulse;
        // This is reached when Effective holds an undefined value, for example (SetupSwitch)2.
        default: throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// Sets <b>Effective</b> to the given pulse setup.
    /// </summary>
    private void SetEffectivePulse(SmuPulseChannelSetup x)
    {
      // The comparison is by reference. An equal-looking copy, such as one from IPulseIO, matches
      // neither pulse and throws.
      if (x == iPulse)
      {
        effective = SetupSwitch.IPulse;
      }
      else if (x == vPulse)
      {
        effective = SetupSwitch.VPulse;
      }
      else
        throw new ArgumentException();
    }

    #endregion


    /// <summary>
    /// Effective setup.
    /// </summary>
    [XmlType(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.SmuIvPulseChannelSetup")]
    public enum SetupSwitch
    {
      /// <summary>
      /// Pulsed I.
      /// </summary>
      IPulse,

      /// <summary>
      /// Pulsed V.
      /// </summary>
      VPulse,
    }
  }
}
