/*
 * Produces source-current values for a list step, repeating each list entry for sampleCountPerStep
 * samples before moving on; the constructor rejects an empty list or a count below one.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class SmuIListStepDataGenerator : SmuIsDataGenerator
	{
		public SmuIListStepDataGenerator(Agilent.B1500.DataModels.DatumDescriptor datumDscr, SmuTraits traits, ISmuIsRangePredicate ranging, double[] sources, int sampleCountPerStep)
			: base(datumDscr, traits, ranging)
		{
			Throw.ForNull(sources);
			if ((sources.Length < 1) || (sampleCountPerStep < 1)) { throw new System.ArgumentOutOfRangeException(); }

			this.sources = sources;
			this.index = 0;
			this.sampleCountPerStep = sampleCountPerStep;
			this.sampleIndex = 0;
		}

		public override Agilent.B1500.DataModels.IQualifiedDouble Generate()
		{
			var value = CreateIsValue(this.sources[CirculateIndex(this.index, this.sources.Length)]);
			// For sources {a, b} and a count of 2, calls return a, a, b, b: index advances only
			// when the sample counter reaches a multiple of the count.
			if (++this.sampleIndex % this.sampleCountPerStep == 0) { ++this.index; }
			return value;
		}

		private readonly double[] sources;
		private int index;
		private readonly int sampleCountPerStep;
		private int sampleIndex;
	}
}
