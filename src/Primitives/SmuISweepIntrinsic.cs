/*
 * Holds the shared state and wiring for a sweep on a primary SMU that runs with a synchronized
 * secondary SMU. Concrete subclasses supply every setting through the abstract hooks, and the
 * public properties and explicit interface members only forward to them. Only the sync offset and
 * ratio are stored and adjusted in this class. The sync getters and the offset and ratio accessors
 * call SetSyncDomain around their work, so the sync domain is recomputed from the current offset
 * and ratio before values are read and again after they change.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Only OffsetIO and RatioIO lack XmlIgnore, so they are the only public read/write properties
    /// of this class that XmlSerializer writes; every other setting lives behind the subclass
    /// hooks.
    /// </summary>
    [XmlRoot("SmuISweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public abstract class SmuISweepIntrinsic : SetupIntrinsic, ISmuPrimISweepIntrinsic, ISmuSyncISweepIntrinsic
    {
        /// <summary>
        /// Fixed resolution for the ratio, passed to CreateQualifiedDouble by both GetSyncRatio and
        /// SetSyncRatio. The offset instead takes its resolution from the minimum sync source
        /// range.
        /// </summary>
        protected const double ratioResolution = 0.001;
        /// <summary>
        /// Required from construction on, and the setter passes new values through Verify.NotNull.
        /// </summary>
        private Smu primSmu;
        /// <summary>
        /// A null sync SMU is replaced by a VirtualSmu in the constructor, so SyncTraits can
        /// dereference this field without a null check.
        /// </summary>
        private Smu syncSmu;
        /// <summary>
        /// Sync offset, read and written by the sync offset accessors, which store it back after
        /// each quantization so the field matches what was last returned.
        /// </summary>
        protected double offset;
        /// <summary>
        /// Sync ratio, quantized to ratioResolution whenever it passes through the sync ratio
        /// accessors.
        /// </summary>
        protected double ratio;

        public abstract SmuISweepIntrinsic Inspect();

        public abstract ICommand[] ToCommands();

        protected abstract SweepMode GetMode();

        protected abstract IDescriptor GetLocus();
        protected abstract void SetLocus(IDescriptor value);

        protected abstract Series GetScale();
        protected abstract void SetScale(Series value);
        protected abstract SeriesSet GetScales();

        protected abstract int GetStep();
        protected abstract void SetStep(int value);

        protected abstract SmuIsRanging GetPrimRanging();
        protected abstract void SetPrimRanging(SmuIsRanging value);
        protected abstract SmuIsRangingSet GetPrimRangings();
        protected abstract ISmuIsRangePredicate CreatePrimRangePredicate();

        protected abstract IQualifiedDouble GetPrimStart();
        protected abstract void SetPrimStart(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetPrimStop();
        protected abstract void SetPrimStop(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetPrimCompliance();
        protected abstract void SetPrimCompliance(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetPrimPowerCompliance();
        protected abstract void SetPrimPowerCompliance(IQualifiedDouble value);
        
        protected abstract SmuIsRanging GetSyncRanging();
        protected abstract void SetSyncRanging(SmuIsRanging value);
        protected abstract SmuIsRangingSet GetSyncRangings();
        protected abstract ISmuIsRangePredicate CreateSyncRangePredicate();

        protected abstract void SetSyncDomain();
        protected abstract SmuIsRange GetMinimumSyncSourceRange();

        protected abstract IQualifiedDouble GetSyncStart();

        protected abstract IQualifiedDouble GetSyncStop();

        protected abstract IQualifiedDouble GetSyncCompliance();
        protected abstract void SetSyncCompliance(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetSyncPowerCompliance();
        protected abstract void SetSyncPowerCompliance(IQualifiedDouble value);

        /// <summary>
        /// The "Value" getters back the non-clonable interface members, while the plain getters
        /// back the clonable ones.
        /// </summary>
        protected abstract SmuIsRanging GetPrimRangingValue();

        protected abstract double GetPrimStartValue();

        protected abstract double GetPrimStopValue();

        protected abstract double GetPrimComplianceValue();

        protected abstract double GetPrimPowerComplianceValue();

        protected abstract SmuIsRanging GetSyncRangingValue();

        protected abstract double GetSyncStartValue();

        protected abstract double GetSyncStopValue();

        protected abstract double GetSyncComplianceValue();

        protected abstract double GetSyncPowerComplianceValue();

        protected abstract SmuIBiasIntrinsic CreatePrimLeadBias();

        protected abstract SmuIBiasIntrinsic CreateSyncLeadBias();

        /// <summary>
        /// Throw.ForNull rejects a missing primary SMU, but a missing sync SMU is allowed and
        /// becomes a VirtualSmu. Offset and ratio start from Default, which is 0 and 1.
        /// </summary>
        protected SmuISweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base()
        {
            Throw.ForNull(primSmu);

            this.primSmu = primSmu;
            // The cast to object makes this a reference null test, so any == operator defined on
            // Smu is not used.
            this.syncSmu = ((object)syncSmu == null) ? new VirtualSmu() : syncSmu;
            this.offset = Default.Offset;
            this.ratio = Default.Ratio;
        }

        /// <summary>
        /// Copy constructor: the new instance keeps references to the same primary and sync Smu
        /// objects, and copies offset and ratio as plain values.
        /// </summary>
        protected SmuISweepIntrinsic(SmuISweepIntrinsic x)
            : base(x)
        {
            this.primSmu = x.primSmu;
            this.syncSmu = x.syncSmu;
            this.offset = x.offset;
            this.ratio = x.ratio;
        }

	    [XmlIgnore]
        public Smu PrimSmu
        {
            get { return primSmu; }

            set { primSmu = Verify.NotNull(value); }
        }
        
        [XmlIgnore]
        public Smu SyncSmu
        {
            get { return syncSmu; }

            set { syncSmu = Verify.NotNull(value); }
        }

	    [XmlIgnore]
        public virtual SmuTraits PrimTraits
        {
            get { return primSmu.Traits; }
        }
        
        [XmlIgnore]
        public virtual SmuTraits SyncTraits
        {
            get { return syncSmu.Traits; }
        }

        #region SmuISweepIntrinsic|Non-clonable
        
        /// <summary>
        /// Raw access to offset with no quantization and no SetSyncDomain call. A value set here is
        /// only snapped to the sync range resolution the next time the interface Offset is read or
        /// written.
        /// </summary>
        public double OffsetIO
        {
            get { return offset; }

            set { offset = value; }
        }
        
        /// <summary>
        /// Raw access to ratio, which likewise skips the ratioResolution quantization and the
        /// domain update.
        /// </summary>
        public double RatioIO
        {
            get { return ratio; }

            set { ratio = value; }
        }

        #endregion

        #region SmuISweepIntrinsic|Clonable

        [XmlIgnore]
        public SweepMode Mode
        {
            get { return GetMode(); }
        }

        [XmlIgnore]
        public IDescriptor Locus
        {
            get { return GetLocus(); }

            set { SetLocus(value); }
        }
        
        [XmlIgnore]
        public IDescriptorSet Loci
        {
            // Comes from SweepMode's static Loci rather than from this instance's mode, so every
            // instance reports the same set.
            get { return SweepMode.Loci; }
        }
        
        [XmlIgnore]
        public Series Scale
        {
            get { return GetScale(); }

            set { SetScale(value); }
        }
        
        [XmlIgnore]
        public SeriesSet Scales
        {
            get { return GetScales(); }
        }
        
        [XmlIgnore]
        public int Step
        {
            get { return GetStep(); }

            set { SetStep(value); }
        }

        [XmlIgnore]
        public int SampleCount
        {
            // Total sample count is the step count times the current mode's coefficient; for
            // example, the default 101 steps with a coefficient of 2 give 202.
            get { return GetStep() * GetMode().SampleCountCoeff; }
        }

        #endregion

        #region ISmuPrimISweepIntrinsic|Clonable

        [XmlIgnore]
        SmuIsRanging ISmuPrimISweepIntrinsic.Ranging
        {
            get { return GetPrimRanging(); }

            set { SetPrimRanging(value); }
        }

        [XmlIgnore]
        SmuIsRangingSet ISmuPrimISweepIntrinsic.Rangings
        {
            get { return GetPrimRangings(); }
        }
        
        [XmlIgnore]
        IQualifiedDouble ISmuPrimISweepIntrinsic.Start
        {
            get { return GetPrimStart(); }

            set { SetPrimStart(value); }
        }
        
        [XmlIgnore]
        IQualifiedDouble ISmuPrimISweepIntrinsic.Stop
        {
            get { return GetPrimStop(); }

            set { SetPrimStop(value); }
        }
        
        [XmlIgnore]
        IQualifiedDouble ISmuPrimISweepIntrinsic.Compliance
        {
            get { return GetPrimCompliance(); }

            set { SetPrimCompliance(value); }
        }

        [XmlIgnore]
        IQualifiedDouble ISmuPrimISweepIntrinsic.PowerCompliance
        {
            get { return GetPrimPowerCompliance(); }

            set { SetPrimPowerCompliance(value); }
        }

        #endregion

        #region ISmuSyncISweepIntrinsic|Clonable

        [XmlIgnore]
        SmuIsRanging ISmuSyncISweepIntrinsic.Ranging
        {
            get { return GetSyncRanging(); }

            set { SetSyncRanging(value); }
        }

        [XmlIgnore]
        SmuIsRangingSet ISmuSyncISweepIntrinsic.Rangings
        {
            get { return GetSyncRangings(); }
        }

        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.Offset
        {
            get { return GetSyncOffset(); }

            set { SetSyncOffset(value); }
        }
        
        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.Ratio
        {
            get { return GetSyncRatio(); }

            set { SetSyncRatio(value); }
        }

        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.Start
        {
            get
            {
                // The domain is recomputed first so the sync start reflects the latest offset and
                // ratio, including values set through OffsetIO or RatioIO.
                SetSyncDomain();
                return GetSyncStart();
            }
        }

        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.Stop
        {
            get
            {
                // Same ordering as Start: the sync stop depends on the current offset and ratio.
                SetSyncDomain();
                return GetSyncStop();
            }
        }
        
        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.Compliance
        {
            get { return GetSyncCompliance(); }

            set { SetSyncCompliance(value); }
        }

        [XmlIgnore]
        IQualifiedDouble ISmuSyncISweepIntrinsic.PowerCompliance
        {
            get { return GetSyncPowerCompliance(); }

            set { SetSyncPowerCompliance(value); }
        }

        #endregion
        
        #region ISmuPrimISweepIntrinsic|Non-clonable
         
        [XmlIgnore]
        SmuIsRanging ISmuPrimISweepIntrinsic.RangingValue
        {
            get { return GetPrimRangingValue(); }
        }

        [XmlIgnore]
        double ISmuPrimISweepIntrinsic.StartValue
        {
            get { return GetPrimStartValue(); }
        }

        [XmlIgnore]
        double ISmuPrimISweepIntrinsic.StopValue
        {
            get { return GetPrimStopValue(); }
        }
        
        [XmlIgnore]
        double ISmuPrimISweepIntrinsic.ComplianceValue
        {
            get { return GetPrimComplianceValue(); }
        }
        
        [XmlIgnore]
        double ISmuPrimISweepIntrinsic.PowerComplianceValue
        {
            get { return GetPrimPowerComplianceValue(); }
        }

        #endregion

        #region ISmuSyncISweepIntrinsic|Non-clonable

        #region Accessibility

        [XmlIgnore]
        SmuIsRanging ISmuSyncISweepIntrinsic.RangingValue
        {
            get { return GetSyncRangingValue(); }
        }

        [XmlIgnore]
        double ISmuSyncISweepIntrinsic.StartValue
        {
            get { return GetSyncStartValue(); }
        }

        [XmlIgnore]
        double ISmuSyncISweepIntrinsic.StopValue
        {
            get { return GetSyncStopValue(); }
        }

        [XmlIgnore]
        double ISmuSyncISweepIntrinsic.ComplianceValue
        {
            get { return GetSyncComplianceValue(); }
        }
        
        [XmlIgnore]
        double ISmuSyncISweepIntrinsic.PowerComplianceValue
        {
            get { return GetSyncPowerComplianceValue(); }
        }

        #endregion

        #endregion

        #region ISmuPrimISweepIntrinsic|Methods

        ISmuIsRangePredicate ISmuPrimISweepIntrinsic.CreateRangePredicate()
        {
            return CreatePrimRangePredicate();
        }
        
        SmuIBiasIntrinsic ISmuPrimISweepIntrinsic.CreateLeadBias()
        {
            return CreatePrimLeadBias();
        }
        
        #endregion

        #region ISmuSyncISweepIntrinsic|Methods

        ISmuIsRangePredicate ISmuSyncISweepIntrinsic.CreateRangePredicate()
        {
            return CreateSyncRangePredicate();
        }

        SmuIBiasIntrinsic ISmuSyncISweepIntrinsic.CreateLeadBias()
        {
            return CreateSyncLeadBias();
        }

        #endregion
        
        #region Synchronized qualified double
        
        /// <summary>
        /// Reading the offset also changes state. SetSyncDomain runs first so
        /// GetMinimumSyncSourceRange sees the current domain. The offset is then quantized to that
        /// range's resolution and written back. SetSyncDomain runs again because the stored offset
        /// may have moved.
        /// </summary>
        private IQualifiedDouble GetSyncOffset()
        {
            SetSyncDomain();
            IQualifiedDouble qd = CreateQualifiedDouble(offset, GetMinimumSyncSourceRange().Resolution);
            offset = qd.Value;
            SetSyncDomain();
            return qd;
        }

        private void SetSyncOffset(IQualifiedDouble value)
        {
            // A null value resets the offset to Default.Offset instead of failing.
            this.offset = ((object)value == null) ? Default.Offset : value.Value;
            SetSyncDomain();
            // The resolution used here comes from the domain just recomputed with the raw offset.
            // The second SetSyncDomain then brings the domain in line with the quantized offset.
            this.offset = CreateQualifiedDouble(offset, GetMinimumSyncSourceRange().Resolution).Value;
            SetSyncDomain();
        }
        
        /// <summary>
        /// The ratio's resolution is fixed, so no domain update is needed before quantizing. The
        /// update runs only afterwards, to reflect the stored, quantized ratio.
        /// </summary>
        private IQualifiedDouble GetSyncRatio()
        {
            IQualifiedDouble qd = CreateQualifiedDouble(ratio, ratioResolution);
            ratio = qd.Value;
            SetSyncDomain();
            return qd;
        }

        private void SetSyncRatio(IQualifiedDouble value)
        {
            // A null value falls back to Default.Ratio (1.0), which is quantized like any other
            // value; for example, 1.2345 becomes a multiple of 0.001 under CreateQualifiedDouble's
            // resolution.
            this.ratio = CreateQualifiedDouble((object)value == null ? Default.Ratio : value.Value, ratioResolution).Value;
            SetSyncDomain();
        }
        
        #endregion

        #region Default value representation
        
        /// <summary>
        /// Initial settings shared with subclasses. The constructor uses Offset and Ratio directly,
        /// and the sync setters fall back to them on null.
        /// </summary>
        public class Default
        {
            public const int Step = 101;
            
            public const double Start = 0.0;

            public const double Stop = 100.0E-6;
            
            public const double Offset = 0.0;

            public const double Ratio = 1.0;
            
            public const double Compliance = 1.0;

            public const double PowerCompliance = 0.0;

            /// <summary>
            /// Declared static readonly rather than const because SmuIsRanging.IsAuto is a member
            /// of a type, not a compile-time constant.
            /// </summary>
            public readonly static SmuIsRanging Ranging = SmuIsRanging.IsAuto;
        }


        #endregion
    }
}
