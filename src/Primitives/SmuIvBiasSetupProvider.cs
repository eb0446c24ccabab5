using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// Implements construction of concrete channel unit bias setups
  /// of type <see cref="SmuIvBiasSetup"/> for
  /// this family for resource specifications of type <see cref="SmuDescriptor"/>. 
  /// </summary>
  public class SmuIvBiasSetupProvider: ChannelUnitBiasSetupProvider
  {
    #region ChannelUnitBiasSetupProvider

    /// <summary>
    /// Tells whether or not a setup can be constructed for
    /// the resource specification passed as argument.
    /// </summary>
    /// <remarks>
    /// Returns true if the argument is of type
    /// <see cref="SmuDescriptor"/>.
    /// </remarks>
    /// <param name="dscr">
    /// The query result is based on the run time argument type.
    /// </param>
    public override bool Test(ResourceDescriptor dscr)
    {
      // A null argument yields false, because "is" fails on null. This matches Create, which
      // yields null for the same inputs.
      return dscr is SmuDescriptor;
    }

    #endregion // ChannelUnitBiasSetupProvider

    #region ChannelSetupProvider

    /// <summary>
    /// Creates a bias setup instance that matches
    /// the resource specification passed as argument.
    /// Yields null if <paramref name="resDscr"/>
    /// is not a <see cref="SmuDescriptor"/>.
    /// </summary>
    /// <param name="context">The context to use with the new object.</param>
    /// <param name="resDscr">
    /// Provides a reference on both, the run time type of the setup to
    /// create, and the resource to adapt to.
    /// </param>
    public override ChannelUnitBiasSetup Create(ISetupContext context,
      IResourceDescriptor resDscr)
    {
      SmuDescriptor smuDscr= resDscr as SmuDescriptor;
      // The cast makes the call below bind to the protected SmuDescriptor overload rather than
      // recurse into this one. A null or any other descriptor type yields null instead of
      // throwing.
      if (smuDscr != null)

        return this.Create(context, smuDscr);

      else return null;
    }

    #endregion // ChannelSetupProvider

    #region ChannelUnitBiasSetupProvider

    /// <summary>
    /// Creates a new <see cref="SmuIvBiasSetup"/> on the given context
    /// and resource specification; descendants may override this
    /// to provide derived setup objects.
    /// </summary>
    /// <param name="context">
    /// The context to use with the new object.
    /// </param>
    /// <param name="smuDscr">
    /// The resource specification to be stored in the new instance.
    /// </param>
    protected virtual  ChannelUnitBiasSetup Create(ISetupContext context,
      SmuDescriptor smuDscr)
    {
      // Override point for derived providers. The context and descriptor are passed through
      // unchanged.
      return new SmuIvBiasSetup(context, smuDscr);
    }

    #endregion // ChannelUnitBiasSetupProvider
  }
}
