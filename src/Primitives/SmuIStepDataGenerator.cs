/*
 * Produces a staircase of current values. Each of count linearly spaced levels from start to stop
 * is returned sampleCountPerStep times in a row before Generate moves on to the next level.
 */
using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a way to generate up-stair-pulsed series of data sets.
    /// </summary>
    public class SmuIStepDataGenerator : SmuIsDataGenerator
    {
        public SmuIStepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuIsRangePredicate ranging, double start, double stop, int count, int sampleCountPerStep)
            : base(datumDscr, traits, ranging)
        {
            if (count < 2 || sampleCountPerStep < 1)
                throw new ArgumentException();

            this.start = start;
            this.stop = stop;
            this.count = count;
            this.index = 0;

            this.sampleCountPerStep = sampleCountPerStep;
            this.sampleIndex = 0;
        }


        private readonly double start;


        private readonly double stop;


        private readonly int count;


        private int index;


        private readonly int sampleCountPerStep;


        private int sampleIndex;


        public override IQualifiedDouble Generate()
        {
            var value = CreateIsValue(LinearSeries.Sample
            (start, stop, count, SmuSourceDataGenerator.CirculateIndex(index, count)));

            // With sampleCountPerStep 3, calls one to three use level 0. The third call raises
            // sampleIndex to 3, which divides evenly, so call four starts level 1.
            if (0 == (++sampleIndex % sampleCountPerStep))
                ++index;

            return value;
        }
    }
}
