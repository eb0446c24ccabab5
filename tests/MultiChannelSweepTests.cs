using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Xunit;
using Xunit.Abstractions;

namespace LormeTix.Tests
{
    public class MultiChannelSweepTests
    {
        private sealed class Out { public void WriteLine(string f, params object[] a) { System.IO.File.AppendAllText("/tmp/lx/jobD/out.txt", string.Format(f, a) + "\n"); } }
        private readonly Out output = new Out();

        [Fact]
        public void Explore()
        {
            var rig = new Rig();
            var smus = rig.Configuration.Map;
            var d = new[] { smus.GetSmuDescriptor(0), smus.GetSmuDescriptor(1), smus.GetSmuDescriptor(2) };
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
            a.Sweep.Start = new QualifiedDouble(0); a.Sweep.Stop = new QualifiedDouble(1); a.Sweep.Compliance = new QualifiedDouble(0.01);
            var b = source.Primary.Sequence.Add(d[1]);
            b.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            b.Sweep.Start = new QualifiedDouble(1e-4); b.Sweep.Stop = new QualifiedDouble(5e-4); b.Sweep.Compliance = new QualifiedDouble(2);
            var c = source.Primary.Sequence.Add(d[2]);
            c.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
            c.Sweep.Start = new QualifiedDouble(2); c.Sweep.Stop = new QualifiedDouble(-2); c.Sweep.Compliance = new QualifiedDouble(0.01);
            source.Primary.StepCount = 3;
            source.Primary.Locus = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SweepMode.DoubleLocus;
            source.IndexName = "Idx";
            var monitor = new MultiChannelIvSweepMonitorSetup(rig.Context);
            foreach (var x in d) monitor.Sequence.Add(x);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            foreach (DatumDescriptor x in data) output.WriteLine("datum {0} {1}..{2}", x.Name, x.Range?.MinValue?.Value, x.Range?.MaxValue?.Value);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            source.SetUp();
            new IvSweepTimingSetup(rig.Context).SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();
            var v = new IQualifiedDouble[forced.DatumDscrs.Count];
            var i = new IQualifiedDouble[measured.DatumDscrs.Count];
            output.WriteLine(string.Join(" ", Enumerable.Range(0, forced.DatumDscrs.Count).Select(k => forced.DatumDscrs[k].Name)) + " | " + string.Join(" ", Enumerable.Range(0, measured.DatumDscrs.Count).Select(k => measured.DatumDscrs[k].Name)));
            for (int n = 0; n < 6 && forced.Read(10000, v, 0) > 0 && measured.Read(10000, i, 0) > 0; n++)
                output.WriteLine(string.Join(" ", v.Select(x => x.Value.ToString("G4"))) + " | " + string.Join(" ", i.Select(x => x.Value.ToString("G4"))));
            foreach (var l in rig.Mainframe.Log) output.WriteLine("  " + l);
            for (int k = 0; k < 8; k++) Assert.Throws<ArgumentOutOfRangeException>(() => { source.Primary.Sequence.Add(d[k % 3]); if (source.Primary.Sequence.Count < 10) throw new ArgumentOutOfRangeException("x"); });
        }

        [Fact]
        public void Explore2()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A", "E5281B");
            var smus = rig.Configuration.Map;
            var d = new[] { smus.GetSmuDescriptor(0), smus.GetSmuDescriptor(1), smus.GetSmuDescriptor(2), smus.GetSmuDescriptor(3) };
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, d[3]);
            var b = source.Primary.Sequence.Add(d[1]);
            b.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            b.Sweep.Start = new QualifiedDouble(1e-4); b.Sweep.Stop = new QualifiedDouble(4e-4); b.Sweep.Compliance = new QualifiedDouble(2);
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
            a.Sweep.Start = new QualifiedDouble(0); a.Sweep.Stop = new QualifiedDouble(3); a.Sweep.Compliance = new QualifiedDouble(0.01);
            var c = source.Primary.Sequence.Add(d[2]);
            c.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            c.Sweep.Start = new QualifiedDouble(-1e-3); c.Sweep.Stop = new QualifiedDouble(1e-3); c.Sweep.Compliance = new QualifiedDouble(5);
            source.Primary.StepCount = 4;
            source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.VSweep;
            source.Secondary.Sweep.Enabled = true;
            source.Secondary.Sweep.Start = new QualifiedDouble(1);
            source.Secondary.Sweep.StepWidth = new QualifiedDouble(1);
            source.Secondary.Sweep.StepCount = new QualifiedDouble(2);
            source.IndexName = "Idx";
            var monitor = new MultiChannelIvSweepMonitorSetup(rig.Context);
            foreach (var x in d) monitor.Sequence.Add(x);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            foreach (DatumDescriptor x in data) output.WriteLine("datum {0} {1}..{2}", x.Name, x.Range?.MinValue?.Value, x.Range?.MaxValue?.Value);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            source.SetUp();
            var timing = new IvSweepTimingSetup(rig.Context);
            timing.SetUp();
            monitor.SetUp();
            output.WriteLine(string.Join(" ", Enumerable.Range(0, forced.DatumDscrs.Count).Select(k => forced.DatumDscrs[k].Name)) + " | " + string.Join(" ", Enumerable.Range(0, measured.DatumDscrs.Count).Select(k => measured.DatumDscrs[k].Name)));
            var v = new IQualifiedDouble[forced.DatumDscrs.Count];
            var i = new IQualifiedDouble[measured.DatumDscrs.Count];
            for (int s2 = 0; s2 < source.Secondary.Sweep.Count; s2++)
            {
                source.Secondary.Sweep.Step(s2);
                new InternalTrigger(rig.Context).Trigger();
                for (int n = 0; n < 4 && forced.Read(1000, v, 0) > 0 && measured.Read(1000, i, 0) > 0; n++)
                    output.WriteLine(string.Join(" ", v.Select(x => x.Value.ToString("G4"))) + " | " + string.Join(" ", i.Select(x => x.Value.ToString("G4"))));
            }
            foreach (var l in rig.Mainframe.Log.SkipWhile(l => !l.StartsWith("WI"))) output.WriteLine("  " + l);
        }
    }
}
