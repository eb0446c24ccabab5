/*
 * Configures a voltage sweep on the primary SMU and keeps every sweep parameter in one intrinsic
 * object, which it exposes as properties. Turning pulsing on or off swaps that object between
 * staircase, primary-pulse and synchronous-pulse variants. After any swap or assignment the
 * synchronous setup must be re-associated with the new intrinsic, so that both keep working on the
 * same object. SetUp writes the intrinsic's commands to Context.Cuio, resets an associated bias
 * setup from the sweep, and then sets up the synchronous setup if it is enabled. CollectData and
 * SelectDatum publish a voltage source datum and a current compliance datum, and build a data
 * generator for whichever datum is selected.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuPrimaryVSweepSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SmuPrimaryVSweepSetup : SmuPrimarySweepSetup, ISmuPrimaryVSweepSetup
	{
		/// <summary>
		/// Step widths offered in every non-log mode; StepWidths returns this static array itself,
		/// so a change made by a caller shows up in every instance.
		/// </summary>
		protected static readonly IQualifiedDouble[] typicalLinearStepWidths;
		/// <summary>
		/// Empty because log sweeps offer no step widths; CalcStepWidth likewise reports NaN in log
		/// mode.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalExponentialStepWidths;

		private SmuDescriptor smuDscr;
		/// <summary>
		/// Holds both the primary and the synchronous sweep parameters, read through the
		/// ISmuPrimVSweepIntrinsic and ISmuSyncVSweepIntrinsic views. Its runtime subtype decides
		/// whether primary or synchronous pulsing is on.
		/// </summary>
		private SmuVSweepIntrinsic intrinsic;
		/// <summary>
		/// Has to be re-associated with intrinsic whenever either of the two fields is replaced;
		/// otherwise it keeps acting on a stale intrinsic.
		/// </summary>
		private SmuSynchronousVSweepSetup synchronous;
		/// <summary>
		/// Optional bias setup set through Associate(SmuVBiasSetup); while it is null, FixUpBias
		/// does nothing. It is reset to null on construction and on cloning.
		/// </summary>
		private SmuVBiasSetup bias;

		static SmuPrimaryVSweepSetup()
		{
			typicalLinearStepWidths = new IQualifiedDouble[] {
				new FullScaleQualifiedDouble(0.001),
				new FullScaleQualifiedDouble(0.002),
				new FullScaleQualifiedDouble(0.005),
				new FullScaleQualifiedDouble(0.01),
				new FullScaleQualifiedDouble(0.02),
				new FullScaleQualifiedDouble(0.05),
				new FullScaleQualifiedDouble(0.1),
				new FullScaleQualifiedDouble(0.2),
				new FullScaleQualifiedDouble(0.5),
				new FullScaleQualifiedDouble(1.0),
				new FullScaleQualifiedDouble(2.0),
				new FullScaleQualifiedDouble(5.0)
				};

			typicalExponentialStepWidths = new IQualifiedDouble[] { };
		}

		/// <summary>
		/// XmlSerializer needs a parameterless constructor; this one supplies a null setup context
		/// and a virtual SMU descriptor.
		/// </summary>
		public SmuPrimaryVSweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>
		/// A new setup always starts in staircase mode. The synchronous setup gets a virtual SMU
		/// and is bound to this intrinsic through its constructor.
		/// </summary>
		public SmuPrimaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
		{
			Throw.ForNull(smuDscr);

			this.smuDscr = smuDscr;
			this.intrinsic = new SmuVStaircaseSweepIntrinsic();
			this.intrinsic.PrimSmu = SecureSmu(SmuDscr);
			this.synchronous = new SmuSynchronousVSweepSetup(context, SmuDescriptor.CreateVirtual(), this.intrinsic);
			this.bias = null;
		}

		/// <summary>
		/// Lets a subclass provide its own synchronous setup. That setup is preset with the context
		/// before it is associated, so it ends up sharing this intrinsic.
		/// </summary>
		protected SmuPrimaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuSynchronousVSweepSetup synchronous) : base(context)
		{
			Throw.ForNullArgs(smuDscr, synchronous);

			this.smuDscr = smuDscr;
			this.intrinsic = new SmuVStaircaseSweepIntrinsic();
			this.intrinsic.PrimSmu = SecureSmu(SmuDscr);
			this.synchronous = synchronous;
			this.synchronous.Preset(context);
			this.synchronous.Associate(this.intrinsic);
			this.bias = null;
		}

		/// <summary>
		/// Clones the descriptor, intrinsic and synchronous setup, then binds the cloned
		/// synchronous setup to the cloned intrinsic instead of the original's. The bias link is
		/// not carried over.
		/// </summary>
		protected SmuPrimaryVSweepSetup(SmuPrimaryVSweepSetup x) : base(x)
		{
			this.smuDscr = x.smuDscr.Clone();
			this.intrinsic = (SmuVSweepIntrinsic)x.intrinsic.Clone();
			this.synchronous = (SmuSynchronousVSweepSetup)x.synchronous.Clone();
			this.synchronous.Associate(this.intrinsic);
			this.bias = null;
		}

		/// <summary>
		/// Serialization surface for the intrinsic: the three XmlElement attributes let
		/// XmlSerializer write and read whichever subtype is stored.
		/// </summary>
		[XmlElement(typeof(SmuVStaircaseSweepIntrinsic))]
		[XmlElement(typeof(SmuPrimVPulseSweepIntrinsic))]
		[XmlElement(typeof(SmuSyncVPulseSweepIntrinsic))]
		public SmuVSweepIntrinsic IntrinsicIO
		{
			get
			{
				// Returns the result of Clone, not the stored object, so editing the returned
				// value does not change this setup.
				return (SmuVSweepIntrinsic)this.intrinsic.Clone();
			}
			set
			{
				// A null value is rejected. The stored value is a clone, and it is re-bound to the
				// synchronous setup.
				this.intrinsic = (SmuVSweepIntrinsic)Verify.NotNull(value).Clone();
				this.synchronous.Associate(this.intrinsic);
			}
		}

		[XmlIgnore]
		public override bool PrimaryPulsed
		{
			get
			{
				// Pulsing is not stored separately; it is read from the intrinsic's runtime type.
				return (this.intrinsic as SmuPrimVPulseSweepIntrinsic) != null;
			}
			set
			{
				SetPrimaryPulsed(value);
			}
		}

		[XmlIgnore]
		public override bool SynchronousPulsed
		{
			get
			{
				return (intrinsic as SmuSyncVPulseSweepIntrinsic) != null;
			}
			set
			{
				SetSynchronousPulsed(value);
			}
		}

		[XmlIgnore]
		public override string DatumName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		[XmlIgnore]
		public override IDescriptor Locus
		{
			get
			{
				return GetLocus();
			}
			set
			{
				SetLocus(value);
			}
		}

		[XmlIgnore]
		public override IDescriptorSet Loci
		{
			get
			{
				return GetLoci();
			}
		}

		[XmlIgnore]
		public override IDescriptor Scale
		{
			get
			{
				return GetScale();
			}
			set
			{
				SetScale(value);
			}
		}

		[XmlIgnore]
		public override IDescriptorSet Scales
		{
			get
			{
				return GetScales();
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble Start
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
		public override IQualifiedDouble[] Starts
		{
			get
			{
				// Start and Stop offer the same candidate voltages, taken from the primary SMU
				// traits.
				return this.intrinsic.PrimTraits.GetTypicalVSources();
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble Stop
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
		public override IQualifiedDouble[] Stops
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalVSources();
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble StepWidth
		{
			get
			{
				return CalcStepWidth();
			}
			set
			{
				SetStepWidth(value);
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble[] StepWidths
		{
			get
			{
				// Only a LogSweepMode gets the empty list; every other mode gets the linear step
				// widths.
				return ((ISmuPrimVSweepIntrinsic)this.intrinsic).Mode is LogSweepMode ? SmuPrimaryVSweepSetup.typicalExponentialStepWidths : SmuPrimaryVSweepSetup.typicalLinearStepWidths;
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble StepCount
		{
			get
			{
				return GetStepCount();
			}
		}

		[XmlIgnore]
		public override int SampleCount
		{
			get
			{
				return this.intrinsic.SampleCount;
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble Compliance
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
		public override IQualifiedDouble[] Compliances
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalICompliances();
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble PowerCompliance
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
		public override IQualifiedDouble[] PowerCompliances
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalPowerCompliances();
			}
		}

		[XmlIgnore]
		public override SmuSynchronousSweepSetup Synchronous
		{
			get
			{
				// The same live object is returned here and through the explicit interface
				// property below.
				return this.synchronous;
			}
		}

		[XmlIgnore]
		ISmuSynchronousVSweepSetup ISmuPrimaryVSweepSetup.Synchronous
		{
			get
			{
				return this.synchronous;
			}
		}

		/// <summary>
		/// The getter returns the live synchronous setup. The setter rejects null, stores a clone
		/// and binds that clone to the current intrinsic.
		/// </summary>
		public virtual SmuSynchronousVSweepSetup SynchronousIO
		{
			get
			{
				return this.synchronous;
			}
			set
			{
				this.synchronous = (SmuSynchronousVSweepSetup)Verify.NotNull(value).Clone();
				this.synchronous.Associate(this.intrinsic);
			}
		}

		#region ICloneable members

		public override object Clone()
		{
			return new SmuPrimaryVSweepSetup(this);
		}

		#endregion

		#region Public

		/// <summary>
		/// Detaches the synchronous SMU and drops synchronous pulsing back to staircase. Primary
		/// pulsing is left as it is.
		/// </summary>
		public override void ClearSynchronous()
		{
			this.synchronous.Enabled = false;
			this.synchronous.SmuDscr = SmuDescriptor.CreateVirtual();
			SetSynchronousPulsed(false);
		}

		public override void Inspect()
		{
			this.intrinsic.Inspect();
		}

		/// <summary>
		/// Each SMU's voltage range is confined to the larger absolute sweep endpoint; for example,
		/// start -3 V and stop 2 V confine it to 3 V.
		/// </summary>
		public override void ConfineSourceRange()
		{
			// two phases of substitution of this.Intrinsic to a newly cloned
			// object may invalidate interfaces prepared previously. therefore
			// temporal variable should be provided for avoiding this issue.

			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			double absStart = Math.Abs(prim.Start.Value);
			double absStop = Math.Abs(prim.Stop.Value);

			this.intrinsic.PrimSmu.ConfineVsRange(prim.Ranging, Math.Max(absStart, absStop) );

			// Synchronous endpoints come from the same intrinsic through its sync view, and are
			// confined only while the synchronous setup is enabled.
			if (this.synchronous.Enabled)
			{
				ISmuSyncVSweepIntrinsic sync = this.intrinsic;
				double absSyncStart = Math.Abs(sync.Start.Value);
				double absSyncStop = Math.Abs(sync.Stop.Value);

				this.intrinsic.SyncSmu.ConfineVsRange(sync.Ranging, Math.Max(absSyncStart, absSyncStop));
			}
		}

		/// <summary>
		/// Adds the voltage datum under DatumName, then the current datum under SmuDscr.IName. A
		/// DuplicateDataNameException on the second datum leaves the first one already added.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			DatumDescriptor datum=CreateVSrcDatum();
			if (collection.IndexOf(datum) >= 0)
			{
				throw new DuplicateDataNameException(datum.Name);
			}
			collection.Add(datum);

			DatumDescriptor datum2=CreateICmpDatum();
			if (collection.IndexOf(datum2) >= 0)
			{
				throw new DuplicateDataNameException(datum2.Name);
			}
			collection.Add(datum2);
		}

		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			// The lookup uses DatumName only. Null means this sweep's voltage was not selected.
			DatumDescriptor key = new DatumDescriptor(this.DatumName);
			int index = selection.IndexOf(key);

			if (index >= 0)
			{
				return CreateDataGenerator(selection[index]);
			}
			else
			{
				return null;
			}
		}

		#endregion

		#region ISpaPrimarySweepSetting Members

		/// <summary>
		/// The base preset runs first; the private Preset then re-secures the SMU and re-binds the
		/// synchronous setup to the intrinsic.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		#endregion

		#region ISmuVSweepSetup Members

		/// <summary>
		/// Returns false when the intrinsic is not a pulse variant, or when the pulse setup's SMU
		/// matches neither the primary nor the synchronous SMU. Otherwise it hands the pulse view
		/// to the setup.
		/// </summary>
		public bool Associate(SmuVPulseSetup setup)
		{
			Throw.ForNull(setup);

			ISmuVPulseIntrinsic pulse = this.intrinsic as ISmuVPulseIntrinsic;
			if (pulse == null)
			{
				return false;
			}

			SmuDescriptor smuDscr = setup.SmuDscr;
			if (!smuDscr.Equals(this.smuDscr) && (!smuDscr.Equals(this.synchronous.SmuDscr)))
			{
				return false;
			}

			setup.Associate(pulse);

			return true;
		}

		#endregion

		#region ISmuPrimaryVSweepSetup Members

		/// <summary>
		/// There is no null check; passing null detaches the bias, so SetUp skips FixUpBias.
		/// </summary>
		public void Associate(SmuVBiasSetup bias)
		{
			this.bias = bias;
		}

		#endregion

		#region IInstrumentProxy Members

		/// <summary>
		/// Order: the intrinsic's commands are written first, then the bias is reset from the
		/// sweep, and the synchronous setup goes last, only when enabled.
		/// </summary>
		public override void SetUp()
		{
			ICommand[] commands = this.intrinsic.Inspect().ToCommands();

			for (int i = 0; i < commands.Length; i += 1)
			{
				Context.Cuio.Write(commands[i]);
			}

			FixUpBias();

			if (synchronous.Enabled)
			{
				synchronous.SetUp();
			}
		}

		#endregion

		#region Protected

		protected override SmuDescriptor GetSmuDscr()
		{
			return this.smuDscr;
		}

		protected override void SetSmuDscr(SmuDescriptor value)
		{
			// The assignment updates the field before SecureSmu runs on the new descriptor.
			this.intrinsic.PrimSmu = SecureSmu(this.smuDscr = value);
		}

		/// <summary>
		/// Acts only in LinearSweepMode; FixStepWidth may change the step count, and the new count
		/// is written back.
		/// </summary>
		protected void FixStepWidth(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			if (prim.Mode is LinearSweepMode)
			{
				int step = prim.Step;

				FixStepWidth(value, prim.Start, prim.Stop, ref step);

				prim.Step = step;
			}
		}

		protected IQualifiedDouble CalcStepWidthForLinearSeries()
		{
			return CalcStepWidthForLinearSeries(this.intrinsic);
		}

		protected void SetStepWidthForLinearSeries(IQualifiedDouble value)
		{
			SetStepWidthForLinearSeries(this.intrinsic, value);
		}

		#endregion

		#region Private

		private void Preset()
		{
			this.intrinsic.PrimSmu = SecureSmu(this.smuDscr);
			this.synchronous.Preset(Context);
			this.synchronous.Associate(this.intrinsic);
		}

		/// <summary>
		/// Replaces the intrinsic with a pulse or staircase variant built from the current one, and
		/// re-binds the synchronous setup. Nothing happens when the intrinsic is already in the
		/// requested state.
		/// </summary>
		private void SetPrimaryPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuPrimVPulseSweepIntrinsic))
				{
					this.intrinsic = new SmuPrimVPulseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
			else
			{
				if (this.intrinsic is SmuPrimVPulseSweepIntrinsic)
				{
					this.intrinsic = new SmuVStaircaseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
		}

		/// <summary>
		/// Same as SetPrimaryPulsed, but for the synchronous-pulse variant. Turning it off only
		/// acts when synchronous pulsing is the current state.
		/// </summary>
		private void SetSynchronousPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuSyncVPulseSweepIntrinsic))
				{
					this.intrinsic = new SmuSyncVPulseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
			else
			{
				if (this.intrinsic is SmuSyncVPulseSweepIntrinsic)
				{
					this.intrinsic = new SmuVStaircaseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
		}

		private IDescriptor GetLocus()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Locus;
		}

		private void SetLocus(IDescriptor value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			prim.Locus = value;
		}

		private IDescriptorSet GetLoci()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Loci;
		}

		private IDescriptor GetScale()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Scale;
		}

		private void SetScale(IDescriptor value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			// A value that is not a Series sets Scale to null.
			prim.Scale = value as Series;
		}

		private IDescriptorSet GetScales()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Scales;
		}

		private IQualifiedDouble GetStart()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Start;
		}

		private void SetStart(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			prim.Start = value;
		}

		private IQualifiedDouble GetStop()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Stop;
		}

		private void SetStop(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			prim.Stop = value;
		}

		private IQualifiedDouble CalcStepWidth()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			// In log mode the step width is NaN with an invalid qualifier. Any other mode derives
			// it from Start, Stop and Step.
			return (prim.Mode is LogSweepMode)
				? new FullScaleQualifiedDouble(double.NaN, new InvalidValidityQualifier())
				: CalcStepWidthForLinearSeries(prim)
				;
		}

		/// <summary>
		/// CalcStepWidth may adjust the step count, which is written back. Reading StepWidth can
		/// therefore change Step.
		/// </summary>
		private IQualifiedDouble CalcStepWidthForLinearSeries(ISmuPrimVSweepIntrinsic prim)
		{
			int step = prim.Step;
			IQualifiedDouble value = CalcStepWidth(prim.Start, prim.Stop, ref step);
			prim.Step = step;

			return value;
		}

		private void SetStepWidth(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			if (prim.Mode is LinearSweepMode)
			{
				SetStepWidthForLinearSeries(prim, value);
			}
		}

		private void SetStepWidthForLinearSeries(ISmuPrimVSweepIntrinsic prim, IQualifiedDouble value)
		{
			int step = prim.Step;
			SetStepWidth(value, prim.Start, prim.Stop, ref step);
			prim.Step = step;
		}

		private IQualifiedDouble GetStepCount()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			// The step count is wrapped as an integral value carrying an invalid qualifier.
			return new IntegralQualifiedDouble(
				prim.Step,
				new InvalidValidityQualifier()
				);
		}

		private IQualifiedDouble GetCompliance()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.Compliance;
		}

		private void SetCompliance(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			prim.Compliance = value;
		}

		private IQualifiedDouble GetPowerCompliance()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			return prim.PowerCompliance;
		}

		private void SetPowerCompliance(IQualifiedDouble value)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;
			prim.PowerCompliance = value;
		}

		private DatumDescriptor CreateVSrcDatum()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			// The range's minimum is Start and its maximum is Stop, taken as given, not sorted.
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			range.MinValue.Value = prim.Start.Value;
			range.MaxValue.Value = prim.Stop.Value;

			return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Voltage, range);
		}

		private DatumDescriptor CreateICmpDatum()
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			// The range is symmetric about zero; for example, a compliance of -0.1 A gives -0.1 to
			// 0.1.
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			double comply = Math.Abs(prim.Compliance.Value);
			range.MinValue.Value = -1.0 * comply;
			range.MaxValue.Value = comply;

			return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
		}

		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
		{
			ISmuPrimVSweepIntrinsic prim = this.intrinsic;

			// With fewer than two steps the sweep is treated as a constant bias at Start.
			if (this.intrinsic.Step < 2)
			{
				return new SmuVBiasDataGenerator(
					datum,
					this.intrinsic.PrimTraits,
					prim.CreateRangePredicate(),
					prim.Start.Value
					);
			}

			bool exponential = this.intrinsic.Mode is LogSweepMode;
			// Double sweep modes, linear or log, produce a symmetric generator.
			bool symmetric = (this.intrinsic.Mode is LinearDoubleSweepMode) || (this.intrinsic.Mode is LogDoubleSweepMode);

			return new SmuVSweepDataGenerator(
				datum,
				this.intrinsic.PrimTraits,
				prim.CreateRangePredicate(),
				exponential,
				symmetric,
				prim.Start.Value,
				prim.Stop.Value,
				this.intrinsic.Step
				);
		}

		/// <summary>
		/// With a bias associated, it is reset from the lead bias the sweep creates.
		/// </summary>
		private void FixUpBias()
		{
			if (this.bias == null)
			{
				return;
			}

			ISmuPrimVSweepIntrinsic sweep = this.intrinsic;
			this.bias.Reset(sweep.CreateLeadBias());
		}

		#endregion
	}
}
