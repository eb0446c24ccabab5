namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	using System;
	using System.Xml.Serialization;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.LormeTix;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	/// <summary>
	///		Represents a set-up parameters for a secondary SMU and with ISweep output. 
	/// </summary>
	[XmlRoot("SmuSecondaryISweepSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class SmuSecondaryISweepSetup: SmuSecondarySweepSetup, ISmuSecondaryISweepSetup {
		//
		//	Constructors
		//
		/// <summary>
		///		Constructs an instance with the default parameters. 
		/// </summary>
		public SmuSecondaryISweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
		}

		/// <summary>
		///		Constructs an instance with the specified set-up context and SMU name.
		/// </summary>
		/// <param name="context">
		///		The set-up context.
		/// </param>
		/// <param name="smuDscr">
		///		The <see cref="SmuDescriptor"/> object designating the SMU.
		/// </param>
		public SmuSecondaryISweepSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context) {
			// A new set-up starts with a step (non-pulsed) intrinsic bound to the SMU of the
			// descriptor.
			this.smuDscr = Verify.NotNull(smuDscr);
			start = Default.Start;
			stepWidth = Default.StepWidth;
			count = Default.Count;
			compliance = Default.Compliance;
			powerCompliance = Default.PowerCompliance;
			intrinsic = new SmuIStepBiasIntrinsic();
			intrinsic.Smu = SecureSmu(this.smuDscr);
			bias = null;
		}

		/// <summary>
		///		Constructs an instance with the parameters of the specified object.
		/// </summary>
		/// <param name="x">
		///		The <see cref="SmuSecondaryISweepSetup"/> object that provides the parameters for the new instance.
		/// </param>
		protected SmuSecondaryISweepSetup(SmuSecondaryISweepSetup x) : base(x) {
			smuDscr = x.smuDscr.Clone();
			start = x.start;
			stepWidth = x.stepWidth;
			count = x.count;
			compliance = x.compliance;
			powerCompliance = x.powerCompliance;
			// The intrinsic is cloned so the two set-ups never share source or compliance state.
			// The associated bias is not copied and must be associated again.
			intrinsic = (SmuIBiasIntrinsic) x.intrinsic.Clone();
			bias = null;
		}

		//
		//	Properties
		//
		/// <summary>
		///		Gets or sets the output I/O setup of the secondary SMU.
		/// </summary>
		/// <value>
		///		The I/O object that provides the setup prameters.
		/// </value>
		[XmlElement(typeof(SmuIPulseChannelBiasIntrinsic))]
		[XmlElement(typeof(SmuIPulseBiasIntrinsic))]
		[XmlElement(typeof(SmuIStepBiasIntrinsic))]
		public SmuIBiasIntrinsic IntrinsicIO {
			// Both the getter and the setter clone, so serialization never holds the live
			// intrinsic.
			get { return (SmuIBiasIntrinsic) intrinsic.Clone(); }
			set { intrinsic = (SmuIBiasIntrinsic) Verify.NotNull(value).Clone(); }
		}

		/// <summary>
		///		Gets or sets the value the flag indicating whether this SMU is in pulse measurement mode. 
		/// </summary>
		/// <value>
		///		true to specify the pulse measurement mode, false to specify the sequential sampling mode (the default). 
		/// </value>
		[XmlIgnore]
		public override bool Pulsed {
			get { return intrinsic is SmuIPulseBiasIntrinsic; }
			set { SetPulsed(value); }
		}

		/// <summary>
		///		Gets or sets the value of the flag which indicates whether this SMU is in multi-channel pulsed measurement mode. 
		/// </summary>
		/// <value>
		///		true to indicate the multi-channel pulse measurement mode, false to indicate the other measurement mode.  
		/// </value>
		[XmlIgnore]
		public override bool MultiChannelPulsed {
			get { return intrinsic is SmuIPulseChannelBiasIntrinsic; }
			set { SetMultiChannelPulsed(value); }
		}

		/// <summary>
		///		Gets the name of the datum associated with the I/O of the SMU.
		/// </summary>
		/// <value>
		///		The name of the datum.
		/// </value>
		[XmlIgnore]
		public override string DatumName {
			get { return SmuDscr.IName; }
		}

		/// <summary>
		///		Gets or sets the start value of current sweep.
		/// </summary>
		/// <value>
		///		The <see cref="IQualifiedDouble"/> object represents the start value. You must specify a value in the range -0.101 A to 0.101 A.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble Start {
			get { return GetStart(); }
			set { SetStart(value); }
		}

		/// <summary>
		///		Gets the array of typical start values.
		/// </summary>
		/// <value>
		///		The array of typical start values.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble[] Starts {
			get { return intrinsic.Traits.GetTypicalISources(); }
		}

		/// <summary>
		///		Gets or sets the start value of current sweep.
		/// </summary>
		/// <value>
		///		A value of the start current.
		/// </value>
		public double StartIO {
			get { return start; }
			set { start = value; }
		}

		/// <summary>
		///		Gets the stop value of current sweep.
		/// </summary>
		/// <value>
		///		The <see cref="IQualifiedDouble"/> object which represents the stop value.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble Stop {
			get { return GetStop(); }
		}

		/// <summary>
		///		Gets or sets the step width of the sweep.
		/// </summary>
		/// <value>
		///		The <see cref="IQualifiedDouble"/> object which represents the step width. You must specify a value in the range 0 A to 0.101 A.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble StepWidth {
			get { return GetStepWidth(); }
			set { SetStepWidth(value); }
		}

		/// <summary>
		///		Gets the array of typical step-widths.
		/// </summary>
		/// <value>
		///		The array of typical step-widths.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble[] StepWidths {
			get { return typicalStepWidths; }
		}

		/// <summary>
		///		Gets or sets the step-width of current sweep.
		/// </summary>
		/// <value>
		///		The step-width [A].
		/// </value>
		public double StepWidthIO {
			get { return stepWidth; }
			set { stepWidth = value; }
		}

		/// <summary>
		///		Gets or sets the number of sweep steps.
		/// </summary>
		/// <value>
		///		The number of sweep steps. You must specify a value within the range 1 to 1001.
		/// </value>
		[XmlIgnore]
		public override int Count {
			get { return count; }
			set { SetCount(value); }
		}

		/// <summary>
		///		Gets or sets the number of sweep steps.
		/// </summary>
		/// <value>
		///		The number of sweep steps.
		/// </value>
		public int CountIO {
			get { return count; }
			// Unlike Count, values read from serialized data are clipped without recomputing the
			// stop value.
			set { count = ClipCount(value); }
		}

		/// <summary>
		///		Gets or sets the compliance of voltage.
		/// </summary>
		/// <value>
		///		The <see cref="IQualifiedDouble"/> which represents the compliance of voltage. You must specify a value in the range 0 V to 210 V.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble Compliance {
			get { return GetCompliance(); }
			set { SetCompliance(value); }
		}

		/// <summary>
		///		Gets the array of typical compliance values.
		/// </summary>
		/// <value>
		///		The array of typical compliance values.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble[] Compliances {
			get { return intrinsic.Traits.GetTypicalVCompliances(); }
		}

		/// <summary>
		///		Gets or sets the compliance of voltage.
		/// </summary>
		/// <value>
		///		A value of the compliance [V] of voltage. 
		/// </value>
		public double ComplianceIO {
			get { return compliance; }
			set { compliance = value; }
		}

		/// <summary>
		///		Gets or sets the power compliance.
		/// </summary>
		/// <value>
		///		The <see cref="IQualifiedDouble"/> which represents the power compliance. You can specify a value in the range 0.001 W to 42 W.<br/>
		///		Specify zero to indicate the power compliance is not enabled.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble PowerCompliance {
			get { return GetPowerCompliance(); }
			set { SetPowerCompliance(value); }
		}

		/// <summary>
		///		Gets the array of typical power compliances.
		/// </summary>
		/// <value>
		///		The array of typical power compliances.
		/// </value>
		[XmlIgnore]
		public override IQualifiedDouble[] PowerCompliances {
			get { return intrinsic.Traits.GetTypicalPowerCompliances(); }
		}

		/// <summary>
		///		Gets or sets the power compliance.
		/// </summary>
		/// <value>
		///		A value of the power compliance [W].
		/// </value>
		public double PowerComplianceIO {
			get { return powerCompliance; }
			set { powerCompliance = value; }
		}
		
		//
		//	Operations
		//
		/// <summary>
		///		Creates a copy of this objet.
		/// </summary>
		/// <returns>
		///		A copy of this object.
		/// </returns>
		public override object Clone() {
			return new SmuSecondaryISweepSetup(this);
		}
		
		/// <summary>
		///		Inspects the side-effect of the settings.
		/// </summary>
		public override void Inspect() {
			InspectIntrinsic();
		}
		
		/// <summary>
		///		Associates the specified pulsed setup.
		/// </summary>
		/// <param name="setup">
		///		The pulsed setup to be associated.
		/// </param>
		/// <returns>
		///		true on success, false otherwise.
		/// </returns>
		public bool Associate(SmuIPulseSetup setup) {
			Throw.ForNull(setup);
			ISmuIPulseIntrinsic intrinsic = this.intrinsic as ISmuIPulseIntrinsic;
			// Returns false without touching the setup when this SMU is not in pulsed mode or the
			// SMU differs.
			if (intrinsic == null || !setup.SmuDscr.Equals(smuDscr)) return false;
			setup.Associate(intrinsic);
			return true;
		}
		
		/// <summary>
		///		Reports the descriptors of the measured data. 
		/// </summary>
		/// <param name="collection">
		///		The collection object where the data descriptors are added to.
		/// </param>
		public override void CollectData(DatumDescriptorSet collection) {
			Throw.ForNull(collection);
			DatumDescriptor iSrcDatum = CreateISrcDatum();
			// The current datum is added before the voltage datum is checked, so a duplicate
			// voltage name leaves the current datum in the collection.
			if (collection.IndexOf(iSrcDatum) >= 0) {
				throw new DuplicateDataNameException(iSrcDatum.Name);
			}
			collection.Add(iSrcDatum);
			DatumDescriptor vCmpDatum = CreateVCmpDatum();
			if (collection.IndexOf(vCmpDatum) >= 0) {
				throw new DuplicateDataNameException(vCmpDatum.Name);
			}
			collection.Add(vCmpDatum);
		}

		/// <summary>
		///		Selects a data-generator which responds to the selected datum.
		/// </summary>
		/// <param name="selection">
		///		A <see cref="DatumDescriptorSet"/> object which represents the selection of data.
		/// </param>
		/// <param name="sampleCountPerStep">
		///		The number of samples per step.
		/// </param>
		/// <returns>
		///		The data-generator object. Returns NULL if no data is selected.
		/// </returns>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep) {
			Throw.ForNull(selection);
			// Only the current datum of this SMU selects a generator; the voltage compliance datum
			// does not.
			int index = selection.IndexOf(new DatumDescriptor(DatumName));
			if (index >= 0) {
				return CreateDataGenerator(selection[index], sampleCountPerStep);
			} else {
				return null;
			}
		}
		
		/// <summary>
		///		Resets the set-up context and performs the default parameter set-up.
		/// </summary>
		/// <param name="context">
		///		The set-up context.
		/// </param>
		public override void Preset(ISetupContext context) {
			base.Preset(context);
			Preset();
		}
		
		/// <summary>
		///		Sets up according to the parameter settings.
		/// </summary>
		public override void SetUp() {
			InspectIntrinsic();
			// The bias is fixed up only after both endpoints pass inspection.
			FixUpBias();
		}
		
		/// <summary>
		///		Gets the stop value of the sweep.
		/// </summary>
		/// <returns>
		///		The stop value of the sweep.
		/// </returns>
		public override double GetStopValue() {
			return GetStop().Value;
		}
		
		/// <summary>
		///		Applies the settings of a scanning step.
		/// </summary>
		/// <param name="index">
		///		The index designating the step.
		/// </param>
		public override void Step(int index) {
			// Valid indices run from 0 to count - 1.
			if (index < 0 || index >= count) {
				throw new ArgumentOutOfRangeException();
			}
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			// The source is start + index × step; for example, 20 µA + 3 × 20 µA = 80 µA.
			source.Value = GetStart().Value + index * GetStepWidth().Value;
			intrinsic.Source = source;
			AdjustIntrinsicCompliance();
			// The step index is set even when the SMU is a null SMU; only the command is skipped.
			Context.Cuio.SetStep(index);
			if (smuDscr.Qualifier is NullSmuQualifier) return;
			Context.Cuio.Enqueue(intrinsic.ToCommand());
		}
		
		/// <summary>
		///		Applies the settings of a scanning step with generalized output ordering.
		/// </summary>
		/// <param name="index">
		///		The index designating the step.
		/// </param>
		/// <param name="outputOrder">
		///		The output order.
		/// </param>
		public override void Step(int index, int outputOrder) {
			if (index < 0 || index >= count) {
				throw new ArgumentOutOfRangeException();
			}
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			source.Value = GetStart().Value + index * GetStepWidth().Value;
			intrinsic.Source = source;
			AdjustIntrinsicCompliance();
			if (smuDscr.Qualifier is NullSmuQualifier) return;
			SmuIPulseChannelBiasIntrinsic channelIntrisic = intrinsic as SmuIPulseChannelBiasIntrinsic;
			// Only a multi-channel pulse intrinsic uses the output order; other intrinsics ignore
			// it.
			if (channelIntrisic != null) {
				Context.Cuio.Enqueue(channelIntrisic.ToCommand(outputOrder));
				return;
			}
			Context.Cuio.Enqueue(intrinsic.ToCommand());
		}
		
		/// <summary>
		///		Associates the specified bias setup.
		/// </summary>
		/// <param name="bias">
		///		The bias setup to be associated.
		/// </param>
		public void Associate(SmuIBiasSetup bias) {
			this.bias = bias;
		}
		
		/// <summary>
		///		Gets the SMU designation.
		/// </summary>
		/// <returns>
		///		(See above).
		/// </returns>
		protected override SmuDescriptor GetSmuDscr() {
			return smuDscr;
		}
		
		/// <summary>
		///		Sets the SMU designation.
		/// </summary>
		/// <param name="value">
		///		(See above).
		/// </param>
		protected override void SetSmuDscr(SmuDescriptor value) {
			intrinsic.Smu = SecureSmu(smuDscr = value);
		}
		
		/// <summary>
		///		Sets the step-width of the sweep.
		/// </summary>
		/// <param name="width">
		///		The step width.
		/// </param>
		/// <param name="count">
		///		The number of steps.
		/// </param>
		protected void SetStep(IQualifiedDouble width, IQualifiedDouble count) {
			double stepWidth = width.Value;
			// The count is rounded, then clipped; for example, 10.6 gives 11.
			int tempCount = ClipCount((int)Math.Round(count.Value));
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			// The stop value is assigned to the intrinsic before the fields change, so if that
			// assignment throws, the step width and count keep their old values.
			source.Value = CalcStop(start, stepWidth, tempCount);
			intrinsic.Source = source;
			this.stepWidth = stepWidth;
			this.count = tempCount;
			MaximizeIntrinsicSource();
		}

		//
		//	Helper methods
		//
		private void Preset() {
			intrinsic.Smu = SecureSmu(smuDscr);
		}
		
		/// <summary>
		/// Leaves the intrinsic source at the endpoint with the larger magnitude; for example,
		/// start -50 µA and stop 30 µA give -50 µA. A SetupException is ignored and the source
		/// keeps its last value.
		/// </summary>
		private void MaximizeIntrinsicSource() {
			try {
				double stop = CalcStop();
				IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
				// On equal magnitudes the stop value is kept.
				source.Value = Math.Abs(start) > Math.Abs(stop) ? start : stop;
				intrinsic.Source = source;
			} catch (SetupException) {
			}
		}
		
		private void SetPulsed(bool pulsed) {
			if (pulsed) {
				if (!(intrinsic is SmuIPulseBiasIntrinsic)) {
					// The intrinsic is replaced only when its type changes, so setting the same
					// mode twice keeps the current intrinsic.
					intrinsic = new SmuIPulseBiasIntrinsic(intrinsic);
				}
			} else {
				if (intrinsic is SmuIPulseBiasIntrinsic) {
					intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
				}
			}
		}
		
		private void SetMultiChannelPulsed(bool pulsed) {
			if (pulsed) {
				if (!(intrinsic is SmuIPulseChannelBiasIntrinsic)) {
					intrinsic = new SmuIPulseChannelBiasIntrinsic(intrinsic);
				}
			} else {
				if (intrinsic is SmuIPulseChannelBiasIntrinsic) {
					intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
				}
			}
		}
		
		private IQualifiedDouble GetStart() {
			// Cloning keeps the qualification of the intrinsic source and substitutes the stored
			// value.
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			source.Value = start;
			return source;
		}
		
		private void SetStart(IQualifiedDouble value) {
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			// A null value means the default start of 20 µA.
			source.Value = value != null ? value.Value : Default.Start;
			intrinsic.Source = source;
			// The start is read back from the intrinsic, so it holds whatever value the intrinsic
			// kept.
			start = intrinsic.Source.Value;
			MaximizeIntrinsicSource();
		}

		private double CalcStop() {
			return CalcStop(start, stepWidth, count);
		}
		
		private IQualifiedDouble GetStop() {
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			source.Value = CalcStop();
			return source;
		}
		
		private IQualifiedDouble GetStepWidth() {
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			// The step width is qualified on the scale of the larger endpoint; for example, start
			// 20 µA and stop 200 µA use the 200 µA scale.
			source.Value = Math.Max(Math.Abs(start), Math.Abs(CalcStop()));
			return new QualifiedDouble(stepWidth, source.SignificantDigits, source.Resolution, new ValidValidityQualifier());
		}
		
		private void SetStepWidth(IQualifiedDouble value) {
			double stepWidth = value != null ? value.Value : Default.StepWidth;
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			// The new stop value is assigned to the intrinsic before the step width is stored, so
			// a failing stop leaves the old width.
			source.Value = CalcStop(start, stepWidth, count);
			intrinsic.Source = source;
			source.Value = Math.Max(Math.Abs(start), Math.Abs(source.Value));
			this.stepWidth = new QualifiedDouble(stepWidth, source.SignificantDigits, source.Resolution, new ValidValidityQualifier()).Value;
			MaximizeIntrinsicSource();
		}
		
		private void SetCount(int value) {
			// Out-of-range counts are clipped rather than rejected.
			value = ClipCount(value);
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Source.Clone();
			source.Value = CalcStop(start, stepWidth, value);
			intrinsic.Source = source;
			count = value;
			MaximizeIntrinsicSource();
		}

		private IQualifiedDouble GetCompliance() {
			IQualifiedDouble source = (IQualifiedDouble) intrinsic.Compliance.Clone();
			source.Value = compliance;
			return source;
		}
		
		private void SetCompliance(IQualifiedDouble value) {
			// An assignment expression yields the value assigned, so the field stores the
			// argument, not what the intrinsic reads back.
			compliance = (intrinsic.Compliance = value).Value;
		}
		
		private IQualifiedDouble GetPowerCompliance() {
			return SetupIntrinsic.CreatePwrCmp(intrinsic.Smu, powerCompliance);
		}
		
		private void SetPowerCompliance(IQualifiedDouble value) {
			// A null value turns power compliance off (0 W).
			powerCompliance = value != null ? SetupIntrinsic.VerifyPwrCmp(intrinsic.Traits, value.Value) : 0.0;
		}
		
		private DatumDescriptor CreateISrcDatum() {
			QualifiedDoubleRange valueRange = new QualifiedDoubleRange();
			// MinValue is the start and MaxValue is the stop, even when a negative step makes the
			// start the larger value.
			valueRange.MinValue.Value = GetStart().Value;
			valueRange.MaxValue.Value = GetStop().Value;
			return new DatumDescriptor(DatumName, null, PhysicalUnit.Current, valueRange);
		}
		
		private DatumDescriptor CreateVCmpDatum() {
			QualifiedDoubleRange valueRange = new QualifiedDoubleRange();
			double compliance = Math.Abs(this.compliance);
			// The range is symmetric; for example, a 2 V compliance gives -2 V to 2 V.
			valueRange.MinValue.Value = - 1 * compliance;
			valueRange.MaxValue.Value = compliance;
			return new DatumDescriptor(SmuDscr.VName, null, PhysicalUnit.Voltage, valueRange);
		}
		
		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep) {
			// A single step is a constant bias at the start value.
			if (count == 1) {
				return new SmuIBiasDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), GetStart().Value);
			} else {
				return new SmuIStepDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), GetStart().Value, GetStop().Value, count, sampleCountPerStep);
			}
		}

		//	Inspects the side effect of the source and compliance settings.
		private void InspectIntrinsic() {
			// Only the two endpoints are inspected, since a linear sweep reaches its extremes
			// there. The intrinsic is left holding the stop value.
			intrinsic.Source = GetStart();
			AdjustIntrinsicCompliance();
			intrinsic.Inspect();
			intrinsic.Source = GetStop();
			AdjustIntrinsicCompliance();
			intrinsic.Inspect();
		}

		//	Adjusts the compliance and power compliance settings.
		private void AdjustIntrinsicCompliance() {
			intrinsic.Compliance = GetCompliance();
			// The compliance is set before the power compliance is applied, so the power limit
			// acts on the current compliance.
			intrinsic.ConformToPowerCompliance(GetPowerCompliance());
		}

		//	Fixes up the install command of the associated bias to follow the parameter settings.
		private void FixUpBias() {
			if (bias == null) return;
			// The associated bias is installed with the first step of the sweep, the start value.
			intrinsic.Source = GetStart();
			intrinsic.Compliance = GetCompliance();
			bias.Reset(intrinsic.CreateLeadBias().ConformToPowerCompliance(GetPowerCompliance()));
		}

		//
		//	Data members
		//
		static readonly IQualifiedDouble[] typicalStepWidths = {
			new FullScaleQualifiedDouble(0.1E-6),
			new FullScaleQualifiedDouble(0.5E-6),
			new FullScaleQualifiedDouble(1E-6),
			new FullScaleQualifiedDouble(5E-6),
			new FullScaleQualifiedDouble(10E-6),
			new FullScaleQualifiedDouble(50E-6),
			new FullScaleQualifiedDouble(100E-6),
			new FullScaleQualifiedDouble(500E-6),
			new FullScaleQualifiedDouble(1E-3),
			new FullScaleQualifiedDouble(5E-3),
			new FullScaleQualifiedDouble(10E-3),
			new FullScaleQualifiedDouble(50E-3)
		};
		private SmuDescriptor smuDscr;
		private double start;
		private double stepWidth;
		private int count;
		private double compliance;
		private double powerCompliance;
		private SmuIBiasIntrinsic intrinsic;
		/// <summary>
		/// Set only through Associate, and cleared by the copy constructor.
		/// </summary>
		private SmuIBiasSetup bias;

		/// <summary>
		///		The default values of the parameters; selected Start=20uA, StepWidth=20uA, Compliance=2V, PowerCompliance=0 (off).
		/// </summary>
		public class Default : SmuSecondarySweepSetup.Default {
			/// <summary>
			///		The default value of the Start parameter.
			/// </summary>
			public const double Start = 20E-6;
			/// <summary>
			///		The default value of the StepWidth parameter.
			/// </summary>
			public const double StepWidth = 20E-6;
			/// <summary>
			///		The default value of the Compliance parameter.
			/// </summary>
			public const double Compliance = 2.0;
			/// <summary>
			///		The default value of the PowerCompliance parameter.
			/// </summary>
			public const double PowerCompliance = 0.0;
		}
	}
}
