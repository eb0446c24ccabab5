using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// Specifies a sequence of <see cref="SmuIvListSweepSetup"/> objects,
  /// where for every object there is a resource specification
  /// available that the class's objects can be constructed with.
  /// </summary>
  [XmlRootAttribute(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
  public class SmuIvListSweepSetupSequence:
    SetupSequence, ISmuIvListSweepSetupSequence
  {
    #region Nested types

    /// <summary>
    /// Implements a specific predicate to check whether 
    /// a setup is in terms of a given resource specification.
    /// </summary>
    public class ResourceEquality: IPredicate
    {
      #region Fields

      /// <summary>
      /// Not checked for null here.
      /// </summary>
      readonly private IResourceDescriptor key;

      #endregion // Fields

      /// <summary>
      /// Stores the query key.
      /// </summary>
      public ResourceEquality(IResourceDescriptor key)
      {
        this.key= key;
      }

      #region IPredicate

      /// <summary>
      /// Tells whether the argument represents
      /// the query resource.
      /// </summary>
      public bool Test(Setup x)
      {
        SmuIvListSweepSetup xx= x as SmuIvListSweepSetup;

        // Elements of another Setup type never match. For the rest, the match uses the descriptor
        // of each element's effective subordinate.
        return xx != null && xx.ResDscr.Equals(this.key);
      }

      #endregion // IPredicate
    }

    #endregion // Nested types

    #region Invariants

    /// <summary>
    /// Upper bound on elements, enforced by Insert, Add and AddRange of this class.
    /// </summary>
    private const int maxCount= 10;

    #endregion // Invariants

    #region Construction

    /// <ignore/>
    public SmuIvListSweepSetupSequence() {}

    /// <ignore/>
    public SmuIvListSweepSetupSequence(SmuIvListSweepSetup[] setups):
      base(setups)
    {}

    /// <ignore/>
    public SmuIvListSweepSetupSequence(SmuIvListSweepSetupSequence x):
      base(x)
    {}

    #endregion // Construction

    #region Attributes

    /// <summary>
    /// Access the setup object at the given index position.
    /// </summary>
    [XmlIgnore()]
    ISmuIvListSweepSetup ISmuIvListSweepSetupSequence.this[int index]
    {
      get {return this[index];}
    }

    /// <summary>
    /// Access the setup object at the given index position.
    /// </summary>
    [XmlIgnore()]
    public SmuIvListSweepSetup this[int index]
    {
      // Throws InvalidCastException if the base holds an element of another type.
      get {return (SmuIvListSweepSetup) base[index];}
    }

    #endregion // Attributes

    #region Restricted operations

    /// <ignore/>
    public override object Clone()
    {
      return new SmuIvListSweepSetupSequence(this);
    }

    #endregion // Restricted operations

    #region Operations

    /// <summary>
    /// Finds the position of the first element  matching <paramref name="setup"/>
    /// and yields that position if any, or -1 if none.
    /// </summary>
    public int IndexOf(ISmuIvListSweepSetup setup)
    {
      // An implementation not derived from Setup is passed on as null.
      return this.IndexOf(setup as Setup);
    }

    /// <summary>
    /// Finds the position of the first element being in terms of
    /// <paramref name="resDscr"/> and yields that position if any,
    /// or -1 if none.
    /// </summary>
    public int IndexOf(IResourceDescriptor resDscr)
    {
      return this.IndexOf(new ResourceEquality(resDscr));
    }

    /// <summary>
    /// Inserts a new element at the given index position with configuration
    /// root in terms of <paramref name="resDscr"/>;
    /// yields the new instance, or null if no setup
    /// can be constructed from the argument, in which case nothing is inserted.
    /// </summary>
    /// <param name="index">The position at which to insert the new element.</param>
    /// <param name="resDscr">
    /// The resource specification of the setup to be constructed and inserted.
    /// </param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The sequence already holds the maximum number of elements.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The argument is null.
    /// </exception>
    public SmuIvListSweepSetup Insert(int index, IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);
      // Checked before the setup is built, so a full sequence throws even for a descriptor that
      // would yield null. With 10 elements, 10 < 11 throws; with 9, the insert proceeds.
      if (SmuIvListSweepSetupSequence.maxCount < this.Count + 1)
        
        throw new ArgumentOutOfRangeException();

      // A non-SMU descriptor yields null, which is returned without inserting and without an
      // exception.
      SmuIvListSweepSetup setup= this.Create(this.Context, resDscr);
      if (setup != null)

        base.Insert(index, setup);

      return setup;
    }

    /// <summary>
    /// Adds a new element with configuration root in terms of
    /// argument <paramref name="resDscr"/>;
    /// yields the new setup instance, or null if no setup
    /// can be constructed from the argument, in which case nothing is added.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The sequence already holds the maximum number of elements.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The argument is null.
    /// </exception>
    public SmuIvListSweepSetup Add(IResourceDescriptor resDscr)

    {
      Throw.ForNull(resDscr);
      // Same bound and order as in Insert: the count is checked before the descriptor type is
      // known.
      if (SmuIvListSweepSetupSequence.maxCount < this.Count + 1)

        throw new ArgumentOutOfRangeException();

      SmuIvListSweepSetup setup= this.Create(this.Context, resDscr);
      if(setup != null)

        base.Add(setup);

      return setup;
    }

    /// <summary>
    /// Adds elements for all the resource specifications passed
    /// in <paramref name="resDscrs"/> as argument, as done with
    /// <see cref="Add(IResourceDescriptor)"/>; nothing is added
    /// if a setup cannot be constructed for any of them.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The sequence would exceed the maximum number of elements.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The argument is null.
    /// </exception>
    public void AddRange(IResourceDescriptorSet resDscrs)
    {
      Throw.ForNull(resDscrs);
      // Early check on the argument alone, before any setup is built. The current count is added
      // in the check further down.
      if (SmuIvListSweepSetupSequence.maxCount < resDscrs.Count)

        throw new ArgumentOutOfRangeException();

      SmuIvListSweepSetup[] setups= new SmuIvListSweepSetup[resDscrs.Count];
      for (int i = 0; i < setups.Length; i++)
      {
        // A null or non-SMU entry ends the call silently. Setups already built are dropped and
        // nothing is added.
        setups[i]= this.Create(this.Context, resDscrs[i]); 
        if (setups[i] == null) return;
      }

      // Full check once all setups exist. With 7 elements and 4 descriptors, 10 < 11 throws and
      // nothing is added.
      if (SmuIvListSweepSetupSequence.maxCount < setups.Length + this.Count)

        throw new ArgumentOutOfRangeException();

      this.AddRange(setups);
    }
    
    /// <summary>
    /// Moves the element matching the first operand by a relative index distance,
    /// which may be negative,
    /// and returns the new position.
    /// </summary>
    public int Move(ISmuIvListSweepSetup setup, int step)

    {
      return base.Move(setup as Setup, step);
    }

    /// <summary>
    /// Removes the first element from the list to match the operand.
    /// </summary>
    public void Remove(ISmuIvListSweepSetup setup)
    {
      base.Remove(setup as Setup);
    }

    /// <summary>
    /// Yields an array representation.
    /// </summary>
    public SmuIvListSweepSetup[] ToArray()

    {
      return (SmuIvListSweepSetup[]) this.ToArray(typeof(SmuIvListSweepSetup));
    }

    #endregion // Operations

    #region Auxiliary

    /// <summary>
    /// Creates a new <see cref="SmuIvListSweepSetup"/>
    /// in the given context
    /// for the argument descriptor, or yields null if the
    /// descriptor is not a <see cref="SmuDescriptor"/>.
    /// </summary>
    protected virtual SmuIvListSweepSetup Create(ISetupContext context, IResourceDescriptor resDscr)
    {
      // A null or non-SMU descriptor yields null rather than throwing. Insert, Add and AddRange
      // rely on this to skip or abort.
      SmuDescriptor smuDscr= resDscr as SmuDescriptor;
      if (smuDscr != null)

        return new SmuIvListSweepSetup(context, smuDscr);

      else return null;
    }

    #endregion // Auxiliary
  }
}
