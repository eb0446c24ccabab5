using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// This is a collection of AsHrSmu.
  /// </summary>
  public class AsHrSmuCollection : ChannelUnitCollection, IAsHrSmuCollection, IChannelUnitCollectable, System.Collections.ICollection, IEnumerable
  {
    /// <summary>
    /// Gets a channel unit (ranged check).
    /// </summary>
    /// <param name="index">Index value.</param>
    /// <returns>A channel unit.</returns>
    IAsHrSmu IAsHrSmuCollection.this[int index]
    {
      get { return core[index]; }
    }

    /// <summary>
    /// Gets a specified channel unit (ranged check).
    /// </summary>
    public AsHrSmu this[int index]
    {
      get { return core[index]; }
    }

    AsHrSmuCollectionCore core;

    /// <summary>
    /// Initializes an instance the <see cref="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.AsHrSmuCollection"/> class
    /// and creates a new empty core component.
    /// </summary>
    public AsHrSmuCollection()
    {
      this.core = new AsHrSmuCollectionCore();
    }

    /// <summary>
    /// Initializes an instance of the <see cref="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.AsHrSmuCollection"/> class
    /// and clones the core component given.
    /// </summary>
    /// <param name="core">Core component to be copied.</param>
    public AsHrSmuCollection(AsHrSmuCollectionCore core)
    {
      // The given core is cloned, so later adds or removes on the caller's core do not reach this
      // collection. The unit objects themselves are still shared.
      this.core = (AsHrSmuCollectionCore)Verify.NotNull(core).Clone();
    }

    /// <summary>
    /// Initializes an instance of the<see cref="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.AsHrSmuCollection"/> class
    /// by a collection given.
    /// </summary>
    /// <param name="x">Collection to be copied.</param>
    protected AsHrSmuCollection(AsHrSmuCollection x)
      : base(x)
    {
      // The base constructor copies nothing, so cloning the core here is what gives the new
      // collection its own unit list.
      this.core = (AsHrSmuCollectionCore)x.core.Clone();
    }

    #region IChannelUnitCollection members

    /// <summary>
    /// Returns an independent collection that is exactly the same as this one.
    /// </summary>
    /// <returns>Collection object in the new object.</returns>
    public override object Clone()
    {
      return (new AsHrSmuCollection(this));
    }

    /// <summary>
    /// Returns a copy of core object which has the same state as this object.
    /// </summary>
    /// <returns>Core object containing all channel unit information of the collection.</returns>
    public AsHrSmuCollectionCore ToCore()
    {
      // Callers get a separate core. Changing its contents leaves this collection unchanged.
      return (AsHrSmuCollectionCore)core.Clone();
    }

    #endregion

    #region IChannelUnitCollectable Members

    /// <summary>
    /// Converts the collection to an array.
    /// </summary>
    /// <returns>Array containing the channel unit (copies).</returns>
    ChannelUnit[] IChannelUnitCollectable.ToArray()
    {
      return (this.ToArray());
    }

    /// <summary>
    /// Convert the collection to an array.
    /// </summary>
    /// <returns>Array containing the channel unit (copies).</returns>
    public AsHrSmu[] ToArray()
    {
      return core.ToArray();
    }

    /// <summary>
    /// Returns true when supporting the module driver and registering it to the collection.
    /// </summary>
    /// <param name="slot">Module slot.</param>
    /// <param name="untQR">Unit descriptor.</param>
    /// <returns>True if the collection should be collected.</returns>
    public bool Collect(ModuleSlot slot, UntQR untQR)
    {
      try
      {
        // The comparison is an exact, case-sensitive string match against the text
        // AsHrSmu.GetModel returns. Any other model returns false and adds nothing.
        if (untQR.Model != "E5287A/E5288A")
        {
          return (false);
        }

        // A slot that already holds a unit is refused rather than added twice. A repeated Collect
        // for the same slot returns false and leaves the collection unchanged.
        if (this.core.IndexOf(slot) >= 0)
        {
          return (false);
        }

        this.core.Add(new AsHrSmu(slot, untQR.Revision));
        return (true);
      }
      catch (NullReferenceException)
      {
        // Any NullReferenceException raised in the body, for example from a null untQR, is
        // rethrown as ArgumentNullException. It carries no parameter name and does not keep the
        // caught exception as inner.
        throw new ArgumentNullException();
      }
    }

    /// <summary>
    /// Gets the core component.
    /// </summary>
    /// <returns>Core component</returns>
    protected override ChannelUnitCollectionCore GetCore()
    {
      // The base class reads Count, indexing, enumeration, IndexOf, RemoveAt and Clear through
      // this method. It must return the live core that Collect adds to, not a copy.
      return (this.core);
    }

    #endregion
  }

}
