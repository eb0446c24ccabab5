/*
 * Holds setup context for offline use: a cloned unit configuration, a NullControlUnitIO, an empty
 * matrix context, a retention port collection and a selector flag. The ADC settings read as null
 * and ignore assignments, and BuildProc does nothing. Cloning copies the configuration and
 * retention list but shares the I/O object and matrix context, so commands written through a clone
 * reach the same simulated state.
 */
using System;
using Qual = Agilent.B1500.DataModels.QualifiedDouble;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// ダミーの計測設定に関するコンテキスト情報を保持するクラスです。
	/// </summary>
	public class NullSetupContext : ISetupContext
	{
		#region フィールド
		private UnitConfiguration configuration;
		private NullControlUnitIO cuio;
		private MatrixSetupContext matrix;
		private ChannelUnitPortCollection retention;
		private Boolean selectorSetting;
		#endregion

		#region 明示的なインスタンスインターフェイス
		#region 計測設定に関するコンテキスト情報 ISetupContext
		/// <summary>
		/// Exposes the same simulated I/O object through the explicit interface member.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO Agilent.B1500.Instrumentation.Models.Spa.Primitives.ISetupContext.Cuio
		{
			get
			{
				return (this.cuio);
			}
		}
		#endregion
		#endregion
		#region コンストラクタ
		public NullSetupContext() :
			this(new UnitConfiguration())
		{
		}
		/// <summary>
		/// 配置情報を指定して、<see cref="NullSetupContext" />オブジェクトを新規作成します。
		/// </summary>
		/// <param name="config">配置情報を保持する <see cref="UnitConfiguration" /> オブジェクト。</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="config" /> が <B>null</B> です。</para>
		/// </exception>
		public NullSetupContext(UnitConfiguration config)
		{
			// The caller's configuration is cloned, so later changes to it do not reach this
			// context.
			this.configuration = (UnitConfiguration)Verify.NotNull(config).Clone();
			this.cuio = new NullControlUnitIO();
			this.matrix = new MatrixSetupContext(new MatrixConfiguration());
			this.retention = new ChannelUnitPortCollection();
			this.selectorSetting = false;
		}
		protected NullSetupContext(NullSetupContext x)
		{
			this.configuration = (UnitConfiguration)x.configuration.Clone();
			// Shared with the source context rather than copied, along with the matrix context.
			this.cuio = x.cuio;
			this.matrix = x.matrix;
			// A new collection over the same ports, so adding or removing ports in one context
			// leaves the other unchanged.
			this.retention = new ChannelUnitPortCollection(x.retention.ToArray());
			this.selectorSetting = x.selectorSetting;
		}
		#endregion
		#region プロパティ
		public UnitConfiguration Configuration
		{
			get
			{
				return (this.configuration);
			}
		}
		public IControlUnitIO Cuio
		{
			get
			{
				return (this.cuio);
			}
		}
		public IMatrixSetupContext Matrix
		{
			get
			{
				return (this.matrix);
			}
		}
		public ChannelUnitPortCollection Retention
		{
			get
			{
				return (this.retention);
			}
		}
		public AitHs HsAdcSetting
		{
			get
			{
				// Null on read and assignments are dropped; the high-resolution setting behaves
				// the same.
				return (null);
			}
			set
			{
			}
		}
		public AitHr HrAdcSetting
		{
			get
			{
				return (null);
			}
			set
			{
			}
		}
		public Boolean SelectorSetting
		{
			get
			{
				return (this.selectorSetting);
			}
			set
			{
				this.selectorSetting = value;
			}
		}
		#endregion
		#region メソッド
		public ResourceDescriptorSet GetResourceDescriptors()
		{
			// Descriptors come from the configuration's map, which this context owns as its own
			// clone.
			return (this.configuration.Map.GetResourceDescriptors());
		}
		public void BuildProc()
		{
		}
		#endregion
		#region ICloneable メンバ
		public Object Clone()
		{
			return (new NullSetupContext(this));
		}
		#endregion
	}
}
