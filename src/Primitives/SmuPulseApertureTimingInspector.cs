/*
 * Checks whether an SMU pulse setup can be measured with the high-speed ADC's equivalent aperture
 * time, and throws a typed exception when it cannot. Each public Inspect null-checks its
 * arguments. For each channel it then looks up the concrete Smu through the context's
 * configuration map and asks that SMU's pulse timing traits either for an automatic measurement
 * delay or for a maximum delay. For multi-channel pulses, a zero period is replaced by the largest
 * minimum period across the channels. A zero measurement delay selects the per-channel automatic
 * check, and a nonzero delay selects the range check against the period.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	using Qual = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceQualifier;


	using SmuDescriptor = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;
	using SmuPulseTimingTraits = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuPulseTimingTraits;



	public static class SmuPulseApertureTimingInspector
	{
		/// <summary>
		/// The period is resolved before the delay is examined, because the explicit-delay branch
		/// compares against it; the automatic branch does not use it.
		/// </summary>
		public static void Inspect(ISetupContext context, HsAdcSetup adc, MultiChannelIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(adc);
			Throw.ForNull(pulse);

			var sequence = pulse.Sequence;
			var period = pulse.Period.Value;
			// Zero means automatic, so the period becomes the longest minimum period of any
			// channel; for example, channels needing 2e-3 and 5e-3 give 5e-3.
			if(period == 0)
				period = GetAutoPeriod(context, sequence);
			var delay = pulse.MeasurementDelayTime.Value;
			var aperture = adc.EquivalentApertureTime;

			// With automatic delay, each channel must admit an automatic measurement delay for its
			// own pulse delay and duration together with the shared aperture.
			if(delay == 0)
			{
				for(var i = 0; i < sequence.Count; i++)
				{
					var channel = sequence[i].Pulse;
					var traits = GetConcreteSmu(context, channel.SmuDscr).Traits.PulseTiming;
					AssertConformity(channel.SmuDscr, traits, aperture, channel.DelayTime.Value, channel.Duration.Value);
				}
			}
			else
			{
				// With an explicit delay, the same delay is checked against every channel's
				// maximum for this aperture and the resolved period.
				for(var i = 0; i < sequence.Count; i++)
				{
					var traits = GetConcreteSmu(context, sequence[i].Pulse.SmuDscr).Traits.PulseTiming;
					AssertConformity(traits, delay, aperture, period);
				}
			}
		}

		/// <summary>
		/// A single-channel pulse is checked only through the automatic-delay path, with a pulse
		/// delay of 0.
		/// </summary>
		public static void Inspect(ISetupContext context, HsAdcSetup adc, SmuIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(adc);
			Throw.ForNull(pulse);

			var p = pulse.Pulse;
			var traits = GetConcreteSmu(context, p.SmuDscr).Traits.PulseTiming;
			var aperture = adc.EquivalentApertureTime;
			AssertConformity(p.SmuDscr, traits, aperture, 0, p.Duration.Value);
		}

		private static void AssertConformity(SmuDescriptor unit, SmuPulseTimingTraits traits, double aperture, double pulseDelay, double duration)
		{
			// A NaN from the traits means no automatic measurement delay fits the given pulse
			// delay, duration and aperture.
			var delay = traits.GetAutoMeasurementDelay(pulseDelay, duration, aperture).Value;
			if(double.IsNaN(delay))
			{
				throw new SmuPulseApertureTimingNotAdjustableException(unit.ToString(), pulseDelay, duration, aperture);
			}
		}

		private static void AssertConformity(SmuPulseTimingTraits traits, double delay, double aperture, double period)
		{
			// A delay equal to the limit passes; only a strictly greater delay throws.
			var limit = traits.GetMaxMeasurementDelay(aperture, period).Value;
			if(delay > limit)
			{
				throw new SmuPulseApertureTimingOutOfRangeException(delay, aperture, period, traits.DutyCycle.MinGapSubthreshold);
			}
		}

		private static double GetAutoPeriod(ISetupContext context, SmuIvPulseChannelSetupSequence channels)
		{
			// Starts at 0 and keeps the running maximum, so an empty sequence yields 0.
			var period = 0.0D;
			for(var i = 0; i < channels.Count; i++)
			{
				var channel = channels[i].Pulse;
				var traits = GetConcreteSmu(context, channel.SmuDscr).Traits.PulseTiming;
				var res = traits.GetMinPeriod(channel.DelayTime.Value, channel.Duration.Value).Value;
				if(period < res) period = res;
			}
			return period;
		}

		private static Smu GetConcreteSmu(ISetupContext context, SmuDescriptor smuDscr)
		{
			// Indexes the configuration map directly, so the descriptor is expected to be present
			// in it.
			return context.Configuration.Map[smuDscr];
		}
	}
}
