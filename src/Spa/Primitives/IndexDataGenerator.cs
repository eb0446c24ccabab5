using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Generates the index of the samples: first, first + 1, ... (first being the smallest value of the datum's range).
    /// </summary>
    public class IndexDataGenerator : ChannelDataGenerator
    {
        private readonly int first;
        private int index;

        /// <summary>
        /// Creates the generator of <paramref name="datumDscr"/>: it counts from the smallest value of the
        /// datum's range (as <see cref="CreateDatum"/> sets it).
        /// </summary>
        public IndexDataGenerator(DatumDescriptor datumDscr)
            : base(datumDscr)
        {
            IQualifiedDouble min = datumDscr.Range == null ? null : datumDscr.Range.MinValue;
            this.first = min == null ? 1 : (int)min.Value;
            this.index = 0;
        }

        /// <summary>
        /// Creates the descriptor of an index datum named <paramref name="name"/> whose values go from
        /// <paramref name="first"/> through <paramref name="count"/> values.
        /// </summary>
        public static DatumDescriptor CreateDatum(string name, int first, int count)
        {
            int last = first + (count > 0 ? count - 1 : 0);
            return new DatumDescriptor(name, null, PhysicalUnit.None,
                new QualifiedDoubleRange(new IntegralQualifiedDouble(first), new IntegralQualifiedDouble(last)));
        }

        public override IQualifiedDouble Generate()
        {
            return new IntegralQualifiedDouble(this.first + this.index++, NormalState);
        }
    }
}
