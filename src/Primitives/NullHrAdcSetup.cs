/*
 * Provides placeholder ADC setup objects that accept assignments without storing them and perform
 * no setup. NullHrAdcSetup owns one integration-time object created in its constructor and returns
 * it on every read, while the other descriptor properties hand out fresh empty objects or null.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Qual = Agilent.B1500.DataModels.QualifiedDouble;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// <see cref="NullHrAdcSetup" /> オブジェクトの ADC 積分時間の設定コンテキストを表します。
	/// </summary>
	public class NullHrAdcIntegTimeSetup : Setup, IHrAdcIntegTimeSetup
	{
		#region static フィールド
		/// <summary>
		/// A single NaN instance shared by every object of this class.
		/// </summary>
		private static readonly Qual nan = new Qual(Double.NaN);
		#endregion

		#region コンストラクタ
		public NullHrAdcIntegTimeSetup()
		{
		}
		#endregion
		#region プロパティ
		public IQualifiedDouble Coeff
		{
			get
			{
				// Always NaN; values assigned to the setter are dropped.
				return (nan);
			}
			set
			{
			}
		}
		#endregion
		#region SetUp メソッド
		public override void SetUp()
		{
		}
		#endregion
	}

	/// <summary>
	/// <see cref="NullSmu" /> オブジェクトの ADC 積分/平均時間の設定コンテキストを表します。
	/// </summary>
	public class NullHrAdcSetup : Setup, IHrAdcSetup
	{
		#region フィールド
		private NullHrAdcIntegTimeSetup integTime;
		#endregion

		#region コンストラクタ
		public NullHrAdcSetup()
		{
			// The same integration-time object is returned by each read of IntegTime.
			this.integTime = new NullHrAdcIntegTimeSetup();
		}
		#endregion
		#region プロパティ
		public IDescriptor AutoZeroSwitch
		{
			get
			{
				// A new empty descriptor on each read, so callers never share one instance.
				return (new Descriptor());
			}
			set
			{
			}
		}
		public IDescriptorSet AutoZeroSwitches
		{
			get
			{
				return (new DescriptorSet());
			}
		}
		public IDescriptor Mode
		{
			get
			{
				return (new Descriptor());
			}
			set
			{
			}
		}
		public IDescriptorSet Modes
		{
			get
			{
				return (new DescriptorSet());
			}
		}
		public IHrAdcIntegTimeSetup IntegTime
		{
			get
			{
				return (this.integTime);
			}
			set
			{
			}
		}
		public IHrAdcAutoIntegTimeSetup Auto
		{
			get
			{
				// The automatic, manual and PLC sub-setups are all null, so callers must check
				// before use.
				return (null);
			}
		}
		public IHrAdcManualIntegTimeSetup Manual
		{
			get
			{
				return (null);
			}
		}
		public IHrAdcPlcIntegTimeSetup Plc
		{
			get
			{
				return (null);
			}
		}
		#endregion
		#region SetUp メソッド
		public override void SetUp()
		{
		}
		#endregion
	}
}
