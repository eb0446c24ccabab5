/*
 * Abstract base for an SMU list-sweep setup. Subclasses supply the descriptor, source list,
 * compliances, data declarations, generators and per-step commands through Step. This class adds
 * the derived PowerCompliant flag, symbol parsing for power compliance and a min/max range helper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using ServicePrimitives = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("SmuListSweepSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public abstract class SmuListSweepSetup : Setup, ISmuListSweepSetup
	{
		#region Constructors and a destructor

		public SmuListSweepSetup(ISetupContext context)
			: base(context)
		{
		}

		protected SmuListSweepSetup(SmuListSweepSetup x)
			: base(x)
		{
		}

		#endregion
		#region General Properties

		[XmlIgnore]
		ISmuDescriptor ISmuListSweepSetup.SmuDscr
		{
			get { return GetSmuDscr(); }
		}

		[XmlIgnore]
		public ServicePrimitives.SmuDescriptor SmuDscr
		{
			get { return GetSmuDscr(); }
			// Null is rejected here, so SetSmuDscr overrides never receive null. This getter and
			// the explicit interface member both read through GetSmuDscr.
			set { SetSmuDscr(Verify.NotNull(value)); }
		}

		[XmlIgnore]
		public abstract bool PulseSourced { get; set; }

		[XmlIgnore]
		public abstract bool PulseBiased { get; set; }

		[XmlIgnore]
		public abstract string DatumName { get; }

		[XmlIgnore]
		public abstract QualifiedDoubleTable Sources { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDoubleRange SourcesRange { get; }

		[XmlIgnore]
		public abstract IQualifiedDouble Compliance { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDouble[] Compliances { get; }

		[XmlIgnore]
		public abstract IQualifiedDouble PowerCompliance { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDouble[] PowerCompliances { get; }

		[XmlIgnore]
		public virtual bool PowerCompliant
		{
			// Power compliance counts as on unless SetupIntrinsic.IsPwrCmpOff reports its value as
			// off.
			get { return !SetupIntrinsic.IsPwrCmpOff(this.PowerCompliance.Value); }
		}

		[XmlIgnore]
		public abstract int Count { get; }

		#endregion
		#region General Methods

		public abstract void Inspect();

		public abstract void CollectData(DatumDescriptorSet collection);

		/// <summary>
		/// Does nothing here; subclasses may override it.
		/// </summary>
		public virtual void ConfineSourceRange()
		{
		}

		public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep);

		public abstract ICommand Step(int outputIndex);

		public abstract ICommand Step(int outputIndex, int outputOrder);

		protected void ParseAsPowerCompliance(string symbol)
		{
			// Assigning through the PowerCompliance property lets the subclass setter handle the
			// parsed value.
			this.PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
		}

		public static QualifiedDoubleRange CreateRange(QualifiedDoubleTable table)
		{
			double min = double.PositiveInfinity;
			double max = double.NegativeInfinity;
			// Only table[0] is scanned: {0.1, -0.2, 0.05} gives -0.2 to 0.1. An empty one leaves
			// the range at +infinity to -infinity.
			foreach (double value in table[0]) { min = Math.Min(min, value); max = Math.Max(max, value); }
			return new QualifiedDoubleRange(new QualifiedDouble(min), new QualifiedDouble(max));
		}

		protected abstract ServicePrimitives.SmuDescriptor GetSmuDscr();

		protected abstract void SetSmuDscr(ServicePrimitives.SmuDescriptor value);

		#endregion
	}
}
