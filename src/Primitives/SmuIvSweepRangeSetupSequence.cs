/*
 * Keeps an ordered list of at most ten combined I/V sweep range setups, each built from one
 * resource descriptor. Add, Insert and AddRange build setups with the sequence's Context through
 * the overridable Create, which returns null for any descriptor that is not an SmuDescriptor.
 * Lookup by descriptor compares against each setup's currently selected sweep.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
   using Agilent.B1500.DataModels;
   using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
   using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

   using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

   public class SmuIvSweepRangeSetupSequence : SetupSequence, Spa.ISmuIvSweepRangeSetupSequence
   {
      /// <summary>
      /// Add, Insert and AddRange check this limit. With ten setups present, adding one more throws
      /// ArgumentOutOfRangeException, because 10 &lt; 10 + 1.
      /// </summary>
      private const int maxCount = 10;

      public SmuIvSweepRangeSetupSequence() {}

      public SmuIvSweepRangeSetupSequence(SmuIvSweepRangeSetup[] setups) : base(setups) {}

      public SmuIvSweepRangeSetupSequence(SmuIvSweepRangeSetupSequence x) : base(x) {}

      Spa.ISmuIvSweepRangeSetup Spa.ISmuIvSweepRangeSetupSequence.this[int index] => this[index];

      public new SmuIvSweepRangeSetup this[int index] => (SmuIvSweepRangeSetup) base[index];

      public override object Clone() { return new SmuIvSweepRangeSetupSequence(this); }

      public int IndexOf(Spa.ISmuIvSweepRangeSetup setup) { return base.IndexOf(setup as Setup); }

      public int IndexOf(IResourceDescriptor resDscr)
      {
         return base.IndexOf(new ResourceEquality(resDscr));
      }

      public SmuIvSweepRangeSetup Insert(int index, IResourceDescriptor resDscr)
      {
         Throw.ForNull(resDscr);
         if (maxCount < Count + 1)
            throw new System.ArgumentOutOfRangeException();
         // For a descriptor that is not an SMU, Create returns null. Nothing is inserted and null
         // is returned to the caller.
         var setup = this.Create(Context, resDscr);
         if (setup != null)
            base.Insert(index, setup);
         return setup;
      }

      public SmuIvSweepRangeSetup Add(IResourceDescriptor resDscr)
      {
         Throw.ForNull(resDscr);
         if (maxCount < Count + 1)
            throw new System.ArgumentOutOfRangeException();
         var setup = this.Create(Context, resDscr);
         if (setup != null)
            base.Add(setup);
         return setup;
      }

      public void AddRange(IResourceDescriptorSet resDscrs)
      {
         Throw.ForNull(resDscrs);
         // This check covers only the incoming count. The combined count is checked after the
         // setups are created, so 6 new setups on top of 5 existing ones pass here and throw
         // below.
         if (maxCount < resDscrs.Count)
            throw new System.ArgumentOutOfRangeException();
         var setups = new SmuIvSweepRangeSetup[resDscrs.Count];
         for (int i = 0; i < setups.Length; i++)
         {
            setups[i] = this.Create(Context, resDscrs[i]);
            // If any descriptor is not an SMU, the method returns without adding any of the setups
            // built so far.
            if (setups[i] == null)
               return;
         }
         if (maxCount < setups.Length + Count)
            throw new System.ArgumentOutOfRangeException();
         base.AddRange(setups);
      }

      public int Move(Spa.ISmuIvSweepRangeSetup setup, int step)
      {
         return base.Move(setup as Setup, step);
      }

      public void Remove(Spa.ISmuIvSweepRangeSetup setup)
      {
         base.Remove(setup as Setup);
      }

      public SmuIvSweepRangeSetup[] ToArray() { return (SmuIvSweepRangeSetup[]) base.ToArray(typeof (SmuIvSweepRangeSetup)); }

      public void UpdateScale(Series scale)
      {
         // Every setup's current sweep gets the same Series instance, whichever sweep is selected.
         for (int i = 0; i < Count; i++)
            this[i].ISweep.Scale = scale;
      }

      /// <summary>
      /// Override point that decides which setup is built. Returning null makes Add and Insert
      /// return null, and makes AddRange add nothing.
      /// </summary>
      protected virtual SmuIvSweepRangeSetup Create(ISetupContext context, IResourceDescriptor resDscr)
      {
         var dscr = resDscr as SmuDescriptor;
         if (dscr != null)
            return new SmuIvSweepRangeSetup(context, dscr);
         else
            return null;
      }

      #region TypeDefinition

      public class ResourceEquality : SetupSequence.IPredicate
      {
         private readonly IResourceDescriptor key;

         public ResourceEquality(IResourceDescriptor key)
         {
            this.key = key;
         }

         public bool Test(Setup x)
         {
            var v = x as SmuIvSweepRangeSetup;
            // Compares the key with the selected sweep's descriptor. Entries that are not
            // SmuIvSweepRangeSetup never match.
            return v != null && v.ResDscr.Equals(this.key);
         }
      }

      #endregion
   }
}
