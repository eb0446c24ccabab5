using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;
using Xunit.Abstractions;

namespace LormeTix.Tests
{
    public class XmlTests
    {
        readonly ITestOutputHelper o;
        public XmlTests(ITestOutputHelper o) { this.o = o; }

        T RoundTrip<T>(T x)
        {
            var s = new XmlSerializer(typeof(T));
            var w = new StringWriter();
            s.Serialize(w, x);
            o.WriteLine(w.ToString());
            return (T)s.Deserialize(new StringReader(w.ToString()));
        }

        [Fact]
        public void ExploreConfig()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A", "E5287A");
            var back = RoundTrip(rig.Configuration);
            o.WriteLine(string.Join(" ", back.GetSmus().Select(s => s.Model + "@" + s.Channel.Number)));
            o.WriteLine("led {0} {1}", rig.Configuration.Accessory.LedSwitches.Count, back.Accessory.LedSwitches.Count);
            o.WriteLine("map {0}", string.Join(" ", Enumerable.Range(0, back.Map.GetSmuDescriptors().Count).Select(k => back.Map.GetSmuDescriptors()[k].Name)));
        }

        [Fact]
        public void ExploreSetups()
        {
            var rig = new Rig();
            SmuDescriptor a = rig.Configuration.Map.GetSmuDescriptor(0), b = rig.Configuration.Map.GetSmuDescriptor(1);
            var bias = new MultiChannelBiasSetup(rig.Context);
            var ba = (SmuIvBiasSetup)bias.Sequence.Add(a); ba.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            ba.VBias.Source = new QualifiedDouble(1.5); ba.VBias.Compliance = new QualifiedDouble(0.01);
            var bb = (SmuIvBiasSetup)bias.Sequence.Add(b);
            bb.IBias.Source = new QualifiedDouble(1e-3); bb.IBias.Compliance = new QualifiedDouble(2);
            var bias2 = RoundTrip(bias);
            o.WriteLine("bias back: " + bias2.Sequence.Count + " " + string.Join(" ", bias2.Sequence.ToArray().Cast<SmuIvBiasSetup>().Select(x => x.SmuDscr + "/" + x.Effective + "/" + x.Bias.Source.Value + "/" + x.Bias.Compliance.Value + "/" + x.Bias.Smu)));
            var source = new IvSweepSourceSetup(rig.Context, a, b);
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(1);
            source.Primary.VSweep.Stop = new QualifiedDouble(4);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            var source2 = RoundTrip(source);
            o.WriteLine("sweep back: {0} {1} {2} {3} {4} {5} {6}", source2.Primary.Effective, source2.Primary.VSweep.SmuDscr, source2.Primary.VSweep.Start.Value, source2.Primary.VSweep.Stop.Value, source2.Primary.VSweep.StepWidth.Value, source2.Primary.VSweep.Compliance.Value, source2.Secondary.VSweep.SmuDscr);
            var monitor = new IvSweepMonitorSetup(rig.Context);
            monitor.Sequence.Add(a); monitor.Sequence.Add(b);
            monitor.TimeStampName = "t";
            var monitor2 = RoundTrip(monitor);
            o.WriteLine("monitor back: {0} {1}", monitor2.TimeStampName, string.Join(" ", monitor2.Sequence.ToArray().Select(x => ((SmuIvMonitorSetup)x).SmuDscr)));
        }
    }
}
