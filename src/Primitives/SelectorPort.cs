/*
 * Defines what a selector needs to do at each life-cycle step of a channel port.
 * AuxBasedSelectorPort writes the command built by ConnectAux on Idle and Stabilize, enqueues the
 * ConnectSmu and ConnectAux commands on Activate and Inactivate, and sends nothing on Damp.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using SelectorChannel = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SelectorChannel;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public abstract class SelectorPort
	{
		private SelectorChannel channel;

		public SelectorPort(SelectorChannel channel)
		{
			// The selector channel is required; a null one throws here, so Channel is never null
			// in subclasses.
			Throw.ForNull(channel);

			this.channel = channel;
		}

		protected SelectorChannel Channel { get { return channel; } }

		public abstract void Idle(IControlUnitIO cuio);

		public abstract void Activate(IControlUnitIO cuio);

		public abstract void Inactivate(IControlUnitIO cuio);

		public abstract void Damp(IControlUnitIO cuio);

		public abstract void Stabilize(IControlUnitIO cuio);

		/// <summary>
		/// Resume sends nothing unless a subclass overrides it.
		/// </summary>
		public virtual void Resume(IControlUnitIO cuio)
		{
		}

		public static ICommand Disconnect(SelectorChannel channel)
		{
			return null;
		}

		public static ICommand DisconnectAux(SelectorChannel channel)
		{
			return null;
		}

		public static ICommand ConnectSmu(SelectorChannel channel)
		{
			return null;
		}

		public static ICommand ConnectAux(SelectorChannel channel)
		{
			return null;
		}
	}

	public class AuxBasedSelectorPort : SelectorPort
	{
		public AuxBasedSelectorPort(SelectorChannel channel) : base(channel) {}

		public override void Idle(IControlUnitIO cuio)
		{
			cuio.Write(ConnectAux(Channel));
		}

		public override void Activate(IControlUnitIO cuio)
		{
			cuio.Enqueue(ConnectSmu(Channel));
		}

		public override void Inactivate(IControlUnitIO cuio)
		{
			cuio.Enqueue(ConnectAux(Channel));
		}

		/// <summary>
		/// Damping leaves the selector state alone.
		/// </summary>
		public override void Damp(IControlUnitIO cuio)
		{
		}

		public override void Stabilize(IControlUnitIO cuio)
		{
			cuio.Write(ConnectAux(Channel));
		}
	}
}
