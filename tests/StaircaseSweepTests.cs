// Staircase sweeps (linear/log, single/double) with synchronous and secondary sweeps, through the Rig wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Xunit;
using V = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace LormeTix.Tests
{
    public class StaircaseSweepTests : SweepRig
    {
        /// <summary>
        /// Reads rows until it has the requested number of points or Read yields none, so a short
        /// result shows up as a failed count or sequence assertion rather than a hang.
        /// </summary>
        private static List<double[]> ReadAll(IChannelDataReader reader, int points)
        {
            var rows = new List<double[]>();
            // One buffer slot per datum the reader was selected for; the buffer is reused for
            // every row.
            var row = new IQualifiedDouble[reader.DatumDscrs.Count];
            while (rows.Count < points && reader.Read(1000, row, 0) > 0)
                rows.Add(row.Select(x => x.Value).ToArray());
            return rows;
        }

        [Fact]
        public void DoubleSweepWithSynchronousAndSecondarySteps()
        {
            // Primary voltage sweep on smu[0] from 0 to 2 V in 0.5 V steps gives 5 points; the
            // secondary sweep goes to smu[2], which is channel 3.
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, 0, 2, 0.5, 0.01, smu[2]);
            var p = source.Primary.Sweep;
            p.Locus = V.SweepMode.DoubleLocus;
            p.Synchronous.Enabled = true; p.Synchronous.SmuDscr = smu[1];
            // The synchronous output is offset + ratio × primary, so the expected WSV start is
            // 2×0+0.5 = 0.5 and its stop is 2×2+0.5 = 4.5.
            p.Synchronous.Offset = Q(0.5); p.Synchronous.Ratio = Q(2); p.Synchronous.Compliance = Q(0.02);
            source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.ISweep;
            var s = source.Secondary.Sweep;
            s.Enabled = true; s.Start = Q(1e-4); s.StepWidth = Q(1e-4); s.Count = 2; s.Compliance = Q(5);
            var timing = new IvSweepTimingSetup(rig.Context) { HoldTime = Q(0.1), DelayTime = Q(0.01) };
            var monitor = new IvSweepMonitorSetup(rig.Context);
            monitor.Sequence.Add(smu[0]);

            // Data is collected before Inspect and before the forced and measured readers are
            // selected, the same order XmlTests follows.
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            var sent = Sent(() => { source.SetUp(); timing.SetUp(); monitor.SetUp(); });
            // Only the first four commands are checked. The double linear sweep is expected as
            // mode 3, where the single log sweep below gives 2 and the double log sweep gives 4.
            Assert.Equal(new[] { "WV 1,3,0,0,2,5,0.01", "WSV 2,0,0.5,4.5,0.02", "WM 1,1", "WT 0.1,0.01" }, sent.Take(4));

            // A double sweep runs 0 to 2 and back; the stop value appears twice, giving 10 points
            // per secondary step.
            var primary = new[] { 0, 0.5, 1, 1.5, 2, 2, 1.5, 1, 0.5, 0 };
            for (int k = 0; k < 2; k++)
            {
                // Step(k) forces secondary value start + k × width, here 1e-4 and then 2e-4 A,
                // before the trigger starts the sweep.
                sent = Sent(() => { source.Secondary.Sweep.Step(k); new InternalTrigger(rig.Context).Trigger(); });
                Assert.Equal(new[] { k == 0 ? "DI 3,0,0.0001,5" : "DI 3,0,0.0002,5", "BC", "XE" }, sent);
                var f = ReadAll(forced, 10);
                var m = ReadAll(measured, 10);
                Assert.Equal(primary, f.Select(r => r[0]));
                Assert.Equal(primary.Select(x => 2 * x + 0.5), f.Select(r => r[1]));
                // Forced columns are primary, synchronous and secondary. The secondary value stays
                // constant over the whole primary sweep.
                Assert.All(f, r => Assert.Equal(1e-4 * (k + 1), r[2], 12));
                // With 1 kOhm on every channel, the current measured on smu[0] is V/1000; for
                // example, 1.5 V gives 1.5e-3 A.
                Assert.Equal(primary.Select(x => x / 1000), m.Select(r => r[0]).ToArray(), new Tolerance(1e-9));
            }
        }

        [Fact]
        public void CurrentSweepWithNegativeRatioAndSecondaryVoltageSteps()
        {
            // A current sweep from 1e-3 down to -1e-3 in 1e-3 steps gives 3 points, so WI carries
            // the count 3 and compliance 5.
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.ISweep, 1e-3, -1e-3, 1e-3, 5, smu[2]);
            var sync = source.Primary.Sweep.Synchronous;
            // With no offset set and ratio -0.5, the synchronous range becomes -0.0005 to 0.0005,
            // the reverse of the primary direction.
            sync.Enabled = true; sync.SmuDscr = smu[1]; sync.Ratio = Q(-0.5); sync.Compliance = Q(3);
            source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.VSweep;
            var s = source.Secondary.Sweep;
            s.Enabled = true; s.Start = Q(0.5); s.StepWidth = Q(0.25); s.Count = 3; s.Compliance = Q(0.05);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            source.Inspect();
            var forced = source.SelectData(data);

            // Each Step sends its DV at once with start + k × 0.25: 0.5, 0.75 and 1.
            var sent = Sent(() => { source.SetUp(); for (int k = 0; k < 3; k++) s.Step(k); });
            Assert.Equal(new[] { "WI 1,1,0,0.001,-0.001,3,5", "WSI 2,0,-0.0005,0.0005,3", "WM 1,1",
                "DV 3,0,0.5,0.05", "DV 3,0,0.75,0.05", "DV 3,0,1,0.05" }, sent);
            var f = ReadAll(forced, 9);
            Assert.Equal(new[] { 1e-3, 0, -1e-3 }, f.Take(3).Select(r => r[0]));
            Assert.Equal(new[] { -5e-4, 0, 5e-4 }, f.Take(3).Select(r => r[1]));
            // Nine rows are read because each of the three secondary values is paired with all
            // three primary points.
            Assert.Equal(new[] { 0.5, 0.5, 0.5, 0.75, 0.75, 0.75, 1, 1, 1 }, f.Select(r => r[2]));
            // Count is 3, so the valid step indices are 0 to 2.
            Assert.Throws<ArgumentOutOfRangeException>(() => s.Step(3));
        }

        [Fact]
        public void LogSweepsSendTheirModeAndGiveExponentialPoints()
        {
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, 0.01, 1, 0, 0.01, smu[2]);
            var p = source.Primary.Sweep;
            // A decade scale with 10 points per decade from 0.01 to 1 spans 2 decades, so 2×10+1 =
            // 21 points, as carried in WV.
            p.Scale = new Decadal10Series();
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            source.Inspect();
            Assert.Equal("WV 1,2,0,0.01,1,21,0.01", Sent(source.SetUp)[0]);
            var f = ReadAll(source.SelectData(data), 21).Select(r => r[0]).ToArray();
            // Point k is 0.01 × 10^(k/10); for example, k = 10 gives 0.1.
            Assert.Equal(Enumerable.Range(0, 21).Select(k => 0.01 * Math.Pow(10, k / 10.0)), f, new Tolerance(1e-9));

            // a double log sweep of negative values, power compliant: the sweep stops at any abnormal state (WM 2)
            p.Locus = V.SweepMode.DoubleLocus;
            p.Start = Q(-0.1); p.Stop = Q(-1); p.PowerCompliance = Q(0.002);
            source.Primary.PostOutput = V.PostSweepOutput.StopValue;
            Assert.Equal(SweepStopCriterion.StopAnyAbnormal, source.Primary.StopCondition);
            // One decade from -0.1 to -1 gives 11 points. Power compliance is appended to WV, and
            // WM changes from the 1,1 of the plain sweeps to 2,2.
            Assert.Equal(new[] { "WV 1,4,0,-0.1,-1,11,0.01,0.002", "WM 2,2" }, Sent(source.SetUp));
            f = ReadAll(source.SelectData(data), 22).Select(r => r[0]).ToArray();
            // The return half mirrors the outbound half exactly.
            Assert.Equal(f.Take(11), f.Skip(11).Reverse());
            Assert.Equal(-0.1, f[0], 12);
            Assert.Equal(-1, f[10], 12);
        }

        [Fact]
        public void LogSweepAcrossZeroAndHoldTimeOutOfRangeAreRefused()
        {
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, -1, 1, 0, 0.01, smu[2]);
            source.Primary.Sweep.Scale = new Decadal10Series();
            Assert.Throws<SmuLogSweepPolarityException>(() => source.Inspect());
            // SetUp refuses the same setup as Inspect, and the assertion further on shows no W
            // command reached the instrument.
            Assert.Throws<SmuLogSweepPolarityException>(() => source.SetUp());

            // the synchronous sweep of a log sweep may not cross zero either
            source.Primary.Sweep.Start = Q(0.1);
            var sync = source.Primary.Sweep.Synchronous;
            sync.Enabled = true; sync.SmuDscr = smu[1]; sync.Offset = Q(-0.5);
            // A primary of 0.1 to 1 V with the -0.5 offset leaves the synchronous output on both
            // sides of zero, so the setup is refused again.
            Assert.Throws<SmuLogSweepPolarityException>(() => source.Inspect());
            Assert.DoesNotContain(rig.Mainframe.Log, c => c.StartsWith("W"));

            // The upper limits 655.35 s for hold and 65.535 s for delay are accepted as given.
            var timing = new IvSweepTimingSetup(rig.Context) { HoldTime = Q(655.35), DelayTime = Q(65.535) };
            Assert.Throws<SmuSweepHoldTimeOutOfRangeException>(() => timing.HoldTime = Q(655.36));
            Assert.Throws<SmuSweepHoldTimeOutOfRangeException>(() => timing.HoldTime = Q(-0.02));
            Assert.Throws<SmuSweepDelayTimeOutOfRangeException>(() => timing.DelayTime = Q(65.54));
            // The refused assignments leave the accepted values in place, so WT still carries the
            // limits.
            Assert.Equal(new[] { "WT 655.35,65.535" }, Sent(timing.SetUp));
        }

        [Fact]
        public void StepCountBeyond1001_IsRefusedAndNoSweepIsSent()
        {
            // Stepping 0 to 1.5 by 0.001 needs 1501 points, beyond the 1001 allowed; the error
            // comes from SetUp.
            Assert.Throws<ArgumentOutOfRangeException>(() => Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, 0, 1.5, 0.001, 0.01).SetUp());
            Assert.DoesNotContain(rig.Mainframe.Log, c => c.StartsWith("W"));
        }

        [Fact]
        public void ClonedSweepSendsItsOwnSynchronousOutput()
        {
            foreach (var v in new[] { true, false })
            {
                // Both voltage and current sweeps run from 0 to 1e-3 with a 5e-4 step.
                var source = Source(v ? PrimaryIvSweepSetup.SetupSwitch.VSweep : PrimaryIvSweepSetup.SetupSwitch.ISweep, 0, 1e-3, 5e-4, v ? 0.01 : 5);
                var sync = source.Primary.Sweep.Synchronous;
                sync.Enabled = true; sync.SmuDscr = smu[1]; sync.Compliance = Q(v ? 0.02 : 3);
                var clone = (IvSweepSourceSetup)source.Clone();
                clone.Primary.Sweep.Synchronous.Ratio = Q(2);
                clone.Inspect();
                // The clone's ratio 2 gives a synchronous stop of 2 × 1e-3 = 0.002. Entry 1 is the
                // command right after the primary WV or WI.
                Assert.Equal(v ? "WSV 2,0,0,0.002,0.02" : "WSI 2,0,0,0.002,3", Sent(clone.SetUp)[1]);
            }
        }

        private sealed class Tolerance : IEqualityComparer<double>
        {
            private readonly double tolerance;
            public Tolerance(double tolerance) { this.tolerance = tolerance; }
            /// <summary>
            /// The tolerance is absolute below magnitude 1 and relative above it; 1e-9 lets 0.01 ×
            /// 10^0.1 computed two ways compare equal.
            /// </summary>
            public bool Equals(double a, double b) { return Math.Abs(a - b) <= tolerance * Math.Max(1, Math.Abs(a)); }
            /// <summary>
            /// A constant hash keeps any hash-based comparison from separating values that Equals
            /// treats as equal.
            /// </summary>
            public int GetHashCode(double x) { return 0; }
        }
    }
}
