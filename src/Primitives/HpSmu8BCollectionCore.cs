/*
 * XML-serializable store of HpSmu8B units on ChannelUnitCollectionCore. The HpSmu8Bs property is
 * what serialization reads and writes. Its getter returns a new array, and its setter rejects
 * nulls and duplicates before replacing everything. The indexer and ToArray downcast the base
 * storage to HpSmu8B.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Xml.Serialization;

	[XmlRoot("HpSmu8BCollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class HpSmu8BCollectionCore : ChannelUnitCollectionCore
	{
		public HpSmu8BCollectionCore()
		{
		}

		protected HpSmu8BCollectionCore(HpSmu8BCollectionCore x)
			: base(x)
		{
		}

		public HpSmu8B[] HpSmu8Bs
		{
			get	{ return ToArray(); }
			set
			{
				// Checked before Clear, so a rejected array leaves the existing units unchanged.
				ChannelUnitCollectionCore.VerifyNoNullNoDup(value);
				Clear();
				AddRange(value);
			}
		}

		public HpSmu8B this[int index]
		{
			get { return (HpSmu8B)base[index]; }
		}

		public override object Clone()
		{
			return new HpSmu8BCollectionCore(this);
		}

		public HpSmu8B[] ToArray()
		{
			// The base builds an array of element type HpSmu8B, so this cast succeeds.
			return (HpSmu8B[])ToArray(typeof(HpSmu8B));
		}

		public void Add(HpSmu8B unit)
		{
			base.Add(unit);
		}
	}
}
