/*
 * Builds and validates the current-sweep settings of one SMU and turns them into instrument
 * commands and data descriptors. SmuISweepRangeIntrinsic stores the start and stop current, the
 * voltage compliance, the power compliance, the ranging and the scale. A NaN field means "unset",
 * and the Secure* helpers replace it with a fallback each time the field is read.
 * SmuISweepRangeSetup wraps one intrinsic per SMU descriptor and forwards every value property to
 * it. In PrimarySetUp and SubordinatelySetUp it first refreshes any associated bias setup, then
 * runs Inspect, which writes the secured values into the fields and checks them, and only then
 * writes the resulting command to Context.Cuio. SmuSweepRangeSetup is the abstract base these
 * setups share, and SmuISweepRangePredicate fixes a current range from the sweep end points.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Ag = Agilent.B1500.DataModels;
using SmuDescriptor = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	#region Interface

	#endregion

	#region Intrinsic

	/// <summary>
	/// Holds one SMU's current-sweep parameters. A stored number is returned as is, but a NaN field
	/// is swapped for a fallback on each read. Inspect is the step that writes those secured values
	/// back into the fields.
	/// </summary>
	[XmlRoot("SmuISweepRangeIntrinsic", Namespace = PrimitivesDefaults.XmlNamespace)]
	public class SmuISweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuISweepRangeIntrinsic
	{
		/// <summary>
		/// These are the fallbacks used when a field is NaN. For start, stop, compliance and power
		/// compliance, SetupIntrinsic.AbsMin combines the fallback with a limit taken from Traits
		/// before it is used.
		/// </summary>
		public class Default
		{
			public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
			public static readonly Series Scale = SweepScale.Linear;

			public const double Start = 0.0;	// A
			public const double Stop = 0.0001;	// A
			public const double Compliance = 1.0;	// V
			public const double PowerCompliance = 0.0;	// W
		}


		#region private member fields

		private SmuIsRanging ranging;
		/// <summary>
		/// NaN here means "not set". SecureStart reads it as a request for Default.Start.
		/// </summary>
		private double start;	// A
		private double stop;	// A
		private double compliance;	// V
		private double powerCompliance;	// W
		private Series scale;

		#endregion


		#region construct / destroy

		/// <summary>
		/// Binds the intrinsic to a new VirtualSmu. SmuISweepRangeSetup then assigns the real SMU
		/// through the Smu property.
		/// </summary>
		public SmuISweepRangeIntrinsic()
			: this(new VirtualSmu())
		{
		}

		public SmuISweepRangeIntrinsic(Smu smu)
			: base(smu)
		{
			// member fields initialization
			ranging = SmuISweepRangeIntrinsic.Default.Ranging;
			// The numeric fields start as NaN rather than as the Default values, so each default
			// is resolved on read against the SMU that is bound at that moment.
			this.start = double.NaN;
			this.stop = double.NaN;
			this.compliance = double.NaN;
			this.powerCompliance = double.NaN;
			this.scale = SmuISweepRangeIntrinsic.Default.Scale;
		}

		/// <summary>
		/// Copies from any ISmuISweepRangeIntrinsic and checks each value on its own against this
		/// SMU's limits. A value that fails falls back to NaN, or to the default ranging, instead
		/// of stopping the copy. The scale is not copied and resets to Default.Scale.
		/// </summary>
		public SmuISweepRangeIntrinsic(ISmuISweepRangeIntrinsic x)
			: base(x.Smu)
		{
			// member fields assignment
			try
			{
				SetRanging(x.RangingValue);
			}
			catch
			{
				this.ranging = SmuISweepRangeIntrinsic.Default.Ranging;
			}
			try
			{
				this.start = VerifySource(x.StartValue);
			}
			catch
			{
				this.start = double.NaN;
			}
			try
			{
				this.stop = VerifySource(x.StopValue);
			}
			catch
			{
				this.stop = double.NaN;
			}
			try
			{
				this.compliance = VerifyCompliance(x.ComplianceValue);
			}
			catch
			{
				this.compliance = double.NaN;
			}
			try
			{
				this.powerCompliance = VerifyPowerCompliance(x.PowerComplianceValue);
			}
			catch
			{
				this.powerCompliance = double.NaN;
			}
			this.scale = SmuISweepRangeIntrinsic.Default.Scale;
		}

		/// <summary>
		/// Plain field copy used by Clone. NaN markers and the scale are kept, and nothing is
		/// verified again.
		/// </summary>
		protected SmuISweepRangeIntrinsic(SmuISweepRangeIntrinsic x)
			: base(x)
		{
			// member fields assignment
			this.ranging = x.ranging;
			this.start = x.start;
			this.stop = x.stop;
			this.compliance = x.compliance;
			this.powerCompliance = x.powerCompliance;
			this.scale = x.scale;
		}

		#endregion


		#region public properties

		#region abstract  --  protected

		#region _Virtual_

		/// <summary>
		/// These IO properties are the serialized form. The getter yields the secured value, while
		/// the setter stores the raw value unchecked, so an out-of-range value loaded from XML is
		/// caught only later by Inspect.
		/// </summary>
		public double StartIO  // A
		{
			get
			{
				return SecureStart();
			}
			set
			{
				start = value;
			}
		}

		public double StopIO  // A
		{
			get
			{
				return SecureStop();
			}
			set
			{
				stop = value;
			}
		}

		public double ComplianceIO  // V
		{
			get
			{
				return SecureCompliance();
			}
			set
			{
				compliance = value;
			}
		}

		public double PowerComplianceIO  // W
		{
			get
			{
				return SecurePowerCompliance();
			}
			set
			{
				powerCompliance = value;
			}
		}

		#endregion

		#endregion

		#region _ArbitraryValue_

		[XmlIgnore]
		public SmuIsRanging Ranging
		{
			get
			{
				return GetRanging();
			}
			set
			{
				SetRanging(value);
			}
		}

		/// <summary>
		/// Integer form of the ranging, used for XML because Ranging itself is XmlIgnore. The
		/// setter goes through SmuIsRanging.Decode.
		/// </summary>
		public int RangingCode
		{
			get
			{
				return GetRangingCode();
			}
			set
			{
				SetRangingCode(value);
			}
		}

		#endregion

		#region _NonValue_

		[XmlIgnore]
		public SmuIsRangingSet Rangings
		{
			get
			{
				return Traits.IsRangings;
			}
		}

		[XmlIgnore]
		public Series Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		#endregion

		#region _SecureValue_

		[XmlIgnore]
		public SmuIsRanging RangingValue
		{
			get
			{
				return this.ranging;
			}
		}

		/// <summary>
		/// The _SecureValue_ getters return the raw fields, so they can be NaN. The conversion
		/// constructor passes such a NaN straight through VerifySource, because a comparison with
		/// NaN is false.
		/// </summary>
		[XmlIgnore]
		public double StartValue  // A
		{
			get
			{
				return this.start;
			}
		}

		[XmlIgnore]
		public double StopValue  // A
		{
			get
			{
				return this.stop;
			}
		}

		[XmlIgnore]
		public double ComplianceValue  // V
		{
			get
			{
				return this.compliance;
			}
		}

		[XmlIgnore]
		public double PowerComplianceValue  // W
		{
			get
			{
				return this.powerCompliance;
			}
		}

		[XmlIgnore]
		public Series ScaleValue
		{
			get
			{
				return this.scale;
			}
		}

		#endregion

		#endregion


		#region public methods

		#region abstract SmuSweepRangeIntrinsic

		public override Object Clone()
		{
			return new SmuISweepRangeIntrinsic(this);
		}

		#endregion


		#region _Ex-Post-Facto_

		/// <summary>
		/// A sweep predicate, sized to the larger of |start| and |stop|, is built only when the
		/// scale is not exponential and IsPwrCmpOff returns true for the secured power compliance.
		/// Otherwise a spot predicate is built from the ranging alone. GetStart and GetStop choose
		/// their resolution by the same test.
		/// </summary>
		public ISmuIsRangePredicate CreateRangePredicate()
		{
			if (!(this.Scale is ExponentialSeries) && SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()))
				return new SmuISweepRangePredicate(Traits, GetRanging(), SecureStart(), SecureStop());
			else
				return new SmuISpotRangePredicate(Traits, GetRanging());
		}

		/// <summary>
		/// Builds a step bias on the same SMU that sources the sweep start value. Its compliance
		/// comes from SetupIntrinsic.PredicateCompliance, using start, compliance and power
		/// compliance. FixUpBias in the setup passes this bias to the associated bias setup.
		/// </summary>
		public SmuIBiasIntrinsic CreateLeadBias()
		{
			SmuIStepBiasIntrinsic x = new SmuIStepBiasIntrinsic(this.Smu);
			x.Source = GetStart();
			x.Compliance = SetupIntrinsic.PredicateCompliance(x.Source, GetCompliance(), GetPowerCompliance());
			return x;
		}

		/// <summary>
		/// Each value is first read through its Get* method, then assigned to its field, which
		/// turns NaN into the default, and only then verified. A verification failure therefore
		/// leaves that field and all earlier fields already updated. The two Assert checks run last
		/// because they read the raw fields.
		/// </summary>
		public override SmuSweepRangeIntrinsic Inspect(SweepMode mode)
		{
			Throw.ForNull(mode);
			VerifySource(start = GetStart().Value);
			VerifySource(stop = GetStop().Value);
			VerifyCompliance(compliance = GetCompliance().Value);
			VerifyPowerCompliance(powerCompliance = GetPowerCompliance().Value);
			AssertPowerInRange();
			AssertLogSweepPolarityConsistency(mode);
			return this;
		}

		/// <summary>
		/// The numbers come from the Secure* helpers, so NaN fields still yield values, while
		/// ranging is read raw. The setup calls Inspect first, so the fields have already been
		/// committed by then.
		/// </summary>
		public override ICommand ToCommand(SweepMode mode, int step)
		{
			Throw.ForNull(mode);
			return new Wi
			{
				Channel = this.Smu.Channel,
				Mode = mode,
				Ranging = this.ranging,
				Start = SecureStart(),  // A
				Stop = SecureStop(),  // ditto
				Step = step,
				Compliance = SecureCompliance(),  // V
				PowerCompliance = SecurePowerCompliance(),  // W
			};
		}

		/// <summary>
		/// Command form for subordinate output: it takes an output number instead of a mode and
		/// step, passes ranging as its integer code, and sets the output mode to current.
		/// </summary>
		public override ICommand ToCommand(int outputNumber)
		{
			return new Wnx
			{
				OutputNumber = outputNumber,
				Channel = this.Smu.Channel,
				OutputMode = Wnx.OutputModes.Current,
				RangingCode = GetRangingCode(),
				Start = SecureStart(),  // A
				Stop = SecureStop(),  // ditto
				Compliance = SecureCompliance(),  // V
				PowerCompliance = SecurePowerCompliance(),  // W
			};
		}

		#endregion

		#endregion


		#region protected methods

		#region abstract SmuSweepRangeIntrinsic

		/// <summary>
		/// With an exponential scale, or with IsPwrCmpOff false, the resolution comes from the
		/// range for the start value alone. Otherwise it comes from the common range for
		/// max(|start|, |stop|).
		/// </summary>
		protected override Ag.IQualifiedDouble GetStart()
		{
			double resolution =
				(this.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()))
				? GetStartRange().Resolution : GetRange().Resolution;
			return SetupIntrinsic.CreateQualifiedDouble(SecureStart(), resolution);
		}

		/// <summary>
		/// A null value stores the current secured start, which writes the default into a NaN
		/// field. An out-of-range value throws before the assignment, so the field stays unchanged.
		/// </summary>
		protected override void SetStart(Ag.IQualifiedDouble value)
		{
			start = VerifySource((value == null) ? SecureStart() : value.Value);
		}

		protected override Ag.IQualifiedDouble GetStop()
		{
			double resolution =
				(this.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance()))
				? GetStopRange().Resolution : GetRange().Resolution;
			return SetupIntrinsic.CreateQualifiedDouble(SecureStop(), resolution);
		}

		protected override void SetStop(Ag.IQualifiedDouble value)
		{
			stop = VerifySource((value == null) ? SecureStop() : value.Value);
		}

		/// <summary>
		/// When IsPwrCmpOff is true, Traits wraps the compliance as an auto-ranging voltage value.
		/// Otherwise it becomes a qualified double with zero resolution.
		/// </summary>
		protected override Ag.IQualifiedDouble GetCompliance()
		{
			return SetupIntrinsic.IsPwrCmpOff(SecurePowerCompliance())
				? Traits.CreateAutoRangingVsValue(SecureCompliance())
				: SetupIntrinsic.CreateQualifiedDouble(SecureCompliance(), 0.0, false);
		}

		protected override void SetCompliance(Ag.IQualifiedDouble value)
		{
			compliance = VerifyCompliance((value == null) ? SecureCompliance() : value.Value);
		}

		protected override Ag.IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp(this.Smu, SecurePowerCompliance());
		}

		/// <summary>
		/// Stores the magnitude, so −0.5 W and 0.5 W end up the same. The other setters keep the
		/// sign.
		/// </summary>
		protected override void SetPowerCompliance(Ag.IQualifiedDouble value)
		{
			powerCompliance = VerifyPowerCompliance((value == null) ? SecurePowerCompliance() : Math.Abs(value.Value));
		}

		#endregion


		#region _Ex-Post-Facto_

		/// <remarks>private member field "ranging" の値を return する.</remarks>
		private SmuIsRanging GetRanging()
		{
			return ranging;
		}

		/// <summary>private member field "ranging" の値を設定する.</summary>
		private void SetRanging(SmuIsRanging value)
		{
			ranging = value;
		}

		/// <remarks>private member field "ranging" の Code property の値を return する.</remarks>
		private int GetRangingCode()
		{
			return ranging.Code;
		}

		/// <summary>private member field "ranging" の値を設定する.</summary>
		private void SetRangingCode(int value)
		{
			ranging = SmuIsRanging.Decode(value);
		}

		#endregion


		#region value generator

		/// <summary>
		/// Looks up the range for the ranging mode and the larger magnitude of the two ends; for
		/// example, start −2e-3 and stop 1e-3 gives 2e-3. If Traits throws, it falls back to auto
		/// ranging at Traits.GetMaxIsFor(0.0).
		/// </summary>
		private SmuIsRange GetRange()
		{
			try
			{
				return Traits.GetIsRange(ranging, Math.Max(Math.Abs(SecureStart()), Math.Abs(SecureStop())));
			}
			catch
			{
				return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
			}
		}

		/// <summary>
		/// Unlike GetRange, this passes the signed start value alone. GetStopRange does the same
		/// for stop.
		/// </summary>
		private SmuIsRange GetStartRange()
		{
			try
			{
				return Traits.GetIsRange(ranging, SecureStart());
			}
			catch
			{
				return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
			}
		}

		private SmuIsRange GetStopRange()
		{
			try
			{
				return Traits.GetIsRange(ranging, SecureStop());
			}
			catch
			{
				return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0.0));
			}
		}

		private double SecureStart()  // A
		{
			return SecureSource(start, Default.Start);
		}

		private double SecureStop()  // A
		{
			return SecureSource(stop, Default.Stop);
		}

		private double SecureCompliance()  // V
		{
			return SecureCompliance(compliance, Default.Compliance);
		}

		private double SecurePowerCompliance()  // W
		{
			return SecurePowerCompliance(powerCompliance, Default.PowerCompliance);
		}

		/// <summary>
		/// Only NaN triggers the fallback. Any stored number, even one above the limit, is returned
		/// unchanged.
		/// </summary>
		private double SecureSource(double value, double fallback)
		{
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.GetMaxIsFor(0.0), fallback) : value;
		}

		private double SecureCompliance(double value, double fallback)  // V
		{
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0.0), fallback) : value;
		}

		private double SecurePowerCompliance(double value, double fallback)  // W
		{
			return double.IsNaN(value) ? SetupIntrinsic.AbsMin(Traits.MaxPower, fallback) : value;
		}

		#endregion


		#region data verifier

		/// <summary>
		/// Compares the magnitude with Traits.GetMaxIsFor(0.0), so either sign is allowed up to the
		/// limit. The value is returned unchanged so callers can assign it inline.
		/// </summary>
		private double VerifySource(double value)  // A
		{
			double max = Traits.GetMaxIsFor(0.0);
			if (Math.Abs(value) > max)
				throw new SmuISrcOutOfRangeException(Traits.Qualifier.Name, max);
			return value;
		}

		private double VerifyCompliance(double value)  // V
		{
			double max = Traits.GetMaxVsFor(0.0);
			if (Math.Abs(value) > max)
				throw new SmuVCmpOutOfRangeException(Traits.Qualifier.Name, max);
			return value;
		}

		private double VerifyPowerCompliance(double value)
		{
			return SetupIntrinsic.VerifyPowerCompliance(Traits, value);
		}

		/// <summary>
		/// Runs only when the stored power compliance is not positive. Then |compliance| must not
		/// exceed the smaller of GetMaxVsFor(start) and GetMaxVsFor(stop), so the check holds at
		/// both sweep ends.
		/// </summary>
		private void AssertPowerInRange()
		{
			if (powerCompliance > 0.0)
				return;

			double max = Math.Min(Traits.GetMaxVsFor(start), Traits.GetMaxVsFor(stop));
			if (Math.Abs(compliance) > max)
				throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, max);
		}

		/// <summary>
		/// A log sweep needs start and stop to be nonzero and of the same sign. Start 1e-6 with
		/// stop 1e-3 passes, because the product is positive. Start −1e-6 with stop 1e-3, or either
		/// end at 0, throws.
		/// </summary>
		private void AssertLogSweepPolarityConsistency(SweepMode mode)
		{
			if (!(mode is LogSweepMode))
				return;
			if (start * stop <= 0.0)
				throw new SmuLogSweepPolarityException();
		}

		#endregion


		#region XML de-/ser-ializer

		#endregion


		#region event handler delegator

		#endregion


		#region virtual method stub

		#endregion

		#endregion
	}

	/// <summary>
	/// Fixes the current range from the ranging and the larger of |start| and |stop|, the same
	/// magnitude GetRange uses. Traits and ranging are checked for null before the lookup.
	/// </summary>
	public class SmuISweepRangePredicate : SmuFixedIsRangePredicate
	{
		public SmuISweepRangePredicate(SmuTraits traits, SmuIsRanging ranging, double start, double stop)
			: base(Verify.NotNull(traits).GetIsRange(Verify.NotNull(ranging), Math.Max(Math.Abs(start), Math.Abs(stop))))
		{
		}
	}

	#endregion

	#region Setup

	/// <summary>
	/// Shared base of the sweep-range setups. Subclasses supply the values and the descriptor
	/// access, while PowerCompliant and ParseAsPowerCompliance are built on the abstract
	/// PowerCompliance property.
	/// </summary>
	[XmlRoot("SmuSweepRangeSetup", Namespace = PrimitivesDefaults.XmlNamespace)]
	public abstract class SmuSweepRangeSetup : Setup, ISmuSweepRangeSetup
	{
		#region ISmuSweepRangeSetup members

		#region abstract  --  protected

		#region _Virtual_

		[XmlIgnore]
		public abstract bool MultiChannelPulsed { get; set; }

		#endregion

		#endregion

		#region _ArbitraryValue_

		[XmlIgnore]
		public abstract string DatumName { get; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble Start { get; set; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble[] Starts { get; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble Stop { get; set; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble[] Stops { get; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble Compliance { get; set; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble[] Compliances { get; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble PowerCompliance { get; set; }

		[XmlIgnore]
		public abstract Ag.IQualifiedDouble[] PowerCompliances { get; }

		#endregion

		#endregion


		#region construct / destroy

		public SmuSweepRangeSetup(ISetupContext context)
			: base(context)
		{
		}

		protected SmuSweepRangeSetup(SmuSweepRangeSetup x)
			: base(x)
		{
		}

		#endregion


		#region public properties

		#region abstract  --  protected

		#region _Virtual_

		#endregion

		#endregion

		#region _NonValue_

		#endregion

		#region _SecureValue_

		#endregion

		#region _ArbitraryValue_

		[XmlIgnore]
		ISmuDescriptor ISmuSweepRangeSetup.SmuDscr
		{
			get
			{
				return GetSmuDscr();
			}
		}

		/// <summary>
		/// Rejects null. In SmuISweepRangeSetup, SetSmuDscr also rebinds the intrinsic to the new
		/// descriptor's SMU.
		/// </summary>
		public SmuDescriptor SmuDscr
		{
			get
			{
				return GetSmuDscr();
			}
			set
			{
				SetSmuDscr(Verify.NotNull(value));
			}
		}

		#endregion

		#endregion


		#region public methods

		#region _Ex-Post-Facto_

		/// <summary>
		/// True when IsPwrCmpOff returns false for the current power compliance value.
		/// </summary>
		[XmlIgnore]
		public virtual bool PowerCompliant
		{
			get
			{
				return ! SetupIntrinsic.IsPwrCmpOff(PowerCompliance.Value);
			}
		}

		#endregion


		#region abstract SmuSweepRangeSetup

		public abstract void Inspect(SweepMode mode);

		public abstract void CollectData(Ag.DatumDescriptorSet collection);

		/// <remarks>null return value means that the setup is not for selected datum.</remarks>
		public abstract SmuSourceDataGenerator SelectDatum(Ag.DatumDescriptorSet selection, SweepMode mode, int step);

		public abstract void PrimarySetUp(SweepMode mode, int step);

		public abstract void SubordinatelySetUp(SweepMode mode, int outputNumber);

		#endregion


		#region virtual method stub

		public virtual void ConfineSourceRange()
		{
		}

		#endregion

		#endregion


		#region protected methods

		#region abstract Setup

		#endregion


		#region abstract SmuSweepRangeSetup

		protected abstract SmuDescriptor GetSmuDscr();

		protected abstract void SetSmuDscr(SmuDescriptor value);

		#region _NonValue_

		/// <summary>
		/// Goes through the PowerCompliance setter, so the subclass's verification and magnitude
		/// handling still apply.
		/// </summary>
		protected void ParseAsPowerCompliance(string symbol)
		{
			PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
		}

		#endregion

		#endregion

		#endregion
	}

	/// <summary>
	/// Wraps one sweep intrinsic for a descriptor, and its value properties forward to that
	/// intrinsic. A bias setup linked through Associate is refreshed from the sweep start before
	/// each command is written.
	/// </summary>
	[XmlRoot("SmuISweepRangeSetup", Namespace = PrimitivesDefaults.XmlNamespace)]
	public class SmuISweepRangeSetup : SmuSweepRangeSetup, ISmuISweepRangeSetup
	{
		#region private member fields

		private SmuDescriptor smuDscr;
		private ISmuISweepRangeIntrinsic intrinsic;
		/// <summary>
		/// Stays null unless Associate(SmuIBiasSetup) is called, and the copy constructor does not
		/// carry it over.
		/// </summary>
		private SmuIBiasSetup bias;

		#endregion


		#region construct

		/// <summary>
		/// Starts with a NullSetupContext and a virtual descriptor. Preset later rebinds the
		/// intrinsic to whatever descriptor has been set.
		/// </summary>
		public SmuISweepRangeSetup()					// for XML de-serialization purpose
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		public SmuISweepRangeSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context)
		{
			Throw.ForNull(smuDscr);

			// fields initialization
			this.smuDscr = smuDscr;
			intrinsic = new SmuISweepRangeIntrinsic();
			// The intrinsic is created on a VirtualSmu and then bound to this descriptor's SMU
			// through SecureSmu.
			intrinsic.Smu = SecureSmu(this.smuDscr);
			bias = null;
		}

		/// <summary>
		/// Clones the descriptor and the intrinsic, so the copy shares no mutable state with the
		/// source. The bias association is not copied.
		/// </summary>
		public SmuISweepRangeSetup(SmuISweepRangeSetup x)
			: base(x)
		{
			// fields assignment
			smuDscr = x.smuDscr.Clone();
			intrinsic = (ISmuISweepRangeIntrinsic)x.intrinsic.Clone();
			bias = null;
		}

		#endregion


		#region ISmuISweepRangeSetup members

		#region _ArbitraryValue_

		/// <summary>
		/// XML entry point for the intrinsic. Both directions clone, so outside code can't change
		/// the held intrinsic through it. The setter's cast throws if the value is not an
		/// ISmuISweepRangeIntrinsic.
		/// </summary>
		[XmlElement(typeof(SmuISweepRangeIntrinsic))]
		public SmuSweepRangeIntrinsic IntrinsicIO
		{
			get
			{
				return (SmuSweepRangeIntrinsic)intrinsic.Clone();
			}
			set
			{
				intrinsic = (ISmuISweepRangeIntrinsic)Verify.NotNull(value).Clone();
			}
		}

		#endregion

		#endregion


		#region overridden members

		#region _ArbitraryValue_

		/// <summary>
		/// Always reports false, and the setter discards whatever it is given.
		/// </summary>
		[XmlIgnore]
		public override bool MultiChannelPulsed
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[XmlIgnore]
		public override string DatumName
		{
			get
			{
				return SmuDscr.IName;
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble Start
		{
			get
			{
				return GetStart();
			}
			set
			{
				SetStart(value);
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble[] Starts
		{
			get
			{
				return intrinsic.Traits.GetTypicalISources();
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble Stop
		{
			get
			{
				return GetStop();
			}
			set
			{
				SetStop(value);
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble[] Stops
		{
			get
			{
				return intrinsic.Traits.GetTypicalISources();
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble Compliance
		{
			get
			{
				return GetCompliance();
			}
			set
			{
				SetCompliance(value);
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble[] Compliances
		{
			get
			{
				return intrinsic.Traits.GetTypicalVCompliances();
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble PowerCompliance
		{
			get
			{
				return GetPowerCompliance();
			}
			set
			{
				SetPowerCompliance(value);
			}
		}

		[XmlIgnore]
		public override Ag.IQualifiedDouble[] PowerCompliances
		{
			get
			{
				return intrinsic.Traits.GetTypicalPowerCompliances();
			}
		}

		#endregion


		#region _NonValue_

		[XmlIgnore]
		public Series Scale
		{
			get
			{
				return intrinsic.Scale;
			}
			set
			{
				intrinsic.Scale = value;
			}
		}

		#endregion

		#endregion


		#region overridden methods

		#region implementation of ICloneable

		public override Object Clone()
		{
			return new SmuISweepRangeSetup(this);
		}

		#endregion


		#region implementation of SmuSweepRangeSetup

		public override void Inspect(SweepMode mode)
		{
			intrinsic.Inspect(mode);
		}

		/// <summary>
		/// Adds a current descriptor named DatumName spanning start to stop, and a voltage
		/// descriptor named VName spanning ±|compliance|; for example, 2 V gives −2..2. Each add
		/// throws DuplicateDataNameException when IndexOf finds a match, and if the second add
		/// throws, the first descriptor stays added.
		/// </summary>
		public override void CollectData(Ag.DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);
			Ag.DatumDescriptor datum = CreateISrcDatum();
			if (0 <= collection.IndexOf(datum))
				throw new DuplicateDataNameException(datum.Name);
			collection.Add(datum);

			datum = CreateVCmpDatum();
			if (0 <= collection.IndexOf(datum))
				throw new DuplicateDataNameException(datum.Name);
			collection.Add(datum);
		}

		/// <remarks>null return value means that the setup is not for selected datum.</remarks>
		public override SmuSourceDataGenerator SelectDatum(Ag.DatumDescriptorSet selection, SweepMode mode, int step)
		{
			Throw.ForNullArgs(selection, mode);

			// Returns a generator for the matching entry in the selection, or null when IndexOf
			// finds nothing for DatumName.
			int index = selection.IndexOf(new Ag.DatumDescriptor(DatumName));
			if (0 <= index)
				return CreateDataGenerator(selection[index], mode, step);

			return null;
		}

		#endregion


		#region overridden Setup

		/// <summary>
		/// After base.Preset runs, rebinds the intrinsic to the SMU of the stored descriptor.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);

			Preset();
		}

		#endregion

		#endregion


		#region public methods

		#region _Ex-Post-Facto_

		public void Associate(SmuIBiasSetup bias)
		{
			this.bias = bias;
		}

		/// <summary>
		/// Succeeds only when the intrinsic also implements ISmuIPulseIntrinsic and the pulse setup
		/// has an equal descriptor. Otherwise it returns false and changes nothing.
		/// </summary>
		public bool Associate(SmuIPulseChannelSetup setup)
		{
			Throw.ForNull(setup);
			ISmuIPulseIntrinsic x = intrinsic as ISmuIPulseIntrinsic;
			if (x == null || !setup.SmuDscr.Equals(SmuDscr))
				return false;

			setup.Associate(x);
			return true;
		}

		#endregion


		#region implementation of Setup

		/// <summary>
		/// Does nothing. Commands are written by PrimarySetUp and SubordinatelySetUp instead.
		/// </summary>
		public override void SetUp()
		{
		}

		#endregion


		#region implementation of SmuSweepRangeSetup

		/// <summary>
		/// The bias is refreshed before Inspect, so it is reset even if Inspect then throws. Only a
		/// successful inspection leads to the command being written.
		/// </summary>
		public override void PrimarySetUp(SweepMode mode, int step)
		{
			Throw.ForNull(mode);
			FixUpBias();
			Context.Cuio.Write(intrinsic.Inspect(mode).ToCommand(mode, step));
		}

		/// <summary>
		/// Same sequence as PrimarySetUp, but it writes the output-numbered command form.
		/// </summary>
		public override void SubordinatelySetUp(SweepMode mode, int outputNumber)
		{
			Throw.ForNull(mode);
			FixUpBias();
			Context.Cuio.Write(intrinsic.Inspect(mode).ToCommand(outputNumber));
		}

		#endregion

		#endregion


		#region protected methods

		#region implementation of SmuSweepRangeSetup

		protected override SmuDescriptor GetSmuDscr()
		{
			return smuDscr;
		}

		/// <summary>
		/// Stores the descriptor and rebinds the intrinsic in one statement, so the two stay
		/// consistent.
		/// </summary>
		protected override void SetSmuDscr(SmuDescriptor value)
		{
			intrinsic.Smu = SecureSmu(smuDscr = value);
		}

		#endregion

		#endregion


		#region private members

		#region data accessor

		private void Preset()
		{
			intrinsic.Smu = SecureSmu(smuDscr);
		}

		private Ag.IQualifiedDouble GetStart()
		{
			return intrinsic.Start;
		}

		private void SetStart(Ag.IQualifiedDouble value)
		{
			intrinsic.Start = value;
		}

		private Ag.IQualifiedDouble GetStop()
		{
			return intrinsic.Stop;
		}

		private void SetStop(Ag.IQualifiedDouble value)
		{
			intrinsic.Stop = value;
		}

		private Ag.IQualifiedDouble GetCompliance()
		{
			return intrinsic.Compliance;
		}

		private void SetCompliance(Ag.IQualifiedDouble value)
		{
			intrinsic.Compliance = value;
		}

		private Ag.IQualifiedDouble GetPowerCompliance()
		{
			return intrinsic.PowerCompliance;
		}

		private void SetPowerCompliance(Ag.IQualifiedDouble value)
		{
			intrinsic.PowerCompliance = value;
		}

		#endregion


		#region data creator

		/// <summary>
		/// The minimum takes the start value and the maximum the stop value, with no reordering.
		/// </summary>
		private Ag.DatumDescriptor CreateISrcDatum()
		{
			Ag.QualifiedDoubleRange range = new Ag.QualifiedDoubleRange();
			range.MinValue.Value = intrinsic.Start.Value;
			range.MaxValue.Value = intrinsic.Stop.Value;
			return new Ag.DatumDescriptor(DatumName, null, Ag.PhysicalUnit.Current, range);
		}

		private Ag.DatumDescriptor CreateVCmpDatum()
		{
			Ag.QualifiedDoubleRange range = new Ag.QualifiedDoubleRange();
			double compliance = Math.Abs(intrinsic.Compliance.Value);
			range.MinValue.Value = -1.0 * compliance;
			range.MaxValue.Value = compliance;
			return new Ag.DatumDescriptor(SmuDscr.VName, null, Ag.PhysicalUnit.Voltage, range);
		}

		/// <summary>
		/// A step count below 2 yields a bias generator at the start value. Otherwise the sweep
		/// generator gets its logarithmic flag when the mode is a LogSweepMode, and its double flag
		/// when the mode is LinearDoubleSweepMode or LogDoubleSweepMode.
		/// </summary>
		private SmuSourceDataGenerator CreateDataGenerator(Ag.DatumDescriptor datum, SweepMode mode, int step)
		{
			if (step < 2)  // "bias" ?
				return new SmuIBiasDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), intrinsic.Start.Value);

			bool logarithmic = mode is LogSweepMode;
			bool isDouble = mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode;
			return new SmuISweepDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(),
				logarithmic, isDouble, intrinsic.Start.Value, intrinsic.Stop.Value, step);
		}

		#endregion


		#region event handlers

		/// <summary>
		/// Does nothing when no bias is associated. Otherwise it resets the bias to a new lead bias
		/// built from the intrinsic's current values.
		/// </summary>
		private void FixUpBias()
		{
			if (bias == null)
				return;

			bias.Reset(intrinsic.CreateLeadBias());
		}

		#endregion

		#endregion
	}

	#endregion
}
