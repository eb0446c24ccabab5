using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;
using Xunit.Abstractions;

namespace LormeTix.Tests
{
    public class OfflineTests
    {
        readonly ITestOutputHelper o;
        public OfflineTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            foreach (var f in new Func<NullControlUnitIO, UnitConfiguration>[] {
                c => UnitConfiguration.MockUpE5270B(c), c => UnitConfiguration.MockUpE5260A(c), c => UnitConfiguration.MockUpE5262A(c, "E5262A"),
                c => UnitConfiguration.MockUpE5263A(c, "E9999X") })
            {
                var cfg = f(new NullControlUnitIO());
                o.WriteLine("model {0} rom {1} smus {2}", cfg.MainFrame.Model, cfg.MainFrame.RomRevision, string.Join(" ", cfg.GetSmus().Select(s => s.Model + "@" + s.Channel.Number)));
            }
            var context = new NullSetupContext(UnitConfiguration.MockUpE5270B(new NullControlUnitIO()));
            var configuration = context.Configuration;
            SmuDescriptor a = configuration.Map.GetSmuDescriptor(0), b = configuration.Map.GetSmuDescriptor(1);
            var bias = new MultiChannelBiasSetup(context);
            var ba = (SmuIvBiasSetup)bias.Sequence.Add(a); ba.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            ba.VBias.Source = new QualifiedDouble(1.5); ba.VBias.Compliance = new QualifiedDouble(0.01);
            var bb = (SmuIvBiasSetup)bias.Sequence.Add(b);
            bb.IBias.Source = new QualifiedDouble(1e-3); bb.IBias.Compliance = new QualifiedDouble(2);
            var data = new DatumDescriptorSet();
            bias.CollectData(data);
            bias.Inspect();
            var forced = bias.SelectData(data);
            bias.SetUp();
            new InternalTrigger(context).Trigger();
            var v = new IQualifiedDouble[forced.DatumDscrs.Count];
            o.WriteLine("bias read {0}", forced.Read(1000, v, 0));
            o.WriteLine(string.Join(" ", v.Select(x => x?.Value.ToString())));
            Environment.SetEnvironmentVariable("EE_SMU_DUMMY_R", "1000");
            context = new NullSetupContext(UnitConfiguration.MockUpE5270B(new NullControlUnitIO()));
            Environment.SetEnvironmentVariable("EE_SMU_DUMMY_R", null);
            foreach (bool isweep in new[] { false, true })
            {
            var source = new IvSweepSourceSetup(context, a, SmuDescriptor.CreateVirtual());
            if (isweep) {
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.ISweep;
            source.Primary.ISweep.Start = new QualifiedDouble(1e-3);
            source.Primary.ISweep.Stop = new QualifiedDouble(4e-3);
            source.Primary.ISweep.StepWidth = new QualifiedDouble(1e-3);
            source.Primary.ISweep.Compliance = new QualifiedDouble(10);
            } else {
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(1);
            source.Primary.VSweep.Stop = new QualifiedDouble(4);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            }
            var monitor = new IvSweepMonitorSetup(context);
            monitor.Sequence.Add(a); monitor.Sequence.Add(b);
            monitor.TimeStampName = "t";
            var timing = new IvSweepTimingSetup(context);
            data = new DatumDescriptorSet();
            source.CollectData(data);
            monitor.CollectTimeStampData(data);
            o.WriteLine("data: " + string.Join(" ", Enumerable.Range(0, data.Count).Select(k => data[k].Name)));
            source.Inspect();
            var f2 = source.SelectData(data);
            var measured = monitor.SelectData(data);
            source.SetUp(); timing.SetUp(); monitor.SetUp();
            new InternalTrigger(context).Trigger();
            o.WriteLine("read: " + string.Join(" ", Enumerable.Range(0, measured.DatumDscrs.Count).Select(k => measured.DatumDscrs[k].Name)));
            var fv = new IQualifiedDouble[f2.DatumDscrs.Count];
            var mv = new IQualifiedDouble[measured.DatumDscrs.Count];
            for (int n = 0; n < 6; n++)
            {
                int r1 = f2.Read(1000, fv, 0), r2 = measured.Read(1000, mv, 0);
                o.WriteLine("{0} {1}: {2} | {3}", r1, r2, string.Join(" ", fv.Select(x => x?.Value.ToString())), string.Join(" ", mv.Select(x => x?.Value.ToString())));
            }
            }
        }
    }
}
