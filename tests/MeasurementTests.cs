// Monitor setups, InternalTrigger (XE) and DataFmtAscH13DReader on the simulated mainframe.
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>
    /// Checks which CMM, range, MM, FMT and TSC commands the sweep monitor setups send before XE,
    /// and what their readers return. In these tests the currents read follow the voltage divided
    /// by the 1000 given to Rig.
    /// </summary>
    public class MeasurementTests
    {
        // HPSMU, MPSMU, HRSMU+ASU on 1 kOhm, all connected.
        static Rig Connected(ControlUnitIO.ResponseWaiting waiting, out SmuDescriptor[] d)
        {
            // Channels 1 to 3 come from three modules, and the port setup connects them before any
            // test sends a sweep.
            var rig = new Rig(waiting, 1000, "E5280B", "E5281B", "E5287A/E5288A");
            d = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(rig.Context);
            foreach (var x in d)
                ports.Add(x);
            ports.SetUp();
            return rig;
        }

        /// <summary>
        /// Builds the set of data names a reader should deliver.
        /// </summary>
        static DatumDescriptorSet Names(params string[] names)
        {
            var set = new DatumDescriptorSet();
            foreach (var n in names)
                set.Add(new DatumDescriptor(n));
            return set;
        }

        /// <summary>
        /// Builds a voltage staircase from 0 to stop in 1 V steps with the given compliance, using
        /// a virtual secondary descriptor.
        /// </summary>
        static IvSweepSourceSetup VSweep(Rig rig, SmuDescriptor smu, double stop, double compliance)
        {
            var source = new IvSweepSourceSetup(rig.Context, smu, SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(0);
            source.Primary.VSweep.Stop = new QualifiedDouble(stop);
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(compliance);
            return source;
        }

        /// <summary>
        /// Each search starts at the previous match, so the commands must appear in this order,
        /// though others may lie between. Two equal commands in a row can match the same log entry.
        /// </summary>
        static void AssertInOrder(Rig rig, params string[] commands)
        {
            var log = rig.Mainframe.Log.ToList();
            int at = 0;
            foreach (var c in commands)
            {
                at = log.IndexOf(c, at);
                Assert.True(at >= 0, c + " missing or out of order in: " + string.Join("; ", log));
            }
        }

        [Theory]
        [InlineData(ControlUnitIO.ResponseWaiting.Synchronous)]
        [InlineData(ControlUnitIO.ResponseWaiting.Asynchronous)]
        public void SweepWithTwoCurrentsAndOneVoltageMonitoredReadsWhatTheMainframeComputed(ControlUnitIO.ResponseWaiting waiting)
        {
            var rig = Connected(waiting, out var d);
            var bias = new MultiChannelBiasSetup(rig.Context);
            // Channel 2 holds 2 V at 0.1 compliance. Channel 3 is left at its default mode and
            // forces 1 mA, which its 1.0 V reading confirms.
            var b2 = (SmuIvBiasSetup)bias.Sequence.Add(d[1]);
            b2.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            b2.VBias.Source = new QualifiedDouble(2);
            b2.VBias.Compliance = new QualifiedDouble(0.1);
            var b3 = (SmuIvBiasSetup)bias.Sequence.Add(d[2]);
            b3.IBias.Source = new QualifiedDouble(1e-3);
            b3.IBias.Compliance = new QualifiedDouble(10);
            var source = VSweep(rig, d[0], 3, 0.002);
            var timing = new IvSweepTimingSetup(rig.Context) { DelayTime = new QualifiedDouble(0.01) };
            var monitor = new IvSweepMonitorSetup(rig.Context) { TimeStampName = "t" };
            foreach (var x in d)
                monitor.Sequence.Add(x);
            ((SmuIvMonitorSetup)monitor.Sequence[2]).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;

            // The selection must come before SetUp, because it decides which channels MM lists.
            var reader = monitor.SelectData(Names("t", d[0].IName, d[1].IName, d[2].VName));
            bias.SetUp();
            source.SetUp();
            timing.SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();

            AssertInOrder(rig, "CMM 1,1", "RI 1,11", "RM 1,1", "CMM 2,1", "RI 2,11", "RM 2,1", "CMM 3,2", "RV 3,20",
                "MM 2,1,2,3", "FMT 11,0", "TSC 1", "XE");
            Assert.Equal(new[] { "t", d[0].IName, d[1].IName, d[2].VName },
                Enumerable.Range(0, reader.DatumDscrs.Count).Select(k => reader.DatumDscrs[k].Name));
            var row = new IQualifiedDouble[4];
            double last = -1;
            // Over 0 to 3 V, channel 1 reads v/1000 until its 0.002 compliance holds it at 3 V,
            // where its reason is C. Channel 2 stays at 0.002 and carries reason T at the last
            // step. The timestamp advances by the 0.01 delay.
            for (int v = 0; v <= 3; v++)
            {
                Assert.Equal(4, reader.Read(1000, row, 0));
                if (v > 0)
                    Assert.Equal(0.01, row[0].Value - last, 6);
                last = row[0].Value;
                Assert.Equal(Math.Min(v / 1000.0, 0.002), row[1].Value, 9);
                Assert.Equal(v == 3 ? "C" : "", row[1].Validity.Reason);
                Assert.Equal(0.002, row[2].Value, 9);
                Assert.Equal(v == 3 ? "T" : "", row[2].Validity.Reason);
                Assert.Equal(1.0, row[3].Value, 6);
            }
        }

        [Fact]
        public void MonitorSetupWithNoChannelToMonitorIsRefused()
        {
            var rig = Connected(ControlUnitIO.ResponseWaiting.Synchronous, out var d);
            // Each monitor type refuses SetUp with an empty sequence, each with its own exception.
            Assert.Throws<IvStaircaseSweepMonitoringException>(() => new IvSweepMonitorSetup(rig.Context).SetUp());
            Assert.Throws<IvListSweepMonitoringException>(() => new IvListSweepMonitorSetup(rig.Context).SetUp());
            Assert.Throws<MultiChannelIvStaircaseSweepMonitoringException>(() => new MultiChannelIvSweepMonitorSetup(rig.Context).SetUp());
            // channels whose data nobody selected are no channels to monitor either
            var monitor = new IvSweepMonitorSetup(rig.Context);
            monitor.Sequence.Add(d[0]);
            // Only the voltage name is selected, while this channel monitors current by default,
            // so nothing is left to monitor.
            monitor.SelectData(Names(d[0].VName));
            Assert.Throws<IvStaircaseSweepMonitoringException>(() => monitor.SetUp());
            // The refusal comes before any MM or CMM is sent.
            Assert.DoesNotContain(rig.Mainframe.Log, c => c.StartsWith("MM") || c.StartsWith("CMM"));
        }

        [Fact]
        public void UnselectedChannelAndTimeStampAreLeftOut()
        {
            var rig = Connected(ControlUnitIO.ResponseWaiting.Synchronous, out var d);
            var source = VSweep(rig, d[0], 1, 0.1);
            var monitor = new IvSweepMonitorSetup(rig.Context) { TimeStampName = "t" };
            foreach (var x in d)
                monitor.Sequence.Add(x);
            // Neither channel 2 nor the timestamp is selected. So channel 2 gets no CMM, MM lists
            // only channels 1 and 3, and TSC 0 is sent.
            var reader = monitor.SelectData(Names(d[2].IName, d[0].IName));
            source.SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();

            Assert.DoesNotContain(rig.Mainframe.Log, c => c.StartsWith("CMM 2"));
            AssertInOrder(rig, "MM 2,1,3", "TSC 0", "XE");
            var row = new IQualifiedDouble[2];
            reader.Read(1000, row, 0);
            Assert.Equal(new[] { 0.0, 0.0 }, row.Select(q => q.Value));
            reader.Read(1000, row, 0);
            Assert.Equal(new[] { 0.001, 0.0 }, row.Select(q => q.Value));
        }

        [Fact]
        public void MultiChannelAndListSweepMonitorsMeasureTheirChannelsWithTimeStamps()
        {
            var rig = Connected(ControlUnitIO.ResponseWaiting.Asynchronous, out var d);
            // Two channels sweep together over three steps. The reader sees channel 1's current as
            // 0, 0.0005 and 0.001, and channel 3's voltage as 0.1, 0.3 and 0.5 from its 0.1 to 0.5
            // mA.
            var source = new MultiChannelIvSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            var a = source.Primary.Sequence.Add(d[0]);
            a.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
            a.Sweep.Start = new QualifiedDouble(0);
            a.Sweep.Stop = new QualifiedDouble(1);
            a.Sweep.Compliance = new QualifiedDouble(0.01);
            var b = source.Primary.Sequence.Add(d[2]);
            b.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
            b.Sweep.Start = new QualifiedDouble(1e-4);
            b.Sweep.Stop = new QualifiedDouble(5e-4);
            b.Sweep.Compliance = new QualifiedDouble(2);
            source.Primary.StepCount = 3;
            var monitor = new MultiChannelIvSweepMonitorSetup(rig.Context) { TimeStampName = "t" };
            monitor.Sequence.Add(d[0]);
            monitor.Sequence.Add(d[2]);
            ((SmuIvMonitorSetup)monitor.Sequence[1]).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
            var reader = monitor.SelectData(Names("t", d[0].IName, d[2].VName));
            source.Inspect();
            source.SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();

            AssertInOrder(rig, "CMM 1,1", "CMM 3,2", "RV 3,20", "MM 16,1,3", "TSC 1", "XE");
            var row = new IQualifiedDouble[3];
            foreach (var expected in new[] { new[] { 0, 0.1 }, new[] { 0.0005, 0.3 }, new[] { 0.001, 0.5 } })
            {
                Assert.Equal(3, reader.Read(1000, row, 0));
                // Rounding to 9 places lets floating error pass the exact comparison.
                Assert.Equal(expected, row.Skip(1).Select(q => Math.Round(q.Value, 9)));
            }

            // The list monitor is set up after the trigger, so its commands follow XE in the log.
            var list = new IvListSweepMonitorSetup(rig.Context) { TimeStampName = "t" };
            list.Sequence.Add(d[1]);
            list.SelectData(Names("t", d[1].IName));
            list.SetUp();
            AssertInOrder(rig, "XE", "CMM 2,1", "MM 16,2", "TSC 1");
        }

        [Fact]
        public void PulsedMonitorTakesOneChannel()
        {
            var rig = Connected(ControlUnitIO.ResponseWaiting.Synchronous, out var d);
            // Pulsed mode takes one channel. Two are refused until the selection narrows them to
            // channel 2, which is sent as MM 4,2.
            var monitor = new IvSweepMonitorSetup(rig.Context) { Mode = IvSweepMonitorSetup.Modes.Pulsed };
            monitor.Sequence.Add(d[0]);
            monitor.Sequence.Add(d[1]);
            Assert.Throws<IvPulseSweepMonitoringException>(() => monitor.SetUp());
            monitor.SelectData(Names(d[1].IName));
            monitor.SetUp();
            AssertInOrder(rig, "MM 4,2", "FMT 11,0");
        }

        [Fact]
        public void TimeStampNamedLikeAnotherDatumIsRefused()
        {
            var rig = Connected(ControlUnitIO.ResponseWaiting.Synchronous, out var d);
            var monitor = new IvSweepMonitorSetup(rig.Context) { TimeStampName = d[0].IName };
            // The timestamp name equals channel 1's current datum, so collecting it into the same
            // set is refused.
            Assert.Throws<DuplicateDataNameException>(() => monitor.CollectTimeStampData(Names(d[0].IName)));
        }
    }
}
