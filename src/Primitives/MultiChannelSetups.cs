/*
 * Configures groups of instrument channels for three kinds of run: bias, pulse and sweep
 * monitoring. Each class wraps an ordered sequence of per-channel setups and sends its commands
 * through Context.Cuio. MultiChannelBiasSetup presets its sequence and drops GnduSmu and NullSmu
 * channels. It then sets up every remaining channel except the last, enqueues a Tsr, and wraps up
 * the last channel, checking for errors after each step. MultiChannelIvPulseSetup stores raw
 * period, measurement delay, hold time and averaging count values and checks them against range
 * traits. MultiChannelIvSweepMonitorSetup builds data decoders for the requested data, optionally
 * with a time stamp, and then writes Mm, format, Tsc and Tsr commands. The ...IO properties carry
 * raw values for XML serialization, while the XmlIgnore properties expose qualified views.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  using DataModels;

  using LormeTix.Intrinsics;
  using Generic.Primitives.ServiceInterface;
  using Spa.Primitives;
  using Spa.Primitives.ServiceInterface;

	// MultiChannelBiasSetup

	[XmlRoot("MultiChannelBiasSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class MultiChannelBiasSetup : Setup, IMultiChannelBiasSetup
	{
		/// <summary>
		/// Ordered per-channel bias setups. The SetupSequenceIO setter replaces the whole sequence,
		/// and the copy constructor stores a Clone of it rather than the same reference.
		/// </summary>
		private BiasSetupSequence sequence;


		/// <summary>
		/// XmlSerializer needs a public parameterless constructor; this one supplies a
		/// NullSetupContext.
		/// </summary>
		public MultiChannelBiasSetup() :
      this(new NullSetupContext())
		{
		}

    public MultiChannelBiasSetup(ISetupContext context) :
      this(context, new BiasSetupSequence())
    {
    }

    /// <summary>
    /// The sequence is checked for null, then assigned and preset with the given context in one
    /// expression, so it is ready as soon as construction finishes.
    /// </summary>
    protected MultiChannelBiasSetup(ISetupContext context, BiasSetupSequence sequence) :
    base(context)
    {
      Throw.ForNull(sequence);

      (this.sequence = sequence).Preset(context);
    }

    protected MultiChannelBiasSetup(MultiChannelBiasSetup x) :
    base(x)
    {
      sequence = (BiasSetupSequence)x.sequence.Clone();
    }

    /// <summary>
    /// XML-facing view of the sequence. The getter returns an array built from the sequence. The
    /// setter routes through CreateSequence, so a subclass can choose the sequence type that
    /// deserialized data is put into.
    /// </summary>
    [XmlArrayItem(typeof(SmuIvBiasSetup))]
		public virtual ChannelUnitBiasSetup[] SetupSequenceIO
    {
      get { return sequence.ToArray(); }
      set { sequence = CreateSequence(value); }
    }

    /// <summary>
    /// Explicit interface implementation that returns the same sequence object as the public
    /// Sequence property.
    /// </summary>
    [XmlIgnore]
    IBiasSetupSequence IMultiChannelBiasSetup.Sequence
    {
      get { return sequence; }
    }

		[XmlIgnore]
		public BiasSetupSequence Sequence
		{
			get { return sequence; }
		}

    public override object Clone()
    {
      return new MultiChannelBiasSetup(this);
    }

    /// <summary>
    /// After the base preset runs, every channel setup is preset through the private Preset, which
    /// passes Context rather than the argument.
    /// </summary>
    public override void Preset(ISetupContext context)
    {
      base.Preset(context);

      Preset();
    }

		/// <summary>
		/// Passes the descriptor set to every channel, including Dependent ones.
		/// ConfineSourceRange, CollectData and SelectData skip Dependent channels.
		/// </summary>
		public void Subordinate(ResourceDescriptorSet dscrs)
		{
			for (int i = 0; i < sequence.Count; i++)
			{
				sequence[i].Subordinate(dscrs);
			}
		}

    public void ConfineSourceRange()
	  {
      for (int i = 0; i < sequence.Count; i++)
	    {
        if (!sequence[i].Dependent)
	      {
	        sequence[i].ConfineSourceRange();
	      }
	    }
	  }

    /// <summary>
    /// Only channels that are not Dependent add their data descriptors to the collection.
    /// </summary>
    public void CollectData(Agilent.B1500.DataModels.DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

      for (int i = 0; i < sequence.Count; i++)
			{
        if (!sequence[i].Dependent)
				{
					sequence[i].CollectData(collection);
				}
			}
		}

    /// <summary>
    /// Builds a generator set from the non-Dependent channels. A channel that returns a null
    /// generator contributes nothing. An ArgumentException raised by Add is reported as a
    /// DuplicateDataNameException that carries the datum's name.
    /// </summary>
    public IChannelDataReader SelectData(Agilent.B1500.DataModels.DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			ChannelDataGeneratorSet result = new ChannelDataGeneratorSet();

      for (int i = 0; i < sequence.Count; i++)
			{
				if (!sequence[i].Dependent)
				{
					ChannelDataGenerator generator = sequence[i].SelectDatum(selection);

					if (generator != null)
					{
						try
						{
							result.Add(generator);
						}
						catch (ArgumentException)
						{
              throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(generator.DatumDscr.Name);
						}
					}
				}
			}

			return result;
		}

    /// <summary>
    /// Runs Inspect on every channel, whether Dependent or not.
    /// </summary>
    public void Inspect()
    {
      for (int i = 0; i < sequence.Count; i++)
      {
        sequence[i].Inspect();
      }
    }

    // Execute

    public override void SetUp()
    {
      // Preset runs first so each channel setup reflects the current Context before the filtering
      // and command output that follow.
      Preset();

      // Keeps only channels whose unit is neither GnduSmu nor NullSmu. For example, [Smu1, Gndu,
      // Smu2] becomes [Smu1, Smu2], and Smu2 is then the one that is wrapped up.
      ArrayList al = new ArrayList();
      for (int i = 0; i < sequence.Count; i++)
      {
				if (!(sequence[i].ChannelUnit is GnduSmu) && !(sequence[i].ChannelUnit is NullSmu))
				{
					al.Add(sequence[i]);
				}
      }
      BiasSetupSequence seq = new BiasSetupSequence((ChannelUnitBiasSetup[])al.ToArray(typeof(ChannelUnitBiasSetup)));

			// n is the index of the last kept channel. An empty filtered list gives n = -1, so no
			// commands are sent.
			int n = seq.Count - 1;
			if (n >= 0)
			{
        // Every channel except the last is set up, and errors are checked right after each one, so
        // a failure stops the loop before the next channel.
        for (int i = 0; i < n; i++)
        {
          ChannelUnitBiasSetup chunitbs = seq[i];

          chunitbs.SetUp();
          chunitbs.ThrowOnError();
        }

        // The Tsr command is enqueued ahead of the last channel's WrapUp, so it precedes whatever
        // WrapUp sends.
        ChannelUnitBiasSetup lastchunitbs = seq[n];
        Context.Cuio.Enqueue(new Tsr());

        lastchunitbs.WrapUp();
        lastchunitbs.ThrowOnError();
        
			}
		}

		/// <summary>
		/// Uses the same filtering and ordering as SetUp(). It also threads an output-order counter
		/// through SmuIvBiasSetup channels and returns the final value. Other channel types use
		/// plain SetUp or WrapUp and leave the counter unchanged. If no channel is kept, the
		/// argument is returned as it came.
		/// </summary>
		public int SetUp(int outputOrder)
		{
      Preset();

      ArrayList al = new ArrayList();
      for (int i = 0; i < sequence.Count; i++)
      {
				if (!(sequence[i].ChannelUnit is GnduSmu) && !(sequence[i].ChannelUnit is NullSmu))
				{
					al.Add(sequence[i]);
				}
      }
      BiasSetupSequence seq = new BiasSetupSequence((ChannelUnitBiasSetup[])al.ToArray(typeof(ChannelUnitBiasSetup)));

			int n = seq.Count - 1;
			if (n >= 0)
			{
        for (int i = 0; i < n; i++)
        {
          ChannelUnitBiasSetup chunitbs = seq[i];
          SmuIvBiasSetup smubs = chunitbs as SmuIvBiasSetup;
          if (smubs != null)
          {
            outputOrder = smubs.SetUp(outputOrder);
          }
          else
          {
            chunitbs.SetUp();
          }
          chunitbs.ThrowOnError();
        }

        ChannelUnitBiasSetup lastchunitbs = seq[n];
        Context.Cuio.Enqueue(new Tsr());
        SmuIvBiasSetup lastsmubs = lastchunitbs as SmuIvBiasSetup;
        if (lastsmubs != null)
        {
          outputOrder = lastsmubs.WrapUp(outputOrder);
        }
        else
        {
          lastchunitbs.WrapUp();
        }
        lastchunitbs.ThrowOnError();
			}

			return outputOrder;
		}

    /// <summary>
    /// The error-query timeout scales with the full sequence length, Gndu and Null channels
    /// included, with a floor of one unit. Three channels wait 3 × DefaultErrorQueryTimeout; an
    /// empty sequence waits 1 ×.
    /// </summary>
    public override void ThrowOnError()
		{
			ThrowOnError(DefaultErrorQueryTimeout * ((sequence.Count == 0) ? 1 : sequence.Count));
		}


    /// <summary>
    /// Factory used by the SetupSequenceIO setter; subclasses may override it to return a derived
    /// sequence.
    /// </summary>
    protected virtual BiasSetupSequence CreateSequence(ChannelUnitBiasSetup[] setups)
        {
            return new BiasSetupSequence(setups);
        }

    /// <summary>
    /// Presets the sequence with the current Context property.
    /// </summary>
    private void Preset()
    {
      sequence.Preset(Context);
    }
	}





	// MultiChannelIvPulseSetup

	public class MultiChannelIvPulseSetup :
	Setup,
	IMultiChannelIvPulseSetup
	{
		private static readonly IQualifiedDouble[] typicalPulseAveragingCounts;

		/// <summary>
		/// A stored period or measurementDelayTime of 0.0 is read back as the auto value by
		/// GetPeriod and GetMeasurementDelayTime.
		/// </summary>
		private SmuIvPulseChannelSetupSequence sequence;
		private double holdTime;
		private double period;
		private double measurementDelayTime;
		private double pulseAveragingCount;




		/// <summary>
		/// Averaging count limits: whole counts from 1 to 1023 inclusive.
		/// </summary>
		public class PulseAveragingCountTraits
		{
			public const double MinValue            = 1.0;
			public const double MaxValue            = 1023.0;
			public const double DefaultValue        = 1.0;
			public const double Resolution          = 1.0;
		}

		/// <summary>
		/// The timing defaults come from the VirtualSmu traits and are read once, in the static
		/// constructor.
		/// </summary>
		public class Default
		{
			public static readonly double HoldTime;
			public static readonly double Period;
			public static readonly double MeasurementDelayTime;
			public const  double          PulseAveragingCount = 1;

			static Default()
			{
				HoldTime            = SmuPulseTimingTraits.VirtualSmu.HoldTime.DefaultValue;
				Period              = SmuPulseTimingTraits.VirtualSmu.Period.DefaultValue;
				MeasurementDelayTime = SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.DefaultValue;
			}
		}

		/// <summary>
		/// Builds the list of typical averaging counts that PulseAveragingCounts returns. Every
		/// entry lies inside the 1 to 1023 range.
		/// </summary>
		static MultiChannelIvPulseSetup()
		{
      typicalPulseAveragingCounts = new IQualifiedDouble[] {
        new  FullScaleQualifiedDouble(  1.0 ),
        new  FullScaleQualifiedDouble(  2.0 ),
        new  FullScaleQualifiedDouble(  5.0 ),
        new  FullScaleQualifiedDouble( 10.0 ),
        new  FullScaleQualifiedDouble( 20.0 ),
        new  FullScaleQualifiedDouble( 50.0 ),
        new  FullScaleQualifiedDouble(100.0 ),
        new  FullScaleQualifiedDouble(200.0 ),
        new  FullScaleQualifiedDouble(500.0 ),
        new  FullScaleQualifiedDouble(1000.0 ),
			};
		}


    public MultiChannelIvPulseSetup() :
      this(new NullSetupContext())
		{
		}

		/// <summary>
		/// Starts from the Default values. Unlike the bias setup, this constructor does not preset
		/// the sequence.
		/// </summary>
		public MultiChannelIvPulseSetup(ISetupContext context)
      : base( context )
		{
      sequence              = new SmuIvPulseChannelSetupSequence();
      holdTime              = Default.HoldTime;
      period                = Default.Period;
      measurementDelayTime  = Default.MeasurementDelayTime;
      pulseAveragingCount   = Default.PulseAveragingCount;
		}

    protected MultiChannelIvPulseSetup(ISetupContext context, SmuIvPulseChannelSetupSequence sequence)
      : base(context)
    {
      Throw.ForNull(sequence);

      this.sequence = sequence;
      holdTime              = Default.HoldTime;
      period                = Default.Period;
      measurementDelayTime  = Default.MeasurementDelayTime;
      pulseAveragingCount   = Default.PulseAveragingCount;
    }

    /// <summary>
    /// Copies all four timing values and stores a Clone of the sequence.
    /// </summary>
    protected MultiChannelIvPulseSetup(MultiChannelIvPulseSetup x)
			: base( x )
		{
      sequence              = (SmuIvPulseChannelSetupSequence)x.sequence.Clone();
      holdTime              = x.holdTime;
      period                = x.period;
      measurementDelayTime  = x.measurementDelayTime;
      pulseAveragingCount   = x.pulseAveragingCount;
		}

    [XmlIgnore]
    ISmuIvPulseChannelSetupSequence IMultiChannelIvPulseSetup.Sequence
		{
			get { return sequence; }
		}

		[XmlIgnore]
		public SmuIvPulseChannelSetupSequence Sequence
		{
			get { return sequence; }
		}

		



		/// <summary>
		/// The getter returns an array built from the sequence; the setter replaces the sequence
		/// through CreateSequence.
		/// </summary>
		[XmlArrayItem(typeof(SmuIvPulseChannelSetup))]
		public virtual SmuIvPulseChannelSetup[] SetupSequenceIO
		{
			get { return sequence.ToArray(); }
      set { sequence = CreateSequence(value);  }
		}

		/// <summary>
		/// Qualified view of the period, built from the raw period field. It is excluded from XML;
		/// PeriodIO carries the value instead.
		/// </summary>
		[XmlIgnore]
		public virtual IQualifiedDouble Period
		{
			get { return GetPeriod(); }
			set { SetPeriod(value); }
		}

		/// <summary>
		/// This setter stores the raw value without VerifyPeriod. A deserialized period is
		/// range-checked only when SetUpForSingleChannel checks it again.
		/// </summary>
		public double PeriodIO
		{
			get { return period; }
			set { period = value; }
		}

		[XmlIgnore]
		public IQualifiedDouble[] Periods
		{
			get { return SmuPulseTimingTraits.VirtualSmu.Period.TypicalValues.ToArray(); }
		}

		[XmlIgnore]
		public virtual IQualifiedDouble MeasurementDelayTime
		{
			get { return GetMeasurementDelayTime(); }
			set { SetMeasurementDelayTime(value); }
		}

		public double MeasurementDelayTimeIO
		{
			get { return measurementDelayTime; }
			set { measurementDelayTime = value; }
		}

		[XmlIgnore]
		public IQualifiedDouble[] MeasurementDelayTimes
		{
			get { return SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.TypicalValues.ToArray(); }
		}

		[XmlIgnore]
		public virtual IQualifiedDouble PulseAveragingCount
		{
			get { return GetPulseAveragingCount(); }
			set { SetPulseAveragingCount(value); }
		}

		public double PulseAveragingCountIO
		{
			get { return pulseAveragingCount; }
			set { pulseAveragingCount = value; }
		}

		[XmlIgnore]
		public IQualifiedDouble[] PulseAveragingCounts
		{
			get { return typicalPulseAveragingCounts; }
		}

		/// <summary>
		/// A null value restores the default hold time. No range check is applied here.
		/// </summary>
		public void SetHoldTime(IQualifiedDouble value)
		{
			holdTime = (value == null) ? Default.HoldTime : value.Value;
		}

    public override object Clone()
    {
      return new MultiChannelIvPulseSetup(this);
    }

		/// <summary>
		/// Presets each channel with the given context, not with Context.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);

			for (int i = 0; i < sequence.Count; i++)
			{
				sequence[i].Preset(context);
			}
		}

		/// <summary>
		/// Chooses the setup path from the sequence count. A count of zero sends nothing, and the
		/// default branch calls SetUpForMultiChannel.
		/// </summary>
		public override void SetUp()
		{
			switch(sequence.Count)
			{
				case -1: SetUpForSingleChannel(); break;
        case 0: break;
				default: SetUpForMultiChannel(); break;
			}
		}

		/// <summary>
		/// Accepts only the exact text "AUTO" after trimming, with matching case, and then stores
		/// the auto period through the Period property. Null or any other text throws
		/// ArgumentException.
		/// </summary>
		protected void ParseAsAutoPeriod(string value)
		{
			if (value != null && value.Trim().Equals("AUTO"))
			{
				Period = SmuPulseTimingTraits.VirtualSmu.Period.CreateAutoPeriod();
			}
			else
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Same rule as ParseAsAutoPeriod, applied to the measurement delay.
		/// </summary>
		protected void ParseAsAutoMeasurementDelayTime(string value)
		{
			if (value != null && value.Trim().Equals("AUTO"))
			{
				MeasurementDelayTime = SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.CreateAutoMeasurementDelay();
			}
			else
			{
				throw new ArgumentException();
			}
		}

    protected virtual SmuIvPulseChannelSetupSequence CreateSequence(SmuIvPulseChannelSetup[] setups)
    {
      return new SmuIvPulseChannelSetupSequence(setups);
    }

    /// <summary>
    /// Checks the stored period and averaging count again, because the IO setters may have set them
    /// unchecked, and writes the checked values back. A NaN period is sent as 0.0. The trigger
    /// delay written to Pt comes from the auto measurement delay, not from measurementDelayTime.
    /// </summary>
    private void SetUpForSingleChannel()
    {
      VerifyPeriod( period = GetPeriod().Value );
      VerifyPulseAveragingCount( pulseAveragingCount = GetPulseAveragingCount().Value );

      Pt pt = new Pt();
      pt.HoldTimeValue		        = holdTime;
      pt.PeriodValue                = double.IsNaN(period) ? 0.0 : period;
      pt.TriggerDelayTimeValue      = SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.CreateAutoMeasurementDelay().Value;
      Context.Cuio.Write(pt);

			SetUpSequenceForSingleChannel();
    }

    private void SetUpForMultiChannel()
    {
    }

    /// <summary>
    /// Uses only the first channel. A NullSmu channel is skipped entirely; otherwise the channel is
    /// preset with Context before SetUpForSingle.
    /// </summary>
    private void SetUpSequenceForSingleChannel()
		{
			SmuIvPulseChannelSetup cus = sequence[0];
      if (cus.Pulse.ChannelUnit is NullSmu)
      {
        return;
      }

			cus.Preset(Context);
			cus.SetUpForSingle();
		}		

    private void SetUpSequenceForMultiChannel()
    {
    }

		/// <summary>
		/// A stored 0.0 gives the auto period object; any other value is qualified through the
		/// VirtualSmu traits.
		/// </summary>
		private IQualifiedDouble GetPeriod()
		{
			return (period == 0.0) ? SmuPulseTimingTraits.VirtualSmu.Period.CreateAutoPeriod() : SmuPulseTimingTraits.VirtualSmu.QualifyPeriod(period);
		}

		/// <summary>
		/// A null value falls back to Default.Period, which is then checked and stored.
		/// </summary>
		private void SetPeriod(IQualifiedDouble value)
		{
      period = VerifyPeriod( (value == null) ? Default.Period : value.Value );
		}

		private IQualifiedDouble GetMeasurementDelayTime()
		{
			return (measurementDelayTime == 0.0) ? SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.CreateAutoMeasurementDelay() : SmuPulseTimingTraits.VirtualSmu.QualifyMeasurementDelay(measurementDelayTime);
		}

		private void SetMeasurementDelayTime(IQualifiedDouble value)
		{
			measurementDelayTime = VerifyMeasurementDelayTime((value == null) ? Default.MeasurementDelayTime : value.Value);
		}

    /// <summary>
    /// Wraps the raw count with resolution 1.
    /// </summary>
    private IQualifiedDouble GetPulseAveragingCount()
    {
			return CreateQualifiedDouble(pulseAveragingCount, PulseAveragingCountTraits.Resolution);
    }

    private void SetPulseAveragingCount(IQualifiedDouble value)
    {
			pulseAveragingCount = VerifyPulseAveragingCount((value == null) ? PulseAveragingCountTraits.DefaultValue : value.Value);
    }

		/// <summary>
		/// The value is qualified before the range test, and the qualified value is what gets
		/// stored. A qualified value of 0.0 skips the range test, so 0 passes and later reads back
		/// as auto.
		/// </summary>
		private double VerifyPeriod(double value)
		{
       double v = SmuPulseTimingTraits.VirtualSmu.QualifyPeriod(value).Value;
       SmuPulseTimingTraits.PeriodTraits t = GetPeriodTraits();
       if (v != 0.0)
       {
			   if (v < t.MinValue || t.MaxValue < v)
			   {
				   throw new Spa.Primitives.ServiceInterface.SmuPulsePeriodOutOfRangeException(t.MinValue, t.MaxValue);
			   }
       }
      return (v);
		}

		/// <summary>
		/// Follows the same pattern as VerifyPeriod: qualify first, let zero through, otherwise
		/// enforce the trait range.
		/// </summary>
		private double VerifyMeasurementDelayTime(double value)
		{
			double v = SmuPulseTimingTraits.VirtualSmu.QualifyMeasurementDelay(value).Value;
			SmuPulseTimingTraits.MeasurementDelayTraits t = GetMeasurementDelayTraits();
			if (v != 0.0)
			{
				if (v < t.MinValue || t.MaxValue < v)
				{
					throw new Spa.Primitives.ServiceInterface.SmuPulseMeasurementDelayTimeOutOfRangeException(t.MinValue, t.MaxValue);
				}
			}
			return (v);
		}

		/// <summary>
		/// Range test only. 0 and 1024 throw, 1023 passes, and because resolution is not checked,
		/// 2.5 also passes.
		/// </summary>
		private double VerifyPulseAveragingCount(double count)
		{
			if (count < PulseAveragingCountTraits.MinValue || PulseAveragingCountTraits.MaxValue < count)
			{
				throw new Spa.Primitives.ServiceInterface.SmuPulseAveragingCountOutOfRangeException(PulseAveragingCountTraits.MinValue,PulseAveragingCountTraits.MaxValue);
			}
			return (count);
		}

		private SmuPulseTimingTraits.PeriodTraits GetPeriodTraits()
		{
			return SmuPulseTimingTraits.VirtualSmu.Period;
		}

		private SmuPulseTimingTraits.MeasurementDelayTraits GetMeasurementDelayTraits()
		{
			return SmuPulseTimingTraits.VirtualSmu.MeasurementDelay;
		}

		/// <summary>
		/// Wraps a value with ValidValidityQualifier, so the result is marked valid.
		/// </summary>
		private IQualifiedDouble CreateQualifiedDouble(double value, double resolution)
		 {
		 	return new QualifiedDouble( value, int.MaxValue, resolution, new ValidValidityQualifier() );
		 }

	}



	// MultiChannelIvSweepMonitorSetup

	[XmlRoot("MultiChannelIvSweepMonitorSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class MultiChannelIvSweepMonitorSetup : MultiChannelMonitorSetup, IMultiChannelIvSweepMonitorSetup, IMultiChannelSmuMonitorSetup
	{
		/// <summary>
		/// Staircase is the only mode, and it maps to the Mm16 command.
		/// </summary>
		[XmlType(Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.IvSweepMonitorSetup")]
		public enum Modes
		{
			Staircase
		}

    /// <summary>
    /// Measurement-mode command. SetMode only ever assigns Mm16, and PresetMm fills in its channels
    /// during SetUp.
    /// </summary>
    private Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Mm mm;
		/// <summary>
		/// Time-stamp command. SelectData switches it on or off, and SetUp writes it.
		/// </summary>
		private Tsc tsc;
		/// <summary>
		/// An empty name means no time-stamp datum is offered.
		/// </summary>
		private string timeStampName;


		public MultiChannelIvSweepMonitorSetup() :
      this(new NullSetupContext())
		{
		}

    public MultiChannelIvSweepMonitorSetup(ISetupContext context) :
      this(context, new MonitorSetupSequence())
    {
    }

    /// <summary>
    /// Starts in Staircase mode (Mm16) with time stamping unnamed.
    /// </summary>
    protected MultiChannelIvSweepMonitorSetup(ISetupContext context, MonitorSetupSequence sequence)
        : base(context, sequence)
    {
      mm            = new Mm16();
      tsc           = new Tsc();
      timeStampName = String.Empty;
    }

    protected MultiChannelIvSweepMonitorSetup(MultiChannelIvSweepMonitorSetup x)
      : base(x)
    {
      mm            = (Mm)x.mm.Clone();
      tsc           = (Tsc)x.tsc.Clone();
      timeStampName = x.timeStampName;
    }

    [XmlIgnore]
    IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence
		{
			get { return Sequence; }
		}

		public Modes Mode
		{
			get { return GetMode(); }
			set { SetMode(value); }
		}

    /// <summary>
    /// The setter trims its input and turns null or blank text into String.Empty. For example, "  t
    /// " is stored as "t".
    /// </summary>
    public string TimeStampName
    {
      get { return timeStampName; }
      set { this.timeStampName = (value != null && (value = value.Trim()).Length > 0) ? value : String.Empty; }
    }

    public override object Clone()
    {
      return new MultiChannelIvSweepMonitorSetup(this);
    }

    /// <summary>
    /// Adds the time-stamp descriptor only when a name is set. It throws DuplicateDataNameException
    /// if an equal descriptor is already in the collection.
    /// </summary>
    public void CollectTimeStampData(Agilent.B1500.DataModels.DatumDescriptorSet collection)
		{
      Throw.ForNull(collection);

      if (timeStampName.Length > 0)
			{
				Agilent.B1500.DataModels.DatumDescriptor dscr = CreateTimeStamp();
				if (0 <= collection.IndexOf(dscr))
				{
          throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(dscr.Name);
				}
				collection.Add(dscr);
			}
		}

		/// <summary>
		/// The time stamp is switched on only when its descriptor is in the selection. Channels
		/// with no selected data are disabled, and SetUp later skips them. On enabled non-NullSmu
		/// channels with the time stamp on, the first channel gets the TimeStampDataDecoder and
		/// each later channel gets a NullChannelDataDecoder in its place. For example, two channels
		/// with one datum each give [TimeStamp, A, Null, B].
		/// </summary>
		public override IChannelDataReader SelectData(Agilent.B1500.DataModels.DatumDescriptorSet selection)
		{
			ArrayList decoders = new ArrayList();

			Agilent.B1500.DataModels.DatumDescriptor timestampdscr = (timeStampName.Length > 0) ? CreateTimeStamp() : null;
			tsc.TimeStamp = (selection.IndexOf(timestampdscr) < 0) ? Switch.Off : Switch.On;

      for(int i = 0; i < sequence.Count; i++)
			{
				ChannelDataDecoder[] chdds = sequence[i].SelectDatumSet(selection);
				if (chdds.Length < 1)
				{
					sequence[i].Enabled = false;
					continue;
				}

				if (!(sequence[i].ChannelUnit is NullSmu))
				{
					if (tsc.TimeStamp.Equals(Switch.On))
					{
						if (timestampdscr != null)
						{
							try
							{
								decoders.Add(new TimeStampDataDecoder(timestampdscr));
							}
							catch( ArgumentException )
							{
                throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(timestampdscr.Name);
							}
							// Clearing the descriptor makes every later channel take the
							// NullChannelDataDecoder branch.
							timestampdscr = null;
						}
						else
						{
							decoders.Add(new NullChannelDataDecoder());
						}
					}

					sequence[i].Enabled = true;

					for (int j = 0; j < chdds.Length; j++)
					{
						try
						{
							decoders.Add(chdds[j]);
						}
						catch(ArgumentException)
						{
              throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(chdds[j].DatumDscr.Name);
						}
					}
				}
			}

			// The reader decodes Cuio output with the decoders in the order built above.
			return new DataFmtAscH13DReader(Context.Cuio, (ChannelDataDecoder[])decoders.ToArray(typeof(ChannelDataDecoder)));
		}


    /// <summary>
    /// Relies on the Enabled flags set by SelectData to decide which channels are set up. Channel
    /// setups run first, then Mm, the data format, Tsc and Tsr are written in that order.
    /// </summary>
    public override void SetUp()
    {
      Preset();

			ChannelCollection monitored = sequence.GetMonitoredChannels();
			// Throws when no channel is monitored, before any channel setup runs.
			PresetMm(monitored);

			for (int i = 0; i < sequence.Count; i++)
			{
				ChannelUnitMonitorSetup chunitms = sequence[i];
        if (chunitms.ChannelUnit is NullSmu || !chunitms.Enabled)
        {
          continue;
        }

        SmuIvMonitorSetup smums = chunitms as SmuIvMonitorSetup;
        if (smums != null)
        {
          smums.SetUp();
          continue;
        }

        chunitms.SetUp();
			}

      Context.Cuio.Write(mm);
      Context.Cuio.Write(DataFmtAscH13DReader.GetFmt());
      Context.Cuio.Write(tsc);
      Context.Cuio.Write(new Tsr());
    }

		/// <summary>
		/// Only Mm16 is handled; any other command type throws InvalidOperationException.
		/// </summary>
		private void PresetMm(ChannelCollection monitored)
		{
			if (mm is Mm16)
			{
				PresetMm16(mm as Mm16, monitored);
				return;
			}

			throw new InvalidOperationException();
		}

		private Modes GetMode()
		{
			if (mm is Mm16)
			{
				return Modes.Staircase;
			}

      throw new InvalidOperationException();
		}

		/// <summary>
		/// Replaces mm with a fresh Mm16, which drops any channels assigned earlier; the next SetUp
		/// assigns them again. Any mode other than Staircase throws ArgumentException.
		/// </summary>
		private void SetMode(Modes mode)
		{
			switch (mode)
			{
				case Modes.Staircase:
					mm = new Mm16();
					break;
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Builds the time-stamp descriptor from timeStampName, so two calls with the same name
		/// give descriptors that IndexOf can match.
		/// </summary>
		private Agilent.B1500.DataModels.DatumDescriptor CreateTimeStamp()
		{
			return TimeStampDataDecoder.CreateDatum(timeStampName, 0.0, 1.0);
		}

		// PresetMm16

		private static void PresetMm16(Mm16 mm16, ChannelCollection monitored)
		{
      // An empty monitored set throws MultiChannelIvStaircaseSweepMonitoringException.
      if (0 == monitored.Count)
      {
        throw new LormeTix.Primitives.ServiceInterface.MultiChannelIvStaircaseSweepMonitoringException();
      }

			mm16.Channels = monitored;
		}
	}
	}
