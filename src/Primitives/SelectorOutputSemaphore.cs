/*
 * Grants a selector output to one channel. The first non-null channel passed to Acquire becomes
 * the owner, and nothing in this class releases it afterwards.
 */
using System;

using AgtInt = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	public class SelectorOutputSemaphore {

		public SelectorOutputSemaphore ()
		{
			acquirer = null;
		}

		public bool Acquire (AgtInt.Channel channel)
		{
			Throw.ForNull (channel);

			// Once owned, Acquire returns true again only for a channel equal to the owner, so
			// repeated calls by the owner still succeed.
			if (acquirer != null) return acquirer.Equals (channel);

			acquirer = channel;
			return true;
		}

		public bool IsAcquiredBy (AgtInt.Channel channel)
		{
			if (channel == null) return false;
			return channel.Equals (acquirer);
		}


		private AgtInt.Channel acquirer;

	}
}
