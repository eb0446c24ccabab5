/*
 * Holds the hold and delay times of an I-V sweep in a Wt command object, checks each value on
 * assignment, and writes the command to the control unit in SetUp. ApplyTo copies the hold time
 * onto a pulse setup. Fixed lists of typical values are offered for both times.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Ax = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xml = System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Xml.XmlRoot("IvSweepTimingSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class IvSweepTimingSetup : Setup, Ax.IIvSweepTimingSetup
	{
		private static readonly IQualifiedDouble[] typicalHoldTimes;
		private static readonly IQualifiedDouble[] typicalDelayTimes;

		static IvSweepTimingSetup()
		{
			typicalHoldTimes = new IQualifiedDouble[] {
				new FullScaleQualifiedDouble( 0.0 ),
				new FullScaleQualifiedDouble( 1.0 ),
				new FullScaleQualifiedDouble( 2.0 ),
				new FullScaleQualifiedDouble( 5.0 ),
				new FullScaleQualifiedDouble( 10.0 ),
				new FullScaleQualifiedDouble( 20.0 ),
				new FullScaleQualifiedDouble( 50.0 ),
			};
			typicalDelayTimes = new IQualifiedDouble[] {
				new FullScaleQualifiedDouble( 0.0 ),
				new FullScaleQualifiedDouble( 0.05 ),
				new FullScaleQualifiedDouble( 0.1 ),
				new FullScaleQualifiedDouble( 0.2 ),
				new FullScaleQualifiedDouble( 0.5 ),
				new FullScaleQualifiedDouble( 1.0 ),
				new FullScaleQualifiedDouble( 2.0 ),
			};
		}

		private Wt wt;

		public IvSweepTimingSetup()
			: this(new NullSetupContext()) {}

		public IvSweepTimingSetup(ISetupContext context)
			: base(context)
		{
			wt = new Wt();
		}

		protected IvSweepTimingSetup(IvSweepTimingSetup x)
			: base(x)
		{
			wt = (Wt)x.wt.Clone();
		}

		public Wt WtIO
		{
			// The getter also returns a clone, so editing the returned object does not change this
			// setup until it is assigned back.
			get { return (Wt)wt.Clone(); }
			set { wt = (Wt)Verify.NotNull(value).Clone(); }
		}

		[Xml.XmlIgnore]
		public virtual IQualifiedDouble HoldTime
		{
			get { return wt.HoldTime; }
			set
			{ if (value != null && !InHoldTimeRange(value.Value)) throw new Ax.SmuSweepHoldTimeOutOfRangeException(0.0, 655.35);
				wt.HoldTime = value;
			}
		}

		[Xml.XmlIgnore]
		public IQualifiedDouble[] HoldTimes
		{
			// Returns the shared static array itself, so any write to an element is seen by every
			// instance.
			get { return typicalHoldTimes; }
		}

		[Xml.XmlIgnore]
		public virtual IQualifiedDouble DelayTime
		{
			get { return wt.DelayTime; }
			set
			{ if (value != null && !InDelayTimeRange(value.Value)) throw new Ax.SmuSweepDelayTimeOutOfRangeException(0.0, 65.535);
				wt.DelayTime = value;
			}
		}

		[Xml.XmlIgnore]
		public IQualifiedDouble[] DelayTimes
		{
			get { return typicalDelayTimes; }
		}

		public override object Clone()
		{
			return new IvSweepTimingSetup(this);
		}

		// CONTROLLER

		public override void SetUp()
		{
			Context.Cuio.Write(wt);
		}

		// CUSTOMER

		public void ApplyTo(SmuIvPulseSetup pulse)
		{
			// A null pulse setup is ignored.
			if (null != pulse)
				pulse.Pulse.SetHoldTime(wt.HoldTime);
		}

		// CONVERTER

		private static bool InHoldTimeRange(double value)
		{
			return -0.01 < value && value < 655.36;
		}

		private static bool InDelayTimeRange(double value)
		{
			return -0.0001 < value && value < 65.5351;
		}
	}
}
