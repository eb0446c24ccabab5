using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// This is a core collection of ASU.
	/// </summary>
	[XmlRoot("AsHrSmuCollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class AsHrSmuCollectionCore :ChannelUnitCollectionCore
	{
		#region Initialization

		/// <summary>
		/// Initialies a core object having an empty collection.
		/// </summary>
		public AsHrSmuCollectionCore()
		{
		}

		/// <summary>
		/// Initializes a core component from the core object given.
		/// </summary>
		/// <param name="x">Core to clone.</param>
		protected AsHrSmuCollectionCore(AsHrSmuCollectionCore x)
			: base(x)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets a specified smu unit array.
		/// </summary>
		public AsHrSmu[] AsHrSmus
		{
			// Each read builds a new array, so changing the returned array does not change the
			// collection.
			get { return (this.ToArray()); }
			set
			{
				// The whole array is checked before Clear runs. A null or duplicate entry
				// therefore throws and leaves the current contents in place.
				VerifyNoNullNoDup(value);
				this.Clear();
				this.AddRange(value);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets an item specified by index.
		/// </summary>
		/// <param name="index">Item index.</param>
		/// <returns>The unit at the index.</returns>
		public new AsHrSmu this[int index]
		{
			get { return (AsHrSmu)base[index]; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clones a core instance.
		/// </summary>
		/// <returns>Cloned core instance.</returns>
		public override object Clone()
		{
			return (new AsHrSmuCollectionCore(this));
		}

		/// <summary>
		/// Converts the collection into an array.
		/// </summary>
		/// <returns>Converted array.</returns>
		public new AsHrSmu[] ToArray()
		{
			// ArrayList.ToArray throws InvalidCastException if any held unit is not an AsHrSmu.
			return ((AsHrSmu[])base.ToArray(typeof(AsHrSmu)));
		}

		/// <summary>
		/// Adds a channel unit to the collection.
		/// </summary>
		/// <param name="unit">The channel unit.</param>
		public new void Add(AsHrSmu unit)
		{
			// The parameter is narrowed to AsHrSmu. The base Add still rejects a unit that the
			// comparer finds equal to one already held.
			base.Add(unit);
		}

		#endregion
	}

}
