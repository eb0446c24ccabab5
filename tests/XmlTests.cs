// Saving and loading a configuration and a measurement's setups as XML with XmlSerializer.
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// The object goes through an in-memory XML string and comes back as a new instance of the
        /// same declared type.
        /// </summary>
        static T SaveAndLoad<T>(T x)
        {
            var serializer = new XmlSerializer(typeof(T));
            var text = new StringWriter();
            serializer.Serialize(text, x);
            return (T)serializer.Deserialize(new StringReader(text.ToString()));
        }

        // What the instrument receives while the setups are set up on the rig, as a caller runs a measurement.
        static string[] Sent(Rig rig, MultiChannelBiasSetup bias, IvSweepSourceSetup source, IvSweepMonitorSetup monitor)
        {
            // Every setup collects its data before any selects, and all selecting happens before
            // the first command is sent.
            var data = new DatumDescriptorSet();
            bias.CollectData(data);
            source.CollectData(data);
            monitor.CollectTimeStampData(data);
            bias.SelectData(data);
            source.SelectData(data);
            monitor.SelectData(data);
            // Only the commands added after this mark are returned, so both calls compare just
            // their own setups' commands.
            int mark = rig.Mainframe.Log.Count;
            bias.SetUp();
            source.SetUp();
            monitor.SetUp();
            return rig.Mainframe.Log.Skip(mark).ToArray();
        }

        static string Modules(UnitConfiguration c)
        {
            // Each SMU is shown as model@channel; the expected text places the three modules in
            // slots 1 to 3.
            return string.Join(" ", c.GetSmus().Select(s => s.Model + "@" + s.Channel.Number));
        }

        [Fact]
        public void SavedMeasurementLoadsBackAndSetsUpTheSame()
        {
            var rig = new Rig();
            var configuration = SaveAndLoad(rig.Configuration);
            Assert.Equal("E5280B@1 E5281B@2 E5287A/E5288A@3", Modules(configuration));
            // The switch count matching after loading is taken as the sign that the ASU link
            // survived.
            Assert.Equal(rig.Configuration.Accessory.LedSwitches.Count, configuration.Accessory.LedSwitches.Count); // ASU linked

            SmuDescriptor a = rig.Configuration.Map.GetSmuDescriptor(0), b = rig.Configuration.Map.GetSmuDescriptor(1), c = rig.Configuration.Map.GetSmuDescriptor(2);
            var bias = new MultiChannelBiasSetup(rig.Context);
            var vb = (SmuIvBiasSetup)bias.Sequence.Add(b);
            vb.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            vb.VBias.Source = new QualifiedDouble(1.5);
            vb.VBias.Compliance = new QualifiedDouble(0.01);
            // Effective is never set here, so the IBias expected for SMU3 after loading is this
            // setup's default.
            var ib = (SmuIvBiasSetup)bias.Sequence.Add(c);
            ib.IBias.Source = new QualifiedDouble(1e-3);
            ib.IBias.Compliance = new QualifiedDouble(2);
            var source = new IvSweepSourceSetup(rig.Context, a, SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(1);
            source.Primary.VSweep.Stop = new QualifiedDouble(4);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            var monitor = new IvSweepMonitorSetup(rig.Context) { TimeStampName = "t" };
            monitor.Sequence.Add(a);
            monitor.Sequence.Add(c);

            var bias2 = SaveAndLoad(bias);
            var source2 = SaveAndLoad(source);
            var monitor2 = SaveAndLoad(monitor);
            Assert.Equal(new[] { "SMU2:MP VBias 1.5 0.01", "SMU3:ASU IBias 0.001 2" }, bias2.Sequence.ToArray().Cast<SmuIvBiasSetup>()
                .Select(s => s.SmuDscr + " " + s.Effective + " " + s.Bias.Source.Value + " " + s.Bias.Compliance.Value));
            var sweep = source2.Primary.VSweep;
            Assert.Equal(new object[] { "SMU1:HP", 1.0, 4.0, 1.0, 0.1 }, new object[] { sweep.SmuDscr.Name, sweep.Start.Value, sweep.Stop.Value, sweep.StepWidth.Value, sweep.Compliance.Value });
            Assert.Equal(new[] { "SMU1:HP", "SMU3:ASU" }, monitor2.Sequence.ToArray().Select(s => ((SmuIvMonitorSetup)s).SmuDscr.Name));
            Assert.Equal("t", monitor2.TimeStampName);

            // The originals are sent first. The loaded copies are then bound to the rig's context
            // by Preset and must produce the identical command list.
            string[] sent = Sent(rig, bias, source, monitor);
            bias2.Preset(rig.Context);
            source2.Preset(rig.Context);
            monitor2.Preset(rig.Context);
            Assert.Equal(sent, Sent(rig, bias2, source2, monitor2));
            // This assertion checks that the voltage bias on channel 2 is really among the
            // commands, so the comparison before it is not between two empty lists.
            Assert.Contains("DV 2,", string.Join(";", sent));
        }
    }
}
