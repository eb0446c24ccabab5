/*
 * An ordered, typed collection of SmuIvPulseChannelSetup items built on SetupSequence. Items are
 * created from resource descriptors using the sequence's Context, one per SMU descriptor, and
 * descriptors of any other kind produce no item. Lookup by descriptor goes through the
 * ResourceEquality predicate, which compares each setup's effective-pulse descriptor.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  public class SmuIvPulseChannelSetupSequence : SetupSequence,
    ISmuIvPulseChannelSetupSequence
  {
    public SmuIvPulseChannelSetupSequence()
    {
    }

    public SmuIvPulseChannelSetupSequence(SmuIvPulseChannelSetup[] setups)
      : base(setups)
    {
    }

    public SmuIvPulseChannelSetupSequence(SmuIvPulseChannelSetupSequence x)
      : base(x)
    {
    }

    #region Indexer

    ISmuIvPulseChannelSetup ISmuIvPulseChannelSetupSequence.this[int index]
    {
      get { return this[index]; }
    }

    public SmuIvPulseChannelSetup this[int index]
    {
      // The cast throws if the base sequence holds a setup of another type at this index.
      get { return (SmuIvPulseChannelSetup)base[index]; }
    }

    #endregion


    #region ISetup implementation

    public override object Clone()
    {
      return new SmuIvPulseChannelSetupSequence(this);
    }

    #endregion


    #region ISmuIvDualSetupSequence implementation

    public int IndexOf(ISmuIvPulseChannelSetup setup)
    {
      // An argument that is not a Setup becomes null through the as cast before the base lookup.
      return base.IndexOf(setup as Setup);
    }

    public int IndexOf(IResourceDescriptor resDscr)
    {
      return base.IndexOf(new ResourceEquality(resDscr));
    }

    public SmuIvPulseChannelSetup Insert(int index, IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      // A non-SMU descriptor yields null: nothing is inserted, and null is returned to the caller.
      var setup = Create(Context, resDscr);
      if (setup != null)
      {
        base.Insert(index, setup);
      }

      return setup;
    }

    public SmuIvPulseChannelSetup Add(IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      var setup = Create(Context, resDscr);
      if (setup != null)
      {
        base.Add(setup);
      }

      return setup;
    }

    public void AddRange(IResourceDescriptorSet resDscrs)
    {
      Throw.ForNull(resDscrs);

      // All or nothing: every setup is built first, and if any descriptor is not an SmuDescriptor
      // the method returns without adding any. With three descriptors where the second is not an
      // SMU, none of the three is added.
      var list = new SmuIvPulseChannelSetup[resDscrs.Count];
      for (int i = 0; i < list.Length; i++)
      {
        list[i] = Create(Context, resDscrs[i]);
        if (list[i] == null)
        {
          return;
        }
      }

      base.AddRange(list);
    }

    public int Move(ISmuIvPulseChannelSetup setup, int step)
    {
      return base.Move(setup as Setup, step);
    }

    public void Remove(ISmuIvPulseChannelSetup setup)
    {
      base.Remove(setup as Setup);
    }

    public new SmuIvPulseChannelSetup[] ToArray()
    {
      // The cast relies on the base returning an array of the requested element type.
      return (SmuIvPulseChannelSetup[])base.ToArray(typeof(SmuIvPulseChannelSetup));
    }

    #endregion

    #region Service

    /// <summary>
    /// Override this to create a different setup type; returning null makes Insert and Add add
    /// nothing and makes AddRange abort.
    /// </summary>
    protected virtual SmuIvPulseChannelSetup Create(ISetupContext context, IResourceDescriptor resDscr)
    {
      var smuDscr = resDscr as SmuDescriptor;
      if (smuDscr != null)
      {
        return new SmuIvPulseChannelSetup(context, smuDscr);
      }

      return null;
    }

    #endregion


    /// <summary>
    /// Is setup's resource an expected one?
    /// </summary>
    public class ResourceEquality :
      IPredicate
    {
      private readonly IResourceDescriptor key;

      public ResourceEquality(IResourceDescriptor key)
      {
        this.key = key;
      }

      public bool Test(Setup x)
      {
        var setup = x as SmuIvPulseChannelSetup;
        // Matches by Equals on ResDscr, which reads the descriptor of the setup's effective pulse;
        // items of other types never match.
        return setup != null && setup.ResDscr.Equals(key);
      }
    }
  }
}
