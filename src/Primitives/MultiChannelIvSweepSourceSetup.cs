/*
 * Combines a primary multi-channel IV sweep setup, a secondary sweep setup and an optional index
 * datum into one sweep-source setup. Each operation is passed on to the two parts in turn, primary
 * first and then secondary. Inspect and both SetUp overloads then check the combined monitoring
 * count: the primary's sample count times the secondary sweep count when that sweep is enabled, or
 * times 1 when it is not. CollectData and SelectData take entries from the primary, then from the
 * secondary sweep if it is enabled, then the index datum when IndexName is non-empty. Name clashes
 * in either method raise DuplicateDataNameException. Cloning copies both parts, so a copy never
 * shares them with the original.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("MultiChannelIvSweepSourceSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class MultiChannelIvSweepSourceSetup : 
        Setup,
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IMultiChannelIvSweepSourceSetup
    {
        #region member variable declaration

        /// <summary>
        /// Owned by this setup: the PrimaryIO setter and the copy constructor store clones, so no
        /// outside reference is kept.
        /// </summary>
        private PrimaryMultiChannelIvSweepSetup primary;
        private SecondaryIvSweepSetup secondary;

        /// <summary>
        /// Name of the optional index datum. An empty value turns the index off in CollectData and
        /// SelectData. The constructors and the IndexName setter never leave it null.
        /// </summary>
        private string indexName;

        #endregion

        #region constructor

        /// <summary>
        /// Gives XmlSerializer the parameterless constructor it requires, using a null context and
        /// a virtual SMU descriptor for the secondary part.
        /// </summary>
        public MultiChannelIvSweepSourceSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        { }

        public MultiChannelIvSweepSourceSetup(ISetupContext context, SmuDescriptor secondarySmu)
            : base(context)
        {
            Throw.ForNullArgs(secondarySmu);

            this.primary = new PrimaryMultiChannelIvSweepSetup(context);
            this.secondary = new SecondaryIvSweepSetup(context, secondarySmu);

            this.indexName = String.Empty;
        }

        /// <summary>
        /// Takes both parts from a derived class and presets each to the given context, so they
        /// follow this setup's context from the start.
        /// </summary>
        protected MultiChannelIvSweepSourceSetup(
            ISetupContext context,
            PrimaryMultiChannelIvSweepSetup primary, SecondaryIvSweepSetup secondary)
            : base(context)
        {
            Throw.ForNullArgs(primary, secondary);

            this.primary = primary;
            this.primary.Preset(context);

            this.secondary = secondary;
            this.secondary.Preset(context);

            this.indexName = String.Empty;
        }

        /// <summary>
        /// Clones both parts so that changing the copy never affects the original; indexName is an
        /// immutable string, so it can be shared.
        /// </summary>
        protected MultiChannelIvSweepSourceSetup(MultiChannelIvSweepSourceSetup x)
            : base(x)
        {
            this.primary = (PrimaryMultiChannelIvSweepSetup)x.primary.Clone();
            this.secondary = (SecondaryIvSweepSetup)x.secondary.Clone();

            this.indexName = x.indexName;
        }

        #endregion


        #region property - bias setup

        [XmlIgnore]
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IPrimaryMultiChannelIvSweepSetup 
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IMultiChannelIvSweepSourceSetup.Primary
        {
            get { return primary; }
        }

        [XmlIgnore]
        public PrimaryMultiChannelIvSweepSetup Primary
        {
            get { return primary; }
        }

        /// <summary>
        /// Serialized form of the primary part. The setter stores a clone of the value, so later
        /// changes to the assigned object do not reach this setup.
        /// </summary>
        public virtual PrimaryMultiChannelIvSweepSetup PrimaryIO
        {
            get { return primary; }

            set { primary = (PrimaryMultiChannelIvSweepSetup)Verify.NotNull(value).Clone(); }
        }

        [XmlIgnore]
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISecondaryIvSweepSetup 
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IMultiChannelIvSweepSourceSetup.Secondary
        {
            get { return secondary; }
        }

        [XmlIgnore]
        public SecondaryIvSweepSetup Secondary
        {
            get { return secondary; }
        }

        public virtual SecondaryIvSweepSetup SecondaryIO
        {
            get { return secondary; }

            set { secondary = (SecondaryIvSweepSetup)Verify.NotNull(value).Clone(); }
        }

        #endregion

        #region property - IndexName

        public String IndexName
        {
            get { return indexName; }
            // Null becomes empty, and surrounding whitespace is removed: " Idx " is stored as
            // "Idx", while "   " is stored as "" and disables the index.
            set { indexName = (value ?? String.Empty).Trim(); }
        }

        #endregion


        #region method - ICloneable

        public override Object Clone()
        {
            return new MultiChannelIvSweepSourceSetup(this);
        }

        #endregion

        #region method - IMultiChannelIvSweepSourceSetup

        public void Inspect()
        {
            primary.Inspect();
            secondary.Inspect();

            AssertMonitoringTotalCountInRange();
        }

        public void ConfineSourceRange()
        {
            primary.ConfineSourceRange();
            secondary.ConfineSourceRange();
        }

        public void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            primary.CollectData(collection);

            // The secondary part contributes a datum only while its sweep is enabled.
            if (secondary.Sweep.Enabled)
            {
                secondary.Sweep.CollectData(collection);
            }

            if (indexName.Length > 0)
            {
                DatumDescriptor descr = CreateIndex();

                // The index is checked last, so a clash with any name added by the primary or
                // secondary part is reported as a duplicate rather than added twice.
                if (collection.IndexOf(descr) >= 0)
                {
                    throw new DuplicateDataNameException(descr.Name);
                }

                collection.Add(descr);
            }
        }

        public IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            ChannelDataGeneratorSet generators = primary.SelectData(selection);

            if (secondary.Sweep.Enabled)
            {
                // The secondary generator is built with the primary's sample count, the same
                // factor that CreateIndex multiplies by.
                ChannelDataGenerator secondaryGenerator = secondary.Sweep.SelectDatum(selection, primary.SampleCount);

                if (secondaryGenerator != null)
                {
                    // The generator set signals a name clash with ArgumentException, which is
                    // turned into DuplicateDataNameException naming the datum.
                    try { generators.Add(secondaryGenerator); }
                    catch (ArgumentException) { throw new DuplicateDataNameException(secondaryGenerator.DatumDscr.Name); }
                }
            }

            if (indexName.Length > 0)
            {
                DatumDescriptor indexDscr = CreateIndex();

                // Unlike CollectData, the index generator is added only when the selection
                // actually contains the index descriptor.
                if (selection.IndexOf(indexDscr) >= 0)
                {
                    try { generators.Add(new IndexDataGenerator(indexDscr)); }
                    catch (ArgumentException) { throw new DuplicateDataNameException(indexDscr.Name); }
                }
            }

            return generators;
        }

        #endregion

        #region method - ISetupSynchronization

        public override void SetUp()
        {
            primary.SetUp();
            secondary.SetUp();

            AssertMonitoringTotalCountInRange();
        }

        /// <summary>
        /// Returns the output order as advanced by the primary part alone; the secondary part is
        /// set up without it.
        /// </summary>
        public int SetUp(int outputOrder)
        {
            outputOrder = primary.SetUp(outputOrder);
            secondary.SetUp(); // bias setup does not need the output order

            AssertMonitoringTotalCountInRange();

            return outputOrder;
        }

        #endregion

        #region method - ISetup

        /// <summary>
        /// After the base call, passes Context on to both parts so that they share this setup's
        /// context.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);

            Preset();
        }

        #endregion

        #region method

        protected void AssertMonitoringTotalCountInRange()
        {
            // Example: 101 primary samples with a 5-step secondary sweep gives AssertInRange(101,
            // 5); with the sweep disabled it gives (101, 1).
            IvSweepMeasurementTraits.AssertInRange(primary.SampleCount, secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
        }

        private void Preset()
        {
            primary.Preset(Context);
            secondary.Preset(Context);
        }

        private DatumDescriptor CreateIndex()
        {
            // Example: 101 primary samples times 5 secondary steps gives an index datum of 505
            // samples; with the sweep disabled it is 101.
            int sampleCount = primary.SampleCount * (secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);

            return IndexDataGenerator.CreateDatum(indexName, 1, sampleCount);
        }

        #endregion
    }
}
