/*
 * Sets up a current-source standby bias on any of seven SMU kinds and turns it into controller
 * commands for each phase of the port. The typed public constructors limit which units are
 * accepted. They all forward to two private constructors that take the common Smu type. One builds
 * a new SmuIStepBiasIntrinsic from source and compliance values; the other copies a caller's
 * intrinsic after checking its unit. Either way the intrinsic passes Inspect before construction
 * ends.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [System.Xml.Serialization.XmlRootAttribute("SmuIStandbyPort", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIStandbyPort : ChannelUnitPort
    {
        private SmuIStepBiasIntrinsic intrinsic;

        /// <summary>
        /// Parameterless constructor for XmlSerializer; the intrinsic is tied to a VirtualSmu, not
        /// a real unit.
        /// </summary>
        public SmuIStandbyPort()
        {
            intrinsic = new SmuIStepBiasIntrinsic();
        }

        public SmuIStandbyPort(HrSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(MpSmu8A unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(MpSmu8B unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(MpSmu9A unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(HpSmu8A unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(HpSmu8B unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        public SmuIStandbyPort(HpSmu9A unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }


        private static readonly IQualifiedDouble zero =
            new FullScaleQualifiedDouble(0);


        /// <summary>
        /// The parameters come in a different order from the public overloads. With the same order,
        /// this(unit, source, compliance) in the HrSmu overload would bind back to that overload,
        /// since HrSmu matches better than Smu, and C# rejects a constructor that calls itself.
        /// </summary>
        private SmuIStandbyPort(IQualifiedDouble source, IQualifiedDouble compliance, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            intrinsic = new SmuIStepBiasIntrinsic(unit);
            intrinsic.Source = Verify.NotNull(source);
            intrinsic.Compliance = Verify.NotNull(compliance);

            // Inspect settles source and compliance to their ranges, verifies each and asserts the
            // power range, so an invalid pair throws here.
            intrinsic.Inspect();
        }

        public SmuIStandbyPort(HrSmu unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(MpSmu8A unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(MpSmu8B unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(MpSmu9A unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(HpSmu8A unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(HpSmu8B unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        public SmuIStandbyPort(HpSmu9A unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }


        private SmuIStandbyPort(SmuIStepBiasIntrinsic intrinsic, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);

            // An intrinsic bound to another unit is rejected with ArgumentException. The port's
            // channel comes from unit, while FixDi writes the intrinsic's own Smu channel into the
            // command.
            if (!unit.Equals(intrinsic.Smu))
                throw new ArgumentException();

            // The port keeps its own clone, whose Di is cloned as well, so the caller can go on
            // changing its intrinsic without affecting this port.
            this.intrinsic = (SmuIStepBiasIntrinsic)intrinsic.Clone();
            this.intrinsic.Inspect();
        }

        protected override void InactivateChannel(IControlUnitIO cuio)
        {
        }

        protected override void DampChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(channel));

            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            cuio.Write(new Cn(channel));

            cuio.Write(intrinsic.ToCommand());
        }

        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(channel));
            // Unlike SmuIStandbyFixedAsuPort, idling here also queues Ssr with Switch.Off before
            // Fl.
            cuio.Enqueue(new Ssr(channel, Switch.Off));
            cuio.Enqueue(new Fl(Switch.Off, channel));

            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override bool PredicateZeroBias()
        {
            return false;
        }

        private static SmuIStepBiasIntrinsic Zero(SmuIStepBiasIntrinsic intrinsic)
        {
            intrinsic.Source = zero;
            intrinsic.Compliance = zero;

            return intrinsic;
        }
    }
}
