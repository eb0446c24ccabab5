using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// This is an interface for shared property / method in ChannelUnitCollection and ChannelUnitCollectionCore
	/// </summary>
	public abstract class ChannelUnitCollection : VolatileObject, IChannelUnitCollection
	{
		/// <summary>
		/// Gets the core component
		/// </summary>
		/// <returns>Core component</returns>
		protected abstract ChannelUnitCollectionCore GetCore();

		#region Initialization

		/// <summary>
		/// Initializes a new instance of the ChannelUnitCollection class.
		/// </summary>
		protected ChannelUnitCollection()
		{
		}

		/// <summary>
		/// Initialize a new instance of the ChannelUnitCollection class.
		/// </summary>
		/// <param name="x">Copy from this object.</param>
		protected ChannelUnitCollection(ChannelUnitCollection x)
		{

		}

		#endregion

    /// <summary>
    /// Gets count of items in the collection.
    /// </summary>
    public int Count
    {
      // Every member here calls GetCore() on each use, so a subclass must return its live core
      // rather than a copy.
      get { return this.GetCore().Count; }
    }

    /// <summary>
    /// Gets a flag whether this collection is synchronized or not.
    /// </summary>
    public bool IsSynchronized
    {
      // The inner ArrayList is created unsynchronized, so this reports false. Callers that share
      // the collection across threads must lock SyncRoot themselves.
      get { return this.GetCore().IsSynchronized; }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the collection.
    /// </summary>
    public object SyncRoot
    {
      get { return this.GetCore().SyncRoot; }
    }

    /// <summary>
    /// Gets a channel unit instance specified by the index.
    /// </summary>
    IChannelUnit IChannelUnitCollection.this[int index]
    {
      // This forwards to the typed indexer below. An index outside 0..Count-1 throws
      // ArgumentOutOfRangeException from the inner ArrayList.
      get { return this[index]; }
    }

    /// <summary>
    /// Gets a channel unit instance specified by the index.
    /// </summary>
    /// <returns>The channel unit instance at <paramref name="index"/>.</returns>
    public ChannelUnit this[int index]
    {
      get { return this.GetCore()[index]; }
    }

    /// <summary>
    /// Gets an enumerator of the collection.
    /// </summary>
    /// <returns>An enumerator of the collection.</returns>
    public IEnumerator GetEnumerator()
    {
      // This is the inner list's own enumerator. Adding or removing units while enumerating makes
      // it throw InvalidOperationException.
      return this.GetCore().GetEnumerator();
    }

    /// <summary>
    /// Copies the elements of the collection to an array, starting at the index specified.
    /// </summary>
    /// <param name="array">Destination array.</param>
    /// <param name="index">Given index.</param>
    public void CopyTo(Array array, int index)
    {
      this.GetCore().CopyTo(array, index);
    }

    /// <summary>
    /// Gets the index of the specified channel unit.
    /// </summary>
    /// <param name="unit">Channel unit to get index for.</param>
    /// <returns>Index of the specified channel unit.</returns>
    public int IndexOf(IChannelUnit unit)
    {
      return this.GetCore().IndexOf(unit);
    }

    /// <summary>
    /// Gets the index of the channel unit on the specified module slot.
    /// </summary>
    /// <param name="slot">Module slot for getting index.</param>
    /// <returns>Index of the channel unit on the module slot given.</returns>
    public int IndexOf(ModuleSlot slot)
    {
      return this.GetCore().IndexOf(slot);
    }

    /// <summary>
    /// Removes the channel unit on the index specified.
    /// </summary>
    /// <param name="index">Index of the channel unit to remove.</param>
    public void RemoveAt(int index)
    {
      this.GetCore().RemoveAt(index);
    }

    /// <summary>
    /// Clear all channel unit in the collection.
    /// </summary>
    public void Clear()
    {
      this.GetCore().Clear();
    }

    /// <summary>
    /// Convert to channel collection.
    /// </summary>
    /// <returns>Channel collection.</returns>
    public ChannelCollection ToChannelCollection()
    {
        ChannelUnitCollectionCore self = this.GetCore();
        ArrayList channels = new ArrayList();
        for (int i = 0; i < self.Count; i++)
        {
            // Several units can share one Channel. The Contains check keeps each channel once, in
            // the order first seen, and it relies on Channel's Equals.
            Channel ch = self[i].Channel;
            if (!channels.Contains(ch))
            {
                channels.Add(ch);
            }
        }
        // Each call builds a new ChannelCollection. An empty collection gives an empty one.
        return new ChannelCollection((Channel[])channels.ToArray(typeof(Channel)));
    }

	}
}
