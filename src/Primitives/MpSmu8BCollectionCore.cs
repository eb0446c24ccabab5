/*
 * Typed collection of MpSmu8B units built on ChannelUnitCollectionCore, marked as an XML root. The
 * MpSmu8Bs property exposes the contents as an array, and the indexer, ToArray and Add narrow the
 * base members to MpSmu8B.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Xml.Serialization;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;


	[XmlRoot("MpSmu8BCollectionCore", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class MpSmu8BCollectionCore: ChannelUnitCollectionCore {
		public MpSmu8BCollectionCore(): base() {}

		protected MpSmu8BCollectionCore(MpSmu8BCollectionCore x): base(x) {}
		public MpSmu8B[] MpSmu8Bs {
			get { return ToArray(); }
			// Replaces the whole contents. The array is checked before Clear, so if the check
			// throws, the existing units stay in place.
			set {
				VerifyNoNullNoDup(value);
				Clear(); 
				AddRange(value);
			}
		}
		new public MpSmu8B this[int index] {
			get { return (MpSmu8B) base[index]; }	
		}
		/// <summary>
		/// Uses the protected copy constructor, so the clone keeps this derived type.
		/// </summary>
		override public object Clone() { return new MpSmu8BCollectionCore(this); }
    	new public MpSmu8B[] ToArray() { return (MpSmu8B[]) base.ToArray(typeof(MpSmu8B)); }
		new public void Add(MpSmu8B unit) { base.Add(unit); }
	}	
}
