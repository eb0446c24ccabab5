/*
 * Keeps an ordered sequence of channel monitor setups and creates new entries from resource
 * descriptors through a provider set. Each SMU I-V monitor that is added or preset gets the
 * default current-ranging predicate stored by PresetDefault. Calling PresetDefault first therefore
 * makes later Add, Insert and AddRange calls apply it too. Lookups, moves and removal accept the
 * service-interface type and forward to the base sequence after a cast to Setup.
 * GetMonitoredChannels reports the channels of the enabled entries that do not use a dummy board.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Ax = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// モニタ測定要素のリストを管理するアイテムの型が限定されたシーケンスです。
	/// </summary>
	public class MonitorSetupSequence : SetupSequence, Ax.IMonitorSetupSequence
	{
		private ChannelUnitMonitorSetupProviderSet providers;
		/// <summary>
		/// Stays null until PresetDefault is called; it is passed to IMonitor.PresetDefault of each
		/// SMU I-V monitor setup that is created here.
		/// </summary>
		private SmuIMonitorSetup.RangingPredicate defaultSmuImRanging;

		/// <summary>
		/// 初期化
		/// </summary>
		public MonitorSetupSequence()
			: this(new ChannelUnitMonitorSetupProviderSet()) {}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="setups"></param>
		public MonitorSetupSequence(ChannelUnitMonitorSetup[] setups)
			: this(setups, new ChannelUnitMonitorSetupProviderSet()) {}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="providers"></param>
		protected MonitorSetupSequence(ChannelUnitMonitorSetupProviderSet providers)
		{
			Throw.ForNull(providers);

			this.providers = providers;
			defaultSmuImRanging = null;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="setups"></param>
		/// <param name="providers"></param>
		protected MonitorSetupSequence(ChannelUnitMonitorSetup[] setups, ChannelUnitMonitorSetupProviderSet providers)
			: base(setups)
		{
			Throw.ForNull(providers);

			this.providers = providers;
			defaultSmuImRanging = null;
		}

		/// <summary>
		/// コピーを生成するのに使います・
		/// </summary>
		/// <param name="x">複製する対象</param>
		protected MonitorSetupSequence(MonitorSetupSequence x)
			: base(x)
		{
			// The provider set is shared, not copied, and the ranging predicate is not carried
			// over, so entries added to the clone get a null predicate until PresetDefault is
			// called on the clone.
			providers = x.providers;
			defaultSmuImRanging = null;
		}

		Ax.IChannelUnitMonitorSetup Ax.IMonitorSetupSequence.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// 指定位置の要素を取得します。
		/// </summary>
		public new ChannelUnitMonitorSetup this[int index]
		{
			// The cast throws InvalidCastException if the base sequence holds an item of another
			// type.
			get { return (ChannelUnitMonitorSetup)base[index]; }
		}

		// CLONE

		/// <summary>
		/// このインスタンスの複製を生成します。
		/// </summary>
		/// <returns>この要素に含まれるすべての要素の複製を含む MonitorItemSet。</returns>
		public override object Clone()
		{
			return new MonitorSetupSequence(this);
		}

		// COMMAND

		public MonitorSetupSequence PresetDefault(SmuIMonitorSetup.RangingPredicate defaultRanging)
		{
			// Stores the predicate for future entries, then applies it to each current entry;
			// returns this so calls can be chained.
			defaultSmuImRanging = defaultRanging;
			for (int i = 0; i < Count; i += 1)
				PresetDefaultRanging(this[i]);
			return this;
		}

		// QUERY

		public int IndexOf(Ax.IChannelUnitMonitorSetup setup)
		{
			// An argument that is not a Setup becomes null before the base lookup.
			return base.IndexOf(setup as Setup);
		}

		/// <summary>
		/// リソース記述子に一致する項目の位置を検索します。
		/// </summary>
		/// <param name="resDscr">検索対象のリソース記述子</param>
		/// <returns>リソース記述子に一致する項目がない場合は-1。</returns>
		public int IndexOf(IResourceDescriptor resDscr)
		{
			// Matches entries whose ResDscr equals resDscr, through the ResourceEquality
			// predicate.
			return IndexOf(new ResourceEquality(resDscr));
		}

		// COMMAND

		/// <summary>
		/// これを使用して、リソース記述子を元に、新規要素を <see cref="MonitorSetupSequence"/> の指定
		/// インデックスに挿入します。
		/// </summary>
		public ChannelUnitMonitorSetup Insert(int index, IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);

			// If the provider returns null for this resource, nothing is inserted and null is
			// returned.
			ChannelUnitMonitorSetup setup = PresetDefaultRanging(providers.Create(Context, resDscr));
			if (null != setup)
				base.Insert(index, setup);

			return setup;
		}

		/// <summary>
		/// リソース記述子を元に、新規要素を <see cref="MonitorSetupSequence"/> に追加します。
		/// </summary>
		/// <param name="resDscr"></param>
		/// <returns></returns>
		public ChannelUnitMonitorSetup Add(IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);

			ChannelUnitMonitorSetup setup = PresetDefaultRanging(providers.Create(Context, resDscr));
			if (null != setup)
				base.Add(setup);

			return setup;
		}

		/// <summary>
		/// 指定したリソース記述子の要素のスナップショットを取得し、それを、新規要素を <see cref="MonitorSetupSequence"/> に追加します。
		/// </summary>
		/// <param name="resDscrs">複製する要素配列。</param>
		/// <exception cref="System.ArgumentNullException">resDscr が null です。</exception>
		public void AddRange(IResourceDescriptorSet resDscrs)
		{
			Throw.ForNull(resDscrs);

			ChannelUnitMonitorSetup[] setups = new ChannelUnitMonitorSetup[resDscrs.Count];
			for (int i = 0; i < setups.Length; i += 1)
			{
				// All setups are created before any is added; if the provider returns null for any
				// resource, the method returns without adding any of them.
				setups[i] = PresetDefaultRanging(providers.Create(Context, resDscrs[i]));
				if (null == setups[i]) return;
			}

			AddRange(setups);
		}

		/// <summary>
		/// これを使用して、指定された要素を <see cref="MonitorSetupSequence"/> 内で移動します。
		/// </summary>
		/// <param name="setup">移動する要素</param>
		/// <param name="step">移動するステップ数。正数なら上へ移動する。</param>
		/// <returns>指定された要素が含まれ移動先の位置を表すインデックスです。</returns>
		public int Move(Ax.IChannelUnitMonitorSetup setup, int step)
		{
			// Cast to Setup; an argument of another type is passed on as null.
			return base.Move(setup as Setup, step);
		}

		public void Remove(Ax.IChannelUnitMonitorSetup setup)
		{
			base.Remove(setup as Setup);
		}

		/// <summary>
		/// このインスタンスの要素で表される配列を作ります。
		/// </summary>
		/// <returns>このインスタンスの要素で表される配列</returns>
		public ChannelUnitMonitorSetup[] ToArray()
		{
			return (ChannelUnitMonitorSetup[])base.ToArray(typeof(ChannelUnitMonitorSetup));
		}

		// CUSTOMER

		/// <summary>
		/// このシーケンスに含まれるすべてのモニタ設定のチャネル設定を取得します。
		/// </summary>
		/// <returns>すべてのモニタ設定のチャネル設定。</returns>
		/// <remarks>モニタ回数の設定が無効(0)になっているモニタ設定に関連するチャネルは除外します。</remarks>
		public ChannelCollection GetMonitoredChannels()
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			for (int i = 0; i < Count; i += 1)
			{
				ChannelUnitMonitorSetup target = this[i];
				// ダミーのボードや無効なモニタ設定はスキップ
				if (!(target.ChannelUnit is NullSmu) && target.Enabled)
					list.Add(target.ChannelUnit.Channel);
			}
			return new ChannelCollection((Channel[])list.ToArray(typeof(Channel)));
		}

		// PROCEDURE

		private ChannelUnitMonitorSetup PresetDefaultRanging(ChannelUnitMonitorSetup setup)
		{
			// Only SmuIvMonitorSetup entries are changed; for any other type the cast yields null
			// and the setup is returned unchanged.
			PresetDefaultRanging(setup as SmuIvMonitorSetup);
			return setup;
		}

		private void PresetDefaultRanging(SmuIvMonitorSetup setup)
		{
			if (null == setup)
				return;
			setup.IMonitor.PresetDefault(defaultSmuImRanging);
		}

		public class ResourceEquality : IPredicate
		{
			readonly IResourceDescriptor key;

			public ResourceEquality(IResourceDescriptor key)
			{
				this.key = key;
			}

			public bool Test(Setup x)
			{
				ChannelUnitMonitorSetup setup = x as ChannelUnitMonitorSetup;
				// Setups that are not ChannelUnitMonitorSetup never match.
				return (null != setup) && setup.ResDscr.Equals(key);
			}
		}
	}
}
