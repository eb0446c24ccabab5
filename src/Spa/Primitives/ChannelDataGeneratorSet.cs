using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// The generators of the data that a setup forces, read as channel data: each sample holds one value of
    /// each generator, in the order they were added. A datum name is there at most once.
    /// </summary>
    public class ChannelDataGeneratorSet : IChannelDataReader, IEnumerable
    {
        private readonly List<ChannelDataGenerator> generators;
        private readonly DatumDescriptorSet datumDscrs;

        public ChannelDataGeneratorSet()
        {
            this.generators = new List<ChannelDataGenerator>();
            this.datumDscrs = new DatumDescriptorSet();
        }

        /// <summary>
        /// Adds a generator.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="generator"/> is null.</exception>
        /// <exception cref="ArgumentException">A generator of the same datum name is there already.</exception>
        public void Add(ChannelDataGenerator generator)
        {
            if (generator == null) throw new ArgumentNullException("generator");
            this.datumDscrs.Add(generator.DatumDscr);
            this.generators.Add(generator);
        }

        public IDatumDescriptorSet DatumDscrs
        {
            get { return this.datumDscrs; }
        }

        public int Read(int timeout, IQualifiedDouble[] buffer, int offset)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            for (int i = 0; i != this.generators.Count; ++i)
            {
                buffer[offset + i] = this.generators[i].Generate();
            }
            return this.generators.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return this.generators.GetEnumerator();
        }
    }
}
