using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;
using Xunit.Abstractions;

namespace LormeTix.Tests
{
    public class AdcAndWaitTimeTests
    {
        readonly ITestOutputHelper output;
        public AdcAndWaitTimeTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Explore()
        {
            var rig = new Rig();
            var ctx = rig.Context;
            var d = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(ctx);
            foreach (var x in d) ports.Add(x);
            ports.SetUp();
            var adc = new AdcSetup(ctx);
            adc.HsAdc.Effective = HsAdcSetup.SetupSwitch.Manual;
            adc.HsAdc.Manual.CoeffValue = 5;
            adc.HrAdc.Effective = HrAdcSetup.SetupSwitch.Plc;
            adc.HrAdc.Plc.CoeffValue = 3;
            adc.HrAdc.AutoZeroSwitch = Switch.Off;
            adc.SetUp();
            var wait = new WaitTimeSetup(ctx);
            wait.SourceCoeff = new QualifiedDouble(2);
            wait.SourceOffset = new QualifiedDouble(0.01);
            wait.MonitorCoeff = new QualifiedDouble(0.5);
            wait.SetUp();
            output.WriteLine("hs " + ctx.HsAdcSetting?.ToCommandString() + " hr " + ctx.HrAdcSetting?.ToCommandString());

            var bias = new MultiChannelBiasSetup(ctx);
            foreach (var x in d) { var b = (SmuIvBiasSetup)bias.Sequence.Add(x); b.Effective = SmuIvBiasSetup.SetupSwitch.VBias; b.VBias.Source = new QualifiedDouble(1.5); b.VBias.Compliance = new QualifiedDouble(0.1); }
            var monitor = new IvSweepMonitorSetup(ctx);
            var source = new IvSweepSourceSetup(ctx, d[0], SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(1);
            source.Primary.VSweep.Stop = new QualifiedDouble(2);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            foreach (var x in d) monitor.Sequence.Add(x);
            ((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor.AdcType = AdcType.HrAdc;
            ((SmuIvMonitorSetup)monitor.Sequence[1]).IMonitor.AdcType = AdcType.HsAdc;
            rig.Configuration.GetSmus()[2].SetIOffsetInfo(new SmuIOffsetInfo { IntegPlcCount = 5 });
            output.WriteLine("types " + string.Join(",", rig.Configuration.GetSmus().Select(s => s.Traits.GetAdcTypes().Count)));
            ((SmuIvMonitorSetup)monitor.Sequence[2]).IMonitor.AdcType = AdcType.HrAdc;
            var sel = new DatumDescriptorSet();
            foreach (var x in d) sel.Add(new DatumDescriptor(x.IName));
            var reader = monitor.SelectData(sel);
            bias.SetUp(); source.SetUp(); new IvSweepTimingSetup(ctx).SetUp();
            monitor.SetUp();
            new InternalTrigger(ctx).Trigger();
            var buf = new IQualifiedDouble[3];
            for (int k = 0; k < 2; k++) { reader.Read(1000, buf, 0); output.WriteLine(string.Join(" | ", buf.Select(q => q.Value + " " + q.Validity))); }
            foreach (var l in rig.Mainframe.Log.Skip(20)) output.WriteLine(l);
        }
    }
}
