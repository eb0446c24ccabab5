/*
 * Drives IvListSweepSourceSetup and IvListSweepTimingSetup one list index at a time on the
 * simulated mainframe. Each Step returns that index's commands: a leading WV, PWV or PWI, then a
 * WNX for each other SMU, plus a WT or PT timing command in which only the first step carries the
 * hold time. Forced values come back through SelectData readers, whose rows also carry the
 * secondary value and a running index. Lists longer than 1001 entries and a pulsed hold of 655.35
 * s are refused.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>List sweeps, one step per listed value (WV/WI/PWV/PWI then WNX, WT/PT per step).</summary>
    public class ListSweepTests
    {
        /// <summary>
        /// Wraps the values in a QualifiedDoubleTable whose default entry is 0.
        /// </summary>
        private static QualifiedDoubleTable List(params double[] values)
        {
            return new QualifiedDoubleTable(values, new QualifiedDouble(0));
        }

        /// <summary>
        /// Adds smu to the primary sequence, chooses voltage or current sweeping, and sets its list
        /// and compliance. The order of these calls sets the order of the WNX commands within a
        /// step.
        /// </summary>
        private static SmuIvListSweepSetup Sweep(IvListSweepSourceSetup source, SmuDescriptor smu, bool voltage, double compliance, params double[] values)
        {
            SmuIvListSweepSetup s = source.Primary.Sequence.Add(smu);
            s.Effective = voltage ? SmuIvListSweepSetup.SetupSwitch.VSweep : SmuIvListSweepSetup.SetupSwitch.ISweep;
            s.Sweep.Sources = List(values);
            s.Sweep.Compliance = new QualifiedDouble(compliance);
            return s;
        }

        /// <summary>
        /// Renders each command as its command string so whole steps compare as string arrays.
        /// </summary>
        private static string[] Texts(params Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.ICommand[] commands)
        {
            return commands.Select(c => c.ToCommandString()).ToArray();
        }

        [Fact]
        public void ListSweepWithSecondary_ForcesEachListedValuePerStep_WithStaircaseTiming()
        {
            // Channels 1 to 3 carry the primary lists. Channel 4, given to the constructor, is the
            // secondary source.
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A", "E5281B");
            SmuDescriptor[] smus = Enumerable.Range(0, 4).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(rig.Context);
            var monitor = new IvListSweepMonitorSetup(rig.Context);
            foreach (SmuDescriptor smu in smus) { ports.Add(smu); monitor.Sequence.Add(smu); }
            var source = new IvListSweepSourceSetup(rig.Context, smus[3]);
            Sweep(source, smus[0], true, 0.01, 0, 0.5, 1.5);
            Sweep(source, smus[1], false, 2, 1e-4, 2e-4, 3e-4);
            Sweep(source, smus[2], true, 0.01, -1, 1, 2);
            // The secondary forces 1 V and then 2 V on channel 4. Each Step(s) sends DV
            // 4,0,value,0.0001, as the final check confirms.
            source.Secondary.Effective = SecondaryIvListSweepSetup.SetupSwitch.VSweep;
            source.Secondary.Sweep.Enabled = true;
            source.Secondary.Sweep.Sources = List(1, 2);
            source.IndexName = "Index";
            var timing = new IvListSweepTimingSetup(rig.Context);
            timing.HoldTime = new QualifiedDouble(0.1);
            // The 0.1 s hold applies only before the first step. The delay comes from the list,
            // one entry per step.
            timing.DelayTime = List(0.01, 0.02, 0.03);

            var data = new DatumDescriptorSet();
            // CollectData registers the forced data and Inspect checks the setup. Both run before
            // SelectData builds the readers and before anything is sent.
            source.CollectData(data);
            source.Inspect();
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);
            ports.SetUp();
            source.SetUp();
            timing.SetUp();
            monitor.SetUp();
            var row = new IQualifiedDouble[forced.DatumDscrs.Count];
            var m = new IQualifiedDouble[measured.DatumDscrs.Count];
            double[] v1 = { 0, 0.5, 1.5 }, i2 = { 1e-4, 2e-4, 3e-4 }, v3 = { -1, 1, 2 };
            for (int s = 0; s < 2; s++)
            {
                source.Secondary.Sweep.Step(s);
                for (int i = 0; i < source.Primary.Count; i++)
                {
                    int logged = rig.Mainframe.Log.Count;
                    // The primary commands and timing for index i are queued, and the trigger
                    // sends them ahead of XE.
                    rig.Cuio.Enqueue(source.Primary.Step(i));
                    rig.Cuio.Enqueue(timing.Step(i));
                    new InternalTrigger(rig.Context).Trigger();

                    // For i = 1 the expected step is WV 1,1,0,0.5,0.5,1,0.01, then WNX
                    // 2,2,2,0,0.0002,0.0002,2, then WNX 3,3,1,0,1,1,0.01, then WT 0,0.02. In WNX
                    // the third field is 1 for a voltage list and 2 for a current list.
                    Assert.Equal(new[] {
                        FormattableString.Invariant($"WV 1,1,0,{v1[i]},{v1[i]},1,0.01"),
                        FormattableString.Invariant($"WNX 2,2,2,0,{i2[i]},{i2[i]},2"),
                        FormattableString.Invariant($"WNX 3,3,1,0,{v3[i]},{v3[i]},0.01"),
                        i == 0 ? "WT 0.1,0.01" : FormattableString.Invariant($"WT 0,{0.01 * (i + 1)}") },
                        rig.Mainframe.Log.Skip(logged).Take(4));
                    // Read returns how many values it filled, and both readers must deliver a row
                    // for this step.
                    Assert.True(forced.Read(1000, row, 0) > 0 && measured.Read(1000, m, 0) > 0);
                    // The forced row holds the three listed values, the secondary value s + 1 and
                    // the index 3s + i + 1. For example, s = 1 and i = 1 give index 5.
                    Assert.Equal(new[] { v1[i], i2[i], v3[i], s + 1, 3 * s + i + 1 }, row.Select(x => x.Value));
                    // Channel 1's measured current is its voltage over the 1000 given to Rig: 1.5
                    // V reads 0.0015.
                    Assert.Equal(v1[i] / 1000, m[0].Value, 9);
                }
            }
            Assert.Equal(new[] { "DV 4,0,1,0.0001", "DV 4,0,2,0.0001" }, rig.Mainframe.Log.Where(l => l.StartsWith("DV")));
            // A single MM with mode 16 names all four channels.
            Assert.Contains("MM 16,1,2,3,4", rig.Mainframe.Log);
        }

        [Fact]
        public void PulsedListSweep_StepGivesThePulseFirstThenWnx_AndPtPerStep()
        {
            var rig = new Rig();
            SmuDescriptor[] smus = Enumerable.Range(0, 2).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            // Period and measurement delay reach each PT through Associate below.
            var pulse = new MultiChannelIvPulseSetup(rig.Context);
            pulse.Period = new QualifiedDouble(0.02);
            pulse.MeasurementDelayTime = new QualifiedDouble(0.005);
            var timing = new IvListSweepTimingSetup(rig.Context);
            timing.Pulsed = true;
            timing.Associate(pulse);
            timing.HoldTime = new QualifiedDouble(0.1);
            timing.DelayTime = List(0.013, 0.02, 0.031);
            timing.SetUp();

            // The pulsed voltage source second in the sequence: it goes first, the current source follows as WNX 2.
            var vPulsed = new IvListSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            Sweep(vPulsed, smus[1], false, 2, 1e-4, 2e-4, 3e-4);
            SmuIvListSweepSetup v = Sweep(vPulsed, smus[0], true, 0.01, 1, 2, 3);
            // Only this SMU is pulse sourced, so its PWV leads the step even though it was added
            // second. The PWV carries the 0.5 pulse base set on the associated pulse channel.
            v.Sweep.PulseSourced = true;
            SmuIvPulseChannelSetup vBase = pulse.Sequence.Add(smus[0]);
            vBase.Effective = SmuIvPulseChannelSetup.SetupSwitch.VPulse;
            Assert.True(v.VSweep.Associate(vBase.VPulse));
            vBase.VPulse.PulseBase = new QualifiedDouble(0.5);
            vBase.VPulse.Duration = new QualifiedDouble(0.002);
            // The pulsed current source first in the sequence.
            var iPulsed = new IvListSweepSourceSetup(rig.Context, SmuDescriptor.CreateVirtual());
            SmuIvListSweepSetup i = Sweep(iPulsed, smus[1], false, 2, 1e-4, 2e-4, 3e-4);
            Sweep(iPulsed, smus[0], true, 0.01, 1, 2, 3);
            i.Sweep.PulseSourced = true;
            SmuIvPulseChannelSetup iBase = pulse.Sequence.Add(smus[1]);
            iBase.Effective = SmuIvPulseChannelSetup.SetupSwitch.IPulse;
            Assert.True(i.ISweep.Associate(iBase.IPulse));
            // PWI carries this pulse base, written as 5E-05.
            iBase.IPulse.PulseBase = new QualifiedDouble(5e-5);
            var data = new DatumDescriptorSet();
            vPulsed.CollectData(data);
            vPulsed.SetUp();
            iPulsed.SetUp();
            // Only vPulsed collects data, so each row holds the current list value, then the
            // voltage list value, in add order.
            var forced = vPulsed.SelectData(data);

            var row = new IQualifiedDouble[forced.DatumDscrs.Count];
            double[] currents = { 1e-4, 2e-4, 3e-4 };
            // The first PT is 0.12 for hold 0.1 with delay 0.013, then 0.02 and 0.04 for delays
            // 0.02 and 0.031. The other fields stay 0.002, 0.02 and 0.005 at every step.
            string[] pt = { "PT 0.12,0.002,0.02,0.005", "PT 0.02,0.002,0.02,0.005", "PT 0.04,0.002,0.02,0.005" };
            for (int n = 0; n < 3; n++)
            {
                string value = (n + 1).ToString(), current = FormattableString.Invariant($"{currents[n]}");
                Assert.Equal(new[] { $"PWV 1,1,0,0.5,{value},{value},1,0.01", $"WNX 2,2,2,0,{current},{current},2" }, Texts(vPulsed.Primary.Step(n)));
                Assert.Equal(new[] { $"PWI 2,1,0,5E-05,{current},{current},1,2", $"WNX 2,1,1,0,{value},{value},0.01" }, Texts(iPulsed.Primary.Step(n)));
                Assert.Equal(pt[n], timing.Step(n).ToCommandString());
                Assert.True(forced.Read(0, row, 0) > 0);
                Assert.Equal(new[] { currents[n], n + 1 }, row.Select(x => x.Value));
            }
            // A clone of the timing setup gives the same PT for a later step.
            Assert.Equal(pt[1], ((IvListSweepTimingSetup)timing.Clone()).Step(1).ToCommandString());
        }

        [Fact]
        public void ListLongerThan1001_IsRefused()
        {
            var rig = new Rig();
            SmuDescriptor smu = rig.Configuration.Map.GetSmuDescriptor(0);
            var source = new IvListSweepSourceSetup(rig.Context, smu);
            SmuIvListSweepSetup primary = source.Primary.Sequence.Add(smu);
            primary.Effective = SmuIvListSweepSetup.SetupSwitch.VSweep;
            var timing = new IvListSweepTimingSetup(rig.Context);
            // 1001 entries is the most accepted. 1002 are refused for the primary voltage and
            // current lists, pulsed or not, for the secondary lists and for the delay list, each
            // with its own exception, and the accepted list stays in place.
            QualifiedDoubleTable longest = List(new double[1001]), tooLong = List(new double[1002]);
            primary.VSweep.Sources = longest;
            Assert.Equal(1001, source.Primary.Count);

            Assert.Throws<IvListSweepPrimaryListLengthOutOfRangeException>(() => primary.VSweep.Sources = tooLong);
            Assert.Throws<IvListSweepPrimaryListLengthOutOfRangeException>(() => primary.ISweep.Sources = tooLong);
            primary.VSweep.PulseSourced = primary.ISweep.PulseSourced = true;
            Assert.Throws<IvListSweepPrimaryListLengthOutOfRangeException>(() => primary.VSweep.Sources = tooLong);
            Assert.Throws<IvListSweepPrimaryListLengthOutOfRangeException>(() => primary.ISweep.Sources = tooLong);
            Assert.Throws<IvListSweepSecondaryListLengthOutOfRangeException>(() => source.Secondary.VSweep.Sources = tooLong);
            Assert.Throws<IvListSweepSecondaryListLengthOutOfRangeException>(() => source.Secondary.ISweep.Sources = tooLong);
            Assert.Throws<IvListSweepDelayTimeListLengthOutOfRangeException>(() => timing.DelayTime = tooLong);
            Assert.Equal(1001, source.Primary.Count);
        }

        [Fact]
        public void PulsedFirstHoldBeyond655s_IsRefused()
        {
            var timing = new IvListSweepTimingSetup(new Rig().Context);
            timing.Pulsed = true;
            // With Pulsed on, a hold of 655.35 s is refused only when SetUp runs, not when it is
            // set.
            timing.HoldTime = new QualifiedDouble(655.35);
            timing.DelayTime = List(0.01);

            Assert.Throws<SmuIvPulseListSweepHoldTimeOutOfRangeException>(() => timing.SetUp());
        }
    }
}
