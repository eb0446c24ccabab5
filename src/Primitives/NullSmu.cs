/*
 * Represents an empty SMU slot. It reports the model "NONE", shares one traits instance across all
 * objects, and creates the matching null descriptor and null data decoders. The ranging and timing
 * arguments of the full decoder overload are ignored, and the auto-ranging equivalent is the 1 nA
 * limited ranging.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Qual = Agilent.B1500.DataModels.QualifiedDouble;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// SMU が装着されていないことを表すダミーの SMU クラスです。
	/// </summary>
	[XmlRoot("NullSmu", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class NullSmu : Smu
	{
		#region static フィールド
		/// <summary>
		/// One traits object shared by every NullSmu.
		/// </summary>
		private static readonly NullSmuTraits traits = new NullSmuTraits();
		#endregion

		/// <summary>
		/// <see cref="NullSmu" />のコンストラクタです。
		/// </summary>
		public NullSmu()
		{
		}
		/// <summary>
		/// 配置情報を指定して<see cref="NullSmu" />オブジェクトを新規作成します。
		/// </summary>
		/// <param name="slot">この Unit が配置されているスロット情報。</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="slot" /> が <B>null</B> です。</para>
		/// </exception>
		public NullSmu(ModuleSlot slot) :
			base(slot, String.Empty)
		{
		}

		public override SmuTraits Traits
		{
			get
			{
				return (traits);
			}
		}

		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return (new NullSmuImDataDecoder(datumDscr));
		}

		/// <summary>
		/// Same decoder as the single-argument overload; ranging and ait do not affect it.
		/// </summary>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait)
		{
			return (new NullSmuImDataDecoder(datumDscr));
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return (new NullSmuVmDataDecoder(datumDscr));
		}

		public override SmuDescriptor CreateDescriptor(Int32 number)
		{
			return (SmuDescriptor.CreateNullSmu(number));
		}

		protected override String GetModel()
		{
			// Fixed model string reported for an empty slot.
			return ("NONE");
		}

		protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			// A new ranging object on each call.
			return new SmuIm1nALimitedAutoRanging();
		}
	}
}
