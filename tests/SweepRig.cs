// The setup the sweep tests share (StaircaseSweepTests, PulseTests): the Rig with its three SMUs' ports set up.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace LormeTix.Tests
{
    public abstract class SweepRig
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets a fresh simulated mainframe
        /// and log.
        /// </summary>
        protected readonly Rig rig = new Rig();
        protected readonly SmuDescriptor[] smu;

        protected SweepRig()
        {
            smu = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var d in smu) ports.Add(d);
            // Ports are set up here, before any test snapshots the log, so Sent never includes
            // their commands.
            ports.SetUp();
        }

        protected static QualifiedDouble Q(double value) { return new QualifiedDouble(value); }

        /// <summary>The commands the instrument receives while the action runs.</summary>
        protected List<string> Sent(Action action)
        {
            // Only the log entries added after this mark count.
            int from = rig.Mainframe.Log.Count;
            action();
            return rig.Mainframe.Log.Skip(from).ToList();
        }

        /// <summary>A primary sweep on smu[0]; the secondary sweep on the given SMU (null: a virtual one, none).</summary>
        protected IvSweepSourceSetup Source(PrimaryIvSweepSetup.SetupSwitch kind, double start, double stop, double width, double compliance,
            SmuDescriptor secondary = null)
        {
            // Without a given SMU, a virtual descriptor stands in, which means no secondary sweep.
            var source = new IvSweepSourceSetup(rig.Context, smu[0], secondary ?? SmuDescriptor.CreateVirtual());
            source.Primary.Effective = kind;
            var p = source.Primary.Sweep;
            // This writes to whichever sweep kind is effective.
            p.Start = Q(start); p.Stop = Q(stop); p.StepWidth = Q(width); p.Compliance = Q(compliance);
            return source;
        }
    }
}
