/*
 * Configures pulsed current monitoring on one SMU. The ADC is fixed to the high-speed ADC and
 * current ranging is fixed to auto. Most setters ignore their input, and the matching getters
 * offer a single choice. SetUp inspects the setup, then writes Cmm, Ri and Rm to the SMU's
 * channel, writing Aad first only on an E5270B mainframe. SelectDatum locates this SMU's current
 * datum by name and builds a decoder for it.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	[XmlRoot("SmuIPulseMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class SmuIPulseMonitorSetup : SmuMonitorSetup, ISmuIMonitorSetup {
		/// <summary>
		/// aad, ri and rm are command objects built once in the constructor and written by SetUp. A
		/// null measurement means the default monitorable is used.
		/// </summary>
		Aad aad;
		IDescriptor measurement;

		Ri ri;
		Rm rm;

		/// <summary>
		/// Supplies a NullSetupContext and a virtual SMU descriptor, which gives XmlSerializer the
		/// public parameterless constructor it requires.
		/// </summary>
		public SmuIPulseMonitorSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

		public SmuIPulseMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context, smuDscr) {
			aad = new Aad();
			aad.AdcType = AdcType.HsAdc;

			measurement = null;

			ri = new Ri();
			ri.Ranging = SmuImRanging.ImAuto;

			rm = new Rm(); ;
			rm.Mode = Rm.Modes.Net;
		}

		/// <summary>
		/// Command objects are cloned, but the measurement descriptor is shared with the source.
		/// </summary>
		protected SmuIPulseMonitorSetup(SmuIPulseMonitorSetup x) : base(x) {
			this.aad = (Aad)x.aad.Clone();
			this.measurement = x.measurement;
			this.ri = (Ri)x.ri.Clone();
			this.rm = (Rm)x.rm.Clone();
		}

		[XmlIgnore]
		public override String DatumName {
			get {
				return SmuDscr.IName;
			}
		}

		public override Boolean Mutable {
			get {
				// A GnduQualifier descriptor is never mutable, whatever the base reports.
				return SmuDscr.Qualifier is GnduQualifier ? false : base.Mutable;
			}
		}

		// ISmuIMonitorSetup

		[XmlIgnore]
		ISmuImRanging ISmuIMonitorSetup.Ranging {
			// The value is ignored. Ranging stays ImAuto as set in the constructor.
			set { }

			get {
				return ri.Ranging;
			}
		}

		[XmlIgnore]
		public SmuImRanging Ranging {
			set { }

			get {
				return ri.Ranging;
			}
		}

		[XmlIgnore]
		ISmuImRangingSet ISmuIMonitorSetup.Rangings {
			get {
				// Auto ranging is the only option offered.
				return new SmuImRangingSet(new SmuImRanging [] { SmuImRanging.ImAuto });
			}
		}

		[XmlIgnore]
		public virtual IDescriptor RangingMode {
			set { }

			get {
				return Ranging.Mode;
			}
		}

		[XmlIgnore]
		public IDescriptorSet RangingModes {
			get {
				DescriptorSet result = new DescriptorSet();

				result.Add(SmuImRanging.ImAuto.Mode);

				return result;
			}
		}

		[XmlIgnore]
		public virtual IDescriptor RangeBoundary {
			set { }

			get {
				return Ranging.Boundary;
			}
		}

		[XmlIgnore]
		public IDescriptorSet RangeBoundaries {
			get {
				DescriptorSet result = new DescriptorSet();

				result.Add(SmuImRanging.ImAuto.Boundary);

				return result;
			}
		}

		[XmlIgnore]
		public virtual IDescriptor RangeRating {
			set { }

			get {
				return SmuRanging.IRating.Net;
			}
		}

		[XmlIgnore]
		public IDescriptorSet RangeRatings {
			get {
				DescriptorSet result = new DescriptorSet();

				result.Add(SmuRanging.IRating.Net);

				return result;
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble RangeRatingCoeff {
			set { }

			get {
				// NaN with an invalid qualifier means there is no coefficient to report.
				return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier());
			}
		}

		// OVERRIDE: SmuMonitorSetup

		public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection) {
			Throw.ForNull(selection);

			// If the name is not found, the index is negative and null is returned.
			int index = selection.IndexOf(new DatumDescriptor(DatumName));

			Ait ait = Context.HsAdcSetting;

			try {
				// When the context has an HsAdcSetting, the decoder is also given the ranging and
				// that setting. Either way, the decoder is tagged with this setup's ADC type.
				return index < 0 ? null : (ait == null ? GetSmu().CreateImDataDecoder(selection[index]) : GetSmu().CreateImDataDecoder(selection[index], ri.Ranging, ait)).SetAdcType(AdcType);
			}

			catch (NotSupportedException) {
				// Rethrown as a monitor-specific exception that carries the descriptor text.
				throw new IMonitorNotSupportedException("" + SmuDscr);
			}
		}

		public override SmuMonitorSetup CloneForPulsed() {
			return new SmuIPulseMonitorSetup(this);
		}

		public override void SetUp() {
			Inspect();

			Cmm cmm = new Cmm();
			cmm.Mode = DecodeToCmmMode(SecureMeasurement());

			// All four commands must target the SMU's channel before any of them is written.
			aad.Channel = cmm.Channel = ri.Channel = rm.Channel = GetSmu().Channel;

			if (Context.Configuration.MainFrame.Model.Equals("E5270B")) {
				Context.Cuio.Write(aad);
			}

			Context.Cuio.Write(cmm);
			Context.Cuio.Write(ri);
			Context.Cuio.Write(rm);
		}

		public override Object Clone() {
			return new SmuIPulseMonitorSetup(this);
		}

		protected override AdcType GetAdcType() {
			return AdcType.HsAdc;
		}

		/// <summary>
		/// Ignored, because GetAdcType always returns HsAdc.
		/// </summary>
		protected override void SetAdcType(IAdcType value) { }

		protected override AdcTypeSet GetAdcTypes() {
			return new AdcTypeSet(new AdcType [] { AdcType.HsAdc });
		}

		protected override IDescriptor SecureMeasurement() {
			return SecureMeasurement(measurement == null ? GetDefaultMonitorable() : DecodeToCmmMode(measurement));
		}

		protected override void SetMeasurement(IDescriptor value) {
			// A null value stores the default monitorable, and every value passes through
			// SecureMeasurement before it is stored.
			measurement = SecureMeasurement(value == null ? GetDefaultMonitorable() : DecodeToCmmMode(value));
		}

		protected override Cmm.Modes GetComplianceSideCmmMode() {
			return Cmm.Modes.ComplianceSide;
		}
	}
}
