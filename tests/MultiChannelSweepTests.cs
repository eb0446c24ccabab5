/*
 * Drives a multi-channel sweep source through the test Rig and checks two things: the command
 * strings the mainframe logs, and the rows its data readers return. Sweep builds each entry of the
 * primary sequence, while the step count and locus are set once on Primary and shared by every
 * entry. The first test follows the order CollectData, Inspect, SelectData, then SetUp of ports,
 * source, timing and monitor, then the trigger. The last two tests check the limits of ten
 * sequence entries and 1001 steps.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>Multi-channel sweeps (WV/WI, then WNX per further channel, MM 16).</summary>
    public class MultiChannelSweepTests
    {
        /// <summary>
        /// Appends one channel to the primary sequence and makes it a voltage or a current sweep.
        /// No step count is set here, because it belongs to Primary and applies to every channel.
        /// </summary>
        private static void Sweep(MultiChannelIvSweepSourceSetup source, SmuDescriptor smu, bool voltage, double start, double stop, double compliance)
        {
            SmuIvSweepRangeSetup s = source.Primary.Sequence.Add(smu);
            s.Effective = voltage ? SmuIvSweepRangeSetup.SetupSwitch.VSweep : SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            s.Sweep.Start = new QualifiedDouble(start);
            s.Sweep.Stop = new QualifiedDouble(stop);
            s.Sweep.Compliance = new QualifiedDouble(compliance);
        }

        [Fact]
        public void DoubleSweepOnThreeSmus_SendsWvThenWnxPerChannel_AndIndexesEveryPoint()
        {
            var rig = new Rig();
            SmuDescriptor[] smus = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(rig.Context);
            var monitor = new MultiChannelIvSweepMonitorSetup(rig.Context);
            foreach (SmuDescriptor smu in smus) { ports.Add(smu); monitor.Sequence.Add(smu); }
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            Sweep(source, smus[0], true, 0, 1, 0.01);
            Sweep(source, smus[1], false, 1e-4, 5e-4, 2);
            Sweep(source, smus[2], true, 2, -2, 0.01);
            source.Primary.StepCount = 3;
            source.Primary.Locus = SweepMode.DoubleLocus;
            source.IndexName = "Index";

            var data = new DatumDescriptorSet();
            source.CollectData(data);
            // Three steps swept there and back give 6 points, so the index descriptor collected
            // from the source ranges up to 6.
            Assert.Equal(6, data[data.IndexOf(new DatumDescriptor("Index"))].Range.MaxValue.Value);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            ports.SetUp();
            source.SetUp();
            new IvSweepTimingSetup(rig.Context).SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();

            string[] log = rig.Mainframe.Log.ToArray();
            int wv = Array.IndexOf(log, "WV 1,3,0,0,1,3,0.01");
            Assert.True(wv >= 0);
            // The first entry goes out as WV and each further one as a WNX right after it, in
            // sequence order. Start, stop and compliance appear as passed to Sweep, and the WV
            // carries the shared step count 3.
            Assert.Equal(new[] { "WNX 2,2,2,0,0.0001,0.0005,2", "WNX 3,3,1,0,2,-2,0.01" }, log.Skip(wv + 1).Take(2));
            Assert.Contains("MM 16,1,2,3", log);
            var row = new IQualifiedDouble[forced.DatumDscrs.Count];
            var m = new IQualifiedDouble[measured.DatumDscrs.Count];
            double[] v1 = { 0, 0.5, 1, 1, 0.5, 0 }, v3 = { 2, 0, -2, -2, 0, 2 };
            for (int n = 0; n < 6; n++)
            {
                Assert.True(forced.Read(1000, row, 0) > 0 && measured.Read(1000, m, 0) > 0);
                // Each row holds the three forced values in sequence order, then the index. For
                // the current channel, Math.Min(n, 5 - n) gives 0,1,2,2,1,0, so its 1e-4, 3e-4 and
                // 5e-4 steps are read forward and then mirrored, as v1 and v3 are.
                double[] expected = { v1[n], new[] { 1e-4, 3e-4, 5e-4 }[Math.Min(n, 5 - n)], v3[n], n + 1 };
                for (int k = 0; k < expected.Length; k++)
                    Assert.Equal(expected[k], row[k].Value, 9);
                // The first measured value is expected to equal channel 1's forced value divided
                // by 1000; for example, 0.5 gives 0.0005.
                Assert.Equal(v1[n] / 1000, m[0].Value, 9);
            }
        }

        [Fact]
        public void CurrentSingleSweepWithSecondary_SendsWiAndWnx_AndIndexesEverySecondaryStep()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A", "E5281B");
            SmuDescriptor[] smus = Enumerable.Range(0, 4).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            // The fourth SMU is passed where the other tests pass a virtual descriptor, and the
            // secondary sweep is configured on source.Secondary below.
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, smus[3]);
            Sweep(source, smus[1], false, 1e-4, 4e-4, 2);
            Sweep(source, smus[0], true, 0, 3, 0.01);
            Sweep(source, smus[2], false, -1e-3, 1e-3, 5);
            source.Primary.StepCount = 4;
            source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.VSweep;
            source.Secondary.Sweep.Enabled = true;
            source.Secondary.Sweep.Start = new QualifiedDouble(1);
            source.Secondary.Sweep.StepWidth = new QualifiedDouble(1);
            source.Secondary.Sweep.StepCount = new QualifiedDouble(2);
            source.IndexName = "Index";

            var data = new DatumDescriptorSet();
            source.CollectData(data);
            source.Inspect();
            source.SetUp();

            // Four primary steps times two secondary steps (start 1, width 1, count 2) make 8
            // index values.
            Assert.Equal(8, data[data.IndexOf(new DatumDescriptor("Index"))].Range.MaxValue.Value);
            // Commands follow the order in which channels were added, not their channel numbers.
            // The current sweep on channel 2 leads as WI, then channels 1 and 3 follow as WNX at
            // positions 2 and 3.
            Assert.Equal(new[] { "WI 2,1,0,0.0001,0.0004,4,2", "WNX 2,1,1,0,0,3,0.01", "WNX 3,3,2,0,-0.001,0.001,5" },
                rig.Mainframe.Log.SkipWhile(l => !l.StartsWith("WI")).Take(3));
        }

        [Fact]
        public void EleventhChannel_IsRefused()
        {
            var rig = new Rig();
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            SmuDescriptor smu = rig.Configuration.Map.GetSmuDescriptor(0);
            // The same descriptor is added ten times; duplicates are accepted and fill the ten
            // allowed entries.
            for (int n = 0; n < 10; n++)
                source.Primary.Sequence.Add(smu);

            Assert.Throws<ArgumentOutOfRangeException>(() => source.Primary.Sequence.Add(smu));
            Assert.Throws<ArgumentOutOfRangeException>(() => source.Primary.Sequence.Insert(0, smu));
            Assert.Equal(10, source.Primary.Sequence.Count);
        }

        [Fact]
        public void StepCountBeyond1001_IsRefusedAndNoSweepIsSentWithIt()
        {
            var rig = new Rig();
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            Sweep(source, rig.Configuration.Map.GetSmuDescriptor(0), true, 0, 1, 0.01);
            source.Primary.Locus = SweepMode.DoubleLocus;
            source.Primary.StepCount = 1001;

            // 1001 was accepted just above. 1500 throws and StepCount keeps 1001, which the single
            // WV sent below carries.
            Assert.Throws<ArgumentOutOfRangeException>(() => source.Primary.StepCount = 1500);
            source.Inspect();
            source.SetUp();
            Assert.Equal(new[] { "WV 1,3,0,0,1,1001,0.01" }, rig.Mainframe.Log.Where(l => l.StartsWith("WV")));
        }
    }
}
