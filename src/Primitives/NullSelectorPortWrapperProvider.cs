/*
 * Provider reporting itself as null that hands out a fresh selector wrapper on each Create.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// ダミーのセレクタ接続口オブジェクトを取得するラッパプロバイダクラスです。
	/// </summary>
	public class NullSelectorPortWrapperProvider : ISelectorPortWrapperProvider
	{
		public NullSelectorPortWrapperProvider()
		{
		}

		public Boolean IsNull
		{
			// Always true, which lets callers tell this provider apart from real ones.
			get { return (true); }
		}

		public ISelectorPortWrapper Create()
		{
			return (new NullSelectorPortWrapper());
		}
	}
}
