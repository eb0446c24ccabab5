/*
 * Public collection of E5280B units wrapping an HpSmu8BCollectionCore. The core is cloned on
 * construction, when copied, and in ToCore, so callers never hold the live storage. Collect adds a
 * unit only when its model matches and its slot is free, and returns false otherwise. GetCore
 * exposes the inner core to the base class.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.ObjectModels;
	using System;
	using System.Xml.Serialization;
	using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
	using IHpSmuCollection = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IHpSmuCollection;
	using IHpSmu = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IHpSmu;

	public class HpSmu8BCollection : ChannelUnitCollection, IChannelUnitCollectable, IHpSmuCollection
	{
		HpSmu8BCollectionCore core;

		public HpSmu8BCollection()
		{
			core = new HpSmu8BCollectionCore();
		}

		public HpSmu8BCollection(HpSmu8BCollectionCore core)
		{
			// Cloned so the caller's core and this collection change independently.
			this.core = (HpSmu8BCollectionCore)Verify.NotNull(core).Clone();
		}

		protected HpSmu8BCollection(HpSmu8BCollection x)
			: base(x)
		{
			core = (HpSmu8BCollectionCore)x.core.Clone();
		}

		IHpSmu IHpSmuCollection.this[int index]
		{
			get { return core[index]; }
		}

		public HpSmu8B this[int index]
		{
			get { return core[index]; }
		}

		public override object Clone()
		{
			return new HpSmu8BCollection(this);
		}

		public HpSmu8BCollectionCore ToCore()
		{
			return (HpSmu8BCollectionCore)core.Clone();
		}

		/// <summary>
		/// The typed HpSmu8B[] is returned as ChannelUnit[] through array covariance.
		/// </summary>
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return ToArray();
		}

		public HpSmu8B[] ToArray()
		{
			return core.ToArray();
		}

		public bool Collect(Intrinsics.ModuleSlot slot,
			Intrinsics.UntQR untQR)
		{
			// A NullReferenceException anywhere here, such as from a null untQR, becomes an
			// ArgumentNullException without a parameter name.
			try
			{
				// Only the exact model "E5280B" is collected; an "E5280A" returns false here.
				if (untQR.Model != "E5280B")
					return false;
				// The slot already holds a unit, so nothing is added and false is returned.
				if (core.IndexOf(slot) >= 0)
					return false;
				core.Add(new HpSmu8B(slot, untQR.Revision));
				return true;
			}
			catch (NullReferenceException)
			{ throw new ArgumentNullException(); }
		}

		public bool Collect(HpSmu8B hpSmu)
		{
			try
			{
				// A null hpSmu fails on reading Slot and is rethrown as ArgumentNullException.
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
