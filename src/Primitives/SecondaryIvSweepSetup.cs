/*
 * Holds a current sweep and a voltage sweep for one SMU and lets the effective switch choose which
 * one Sweep, Inspect, ConfineSourceRange and SetUp forward to. Disable and Preset act on both, and
 * forwarded calls do nothing when the chosen sweep is disabled. Unlike the list variant, this
 * class is XML-persistent. The parameterless constructor lets XmlSerializer create an instance,
 * and Effective, ISweepIO and VSweepIO carry the saved state. Clone copies both sub-setups and the
 * switch.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using XmlSerializer = System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlSerializer.XmlRootAttribute("SecondaryIvSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SecondaryIvSweepSetup : Setup, ISecondaryIvSweepSetup
    {
        /// <summary>
        /// Gives this nested enum its own XML namespace, so its XML type differs from other types
        /// named SetupSwitch.
        /// </summary>
        [XmlSerializer.XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.SecondaryIvSweepSetup")]
        public enum SetupSwitch
        {
            ISweep,
            VSweep,
        }
        private SmuSecondaryISweepSetup iSweep;
        private SmuSecondaryVSweepSetup vSweep;
        private SetupSwitch
            effective;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. This one chains to the main
        /// constructor with a NullSetupContext and a descriptor from SmuDescriptor.CreateVirtual().
        /// </summary>
        public SecondaryIvSweepSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SecondaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            Throw.ForNull(smuDscr);
            this.iSweep = new SmuSecondaryISweepSetup(context, smuDscr);
            this.vSweep = new SmuSecondaryVSweepSetup(context, smuDscr);
            this.effective = SetupSwitch.ISweep;
        }

        protected SecondaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuSecondaryISweepSetup iSweep, SmuSecondaryVSweepSetup vSweep)
            : base(context)
        {
            // Rejects null for all three arguments before either sub-setup is touched.
            Throw.ForNullArgs(smuDscr, iSweep, vSweep);

            (this.iSweep = iSweep).Preset(context);
            this.iSweep.SmuDscr = smuDscr;
            (this.vSweep = vSweep).Preset(context);
            this.vSweep.SmuDscr = smuDscr;
            this.effective = SetupSwitch.ISweep;
        }

        protected SecondaryIvSweepSetup(SecondaryIvSweepSetup x)
            : base(x)
        {
            // Cloning both sub-setups keeps the copy independent, so reference checks in
            // SetEffectiveSweep never match the source's sweeps.
            this.iSweep = (SmuSecondaryISweepSetup)x.iSweep.Clone();
            this.vSweep = (SmuSecondaryVSweepSetup)x.vSweep.Clone();
            this.effective = x.effective;
        }

        [XmlSerializer.XmlIgnore()]
        ISmuSecondarySweepSetup ISecondaryIvSweepSetup.Sweep
        {
            get { return this.Sweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondarySweepSetup Sweep
        {
            get { return GetEffectiveSweep(); }
            set { SetEffectiveSweep(value); }
        }


        /// <summary>
        /// Not XmlIgnore, so the chosen sweep is saved and restored with the XML. A value outside
        /// the enum makes GetEffectiveSweep throw.
        /// </summary>
        public SetupSwitch Effective
        {
            get { return this.effective; }
            set { this.effective = value; }
        }

        [XmlSerializer.XmlIgnore()]
        ISmuSecondaryISweepSetup ISecondaryIvSweepSetup.ISweep
        {
            get { return this.ISweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondaryISweepSetup ISweep
        {
            get { return iSweep; }
        }


        /// <summary>
        /// Serialized form of iSweep. The setter passes the value through Verify.NotNull and stores
        /// a clone, so the caller's object is not shared. It neither presets the new setup nor sets
        /// its SmuDscr. A reference obtained earlier from ISweep or Sweep no longer passes
        /// SetEffectiveSweep's identity check.
        /// </summary>
        public virtual SmuSecondaryISweepSetup ISweepIO
        {
            get { return this.iSweep; }
            set { this.iSweep = (SmuSecondaryISweepSetup)Verify.NotNull(value).Clone(); }
        }


        [XmlSerializer.XmlIgnore()]
        ISmuSecondaryVSweepSetup ISecondaryIvSweepSetup.VSweep
        {
            get { return this.VSweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondaryVSweepSetup VSweep
        {
            get { return vSweep; }
        }


        /// <summary>
        /// Same as ISweepIO but for the voltage sweep, with the same cloning and the same effect on
        /// earlier references.
        /// </summary>
        public virtual SmuSecondaryVSweepSetup VSweepIO
        {
            get { return this.vSweep; }
            set { this.vSweep = (SmuSecondaryVSweepSetup)Verify.NotNull(value).Clone(); }
        }


        // Implementation of Setup
        public override object Clone()
        {
            return new SecondaryIvSweepSetup(this);
        }


        /// <summary>
        /// Turns off both sweeps regardless of the switch, after which the forwarded operations
        /// return early.
        /// </summary>
        public void Disable()
        {
            this.iSweep.Enabled = false;
            this.vSweep.Enabled = false;
        }


        public void Inspect()
        {
            SmuSecondarySweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            sec.Inspect();
        }


        public void ConfineSourceRange()
        {
            SmuSecondarySweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            sec.ConfineSourceRange();
        }



        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }


        /// <summary>
        /// Re-presets only the effective sweep with the current context right before its SetUp; a
        /// disabled sweep is neither preset nor set up.
        /// </summary>
        public override void SetUp()
        {
            SmuSecondarySweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            sec.Preset(this.Context);
            sec.SetUp();
        }


        // Utility method
        private void Preset()
        {
            this.iSweep.Preset(this.Context);
            this.vSweep.Preset(this.Context);
        }

        private SmuSecondarySweepSetup GetEffectiveSweep()
        {
            switch (effective)
            {
                case SetupSwitch.ISweep: return iSweep;
                case SetupSwitch.VSweep: return vSweep;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Matches by reference only, so just the instances currently held in iSweep or vSweep are
        /// accepted; anything else throws ArgumentException.
        /// </summary>
        private void SetEffectiveSweep(SmuSecondarySweepSetup x)
        {
            if ((object)x == (object)iSweep) { this.effective = SetupSwitch.ISweep; return; }
            if ((object)x == (object)vSweep) { this.effective = SetupSwitch.VSweep; return; }
            throw new ArgumentException();
        }
    }
}
