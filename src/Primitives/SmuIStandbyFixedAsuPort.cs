/*
 * Sets up one AsHrSmu channel as a current-source standby bias. It holds a SmuIStepBiasIntrinsic
 * that both real constructors check with Inspect before the port can be used. The ChannelUnitPort
 * overrides turn that intrinsic into controller commands. DampChannel and IdleChannel queue them
 * with Enqueue, StabilizeChannel sends them with Write, and InactivateChannel sends nothing.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [System.Xml.Serialization.XmlRootAttribute("SmuIStandbyFixedAsuPort", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SmuIStandbyFixedAsuPort : ChannelUnitPort
    {
        private SmuIStepBiasIntrinsic intrinsic;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; here the intrinsic is bound to a
        /// VirtualSmu rather than a real unit.
        /// </summary>
        public SmuIStandbyFixedAsuPort()
        {
            intrinsic = new SmuIStepBiasIntrinsic();
        }

        public SmuIStandbyFixedAsuPort(AsHrSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : base(Verify.NotNull(unit).Channel)
        {
            intrinsic = new SmuIStepBiasIntrinsic(unit);
            intrinsic.Source = Verify.NotNull(source);
            intrinsic.Compliance = Verify.NotNull(compliance);

            // Inspect settles source and compliance to their ranges and checks them and their
            // power, so a bad pair throws before the port exists.
            intrinsic.Inspect();
        }

        public SmuIStandbyFixedAsuPort(AsHrSmu unit, SmuIStepBiasIntrinsic intrinsic)
            : base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);

            // The supplied intrinsic must belong to this same unit, or ArgumentException is
            // thrown, because the command channel comes from the intrinsic's Smu.
            if (!unit.Equals(intrinsic.Smu))
                throw new ArgumentException();

            // The port keeps its own clone, whose Di is cloned too, so Inspect and later FixDi
            // calls change only the port's copy.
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
            cuio.Enqueue(new Fl(Switch.Off, channel));

            cuio.Enqueue(intrinsic.ToCommand());
        }

        protected override bool PredicateZeroBias()
        {
            return false;
        }
    }
}
