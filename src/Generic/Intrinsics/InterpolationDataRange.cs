using System;

namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
    /// <summary>
    /// The span of the abscissa between two data points that a value is interpolated in.
    /// </summary>
    [Serializable]
    public class InterpolationDataRange
    {
        private readonly double minimum;
        private readonly double maximum;

        public InterpolationDataRange(double minimum, double maximum)
        {
            if (maximum < minimum) throw new ArgumentOutOfRangeException("maximum");
            this.minimum = minimum;
            this.maximum = maximum;
        }

        public double Minimum
        {
            get { return minimum; }
        }

        public double Maximum
        {
            get { return maximum; }
        }

        public bool Contains(double value)
        {
            return minimum <= value && value <= maximum;
        }
    }
}
