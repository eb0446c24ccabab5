/*
 * Abstract base for a secondary list sweep on an SMU. It carries an XML root, but every property
 * is excluded from XML. It holds only the enabled flag. The descriptor, sources, compliances, data
 * collection and stepping are left to derived classes, and the interface's descriptor is routed
 * through the same GetSmuDscr hook as the public property. Static helpers build a range from a
 * source array, find its peak magnitude and copy it.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.DataModels;
	using SD = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor;


	[XmlRoot("SmuSecondaryListSweepSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public abstract class SmuSecondaryListSweepSetup: Setup, ISmuSecondaryListSweepSetup
	{
		/// <summary>
		/// Bounds on the number of list points, exposed as the two ends of SourcesRange.
		/// </summary>
		public const int MinCount=1;
		public const int MaxCount=1001;


		protected bool enabled;


		[XmlIgnore]
		public bool Enabled { get { return enabled; } set { enabled=value; } }

		#region ServiceInterface.ISmuSecondaryListSweepSetup

		[XmlIgnore]
		ISmuDescriptor ISmuSecondaryListSweepSetup.SmuDscr { get { return GetSmuDscr(); } }

		#endregion ServiceInterface.ISmuSecondaryListSweepSetup

		[XmlIgnore]
		public SD SmuDscr { get { return GetSmuDscr(); } set { SetSmuDscr(Verify.NotNull(value)); } }

		[XmlIgnore]
		public abstract bool Pulsed { get; set; }

		[XmlIgnore]
		public abstract string DatumName { get; }

		/// <summary>
		/// A new range object is built on every read, spanning MinCount to MaxCount with resolution
		/// 1.
		/// </summary>
		[XmlIgnore]
		public IQualifiedDoubleRange SourcesRange { get { return new QualifiedDoubleRange(new QualifiedDouble(MinCount, int.MaxValue, 1, new ValidValidityQualifier()), new QualifiedDouble(MaxCount, int.MaxValue, 1, new ValidValidityQualifier())); } }

		[XmlIgnore]
		public abstract QualifiedDoubleTable Sources { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDouble Compliance { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDouble[] Compliances { get; }

		[XmlIgnore]
		public abstract IQualifiedDouble PowerCompliance { get; set; }

		[XmlIgnore]
		public abstract IQualifiedDouble[] PowerCompliances { get; }

		[XmlIgnore]
		public abstract int Count { get; }

		public abstract void Inspect();

		public abstract void CollectData(DatumDescriptorSet collection);

		public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep);

		public abstract void Step(int index);

		public abstract int Step(int index, int outputOrder);

		protected abstract SD GetSmuDscr();

		protected abstract void SetSmuDscr(SD value);

		/// <summary>
		/// Copy constructor: the base copies its own state, then the enabled flag is copied.
		/// </summary>
		protected SmuSecondaryListSweepSetup(SmuSecondaryListSweepSetup x): base(x)
		{
			enabled=x.enabled;
		}

		/// <summary>
		/// A newly created setup starts disabled.
		/// </summary>
		protected SmuSecondaryListSweepSetup(ISetupContext context): base(context)
		{
			enabled=false;
		}

		/// <summary>
		/// Does nothing by default; derived classes may override it to narrow their source range.
		/// </summary>
		public virtual void ConfineSourceRange()
		{
		}

		protected void ParseAsPowerCompliance(string symbol)
		{
			PowerCompliance=SetupIntrinsic.ParseAsPwrCmp(symbol);
		}

		/// <summary>
		/// A single pass tracks the minimum and maximum; for example, {0.5, -1, 2} gives the range
		/// -1 to 2. An empty array leaves min at positive infinity and max at negative infinity.
		/// </summary>
		public static QualifiedDoubleRange CreateRange(double[] sources)
		{
			var min=double.PositiveInfinity;
			var max=double.NegativeInfinity;
			for(var i=0; i<sources.Length; i++)
			{
				var value=sources[i];
				min=System.Math.Min(min, value);
				max=System.Math.Max(max, value);
			}
			return new QualifiedDoubleRange(new QualifiedDouble(min), new QualifiedDouble(max));
		}

		/// <summary>
		/// Returns the largest absolute value; for example, {0.5, -3, 2} gives 3. Element 0 is read
		/// before the loop, so an empty array throws IndexOutOfRangeException.
		/// </summary>
		protected static double GetPeak(double[] source)
		{
			var result=System.Math.Abs(source[0]);
			for(var i=0; i<source.Length; i++)
			{
				if(result<System.Math.Abs(source[i])) result=System.Math.Abs(source[i]);
			}
			return result;
		}

		protected static IQualifiedDouble CreateQualifiedDouble(double value, double resolution)
		{
			// Wraps the value with the given resolution and a valid qualifier, using int.MaxValue
			// as the second argument, as SourcesRange does.
			return new QualifiedDouble(value, int.MaxValue, resolution, new ValidValidityQualifier());
		}

		protected static double[] Clone(double[] source)
		{
			// The copy is a new array of the same length, so callers can change it without
			// affecting the source.
			var data=new double[source.Length];
			source.CopyTo(data, 0);
			return data;
		}
	}
}
