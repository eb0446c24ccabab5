/*
 * Selector port tied to SelectorChannel.Null whose idle, activate, inactivate, damp and stabilize
 * steps leave the control unit untouched.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// ダミーのセレクタ接続口オブジェクトです。状態を変化させる各操作では何も行いません。
	/// </summary>
	public class NullSelectorPort : SelectorPort
	{
		public NullSelectorPort() :
			base(SelectorChannel.Null)
		{
		}

		public override void Idle(IControlUnitIO cuio)
		{
		}

		public override void Activate(IControlUnitIO cuio)
		{
		}

		public override void Inactivate(IControlUnitIO cuio)
		{
		}

		public override void Damp(IControlUnitIO cuio)
		{
		}

		public override void Stabilize(IControlUnitIO cuio)
		{
		}
	}
}
