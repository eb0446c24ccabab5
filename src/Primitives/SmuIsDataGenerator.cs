/*
 * Current-source data generator that builds qualified values whose resolution comes from the range
 * predicate for that value. When the predicate throws ArgumentOutOfRangeException, the resolution
 * comes from the traits' auto-ranging value instead.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using Agilent.B1500.DataModels;

    public abstract class SmuIsDataGenerator : SmuSourceDataGenerator
    {
        protected SmuIsDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuIsRangePredicate ranging)
            : base(datumDscr, traits)
        {
            this.ranging = Verify.NotNull<ISmuIsRangePredicate>(ranging);
        }

        private readonly ISmuIsRangePredicate ranging;
        protected QualifiedDouble CreateIsValue(double value)
        {
            return CreateValue(value, PredicateResolution(value));
        }
        /// <summary>
        /// Only ArgumentOutOfRangeException is caught; any other exception from the predicate
        /// propagates to the caller.
        /// </summary>
        private double PredicateResolution(double value)
        {
            try
            {
                return this.ranging.Range(value).Resolution;
            }
            catch (ArgumentOutOfRangeException)
            {
                return this.traits.CreateAutoRangingIsValue(value).Resolution;
            }
        }
    }
}
