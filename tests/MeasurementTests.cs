using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;
using Xunit.Abstractions;

namespace LormeTix.Tests
{
    public class MeasurementTests
    {
        readonly ITestOutputHelper output;
        public MeasurementTests(ITestOutputHelper output) { this.output = output; }

        [Theory]
        [InlineData(ControlUnitIO.ResponseWaiting.Synchronous)]
        [InlineData(ControlUnitIO.ResponseWaiting.Asynchronous)]
        public void Explore(ControlUnitIO.ResponseWaiting w)
        {
            var rig = new Rig(w, 1000, "E5280B", "E5281B", "E5287A/E5288A");
            var ctx = rig.Context;
            var d = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(ctx);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();

            var bias = new MultiChannelBiasSetup(ctx);
            var b2 = (SmuIvBiasSetup)bias.Sequence.Add(d[1]);
            b2.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            b2.VBias.Source = new QualifiedDouble(2.0);
            b2.VBias.Compliance = new QualifiedDouble(0.1);
            var b3 = (SmuIvBiasSetup)bias.Sequence.Add(d[2]);
            b3.Effective = SmuIvBiasSetup.SetupSwitch.IBias;
            b3.IBias.Source = new QualifiedDouble(1e-3);
            b3.IBias.Compliance = new QualifiedDouble(10);

            var source = new IvSweepSourceSetup(ctx, d[0], SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(0);
            source.Primary.VSweep.Stop = new QualifiedDouble(3);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.002);
            var monitor = new IvSweepMonitorSetup(ctx);
            monitor.TimeStampName = "t";
            foreach (var x in d) monitor.Sequence.Add(x);
            ((SmuIvMonitorSetup)monitor.Sequence[2]).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
            var timing = new IvSweepTimingSetup(ctx);

            var data = new DatumDescriptorSet();
            source.CollectData(data);
            bias.CollectData(data);
            monitor.CollectTimeStampData(data);
            for (int i = 0; i < data.Count; i++) output.WriteLine("datum " + data[i].Name);
            var sel = new DatumDescriptorSet();
            sel.Add(new DatumDescriptor("t")); sel.Add(new DatumDescriptor(d[0].IName)); sel.Add(new DatumDescriptor(d[1].IName)); sel.Add(new DatumDescriptor(d[2].VName));
            var reader = monitor.SelectData(sel);
            bias.SetUp();
            source.SetUp();
            timing.SetUp();
            monitor.SetUp();
            new InternalTrigger(ctx).Trigger();
            foreach (var l in rig.Mainframe.Log) output.WriteLine(l);
            var buf = new IQualifiedDouble[reader.DatumDscrs.Count];
            int r = 0;
            for (int k = 0; k < 4 && (r = reader.Read(1000, buf, 0)) > 0; k++)
                output.WriteLine(string.Join(" | ", buf.Select(q => q.Value + " " + q.Validity)));
            output.WriteLine("end " + r);
        }

        [Fact]
        public void Explore2()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Asynchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A");
            var ctx = rig.Context;
            var d = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(ctx);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var source = new MultiChannelIvSweepSourceSetup(ctx, SmuDescriptor.CreateVirtual());
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
            a.Sweep.Start = new QualifiedDouble(0); a.Sweep.Stop = new QualifiedDouble(1); a.Sweep.Compliance = new QualifiedDouble(0.01);
            var b = source.Primary.Sequence.Add(d[2]);
            b.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            b.Sweep.Start = new QualifiedDouble(1e-4); b.Sweep.Stop = new QualifiedDouble(5e-4); b.Sweep.Compliance = new QualifiedDouble(2);
            source.Primary.StepCount = 3;
            var monitor = new MultiChannelIvSweepMonitorSetup(ctx);
            monitor.TimeStampName = "t";
            monitor.Sequence.Add(d[0]);
            monitor.Sequence.Add(d[2]);
            ((SmuIvMonitorSetup)monitor.Sequence[1]).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            monitor.CollectTimeStampData(data);
            source.Inspect();
            var measured = monitor.SelectData(data);
            source.SetUp();
            new IvSweepTimingSetup(ctx).SetUp();
            monitor.SetUp();
            new InternalTrigger(ctx).Trigger();
            var buf = new IQualifiedDouble[measured.DatumDscrs.Count];
            output.WriteLine(string.Join(" ", Enumerable.Range(0, buf.Length).Select(k => measured.DatumDscrs[k].Name)));
            for (int k = 0; k < 3 && measured.Read(1000, buf, 0) > 0; k++)
                output.WriteLine(string.Join(" | ", buf.Select(q => q.Value + " " + q.Validity)));
            foreach (var l in rig.Mainframe.Log.SkipWhile(l => !l.StartsWith("WV"))) output.WriteLine(l);
        }
    }
}