/*
 * Selector wrapper that adds no selector layer: no port counts as subordinate, wrapping hands the
 * port through a null check, and no channel has inputs.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// ダミーのセレクタ接続口オブジェクトを取得するためのラッパクラスです。
	/// </summary>
	public class NullSelectorPortWrapper : ISelectorPortWrapper
	{
		public NullSelectorPortWrapper()
		{
		}

		public Boolean IsSubordinate(ChannelUnitPort port)
		{
			return (false);
		}

		public SelectorChannelUnitPort Wrap(SelectorChannelUnitPort port)
		{
			// The selector list overload delegates here and ignores its list.
			return (Typesafe.ThrowForNull(port));
		}

		public SelectorChannelUnitPort Wrap(SelectorChannelUnitPort port, IList<ISelectorPortWrapper> selectors)
		{
			return (this.Wrap(port));
		}

		public IList<Channel> QueryInputs(Channel ch)
		{
			// A new empty list on every call.
			return (new List<Channel>());
		}
	}
}
