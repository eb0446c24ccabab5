/*
 * Keeps the MpSmu8B units found while loading, at most one per module slot, inside an
 * MpSmu8BCollectionCore. The constructors, Clone and ToCore all work through the core's Clone, so
 * a core passed in or handed out is never the field itself. Units are added one at a time by
 * Collect, which turns duplicate slots into a false return. GetCore gives the base class the live
 * core.
 */
using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Ivi = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class MpSmu8BCollection : ChannelUnitCollection, IChannelUnitCollectable, Ivi.IMpSmuCollection
    {
		#region fields
		
		private MpSmu8BCollectionCore core;
		
		#endregion		

        #region constructor and cloning

		public MpSmu8BCollection()
		{
			core = new MpSmu8BCollectionCore();
		}
		public MpSmu8BCollection(MpSmu8BCollectionCore core)
		{
			// Verify.NotNull runs before Clone, so a null argument is rejected there; the
			// collection stores the clone, not the caller's object.
			this.core = (MpSmu8BCollectionCore)Verify.NotNull(core).Clone();
		}
		protected MpSmu8BCollection(MpSmu8BCollection x)
            : base(x)
		{
			core = (MpSmu8BCollectionCore)x.core.Clone();
		}
        public MpSmu8BCollectionCore ToCore()
        {
            return (MpSmu8BCollectionCore)core.Clone();
        }
        public override object Clone()
        {
            return new MpSmu8BCollection(this);
        }
		
		#endregion
		
        #region accessors

		#region interface
		
		Ivi.IMpSmu Ivi.IMpSmuCollection.this[int index]
		{
			get { return core[index]; }
		}
		
		#endregion
		
		public MpSmu8B this[int index]
		{
			get { return core[index]; }
		}
		
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return ToArray();
		}
        public MpSmu8B[] ToArray()
		{
			return core.ToArray();
		}
		
		#endregion

		#region loader members
		
		public bool Collect(ModuleSlot slot, UntQR untQR)
		{
			try
			{
				// A unit is accepted only when the model string is exactly "E5281B" and no unit
				// already occupies the slot. For example, a second call with the same slot returns
				// false and adds nothing.
				if(untQR.Model != "E5281B" || core.IndexOf(slot) >= 0)
				{
					return false;
				}
				core.Add(new MpSmu8B(slot, untQR.Revision));
				return true;
			}
			catch(NullReferenceException)
			{
				// A null untQR makes the Model access throw NullReferenceException, which surfaces
				// here as ArgumentNullException; so does any such exception from IndexOf or Add.
				throw new ArgumentNullException();
			}
		}
        public bool Collect(MpSmu8B mpSmu)
        {
            try
            {
                // Duplicates are judged by Slot alone. A null mpSmu throws on this access and is
                // reported as ArgumentNullException.
                if (core.IndexOf(mpSmu.Slot) >= 0)
                {
                    return false;
                }
                core.Add(mpSmu);
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }
		
		/// <summary>
		/// Returns the live core, not a clone as ToCore does, so the base class works on this
		/// collection's own units.
		/// </summary>
		protected override ChannelUnitCollectionCore GetCore()
		{
			return core;
		}

		#endregion
    }
}
