/*
 * Holds and emits the current-monitor setup for one SMU channel: ADC type, measurement mode,
 * current ranging and range rating. Ranging and measurement are stored lazily, and while unset
 * they fall back to defaults; ranging comes from a replaceable predicate that by default asks the
 * SMU's traits. Setters check values against the SMU's trait sets and throw out-of-options
 * exceptions on a mismatch. SetUp first runs Inspect, then stamps the SMU channel on the ADC, CMM,
 * RI and RM command objects and writes them to the context's Cuio. The ADC command is written only
 * for one mainframe model. Clone and CloneForPulsed build on the protected copy constructor.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.ObjectModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using RI = Ri;
	using CMM = Cmm;
	using RM = Rm;
	using AAD = Aad;

	[System.Xml.Serialization.XmlRoot("SmuIMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class SmuIMonitorSetup : SmuMonitorSetup, ISmuIMonitorSetup
	{
		#region Fields

		/// <summary>
		/// ADC-type command state, which SetUp writes only after AdjustAdcType has checked it
		/// against the SMU's supported ADC types.
		/// </summary>
		private AAD aad;
		/// <summary>
		/// Null means SecureMeasurement falls back to the default monitorable mode.
		/// </summary>
		private IDescriptor measurement;
		private RM rm;
		/// <summary>
		/// Null means no explicit ranging, so SecureRanging asks defaultRanging on every read.
		/// </summary>
		private SmuImRanging ranging;
		/// <summary>
		/// Replaced through PresetDefault; by default it is GetDefaultRanging, which reads the SMU
		/// traits.
		/// </summary>
		private RangingPredicate defaultRanging;

		#endregion

		#region Lifecycle

		public SmuIMonitorSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

		public SmuIMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context, smuDscr)
		{
			// The starting ADC type depends on the descriptor's qualifier.
			aad = new AAD { AdcType = DefaultAdcTypeFor(smuDscr.Qualifier) };
			measurement = null;
			rm = new RM { };
			ranging = null;
			defaultRanging = GetDefaultRanging;
		}

		/// <exclude/>
		protected SmuIMonitorSetup(SmuIMonitorSetup x) : base(x)
		{
			// aad and rm are cloned, so the copy's command state can change independently, while
			// measurement and ranging references are shared.
			aad = (AAD)x.aad.Clone();
			this.measurement = x.measurement;
			rm = (RM)x.rm.Clone();
			this.ranging = x.ranging;
			// Rebound to this instance's GetDefaultRanging, so a predicate set on x through
			// PresetDefault does not carry over to the copy.
			defaultRanging = GetDefaultRanging;
		}
		#endregion

		#region Public Properties

		[System.Xml.Serialization.XmlIgnore]
		public override string DatumName
		{
			get { return SmuDscr.IName; }
		}

		public override bool Mutable
		{
			// A ground-unit qualifier always makes the setup immutable.
			get { return SmuDscr.Qualifier is GnduQualifier ? false : base.Mutable; }
		}

		#endregion

		#region ISmuIMonitorSetup Members

		[System.Xml.Serialization.XmlIgnore]
		ISmuImRanging ISmuIMonitorSetup.Ranging
		{
			get { return SecureRanging(); }
			set { SetRanging(value); }
		}

		[System.Xml.Serialization.XmlIgnore]
		public SmuImRanging Ranging
		{
			get { return SecureRanging(); }
			set { SetRanging(value); }
		}

		///<summary>Code to set up a range for a measurement</summary>
		public int RangingCode
		{
			get { return SecureRanging().Code; }
			// A decoded code is checked against VirtualSmuTraits' ranging set rather than the
			// attached SMU's traits.
			set { SetRanging(SmuImRanging.Decode(value), new VirtualSmuTraits()); }
		}

		///<summary>All options usable for IM setup</summary>
		[System.Xml.Serialization.XmlIgnore]
		ISmuImRangingSet ISmuIMonitorSetup.Rangings
		{
			get { return GetSmu().Traits.ImRangings; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual IDescriptor RangingMode
		{
			get { return Ranging.Mode; }
			set
			{
				// Keeps the current boundary and resolves the new mode with it into an entry of
				// the SMU's ranging set.
				if (SmuRanging.Mode.Set.IndexOf(value) < 0)
					throw new SmuImRangingModeOutOfOptionsException(SmuDscr.ToString(), value, SmuRanging.Mode.Set);
				SetRanging(GetSmu().Traits.ImRangings.Resolve(value, Ranging.Boundary));
			}
		}

		///<summary> All options usable for IM setup </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IDescriptorSet RangingModes
		{
			get { return SmuRanging.Mode.Set; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual IDescriptor RangeBoundary
		{
			get { return Ranging.Boundary; }
			set
			{
				var boundaries = RangeBoundaries;
				// The None boundary is accepted even though RangeBoundaries never lists it.
				if (boundaries.IndexOf(value) < 0 && !SmuRanging.IBoundary.None.Equals(value))
					throw new SmuImRangeOutOfOptionsException(SmuDscr.ToString(), value, boundaries);

				SetRanging(GetSmu().Traits.ImRangings.Resolve(Ranging.Mode, value));
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public IDescriptorSet RangeBoundaries
		{
			get
			{
				var rangings = GetSmu().Traits.ImRangings;
				var boundaries = new DescriptorSet();
				// Collects distinct boundaries and skips empty names, so rangings with boundaries
				// A, A and an empty one yield just {A}.
				for (int n = 0; n < rangings.Count; ++n)
				{
					if (boundaries.IndexOf(rangings[n].Boundary) < 0
						&& rangings[n].Boundary.Name.Length > 0)
						boundaries.Add(rangings[n].Boundary);
				}
				return boundaries;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual IDescriptor RangeRating
		{
			get
			{
				// A fixed ranging reports None whatever rm.Mode holds.
				if (SecureRanging() is SmuImFixedRanging)
					return SmuRanging.IRating.None;
				switch (rm.Mode)
				{
					case RM.Modes.Ceiling:
						return SmuRanging.IRating.Ceiling;
					case RM.Modes.Clipping:
						return SmuRanging.IRating.Clipping;
					default:
						return SmuRanging.IRating.Net;
				}
			}
			set
			{
				if (SmuRanging.IRating.Ceiling.Equals(value))
					SetRangeRatingMode(RM.Modes.Ceiling);
				else if (SmuRanging.IRating.Clipping.Equals(value))
					SetRangeRatingMode(RM.Modes.Clipping);
				else if (SmuRanging.IRating.Net.Equals(value))
					SetRangeRatingMode(RM.Modes.Net);
				else if (SmuRanging.IRating.None.Equals(value))
				{ }
				else
					throw new SmuImRangeRatingOutOfOptionsException(SmuDscr.ToString(), value, SmuRanging.IRating.Set);
			}
		}

		public RM.Modes RangeRatingMode
		{
			get { return rm.Mode; }
			set { SetRangeRatingMode(value); }
		}

		[System.Xml.Serialization.XmlIgnore]
		public IDescriptorSet RangeRatings
		{
			get { return SmuRanging.IRating.Confines; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual IQualifiedDouble RangeRatingCoeff
		{
			get
			{
				// The coefficient has no meaning for Net rating or a fixed ranging, so it is
				// reported as invalid NaN.
				if (rm.Mode == RM.Modes.Net || SecureRanging() is SmuImFixedRanging)
					return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier());
				return new IntegralQualifiedDouble((double)rm.Rate, new ValidValidityQualifier());
			}
			// Null sets 50; other values are rounded with Math.Round's default to-even rule, so
			// 12.5 becomes 12 and 13.5 becomes 14.
			set { SetRangeRatingCoeff(value == null ? 50 : (int)Math.Round(value.Value)); }
		}

		public int RangeRatingCoeffValue
		{
			get { return rm.Rate; }
			set { SetRangeRatingCoeff(value); }
		}

		///<summary> The functor to specify the default ranging </summary>
		public delegate SmuImRanging RangingPredicate(Smu smu);

		///<summary> Override the default ranging predicate </summary>
		public SmuIMonitorSetup PresetDefault(RangingPredicate defaultRanging)
		{
			// Passing null restores the traits-based default; returning this allows chaining.
			this.defaultRanging = defaultRanging == null ? GetDefaultRanging : defaultRanging;
			return this;
		}

		#endregion

		#region Protected Properties

		public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);
			int ord = selection.IndexOf(new DatumDescriptor(DatumName));
			// The ADC setting is picked by the effective ADC type; with no setting, the decoder is
			// built without ranging.
			Ait ait = AdcType == AdcType.HsAdc ? Context.HsAdcSetting : Context.HrAdcSetting;
			try
			{
				// Returns null when this setup's datum is not in the selection.
				return ord < 0 ? null
						: (ait == null ? GetSmu().CreateImDataDecoder(selection[ord])
							: GetSmu().CreateImDataDecoder(selection[ord], SecureRanging(), ait)
						).SetAdcType(AdcType);
			}
			catch (System.NotSupportedException)
			{
				// A decoder the SMU cannot create surfaces as an I-monitor-not-supported error for
				// this SMU.
				throw new IMonitorNotSupportedException(SmuDscr.ToString());
			}
		}

		public override SmuMonitorSetup CloneForPulsed()
		{
			// The initializer runs after the copy constructor, so it forces HsAdc, Net rating on
			// the cloned rm and auto ranging onto the copy only.
			return new SmuIMonitorSetup(this)
			{
				AdcType = AdcType.HsAdc,
				rm = { Mode = RM.Modes.Net },
				ranging = SmuImRanging.ImAuto
			};
		}

		public override void Inspect()
		{
			InspectBoundary();
		}

		public override void SetUp()
		{
			// Inspect runs before any write, so an invalid boundary throws before a command
			// reaches the instrument.
			Inspect();

			var ri = new RI { Ranging = SecureRanging() };
			var cmm = new CMM { Mode = DecodeToCmmMode(SecureMeasurement()) };
			// All four commands must address the same SMU channel.
			aad.Channel = cmm.Channel = ri.Channel = rm.Channel = GetSmu().Channel;
			if (Context.Configuration.MainFrame.Model.Equals("E5270B"))
				Context.Cuio.Write(AdjustAdcType());
			Context.Cuio.Write(cmm);
			Context.Cuio.Write(ri);
			Context.Cuio.Write(rm);
		}

		#endregion

		#region Public Methods

		public override object Clone()
		{
			return new SmuIMonitorSetup(this);
		}

		#endregion

		#region Private Methods

		private void SetRanging(ISmuImRanging value)
		{
			SetRanging(value, GetSmu().Traits);
		}
		private void SetRanging(ISmuImRanging value, SmuTraits traits)
		{
			var set = traits.ImRangings;
			// Stores the element of the traits' set at the index Verify.ContainedIn returns, not
			// the passed instance.
			ranging = (SmuImRanging)set[Verify.ContainedIn(set, value)];
		}

		private void SetRangeRatingMode(RM.Modes mode)
		{
			rm.Mode = mode;
		}

		private void SetRangeRatingCoeff(int coeff)
		{
			rm.Rate = coeff;
		}

		private void InspectBoundary()
		{
			var boundary = RangeBoundary;
			var boundaries = RangeBoundaries;
			if (boundaries.IndexOf(boundary) < 0 && !SmuRanging.IBoundary.None.Equals(boundary))
				throw new SmuImRangeOutOfOptionsException(SmuDscr.ToString(), boundary, boundaries);
		}

		private AAD AdjustAdcType()
		{
			var aadTypes = GetAdcTypes();
			// If the stored ADC type is unsupported, a clone set to HsAdc is sent, and the stored
			// aad stays unchanged.
			if (DescriptorFinder.Find(aad.AdcType.Name, aadTypes) != null)
				return aad;
			var aad_ = (Aad)aad.Clone();
			aad_.AdcType = AdcType.HsAdc;
			return aad_;
		}
		
		protected override AdcType GetAdcType()
		{
			var adcType = aad.AdcType;
			var adcTypes = GetAdcTypes();
			// When the SMU supports only one ADC type, that type wins over the stored one.
			if (adcTypes.Count == 1)
				adcType = adcTypes[0];
			return adcType;
		}

		protected override void SetAdcType(IAdcType value)
		{
			var adcTypes = GetAdcTypes();
			var adcType_ = DescriptorFinder.Find(value.Name, adcTypes);
			// Unsupported types are silently ignored; any supported name other than HrAdc maps to
			// HsAdc.
			if (adcType_ == null)
				return;
			aad.AdcType = value.Name == AdcType.HrAdc.Name
					? AdcType.HrAdc : AdcType.HsAdc;
		}

		protected override AdcTypeSet GetAdcTypes()
		{
			return GetSmu().Traits.GetAdcTypes();
		}

		protected override IDescriptor SecureMeasurement()
		{
			// An explicit measurement is normalized through DecodeToCmmMode before the base check.
			return SecureMeasurement(measurement == null
					? GetDefaultMonitorable() : DecodeToCmmMode(measurement));
		}

		protected override void SetMeasurement(IDescriptor value)
		{
			measurement = SecureMeasurement(value == null
					? GetDefaultMonitorable() : DecodeToCmmMode(value));
		}

		protected override Cmm.Modes GetComplianceSideCmmMode()
		{
			return CMM.Modes.Current;
		}

		SmuImRanging SecureRanging()
		{
			// A null ranging is resolved again on each call, so the default can follow changes in
			// the SMU's traits or the predicate.
			return ranging != null ? ranging : SecureDefaultRanging();
		}

		SmuImRanging SecureDefaultRanging()
		{
			return defaultRanging(GetSmu());
		}

		private SmuImRanging GetDefaultRanging(Smu smu)
		{
			return smu.Traits.GetDefaultImRanging();
		}

		private static readonly IDescriptor empty = new Descriptor();
		#endregion
	}
}
