using System;
using System.Collections;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// This is a core collection of channel units.
	/// </summary>
	[XmlRoot("ChannelUnitCollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public abstract class ChannelUnitCollectionCore :VolatileObject
	{
		ArrayList units;

		#region Initialization

		/// <summary>
		/// Initialies a core object having an empty collection.
		/// </summary>
		protected ChannelUnitCollectionCore()
		{
			this.units = new ArrayList();
		}

		/// <summary>
		/// Initializes a core component with the units specified.
		/// </summary>
		/// <param name="units">Channel unit collection.</param>
		protected ChannelUnitCollectionCore(params ChannelUnit[] units)
		{
			// The array is validated before it is copied into the list, so a null entry or
			// duplicate pair throws before the list exists.
			this.units = new ArrayList(VerifyNoNullNoDup(units));
		}

		/// <summary>
		/// Initializes a core component from the core object given.
		/// </summary>
		/// <param name="x">Core to clone.</param>
		protected ChannelUnitCollectionCore(ChannelUnitCollectionCore x)
			: base(x)
		{
			// ArrayList.Clone is shallow. The clone gets its own list but holds the same unit
			// objects.
			this.units = (ArrayList)x.units.Clone();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets count of items in the collection.
		/// </summary>
		public int Count
		{
			get { return (this.units.Count); }
		}

		/// <summary>
		/// Gets a flag whether this collection is synchronized or not.
		/// </summary>
		public bool IsSynchronized
		{
			get { return (this.units.IsSynchronized); }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		[XmlIgnore]
		public object SyncRoot
		{
			get { return (this.units.SyncRoot); }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a unit given.
		/// </summary>
		/// <param name="index">Item index.</param>
		/// <returns>Channel unit given.</returns>
		public ChannelUnit this[int index]
		{
			get { return ((ChannelUnit)this.units[index]); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets an enumerator of the collection.
		/// </summary>
		/// <returns>An enumerator of the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return (this.units.GetEnumerator());
		}

		/// <summary>
		/// Copies the elements of the collection to an array, starting at the index specified.
		/// </summary>
		/// <param name="array">Destination array.</param>
		/// <param name="index">Given index.</param>
		public void CopyTo(Array array, int index)
		{
			this.units.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the index of the specified channel unit.
		/// </summary>
		/// <param name="unit">Channel unit to get index for.</param>
		/// <returns>Index of the specified channel unit.</returns>
		public int IndexOf(IChannelUnit unit)
		{
			try
			{
				ChannelUnitComparer comparer = new ChannelUnitComparer();
				for (int i = 0; i < this.units.Count; i++)
				{
					// A unit counts as found when ChannelUnitComparer ranks it equal, not only
					// when it is the same object. This is the same test VerifyNoDuplication uses.
					if (comparer.Compare(this.units[i], unit) == 0)
					{
						return (i);
					}
				}

				return (-1);
			}
			catch (ArgumentException)
			{
				// If the comparer throws ArgumentException for a unit it cannot compare, the unit
				// is reported as not found (-1) instead of the exception propagating.
				return (-1);
			}
		}

		/// <summary>
		/// Gets the index of the channel unit on the specified module slot.
		/// </summary>
		/// <param name="slot">Module slot for getting index.</param>
		/// <returns>Index of the channel unit on the module slot given.</returns>
		public int IndexOf(ModuleSlot slot)
		{
			for (int i = 0; i < this.units.Count; i++)
			{
				ChannelUnit unit = (ChannelUnit)this.units[i];
				// The first unit on the slot is returned. Collect relies on this check to refuse a
				// second unit on the same slot.
				if (unit.Slot.Equals(slot))
				{
					return (i);
				}
			}
			return (-1);
		}

		/// <summary>
		/// Clear all channel unit in the collection.
		/// </summary>
		public void Clear()
		{
			this.units.Clear();
		}

		/// <summary>
		/// Moves to another position in the collection.
		/// </summary>
		/// <param name="from">Current position.</param>
		/// <param name="to">Destination position.</param>
		public void Move(int from, int to)
		{
			// Both indexes must lie in 0..Count-1, and to is the final position after removal.
			// Example: [A,B,C] with Move(0,2) removes A to give [B,C], then inserts it at 2 to
			// give [B,C,A].
			if (from < 0 || from >= this.units.Count || to < 0 || to >= this.units.Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (from == to)
			{
				return;
			}
			object temp = this.units[from];
			this.units.RemoveAt(from);
			this.units.Insert(to, temp);
		}

    /// <summary>Remove the specified channel unit from the collection.</summary>
    /// <param name="unit">Channel unit.</param>
    /// <seealso cref="RemoveAt"/>
    public void Remove(IChannelUnit unit)
    {
      // ArrayList.Remove matches by Equals, not by the comparer that IndexOf uses. It does nothing
      // when no match is held.
      this.units.Remove(unit);
    }

    /// <summary>
    /// Removes the channel unit on the index specified.
    /// </summary>
    /// <param name="index">Index of the channel unit to remove.</param>
    public void RemoveAt(int index)
		{
			this.units.RemoveAt(index);
		}

		/// <summary>
		/// Sorts unit items in the collection.
		/// </summary>
		public void Sort()
		{
			// Sorting uses the same comparer that defines duplicates.
			this.units.Sort(new ChannelUnitComparer());
		}

		/// <summary>
		/// Converts the collection into an array typed given.
		/// </summary>
		/// <param name="type">Item type.</param>
		/// <returns>Converted array.</returns>
		protected Array ToArray(Type type)
		{
			return (this.units.ToArray(type));
		}

		/// <summary>
		/// Inserts a channel unit into the collection.
		/// </summary>
		/// <param name="index">Index to insert.</param>
		/// <param name="unit">The channel unit.</param>
		protected void Insert(int index, ChannelUnit unit)
		{
			this.units.Insert(index, VerifyNoDuplication(Verify.NotNull(unit)));
		}

		/// <summary>
		/// Adds a channel unit to the collection.
		/// </summary>
		/// <param name="unit">The channel unit.</param>
		protected void Add(ChannelUnit unit)
		{
			// The duplicate check runs against the current contents before storing, so a rejected
			// unit leaves the list unchanged.
			this.units.Add(VerifyNoDuplication(Verify.NotNull(unit)));
		}

		protected void AddRange(ChannelUnit[] units)
		{
			// The array is checked for null entries and for duplicates within itself, then each
			// unit is checked against those already held. Nothing is added until every check
			// passes, so a failure leaves the list unchanged.
			VerifyNoNullNoDup(units);
			foreach (var unit in units)
				VerifyNoDuplication(unit);
			this.units.AddRange(units);
		}

		ChannelUnit VerifyNoDuplication(ChannelUnit unit)
		{
			ChannelUnitComparer comparer = new ChannelUnitComparer();
			for (int i = 0; i < this.units.Count; i++)
			{
				if (comparer.Compare(this.units[i], unit) == 0)
				{
					// The exception carries no message and is thrown before anything is stored.
					throw new ArgumentException();
				}
			}

			return unit;
		}

		/// <summary>
		/// Every pair is compared, so n units cost n(n-1)/2 comparisons; for 4 units that is 6. The
		/// same array is returned so the call can be used inline.
		/// </summary>
		protected static ChannelUnit[] VerifyNoNullNoDup(ChannelUnit[] units)
		{
			Verify.NotNull(units);

			ChannelUnitComparer comparer = new ChannelUnitComparer();
			for (int i = 0; i < units.Length; i++)
			{
				if (units[i] == null)
				{
					throw new ArgumentException();
				}

				for (int j = i + 1; j < units.Length; j++)
				{
					if (comparer.Compare(units[i], units[j]) == 0)
					{
						throw new ArgumentException();
					}
				}
			}

			return units;
		}

		#endregion
	}
}
