/*
 * Ordered collection of Series exposed as an IDescriptorSet. Items are fixed at construction and
 * can only be read afterwards. Contains and IndexOf rely on each stored Series' Equals, so they
 * match by name.
 */
using System;
using System.Collections;

using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

	public class SeriesSet : AutoMarshalByRefObject, IDescriptorSet {

		public SeriesSet()
		{
			items = new ArrayList();
		}

		public SeriesSet (params Series[] items)
		{
			Throw.ForNullArgs (items);
			this.items = new ArrayList (items);
		}

		protected SeriesSet (SeriesSet x)
		{
			// Only the list is copied; the Series objects are shared, which fits Series.Clone
			// returning itself.
			items = (ArrayList)x.items.Clone();
		}

		public int Count {
			get { return items.Count; }
		}

		public Series this[int index] {
			get { return (Series)items[index]; }
		}

		public object Clone()
		{
			return new SeriesSet (this);
		}

		// @see IDescriptorSet
		IDescriptor IDescriptorSet.this[int index] {
			get { return this[index]; }
		}

		public bool Contains (IDescriptor item)
		{
			return items.Contains (item);
		}

		public int IndexOf (IDescriptor item)
		{
			return items.IndexOf (item);
		}

		IDescriptor[] IDescriptorSet.ToArray()
		{
			IDescriptor[] result = new IDescriptor[items.Count];
			// The cast succeeds because the constructors only ever add Series.
			for (int i = 0; i < result.Length; i++) result[i] = (IDescriptor)items[i];
			return result;
		}


		private ArrayList items;
	}
}
