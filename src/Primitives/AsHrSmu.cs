using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// ASU のクラスです。
	/// </summary>
	public class AsHrSmu : Smu, LormeTix.Primitives.ServiceInterface.IAsHrSmu
	{
		#region Private static fields

		/// <summary>
		/// One traits instance is shared by every AsHrSmu, so Traits returns the same object for
		/// all units of this type.
		/// </summary>
		private static readonly AsHrSmuTraits traits = new AsHrSmuTraits();

		#endregion

		/// <summary>
		/// SMU の特性情報を取得します。
		/// </summary>
		public override SmuTraits Traits
		{
			get { return (traits); }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AsHrSmu()
			: base()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="slot">モジュールのスロット位置。</param>
		public AsHrSmu(ModuleSlot slot)
			: this(slot, null)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="slot">モジュールのスロット位置。</param>
		/// <param name="revision">リビジョン。</param>
		public AsHrSmu(ModuleSlot slot, string revision)
			: base(slot, revision)
		{

		}

		#region ChannelUnit members

		/// <summary>
		/// SMU 電流モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return new AsHrSmuImDataDecoder(datumDscr);
		}

		/// <summary>
		/// SMU 電流モニタ データをデコードするための情報を作成します。必要に応じて I オフセット キャンセル補正を行います。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>作成されたデコード情報。</returns>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait)
		{
			// The adjusted decoder is used only when offset information exists for this range and
			// measurement time. Otherwise the plain decoder below is returned, the same one the
			// single-argument overload creates.
			SmuIOffsetInfo iOffsetInfo = this.QueryIOffsetInfo(ranging, ait);
			if (iOffsetInfo != null)
			{
				return (new AsHrSmuImAdjustedDataDecoder(datumDscr, iOffsetInfo));
			}
			return (new AsHrSmuImDataDecoder(datumDscr));
		}

		/// <summary>
		/// SMU 電圧モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return (new AsHrSmuVmDataDecoder(datumDscr));
		}

		/// <summary>
		/// SMU の記述子を作成します。
		/// </summary>
		/// <param name="number">デバイスの端子番号。</param>
		/// <returns>記述子。</returns>
		public override SmuDescriptor CreateDescriptor(int number)
		{
			return (SmuDescriptor.CreateAsHr(number));
		}

		/// <summary>
		/// 固有の型名を取得します。
		/// </summary>
		/// <returns>型名。</returns>
		protected override string GetModel()
		{
			// This text must stay equal to the model string tested in AsHrSmuCollection.Collect.
			// If either one changes alone, units of this type are no longer collected.
			return ("E5287A/E5288A");
		}

		protected override SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
		{
			// This unit reports the 10 pA limited auto ranging class as its auto ranging
			// equivalent.
			return new SmuIm10pALimitedAutoRanging();
		}


		#endregion
	}
}
