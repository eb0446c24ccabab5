namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Xml.Serialization;
    using DM = Agilent.B1500.DataModels;
    using GI = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
    using GP = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using SA = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using SP = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
    using SPSvc = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
    using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    /// <summary>
    /// Summarizes the SMU primary sweep setup.
    /// </summary>
    [XmlRootAttribute( "SmuPrimarySweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives" )]
    public abstract class SmuPrimarySweepSetup : Setup, Spa.ISmuPrimarySweepSetup
    {
        /// <summary>
        /// Gets/sets whether pulsed operation is enabled or disabled.
        /// </summary>
        [XmlIgnore]
        public abstract bool PrimaryPulsed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets whether synchronous pulsed operation is enabled or disabled.
        /// </summary>
        [XmlIgnore]
        public abstract bool SynchronousPulsed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the datum name.
        /// </summary>
        [XmlIgnore]
        public abstract string DatumName
        {
            get;
        }

        /// <summary>
        /// Gets/sets the sweep locus.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IDescriptor Locus
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the sweep loci.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IDescriptorSet Loci
        {
            get;
        }

        /// <summary>
        /// Gets/sets the sweep scale.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IDescriptor Scale
        {
            get; set;
        }

        /// <summary>
        /// Gets the sweep scales.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IDescriptorSet Scales
        {
            get;
        }

        /// <summary>
        /// Gets/sets the start value.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble Start
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the start values.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble[] Starts
        {
            get;
        }

        /// <summary>
        /// Gets/sets the stop value.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble Stop
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the stop values.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble[] Stops
        {
            get;
        }

        /// <summary>
        /// Gets/sets the step width.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble StepWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the step widths.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble[] StepWidths
        {
            get;
        }

        /// <summary>
        /// Gets the step count.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble StepCount
        {
            get;
        }

        /// <summary>
        /// Gets the sample count.
        /// </summary>
        [XmlIgnore]
        public abstract int SampleCount
        {
            get;
        }

        /// <summary>
        /// Gets/sets the compliance value.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble Compliance
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the compliance values.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble[] Compliances
        {
            get;
        }

        /// <summary>
        /// Gets/sets the power compliance value.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble PowerCompliance
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the power compliance values.
        /// </summary>
        [XmlIgnore]
        public abstract DM.IQualifiedDouble[] PowerCompliances
        {
            get;
        }

        /// <summary>
        /// Gets the descriptor of a port.
        /// </summary>
        [XmlIgnore]
        Spa.ISmuDescriptor Spa.ISmuPrimarySweepSetup.SmuDscr {
            // This explicit interface member returns the same descriptor as the public SmuDscr.
            get { return GetSmuDscr(); }
        }

        /// <summary>
        /// Gets/sets the descriptor of a port.
        /// </summary>
        public SPSvc.SmuDescriptor SmuDscr {
            get {
                return GetSmuDscr();
            }
            set {
                // Null is rejected before the derived class sees the value.
                SetSmuDscr( Verify.NotNull( value ) );
            }
        }

        /// <summary>
        /// Gets whether power compliant or not.
        /// </summary>
        [XmlIgnore]
        public virtual bool PowerCompliant
        {
            // This is true unless SetupIntrinsic treats the power compliance value as off.
            get { return !SetupIntrinsic.IsPwrCmpOff( PowerCompliance.Value ); }
        }

        /// <summary>
        /// Gets the synchronous sweep setup.
        /// </summary>
        [XmlIgnore]
        public abstract SmuSynchronousSweepSetup Synchronous
        {
            get;
        }

        /// <summary>
        /// Gets the synchronous sweep setup.
        /// </summary>
        [XmlIgnore]
        Spa.ISmuSynchronousSweepSetup Spa.ISmuPrimarySweepSetup.Synchronous
        {
            get { return Synchronous; }
        }

        /// <summary>
        /// notifies that the synchronous setup is no long needed.
        /// </summary>
        public abstract void ClearSynchronous();

        /// <summary>
        /// limits the source value within a source range.
        /// </summary>
        public virtual void ConfineSourceRange()
        {
        }

        /// <summary>
        /// Inspects itself to find the details made which may not be the same as specified.
        /// </summary>
        public abstract void Inspect();

        /// <summary>
        /// Collects data.
        /// </summary>
        public abstract void CollectData( DM.DatumDescriptorSet collection );

        /// <summary>
        /// Selects a datum.
        /// </summary>
        public abstract SmuSourceDataGenerator SelectDatum( DM.DatumDescriptorSet selection );

        /// <summary>
        /// default ctor
        /// </summary>
        protected SmuPrimarySweepSetup( ISetupContext context )
            : base( context ) { }

        /// <summary>
        /// copy ctor.
        /// </summary>
        protected SmuPrimarySweepSetup( SmuPrimarySweepSetup x )
            : base( x ) { }

        // for internal use
        /// <summary />
        protected abstract SPSvc.SmuDescriptor GetSmuDscr();

        /// <summary />
        protected abstract void SetSmuDscr( SPSvc.SmuDescriptor value );

        // protected

        /// <summary>
        /// Distribution utility
        /// </summary>
        protected void ParseAsPowerCompliance(
            string symbol
        )
        {
            // The parsed value goes through the PowerCompliance setter, so it reaches the
            // intrinsic of the derived class.
            PowerCompliance = SetupIntrinsic.ParseAsPwrCmp( symbol );
        }

        /// <summary>
        /// Calculates step width.
        /// </summary>
        protected static DM.IQualifiedDouble CalcStepWidth(
            DM.IQualifiedDouble start,
            DM.IQualifiedDouble stop,
            ref int step
        )
        {
            // The width of a linear sweep is range / (step - 1). Start 0, stop 1 and 11 steps give
            // 0.1. A stop below the start gives a negative width.
            double range = stop.Value - start.Value;

            // Equal start and stop make the sweep a single point, so step is forced to 1 and the
            // width is 0.
            if (range == 0.0) {
                step = 1;

                return new DM.QualifiedDouble(
                    0.0,
                    start.SignificantDigits,
                    start.Resolution,
                    new DM.ValidValidityQualifier()
                );
            }

            // A nonzero range needs at least two points. A count of 1 or less becomes 2, which
            // makes the width the whole range.
            if ( step <= 1 ) {
                step = 2;
            }

            double width = range / ( step - 1 );

            // Digits and resolution come from the endpoint with the smaller magnitude, or from
            // stop when both magnitudes are equal.
            if ( Math.Abs( start.Value ) < Math.Abs( stop.Value ) ) {
                return new DM.QualifiedDouble(
                    width,
                    start.SignificantDigits,
                    start.Resolution,
                    new DM.ValidValidityQualifier()
                );
            }
            else {
                return new DM.QualifiedDouble(
                    width,
                    stop.SignificantDigits,
                    stop.Resolution,
                    new DM.ValidValidityQualifier()
                );
            }
        }

        /// <summary>
        /// Sets the sweep step width.
        /// </summary>
        protected static void SetStepWidth(
            DM.IQualifiedDouble width,
            DM.IQualifiedDouble start,
            DM.IQualifiedDouble stop,
            ref int step
        )
        {
            // If the width maps back to the current count, the count is moved by one toward the
            // requested width.
            SetStepWidth( width, start, stop, ref step, false );
        }

        /// <summary>
        /// Sets the sweep step width.
        /// </summary>
        protected static void FixStepWidth(
            DM.IQualifiedDouble width,
            DM.IQualifiedDouble start,
            DM.IQualifiedDouble stop,
            ref int step
        )
        {
            // This always takes the count computed from the width, with no adjustment by one.
            SetStepWidth( width, start, stop, ref step, true );
        }

        /// <summary>
        /// This sets step from a requested width. A null or zero width, or equal start and stop,
        /// gives a single point.
        /// </summary>
        private static void SetStepWidth(
            DM.IQualifiedDouble width,
            DM.IQualifiedDouble start,
            DM.IQualifiedDouble stop,
            ref int step,
            bool stable
        )
        {
            if ( null == width || 0.0 == width.Value || start.Value == stop.Value ) {
                step = 1;
                return;
            }

            double range = stop.Value - start.Value;

            // This is the width at the existing count, or 0 when the count is 1 or less.
            DM.QualifiedDouble current = new DM.QualifiedDouble(
                1 < step ? range / ( step - 1 ) : 0.0,
                int.MaxValue,
                Math.Max( start.Resolution, stop.Resolution ),
                new DM.ValidValidityQualifier()
            );

            // The points needed are |range / width| rounded, plus one. Range 1 and width 0.1 give
            // 11. Math.Round rounds halves to even, so 2.5 becomes 2.
            int candidateStep = (int)Math.Round( Math.Abs( range / width.Value ) ) + 1;

            // A count that differs from the current one is taken directly, and so is any count in
            // stable mode.
            if ( step != candidateStep || stable ) {
                step = candidateStep;
                return;
            }

            DM.QualifiedDouble candidate = (DM.QualifiedDouble)
                current.Clone();

            candidate.Value = width.Value;

            // The requested width maps to the present count, so it is compared with the present
            // width. A smaller width adds a point and a larger one removes a point, never going
            // below 1. Range 1 at 11 points is 0.1 wide; asking for 0.098 rounds back to 11, so
            // the count becomes 12.
            if ( Math.Abs( candidate.Value ) <
                Math.Abs( ( (DM.QualifiedDoubleBase)current ).Value ) ) {
                step = ++candidateStep;
            }
            else if ( Math.Abs( candidate.Value ) >
                Math.Abs( ( (DM.QualifiedDoubleBase)current ).Value ) ) {
                step = 1 < candidateStep ? --candidateStep : 1;
            }
            else {
                step = candidateStep;
            }
        }
    }
}
