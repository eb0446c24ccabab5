/*
 * Named sweep-spacing descriptors and their point formulas. Series gives every subclass value
 * semantics by name: equality, ordering, hashing and ToString all go through GetName, and Clone
 * returns the same instance. LinearSeries places points evenly between start and stop.
 * ExponentialSeries places them geometrically and derives a point count from a steps-per-decade
 * density, which the three decadal subclasses fix at 10, 25 and 50.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	[XmlRoot ("Series", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	abstract public class Series : AutoMarshalByRefObject, IDescriptor
	{
		public string Name {
			get { return GetName(); }
		}

		public string Description {
			get { return GetDescription(); }
		}

		public string Tag {
			get { return null; }
		}

		public object Clone()
		{
			// Instances carry no state beyond a fixed name, so sharing the instance serves as a
			// copy.
			return this;
		}

		public int CompareTo (object obj)
		{
			try {
				Series x = (Series)obj;
				// A null argument makes this instance compare greater (1); a non-Series argument
				// throws ArgumentException.
				return x == null ? 1 : GetName().CompareTo (x.GetName());
			}
			catch (InvalidCastException) {
				throw new ArgumentException();
			}
		}

		public override bool Equals (object obj)
		{
			try {
				// Any failure, such as comparing with a non-Series, yields false; null also gives
				// false because CompareTo returns 1.
				return CompareTo (obj) == 0;
			}
			catch {
				return false;
			}
		}

		public override int GetHashCode()
		{
			return GetName().GetHashCode();
		}

		public override string ToString()
		{
			return GetName();
		}

		abstract protected string GetName();

		protected virtual string GetDescription()
		{
			return string.Empty;
		}
	}

	[XmlRoot ("LinearSeries", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class LinearSeries : Series
	{
		public LinearSeries ()
		{
			// Do nothing
		}

		public static double Sample (double start, double stop, int count, int index)
		{
			int denom = count - 1;
			// Index 0 yields start and index count-1 yields stop; for example, start 0, stop 10,
			// count 5, index 2 gives (2*0 + 2*10)/4 = 5. Count must be at least 2, since count 1
			// makes the denominator zero.
			return ((denom - index) * start + index * stop) / denom;
		}

		protected override string GetName()
		{
			return "LINEAR";
		}
	}

	[XmlRoot ("ExponentialSeries", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	abstract public class ExponentialSeries : Series
	{
		protected ExponentialSeries()
		{
			// Do nothing
		}

		public static double Sample (double start, double stop, int count, int index)
		{
			// Start and stop must be nonzero and of the same sign; otherwise the result is NaN.
			if (start * stop <= 0) return Double.NaN;
			
			int denom = count - 1;
			// Interpolates the magnitudes geometrically and applies the sign of start: start 1,
			// stop 100, count 3, index 1 gives 1^0.5 * 100^0.5 = 10.
			return Math.Pow (Math.Abs (start), ((double)(denom - index) / (double)denom))
						* Math.Pow (Math.Abs (stop), (double)index / denom)
						* Math.Sign (start);
		}

		public static int CalcSampleCount (double start, double stop, int stepPerDecade)
		{
			// Returns -1 for a zero or mixed-sign range, or for a density below one step per
			// decade.
			if (start * stop <= 0 || stepPerDecade < 1) return -1;

			start = Math.Abs (start);
			stop = Math.Abs (stop);
			double dc1 = Math.Log10 (Math.Min (start, stop));
			double dc2 = Math.Log10 (Math.Max (start, stop));
			if (start != stop) {
				// A partial decade rounds up, and the +1 counts both ends: start 1, stop 100 at 10
				// per decade spans 2 decades, giving 20 + 1 = 21 points.
				return (int)(Math.Ceiling ((dc2 - dc1) * stepPerDecade)) + 1;
			}
			else {	// Log10 (start) = Log10 (stop)
				// Equal magnitudes, for example -5 and -5, give a single point.
				return 1;
			}
		}

		public abstract int CalcSampleCount (double start, double stop);
	}

	[XmlRoot ("Decadal10Series", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class Decadal10Series : ExponentialSeries
	{
		public Decadal10Series ()
		{
			// Do nothing
		}

		public override int CalcSampleCount (double start, double stop)
		{
			return ExponentialSeries.CalcSampleCount (start, stop, 10);
		}

		protected override string GetName()
		{
			return "LOG10";
		}
	}

	[XmlRoot ("Decadal25Series", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class Decadal25Series : ExponentialSeries
	{
		public Decadal25Series ()
		{
			// Do nothing
		}

		public override int CalcSampleCount (double start, double stop)
		{
			return ExponentialSeries.CalcSampleCount (start, stop, 25);
		}

		protected override string GetName()
		{
			return "LOG25";
		}
	}

	[XmlRoot ("Decadal50Series", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class Decadal50Series : ExponentialSeries
	{
		public Decadal50Series ()
		{
			// Do nothing
		}

		public override int CalcSampleCount (double start, double stop)
		{
			return ExponentialSeries.CalcSampleCount (start, stop, 50);
		}

		protected override string GetName()
		{
			return "LOG50";
		}
	}
}
