using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

  using DataModels;
  using ServiceInterface;
  using Spa.Primitives.ServiceInterface;

  /// <summary>
  /// SMU pulse voltage setup
  /// </summary>
  [XmlRoot("SmuVPulseSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuVPulseSetup: SmuPulseSetup, ISmuVPulseSetup {

    //-.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.--.-.-.-.-
    #region member variables
    ISmuVPulseIntrinsic vPulse;
    #endregion

    /// <summary>
    /// Constructs object with default values
    /// </summary>
    public SmuVPulseSetup(): this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
    }

    /// <summary>
    /// Constructs object
    /// </summary>
    /// <param name="context">reference of execution context</param>
    /// <param name="smuDscr">SMU descriptor</param>
    public SmuVPulseSetup(ISetupContext context, SmuDescriptor smuDscr): base(context, smuDscr) {
      // Indirect
      this.vPulse = null;
    }

    /// <summary>
    /// Constructs object from specified object
    /// </summary>
    /// <param name="x">object to be copied</param>
    protected SmuVPulseSetup(SmuVPulseSetup x): base(x) {
      // Indirect
      this.vPulse = null;
    }

    /// <summary>
    /// Typical pulse baslines supported by module
    /// </summary>
    [XmlIgnore]
    public override IQualifiedDouble[] PulseBases {
      // The typical bases come from the module traits, not from the associated intrinsic.
      get { return GetSmu().Traits.GetTypicalVPulseBases(); }
    }

    #region implements ICloneable

    /// <summary>
    /// Creates a clone
    /// </summary>
    /// <returns>cloned object</returns>
    public override object Clone() {
      // The copy constructor leaves vPulse null, so a clone must be associated again before it
      // reads or writes a pulse base.
      return new SmuVPulseSetup(this);
    }
    #endregion

    /// <summary>
    /// Associates with host pulse voltage intrinsic
    /// </summary>
    /// <param name="vPulse">host object</param>
    public void Associate(ISmuVPulseIntrinsic vPulse) {
      Throw.ForNull(vPulse);
      // The intrinsic is held by reference, so pulse base reads and writes go straight to it.
      this.vPulse = vPulse;
      // Association also enables the setup.
      this.enabled = true;
    }

    #region overrides SmuPulseSetup

    /// <summary>
    /// Gets a pulse base source value with qualifier
    /// </summary>
    /// <returns>original object</returns>
    protected override IQualifiedDouble GetPulseBase() {
      if (this.vPulse != null) return this.vPulse.PulseBase;
      // Without an association, a 0.0 value is returned.
      return SetupIntrinsic.CreateQualifiedDouble(0.0, 0.0, false);
    }

    /// <summary>
    /// Sets the specified pulse base source value with qualifier
    /// </summary>
    /// <param name="value">new value for the evaluation</param>
    protected override void SetPulseBase(IQualifiedDouble value) {
      // Without an association, the value is dropped silently.
      if (this.vPulse != null) this.vPulse.PulseBase = value;
    }
    #endregion
  }
}
