using System;
using System.Xml.Serialization;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// <i><b>SmuIvMonitorSetup</b></i> describes the initial settings of
  /// <i>Monitor it.</i>
  /// IvMonitorSetup provides the settings of Double Precision Voltage
  /// Monitor and Double Precision Current Monitor.
  /// </summary>
  [XmlRoot("SmuIvMonitorSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuIvMonitorSetup : ChannelUnitMonitorSetup,
    ISmuIvMonitorSetup
  {
    /// <summary>
    /// <b>SmuIMonitorSetup</b> stores I-Monitor's settings and
    /// <b>SmuVMonitorSetup</b> stores V-Monitor's ones.
    /// </summary>
    private IvMonitorPair monitors;

    /// <summary>
    /// <b>SmuIPulseMonitorSetup</b> stores I-Pulse's settings and
    /// <b>SmuVPulseMonitorSetup</b> stores V-Pulse's ones.
    /// </summary>
    private IvPulseMonitorPair pulseMonitors;

    /// <summary>
    /// An setup pair that you are setting up currently.
    /// </summary>
    private IMonitorPair effectivePair;

    /// <summary>
    /// Effective setup.
    /// </summary>
    private SetupSwitch effective;

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvMonitorSetup</b> class.
    /// </summary>
    public SmuIvMonitorSetup()
      : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvMonitorSetup</b> class.
    /// </summary>
    /// <param name="context">
    /// Instrument model's setup context.
    /// </param>
    /// <param name="smuDscr">
    /// An SMU descriptor.
    /// </param>
    public SmuIvMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context)
    {
      // The monitors below receive this descriptor when they are built, so all four start out
      // bound to the same SMU.
      Verify.NotNull(smuDscr);

      // Create monitor pairs
      monitors = new IvMonitorPair(
        new SmuIMonitorSetup(context, smuDscr),
        new SmuVMonitorSetup(context, smuDscr));

      // The pulsed pair is built now even though it is not effective yet, so setting Pulsed later
      // only switches a reference and never creates monitors.
      pulseMonitors = new IvPulseMonitorPair(
        new SmuIPulseMonitorSetup(context, smuDscr),
        new SmuVPulseMonitorSetup(context, smuDscr));

      // The IV-monitor pair is effective initially.
      effectivePair = monitors;

      // The I-monitor is effective initially.
      effective = SetupSwitch.IMonitor;
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvMonitorSetup</b> class.
    /// </summary>
    protected SmuIvMonitorSetup(ISetupContext context,
      SmuDescriptor smuDscr,
      SmuIMonitorSetup iMonitor, SmuVMonitorSetup vMonitor,
      SmuIPulseMonitorSetup iPulseMonitor, SmuVPulseMonitorSetup vPulseMonitor)
      : base(context)
    {
      Throw.ForNullArgs(smuDscr, iMonitor, vMonitor);

      // Create monitor pairs
      monitors = new IvMonitorPair(iMonitor, vMonitor);
      // Here the monitors come from the caller rather than being built with the context and
      // descriptor, so each pair is preset with this context and then given the descriptor.
      monitors.Preset(context);
      monitors.SetSmuDscr(smuDscr);

      pulseMonitors = new IvPulseMonitorPair(iPulseMonitor, vPulseMonitor);
      pulseMonitors.Preset(context);
      pulseMonitors.SetSmuDscr(smuDscr);

      // The IV-monitor pair is effective initially.
      effectivePair = monitors;

      // The I-monitor is effective initially.
      effective = SetupSwitch.IMonitor;
    }

    /// <summary>
    /// Initializes a new instance of the <b>SmuIvMonitorSetup</b> class.
    /// </summary>
    /// <param name="x">An original object.</param>
    protected SmuIvMonitorSetup(SmuIvMonitorSetup x)
      : base(x)
    {
      // Each pair is cloned, and the pair copy constructors clone both of their monitors, so the
      // copy shares no monitor instance with x.
      monitors = (IvMonitorPair)x.monitors.Clone();
      pulseMonitors = (IvPulseMonitorPair)x.pulseMonitors.Clone();

      // The comparison is by reference against x's own pulsed pair to learn which pair x had
      // selected. Copying x.effectivePair directly would leave the clone pointing at x's pair
      // instead of its own.
      if (x.effectivePair == x.pulseMonitors)
      {
        effectivePair = pulseMonitors;
      }
      else
      {
        effectivePair = monitors;
      }

      effective = x.effective;
    }

    #region Properties

    #region ISmuIvMonitorSetup implementation

    [XmlIgnore]
    ISmuDescriptor ISmuIvMonitorSetup.SmuDscr
    {
      get { return GetEffectiveMonitor().SmuDscr; }
    }

    [XmlIgnore]
    public SmuDescriptor SmuDscr
    {
      // Reads the descriptor from the effective monitor only; in normal use the four agree,
      // because the setter below writes to all of them.
      get { return GetEffectiveMonitor().SmuDscr; }

      set
      {
        Throw.ForNull(value);
        // Writing the descriptor to all four monitors means that switching Pulsed or Effective
        // afterwards does not change which SMU is reported.
        monitors.SetSmuDscr(value);
        pulseMonitors.SetSmuDscr(value);
      }
    }

    #endregion


    #region ISmuIMonitorSetup

    [XmlIgnore]
    ISmuMonitorSetup ISmuIvMonitorSetup.Monitor
    {
      get { return GetEffectiveMonitor(); }
    }

    [XmlIgnore]
    public SmuMonitorSetup Monitor
    {
      get { return GetEffectiveMonitor(); }
      // The value must be one of this object's own four monitor instances, compared by reference.
      // Setting it selects both the pair and the I/V switch at once; any other object, including a
      // clone of one of them, throws ArgumentException.
      set { SetEffectiveMonitor(value); }
    }

    public SetupSwitch Effective
    {
      get { return effective; }
      // Changing Effective keeps the current pair: with Pulsed true, setting VMonitor makes
      // Monitor return the pulsed V-monitor.
      set { this.effective = value; }
    }

    public bool Pulsed
    {
      // Pulsed is not stored separately: it is true exactly when effectivePair is the pulsed pair
      // object.
      get { return (this.effectivePair == pulseMonitors); }

      set
      {
        if (value)
        {
          this.effectivePair = pulseMonitors;
        }
        else
        {
          this.effectivePair = monitors;
        }
      }
    }

    #endregion

    #region ISmuIMonitorSetup

    [XmlIgnore]
    ISmuIMonitorSetup ISmuIvMonitorSetup.IMonitor
    {
      // Follows the Pulsed selection but ignores Effective, so it returns the pulsed I-monitor
      // when Pulsed is true even if the V-monitor is effective.
      get { return GetIMonitorOfEffectivePair(); }
    }

    [XmlIgnore]
    public SmuIMonitorSetup IMonitor
    {
      // Unlike the interface property above, this always returns the plain I-monitor, whatever
      // Pulsed is.
      get { return this.monitors.IMonitor; }
    }

    public virtual SmuIMonitorSetup IMonitorIO
    {
      get { return this.monitors.IMonitor; }
      // The IO properties are the members XmlSerializer sees, since their counterparts are
      // XmlIgnore. The getter hands out the live instance, but the setter stores a clone, so later
      // changes to the passed object do not reach this setup. A monitor reference obtained before
      // the replacement no longer matches, and the Monitor setter would reject it.
      set { this.monitors.IMonitor = (SmuIMonitorSetup)Verify.NotNull(value).Clone(); }
    }

    [XmlIgnore]
    public SmuIPulseMonitorSetup IPulseMonitor
    {
      get { return this.pulseMonitors.IMonitor; }
    }

    public virtual SmuIPulseMonitorSetup IPulseMonitorIO
    {
      get { return this.pulseMonitors.IMonitor; }
      set { this.pulseMonitors.IMonitor = (SmuIPulseMonitorSetup)Verify.NotNull(value).Clone(); }
    }

    #endregion

    #region ISmuVMonitorSetup

    [XmlIgnore]
    ISmuVMonitorSetup ISmuIvMonitorSetup.VMonitor
    {
      get { return GetVMonitorOfEffectivePair(); }
    }

    [XmlIgnore]
    public SmuVMonitorSetup VMonitor
    {
      get { return this.monitors.VMonitor; }
    }

    public virtual SmuVMonitorSetup VMonitorIO
    {
      get { return this.monitors.VMonitor; }
      set { this.monitors.VMonitor = (SmuVMonitorSetup)Verify.NotNull(value).Clone(); }
    }

    [XmlIgnore]
    public SmuVPulseMonitorSetup VPulseMonitor
    {
      get { return this.pulseMonitors.VMonitor; }
    }

    public virtual SmuVPulseMonitorSetup VPulseMonitorIO
    {
      get { return this.pulseMonitors.VMonitor; }
      set { this.pulseMonitors.VMonitor = (SmuVPulseMonitorSetup)Verify.NotNull(value).Clone(); }
    }

    #endregion

    #endregion


    #region ISmuIvDual implementation

    [XmlIgnore]
    bool ISmuIvMonitorSetup.Mutable
    {
      get { return GetEffectiveMonitor().Mutable; }
    }

    #endregion

    #region ISetup implemetation

    public override ChannelDataDecoder SelectDatum(DatumDescriptorSet selection)
    {
      return GetEffectiveMonitor().SelectDatum(selection);
    }

    public override ChannelDataDecoder[] SelectDatumSet(DatumDescriptorSet selection)
    {
      var decoderList = new System.Collections.Generic.List<ChannelDataDecoder>();
      var monitor = GetEffectiveMonitor();
      // At most one decoder is returned, taken from the effective monitor; when it yields null the
      // result is an empty array rather than one holding null.
      var decoder = monitor.SelectDatum(selection);
      if (decoder != null)
      {
        decoderList.Add(decoder);
      }

      return decoderList.ToArray();
    }

    public override void Preset(ISetupContext context)
    {
      base.Preset(context);
      // Presets all four monitors, not only the effective one, so whichever monitor is selected
      // later has already been preset.
      Preset();
    }

    public override void SetUp()
    {
      var monitor = GetEffectiveMonitor();
      // Only the effective monitor is preset again with this object's Context and then set up; the
      // other three are left untouched.
      monitor.Preset(Context);
      monitor.SetUp();
    }

    [Obsolete("Please use a Pulsed property instead of this method.")]
    public void SetUpForPulsed()
    {
      // Sets up a pulsed clone of the effective monitor and then drops it, so neither the stored
      // monitors nor the Pulsed selection change.
      var monitor = GetEffectiveMonitor().CloneForPulsed();
      monitor.Preset(Context);
      monitor.SetUp();
    }

    public override object Clone()
    {
      return new SmuIvMonitorSetup(this);
    }

    #endregion


    #region ChannelUnit implementation

    protected override ChannelUnit GetChannelUnit()
    {
      // The channel unit and the resource descriptor both come from the effective monitor, so they
      // follow Pulsed and Effective.
      return GetEffectiveMonitor().Smu;
    }

    #endregion


    #region Service

    protected override ResourceDescriptor GetResDscr()
    {
      return GetEffectiveMonitor().SmuDscr;
    }

    protected ISmuIMonitorSetup GetIMonitorOfEffectivePair()
    {
      if (effectivePair == this.pulseMonitors)
      {
        return this.pulseMonitors.IMonitor;
      }

      return this.monitors.IMonitor;
    }

    protected ISmuVMonitorSetup GetVMonitorOfEffectivePair()
    {
      if (effectivePair == this.pulseMonitors)
      {
        return this.pulseMonitors.VMonitor;
      }

      return this.monitors.VMonitor;
    }

    #endregion

    #region Internal service

    private void Preset()
    {
      monitors.Preset(Context);
      pulseMonitors.Preset(Context);
    }

    private SmuMonitorSetup GetEffectiveMonitor()
    {
      switch (effective)
      {
        // Example: Pulsed true and Effective VMonitor give pulseMonitors.VMonitor. The default
        // branch is reached only when effective holds a value outside the two enum members, such
        // as one cast from an integer.
        case SetupSwitch.IMonitor: return effectivePair.IMonitor;
        case SetupSwitch.VMonitor: return effectivePair.VMonitor;
        default: throw new InvalidOperationException();
      }
    }

    private SmuMonitorSetup GetIneffectiveMonitor()
    {
      switch (effective)
      {
        case SetupSwitch.IMonitor: return effectivePair.VMonitor;
        case SetupSwitch.VMonitor: return effectivePair.IMonitor;
        default: throw new InvalidOperationException();
      }
    }

    private void SetEffectiveMonitor(SmuMonitorSetup x)
    {
      // Checks the four held instances by reference in this order and sets both selectors in one
      // step; an object equal in value but not the same instance falls through to
      // ArgumentException.
      if (x == monitors.IMonitor)
      {
        effective = SetupSwitch.IMonitor;
        effectivePair = monitors;
      }
      else if (x == monitors.VMonitor)
      {
        effective = SetupSwitch.VMonitor;
        effectivePair = monitors;
      }
      else if (x == pulseMonitors.IMonitor)
      {
        effective = SetupSwitch.IMonitor;
        effectivePair = pulseMonitors;
      }
      else if (x == pulseMonitors.VMonitor)
      {
        effective = SetupSwitch.VMonitor;
        effectivePair = pulseMonitors;
      }
      else
        throw new ArgumentException();
    }

    #endregion


    #region Implemetation

    /// <summary>
    /// Empty method.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void Fallback(SmuIvMonitorSetup sender, EventArgs e)
    {
    }

    #endregion


    /// <summary>
    /// IV-monitor pair setup.
    /// </summary>
    private class IvMonitorPair : IMonitorPair
    {
      /// <summary>
      /// Gets/sets an I-monitor setup.
      /// </summary>
      private SmuIMonitorSetup iMonitor;

      /// <summary>
      /// Gets/sets a V-monitor setup.
      /// </summary>
      private SmuVMonitorSetup vMonitor;

      /// <summary>
      /// Initializes a new instance of the <b>IvMonitorPair</b> class.
      /// </summary>
      /// <param name="iMonitor">An I-monitor.</param>
      /// <param name="vMonitor">A V-monitor.</param>
      public IvMonitorPair(SmuIMonitorSetup iMonitor, SmuVMonitorSetup vMonitor)
      {
        Throw.ForNullArgs(iMonitor, vMonitor);

        this.iMonitor = iMonitor;
        this.vMonitor = vMonitor;
      }

      /// <summary>
      /// Initializes a new instance of the <b>IvMonitorPair</b> class.
      /// </summary>
      protected IvMonitorPair(IvMonitorPair x)
      {
        // Deep copy: each monitor is cloned, which the outer copy constructor relies on to keep
        // clones independent of the original.
        iMonitor = (SmuIMonitorSetup)x.iMonitor.Clone();
        vMonitor = (SmuVMonitorSetup)x.vMonitor.Clone();
      }

      #region IMonitorPair

      SmuMonitorSetup IMonitorPair.IMonitor
      {
        get { return iMonitor; }
      }

      SmuMonitorSetup IMonitorPair.VMonitor
      {
        get { return vMonitor; }
      }

      #endregion


      public SmuIMonitorSetup IMonitor
      {
        get { return iMonitor; }
        set { Throw.ForNull(iMonitor); iMonitor = value; }
      }

      public SmuVMonitorSetup VMonitor
      {
        get { return vMonitor; }
        set { Throw.ForNull(vMonitor); vMonitor = value; }
      }

      /// <summary>
      /// Each pair keeps its two monitors on the same descriptor and context; the outer class calls
      /// SetSmuDscr and Preset on both pairs.
      /// </summary>
      public void SetSmuDscr(SmuDescriptor smuDscr)
      {
        iMonitor.SmuDscr = smuDscr;
        vMonitor.SmuDscr = smuDscr;
      }

      public void Preset(ISetupContext context)
      {
        iMonitor.Preset(context);
        vMonitor.Preset(context);
      }

      public object Clone()
      {
        return new IvMonitorPair(this);
      }
    }


    /// <summary>
    /// IV pulse monitor pair setup.
    /// </summary>
    private class IvPulseMonitorPair : IMonitorPair
    {
      /// <summary>
      /// Gets/sets a pulsed I-monitor setup.
      /// </summary>
      private SmuIPulseMonitorSetup iMonitor;

      /// <summary>
      /// Gets/sets a pulsed V-monitor setup.
      /// </summary>
      private SmuVPulseMonitorSetup vMonitor;

      /// <summary>
      /// Initializes a new instance of the <b>IvPulseMonitorPair</b> class.
      /// </summary>
      /// <param name="iMonitor">A pulsed I-monitor.</param>
      /// <param name="vMonitor">A pulsed V-monitor.</param>
      public IvPulseMonitorPair(SmuIPulseMonitorSetup iMonitor, SmuVPulseMonitorSetup vMonitor)
      {
        Throw.ForNullArgs(iMonitor, vMonitor);

        this.iMonitor = iMonitor;
        this.vMonitor = vMonitor;
      }

      /// <summary>
      /// Initializes a new instance of the <b>IvPulseMonitorPair</b> class.
      /// </summary>
      protected IvPulseMonitorPair(IvPulseMonitorPair x)
      {
        iMonitor = (SmuIPulseMonitorSetup)x.iMonitor.Clone();
        vMonitor = (SmuVPulseMonitorSetup)x.vMonitor.Clone();
      }

      #region IMonitorPair

      SmuMonitorSetup IMonitorPair.IMonitor
      {
        get { return iMonitor; }
      }

      SmuMonitorSetup IMonitorPair.VMonitor
      {
        get { return vMonitor; }
      }

      #endregion


      public SmuIPulseMonitorSetup IMonitor
      {
        get { return iMonitor; }

        set
        {
          Throw.ForNull(value);
          iMonitor = value;
        }
      }

      public SmuVPulseMonitorSetup VMonitor
      {
        get { return vMonitor; }

        set
        {
          Throw.ForNull(value);
          vMonitor = value;
        }
      }

      public void SetSmuDscr(SmuDescriptor smuDscr)
      {
        iMonitor.SmuDscr = smuDscr;
        vMonitor.SmuDscr = smuDscr;
      }

      public void Preset(ISetupContext context)
      {
        iMonitor.Preset(context);
        vMonitor.Preset(context);
      }

      public object Clone()
      {
        return new IvPulseMonitorPair(this);
      }
    }


    /// <summary>
    /// I/V monitor setup switch.
    /// </summary>
    [XmlType(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.SmuIvMonitorSetup")]
    public enum SetupSwitch
    {
      /// <summary>
      /// I-Monitor.
      /// </summary>
      IMonitor,

      /// <summary>
      /// V-Monitor.
      /// </summary>
      VMonitor,
    }


    /// <summary>
    /// IMonitor pair interface.
    /// </summary>
    private interface IMonitorPair
    {
      /// <summary>
      /// Gets the I-monitor setup instance.
      /// </summary>
      SmuMonitorSetup IMonitor { get; }

      /// <summary>
      /// Gets the V-monitor setup instance.
      /// </summary>
      SmuMonitorSetup VMonitor { get; }
    }
  }
}
