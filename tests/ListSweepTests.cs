using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    public class ListSweepTests
    {
        private sealed class Out { public void WriteLine(string f, params object[] a) { System.IO.File.AppendAllText("/tmp/lx/jobD/out.txt", string.Format(f, a) + "\n"); } }
        private readonly Out output = new Out();

        private static QualifiedDoubleTable T(params double[] v) { return new QualifiedDoubleTable(v, new QualifiedDouble(0)); }

        [Fact]
        public void Explore()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A", "E5281B");
            var smus = rig.Configuration.Map;
            var d = new[] { smus.GetSmuDescriptor(0), smus.GetSmuDescriptor(1), smus.GetSmuDescriptor(2), smus.GetSmuDescriptor(3) };
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var source = new IvListSweepSourceSetup(rig.Context, d[3]);
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvListSweepSetup.SetupSwitch.VSweep;
            a.Sweep.Sources = T(0, 0.5, 1.5); a.Sweep.Compliance = new QualifiedDouble(0.01);
            var b = source.Primary.Sequence.Add(d[1]);
            b.Effective = SmuIvListSweepSetup.SetupSwitch.ISweep;
            b.Sweep.Sources = T(1e-4, 2e-4, 3e-4); b.Sweep.Compliance = new QualifiedDouble(2);
            var c = source.Primary.Sequence.Add(d[2]);
            c.Effective = SmuIvListSweepSetup.SetupSwitch.VSweep;
            c.Sweep.Sources = T(-1, 1, 2); c.Sweep.Compliance = new QualifiedDouble(0.01);
            source.Secondary.Effective = SecondaryIvListSweepSetup.SetupSwitch.VSweep;
            source.Secondary.Sweep.Enabled = true;
            source.Secondary.Sweep.Sources = T(1, 2);
            source.IndexName = "Idx";
            var timing = new IvListSweepTimingSetup(rig.Context);
            timing.HoldTime = new QualifiedDouble(0.1);
            timing.DelayTime = T(0.01, 0.02, 0.03);
            var monitor = new IvListSweepMonitorSetup(rig.Context);
            foreach (var x in d.Take(3)) monitor.Sequence.Add(x);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            foreach (DatumDescriptor x in data) output.WriteLine("datum {0} {1}..{2}", x.Name, x.Range?.MinValue?.Value, x.Range?.MaxValue?.Value);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            source.SetUp();
            timing.SetUp();
            monitor.SetUp();
            output.WriteLine(string.Join(" ", Enumerable.Range(0, forced.DatumDscrs.Count).Select(k => forced.DatumDscrs[k].Name)) + " | " + string.Join(" ", Enumerable.Range(0, measured.DatumDscrs.Count).Select(k => measured.DatumDscrs[k].Name)));
            var v = new IQualifiedDouble[forced.DatumDscrs.Count];
            var m = new IQualifiedDouble[measured.DatumDscrs.Count];
            for (int s2 = 0; s2 < source.Secondary.Sweep.Count; s2++)
            {
                source.Secondary.Sweep.Step(s2);
                for (int i = 0; i < source.Primary.Count; i++)
                {
                    rig.Cuio.Enqueue(source.Primary.Step(i));
                    rig.Cuio.Enqueue(timing.Step(i));
                    new InternalTrigger(rig.Context).Trigger();
                    if (forced.Read(1000, v, 0) > 0 && measured.Read(1000, m, 0) > 0)
                        output.WriteLine(string.Join(" ", v.Select(x => x.Value.ToString("G4"))) + " | " + string.Join(" ", m.Select(x => x.Value.ToString("G4"))));
                }
            }
            foreach (var l in rig.Mainframe.Log.SkipWhile(l => !l.StartsWith("WM"))) output.WriteLine("  " + l);
        }

        [Fact]
        public void ExplorePulsed()
        {
            var rig = new Rig();
            var smus = rig.Configuration.Map;
            var d = new[] { smus.GetSmuDescriptor(0), smus.GetSmuDescriptor(1), smus.GetSmuDescriptor(2) };
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var source = new IvListSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            var b = source.Primary.Sequence.Add(d[1]);
            b.Effective = SmuIvListSweepSetup.SetupSwitch.ISweep;
            b.Sweep.Sources = T(1e-4, 2e-4, 3e-4); b.Sweep.Compliance = new QualifiedDouble(2);
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvListSweepSetup.SetupSwitch.VSweep;
            a.Sweep.PulseSourced = true;
            a.Sweep.Sources = T(1, 2, 3); a.Sweep.Compliance = new QualifiedDouble(0.01);
            var pulse = new MultiChannelIvPulseSetup(rig.Context);
            var pc = pulse.Sequence.Add(d[0]);
            pc.Effective = SmuIvPulseChannelSetup.SetupSwitch.VPulse;
            output.WriteLine("assoc {0}", a.VSweep.Associate(pc.VPulse));
            pc.VPulse.PulseBase = new QualifiedDouble(0.5);
            pulse.Period = new QualifiedDouble(0.02);
            pulse.MeasurementDelayTime = new QualifiedDouble(0.005);
            var timing = new IvListSweepTimingSetup(rig.Context);
            timing.Pulsed = true;
            timing.Associate(pulse);
            timing.HoldTime = new QualifiedDouble(0.1);
            timing.DelayTime = T(0.01, 0.02, 0.03);
            source.Inspect();
            source.SetUp();
            timing.SetUp();
            for (int i = 0; i < source.Primary.Count; i++)
            {
                try { foreach (var c in source.Primary.Step(i)) output.WriteLine("step {0}: {1}", i, c.ToCommandString()); } catch (Exception e) { output.WriteLine("step {0}: {1}", i, e.GetType().Name + " " + e.Message); }
                try { output.WriteLine("timing {0}: {1}", i, timing.Step(i).ToCommandString()); } catch (Exception e) { output.WriteLine("timing {0}: {1}", i, e.GetType().Name + " " + e.Message); }
            }
            foreach (var l in rig.Mainframe.Log.SkipWhile(l => !l.StartsWith("WM"))) output.WriteLine("  " + l);
        }
    }
}
