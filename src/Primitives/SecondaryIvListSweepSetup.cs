/*
 * Holds a current list sweep and a voltage list sweep for the same SMU and switches between them.
 * The effective field picks which one Sweep, Inspect, ConfineSourceRange and SetUp act on, while
 * Disable and Preset act on both. Each forwarded operation returns without doing anything when the
 * chosen sweep is disabled. New instances start with the current sweep chosen, and Clone copies
 * both sub-setups along with the switch.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using XmlSerializer = System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Every property declared in this class is marked XmlIgnore, so XmlSerializer writes none of
    /// them.
    /// </summary>
    [XmlSerializer.XmlRootAttribute("SecondaryIvListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class SecondaryIvListSweepSetup : Setup, ISecondaryIvListSweepSetup
    {
        public enum SetupSwitch
        {
            ISweep,
            VSweep,
        }
        private SmuSecondaryIListSweepSetup iSweep;
        private SmuSecondaryVListSweepSetup vSweep;
        /// <summary>
        /// Chooses between iSweep and vSweep. A value outside the two named members makes
        /// GetEffectiveSweep throw InvalidOperationException.
        /// </summary>
        private SetupSwitch
            effective;

        public SecondaryIvListSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            Throw.ForNull(smuDscr);
            this.iSweep = new SmuSecondaryIListSweepSetup(context, smuDscr);
            this.vSweep = new SmuSecondaryVListSweepSetup(context, smuDscr);
            this.effective = SetupSwitch.ISweep;
        }

        /// <summary>
        /// Uses the given sub-setups instead of creating them. Each is preset with the context
        /// first and only then bound to smuDscr.
        /// </summary>
        protected SecondaryIvListSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuSecondaryIListSweepSetup iSweep, SmuSecondaryVListSweepSetup vSweep)
            : base(context)
        {
            (this.iSweep = iSweep).Preset(context);
            this.iSweep.SmuDscr = smuDscr;
            (this.vSweep = vSweep).Preset(context);
            this.vSweep.SmuDscr = smuDscr;
            this.effective = SetupSwitch.ISweep;
        }

        protected SecondaryIvListSweepSetup(SecondaryIvListSweepSetup x)
            : base(x)
        {
            // Both sub-setups are cloned, so the copy and its source never share a sweep, and each
            // keeps its own identities for SetEffectiveSweep.
            this.iSweep = (SmuSecondaryIListSweepSetup)x.iSweep.Clone();
            this.vSweep = (SmuSecondaryVListSweepSetup)x.vSweep.Clone();
            this.effective = x.effective;
        }

        [XmlSerializer.XmlIgnore()]
        ISmuSecondaryListSweepSetup ISecondaryIvListSweepSetup.Sweep
        {
            get { return this.Sweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondaryListSweepSetup Sweep
        {
            get { return GetEffectiveSweep(); }
            // Accepts only the exact instances held in iSweep or vSweep. A clone or any other
            // object throws ArgumentException.
            set { SetEffectiveSweep(value); }
        }


        [XmlSerializer.XmlIgnore()]
        public SetupSwitch Effective
        {
            get { return this.effective; }
            set { this.effective = value; }
        }

        [XmlSerializer.XmlIgnore()]
        ISmuSecondaryIListSweepSetup ISecondaryIvListSweepSetup.ISweep
        {
            get { return this.ISweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondaryIListSweepSetup ISweep
        {
            get { return iSweep; }
        }


        [XmlSerializer.XmlIgnore()]
        ISmuSecondaryVListSweepSetup ISecondaryIvListSweepSetup.VSweep
        {
            get { return this.VSweep; }
        }


        [XmlSerializer.XmlIgnore()]
        public SmuSecondaryVListSweepSetup VSweep
        {
            get { return vSweep; }
        }


        // Implementation of Setup
        public override object Clone()
        {
            return new SecondaryIvListSweepSetup(this);
        }


        /// <summary>
        /// Turns off both sweeps whichever one is effective, so Inspect, ConfineSourceRange and
        /// SetUp then do nothing until a sweep is enabled again.
        /// </summary>
        public void Disable()
        {
            this.iSweep.Enabled = false;
            this.vSweep.Enabled = false;
        }


        public void Inspect()
        {
            SmuSecondaryListSweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            sec.Inspect();
        }


        public void ConfineSourceRange()
        {
            SmuSecondaryListSweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            sec.ConfineSourceRange();
        }



        /// <summary>
        /// The base is preset with the new context first; the helper then presets both sweeps using
        /// this.Context.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }


        public override void SetUp()
        {
            SmuSecondaryListSweepSetup sec = GetEffectiveSweep();
            if (!sec.Enabled) { return; }

            // Only the effective sweep is preset again with the current context just before its
            // SetUp; the other sweep is left untouched.
            sec.Preset(this.Context);
            sec.SetUp();
        }


        // Utility method
        private void Preset()
        {
            this.iSweep.Preset(this.Context);
            this.vSweep.Preset(this.Context);
        }

        private SmuSecondaryListSweepSetup GetEffectiveSweep()
        {
            switch (effective)
            {
                case SetupSwitch.ISweep: return iSweep;
                case SetupSwitch.VSweep: return vSweep;
                default: throw new InvalidOperationException();
            }
        }

        private void SetEffectiveSweep(SmuSecondaryListSweepSetup x)
        {
            // Casting to object forces a reference comparison even if == is overloaded for the
            // setup types.
            if ((object)x == (object)iSweep) { this.effective = SetupSwitch.ISweep; return; }
            if ((object)x == (object)vSweep) { this.effective = SetupSwitch.VSweep; return; }
            throw new ArgumentException();
        }
    }
}
