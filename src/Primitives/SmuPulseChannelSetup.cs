/*
 * Forms the abstract base for an SMU pulse channel setup. It holds the SMU descriptor, a lazily
 * resolved Smu, and the pulse delay and duration, while subclasses supply the pulse base. Preset
 * resolves the SMU from the descriptor. SetUp qualifies and checks delay and duration against the
 * SMU's pulse timing traits. SetUpForSingle checks only the duration and writes a Pt with zero
 * hold time to Context.Cuio. The IO properties are the serialized form and store raw values that
 * stay unchecked until a setup call.
 */
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Exception;
using Agilent.B1500.Instrumentation.Models.Spa.Exception.Utility;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuPulseChannelSetup", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public abstract class SmuPulseChannelSetup : Setup, ISmuPulseChannelSetup
    {
        public class Default
        {
            public static readonly double DelayTime;
            public static readonly double Duration;

            /// <summary>
            /// The defaults are read once from the virtual SMU's timing traits, so they do not
            /// depend on which SMU a setup targets.
            /// </summary>
            static Default() {
                DelayTime = SmuPulseTimingTraits.VirtualSmu.PulseDelay.DefaultValue;
                Duration = SmuPulseTimingTraits.VirtualSmu.Duration.DefaultValue;
            }
        }

        private SmuDescriptor smuDscr;
        /// <summary>
        /// Null means not yet resolved. GetSmu resolves the SMU on first use and caches it here.
        /// </summary>
        private Smu smu = null;

        private double delayTime;
        private double duration;

        [XmlIgnore]
        public abstract IQualifiedDouble[] PulseBases {
            get;
        }

        protected abstract IQualifiedDouble GetPulseBase();

        protected abstract void SetPulseBase(IQualifiedDouble value);

        public SmuPulseChannelSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
        }

        public SmuPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context) {
            this.smuDscr = Verify.NotNull(smuDscr);

            this.smu = null;

            this.delayTime = Default.DelayTime;
            this.duration = Default.Duration;
        }

        /// <summary>
        /// The descriptor is cloned and the Smu is left unresolved, so the copy resolves its own
        /// SMU instead of sharing the original's.
        /// </summary>
        protected SmuPulseChannelSetup(SmuPulseChannelSetup x) : base(x) {
            this.smuDscr = x.smuDscr.Clone();

            this.smu = null;

            this.delayTime = x.delayTime;
            this.duration = x.duration;
        }

        [XmlIgnore]
        ISmuDescriptor ISmuPulseChannelSetup.SmuDscr {
            get {
                return SmuDscr;
            }
        }

        public SmuDescriptor SmuDscr {
            get {
                return this.smuDscr;
            }
            set {
                // The setter rejects null, stores the descriptor and resolves the SMU at once,
                // which replaces any cached Smu.
                this.smu = SecureSmu(this.smuDscr = Verify.NotNull<SmuDescriptor>(value));
            }
        }

        [XmlIgnore]
        public virtual IQualifiedDouble DelayTime {
            get {
                return GetDelayTime();
            }
            set {
                SetDelayTime(value);
            }
        }

        /// <summary>
        /// This is the raw serialized delay. Unlike the DelayTime setter, it stores the value
        /// unverified.
        /// </summary>
        public double DelayTimeIO {
            get {
                return this.delayTime;
            }
            set {
                this.delayTime = value;
            }
        }

        [XmlIgnore]
        public IQualifiedDouble[] DelayTimes {
            get {
                return GetSmu().Traits.PulseTiming.PulseDelay.TypicalValues.ToArray();
            }
        }

        [XmlIgnore]
        public virtual IQualifiedDouble Duration {
            get {
                return GetDuration();
            }
            set {
                SetDuration(value);
            }
        }

        public double DurationIO {
            get {
                return this.duration;
            }
            set {
                this.duration = value;
            }
        }

        [XmlIgnore]
        public IQualifiedDouble[] Durations {
            get {
                return GetSmu().Traits.PulseTiming.Duration.TypicalValues.ToArray();
            }
        }

        [XmlIgnore]
        public virtual IQualifiedDouble PulseBase {
            get {
                return GetPulseBase();
            }
            set {
                SetPulseBase(value);
            }
        }

        public override void Preset(ISetupContext context) {
            base.Preset(context);
            Preset();
        }

        public override void SetUp() {
            Inspect();
        }

        public void SetUpForSingle() {
            // Only the duration is checked, because the Pt written here uses a zero hold time
            // rather than the delay.
            InspectForSingle();

            Pt pt = new Pt();
            pt.HoldTimeValue = 0.0;
            pt.DurationValue = this.duration;

            Context.Cuio.Write(pt);
        }

        protected Smu GetSmu() {
            if (this.smu!=null) {
                return this.smu;
            } else {
                return this.smu = SecureSmu(smuDscr);
            }
        }

        public Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IChannelUnit ChannelUnit {
            get {
                return GetSmu();
            }
        }
        
        private void Inspect() {
            // Each field is overwritten with its qualified form before verification, so
            // DelayTimeIO and DurationIO then return qualified values. A failing check throws
            // after the field has already changed.
            VerifyDelayTime(this.delayTime = GetDelayTime().Value);
            VerifyDuration(this.duration = GetDuration().Value);
        }

        private void InspectForSingle() {
            VerifyDuration(this.duration = GetDuration().Value);
        }
        
        private void Preset() {
            this.smu = SecureSmu(smuDscr);
        }

        private IQualifiedDouble GetDelayTime() {
            return GetSmu().Traits.PulseTiming.QualifyPulseDelay(this.delayTime);
        }

        private void SetDelayTime(IQualifiedDouble value) {
            // A null value becomes NaN, which VerifyDelayTime replaces with the SMU's default
            // delay.
            this.delayTime = VerifyDelayTime((value==null)?double.NaN:value.Value);
        }

        /// <summary>
        /// Returns the qualified delay, not the raw input, and NaN stands for the default. A value
        /// outside [MinValue, MaxValue] throws. If the SMU allows only one delay (MinValue equals
        /// MaxValue, for example both 0), any other value is reported as not supported. Otherwise
        /// it is reported as out of range, with the bounds.
        /// </summary>
        private double VerifyDelayTime(double value) {
            SmuPulseTimingTraits smuPulse = GetSmu().Traits.PulseTiming;
            SmuPulseTimingTraits.PulseDelayTraits pulseDelay = smuPulse.PulseDelay;
            double qualifiedDelay = smuPulse.QualifyPulseDelay(double.IsNaN(value)?pulseDelay.DefaultValue:value).Value;

            if ((qualifiedDelay<pulseDelay.MinValue)||(pulseDelay.MaxValue<qualifiedDelay)) {
                if (pulseDelay.MinValue == pulseDelay.MaxValue) {
                    throw new SmuPulseDelayTimeNotSupportedException(GetSmu().Traits.Qualifier.Name);
                } else {
                    throw new SmuPulseDelayTimeOutOfRangeException(GetSmu().Traits.Qualifier.Name, pulseDelay.MinValue, pulseDelay.MaxValue);
                }
            }

            return qualifiedDelay;
        }

        private IQualifiedDouble GetDuration() {
            return GetSmu().Traits.PulseTiming.QualifyDuration(this.duration);
        }

        private void SetDuration(IQualifiedDouble value) {
            this.duration = VerifyDuration((value==null)?double.NaN:value.Value);
        }

        /// <summary>
        /// NaN stands for the default duration. The bounds are placed into clones of the qualified
        /// duration before the comparison. A duration below MinValue or above MaxValue throws, and
        /// otherwise the qualified value is returned.
        /// </summary>
        private double VerifyDuration(double value) {
            SmuPulseTimingTraits smuPulse = GetSmu().Traits.PulseTiming;
            SmuPulseTimingTraits.DurationTraits duration = smuPulse.Duration;
            IQualifiedDouble d = smuPulse.QualifyDuration(double.IsNaN(value)?duration.DefaultValue:value);
            IQualifiedDouble d_min = (IQualifiedDouble)d.Clone();
            d_min.Value = duration.MinValue;
            IQualifiedDouble d_max = (IQualifiedDouble)d.Clone();
            d_max.Value = duration.MaxValue;

            if ((d.Value<d_min.Value)||(d_max.Value<d.Value)) {
                throw new SmuPulseWidthOutOfRangeException(duration.MinValue, duration.MaxValue);
            }

            return d.Value;
        }
    }
}
