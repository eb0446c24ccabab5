/*
 * Checks a single-SMU pulse against every sweep and bias output that drives the same SMU in pulsed
 * mode, and throws when the pulse width or duty cycle falls outside what that SMU's timing traits
 * allow. The public Inspect chooses one of two families of private overloads by period. A zero
 * period checks only the width. A nonzero period checks the duty cycle first and then the width
 * against the period. Each family checks the primary sweep (primary and synchronous outputs), then
 * the secondary sweep, then the multi-channel bias, matching each on the SMU descriptor. The
 * timing traits come from the concrete SMU as a pair whose key is reported in the exceptions: for
 * a current source they are chosen by peak level, otherwise by compliance.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System;
	using System.Collections.Generic;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

	using Qual = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceQualifier;

	using SmuDescriptor=Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;
	using SmuPulseTimingTraits=Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuPulseTimingTraits;

	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


	public class SmuPulseDutyCycleInspector
	{
		/// <summary>
		/// Only the pulse setup's own SMU is examined; each overload ignores sweep or bias entries
		/// that belong to other SMUs.
		/// </summary>
		public static void Inspect(ISetupContext context, SmuIvPulseSetup pulseSetup, IvSweepSourceSetup sweepSetup, MultiChannelBiasSetup biasSetup)
		{
			SmuDescriptor unit = pulseSetup.Pulse.SmuDscr;
			double duration = pulseSetup.Pulse.Duration.Value;
			double period = pulseSetup.Pulse.Period.Value;
			// A zero period gives no fixed period to compare against, so only the pulse width can
			// be checked.
			if(period == 0.0)
			{
				Inspect(context, unit, sweepSetup.Primary, duration);
				Inspect(context, unit, sweepSetup.Secondary, duration);
				Inspect(context, unit, biasSetup, duration);
			}
			else
			{
				Inspect(context, unit, sweepSetup.Primary, duration, period);
				Inspect(context, unit, sweepSetup.Secondary, duration, period);
				Inspect(context, unit, biasSetup, duration, period);
			}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, PrimaryIvSweepSetup primary, double duration, double period)
		{
			// The primary output is checked only when it is pulsed and driven by the same SMU as
			// the pulse.
			if(primary.Sweep.PrimaryPulsed && primary.Sweep.SmuDscr.Equals(smuDscr))
			{
				var timingValuePair = GetCurrentPulseTiming(context, primary);
				InspectDutyCycleForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
			}

			if(primary.Sweep.SynchronousPulsed && primary.Sweep.Synchronous.SmuDscr.Equals(smuDscr))
			{
				// A reference comparison tells a current sweep from a voltage sweep. The
				// synchronous output of a current sweep is looked up by its larger-magnitude end
				// point; otherwise it is looked up by its compliance.
				var timingValuePair = primary.Sweep == primary.ISweep ?
					GetCurrentPulseTimingForPeak(context, primary.Sweep.Synchronous) :
					GetCurrentPulseTimingForCompliance(context, primary.Sweep.Synchronous);
				InspectDutyCycleForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
			}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, PrimaryIvSweepSetup primary, double duration)
		{
			if(primary.Sweep.PrimaryPulsed && primary.Sweep.SmuDscr.Equals(smuDscr))
			{
				var timingValuePair = GetCurrentPulseTiming(context, primary);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration);
			}
			if(primary.Sweep.SynchronousPulsed && primary.Sweep.Synchronous.SmuDscr.Equals(smuDscr))
			{
				var timingValuePair = primary.Sweep == primary.ISweep ?
					GetCurrentPulseTimingForPeak(context, primary.Sweep.Synchronous) :
					GetCurrentPulseTimingForCompliance(context, primary.Sweep.Synchronous);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration);
			}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, SecondaryIvSweepSetup secondary, double duration, double period)
		{
			// All three conditions must hold: the sweep is enabled, it is pulsed in either the
			// single or multi-channel mode, and it uses the same SMU.
			if(secondary.Sweep.Enabled)
				if(secondary.Sweep.MultiChannelPulsed || secondary.Sweep.Pulsed)
					if(secondary.Sweep.SmuDscr.Equals(smuDscr))
					{
						var timingValuePair = GetCurrentPulseTiming(context, secondary);
						InspectDutyCycleForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
						InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
					}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, SecondaryIvSweepSetup secondary, double duration)
		{
			if(secondary.Sweep.Enabled)
				if(secondary.Sweep.MultiChannelPulsed || secondary.Sweep.Pulsed)
					if(secondary.Sweep.SmuDscr.Equals(smuDscr))
					{
						var timingValuePair = GetCurrentPulseTiming(context, secondary);
						InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration);
					}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, MultiChannelBiasSetup biasSet, double duration, double period)
		{
			// If no bias entry exists for this SMU, there is nothing to check.
			var bias = Find(biasSet, smuDscr);
			if(bias == null) return;

			if(bias.Bias.Pulsed || bias.Bias.MultiChannelPulsed)
			{
				var timingValuePair = GetCurrentPulseTiming(context, bias);
				InspectDutyCycleForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration, period);
			}
		}

		private static void Inspect(ISetupContext context, SmuDescriptor smuDscr, MultiChannelBiasSetup biasSet, double duration)
		{
			var bias = Find(biasSet, smuDscr);
			if(bias == null) return;

			if(bias.Bias.Pulsed || bias.Bias.MultiChannelPulsed)
			{
				var timingValuePair = GetCurrentPulseTiming(context, bias);
				InspectWidthForIRange(smuDscr.Qualifier.Name, timingValuePair, duration);
			}
		}

		/// <summary>
		/// When Sweep is the current-sweep object, the larger-magnitude end point selects the
		/// timing; for example, start 0.01 and stop -0.05 pass -0.05. Otherwise the sweep's
		/// compliance selects it.
		/// </summary>
		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTiming(ISetupContext context, PrimaryIvSweepSetup sweep)
		{
			if(sweep.Sweep == sweep.ISweep)
			{
				return GetConcreteSmu(context, sweep.Sweep.SmuDscr).Traits.GetPulseTimingForIPulsePeak
					(AbsMax(sweep.Sweep.Start.Value, sweep.Sweep.Stop.Value));
			}
			else
			{
				return GetConcreteSmu(context, sweep.Sweep.SmuDscr).Traits.GetPulseTimingForICompliance
					(sweep.Sweep.Compliance.Value);
			}
		}

		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTimingForPeak(ISetupContext context, SmuSynchronousSweepSetup sweep)
		{
			return GetConcreteSmu(context, sweep.SmuDscr).Traits.GetPulseTimingForIPulsePeak
				(AbsMax(sweep.Start.Value, sweep.Stop.Value));
		}

		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTimingForCompliance(ISetupContext context, SmuSynchronousSweepSetup sweep)
		{
			return GetConcreteSmu(context, sweep.SmuDscr).Traits.GetPulseTimingForICompliance
				(sweep.Compliance.Value);
		}

		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTiming(ISetupContext context, SmuIvSweepRangeSetup sweep)
		{
			if(sweep.Sweep == sweep.ISweep)
			{
				return GetConcreteSmu(context, sweep.SmuDscr).Traits.GetPulseTimingForIPulsePeak
					(AbsMax(sweep.Sweep.Start.Value, sweep.Sweep.Stop.Value));
			}
			else
			{
				return GetConcreteSmu(context, sweep.SmuDscr).Traits.GetPulseTimingForICompliance
					(sweep.Sweep.Compliance.Value);
			}
		}

		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTiming(ISetupContext context, SecondaryIvSweepSetup sweep)
		{
			if(sweep.Sweep == sweep.ISweep)
			{
				// The secondary sweep's stop value comes from GetStopValue rather than from a
				// stored Stop property.
				return GetConcreteSmu(context, sweep.Sweep.SmuDscr).Traits.GetPulseTimingForIPulsePeak
					(AbsMax(sweep.Sweep.Start.Value, sweep.Sweep.GetStopValue()));
			}
			else
			{
				return GetConcreteSmu(context, sweep.Sweep.SmuDscr).Traits.GetPulseTimingForICompliance
					(sweep.Sweep.Compliance.Value);
			}
		}

		private static KeyValuePair<double, SmuPulseTimingTraits> GetCurrentPulseTiming(ISetupContext context, SmuIvBiasSetup bias)
		{
			// A current bias selects timing by its source value directly; any other bias selects
			// it by its compliance.
			if(bias.Bias == bias.IBias)
			{
				return GetConcreteSmu(context, bias.SmuDscr).Traits.GetPulseTimingForIPulsePeak
					(bias.Bias.Source.Value);
			}
			else
			{
				return GetConcreteSmu(context, bias.SmuDscr).Traits.GetPulseTimingForICompliance
					(bias.Bias.Compliance.Value);
			}
		}

		/// <summary>
		/// Returns the first sequence entry with a matching descriptor, or null when none matches.
		/// </summary>
		private static SmuIvSweepRangeSetup Find(PrimaryMultiChannelIvSweepSetup primary, SmuDescriptor smuDscr)
		{
			for(var i = 0; i < primary.Sequence.Count; i++)
			{
				if(primary.Sequence[i].SmuDscr.Equals(smuDscr))
					return primary.Sequence[i];
			}
			return null;
		}

		private static SmuIvBiasSetup Find(MultiChannelBiasSetup biasSet, SmuDescriptor smuDscr)
		{
			for(var i = 0; i < biasSet.Sequence.Count; i++)
			{
				// Entries that are not SMU biases are skipped.
				var smuBias = biasSet.Sequence[i] as SmuIvBiasSetup;
				if(smuBias != null)
				{
					if(smuBias.SmuDscr.Equals(smuDscr))
						return smuBias;
				}
			}
			return null;
		}

		/// <summary>
		/// On failure, reports the duty-cycle duration threshold and the two minimum-gap values
		/// instead of per-range limits.
		/// </summary>
		private static void InspectDutyCycle(SmuPulseTimingTraits traits, double duration, double period)
		{
			if(!traits.TestDurationGapConformity(duration, period))
			{
				throw new SmuPulseDutyCycleOutOfRangeException(traits.DutyCycle.DurationThreshold,
					traits.DutyCycle.MinGapSubthreshold, traits.DutyCycle.MinGapThreshold);
			}
		}

		private static void InspectDutyCycleForIRange(string smu, KeyValuePair<double, SmuPulseTimingTraits> timing, double duration, double period)
		{
			// The exception carries the SMU name, the pair's key and the maximum duty cycle for
			// that timing.
			if(!timing.Value.TestDutyCycleConformity(duration, period))
			{
				throw new SmuPulseDutyCycleOutOfRangeForIRangeException(smu, timing.Key, timing.Value.DutyCycle.MaxValue);
			}
		}

		private static void InspectWidthForIRange(string smu, KeyValuePair<double, SmuPulseTimingTraits> timing, double duration, double period)
		{
			// With a period, the width check uses the duration/gap test, so a gap that is too
			// short is also reported as a width error.
			if(!timing.Value.TestDurationGapConformity(duration, period))
			{
				throw new SmuPulseWidthOutOfRangeForIRangeException(smu, timing.Key, timing.Value.Duration.MinValue, timing.Value.Duration.MaxValue);
			}
		}

		private static void InspectWidthForIRange(string smu, KeyValuePair<double, SmuPulseTimingTraits> timing, double duration)
		{
			// Without a period, only the duration itself is tested against the traits.
			if(!timing.Value.TestDuration(duration))
			{
				throw new SmuPulseWidthOutOfRangeForIRangeException(smu, timing.Key, timing.Value.Duration.MinValue, timing.Value.Duration.MaxValue);
			}
		}

		private static Smu GetConcreteSmu(ISetupContext context, SmuDescriptor smuDscr)
		{
			return context.Configuration.Map[smuDscr];
		}

		private static double AbsMax(double a, double b)
		{
			// Returns the original signed value rather than its magnitude, and returns b on a tie;
			// for example, AbsMax(2, -2) is -2.
			return Math.Abs(a) > Math.Abs(b) ? a : b;
		}
	}
}
