/*
 * Checks that each channel's pulse delay in a multi-channel pulse setup stays within the maximum
 * that the SMU's timing traits allow for that channel's duration and the shared period. It throws
 * on the first channel that exceeds this maximum. A zero period skips the check entirely.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	using Qual = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceQualifier;


	using SmuDescriptor = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;



	public static class SmuPulsePeakTimingInspector
	{
		public static void Inspect(ISetupContext context, MultiChannelIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(pulse);

			var period = pulse.Period.Value;
			// A zero period means automatic, so there is no fixed period to check delays against.
			if(period == 0)
				return;

			var sequence = pulse.Sequence;
			for(var i = 0; i < sequence.Count; i++)
			{
				var channel = sequence[i].Pulse;
				var delay = channel.DelayTime.Value;
				var duration = channel.Duration.Value;
				AssertConformity(context, channel.SmuDscr, delay, duration, period);
			}
		}

		private static void AssertConformity(ISetupContext context, SmuDescriptor unit, double delay, double duration, double period)
		{
			var traits = GetConcreteSmu(context, unit).Traits.PulseTiming;
			var delay_max = 0.0;
			// The comparison uses the returned limit, and a delay equal to it passes; delay_max is
			// filled by the traits and passed only to the exception.
			if(delay > traits.GetMaxPulseDelay(duration, period, out delay_max).Value)
			{
				throw new SmuPulsePeakTimingOutOfRangeException(unit.ToString(), delay, duration, delay_max, period);
			}
		}

		private static Smu GetConcreteSmu(ISetupContext context, SmuDescriptor smuDscr)
		{
			return context.Configuration.Map[smuDscr];
		}
	}
}
