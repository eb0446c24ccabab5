/*
 * Public collection of E5280A units wrapping an HpSmu8ACollectionCore that it copies on
 * construction and in ToCore, so outside code never shares its storage. Collect adds units one per
 * slot. It returns false for another model or an occupied slot and true once a unit is added.
 * GetCore gives the base class the live inner core.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.ObjectModels;
	using System;
	using System.Xml.Serialization;
	using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
	using IHpSmuCollection = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IHpSmuCollection;
	using IHpSmu = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IHpSmu;

	public class HpSmu8ACollection : ChannelUnitCollection, IChannelUnitCollectable, IHpSmuCollection
	{
		HpSmu8ACollectionCore core;

		public HpSmu8ACollection()
		{
			core = new HpSmu8ACollectionCore();
		}

		public HpSmu8ACollection(HpSmu8ACollectionCore core)
		{
			// Cloned so later changes to the passed core do not reach this collection.
			this.core = (HpSmu8ACollectionCore)Verify.NotNull(core).Clone();
		}

		protected HpSmu8ACollection(HpSmu8ACollection x)
			: base(x)
		{
			core = (HpSmu8ACollectionCore)x.core.Clone();
		}

		IHpSmu IHpSmuCollection.this[int index]
		{
			get { return core[index]; }
		}

		public HpSmu8A this[int index]
		{
			get { return core[index]; }
		}

		public override object Clone()
		{
			return new HpSmu8ACollection(this);
		}

		public HpSmu8ACollectionCore ToCore()
		{
			return (HpSmu8ACollectionCore)core.Clone();
		}

		/// <summary>
		/// Returns the typed array as ChannelUnit[] through array covariance.
		/// </summary>
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return ToArray();
		}

		public HpSmu8A[] ToArray()
		{
			return core.ToArray();
		}

		public bool Collect(Intrinsics.ModuleSlot slot, 
			Intrinsics.UntQR untQR)
		{
			// Any NullReferenceException in this block, including one from a null untQR, is
			// rethrown as ArgumentNullException with no parameter name.
			try
			{
				// Exact string match: only "E5280A" is taken, so an "E5280B" unit is left for its
				// own collection.
				if (untQR.Model != "E5280A")
					return false;
				// One unit per slot; a second one for the same slot returns false and leaves the
				// first in place.
				if (core.IndexOf(slot) >= 0)
					return false;
				core.Add(new HpSmu8A(slot, untQR.Revision));
				return true;
			}
			catch (NullReferenceException)
			{ throw new ArgumentNullException(); }
		}

		public bool Collect(HpSmu8A hpSmu)
		{
			try
			{
				// A null hpSmu fails on reading Slot and surfaces as ArgumentNullException from
				// the catch below.
				if (core.IndexOf(hpSmu.Slot) >= 0)
					return false;
				core.Add(hpSmu);
				return true;
			}
			catch (NullReferenceException)
			{ throw new ArgumentNullException(); }
		}

		protected override ChannelUnitCollectionCore GetCore()
		{
			return core;
		}
	}
}
