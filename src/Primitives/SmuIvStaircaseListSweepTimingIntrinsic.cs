using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using System;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Lex = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// An object model for setting up a IV staircase list sweep timing.
    /// </summary>
    [XmlRoot("SmuIvStaircaseListSweepTimingIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuIvStaircaseListSweepTimingIntrinsic : SmuListSweepTimingIntrinsic
    {
        #region Fields              //-------------------------------------------

		// Hold time (s).
		private double holdTime;

        // Step delay times (s).
        private double[] delayTimes;

        #endregion
        #region Construction/destruction //--------------------------------------

		/// <summary>
		/// Default construction.
		/// </summary>
		public SmuIvStaircaseListSweepTimingIntrinsic()
		{
			// Initialize variables.
			holdTime          = Default.HoldTime;
			// A new array keeps edits away from the shared Default.DelayTimes.
			delayTimes        = new double[Default.DelayTimes.Length];

            // Set up defaults.
            Default.DelayTimes.CopyTo(this.delayTimes, 0);
		}

		/// <summary>
		/// Casting construction.
		/// </summary>
        /// <param name="x">SetupTimingIntrinsic to be copied and converted.</param>
		public SmuIvStaircaseListSweepTimingIntrinsic(SmuListSweepTimingIntrinsic x)
		{
			// Take over timing setup.
			try
			{
				// A failure taking over the source values falls back to the defaults, so
				// construction always succeeds.
				this.HoldTime					= x.HoldTime;
			}
			catch
			{
				this.holdTime					= Default.HoldTime;
			}

			try
			{
				this.DelayTime					= x.DelayTime;
			}
			catch
			{
				this.delayTimes					= new double[Default.DelayTimes.Length];
				Default.DelayTimes.CopyTo(this.delayTimes, 0);
			}
		}

		/// <summary>
		/// Copy construction.
		/// </summary>
		/// <param name="x">Object to be copied.</param>
		protected SmuIvStaircaseListSweepTimingIntrinsic(SmuIvStaircaseListSweepTimingIntrinsic x)
		{
			// Take over hold time.
			this.holdTime   = x.holdTime;

			// Take over delay times.
			this.delayTimes = new double[x.delayTimes.Length];
			// The clone gets its own delay array, independent of the original.
			x.delayTimes.CopyTo(this.delayTimes, 0);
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
			if(value == null)
			{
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
			if(value == null)
			{
				// Null restores the default delay list instead of being rejected.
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
				// Only row 0 of the table is used. It is copied into a new array.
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
			return new SmuIvStaircaseListSweepTimingIntrinsic(this);
		}

		/// <summary>
		/// Inspects if a new setup is allowed.
		/// </summary>
		public override void Inspect()
		{
        }

        /// <summary>
        /// Converts to a commmand for the specified step.
        /// </summary>
        /// <param name="index">Step index.</param>
        /// <returns>Command.</returns>
        public override Lex.ICommand ToCommand(int index)
        {
            // Create the instance.
            Lex.Wt command = new Lex.Wt();
            // Steps after the first have zero hold time and their own delay. Index 0 and negative
            // indexes get the base hold time and the first delay.
            if (index > 0)
            {
                command.HoldTime  = CreateHoldTime(0d);
                command.DelayTime = CreateDelayTime(GetValue(this.delayTimes, index));
            }
            // Set up the 1st instance.
            else
            {
                command.HoldTime  = CreateHoldTime(this.holdTime);
                command.DelayTime = CreateDelayTime(this.delayTimes[0]);
            }

            // Return it.
            return command;
        }
		#endregion
    }
}
