/*
 * Base for SMU source data generators. It keeps the traits for subclasses, builds qualified values
 * with the NormalState qualifier, and supplies index mappings that step through a sequence either
 * by wrapping around or by bouncing back and forth.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

    public abstract class SmuSourceDataGenerator : ChannelDataGenerator
    {
        protected SmuSourceDataGenerator(DatumDescriptor datumDscr, SmuTraits traits)
            :base(datumDscr)
        {
            this.traits = Verify.NotNull<SmuTraits>(traits);
        }

        protected readonly SmuTraits traits;

        protected QualifiedDouble CreateValue(double value, double resolution)
        {
            // Takes the validity from the inherited NormalState rather than a parameter.
            return new QualifiedDouble(value, int.MaxValue, resolution, NormalState);
        }

        protected delegate int IndexingMethod(int index, int count);

        /// <summary>
        /// Wraps around: index 5 with count 3 gives 2. A count of 0 throws DivideByZeroException,
        /// and a negative index gives a negative result under C# remainder rules.
        /// </summary>
        protected static int CirculateIndex(int index, int count)
        {
            return index % count;
        }
        /// <summary>
        /// Runs forward, then backward over each 2*count block, repeating the endpoints. With count
        /// 3, indices 0 to 6 map to 0, 1, 2, 2, 1, 0, 0; for index 3, phase1 is 0 and phase2 is 3,
        /// so the result is 3-1-0 = 2. A count of 0 throws DivideByZeroException.
        /// </summary>
        protected static int OscillateIndex(int index, int count)
        {
            int phase1 = index % count;
            int phase2 = index % (2 * count);
            return phase1 == phase2 ? phase1 : count - 1 - phase1;
        }

        /// <summary>
        /// Signature for computing the value at position index among count points between start and
        /// stop.
        /// </summary>
        protected delegate double SamplingMethod(double start, double stop, int count, int index);

    }
}
