/*
 * Keeps an ordered, editable list of setups and lets callers find, sort, move and remove entries
 * while only derived classes decide what may be added. BiasSetupSequence builds its entries
 * itself: given a resource descriptor, it asks a provider set to create a ChannelUnitBiasSetup
 * with the sequence's current context. Preset must be called to give the sequence a real context;
 * until then setups are created with a NullSetupContext. Copies made through Clone get deep-cloned
 * setups but share the context and the provider set with the source.
 */
using System;
using System.Collections;
using InterOp=Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	#region SetupSequence definition

	/// <summary>
	/// Holds the setups in insertion order in an untyped ArrayList; Add, Insert and AddRange are
	/// protected, so every entry reaches the list through a subclass and the null check it runs.
	/// </summary>
	public abstract class SetupSequence : Agilent.B1500.InterOpModels.AutoMarshalByRefObject, ICloneable
	{
		/// <summary>
		/// Match rule used by IndexOf(IPredicate) to find the first setup that satisfies it.
		/// </summary>
		public interface IPredicate
		{
			bool Test(Setup x);
		}

		private ArrayList setups;
		private ISetupContext context;

		public abstract object Clone();

		protected SetupSequence()
		{
			setups = new ArrayList();
			// A NullSetupContext default keeps Context non-null before Preset is called.
			context = new NullSetupContext();
		}

		protected SetupSequence(Setup[] setups)
		{
			this.setups = new ArrayList(setups);
			context = new NullSetupContext();
		}

		/// <summary>
		/// Each setup is cloned, so editing the copy leaves the source's setups alone, but the
		/// context object is shared.
		/// </summary>
		protected SetupSequence(SetupSequence x)
		{
			setups = new ArrayList(x.CloneSetups());
			context = x.context;
		}

		public int Count { get { return setups.Count; } }

		protected ISetupContext Context { get { return context; } }

		public Setup this[int index] { get { return (Setup)setups[index]; } }

		/// <summary>
		/// The context is stored before the loop so setups created later by a subclass receive the
		/// same context as the existing ones.
		/// </summary>
		public void Preset(ISetupContext context)
		{
			this.context = Verify.NotNull(context);

			foreach(Setup setup in setups)
			{
				setup.Preset(this.context);
			}
		}

		public int IndexOf(Setup setup)
		{
			return setups.IndexOf(setup);
		}
        
		/// <summary>
		/// Scans front to back and returns the first match, so with duplicate matches the lowest
		/// index wins; -1 means none, and a null predicate throws.
		/// </summary>
		public int IndexOf(IPredicate predicate)
		{
			Throw.ForNull(predicate);

			for (int i = 0; i < setups.Count; i++)
			{
				if (predicate.Test((Setup)setups[i])) return i;
			}

			return -1;
		}
        
		public void Sort(IComparer comparer)
		{
			setups.Sort(comparer);
		}
        
		/// <summary>
		/// Moves a setup by a relative step that wraps around the ends; a setup that is not in the
		/// list, including null, throws ArgumentException.
		/// </summary>
		public int Move(Setup setup, int step)
		{
			int from = setups.IndexOf(setup);

			if (from < 0) throw new ArgumentException();

			// Finding the setup guarantees Count is at least 1, so the modulo in CirculateIndex
			// cannot divide by zero; e.g. Count 5, from 4, step 2 gives to = 1.
			int to = CirculateIndex(from + step);

			object tmp = setups[from];

			setups.RemoveAt(from);
			setups.Insert(to, tmp);

			return to;
		}
        
		/// <summary>
		/// Both indices must be valid for the current list; the item is removed first and then
		/// inserted, so from == to leaves the order unchanged.
		/// </summary>
		public void Move(int from,int to)
		{
			if (((from < 0) || (from >= this.setups.Count)) || ((to < 0) || (to >= this.setups.Count))) 
			{
				throw new ArgumentOutOfRangeException();
			}

			object tmp = setups[from];

			setups.RemoveAt(from);
			setups.Insert(to, tmp);
		}

		public void Remove(Setup setup)
		{
			setups.Remove(setup);
		}

		public void RemoveAt(int index)
		{
			setups.RemoveAt(index);
		}

		public void RemoveRange(int index, int count)
		{
			setups.RemoveRange(index, count);
		}

		public void Clear()
		{
			setups.Clear();
		}

		protected void Insert(int index, Setup setup)
		{
			Throw.ForNull(setup);

			setups.Insert(index, setup);
		}

		protected void Add(Setup setup)
		{
			Throw.ForNull(setup);

			setups.Add(setup);
		}

		protected void AddRange(Setup[] array)
		{
			Throw.ForNullItem(array);

			setups.AddRange(array);
		}

		protected Array ToArray(Type type)
		{
			return setups.ToArray(type);
		}

		/// <summary>
		/// Deep-copy helper used only by the copy constructor.
		/// </summary>
		private Setup[] CloneSetups()
		{
			Setup[] array = new Setup[setups.Count];
            
			for (int i=0; i < array.Length; i++)
			{
				array[i] = (Setup)(setups[i] as Setup).Clone();
			}

			return array;
		}

		/// <summary>
		/// The C# % keeps the sign of the dividend, so a negative result is shifted up: Count 5,
		/// index -1 gives -1 % 5 = -1, then 5 + (-1) = 4.
		/// </summary>
		private int CirculateIndex(int index)
		{
			index %= setups.Count;

			if (index >= 0) return index;

			return setups.Count + index;
		}
	}
    
	#endregion

	#region BiasSetupSequence definition

	public  class BiasSetupSequence : SetupSequence, IBiasSetupSequence
	{
		/// <summary>
		/// Predicate that matches a setup by its resource descriptor; any entry that is not a
		/// ChannelUnitBiasSetup never matches.
		/// </summary>
		public class ResourceEquality : SetupSequence.IPredicate
		{
			private readonly IResourceDescriptor key;

			public ResourceEquality(IResourceDescriptor key)
			{
				this.key = key;
			}

			public bool Test(Setup x)
			{
				ChannelUnitBiasSetup setup = x as ChannelUnitBiasSetup;

				// The cast to object makes the call use the virtual Equals(object), not any typed
				// overload the descriptor type might declare.
				return (setup != null) && ((object)setup.ResDscr).Equals(key);
			}
		}

		private ChannelUnitBiasSetupProviderSet providers;

		/// <summary>
		/// With no arguments, the sequence uses a fresh default provider set.
		/// </summary>
		public BiasSetupSequence() : this(new ChannelUnitBiasSetupProviderSet()) {}

		#region internal constructors

		public BiasSetupSequence(ChannelUnitBiasSetup[] setups) : this(setups, new ChannelUnitBiasSetupProviderSet()) {}

		protected BiasSetupSequence(ChannelUnitBiasSetupProviderSet providers)
		{
			Throw.ForNull(providers);

			this.providers = providers;
		}

		protected BiasSetupSequence(ChannelUnitBiasSetup[] setups, ChannelUnitBiasSetupProviderSet providers) : base(setups)
		{
			Throw.ForNull(providers);

			this.providers = providers;
		}

		protected BiasSetupSequence(BiasSetupSequence x) : base(x)
		{
			// The provider set is shared with the source, not copied.
			providers = x.providers;
		}

		/// <summary>
		/// Explicit interface indexer that forwards to the typed indexer below, which casts each
		/// entry to ChannelUnitBiasSetup.
		/// </summary>
		IChannelUnitBiasSetup IBiasSetupSequence.this[int index] 
		{ 
			get 
            { 
				return this[index]; 
			} 
		}

		public ChannelUnitBiasSetup this[int index] { get { return (ChannelUnitBiasSetup)base[index]; } }

		#region IChannelUnitBiasSetup service implementation

		public override object Clone()
		{
			return new BiasSetupSequence(this);
		}

		public int IndexOf(IChannelUnitBiasSetup setup)
		{
			return base.IndexOf(setup as Setup);
		}

		public int IndexOf(IResourceDescriptor resDscr)
		{
			return base.IndexOf(new ResourceEquality(resDscr));
		}

		/// <summary>
		/// A null resDscr throws; if no provider can build a setup for the descriptor, nothing is
		/// inserted and null is returned.
		/// </summary>
		public ChannelUnitBiasSetup Insert(int index, IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);

			ChannelUnitBiasSetup setup = providers.Create(Context, resDscr);

			if (setup != null) base.Insert(index, setup);

			return setup;
		}

		public ChannelUnitBiasSetup Add(IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);

			ChannelUnitBiasSetup setup = providers.Create(Context, resDscr);

			if (setup != null) base.Add(setup);

			return setup;
		}

		/// <summary>
		/// All or nothing: every setup is created before any is added, so if one descriptor yields
		/// null the method returns silently and the sequence is unchanged.
		/// </summary>
		public void AddRange(IResourceDescriptorSet resDscrs)
		{
			Throw.ForNull(resDscrs);

			ChannelUnitBiasSetup[] array = new ChannelUnitBiasSetup[resDscrs.Count];

			for (int i=0; i < array.Length; i++)
			{
				array[i] = providers.Create(Context, resDscrs[i]);

				if (array[i] == null) return;
			}

			base.AddRange(array);
		}

		public int Move(IChannelUnitBiasSetup setup, int step)
		{
			return base.Move(setup as Setup, step);
		}

		public void Remove(IChannelUnitBiasSetup setup)
		{
			base.Remove(setup as Setup);
		}

		/// <summary>
		/// Gives back a new typed array of the current entries in list order.
		/// </summary>
		public ChannelUnitBiasSetup[] ToArray()
		{
			return (ChannelUnitBiasSetup[])ToArray(typeof(ChannelUnitBiasSetup));
		}

		#endregion Service Implementation

		#endregion internal constructors
	}

	#endregion
}
