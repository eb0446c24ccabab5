/*
 * Data generator for a constant current bias. The qualified value is built once in the
 * constructor, with its resolution taken from the range predicate, and that same instance is
 * returned by every Generate call.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;

    /*
     * <summary>DC bias</summary>
     */
    public class SmuIBiasDataGenerator : SmuIsDataGenerator
    {
        public SmuIBiasDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuIsRangePredicate ranging, double value)
            : base(datumDscr, traits, ranging)
        {
            // Resolving the value here means the range lookup and its fallback run once, not on
            // each Generate.
            this.source = CreateIsValue(value);
        }
        private readonly QualifiedDouble source;
        public override IQualifiedDouble Generate()
        {
            return source;
        }
    }
}
