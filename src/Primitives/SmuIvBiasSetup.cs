using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// A container for either a <see cref="SmuIBiasSetup"/> or a <see cref="SmuVBiasSetup"/> instance
  /// to support an exclusive assignment in a given context.
  /// </summary>
  /// <remarks>
  /// Which bias configuration is in use depends on the setting of the <see cref="Effective"/> property.
  /// That may either be one of the bias configurations, <see cref="IBias"/> and <see cref="VBias"/>,
  /// or the configuration obtained from the <see cref="Bias"/> property.
  /// <para/>
  /// Configuration state related to setup information or to the source range configuration, other than
  /// the value of <see cref="Effective"/>, is specified by the subordinate controlled setups; access to this state via
  /// inherited members is redirected as appropriate.
  /// </remarks>
  [XmlRootAttribute(Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuIvBiasSetup:
    ChannelUnitBiasSetup, ISmuIvBiasSetup
  {
    #region SetupSwitch per se

    /// <summary>
    /// Possible values of the <see cref="Effective"/> property.
    /// </summary>
    [XmlTypeAttribute(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.SmuIvBiasSetup")]
    public enum SetupSwitch { IBias, VBias }

    #endregion // SetupSwitch per se

    #region Fields

    private SmuIBiasSetup iBias;
    private SmuVBiasSetup vBias;
    private SetupSwitch effective;

    private bool dependent;

    #endregion // Fields

    #region Construction, copying

    /// <summary>
    /// Creates a new instance on a null setup context and a virtual SMU descriptor,
    /// where <see cref="Effective"/> yields
    /// <see cref="SetupSwitch.IBias"/>.
    /// </summary>
    public SmuIvBiasSetup():
      this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
    {
    }

    /// <summary>
    /// Creates a new instance to which
    /// <see cref="VBias"/> and <see cref="IBias"/>
    /// provides two new separate instances of
    /// <see cref="SmuVBiasSetup"/> and
    /// <see cref="SmuIBiasSetup"/>, respectively,
    /// each constructed on the arguments given,
    /// where <see cref="Effective"/> yields
    /// <see cref="SetupSwitch.IBias"/>.
    /// </summary>
    /// <param name="context">The setup context to be used with each subordinate setup.</param>
    /// <param name="smuDscr">The initial resource to be used with each subordinate setup.</param>
    /// <exception cref="ArgumentNullException">
    /// The argument is null.
    /// </exception>
    public SmuIvBiasSetup(ISetupContext context, SmuDescriptor smuDscr):
      base(context)
    {
      Verify.NotNull(smuDscr);
      
      // Both subordinates receive the same descriptor instance, so SmuDscr reads the same
      // whichever one is effective.
      this.iBias= new SmuIBiasSetup(context, smuDscr);
      this.vBias= new SmuVBiasSetup(context, smuDscr);
      this.effective= SetupSwitch.IBias;

      this.dependent= false;
    }

    /// <summary>
    /// Creates a new instance to which
    /// <see cref="VBias"/> and <see cref="IBias"/>
    /// provides the given instances, respectively,
    /// each preset with the context and associated with the argument resource
    /// specification, where <see cref="Effective"/> yields
    /// <see cref="SetupSwitch.IBias"/>.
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
    /// <param name="iBias">The current bias configuration to be adopted.</param>
    /// <param name="vBias">The voltage bias configuration to be adopted.</param>
    /// <exception cref="ArgumentNullException">
    /// Any argument is null
    /// </exception>
    protected SmuIvBiasSetup(ISetupContext context,
      SmuDescriptor smuDscr, SmuIBiasSetup iBias, SmuVBiasSetup vBias):
      base(context)
    {
      // The argument subordinates are adopted by reference, not cloned. Each is then preset with
      // context and has its descriptor replaced by smuDscr.
      Throw.ForNullArgs(smuDscr, iBias, vBias);

      (this.iBias= iBias).Preset(context);
      this.iBias.SmuDscr= smuDscr;
      (this.vBias= vBias).Preset(context);
      this.vBias.SmuDscr= smuDscr;

      this.effective= SetupSwitch.IBias;

      this.dependent= false;
    }

    /// <summary>
    /// Creates a copy of the argument instance
    /// containing copies of its subordinate
    /// controlled objects.
    /// </summary>
    /// <param name="x">The instance to be copied.</param>
    protected SmuIvBiasSetup(SmuIvBiasSetup x):
      base(x)
    {
      // The subordinates are cloned so that copy and source can be changed independently.
      // effective and dependent are plain values and are copied directly.
      this.iBias= (SmuIBiasSetup) x.iBias.Clone();
      this.vBias= (SmuVBiasSetup) x.vBias.Clone();
      this.effective= x.effective;

      this.dependent= x.dependent;
    }

    #endregion // Construction, copying

    #region Attributes

    /// <summary>
    /// Tells whether this mediator's configuration
    /// is dependent on another object's configuration,
    /// in which case <see cref="WrapUp()"/> does not
    /// take effect. The initial value is false.
    /// </summary>
    public override bool Dependent
    {
      // Besides WrapUp, this flag also feeds Mutable.
      get {return this.dependent;}
      set {this.dependent= value;}
    }

    /// <summary>
    /// Tells whether this object has configuration
    /// that can be modified; an object is mutable,
    /// unless <see cref="Dependent"/> or <see cref="InCommonMode"/>.
    /// </summary>
    public override bool Mutable
    {
      // Because this reads InCommonMode, switching Effective to a VBias whose common-mode flag is
      // set makes the object immutable without any change to dependent.
      get {return !this.dependent && !this.InCommonMode;}
    }

    /// <summary>
    /// Return the descriptor of the SMU providing the current bias.
    /// The <see cref="ISmuBiasSetup.SmuDscr"/> implementation of
    /// the effective setup object specifies the value.
    /// </summary>
    [XmlIgnore()]
    ISmuDescriptor ISmuIvBiasSetup.SmuDscr
    {
      get {return this.GetEffectiveBias().SmuDscr;}
    }

    /// <summary>
    /// Return the name of this instrument's bias setup for
    /// current biasing, as it is specified with the effective
    /// setup object.
    /// </summary>
    [XmlIgnore()]
    public string IName
    {
      get {return this.GetEffectiveBias().IName;}
    }

    /// <summary>
    /// Return the name of this instrument's setup for
    /// voltage biasing, as it is specified with the effective
    /// setup object.
    /// </summary>
    [XmlIgnore()]
    public string VName
    {
      get {return this.GetEffectiveBias().VName;}
    }

    /// <summary>
    /// Specifies the descriptor of a supporting resource,
    /// such as an SMU, to be used in the course of
    /// biasing the object of a task.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The value is assigned to the descriptors of
    /// the subordinate objects <see cref="VBias"/> and
    /// <see cref="IBias"/>.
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
      // The getter reads only the effective subordinate, while the setter writes both.
      // Subordinates replaced through IBiasIO or VBiasIO can carry a different descriptor until
      // this setter runs again.
      get {return this.GetEffectiveBias().SmuDscr;}
      set
      {
        Throw.ForNull(value);

        this.iBias.SmuDscr= value;
        this.vBias.SmuDscr= value;
      }
    }

    /// <summary>
    /// Specifies the SMU operation mode descriptor of biasing.
    /// Reading yields the source mode of the effective setup object.
    /// Setting selects <see cref="IBias"/> as effective if the value equals
    /// its source mode, and <see cref="VBias"/> otherwise.
    /// </summary>
    [XmlIgnore()]
    public IDescriptor SourceMode
    {
      get {return this.GetEffectiveBias().SourceMode;}
      set {this.SetEffectiveBias(value);}
    }

    /// <summary>
    ///  Gets the set of operation modes being available with
    /// any instance.
    /// </summary>
    [XmlIgnore()]
    public IDescriptorSet SourceModes
    {
      get {return SmuOpModes.SourceModes;}
    }

    /// <summary>
    /// Gets the subordinate object selected by the <see cref="Effective"/> property.
    /// </summary>
    [XmlIgnore()]
    ISmuBiasSetup ISmuIvBiasSetup.Bias
    {
      get {return this.GetEffectiveBias();}
    }

    /// <summary>
    /// Accesses the subordinate object selected by <see cref="Effective"/>
    /// or, in a set operation, makes the argument effective, which must
    /// be either <see cref="IBias"/> or <see cref="VBias"/>.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// The assigned value is neither of the subordinate objects.
    /// </exception>
    [XmlIgnore()]
    public SmuBiasSetup Bias
    {
      get {return this.GetEffectiveBias();}
      set {this.SetEffectiveBias(value);}
    }

    /// <summary>
    /// Tells which subordinate object controls instrument output,
    /// either <see cref="IBias"/> or <see cref="VBias"/>.
    /// </summary>
    public SetupSwitch Effective
    {
      get {return this.effective;}
      // Any SetupSwitch value is stored unchecked. An out-of-range value makes every forwarding
      // member throw through GetEffectiveBias.
      set {this.effective= value;}
    }

    /// <summary>
    /// Gets the subordinate object providing current
    /// biasing.
    /// </summary>
    [XmlIgnore()]
    ISmuIBiasSetup ISmuIvBiasSetup.IBias
    {
      get {return this.iBias;}
    }

    /// <summary>
    /// Gets the subordinate object providing current
    /// biasing.
    /// </summary>
    [XmlIgnore()]
    public SmuIBiasSetup IBias
    {
      get {return this.iBias;}
    }

    /// <summary>
    /// Accesses the subordinate current biasing
    /// object <see cref="IBias"/> or, in a set operation,
    /// replaces it with a clone of the argument.
    /// </summary>
    /// <seealso cref="IBias"/>
    public virtual SmuIBiasSetup IBiasIO
    {
      get {return this.iBias;}
      // The stored object is a clone. Later changes to the passed instance do not reach this
      // setup, and assigning that instance to Bias throws. Effective is not changed here.
      set {this.iBias= (SmuIBiasSetup) Verify.NotNull(value).Clone();}
    }

    /// <summary>
    /// Gets the subordinate object providing voltage
    /// biasing.
    /// </summary>
    [XmlIgnore()]
    ISmuVBiasSetup ISmuIvBiasSetup.VBias
    {
      get {return this.vBias;}
    }

    /// <summary>
    /// Gets the subordinate object providing voltage
    /// biasing.
    /// </summary>
    [XmlIgnore()]
    public SmuVBiasSetup VBias
    {
      get {return this.vBias;}
    }

    /// <summary>
    /// Accesses the subordinate voltage biasing
    /// object <see cref="VBias"/> or, in a set operation,
    /// replaces it with a clone of the argument.
    /// </summary>
    /// <seealso cref="VBias"/>
    public virtual SmuVBiasSetup VBiasIO
    {
      get {return this.vBias;}
      // Same as IBiasIO: a clone is stored, so the argument itself is never one of the
      // subordinates.
      set {this.vBias= (SmuVBiasSetup) Verify.NotNull(value).Clone();}
    }

    /// <summary>
    /// Specifies whether this object operates in common mode, which
    /// is the case if <see cref="VBias"/> is effective and in common mode.
    /// Setting to true makes <see cref="VBias"/> effective and sets it
    /// to common mode; setting to false clears common mode on
    /// <see cref="VBias"/> if it is effective.
    /// </summary>
    public bool InCommonMode
    {
      // Common mode is reported only while VBias is effective. VBias may keep its own flag set
      // while IBias is effective, and this getter then yields false.
      get {return this.effective == SetupSwitch.VBias && this.vBias.InCommonMode;}
      set
      {
        // Setting true also switches Effective to VBias. Setting false never changes Effective,
        // and it leaves VBias's flag untouched when IBias is effective.
        if (value)
        {
          this.effective= SetupSwitch.VBias;
          this.vBias.InCommonMode= true;
        }
        else if (this.effective == SetupSwitch.VBias)

          this.vBias.InCommonMode= false;
      }
    }

    #endregion // Attributes

    #region Operations

    /// <summary>
    /// Clears <see cref="SmuBiasSetup.Pulsed"/> and
    /// <see cref="SmuBiasSetup.MultiChannelPulsed"/> on the subordinate objects.
    /// </summary>
    public void ClearPulsed()
    {
      // Each flag is written only when it is currently true, so a subordinate whose flags are
      // already clear sees no setter call.
      if (this.iBias.Pulsed) this.iBias.Pulsed= false;
      if (this.vBias.Pulsed) this.vBias.Pulsed= false;

      if (this.iBias.MultiChannelPulsed) this.iBias.MultiChannelPulsed= false;
      if (this.vBias.MultiChannelPulsed) this.vBias.MultiChannelPulsed= false;
    }

    /// <summary>
    /// Sets masking compliance side on the subordiante objects.
    /// </summary>
    public void MaskComplianceSide()
    {
      // Both subordinates are set so that the masking holds whichever one becomes effective later.
      this.iBias.MaskingComplianceSide= true;
      this.vBias.MaskingComplianceSide= true;
    }

    /// <summary>
    /// Clears masking compliance side on the subordiante objects.
    /// </summary>
    public void UnmaskComplianceSide()
    {
      this.iBias.MaskingComplianceSide= false;
      this.vBias.MaskingComplianceSide= false;
    }

    /// <summary>
    /// Confines the source range of the subordinate object
    /// selected by <see cref="Effective"/>.
    /// </summary>
    public override void ConfineSourceRange()
    {
      // Only the effective subordinate's range is confined. The other keeps its range until it is
      // selected and confined itself.
      this.GetEffectiveBias().ConfineSourceRange();
    }

    /// <summary>
    /// Collects the data object definitions that this object's setup action yields
    /// in the argument collection.
    /// Forwards the call to the <see cref="SmuBiasSetup.CollectData"/> implementation
    /// of the selected subordinate object.
    /// </summary>
    public override void CollectData(DatumDescriptorSet collection)
    {
      // Only the effective subordinate contributes definitions. The other one's data are not
      // collected.
      this.GetEffectiveBias().CollectData(collection);
    }

    /// <summary>
    /// Selects those data objects from the argument set
    /// that this object's configuration produces, yielding a data generator.
    /// Forwards the call to the
    /// <see cref="SmuBiasSetup.SelectDatum"/> implementation
    /// of the selected subordinate object.
    /// </summary>
    public override Spa.Primitives.ChannelDataGenerator SelectDatum(DatumDescriptorSet selection)
    {
      return this.GetEffectiveBias().SelectDatum(selection);
    }

    /// <summary>
    /// Passes the argument query to both
    /// of the subordinate objects.
    /// </summary>
    public void SetStepIndexQuery(Spa.Primitives.ChannelDataGenerator.IndexQuery query)
    {
      // Both subordinates receive the query so that either can become effective later without
      // passing it again.
      this.iBias.SetStepIndexQuery(query);
      this.vBias.SetStepIndexQuery(query);
    }

    #endregion // Operations

    #region Inherited operations

    /// <summary>
    /// Sets this bias setup's configuration values to
    /// context-reasonable defaults.
    /// </summary>
    /// <param name="context">The setup context in use.</param>
    /// <remarks>
    /// This implementation also presets both
    /// subordinate objects.
    /// </remarks>
    public override void Preset(ISetupContext context)

    {
      // The subordinates are preset from this.Context, which is read after base.Preset has run.
      base.Preset(context);
      this.Preset();
    }

    #endregion // Inherited operations

    #region Restricted operations

    /// <summary>
    /// Checks the agreement between this signals setup's configuration
    /// and its setup context.
    /// </summary>
    /// <remarks>
    /// This implementation passes the call to the
    /// subordinate object selected by <see cref="Effective"/>.
    /// </remarks>
    public override void Inspect()
    {
      // Only the effective subordinate is checked, so a mismatch in the other one goes unnoticed
      // until it is selected.
      this.GetEffectiveBias().Inspect();
    }

    /// <summary>
    /// Presets the subordinate object selected by <see cref="Effective"/>
    /// with this object's context and performs its setup.
    /// </summary>
    public override void SetUp()
    {
      // Only the effective subordinate is preset with this object's current Context before it
      // runs. The other subordinate is left as it is.
      Primitives.SmuBiasSetup x= this.GetEffectiveBias();
      x.Preset(this.Context);
      x.SetUp();
    }

    /// <summary>
    /// Presets the subordinate object selected by <see cref="Effective"/>
    /// with this object's context and performs its setup.
    /// </summary>
    /// <param name="outputOrder">Current position in the sequence of
    /// outputs.</param>
    /// <returns>The position yielded by the subordinate object.</returns>
    public int SetUp(int outputOrder)
    {
      Primitives.SmuBiasSetup x= this.GetEffectiveBias();
      x.Preset(this.Context);
      return x.SetUp(outputOrder);
    }

    /// <summary>
    /// Issues the final bias instruction, unless <see cref="Dependent"/>.
    /// </summary>
    public override void WrapUp()
    {
      // Only the wrap-up steps honour dependent. SetUp runs regardless of it.
      if (!this.dependent)
      {
        Primitives.SmuBiasSetup x= this.GetEffectiveBias();
        x.Preset(this.Context);
        x.WrapUp();
      }
    }

    /// <summary>
    /// Issues the final bias instruction, unless <see cref="Dependent"/>
    /// (reverse effect to <see cref="SetUp(int)"/>).
    /// </summary>
    /// <param name="outputOrder">Current position in the sequence of
    /// outputs.</param>
    public int WrapUp(int outputOrder)
    {
      // When Dependent is set, outputOrder is returned unchanged, so a caller chaining positions
      // continues as if this setup issued nothing.
      if (!this.dependent)
      {
        Primitives.SmuBiasSetup x= this.GetEffectiveBias();
        x.Preset(this.Context);
        outputOrder= x.WrapUp(outputOrder);
      }
      return outputOrder;
    }

    /// <summary>
    /// Creates a copy of this instance
    /// containing copies of this object's subordinate
    /// controlled objects.
    /// </summary>
    public override object Clone()
    {
      return new SmuIvBiasSetup(this);
    }

    #endregion // Restricted operations

    #region Auxiliary

    /// <summary>
    /// Yields the channel unit in use.
    /// </summary>
    /// <remarks>
    /// This implementation yields the value
    /// of <see cref="SmuBiasSetup.Smu"/> of
    /// the object selected by
    /// <see cref="Effective"/>.
    /// </remarks>
    protected override ChannelUnit GetChannelUnit()
    {
      return this.GetEffectiveBias().Smu;
    }

    /// <summary>
    /// Specifies the resource that the channel unit to be adapted,
    /// refers to.
    /// </summary>
    /// <remarks>
    /// This implementation yields the value
    /// of <see cref="SmuBiasSetup.SmuDscr"/> of
    /// the object selected via <see cref="Effective"/>.
    /// </remarks>
    protected override ResourceDescriptor GetResDscr()
    {
      return this.GetEffectiveBias().SmuDscr;
    }

    /// <summary>
    /// Specifies the resource that the channel unit to be adapted,
    /// refers to.
    /// </summary>
    /// <remarks>
    /// This implementation assigns the argument value
    /// to <see cref="SmuDscr"/>
    /// after checking it.
    /// </remarks>
    /// <exception cref="ArgumentException">
    /// The argument is not an instance of
    /// <see cref="SmuDescriptor"/>.
    /// </exception>
    protected override void SetResDscr(ResourceDescriptor value)
    {
      Throw.ForNull(value);

      // Only SmuDescriptor is accepted. Any other ResourceDescriptor type throws
      // ArgumentException, and null was already rejected above.
      SmuDescriptor smuDscr= value as SmuDescriptor;
      if (smuDscr == null)

        throw new ArgumentException();

      // Assigning through SmuDscr updates both subordinates, not just the effective one.
      this.SmuDscr= smuDscr;
    }

    private void Preset()
    {
      this.iBias.Preset(this.Context);
      this.vBias.Preset(this.Context);
    }

    /// <summary>
    /// Every member that forwards to "the effective setup" resolves it here on each call, so
    /// switching Effective redirects them all at once. The default branch is reached only when
    /// effective holds a value outside SetupSwitch, such as one cast from an integer, and it throws
    /// InvalidOperationException.
    /// </summary>
    private Primitives.SmuBiasSetup GetEffectiveBias()
    {
      switch (this.effective)
      {
        case SetupSwitch.VBias: return this.vBias;
        case SetupSwitch.IBias: return this.iBias;

        default: throw new InvalidOperationException();
      }
    }

    private void SetEffectiveBias(ISmuBiasSetup x)
    {
      // Selection compares identity, not equality. A clone of IBias or VBias, or any other setup,
      // throws ArgumentException, so Bias only accepts the two instances held by this object.
      if (object.ReferenceEquals(x, this.vBias))

        this.effective= SetupSwitch.VBias;

      else if (object.ReferenceEquals(x, this.iBias))

        this.effective= SetupSwitch.IBias;

      else throw new ArgumentException();
    }

    private void SetEffectiveBias(IDescriptor sourceMode)
    {
      // Anything that does not equal the IBias source mode selects VBias, including a descriptor
      // from an unrelated set. No value is rejected here.
      if (this.iBias.SourceMode.Equals(sourceMode))

        this.effective= SetupSwitch.IBias;

      else this.effective= SetupSwitch.VBias;
    }

    #region Fallback

    static private void Fallback(SmuIvBiasSetup sender, EventArgs e) {}

    #endregion // Fallback

    #endregion // Auxiliary
  }
}
