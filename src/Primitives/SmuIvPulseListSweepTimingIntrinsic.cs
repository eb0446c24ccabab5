using System.Xml.Serialization;
using Lex = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// An object model for setting up a IV pulse list sweep timing.
    /// </summary>
    [XmlRoot("SmuIvPulseListSweepTimingIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuIvPulseListSweepTimingIntrinsic : SmuListSweepTimingIntrinsic
    {
        #region Constants           //-------------------------------------------
        #endregion
        #region Fields              //-------------------------------------------

		// Hold time (s).
		private double holdTime;

        // Step delay times (s).
        private double[] delayTimes;

		// Pulse setup.
		private MultiChannelIvPulseSetup pulse;

        #endregion
        #region Construction/destruction //--------------------------------------

		/// <summary>
		/// Default construction.
		/// </summary>
		public SmuIvPulseListSweepTimingIntrinsic()
		{
			// Initialize variables.
			holdTime = Default.HoldTime;
			// The defaults are copied into a new array, so later edits to the delay times never
			// alter the shared Default.DelayTimes.
			delayTimes = new double[Default.DelayTimes.Length];

            // Set up defaults.
            Default.DelayTimes.CopyTo(this.delayTimes, 0);
            // The pulse setup stays null until Associate is called. ToCommand dereferences it, so
            // Associate must come first.
            this.pulse = null;
		}

		/// <summary>
		/// Casting construction.
		/// </summary>
        /// <param name="x">SetupTimingIntrinsic to be copied and converted.</param>
		public SmuIvPulseListSweepTimingIntrinsic(SmuListSweepTimingIntrinsic x)
		{
			// Take over timing setup.
			try
			{
				// If taking over the source hold time throws, the default is used instead, so this
				// constructor never fails on the hold time.
				this.HoldTime					= x.HoldTime;
			}
			catch
			{
				this.holdTime					= Default.HoldTime;
			}

			try
			{
				// Any failure taking over the source delay times restores the default delay list
				// rather than leaving this object half set.
				this.DelayTime					= x.DelayTime;
			}
			catch
			{
				this.delayTimes					= new double[Default.DelayTimes.Length];
				Default.DelayTimes.CopyTo(this.delayTimes, 0);
			}
            // The source has no pulse setup to take over, so Associate is required before
            // ToCommand.
            this.pulse = null;
        }

		/// <summary>
		/// Copy construction.
		/// </summary>
		/// <param name="x">Object to be copied.</param>
		protected SmuIvPulseListSweepTimingIntrinsic(SmuIvPulseListSweepTimingIntrinsic x)
		{
			// Take over hold time.
			this.holdTime = x.holdTime;

			// Take over delay times.
			this.delayTimes = new double[x.delayTimes.Length];
			// The delay times get their own array, but the pulse setup below is shared by
			// reference between original and clone.
			x.delayTimes.CopyTo(this.delayTimes, 0);

            // Take over pulse setup.
            this.pulse = x.pulse;
        }

        #endregion
        #region Public properties   //-------------------------------------------

		/// <summary>
		/// Associates a pulse setup; null is ignored.
		/// </summary>
		/// <param name="pulse">Pulse setup.</param>
		public void Associate(MultiChannelIvPulseSetup pulse)
        {
            // A null argument keeps the previously associated setup, so this call cannot clear the
            // association.
            if (pulse != null)
            {
                this.pulse = pulse;
            }
        }
        #endregion
        #region Overriden protected operations //--------------------------------

		// Overridden.
		protected override IQualifiedDouble GetHoldTime()
		{
			// Create and return the instance.
			return CreateHoldTime(holdTime);
		}

		// Overridden.
		protected override void SetHoldTime(IQualifiedDouble value)
		{
			// Null.
			if (value == null)
			{
				// Null resets the hold time to the default instead of being rejected.
				this.holdTime = Default.HoldTime;
			}		
			// Not null.
			else
			{
				// Verify value.
				VerifyHoldTime(value);

				// Take over value.
				this.holdTime = value.Value;
			}
		}

		// Overridden.
		protected override QualifiedDoubleTable GetDelayTime()
		{
			// Create and return the instance.
			return CreateDelayTime(this.delayTimes);
		}

		// Overridden.
		protected override void SetDelayTime(QualifiedDoubleTable value)
		{
			// Null.
			if (value == null)
			{
				// Null restores the default delay list.
				this.delayTimes = new double[Default.DelayTimes.Length];
				Default.DelayTimes.CopyTo(this.delayTimes, 0);
			}		
			// Not null.
			else
			{
				// Verify value.
				VerifyDelayTime(value);

				// Take over value.
				double[] values   = value[0];
				// Only row 0 of the table is kept. It is copied, so this object shares no storage
				// with the table.
				this.delayTimes = new double[values.Length];
				values.CopyTo(this.delayTimes, 0);
			}
		}

        /// <summary>
		/// Overridden.
		/// </summary>
		protected override IQualifiedDouble GetDelayTimeSclr()
		{
			// Create and return the instance.
            return CreateDelayTimeSclr(0.0);
		}

		// Overridden.
		protected override void SetDelayTimeSclr(IQualifiedDouble value)
		{
		}

		// Overridden.
		protected override int GetCount()
		{
			// The step count is the number of delay times.
			return this.delayTimes.Length;
		}

		#endregion
		#region Public operations   //-------------------------------------------

		// Overridden.
		public override object Clone()
		{
			// Create and return the instance.
			return new SmuIvPulseListSweepTimingIntrinsic(this);
		}

		// Overridden.
		public override void Inspect()
		{
			// Verify if a step hold time does not exceed the limit.
			VerifyHoldTime();
		}

        /// <summary>
        /// Converts to a commmand for the specified step.
        /// </summary>
        /// <param name="index">Step index.</param>
        /// <returns>Command.</returns>
        public override Lex.ICommand ToCommand(int index)
        {
            // Return the instance for a following step.
            if (index > 0)
            {
                // Every step after the first uses its own delay, rounded up to 2 decimals, as hold
                // time, with no base hold time added. Index 0 and negative indexes take the
                // first-step branch.
                return this.CreateCommand(index);
            }
            // Return the 1st instance.
            else
            {
                // The first step's hold time is the base hold time plus the rounded-up first
                // delay, clipped to the maximum. Every step uses the duration of Sequence[0], and
                // a NaN period is sent as 0.
                return new Lex.Pt()
                {
                    HoldTimeValue = this.CalcHoldTime().Value,                
                    DurationValue = pulse.Sequence[0].Pulse.Duration.Value,
                    PeriodValue = double.IsNaN(pulse.Period.Value) ? 0.0 : pulse.Period.Value,
                    TriggerDelayTimeValue = pulse.MeasurementDelayTime.Value
                };
            }
        }
		#endregion
		#region Private operations  //-------------------------------------------

        // Creates a command for the specified step.
        private Lex.ICommand CreateCommand(int index)
        {
            // Create and return the instance.
            return new Lex.Pt()
            {
                HoldTimeValue = CreateHoldTime(RoundUp(GetValue(delayTimes, index), 2)).Value,
                DurationValue = pulse.Sequence[0].Pulse.Duration.Value,
                PeriodValue = double.IsNaN(pulse.Period.Value) ? 0.0 : pulse.Period.Value,
                TriggerDelayTimeValue = pulse.MeasurementDelayTime.Value
            };
        }

		// Verifies if the 1st hold time does not exceed the maximum for the model.
		private void VerifyHoldTime()
		{
			// Create and verify the first hold time.
            IQualifiedDouble firstHoldTime = CreateHoldTime(RoundUp(GetValue(delayTimes, 0), 2) + holdTime);
			// This is the same sum that ToCommand clips, but here an excess is an error. For
			// example, a delay of 0.123 rounds up to 0.13, and with a hold time of 1.0 the sum
			// checked is 1.13.
			if (firstHoldTime.Value > HoldTimeTraits.MaxValue)
			{
				// The exception reports both limits, although only the maximum is checked.
				throw new SmuIvPulseListSweepHoldTimeOutOfRangeException(
							HoldTimeTraits.MinValue, HoldTimeTraits.MaxValue);
			}
		}

        // Calculates safely a hold time.
        private IQualifiedDouble CalcHoldTime()
		{
			// Create the first hold time.
			IQualifiedDouble firstHoldTime = CreateHoldTime(RoundUp(GetValue(delayTimes, 0), 2) + holdTime);

			// Clip the first hold time.
			if(firstHoldTime.Value > HoldTimeTraits.MaxValue)
			{
				// The value is clipped silently here. Inspect reports the same case as an error.
				firstHoldTime.Value = HoldTimeTraits.MaxValue;
			}
		
			// Return the cliped hold time.
			return firstHoldTime;
        }

		// Create duration.
		private static IQualifiedDouble CreateDuration(double value, Lex.SmuPulseTimingTraits traits)
		{
			// Construct and return the object.
			return new QualifiedDouble(
						value, int.MaxValue, traits.Duration.Resolution, new ValidValidityQualifier());
		}

		// Rounds up a value to the specified digit.
		private static double RoundUp(double value, int digits)
		{
			// Calculate the scaling factor.
			double unit = System.Math.Pow(10, digits);

			// Quantize the value.
			return value > 0.0d 
				   ? (System.Math.Ceiling(value*unit))/unit 
				   : (System.Math.Floor(value*unit))/unit;
		}
		#endregion
    }
}
