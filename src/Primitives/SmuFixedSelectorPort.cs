/*
 * Selector port that connects its channel to the SMU in every state except damping, which does
 * nothing. Idle and Stabilize issue the same ConnectSmu request with Write, while Activate and
 * Inactivate enqueue it.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

    public class SmuFixedSelectorPort : SelectorPort
    {
        public SmuFixedSelectorPort(SelectorChannel channel)
            : base(channel)
        {
        }

        public override void Idle(IControlUnitIO cuio)
        {
            cuio.Write(SelectorPort.ConnectSmu(Channel));
        }
        public override void Activate(IControlUnitIO cuio)
        {
            cuio.Enqueue(SelectorPort.ConnectSmu(Channel));
        }
        public override void Inactivate(IControlUnitIO cuio)
        {
            cuio.Enqueue(SelectorPort.ConnectSmu(Channel));
        }
        /// <summary>
        /// Deliberately empty: this port has no damping step.
        /// </summary>
        public override void Damp(IControlUnitIO cuio)
        {
        }
        public override void Stabilize(IControlUnitIO cuio)
        {
            cuio.Write(SelectorPort.ConnectSmu(Channel));
        }
    }
}
