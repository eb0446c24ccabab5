/*
 * Configures a pulsed current-source bias for an SMU, with all state kept in a Pi command object
 * whose base, peak and compliance use NaN for "not set". The Secure helpers fill defaults on read.
 * FixPi writes the channel and those defaults into pi, and returns pi itself as the command, while
 * PiIO hands out clones. Inspect stores the secured values, verifies each one, and then checks
 * polarity and power limits across base, peak and compliance.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRootAttribute("SmuIPulseBiasIntrinsic",
		Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SmuIPulseBiasIntrinsic : SmuIBiasIntrinsic, ISmuIPulseIntrinsic
	{
		/// <summary>
		/// These defaults apply only when the matching pi field is NaN: base 0, peak 0.0001,
		/// compliance 0.1.
		/// </summary>
		public struct Default
		{
			public const double PulseBase = 00.0000;
			public const double PulsePeak = 00.0001;
			public const double Compliance = 00.1;
			public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
		}
		Pi pi;
		public SmuIPulseBiasIntrinsic()
			: this(new VirtualSmu())
		{
		}
		public SmuIPulseBiasIntrinsic(Smu smu)
			: base(smu)
		{
			pi = new Pi();
			pi.Ranging = Default.Ranging;
			pi.PulseBase = double.NaN;
			pi.PulsePeak = double.NaN;
			pi.Compliance = double.NaN;
		}
		public SmuIPulseBiasIntrinsic(SmuIBiasIntrinsic x)
			: base(x)
		{
			this.pi = new Pi();
			// Converting from another bias always leaves the pulse base unset. Peak and compliance
			// copy x's raw values and, when not NaN, re-set them through the verifying setters. A
			// failure leaves that field NaN.
			try { SetRanging(x.Ranging); }
			catch { pi.Ranging = Default.Ranging; }
			pi.PulseBase = double.NaN;
			try { if(!double.IsNaN(this.pi.PulsePeak = x.SourceValue)) SetSource(x.Source); }
			catch { pi.PulsePeak = double.NaN; }
			try { if(!double.IsNaN(this.pi.Compliance = x.ComplianceValue)) SetCompliance(x.Compliance); }
			catch { pi.Compliance = double.NaN; }
		}
		protected SmuIPulseBiasIntrinsic(SmuIPulseBiasIntrinsic x)
			: base(x)
		{
			pi = (Pi)x.pi.Clone();
		}

		public Pi PiIO
		{
			// The getter first writes defaults into the internal pi through FixPi, then returns a
			// copy. The setter rejects null and stores a copy.
			get { return (Pi)FixPi().Clone(); }
			set { pi = (Pi)Verify.NotNull<Pi>(value).Clone(); }
		}

		[XmlIgnore()]
		public override SmuTraits Traits
		{
			// Each read wraps the base traits anew. CreateRangePredicate and CreateLeadBias use
			// base.Traits, so they see the unwrapped traits.
			get { return new PulsedSmuTraits(base.Traits); }
		}

		[XmlIgnore()]
		public IQualifiedDouble PulseBase
		{
			get { return GetPulseBase(); }
			set { SetPulseBase(value); }
		}

		[XmlIgnore()]
		public override double SourceValue
		{
			get { return pi.PulsePeak; }
		}

		[XmlIgnore()]
		public override double ComplianceValue
		{
			get { return pi.Compliance; }
		}

		#region ICloneable Members

		public override object Clone()
		{
			return new SmuIPulseBiasIntrinsic(this);
		}

		#endregion

		public override SmuIBiasIntrinsic Inspect()
		{
			// Values are stored before the asserts, so polarity and power are checked on the
			// values that ToCommand will send.
			VerifyPulseBase(pi.PulseBase = GetPulseBase().Value);
			VerifyPulsePeak(pi.PulsePeak = GetSource().Value);
			VerifyPulseCompliance(pi.Compliance = GetCompliance().Value);
			AssertIPulsePolarityConsistency(pi.PulseBase, pi.PulsePeak);
			AssertPowerInRangeForPulseBase(pi.PulseBase, pi.Compliance);
			AssertPowerInRangeForPulsePeak(pi.PulsePeak, pi.Compliance);
			return this;
		}

		public override ISmuIsRangePredicate CreateRangePredicate()
		{
			return new SmuIPulseSpotRangePredicate(
				base.Traits, GetRanging(), SecurePulseBase());
		}

		public override SmuIBiasIntrinsic CreateLeadBias()
		{
			SmuIStepBiasIntrinsic lead = new SmuIStepBiasIntrinsic(Smu);
			// The lead bias sources at the pulse base level and takes a compliance that
			// PredicatePulseBaseVCompliance derives for that base.
			lead.Source = GetPulseBase();
			lead.Compliance = SetupIntrinsic.PredicatePulseBaseVCompliance(
				base.Traits, lead.Source, GetCompliance());
			return lead;
		}

		public override ICommand ToCommand()
		{
			// The live pi is returned, not a clone, so changes to the command change this
			// instance.
			return FixPi();
		}

		protected override SmuIsRanging GetRanging()
		{
			return pi.Ranging;
		}
		protected override void SetRanging(SmuIsRanging value)
		{
			pi.Ranging = value;
		}
		protected override SmuIsRangingSet GetRangings()
		{
			return Traits.PulsedIsRangings;
		}
		protected override IQualifiedDouble GetSource()
		{
			return SetupIntrinsic.CreateQualifiedDouble(
				SecurePulsePeak(), GetSourceRange().Resolution);
		}
		protected override void SetSource(IQualifiedDouble value)
		{
			pi.PulsePeak = VerifyPulsePeak((value != null) ?
				value.Value : SecurePulsePeak());
		}
		protected override IQualifiedDouble GetCompliance()
		{
			return Traits.CreateAutoRangingVsValue(SecureCompliance());
		}
		protected override void SetCompliance(IQualifiedDouble value)
		{
			pi.Compliance = VerifyPulseCompliance((value != null) ?
				value.Value : SecureCompliance());
		}
		protected override SmuIBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value)
		{
			if (value == null)
				return this;
			// Compliance is adjusted twice: first for the base, then for the peak. The second call
			// starts from the compliance produced by the first.
			SetCompliance(SetupIntrinsic.PredicateCompliance(
				GetPulseBase(), GetCompliance(), value));
			SetCompliance(SetupIntrinsic.PredicateCompliance(
				GetSource(), GetCompliance(), value));
			return this;
		}
		private IQualifiedDouble GetPulseBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble(
				SecurePulseBase(), GetSourceRange().Resolution);
		}
		private void SetPulseBase(IQualifiedDouble value)
		{
			pi.PulseBase = VerifyPulseBase((value != null) ?
				value.Value : SecurePulseBase());
		}
		private SmuIsRange GetSourceRange()
		{
			try
			{
				// The range is sized for the larger magnitude of peak and base. For example, peak
				// 0.0001 and base -0.0005 size it for 0.0005. Any failure falls back to auto
				// ranging at the 0 V maximum.
				return Traits.GetPulsedIsRange(pi.Ranging,
					Math.Max(Math.Abs(SecurePulsePeak()), Math.Abs(SecurePulseBase())));
			}
			catch
			{
				return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto,
					Traits.GetMaxIsFor(0));
			}
		}
		private double SecurePulseBase()
		{
			return SecurePulseBase(pi.PulseBase, Default.PulseBase);
		}
		private double SecurePulsePeak()
		{
			return SecurePulsePeak(pi.PulsePeak, Default.PulsePeak);
		}
		private double SecureCompliance()
		{
			return SecurePulseCompliance(pi.Compliance, Default.Compliance);
		}
		private Pi FixPi()
		{
			pi.Channel = Smu.Channel;
			// Secured values overwrite NaN fields in pi, so the command never carries unset
			// values.
			pi.PulseBase = SecurePulseBase();
			pi.PulsePeak = SecurePulsePeak();
			pi.Compliance = SecureCompliance();
			return pi;
		}
	}
}
