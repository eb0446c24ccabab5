using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// A container for either a <see cref="SmuIListSweepSetup"/>
  /// or a <see cref="SmuVListSweepSetup"/> instance to support exclusive
  /// assignment in a given context.
  /// <para/>
  /// Which sweep configuration is in use depends on the setting
  /// of the <see cref="Effective"/> property. That may either be one of
  /// the sweep configurations, <see cref="ISweep"/> and <see cref="VSweep"/>,
  /// or the configuration obtained from the <see cref="Sweep"/> property.
  /// <para/>
  /// Configuration state related to setup information or to the output list configuration, other than
  /// the value of <see cref="Effective"/>, is specified by the subordinate controlled setups; access to this state via
  /// inherited members is redirected as appropriate.
  /// </summary>
  [XmlRootAttribute(Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuIvListSweepSetup:
    Setup, ISmuIvListSweepSetup

  {
    /// <summary>
    /// Both subordinates exist from construction on and are assigned only in the constructors. Only
    /// the one chosen by effective is active at a time.
    /// </summary>
    private SmuIListSweepSetup iSweep;
    private SmuVListSweepSetup vSweep;

    /// <summary>
    /// Selects which object is visible, where the value reflects an object type according
    /// to use for setup.
    /// </summary>
    public enum SetupSwitch
    {
      /// <summary>
      /// Selects an instance of <see cref="SmuIListSweepSetup"/> as effective object.
      /// </summary>
      ISweep,

      /// <summary>
      /// Selects an instance of <see cref="SmuVListSweepSetup"/> as effective object.
      /// </summary>
      VSweep
    }

    /// <summary>
    /// Starts as ISweep in every constructor except the copy constructor, which takes the source's
    /// value.
    /// </summary>
    private SetupSwitch effective;

    /// <summary>
    /// Creates a new instance as specified by the argument list to which
    /// <see cref="ISweep"/> and <see cref="VSweep"/>
    /// provides two new separate instances of
    /// <see cref="SmuIListSweepSetup"/> and
    /// <see cref="SmuVListSweepSetup"/>, respectively,
    /// each constructed on the arguments given,
    /// where <see cref="Effective"/> yields
    /// <see cref="SetupSwitch.ISweep"/>.
    /// </summary>
    /// <param name="context">The setup context to be used with each subordinate setup.</param>
    /// <param name="smuDscr">The initial resource to be used with each subordinate setup.</param>
    /// <exception cref="ArgumentNullException">
    /// The argument is null.
    /// </exception>
    public SmuIvListSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context)
    {
      // The descriptor is checked before either subordinate is built, so a null never reaches
      // them.
      Verify.NotNull(smuDscr);

      // Two independent instances on the same context and descriptor, so both start out describing
      // the same resource.
      this.iSweep = new SmuIListSweepSetup(context, smuDscr);
      this.vSweep = new SmuVListSweepSetup(context, smuDscr);
      this.effective = SetupSwitch.ISweep;
    }

    /// <summary>
    /// Creates a new instance to which
    /// <see cref="ISweep"/> and <see cref="VSweep"/>
    /// provides the given instances, respectively,
    /// each preset with the context and associated with the argument resource specification,
    /// where <see cref="Effective"/>
    /// yields <see cref="SetupSwitch.ISweep"/>.
    /// </summary>
    /// <param name="context">
    /// The setup context to be associated with setup mediator
    /// instance under construction.
    /// </param>
    /// <param name="smuDscr">
    /// The initial resource specification to be used with each
    /// argument; it defines the <see cref="SmuDscr"/> property
    /// of either argument instance.
    /// </param>
    /// <param name="iSweep">The current sweep configuration to be adopted.</param>
    /// <param name="vSweep">The voltage sweep configuration to be adopted.</param>
    /// <exception cref="ArgumentNullException">
    /// Any argument is null
    /// </exception>
    protected SmuIvListSweepSetup(ISetupContext context,
      SmuDescriptor smuDscr, SmuIListSweepSetup iSweep, SmuVListSweepSetup vSweep)
      : base(context)
    {
      // All three are checked before any field is assigned.
      Throw.ForNullArgs(smuDscr, iSweep, vSweep);

      (this.iSweep = iSweep).Preset(context);
      // Assigned after Preset, so the descriptor passed in is what the subordinate holds
      // afterwards. The same applies to vSweep below.
      this.iSweep.SmuDscr = smuDscr;
      (this.vSweep = vSweep).Preset(context);
      this.vSweep.SmuDscr = smuDscr;

      this.effective = SetupSwitch.ISweep;
    }

    /// <summary>
    /// Creates a copy of the argument instance
    /// containing copies of its subordinate
    /// controlled objects.
    /// </summary>
    /// <param name="x">The instance to be copied.</param>
    protected SmuIvListSweepSetup(SmuIvListSweepSetup x)
      : base(x)
    {
      // The subordinates are cloned rather than shared, so changing the copy leaves the source
      // untouched. SetEffectiveSweep compares by reference, so the copy selects among its own
      // subordinates.
      this.iSweep = (SmuIListSweepSetup)x.iSweep.Clone();
      this.vSweep = (SmuVListSweepSetup)x.vSweep.Clone();
      // The copy keeps the source's selection instead of resetting to ISweep.
      this.effective = x.effective;
    }

    #region Attributes

    /// <summary>
    /// Specifies the descriptor of a supporting resource,
    /// such as an SMU, to be used in the course of
    /// biasing the object of a task.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The value is assigned to the descriptors of
    /// the subordinate objects <see cref="VSweep"/> and
    /// <see cref="ISweep"/>.
    /// </para>
    /// <para>
    /// Reading the property value yields the value
    /// of the counterpart in the subordinate setup object
    /// selected as specified with the <see cref="Effective"/>
    /// property.
    /// </para>
    /// </remarks>
    [XmlIgnore()]
    public SmuDescriptor SmuDscr
    {
      // Only the effective subordinate is read, while the setter writes both, so switching
      // Effective after an assignment yields the same descriptor.
      get { return this.GetEffectiveSweep().SmuDscr; }
      set
      {
        // Null is rejected before either subordinate is changed, so a failed set never leaves them
        // holding different values.
        Throw.ForNull(value);

        this.iSweep.SmuDscr = value;
        this.vSweep.SmuDscr = value;
      }
    }

    /// <summary>
    /// Specifies the descriptor of a supporting resource,
    /// such as an SMU, to be used in the course of
    /// biasing the object of a task.
    /// </summary>
    /// <remarks>
    /// This implementation reads the property value yielding the value
    /// of the counterpart used for performing listed output
    /// with the currently effective setup object (<see cref="Effective"/>).
    /// </remarks>
    [XmlIgnore()]
    public IResourceDescriptor ResDscr
    {
      // Same value as SmuDscr. ResourceEquality in the sequence matches elements by this property.
      get { return this.GetEffectiveSweep().SmuDscr; }
    }

    /// <summary>
    /// Gets the subordinate object selected by the <see cref="Effective"/> property.
    /// </summary>
    /// <see cref="Sweep"/>
    [XmlIgnore()]
    ISmuListSweepSetup ISmuIvListSweepSetup.Sweep
    {
      get { return this.GetEffectiveSweep(); }
    }

    /// <summary>
    /// Accesses the subordinate object selected by <see cref="Effective"/>
    /// or, in a set operation, makes the argument effective, which must
    /// be either <see cref="ISweep"/> or <see cref="VSweep"/>.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// The assigned value is neither of the subordinate objects.
    /// </exception>
    [XmlIgnore()]
    public SmuListSweepSetup Sweep
    {
      get { return this.GetEffectiveSweep(); }
      // Accepts only the very instances held in ISweep or VSweep. An equal copy or null is
      // rejected with ArgumentException.
      set { this.SetEffectiveSweep(value); }
    }

    /// <summary>
    /// Tells which subordinate object controls instrument output,
    /// either <see cref="ISweep"/> or <see cref="VSweep"/>.
    /// </summary>
    /// <see cref="ISweep"/>
    /// <see cref="VSweep"/>
    [XmlIgnore()]
    public SetupSwitch Effective
    {
      get { return this.effective; }
      // The value is not checked here. A number outside SetupSwitch is stored and makes every
      // later forwarding member throw InvalidOperationException.
      set { this.effective = value; }
    }

    /// <summary>
    /// Gets the subordinate object providing current
    /// sweep output.
    /// </summary>
    [XmlIgnore()]
    ISmuIListSweepSetup ISmuIvListSweepSetup.ISweep
    {
      get { return this.ISweep; }
    }

    /// <summary>
    /// Gets the subordinate object providing current
    /// sweeping.
    /// </summary>
    [XmlIgnore()]
    public SmuIListSweepSetup ISweep
    {
      get { return this.iSweep; }
    }

    /// <summary>
    /// Gets the subordinate object providing voltage
    /// sweep output.
    /// </summary>
    [XmlIgnore()]
    ISmuVListSweepSetup ISmuIvListSweepSetup.VSweep
    {
      get { return this.VSweep; }
    }

    /// <summary>
    /// Gets the subordinate object providing voltage
    /// sweeping.
    /// </summary>
    [XmlIgnore()]
    public SmuVListSweepSetup VSweep
    {
      get { return this.vSweep; }
    }

    /// <summary>
    /// Equivalent to <see cref="SmuListSweepSetup.PowerCompliant"/> of
    /// the object selected by <see cref="Effective"/>.
    /// </summary>
    [XmlIgnore()]
    public bool PowerCompliant
    {
      get { return this.GetEffectiveSweep().PowerCompliant; }
    }

    /// <summary>
    /// Equivalent to <see cref="SmuListSweepSetup.Count"/> of
    /// the object selected by <see cref="Effective"/>.
    /// </summary>
    [XmlIgnore()]
    public int Count
    {
      get { return this.GetEffectiveSweep().Count; }
    }

    /// <summary>
    /// Equivalent to <see cref="SmuListSweepSetup.PulseSourced"/> of
    /// the object selected by <see cref="Effective"/>.
    /// </summary>
    [XmlIgnore()]
    public bool PulseSourced
    {
      get { return this.GetEffectiveSweep().PulseSourced; }
    }

    #endregion // Attributes

    #region Restricted operations

    /// <summary>
    /// Creates a copy of this instance
    /// containing copies of this object's subordinate
    /// controlled objects.
    /// </summary>
    public override object Clone()
    {
      return new SmuIvListSweepSetup(this);
    }

    #endregion // Restricted operations

    #region Operations

    /// <summary>
    /// Checks the agreement between this signals setup's configuration
    /// and its setup context.
    /// </summary>
    /// <remarks>
    /// This implementation passes the call to the
    /// subordinate object selected by <see cref="Effective"/>.
    /// </remarks>
    public void Inspect()
    {
      this.GetEffectiveSweep().Inspect();
    }

    /// <summary>
    /// Confines the source range of the subordinate object
    /// selected by <see cref="Effective"/>.
    /// </summary>
    public void ConfineSourceRange()
    {
      this.GetEffectiveSweep().ConfineSourceRange();
    }

    /// <summary>
    /// Adds to the argument collection the data object definitions of the
    /// sourced quantity and of the compliance quantity, as defined by
    /// the object selected by <see cref="Effective"/>.
    /// </summary>
    /// <exception cref="DuplicateDataNameException">
    /// The collection already contains a datum of the same name.
    /// </exception>
    public void CollectData(DatumDescriptorSet collection)
    {
      // Which quantity is sourced and which is the compliance depends on Effective. A current
      // sweep sources current and limits voltage; a voltage sweep does the reverse.
      DatumDescriptor ssDef= this.CreateSsDatum();
      // The sourced datum is added before the compliance datum is checked. A duplicate compliance
      // name therefore throws with the sourced datum already in the collection.
      if (collection.IndexOf(ssDef) >= 0) throw new DuplicateDataNameException(ssDef.Name);
      collection.Add(ssDef);

      DatumDescriptor cssDef= this.CreateCsDatum();
      if (collection.IndexOf(cssDef) >= 0) throw new DuplicateDataNameException(cssDef.Name);
      collection.Add(cssDef);
    }

    /// <summary>
    /// Selects those data objects from the argument set
    /// that this object's configuration produces, yielding a data generator.
    /// Forwards the call to the <see cref="SmuListSweepSetup.SelectDatum"/> implementation
    /// of the selected subordinate object.
    /// </summary>
    public Spa.Primitives.ChannelDataGenerator SelectDatum(DatumDescriptorSet selection,
      int sampleCountPerStep)
    {
      return this.GetEffectiveSweep().SelectDatum(selection, sampleCountPerStep);
    }

    #endregion // Operations

    #region Inherited operations

    /// <summary>
    /// Sets this object's configuration values to
    /// context-reasonable defaults.
    /// </summary>
    /// <param name="context">The setup context in use.</param>
    /// <remarks>
    /// This implementation also presets both
    /// subordinate objects.
    /// </remarks>
    public override void Preset(ISetupContext context)

    {
      // After the base call, the subordinates are preset with this.Context, not with the argument.
      base.Preset(context);
      this.Preset();
    }

    #endregion // Inherited operations

    #region Restricted operations

    /// <summary>
    /// Performs the setup of the
    /// subordinate setup selected by <see cref="Effective"/>.
    /// </summary>
    public override void SetUp()
    {
      // Only the effective subordinate is set up; the other is not touched by this call.
      this.GetEffectiveSweep().SetUp();
    }

    /// <summary>
    /// Yields the command corresponding to list output setup
    /// with index (position in list) argument <paramref name="outputIndex"/>.
    /// Forwards the call to the
    /// subordinate setup selected by <see cref="Effective"/>.
    /// </summary>
    /// <param name="outputIndex">Index position of the step to set up.</param>
    /// <seealso cref="Step(int,int)"/>
    public Intrinsics.ICommand Step(int outputIndex)
    {
      // Sweep resolves through GetEffectiveSweep, the same as the other forwarding members.
      return Sweep.Step(outputIndex);
    }

    /// <summary>
    /// Yields the command corresponding to list output setup
    /// with index (position in list) argument <paramref name="outputIndex"/>.
    /// Forwards the call to the
    /// subordinate setup selected by <see cref="Effective"/>.
    /// </summary>
    /// <param name="outputIndex">Index position of the step to set up.</param>
    /// <param name="outputOrder">Position in the sequence of outputs.</param>
    /// <seealso cref="Step(int)"/>
    public Intrinsics.ICommand Step(int outputIndex, int outputOrder)
    {
      return Sweep.Step(outputIndex, outputOrder);
    }

    #endregion // Restricted operations

    #region Auxiliary

    private void Preset()
    {
      this.iSweep.Preset(this.Context);
      this.vSweep.Preset(this.Context);
    }


    /// <summary>
    /// Every forwarding member goes through here, so an out-of-range effective fails at once
    /// instead of falling back to a default.
    /// </summary>
    private SmuListSweepSetup GetEffectiveSweep()
    {
      switch (this.effective)
      {
        case SetupSwitch.VSweep: return this.vSweep;
        case SetupSwitch.ISweep: return this.iSweep;

        default: throw new InvalidOperationException();
      }
    }

    private void SetEffectiveSweep(SmuListSweepSetup x)
    {
      // Identity, not Equals, decides. vSweep is tested first.
      if (object.ReferenceEquals(x, this.vSweep))

        this.effective = SetupSwitch.VSweep;

      else if (object.ReferenceEquals(x, this.iSweep))

        this.effective = SetupSwitch.ISweep;

      else throw new ArgumentException();
    }

    private DatumDescriptor CreateSsDatum()
    {
      switch (this.effective)
      {
        case SetupSwitch.ISweep: return this.CreateIsDatum();
        case SetupSwitch.VSweep: return this.CreateVsDatum();

        default: throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// The compliance datum is the quantity the effective sweep limits: voltage for a current
    /// sweep, current for a voltage sweep.
    /// </summary>
    private DatumDescriptor CreateCsDatum()
    {
      switch (this.effective)
      {
        // The name comes from the voltage subordinate, but the bound comes from the current
        // subordinate's compliance, since that compliance limits voltage.
        case SetupSwitch.ISweep: return this.CreateVcDatum();
        case SetupSwitch.VSweep: return this.CreateIcDatum();

        default: throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// The range follows the listed source values.
    /// </summary>
    private DatumDescriptor CreateIsDatum()
    {
      return new DatumDescriptor(
        this.iSweep.DatumName,
        null,
        PhysicalUnit.Current,
        SmuListSweepSetup.CreateRange(this.iSweep.Sources));
    }

    private DatumDescriptor CreateVsDatum()
    {
      return new DatumDescriptor(
        this.vSweep.DatumName,
        null,
        PhysicalUnit.Voltage,
        SmuListSweepSetup.CreateRange(this.vSweep.Sources));
    }

    private DatumDescriptor CreateIcDatum()
    {
      QualifiedDoubleRange range= new QualifiedDoubleRange();
      // Abs makes the range symmetric whatever the sign of the compliance. A voltage-sweep
      // compliance of 0.1 or -0.1 both give -0.1 to +0.1, and zero gives 0 to 0.
      double bound= Math.Abs(this.vSweep.Compliance.Value);
      range.MinValue.Value= -1.0 * bound;
      range.MaxValue.Value= +1.0 * bound;

      return new DatumDescriptor(
        this.iSweep.DatumName,
        null,
        PhysicalUnit.Current,
        range);
    }

    private DatumDescriptor CreateVcDatum()
    {
      QualifiedDoubleRange range = new QualifiedDoubleRange();
      // Same construction as CreateIcDatum. A current-sweep compliance of 2 gives -2 to +2, named
      // after the voltage subordinate's datum.
      double bound= Math.Abs(this.iSweep.Compliance.Value);
      range.MinValue.Value= -1.0 * bound;
      range.MaxValue.Value= +1.0 * bound;

      return new DatumDescriptor(
        this.vSweep.DatumName,
        null,
        PhysicalUnit.Voltage,
        range);
    }

    #endregion // Auxiliary
  }
}
