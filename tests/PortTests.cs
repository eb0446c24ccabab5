// Connect, disconnect and retain channel outputs (MultiChannelPortSetup, SmuPortSetup, ASU path, ASU LEDs).
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>
    /// Each test sends port setups through the Rig. It then checks the connect, filter, resistor
    /// and disconnect commands logged, and which of channels 1 to 3 report their output on.
    /// </summary>
    public class PortTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own Rig.
        /// </summary>
        private readonly Rig rig = new Rig();

        private MultiChannelPortSetup Ports(params int[] smus)
        {
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (int i in smus)
                ports.Add(rig.Configuration.Map.GetSmuDescriptor(i));
            return ports;
        }

        private List<string> Run(Action action)
        {
            // Counting the log before the action lets the result hold only the commands that the
            // action sent.
            int n = rig.Mainframe.Log.Count;
            action();
            return rig.Mainframe.Log.Skip(n).ToList();
        }

        private bool[] On()
        {
            return Enumerable.Range(1, 3).Select(rig.Mainframe.IsOutputOn).ToArray();
        }

        [Fact]
        public void ConnectsSeveralSmusSetsResistorAndFilterAndDisconnectsTheRest()
        {
            var all = Ports(0, 1, 2);
            // Sequence[0] is the setup for map index 0, which drives channel 1 in the commands
            // below.
            var hp = (SmuPortSetup)all.Sequence[0];
            hp.SeriesResistor = SmuPortSetup.Resistor.R1MOhm;
            hp.Filter = Switch.Off;
            var log = Run(all.SetUp);
            Assert.Equal(new[] { "CN 1", "CN 2", "CN 3" }, log.Where(c => c.StartsWith("CN")));
            // the ASU-fitted HRSMU gets no SSR
            Assert.Equal(new[] { "SSR 1,1", "FL 0,1", "SSR 2,0", "FL 1,2", "FL 1,3" }, log.Where(c => c.StartsWith("SSR") || c.StartsWith("FL")));
            Assert.Equal(new[] { true, true, true }, On());

            log = Run(Ports(0).SetUp);
            // A setup naming only channel 1 disconnects channels 2 and 3. The commands are sorted
            // because only their set, not their order, is checked.
            Assert.Equal(new[] { "CL 2", "CL 3", "CN 1" }, log.Where(c => c.StartsWith("C")).OrderBy(c => c));
            Assert.Equal(new[] { true, false, false }, On());

            // SetDown walks the channels from last to first, sending CN and then IN to each.
            Assert.Equal(new[] { "CN 3", "IN 3", "CN 2", "IN 2", "CN 1", "IN 1" }, Run(all.SetDown));
        }

        [Fact]
        public void RetainedChannelsAreKeptOrZeroedBeforeTheyAreDisconnected()
        {
            Ports(0, 1, 2).SetUp();
            Ports(0, 1).Retain();
            // With a retain in place, a SetUp of the same channels sends neither CL nor IN, and
            // channel 3, which lies outside the set, also stays on.
            var log = Run(Ports(0, 1).SetUp);
            Assert.DoesNotContain(log, c => c.StartsWith("CL") || c.StartsWith("IN"));
            Assert.Equal(new[] { true, true, true }, On());

            Ports(0, 1).Retain();
            log = Run(Ports(0).SetUp);
            // After channels 1 and 2 are retained, a SetUp of channel 1 alone sends CN and IN to
            // channel 2 before disconnecting it, while channel 3 is left on.
            Assert.Equal(new[] { "CN 2", "IN 2", "CL 2", "CN 1" }, log.Where(c => c.StartsWith("C") || c.StartsWith("IN")));
            Assert.Equal(new[] { true, false, true }, On());
        }

        [Fact]
        public void AuxBasedAsuSwitchesItsPathAndLedsFollowTheAccessorySwitch()
        {
            var asu = rig.Configuration.GetSmus().OfType<AsHrSmu>().Single();
            rig.Configuration.Ports[asu.Channel] = new AuxBasedAsuPort(asu);
            // With channels 1 and 3 set up, the aux-based port gets SAP 3,0; with channel 3 left
            // out, it gets SAP 3,1. Its SetDown sends SAP 3,0 before IN 3.
            Assert.Contains("SAP 3,0", Run(Ports(0, 2).SetUp));
            Assert.Contains("SAP 3,1", Run(Ports(0).SetUp));
            Assert.Equal(new[] { "SAP 3,0", "IN 3" }, Run(Ports(2).SetDown).Where(c => c.Contains(" 3")));

            Assert.Equal(2, rig.Configuration.Accessory.LedSwitches.Count);
            rig.Configuration.Accessory.LedSwitch = Switch.Off;
            // Turning the LED switch off is stored on the mainframe as the setting SAL 3 = 3,0.
            Assert.Equal("3,0", rig.Mainframe.GetSetting("SAL 3"));

            var other = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5287A/E5288A");
            other.Mainframe.Model = "E5260A";
            var asu2 = other.Configuration.GetSmus().OfType<AsHrSmu>().Single();
            other.Configuration.Ports[asu2.Channel] = new AuxBasedAsuPort(asu2);
            var ports = new MultiChannelPortSetup(other.Context);
            ports.Add(other.Configuration.Map.GetSmuDescriptor(1));
            ports.SetUp();
            other.Configuration.Accessory.LedSwitch = Switch.Off;
            // With the mainframe reporting the other model, neither SAP nor SAL is sent at all.
            Assert.DoesNotContain(other.Mainframe.Log, c => c.StartsWith("SAP") || c.StartsWith("SAL"));
        }

        [Fact]
        public void SeriesResistorOutOfOptionsIsRefused()
        {
            var asu = (SmuPortSetup)Ports(2).Sequence[0];
            Assert.Equal(1, asu.SeriesResistors.Count);
            // The third SMU offers a single series resistor, so asking for 1 MOhm throws inside
            // the property setter, before any command is sent.
            Assert.Empty(Run(() => Assert.Throws<SmuSeriesResistorOutOfOptionsException>(() => asu.SeriesResistor = SmuPortSetup.Resistor.R1MOhm)));

            // chosen for the HPSMU, then moved to the ASU: refused at SetUp, which then waits for zero output
            var ports = Ports(0);
            var hp = (SmuPortSetup)ports.Sequence[0];
            hp.SeriesResistor = SmuPortSetup.Resistor.R1MOhm;
            hp.SmuDscr = rig.Configuration.Map.GetSmuDescriptor(2);
            var log = Run(() => Assert.Throws<SmuSeriesResistorOutOfOptionsException>(ports.SetUp));
            Assert.DoesNotContain(log, c => c.StartsWith("SSR") || c.StartsWith("FL"));
            Assert.StartsWith("WZ?", log.Last());
        }

        [Fact]
        public void AMaskedSmuIsRefusedBeforeAnythingIsSent()
        {
            var ports = Ports(0, 1);
            rig.Configuration.Mask(rig.Configuration.GetSmus()[1].Slot);
            // Masking the second SMU's slot makes both SetUp and SetDown throw before any command
            // goes out, even the ones for the unmasked channel 1.
            Assert.Empty(Run(() => Assert.Throws<InvalidResourceDescriptorException>(ports.SetUp)));
            Assert.Empty(Run(() => Assert.Throws<InvalidResourceDescriptorException>(ports.SetDown)));
        }
    }
}
