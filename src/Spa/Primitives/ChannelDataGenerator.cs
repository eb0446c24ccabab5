using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Generates the values of one datum of a channel (e.g. the values a source forces), one value a call.
    /// </summary>
    public abstract class ChannelDataGenerator
    {
        /// <summary>
        /// Tells the index of the current step (e.g. of the sweep that a bias follows).
        /// </summary>
        public delegate int IndexQuery();

        private readonly DatumDescriptor datumDscr;

        /// <summary>
        /// The validity of a value generated as it should be.
        /// </summary>
        protected static readonly ValidityQualifier NormalState = new ValidityQualifier(true);

        protected ChannelDataGenerator(DatumDescriptor datumDscr)
        {
            if (datumDscr == null) throw new System.ArgumentNullException("datumDscr");
            this.datumDscr = datumDscr;
        }

        /// <summary>
        /// The datum whose values this generates.
        /// </summary>
        public DatumDescriptor DatumDscr
        {
            get { return this.datumDscr; }
        }

        /// <summary>
        /// Generates the next value.
        /// </summary>
        public abstract IQualifiedDouble Generate();
    }
}
