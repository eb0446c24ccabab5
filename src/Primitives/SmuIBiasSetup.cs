/*
 * Models a current-forcing SMU bias whose settings, SMU included, live in one intrinsic object
 * that is either a step form or a pulse form and is swapped between them by Pulsed. XML round
 * trips go through IntrinsicIO. CollectData declares a source-current datum and, unless the
 * compliance side is masked, a voltage-compliance datum. SelectDatum builds a generator for the
 * current datum. SetUp and WrapUp run Inspect, then queue the intrinsic's commands on the
 * context's Cuio.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using ServicePrimitives = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuIBiasSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SmuIBiasSetup : SmuBiasSetup, ISmuIBiasSetup
	{
		#region Constructors and a destructor

		/// <summary>
		/// XmlSerializer needs this parameterless constructor, which builds the object around a
		/// NullSetupContext and a virtual descriptor.
		/// </summary>
		public SmuIBiasSetup() :
			this(new NullSetupContext(), ServicePrimitives.SmuDescriptor.CreateVirtual())
		{
		}

		public SmuIBiasSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr)
			: base(context, smuDscr)
		{
			// A new setup starts in step form, so Pulsed reads false until it is set.
			this.intrinsic = new SmuIStepBiasIntrinsic();
			this.intrinsic.Smu = this.SecureSmu(smuDscr);
		}

		protected SmuIBiasSetup(SmuIBiasSetup x)
			: base(x)
		{
			this.intrinsic = (SmuIBiasIntrinsic) x.intrinsic.Clone();
		}

		#endregion
		#region General Properties

		/// <summary>
		/// The serializer picks the element by the intrinsic's runtime type, so both the step form
		/// and the pulse form round-trip through this one property.
		/// </summary>
		[XmlElement(typeof(SmuIStepBiasIntrinsic))]
		[XmlElement(typeof(SmuIPulseBiasIntrinsic))]
		public SmuIBiasIntrinsic IntrinsicIO
		{
			get { return (SmuIBiasIntrinsic) this.intrinsic.Clone(); }
			// Both accessors go through Clone. The setter rejects null, and replacing the
			// intrinsic also replaces the SMU that GetSmu reports.
			set { this.intrinsic = (SmuIBiasIntrinsic) Verify.NotNull(value).Clone(); }
		}

		[XmlIgnore]
		public override bool Pulsed
		{
			get { return this.intrinsic is SmuIPulseBiasIntrinsic; }
			set { this.SetPulsed(value); }
		}

		[XmlIgnore]
		public override bool MultiChannelPulsed
		{
			get { return false; }
			set { /* ignore */ }
		}

		[XmlIgnore]
		public override bool Sampling
		{
			get { return false; }
			set { /* ignore */ }
		}

		[XmlIgnore]
		public override string DatumName
		{
			get { return base.SmuDscr.IName; }
		}

		[XmlIgnore]
		public override string IName
		{
			get { return base.SmuDscr.IName; }
		}

		[XmlIgnore]
		public override string VName
		{
			// With the compliance side masked, no voltage name is reported; CollectData skips the
			// voltage datum in the same case.
			get { return this.maskingComplianceSide ? string.Empty : base.SmuDscr.VName; }
		}

		[XmlIgnore]
		public override Agilent.B1500.DataModels.IDescriptor SourceMode
		{
			get { return SmuOpModes.ISourceMode; }
		}

		[XmlIgnore]
		public override Agilent.B1500.DataModels.IQualifiedDouble Base
		{
			// A current bias has no base value: Base reads whatever CreateInvalidBaseValue gives,
			// writes leave the setup unchanged, and Bases is empty.
			get { return this.GetBase(); }
			set { this.SetBase(value); }
		}

		[XmlIgnore]
		public Agilent.B1500.DataModels.IQualifiedDouble[] Bases
		{
			get { return this.GetBases(); }
		}

		[XmlIgnore]
		public override Agilent.B1500.DataModels.IQualifiedDouble Source
		{
			get { return this.intrinsic.Source; }
			set { this.intrinsic.Source = value; }
		}

		[XmlIgnore]
		public Agilent.B1500.DataModels.IQualifiedDouble[] Sources
		{
			get { return this.intrinsic.Traits.GetTypicalISources(); }
		}

		[XmlIgnore]
		public override Agilent.B1500.DataModels.IQualifiedDouble Compliance
		{
			get { return this.intrinsic.Compliance; }
			set { this.intrinsic.Compliance = value; }
		}

		[XmlIgnore]
		public Agilent.B1500.DataModels.IQualifiedDouble[] Compliances
		{
			get { return this.intrinsic.Traits.GetTypicalVCompliances(); }
		}

		#endregion
		#region General Methods

		public void Reset(SmuIBiasIntrinsic x)
		{
			Throw.ForNull(x);
			// Reset always rebuilds in step form from x, so a pulsed setup becomes unpulsed.
			this.intrinsic = new SmuIStepBiasIntrinsic(x);
		}

		public bool Associate(SmuIPulseSetup setup)
		{
			Throw.ForNull(setup);

			var i = this.intrinsic as ISmuIPulseIntrinsic;
			// Linking happens only when the intrinsic is a pulse intrinsic and both setups have
			// equal SMU descriptors; the other setup receives the held intrinsic itself, not a
			// clone.
			if (i == null || !setup.SmuDscr.Equals(base.SmuDscr)) { return false; }
			setup.Associate(i);
			return true;
		}

		public bool Associate(SmuIPulseChannelSetup setup)
		{
			Throw.ForNull(setup);

			var i = this.intrinsic as ISmuIPulseIntrinsic;
			if (i == null || !setup.SmuDscr.Equals(base.SmuDscr)) { return false; }
			setup.Associate(i);
			return true;
		}

		public override void CollectData(Agilent.B1500.DataModels.DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			var srcDscr = CreateISrcDatum();
			// A name already in the set throws DuplicateDataNameException. If the compliance datum
			// collides, the current datum has already been added.
			if (0 <= collection.IndexOf(srcDscr)) { throw new DuplicateDataNameException(srcDscr.Name); }
			collection.Add(srcDscr);

			if (this.maskingComplianceSide) { return; }
			var cmpDscr = CreateVCmpDatum();
			if (0 <= collection.IndexOf(cmpDscr)) { throw new DuplicateDataNameException(cmpDscr.Name); }
			collection.Add(cmpDscr);
		}

		public override SmuSourceDataGenerator SelectDatum(Agilent.B1500.DataModels.DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			// Matches on DatumName only and returns null when the set lacks it.
			int index = selection.IndexOf(new Agilent.B1500.DataModels.DatumDescriptor(this.DatumName));
			return (0 <= index) ? CreateDataGenerator(selection[index]) : null;
		}

		public override void Inspect()
		{
			this.intrinsic.Inspect();
		}

		public override void SetUp()
		{
			this.intrinsic.Inspect();
			// For a pulse bias, the lead bias command is queued before the pulse command; a step
			// bias queues one command.
			if (this.intrinsic is SmuIPulseBiasIntrinsic) {
				Context.Cuio.Enqueue(this.intrinsic.CreateLeadBias().ToCommand());
				Context.Cuio.Enqueue(this.intrinsic.ToCommand());
				return;
			}
			Context.Cuio.Enqueue(this.intrinsic.ToCommand());
		}

		/// <summary>
		/// Returns the next free output order. A pulse-channel intrinsic uses one slot (2 in gives
		/// 3 out); any other form runs SetUp and returns the number unchanged.
		/// </summary>
		public override int SetUp(int outputOrder)
		{
			var i = this.intrinsic as SmuIPulseChannelBiasIntrinsic;
			if (i != null) {
				i.Inspect();
				Context.Cuio.Enqueue(i.CreateLeadBias().ToCommand());
				Context.Cuio.Enqueue(i.ToCommand(outputOrder));
				++outputOrder;
			} else {
				SetUp();
			}
			return outputOrder;
		}

		public override void WrapUp()
		{
			this.intrinsic.Inspect();
			Context.Cuio.Enqueue(this.intrinsic.ToCommand());
		}

		/// <summary>
		/// Unlike SetUp(int), no lead bias is queued here, but the order number advances the same
		/// way.
		/// </summary>
		public override int WrapUp(int outputOrder)
		{
			var i = this.intrinsic as SmuIPulseChannelBiasIntrinsic;
			if (i != null) {
				i.Inspect();
				Context.Cuio.Enqueue(i.ToCommand(outputOrder));
				++outputOrder;
			} else {
				WrapUp();
			}
			return outputOrder;
		}

		public override object Clone()
		{
			return new SmuIBiasSetup(this);
		}

		protected override Smu GetSmu()
		{
			return this.intrinsic.Smu;
		}

		protected override void SetSmu(Smu smu)
		{
			this.intrinsic.Smu = smu;
		}

		private void SetPulsed(bool pulsed)
		{
			// Each branch returns early when the intrinsic already has the requested form;
			// otherwise the other form is built from the current one.
			if (pulsed) {
				if ((this.intrinsic is SmuIPulseBiasIntrinsic)) { return; }
				this.intrinsic = new SmuIPulseBiasIntrinsic(this.intrinsic);
			} else {
				if (!(this.intrinsic is SmuIPulseBiasIntrinsic)) { return; }
				this.intrinsic = new SmuIStepBiasIntrinsic(this.intrinsic);
			}
		}

		private Agilent.B1500.DataModels.DatumDescriptor CreateISrcDatum()
		{
			Agilent.B1500.DataModels.QualifiedDoubleRange range = new Agilent.B1500.DataModels.QualifiedDoubleRange();
			// The limit starts at GetMaxIsFor(0d). It is replaced by the range for the present
			// ranging and source unless GetIsRange throws ArgumentOutOfRangeException.
			double absMaxI = this.intrinsic.Traits.GetMaxIsFor(0d);
			try {
				absMaxI = this.intrinsic.Traits.GetIsRange(this.intrinsic.Ranging, this.intrinsic.Source.Value).AbsMaxValue;
			} catch (ArgumentOutOfRangeException) {
			}
			// The range is symmetric, so an absolute maximum of 0.1 gives -0.1 to 0.1.
			range.MinValue.Value = -1.0 * absMaxI;
			range.MaxValue.Value = absMaxI;
			return new Agilent.B1500.DataModels.DatumDescriptor(DatumName, null, Agilent.B1500.DataModels.PhysicalUnit.Current, range);
		}

		private Agilent.B1500.DataModels.DatumDescriptor CreateVCmpDatum()
		{
			Agilent.B1500.DataModels.QualifiedDoubleRange range = new Agilent.B1500.DataModels.QualifiedDoubleRange();
			// Taking the absolute value makes the range symmetric for either sign, so a compliance
			// of -2 gives -2 to 2.
			double absV = Math.Abs(this.intrinsic.Compliance.Value);
			range.MinValue.Value = -1.0 * absV;
			range.MaxValue.Value = absV;
			return new Agilent.B1500.DataModels.DatumDescriptor(base.SmuDscr.VName, null, Agilent.B1500.DataModels.PhysicalUnit.Voltage, range);
		}

		private SmuSourceDataGenerator CreateDataGenerator(Agilent.B1500.DataModels.DatumDescriptor datum)
		{
			// The source value is passed as it is now, so later changes to Source do not reach a
			// generator already built.
			return new SmuIBiasDataGenerator(datum, this.intrinsic.Traits, this.intrinsic.CreateRangePredicate(), this.intrinsic.Source.Value);
		}

		private Agilent.B1500.DataModels.IQualifiedDouble GetBase()
		{
			return CreateInvalidBaseValue();
		}

		private void SetBase(Agilent.B1500.DataModels.IQualifiedDouble value)
		{
		}

		private Agilent.B1500.DataModels.IQualifiedDouble[] GetBases()
		{
			return new Agilent.B1500.DataModels.IQualifiedDouble[0];
		}

		private static void Fallback(SmuIBiasSetup sender, EventArgs e)
		{
		}

		#endregion
		#region Members

		/// <summary>
		/// Holds every bias setting and the SMU; Reset, SetPulsed and the IntrinsicIO setter
		/// replace it rather than edit it.
		/// </summary>
		private SmuIBiasIntrinsic intrinsic;

		#endregion
	}
}
