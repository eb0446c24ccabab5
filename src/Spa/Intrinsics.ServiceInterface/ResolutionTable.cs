using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
    /// <summary>
    /// The resolutions of the ranges of a source: for each range, the largest absolute value it takes and its
    /// resolution. Auto ranging picks the smallest range that takes a value.
    /// </summary>
    public class ResolutionTable
    {
        private readonly double[] absMaxValues;
        private readonly double[] resolutions;

        /// <summary>
        /// Creates the table from rows of { largest absolute value, resolution }, one row a range.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> or a row of it is null.</exception>
        /// <exception cref="ArgumentException">A row has not two values, or there is no row.</exception>
        public ResolutionTable(double[][] values)
        {
            if (values == null) throw new ArgumentNullException("values");
            if (values.Length == 0) throw new ArgumentException("A resolution table needs a range.", "values");

            this.absMaxValues = new double[values.Length];
            this.resolutions = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null) throw new ArgumentNullException("values");
                if (values[i].Length != 2) throw new ArgumentException("A row holds the largest absolute value and the resolution of a range.", "values");
                this.absMaxValues[i] = Math.Abs(values[i][0]);
                this.resolutions[i] = values[i][1];
            }
            Array.Sort(this.absMaxValues, this.resolutions);
        }

        /// <summary>
        /// The resolution of the smallest range that takes <paramref name="value"/>; beyond every range, that
        /// of the largest range.
        /// </summary>
        public double GetResolution(double value)
        {
            double abs = Math.Abs(value);
            for (int i = 0; i < this.absMaxValues.Length; i++)
            {
                if (abs <= this.absMaxValues[i])
                {
                    return this.resolutions[i];
                }
            }
            return this.resolutions[this.resolutions.Length - 1];
        }
    }
}
