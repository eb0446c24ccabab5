/*
 * Abstract base for SMU pulse setups. It holds pulse timing in a Pt object, an SMU descriptor, and
 * an Smu that is resolved from the descriptor on first use or on Preset and SmuDscr assignment.
 * Each resolution conforms pt to that SMU's pulse timing traits. Period and duration setters
 * validate against those traits. SetUp checks the duration and the duty cycle again before writing
 * pt through the context's Cuio. Subclasses decide where the pulse base is stored and when enabled
 * becomes true.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuPulseSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public abstract class SmuPulseSetup : Setup, ISmuPulseSetup
	{
		#region ### nested types ###

		public class Default
		{
			/// <summary>
			/// Defaults come from the virtual SMU timing traits, so constructing a setup needs no
			/// real SMU.
			/// </summary>
			static Default ()
			{
				Period = SmuPulseTimingTraits.VirtualSmu.Period.DefaultValue;
				Duration = SmuPulseTimingTraits.VirtualSmu.Duration.DefaultValue;
			}

			public static readonly double		Period;
			public static readonly double		Duration;
		}

		#endregion

		#region ## methods ##
		
		public SmuPulseSetup ()
			: this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
		{
		}

		public SmuPulseSetup (ISetupContext context, SmuDescriptor smuDscr)
			: base (context)
		{
			this.enabled = false;
			this.smuDscr = Verify.NotNull (smuDscr);
			this.smu = null;
			this.pt = new Pt ();
			this.pt.PeriodValue = Default.Period;
			this.pt.DurationValue = Default.Duration;
		}

		protected SmuPulseSetup (SmuPulseSetup x)
			: base (x)
		{
			this.enabled = x.enabled;
			this.smuDscr = x.smuDscr.Clone ();
			this.smu = null;
			// The copied timing is conformed to the null traits, and smu is left null so the copy
			// resolves its own SMU on first use.
			this.pt = ((Pt) x.pt.Clone ()).Conform (SmuPulseTimingTraits.Null);
		}

		/// <summary>
		/// Both directions clone, so callers never hold the internal pt; the setter does not
		/// conform the value to the SMU traits.
		/// </summary>
		public Pt PtIO
		{
			get {
				return (Pt) pt.Clone ();
			}
			set {
				pt = (Pt) Verify.NotNull (value).Clone ();
			}
		}

		[XmlIgnore]
		public bool Enabled
		{
			get {
				return enabled;
			}
		}

		[XmlIgnore]
		ISmuDescriptor ISmuPulseSetup.SmuDscr
		{
			get {
				return this.smuDscr;
			}
		}

		public SmuDescriptor SmuDscr
		{
			get {
				return smuDscr;
			}
			set {
				// Assigning a descriptor resolves the SMU at once and conforms the timing to it,
				// which replaces any cached Smu.
				Conform (smu = SecureSmu (smuDscr = Verify.NotNull (value)));
			}
		}

		[XmlIgnore]
		public SmuPulseTimingTraits TimingTraits
		{
			get {
				return GetSmu ().Traits.PulseTiming;
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble Period
		{
			get {
				return pt.Period;
			}
			set {
				SetPeriod (value);
			}
		}

		[XmlIgnore]
		public IQualifiedDouble[] Periods
		{
			get {
				// Typical periods come from the virtual SMU, while typical durations come from the
				// bound SMU.
				return SmuPulseTimingTraits.VirtualSmu.Period.TypicalValues.ToArray ();
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble Duration
		{
			get {
				return pt.Duration;
			}
			set {
				SetDuration (value);
			}
		}

		[XmlIgnore]
		public IQualifiedDouble[] Durations
		{
			get {
				return GetSmu ().Traits.PulseTiming.Duration.TypicalValues.ToArray ();
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble PulseBase
		{
			get {
				return GetPulseBase ();
			}
			set {
				SetPulseBase (value);
			}
		}

		[XmlIgnore]
		public abstract IQualifiedDouble[] PulseBases { get; }

		public void Disable ()
		{
			this.enabled = false;
		}

		public void SetHoldTime (IQualifiedDouble value)
		{
			this.pt.HoldTime = value;
		}

		public override void Preset (ISetupContext context)
		{
			base.Preset (context);
			// After the base preset, the SMU is always re-resolved from the descriptor, even when
			// one is cached.
			Preset ();
		}

		public override void SetUp ()
		{
			// Inspect throws before the write, so timing that fails the checks is never passed to
			// Cuio.Write.
			this.Inspect ();
			Context.Cuio.Write (pt);
		}

		#endregion

		#region # local #

		protected abstract IQualifiedDouble GetPulseBase ();

		protected abstract void SetPulseBase (IQualifiedDouble value);

		protected Smu GetSmu ()
		{
			if (this.smu != null) {
				return this.smu;
			}
			return Conform (smu = SecureSmu (smuDscr));
		}
		
		protected void ParseAsAutoPeriod (String value)
		{
			// Only "AUTO" after trimming is accepted, case-sensitively; null or any other text
			// throws ArgumentException.
			if (value != null && value.Trim () == "AUTO") {
				Period = GetSmu ().Traits.PulseTiming.Period.CreateAutoPeriod ();
			} else {
				throw new ArgumentException ();
			}
		}

		private void Preset ()
		{
			Conform (smu = SecureSmu (smuDscr));
		}

		private void SetPeriod (IQualifiedDouble value)
		{
			SmuPulseTimingTraits timingTraits = GetSmu ().Traits.PulseTiming;
			IQualifiedDouble period = pt.Period;

			// A null value restores the default period; any other value is requalified through the
			// SMU's timing traits.
			period = value == null ? timingTraits.CreateDefaultPeriod () : timingTraits.QualifyPeriod (value.Value);

			SmuPulseTimingTraits.PeriodTraits periodTraits = timingTraits.Period;

			// A zero period is exempt from the min/max check, so it is stored even though it lies
			// outside those bounds.
			if (period.Value != 0.0) {
				if (period.Value < periodTraits.MinValue || period.Value > periodTraits.MaxValue) {
					throw new SmuPulsePeriodOutOfRangeException (periodTraits.MinValue, periodTraits.MaxValue);
				}
			}

			pt.Period = period;
		}

		private void SetDuration (IQualifiedDouble value)
		{
			pt.Duration = VerifyDuration (value);
		}

		private void Inspect ()
		{
			VerifyDuration (pt.Duration);
			InspectDutyCycle ();
		}

		private void InspectDutyCycle ()
		{
			SmuPulseTimingTraits timingTraits = GetSmu ().Traits.PulseTiming;

			// Duration and period are tested together, so a period change alone can make an
			// earlier duration fail here.
			if (!timingTraits.TestDurationGapConformity (pt.Duration.Value, pt.Period.Value)) {
				throw new SmuPulseDutyCycleOutOfRangeException (timingTraits.DutyCycle.DurationThreshold,
																timingTraits.DutyCycle.MinGapSubthreshold,
																timingTraits.DutyCycle.MinGapThreshold
															);
			}
		}

		private IQualifiedDouble VerifyDuration (IQualifiedDouble value)
		{
			SmuPulseTimingTraits timingTraits = GetSmu ().Traits.PulseTiming;
			SmuPulseTimingTraits.DurationTraits durationTraits = timingTraits.Duration;
			// A null value is qualified as the default duration; the min and max clones keep the
			// qualifier, but only their Value is compared.
			IQualifiedDouble value_q = timingTraits.QualifyDuration (value == null ? durationTraits.DefaultValue : value.Value);
			IQualifiedDouble min_q = (IQualifiedDouble) value_q.Clone ();
			min_q.Value = durationTraits.MinValue;
			IQualifiedDouble max_q = (IQualifiedDouble) value_q.Clone ();
			max_q.Value = durationTraits.MaxValue;

            if (value_q.Value < min_q.Value || value_q.Value > max_q.Value)
            {
                throw new SmuPulseWidthOutOfRangeException(durationTraits.MinValue, durationTraits.MaxValue);
            }
			
			return value_q;
		}

		private Smu Conform (Smu x)
		{
			// Returns the same Smu so that resolving it and conforming the timing can be chained
			// in one assignment.
			pt.Conform (x.Traits.PulseTiming);
			return x;
		}

		#endregion

		#region # fields #

		/// <summary>
		/// Protected so that subclasses can turn the setup on, as SmuIPulseSetup does in Associate.
		/// </summary>
		protected bool					enabled;
		private SmuDescriptor			smuDscr;
		private Smu						smu;
		private Pt						pt;

		#endregion

	}
}
