/*
 * Holds the settings of a multi-channel IV sweep: a sequence of per-channel range setups, a sweep
 * mode that carries both the locus (single or double) and the linear or log family, a scale
 * series, a step count, a sweep condition and a bias-retention switch. The *IO properties carry
 * this state through XML serialization, while the descriptor properties serve interactive editing.
 * Changing the scale through Scale also moves the mode into the matching family and pushes the
 * scale into every sequence entry. With an exponential scale the step count is not set by the user
 * but recomputed from the widest start/stop span in the sequence. SetUp presets, inspects and
 * recalculates before it sets up the first entry as primary and the rest as subordinates, then the
 * sweep condition.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System.Xml.Serialization;
using Math = System.Math;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    [XmlRoot("PrimaryMultiChannelIvSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class PrimaryMultiChannelIvSweepSetup : Setup, IPrimaryMultiChannelIvSweepSetup, IPostOutputSetup {
        /// <summary>
        /// Shared choices offered through Steps; the same array instance is returned to every
        /// caller.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalSteps;
        /// <summary>
        /// Entry 0 is the primary sweep in SetUp() and the only entry read by
        /// CollectFirstSweepData.
        /// </summary>
        private SmuIvSweepRangeSetupSequence sequence;
        /// <summary>
        /// Encodes both locus and linear/log family; SetScale(IDescriptor) keeps the family in line
        /// with the scale.
        /// </summary>
        private SweepMode mode;
        private Series scale;
        /// <summary>
        /// User-set for a linear scale; for an exponential scale RecalcStep overwrites it on most
        /// reads.
        /// </summary>
        private int step;
        private SweepCondition sweepCondition;
        private Switch biasRetention;

        /// <summary>
        /// Initial values used by the public and sequence-taking constructors.
        /// </summary>
        public class Default {
            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
            public const int Step = 101;
        }

        static PrimaryMultiChannelIvSweepSetup() {
            typicalSteps = new IQualifiedDouble[]
                {
                    new IntegralQualifiedDouble( 1 ),
                    new IntegralQualifiedDouble( 11 ),
                    new IntegralQualifiedDouble( 51 ),
                    new IntegralQualifiedDouble( 101 ),
                    new IntegralQualifiedDouble( 501 ),
                    new IntegralQualifiedDouble( 1001 )
                };
        }

        public PrimaryMultiChannelIvSweepSetup()
            : this( new NullSetupContext() ) {
        }

        /// <summary>
        /// The scale is pushed into the sequence after assignment so the new entries start with the
        /// default linear scale.
        /// </summary>
        public PrimaryMultiChannelIvSweepSetup( ISetupContext context )
            : base( context ) {
            sequence = new SmuIvSweepRangeSetupSequence();
            mode = Default.Mode;
            scale = Default.Scale;
            step = Default.Step;
            sweepCondition = new SweepCondition();
            biasRetention = Switch.Off;
            sequence.UpdateScale( scale );
        }

        /// <summary>
        /// Lets a subclass supply its own sequence; a null sequence is rejected before anything is
        /// stored.
        /// </summary>
        protected PrimaryMultiChannelIvSweepSetup( ISetupContext context, SmuIvSweepRangeSetupSequence sequence )
            : base( context ) {
            Throw.ForNull( sequence );
            this.sequence = sequence;
            mode = Default.Mode;
            scale = Default.Scale;
            step = Default.Step;
            sweepCondition = new SweepCondition();
            biasRetention = Switch.Off;
            this.sequence.UpdateScale( scale );
        }

        /// <summary>
        /// The sequence and sweep condition are cloned so the copy can be edited without touching
        /// the original; the other fields are assigned directly.
        /// </summary>
        protected PrimaryMultiChannelIvSweepSetup( PrimaryMultiChannelIvSweepSetup x )
            : base( x ) {
            sequence = (SmuIvSweepRangeSetupSequence)x.sequence.Clone();
            mode = x.mode;
            scale = x.scale;
            step = x.step;
            sweepCondition = (SweepCondition)x.sweepCondition.Clone();
            biasRetention = x.biasRetention;
        }

        public Wm WmIO {
            get { return sweepCondition.Wm; }
            set { sweepCondition.Wm = value; }
        }

        [XmlIgnore]
        ISmuIvSweepRangeSetupSequence IPrimaryMultiChannelIvSweepSetup.Sequence {
            get { return sequence; }
        }

        [XmlIgnore]
        public SmuIvSweepRangeSetupSequence Sequence {
            get { return sequence; }
        }

        /// <summary>
        /// The setter replaces the whole sequence through the CreateSequence hook and then
        /// reapplies the current scale so the new entries match it.
        /// </summary>
        [XmlArrayItem( typeof( SmuIvSweepRangeSetup ) )]
        public virtual SmuIvSweepRangeSetup[] SetupSequenceIO {
            get { return sequence.ToArray(); }
            set {
                sequence = CreateSequence( value );
                sequence.UpdateScale( scale );
            }
        }

        [XmlIgnore]
        public virtual IDescriptor Locus {
            get { return GetLocus(); }
            set { SetLocus( value ); }
        }

        [XmlIgnore]
        public IDescriptorSet Loci {
            get { return GetLoci(); }
        }

        public int LocusCode {
            get { return GetLocusCode(); }
            set { SetLocusCode( value ); }
        }

        [XmlIgnore]
        public virtual IDescriptor Scale {
            get { return GetScale(); }
            set { SetScale( value ); }
        }

        [XmlIgnore]
        public IDescriptorSet Scales {
            get { return GetScales(); }
        }

        /// <summary>
        /// Each XmlElement names a Series subclass the serializer may read or write. The setter
        /// resolves to SetScale(Series), not SetScale(IDescriptor), so unlike Scale it leaves the
        /// mode unchanged.
        /// </summary>
        [XmlElement( typeof( LinearSeries ) )]
        [XmlElement( typeof( Decadal50Series ) )]
        [XmlElement( typeof( Decadal10Series ) )]
        [XmlElement( typeof( Decadal25Series ) )]
        public Series ScaleIO {
            get { return scale; }
            set { SetScale( value ); }
        }

        [XmlIgnore]
        public virtual IQualifiedDouble Step {
            get { return GetStep(); }
            set { SetStep( value ); }
        }

        [XmlIgnore]
        public IQualifiedDouble[] Steps {
            get { return typicalSteps; }
        }

        /// <summary>
        /// The setter calls SetStep(int) directly, skipping the log-mode guard of Step; with an
        /// exponential scale the next RecalcStep replaces the value.
        /// </summary>
        [XmlIgnore]
        public int StepCount {
            get { return GetStepCount(); }
            set { SetStep( value ); }
        }

        /// <summary>
        /// Step count times the mode's coefficient; if the coefficient is 2, 101 steps give 202
        /// samples.
        /// </summary>
        [XmlIgnore]
        public int SampleCount {
            get { return GetStepCount() * mode.SampleCountCoeff; }
        }

        /// <summary>
        /// Reads and writes the raw field with neither Wi validation nor recalculation.
        /// </summary>
        public int StepIO {
            get { return step; }
            set { step = value; }
        }

        /// <summary>
        /// The set of offered stop conditions depends on whether any entry is power compliant.
        /// </summary>
        [XmlIgnore]
        public virtual IDescriptor StopCondition {
            get { return sweepCondition.GetCondition( PowerCompliant ); }
            set { sweepCondition.SetCondition( value ); }
        }

        [XmlIgnore]
        public IDescriptorSet StopConditions {
            get { return sweepCondition.GetConditions( PowerCompliant ); }
        }

        /// <summary>
        /// A null value selects PostSweepOutput.StartValue.
        /// </summary>
        [XmlIgnore]
        public virtual IDescriptor PostOutput {
            get { return GetPostOutput(); }
            set { SetPostOutput( value == null ? PostSweepOutput.StartValue : value ); }
        }

        [XmlIgnore]
        public IDescriptorSet PostOutputs {
            get { return PostSweepOutput.Set; }
        }

        /// <summary>
        /// A null value selects Switch.Off.
        /// </summary>
        [XmlIgnore]
        public virtual IDescriptor BiasRetention {
            get { return GetBiasRetention(); }
            set { SetBiasRetention( value == null ? Switch.Off : value ); }
        }

        [XmlIgnore]
        public IDescriptorSet BiasRetentions {
            get { return Switch.Set; }
        }

        /// <summary>
        /// Reads false for any value other than Switch.On.
        /// </summary>
        public bool BiasRetentive {
            get { return biasRetention == Switch.On; }
            set { biasRetention = value ? Switch.On : Switch.Off; }
        }

        /// <summary>
        /// True as soon as one entry is power compliant; false for an empty sequence.
        /// </summary>
        [XmlIgnore]
        public bool PowerCompliant {
            get {
                for ( int i = 0; i < sequence.Count; i++ ) {
                    if ( sequence[i].PowerCompliant ) {
                        return true;
                    }
                }
                return false;
            }
        }

        public override object Clone() {
            return new PrimaryMultiChannelIvSweepSetup( this );
        }

        public void Inspect() {
            InspectSequence();
            RecalcStep();
        }

        public void ConfineSourceRange() {
            for ( int i = 0; i < sequence.Count; i++ ) {
                sequence[i].ConfineSourceRange();
            }
        }

        public void CollectData( DatumDescriptorSet collection ) {
            Throw.ForNull( collection );
            for ( int i = 0; i < sequence.Count; i++ ) {
                sequence[i].CollectData( collection );
            }
        }

        /// <summary>
        /// Only entry 0, the primary sweep, adds its data.
        /// </summary>
        public void CollectFirstSweepData( DatumDescriptorSet collection ) {
            Throw.ForNull( collection );
            sequence[0].CollectData( collection );
        }

        /// <summary>
        /// The step is recalculated first so each entry receives the current count. Entries
        /// returning null are skipped, and an ArgumentException from Add is reported as
        /// DuplicateDataNameException with that datum's name.
        /// </summary>
        public ChannelDataGeneratorSet SelectData( DatumDescriptorSet selection ) {
            Throw.ForNull( selection );
            RecalcStep();
            ChannelDataGeneratorSet data = new ChannelDataGeneratorSet();
            for ( int i = 0; i < sequence.Count; i++ ) {
                ChannelDataGenerator channelData = sequence[i].SelectDatum( selection, mode, step );
                if ( channelData != null ) {
                    try {
                        data.Add( channelData );
                    }
                    catch ( ArgumentException ) {
                        throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException( channelData.DatumDscr.Name );
                    }
                }
            }

            return data;

        }

        /// <summary>
        /// The base preset runs before the sequence is preset with Context.
        /// </summary>
        public override void Preset( ISetupContext context ) {
            base.Preset( context );
            Preset();
        }

        /// <summary>
        /// Subordinate entries receive i + 1, so the second entry gets 2; only the primary receives
        /// the step count.
        /// </summary>
        public override void SetUp() {
            Preset();
            InspectSequence();
            RecalcStep();
            SmuIvSweepRangeSetup primarySetup = sequence[0];
            primarySetup.PrimarySetUp( mode, step );
            for ( int i = 1; i < sequence.Count; i++ ) {
                SmuIvSweepRangeSetup subordinatelySetup = sequence[i];
                subordinatelySetup.SubordinatelySetUp( mode, i + 1 );
            }
            sweepCondition.SetUp( Context, PowerCompliant );
        }

        /// <summary>
        /// Every entry, entry 0 included, is set up as subordinate with consecutive numbers.
        /// Example: outputOrder 3 and two entries give 3 and 4, and 5 is returned as the next free
        /// number.
        /// </summary>
        public int SetUp( int outputOrder ) {
            Preset();
            InspectSequence();
            RecalcStep();

            for ( int i = 0; i < sequence.Count; i++ ) {
                SmuIvSweepRangeSetup subordinatelySetup = sequence[i];
                subordinatelySetup.SubordinatelySetUp( mode, outputOrder );
                outputOrder++;
            }

            sweepCondition.SetUp( Context, PowerCompliant );
            return outputOrder;
        }

        protected bool IsLogSweepMode() {
            return mode is LogSweepMode;
        }

        protected IQualifiedDouble GetStepForLinearSweepMode() {
            return new IntegralQualifiedDouble( step );
        }

        /// <summary>
        /// Math.Round uses banker's rounding by default: 10.6 becomes 11, 10.5 becomes 10, before
        /// Wi adjusts the value.
        /// </summary>
        protected void SetStepForLinearSweepMode( IQualifiedDouble value ) {
            if ( value == null ) {
                return;
            }

            SetStep( (int)Math.Round( value.Value ) );
        }

        private IDescriptor GetLocus() {
            return mode.Locus;
        }

        /// <summary>
        /// Keeps the current linear or log family and only switches single/double; any value other
        /// than that family's double locus selects single. A mode of neither type is left as is.
        /// </summary>
        private void SetLocus( IDescriptor value ) {
            if ( mode.Locus.Equals( value ) ) {
                return;
            }

            if ( mode is LinearSweepMode ) {
                mode = LinearSweepMode.Double.Locus.Equals( value ) ? LinearSweepMode.Double : LinearSweepMode.Single;
            }
            else if ( mode is LogSweepMode ) {
                mode = LogSweepMode.Double.Locus.Equals( value ) ? LogSweepMode.Double : LogSweepMode.Single;
            }
        }

        private int GetLocusCode() {
            return mode.Code;
        }

        /// <summary>
        /// Decodes straight into the mode, which can change family without touching the scale.
        /// </summary>
        private void SetLocusCode( int value ) {
            mode = SweepMode.Decode( value );
        }

        private IDescriptorSet GetLoci() {
            return SweepMode.Loci;
        }

        private IDescriptor GetScale() {
            return scale;
        }

        /// <summary>
        /// Linear series choose a linear mode and exponential series a log mode, each keeping a
        /// double locus; any other value, null included, falls back to linear single with
        /// SweepScale.Linear.
        /// </summary>
        private void SetScale( IDescriptor value ) {
            if ( value is LinearSeries ) {
                mode = LinearSweepMode.Double.Locus.Equals( mode.Locus ) ? LinearSweepMode.Double : LinearSweepMode.Single;
                SetScale( value as Series );
            }
            else if ( value is ExponentialSeries ) {
                mode = LogSweepMode.Double.Locus.Equals( mode.Locus ) ? LogSweepMode.Double : LogSweepMode.Single;
                SetScale( value as Series );
            }
            else {
                mode = LinearSweepMode.Single;
                SetScale( SweepScale.Linear );
            }

            RecalcStep();
        }

        private void SetScale( Series value ) {
            scale = value;
            sequence.UpdateScale( value );
            RecalcStep();
        }

        private IDescriptorSet GetScales() {
            return SweepScale.Set;
        }

        private IQualifiedDouble GetStep() {
            return mode is LogSweepMode ? GetStepForLogSweepMode() : GetStepForLinearSweepMode();
        }

        /// <summary>
        /// The count is derived from the sequence, so it is marked invalid as a user-editable
        /// value.
        /// </summary>
        private IQualifiedDouble GetStepForLogSweepMode() {
            RecalcStep();

            return new IntegralQualifiedDouble( step, new InvalidValidityQualifier() );
        }

        private int GetStepCount() {
            RecalcStep();
            return step;
        }

        /// <summary>
        /// Ignored in log mode, where the step count is derived.
        /// </summary>
        private void SetStep( IQualifiedDouble value ) {
            if ( value == null || mode is LogSweepMode ) {
                return;
            }

            SetStepForLinearSweepMode( value );
        }

        /// <summary>
        /// The count goes through Wi.Step, and whatever Wi stores back is kept.
        /// </summary>
        private void SetStep( int value ) {
            Wi wi = new Wi();
            wi.Step = value;
            step = wi.Step;
        }

        private IDescriptor GetPostOutput() {
            return sweepCondition.PostSweepOutput;
        }

        /// <summary>
        /// Stores the set's own element at the found index rather than the passed object; values
        /// outside the set throw.
        /// </summary>
        private void SetPostOutput( IDescriptor value ) {
            int index = PostSweepOutput.Set.IndexOf( value );
            if ( index < 0 ) {
                throw new Spa.Primitives.ServiceInterface.PostOutputOutOfOptionsException( value, PostSweepOutput.Set );
            }

            sweepCondition.PostSweepOutput = PostSweepOutput.Set[index];
        }

        private IDescriptor GetBiasRetention() {
            return biasRetention;
        }

        private void SetBiasRetention( IDescriptor value ) {
            int index = Switch.Set.IndexOf( value );
            if ( index < 0 ) {
                throw new Spa.Primitives.ServiceInterface.BiasRetentionOutOfOptionsException( value, Switch.Set );
            }

            biasRetention = Switch.Set[index];
        }

        /// <summary>
        /// Hook for subclasses that need a derived sequence type.
        /// </summary>
        protected virtual SmuIvSweepRangeSetupSequence CreateSequence( SmuIvSweepRangeSetup[] setups ) {
            return new SmuIvSweepRangeSetupSequence( setups );
        }

        private void InspectSequence() {
            for ( int i = 0; i < sequence.Count; i++ ) {
                sequence[i].Inspect( mode );
            }
        }

        /// <summary>
        /// Only exponential scales derive the step count; linear scales keep the stored value.
        /// </summary>
        private void RecalcStep() {
            ExponentialSeries exponential = scale as ExponentialSeries;
            if ( exponential != null ) {
                SetStep( RecalcStep( exponential ) );
            }
        }

        /// <summary>
        /// Takes the largest sample count among entries; an empty sequence yields 0, which is
        /// passed to SetStep.
        /// </summary>
        private int RecalcStep( ExponentialSeries exponential ) {
            int max = 0;
            for ( int i = 0; i < sequence.Count; i++ ) {
                max = Math.Max( max, exponential.CalcSampleCount( sequence[i].Sweep.Start.Value, sequence[i].Sweep.Stop.Value ) );
            }

            return max;
        }

        private void Preset() {
            sequence.Preset( Context );
        }
    }
}
