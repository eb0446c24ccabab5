using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// SMU（Source/Monitoring Unit）のクラスです。
	/// </summary>
	[XmlRoot("Smu", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public abstract class Smu : ChannelUnit, LormeTix.Primitives.ServiceInterface.ISmu
	{
		private SmuIOffsetInfo iOffsetInfo;
		/// <summary>
		/// Null whenever ConfineVsRange could not resolve a range. Auto integration-time modes then
		/// never qualify for offset cancel.
		/// </summary>
		private SmuVsRange boundVsRange;

		/// <summary>
		/// SMU の特性情報を取得します。
		/// </summary>
		[XmlIgnore]
		public abstract SmuTraits Traits { get; }

		/// <summary>
		/// SMU 電流モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public abstract SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr);

		/// <summary>
		/// SMU 電流モニタ データをデコードするための情報を作成します。必要に応じて I オフセット キャンセル補正を行います。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>作成されたデコード情報。</returns>
		/// <remarks>I オフセット キャンセル補正ができない場合は補正を行わない情報が設定されます。</remarks>
		public abstract SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr, SmuImRanging ranging, Ait ait);

		/// <summary>
		/// SMU 電圧モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public abstract SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr);

		/// <summary>
		/// SMU の記述子を作成します。
		/// </summary>
		/// <param name="number">デバイスの端子番号。</param>
		/// <returns>記述子。</returns>
		public abstract SmuDescriptor CreateDescriptor(int number);

		/// <summary>
		/// Gets the limited auto ranging that is used in place of auto ranging.
		/// </summary>
		/// <returns>Limited auto ranging equivalent to auto ranging.</returns>
		protected abstract SmuImLimitedAutoRanging GetImAutoRangingEquivalent();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected Smu()
			: base()
		{
			this.iOffsetInfo = null;
			this.boundVsRange = null;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="slot">モジュールのスロット位置。</param>
		/// <param name="revision">リビジョン。</param>
		protected Smu(ModuleSlot slot, string revision)
			: base(slot, revision)
		{
			this.iOffsetInfo = null;
			this.boundVsRange = null;
		}

		#region Public

		/// <summary>
		/// I オフセット キャンセル補正の設定の有無を取得します。
		/// </summary>
		[XmlIgnore]
		public bool IOffsetCancelApplicable
		{
			// True only means offset data is present. Whether it applies to a given ranging and
			// integration time is decided by QueryIOffsetInfo.
			get { return (this.iOffsetInfo != null); }
		}

		/// <summary>
		/// I オフセット キャンセル補正 情報を設定します。
		/// </summary>
		/// <param name="iOffsetInfo">I オフセット キャンセル補正 情報。</param>
		public void SetIOffsetInfo(SmuIOffsetInfo iOffsetInfo)
		{
			this.iOffsetInfo = iOffsetInfo;
		}

		/// <summary>
		/// Vs の範囲を設定します。
		/// </summary>
		/// <param name="ranging">Vs レンジング。</param>
		/// <param name="maximum">Vs の最大値。</param>
		public void ConfineVsRange(SmuVsRanging ranging, double maximum)
		{
			// Any ArgumentException from the lookup, including its ArgumentNullException and
			// ArgumentOutOfRangeException subclasses, clears the bound instead of propagating, so
			// an earlier range is never kept.
			try
			{
				this.boundVsRange = this.Traits.GetVsRange(ranging, maximum);
			}
			catch (ArgumentException)
			{
				this.boundVsRange = null;
			}
		}

		/// <summary>
		/// SMU 電流モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <returns>作成されたデコード情報。</returns>
		public SmuMonitorDataDecoder CreateImDataDecoder()
		{
			// Descriptor number 0 is used only to obtain a default current datum name.
			return (this.CreateImDataDecoder(new DatumDescriptor(this.CreateDescriptor(0).IName)));
		}

		/// <summary>
		/// チャネル付き SMU 電流モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public SmuMonitorDataDecoder CreateStrictImDataDecoder(DatumDescriptor datumDscr)
		{
			// SetChannel mutates the decoder it is given and returns that same instance.
			return (this.SetChannel(this.CreateImDataDecoder(datumDscr)));
		}

		/// <summary>
		/// SMU 電圧モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <returns>作成されたデコード情報。</returns>
		public SmuMonitorDataDecoder CreateVmDataDecoder()
		{
			return (this.CreateVmDataDecoder(new DatumDescriptor(this.CreateDescriptor(0).VName)));
		}

		/// <summary>
		/// チャネル付き SMU 電圧モニタ データをデコードするための情報を作成します。
		/// </summary>
		/// <param name="datumDscr">データ記述子。</param>
		/// <returns>作成されたデコード情報。</returns>
		public SmuMonitorDataDecoder CreateStrictVmDataDecoder(DatumDescriptor datumDscr)
		{
			return (this.SetChannel(this.CreateVmDataDecoder(datumDscr)));
		}

		#endregion

		#region Protected

		/// <summary>
		/// I オフセット キャンセル補正の設定を取得します。
		/// </summary>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>I オフセット キャンセル補正の設定。</returns>
		/// <exception cref="ArgumentNullException">ranging が null です。</exception>
		/// <remarks>上記の場合のほか、I オフセット キャンセル補正ができない場合は null を返します。</remarks>
		protected SmuIOffsetInfo QueryIOffsetInfo(SmuImRanging ranging, Ait ait)
		{
			// Null arguments throw before the applicability check. Otherwise the result is null
			// whenever offset cancel cannot be applied.
			Throw.ForNullArgs(ranging, ait);

			if (!this.IsIOffsetCancelApplicable(ranging, ait))
			{
				return null;
			}

			return iOffsetInfo;
		}

		#endregion

		#region Private

		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(SmuImRanging ranging, Ait ait)
		{
			// Guards the overloads below, which all dereference iOffsetInfo without checking it.
			if (this.iOffsetInfo == null)
			{
				return false;
			}

			// Both the integration time and every range entry the ranging needs must qualify.
			return (this.IsIOffsetCancelApplicable(ait, ranging) && this.IsIOffsetCancelApplicable(ranging));
		}

		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ait">電流測定時間。</param>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(Ait ait, SmuImRanging ranging)
		{
			// PLC mode is tested before the type checks, so a PLC-mode instance is judged by
			// coefficient count whatever its subclass. A coefficient equal to IntegPlcCount still
			// qualifies.
			if (ait.Mode == Ait.Modes.Plc)
			{
				return (ait.Coeff <= this.iOffsetInfo.IntegPlcCount);
			}
			if (ait is AitHrAuto)
			{
				// Auto modes need the confined Vs range to convert to seconds, so without it they
				// never qualify.
				if (this.boundVsRange == null) { return false; }

				return (this.IsIOffsetCancelApplicable(ait as AitHrAuto, ranging));
			}
			if (ait is AitHsAuto)
			{
				if (this.boundVsRange == null) { return false; }

				return (this.IsIOffsetCancelApplicable(ait as AitHsAuto, ranging));
			}
			if (ait is AitHrManual)
			{
				return (this.IsIOffsetCancelApplicable(ait as AitHrManual));
			}
			else if (ait is AitHsManual)
			{
				return (this.IsIOffsetCancelApplicable(ait as AitHsManual));
			}

			// Unrecognised integration-time types never qualify.
			return false;
		}


		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ait">電流測定時間。</param>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(AitHrAuto ait, SmuImRanging ranging)
		{
			if (ranging is SmuImAutoRanging)
			{
				// Auto ranging is timed as the limited auto ranging from
				// GetImAutoRangingEquivalent. The converted time must not exceed the stored
				// integration time.
				return (ait.ToSeconds(GetImAutoRangingEquivalent(), boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}
			else if (ranging is SmuImLimitedAutoRanging)
			{
				return (ait.ToSeconds(ranging as SmuImLimitedAutoRanging, boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}
			else if (ranging is SmuImFixedRanging)
			{
				return (ait.ToSeconds(ranging as SmuImFixedRanging, boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}

			return false;
		}

		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ait">電流測定時間。</param>
		/// <param name="ranging">電流レンジの設定。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(AitHsAuto ait, SmuImRanging ranging)
		{
			if (ranging is SmuImAutoRanging)
			{
				// Same rule as the high-resolution auto overload.
				return (ait.ToSeconds(GetImAutoRangingEquivalent(), boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}
			else if (ranging is SmuImLimitedAutoRanging)
			{
				return (ait.ToSeconds(ranging as SmuImLimitedAutoRanging, boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}
			else if (ranging is SmuImFixedRanging)
			{
				return (ait.ToSeconds(ranging as SmuImFixedRanging, boundVsRange) <= iOffsetInfo.GetIntegTimeInSeconds());
			}

			return false;
		}


		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(AitHrManual ait)
		{
			// Manual modes convert to seconds without the Vs range, so they do not depend on
			// ConfineVsRange.
			return (ait.ToSeconds() <= iOffsetInfo.GetIntegTimeInSeconds());
		}

		/// <summary>
		/// I オフセット キャンセル補正ができるかどうかを調べます。
		/// </summary>
		/// <param name="ait">電流測定時間。</param>
		/// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
		private bool IsIOffsetCancelApplicable(AitHsManual ait)
		{
			return (ait.ToSeconds() <= iOffsetInfo.GetIntegTimeInSeconds());
		}


    /// <summary>
    /// I オフセット キャンセル補正ができるかどうかを調べます。
    /// </summary>
    /// <param name="ranging">電流レンジの設定。</param>
    /// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
    private bool IsIOffsetCancelApplicable(SmuImRanging ranging)
    {
      if (ranging is SmuImAutoRanging)
      {
        // Auto ranging is checked as its limited auto equivalent, so the cumulative entry rule
        // applies.
        return (this.IsIOffsetCancelApplicable(this.GetImAutoRangingEquivalent()));
      }
      else if (ranging is SmuImLimitedAutoRanging)
      {
        return (this.IsIOffsetCancelApplicable(ranging as SmuImLimitedAutoRanging));
      }
      else if (ranging is SmuImFixedRanging)
      {
        return (this.IsIOffsetCancelApplicable(ranging as SmuImFixedRanging));
      }

      return false;
    }

    /// <summary>
    /// I オフセット キャンセル補正ができるかどうかを調べます。
    /// </summary>
    /// <param name="ranging">電流レンジの設定。</param>
    /// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
    private bool IsIOffsetCancelApplicable(SmuImLimitedAutoRanging ranging)
    {
      // The rule is cumulative: a boundary needs its own entry plus every entry above it through
      // Im1nARange. I10nA and I1nA both need only Im1nARange. An entry equal to
      // DataFmtXBin4B.Empty counts as missing, and unknown boundaries return false.
      if (ranging.Boundary.Equals(SmuRanging.IBoundary.I10nA))
      {
        return !this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty);
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I1nA))
      {
        return !this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty);
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I100pA))
      {
        return (!this.iOffsetInfo.Im100pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty));
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I10pA))
      {
        return (!this.iOffsetInfo.Im10pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im100pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty)
          );
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I1pA))
      {
        return (!this.iOffsetInfo.Im1pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im10pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im100pARange.Equals(DataFmtXBin4B.Empty)
          && !this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty)
          );
      }

      return false;
    }

    /// <summary>
    /// I オフセット キャンセル補正ができるかどうかを調べます。
    /// </summary>
    /// <param name="ranging">電流レンジの設定。</param>
    /// <returns>I オフセット キャンセル補正ができる場合は true を、それ以外の場合は false。</returns>
    private bool IsIOffsetCancelApplicable(SmuImFixedRanging ranging)
    {
      // Fixed ranging needs a single entry, the one for its boundary. I10nA and I1nA both check
      // Im1nARange.
      if (ranging.Boundary.Equals(SmuRanging.IBoundary.I10nA))
      {
        return (!this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty));
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I1nA))
      {
        return (!this.iOffsetInfo.Im1nARange.Equals(DataFmtXBin4B.Empty));
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I100pA))
      {
        return (!this.iOffsetInfo.Im100pARange.Equals(DataFmtXBin4B.Empty));
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I10pA))
      {
        return (!this.iOffsetInfo.Im10pARange.Equals(DataFmtXBin4B.Empty));
      }
      else if (ranging.Boundary.Equals(SmuRanging.IBoundary.I1pA))
      {
        return (!this.iOffsetInfo.Im1pARange.Equals(DataFmtXBin4B.Empty));
      }

      return false;
    }


		/// <summary>
		/// SMU 固有のデコーダにできる限り、入力されたデコーダをカスタマイズして返します。
		/// </summary>
		/// <param name="decoder">SMU 固有の情報を付加していないデコーダ。</param>
		/// <returns>SMU 固有のデコーダにできる限りカスタマイズしたデコーダ。</returns>
		private SmuMonitorDataDecoder SetChannel(SmuMonitorDataDecoder decoder)
		{
			// Overwrites any channel already set on the decoder.
			decoder.Channel = this.Channel;
			return (decoder);
		}

		#endregion
	}
	
}
