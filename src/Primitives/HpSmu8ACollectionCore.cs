/*
 * XML-serializable store of HpSmu8A units built on ChannelUnitCollectionCore. HpSmu8As is the
 * serialized form. Its getter returns a fresh array, and its setter checks for nulls and
 * duplicates before replacing all contents. The indexer and ToArray cast the base storage to
 * HpSmu8A.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Xml.Serialization;

	[XmlRoot("HpSmu8ACollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class HpSmu8ACollectionCore : ChannelUnitCollectionCore
	{
		public HpSmu8ACollectionCore()
		{
		}

		protected HpSmu8ACollectionCore(HpSmu8ACollectionCore x)
			: base(x)
		{
		}

		public HpSmu8A[] HpSmu8As
		{
			get	{ return ToArray(); }
			set
			{
				// Validation runs before Clear, so rejected input leaves the current contents
				// intact.
				ChannelUnitCollectionCore.VerifyNoNullNoDup(value);
				Clear();
				AddRange(value);
			}
		}

		public HpSmu8A this[int index]
		{
			get { return (HpSmu8A)base[index]; }
		}

		public override object Clone()
		{
			return new HpSmu8ACollectionCore(this);
		}

		public HpSmu8A[] ToArray()
		{
			// The base fills an array of the given element type, which makes the cast to HpSmu8A[]
			// valid.
			return (HpSmu8A[])ToArray(typeof(HpSmu8A));
		}

		public void Add(HpSmu8A unit)
		{
			base.Add(unit);
		}
	}
}
