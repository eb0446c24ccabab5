/*
 * Produces a sweep of current values. At construction it chooses once whether levels are spaced
 * linearly or exponentially between start and stop, and whether the index goes through
 * CirculateIndex or OscillateIndex. Each Generate call maps the next raw index through the
 * indexing delegate, samples the series there and wraps the result with CreateIsValue.
 */
using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a way to generate 1- or 2-way sweep-pulsed series of data sets.
    /// </summary>
    public class SmuISweepDataGenerator : SmuIsDataGenerator
    {
        public SmuISweepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuIsRangePredicate ranging, bool exponential, bool oscillatory, double start, double stop, int count)
            : base(datumDscr, traits, ranging)
        {
            if (count < 2)
                throw new ArgumentOutOfRangeException();

            this.start = start;
            this.stop = stop;
            this.count = count;
            this.index = 0;

            // The delegates are picked once, so the same sweep shape holds for every Generate
            // call.
            this.sampling = exponential
            ? new SmuSourceDataGenerator.SamplingMethod(ExponentialSeries.Sample)
            : new SmuSourceDataGenerator.SamplingMethod(LinearSeries.Sample);

            this.indexing = oscillatory
            ? new SmuSourceDataGenerator.IndexingMethod(SmuSourceDataGenerator.OscillateIndex)
            : new SmuSourceDataGenerator.IndexingMethod(SmuSourceDataGenerator.CirculateIndex);
        }


        private readonly double start;


        private readonly double stop;


        private readonly int count;


        private int index;


        private SmuSourceDataGenerator.SamplingMethod sampling;


        private SmuSourceDataGenerator.IndexingMethod indexing;


        public override IQualifiedDouble Generate()
        {
            // The post-increment makes the first call use index 0. The raw index keeps growing and
            // goes to the indexing delegate together with count.
            return CreateIsValue(sampling
            (start, stop, count, indexing(index++, count)));
        }
    }
}
