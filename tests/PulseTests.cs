// Pulsed spot and pulsed sweeps (SmuIvPulseSetup, pulsed primary/synchronous sweeps, the pulse timing
// inspectors), through the Rig wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>
    /// Each test sets a pulse on an SMU and associates it with a pulsed sweep or bias. It then
    /// checks the pulse and timing commands sent, and the limits the pulse inspectors enforce.
    /// </summary>
    public class PulseTests : SweepRig
    {
        private static void Time(SmuIvPulseSetup pulse, double pulseBase, double width, double period)
        {
            // Width and period are range-checked as they are assigned, so out-of-range values
            // throw from this helper.
            pulse.Pulse.PulseBase = Q(pulseBase); pulse.Pulse.Duration = Q(width); pulse.Pulse.Period = Q(period);
        }

        private void Synchronize(IvSweepSourceSetup source, double offset, double ratio, double compliance)
        {
            var sync = source.Primary.Sweep.Synchronous;
            // Makes smu[1] follow the primary sweep: each synchronous value is the offset plus the
            // ratio times the primary value. For example, offset 0.25, ratio 1 and primary 0.5
            // give 0.75.
            sync.Enabled = true; sync.SmuDscr = smu[1]; sync.Offset = Q(offset); sync.Ratio = Q(ratio); sync.Compliance = Q(compliance);
        }

        private List<string> SetUp(IvSweepSourceSetup source, SmuIvPulseSetup pulse)
        {
            // Both inspections run before anything is sent, so a refused pulse leaves the log
            // untouched. The duty-cycle check is given an empty bias setup.
            source.Inspect();
            SmuPulseDutyCycleInspector.Inspect(rig.Context, pulse, source, new MultiChannelBiasSetup(rig.Context));
            return Sent(() => { source.SetUp(); pulse.SetUp(); });
        }

        [Fact]
        public void PulsedVoltageSweepWithSynchronousSweep()
        {
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, 0.5, 1.5, 0.5, 0.01);
            source.Primary.Sweep.PrimaryPulsed = true;
            Synchronize(source, 0.25, 1, 0.02);
            var pulse = new SmuIvPulseSetup(rig.Context, smu[0]) { Effective = SmuIvPulseSetup.SetupSwitch.VPulse };
            Assert.True(source.Primary.VSweep.Associate(pulse.VPulse));
            Time(pulse, 0.1, 0.001, 0.01);
            var monitor = new IvSweepMonitorSetup(rig.Context) { Mode = IvSweepMonitorSetup.Modes.Pulsed };
            monitor.Sequence.Add(smu[0]);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            var forced = source.SelectData(data);
            var measured = monitor.SelectData(data);

            // PWV carries channel 1's pulse base 0.1, start 0.5, stop 1.5 and 3 steps. WSV carries
            // channel 2 from 0.25 + 0.5 = 0.75 to 1.75. PT carries hold 0, width 0.001 and period
            // 0.01.
            Assert.Equal(new[] { "PWV 1,1,0,0.1,0.5,1.5,3,0.01", "WSV 2,0,0.75,1.75,0.02", "WM 1,1", "PT 0,0.001,0.01" }, SetUp(source, pulse));
            Assert.Contains("MM 4,1", Sent(() => { monitor.SetUp(); new InternalTrigger(rig.Context).Trigger(); }));
            var v = new IQualifiedDouble[2];
            var i = new IQualifiedDouble[1];
            foreach (double peak in new[] { 0.5, 1, 1.5 })
            {
                Assert.True(forced.Read(1000, v, 0) > 0 && measured.Read(1000, i, 0) > 0);
                // Each forced row holds the primary peak and then the synchronous value offset by
                // 0.25; the measured value is the peak divided by 1000.
                Assert.Equal(new[] { peak, peak + 0.25 }, v.Select(x => x.Value));
                Assert.Equal(peak / 1000, i[0].Value, 12);
            }
        }

        [Fact]
        public void SynchronousCurrentPulseSweepKeepsItsCompliance()
        {
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.ISweep, 1e-3, 2e-3, 1e-3, 5);
            source.Primary.Sweep.SynchronousPulsed = true;
            Synchronize(source, 0, 2, 4);
            var pulse = new SmuIvPulseSetup(rig.Context, smu[1]);
            Assert.True(source.Primary.ISweep.Associate(pulse.IPulse));
            Time(pulse, 1e-4, 0.002, 0.02);

            // With the synchronous side pulsed, the pulse command goes to channel 2, running from
            // 0 + 2 × 0.001 = 0.002 to 0.004 with compliance 4. The primary channel 1 is sent as
            // WSI with its own compliance 5.
            Assert.Equal(new[] { "PWI 2,1,0,0.0001,0.002,0.004,2,4", "WSI 1,0,0.001,0.002,5", "WM 1,1", "PT 0,0.002,0.02" }, SetUp(source, pulse));
            // Setting up leaves the synchronous compliance at 4.
            Assert.Equal(4, source.Primary.Sweep.Synchronous.Compliance.Value);
        }

        [Fact]
        public void PulsedCurrentSweepAndSynchronousVoltagePulseSweep()
        {
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.ISweep, 1e-3, 3e-3, 1e-3, 4);
            source.Primary.Sweep.PrimaryPulsed = true;
            var pulse = new SmuIvPulseSetup(rig.Context, smu[0]);
            Assert.True(source.Primary.ISweep.Associate(pulse.IPulse));
            Time(pulse, 2e-4, 0.001, 0.01);
            // Without synchronization, only PWI for channel 1 is sent before WM and PT: base 2e-4,
            // 0.001 to 0.003 in 3 steps, compliance 4.
            Assert.Equal(new[] { "PWI 1,1,0,0.0002,0.001,0.003,3,4", "WM 1,1", "PT 0,0.001,0.01" }, SetUp(source, pulse));

            source = Source(PrimaryIvSweepSetup.SetupSwitch.VSweep, 1, 2, 0.5, 0.05);
            source.Primary.Sweep.SynchronousPulsed = true;
            Synchronize(source, 0.25, 0.5, 0.03);
            pulse = new SmuIvPulseSetup(rig.Context, smu[1]) { Effective = SmuIvPulseSetup.SetupSwitch.VPulse };
            Assert.True(source.Primary.VSweep.Associate(pulse.VPulse));
            Time(pulse, 0, 0.002, 0.02);
            // The synchronous voltage pulse runs on channel 2 from 0.25 + 0.5 × 1 = 0.75 to 0.25 +
            // 0.5 × 2 = 1.25. The primary 1 to 2 is sent as WSV.
            Assert.Equal(new[] { "PWV 2,1,0,0,0.75,1.25,3,0.03", "WSV 1,0,1,2,0.05", "WM 1,1", "PT 0,0.002,0.02" }, SetUp(source, pulse));
        }

        [Fact]
        public void PulsedSpotWithVoltageAndWithCurrent()
        {
            var bias = new MultiChannelBiasSetup(rig.Context);
            var b = (SmuIvBiasSetup)bias.Sequence.Add(smu[0]);
            b.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            b.Bias.Pulsed = true; b.Bias.Source = Q(1.5); b.Bias.Compliance = Q(0.02);
            var pulse = new SmuIvPulseSetup(rig.Context, smu[0]) { Effective = SmuIvPulseSetup.SetupSwitch.VPulse };
            Assert.True(b.VBias.Associate(pulse.VPulse));
            Time(pulse, 0.5, 0.005, 0.05);
            bias.Inspect();
            var sent = Sent(() => { bias.SetUp(); pulse.SetUp(); });
            // PV carries base 0.5, pulse 1.5 and compliance 0.02, and PT is sent last, after the
            // bias.
            Assert.Contains("PV 1,0,0.5,1.5,0.02", sent);
            Assert.Equal("PT 0,0.005,0.05", sent.Last());

            // a current pulse; the sweep timing's hold time goes to PT
            b.Effective = SmuIvBiasSetup.SetupSwitch.IBias;
            b.Bias.Pulsed = true; b.Bias.Source = Q(2e-3); b.Bias.Compliance = Q(5);
            pulse = new SmuIvPulseSetup(rig.Context, smu[0]);
            Assert.True(b.IBias.Associate(pulse.IPulse));
            Time(pulse, 1e-3, 0.1, 0.2);
            // ApplyTo copies the timing's 0.03 hold time into the pulse, where it becomes the
            // first PT field.
            new IvSweepTimingSetup(rig.Context) { HoldTime = Q(0.03) }.ApplyTo(pulse);
            sent = Sent(() => { bias.SetUp(); pulse.SetUp(); });
            Assert.Contains("PI 1,0,0.001,0.002,5", sent);
            Assert.Equal("PT 0.03,0.1,0.2", sent.Last());
        }

        [Fact]
        public void WidthPeriodAndDutyOutOfRangeAreRefused()
        {
            var pulse = new SmuIvPulseSetup(rig.Context, smu[0]);
            Assert.Throws<SmuPulseWidthOutOfRangeException>(() => pulse.Pulse.Duration = Q(0.0004));
            Assert.Throws<SmuPulseWidthOutOfRangeException>(() => pulse.Pulse.Duration = Q(2.1));
            // Widths of 0.0004 and 2.1 and periods of 0.004 and 5.1 are all refused as they are
            // assigned.
            Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => pulse.Pulse.Period = Q(0.004));
            Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => pulse.Pulse.Period = Q(5.1));

            // not associated with a pulsed source: nothing to set up
            var source = Source(PrimaryIvSweepSetup.SetupSwitch.ISweep, 1e-3, 3e-3, 1e-3, 4);
            Assert.False(source.Primary.ISweep.Associate(pulse.IPulse));
            Assert.Empty(Sent(pulse.SetUp));

            // the period must leave 2 ms after a pulse up to 100 ms wide, 10 ms after a wider one
            source.Primary.Sweep.PrimaryPulsed = true;
            Assert.True(source.Primary.ISweep.Associate(pulse.IPulse));
            foreach (var t in new[] { new[] { 0.1, 0.1019, 0.102 }, new[] { 0.2, 0.2099, 0.21 } })
            {
                Time(pulse, 0, t[0], t[1]);
                // Width 0.1 with period 0.1019 leaves 1.9 ms, under the 2 ms needed; width 0.2
                // with period 0.2099 leaves 9.9 ms, under 10 ms. SetUp alone throws the duty-cycle
                // error, while the helper's inspections refuse first with the width-for-range
                // error.
                Assert.Throws<SmuPulseDutyCycleOutOfRangeException>(() => pulse.SetUp());
                Assert.Throws<SmuPulseWidthOutOfRangeForIRangeException>(() => SetUp(source, pulse));
                pulse.Pulse.Period = Q(t[2]);
                // Periods of 0.102 and 0.21 leave exactly 2 and 10 ms, and the PT that is sent
                // carries them.
                Assert.Equal(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PT 0,{0},{1}", t[0], t[2]), SetUp(source, pulse).Last());
            }
            // The refused timings never reached the mainframe.
            Assert.DoesNotContain(rig.Mainframe.Log, c => c == "PT 0,0.1,0.1019" || c == "PT 0,0.2,0.2099");
        }

        [Fact]
        public void ApertureLongerThanThePulseIsRefused()
        {
            var pulse = new SmuIvPulseSetup(rig.Context, smu[0]);
            Time(pulse, 0, 0.001, 0.01);
            var adc = new HsAdcSetup(rig.Context) { Effective = HsAdcSetup.SetupSwitch.Plc };
            adc.Plc.Coeff = Q(1);
            // A PLC aperture with coefficient 1 does not fit in a 1 ms pulse, so it is refused.
            Assert.Throws<SmuPulseApertureTimingNotAdjustableException>(() => SmuPulseApertureTimingInspector.Inspect(rig.Context, adc, pulse));
            pulse.Pulse.Duration = Q(0.03);
            pulse.Pulse.Period = Q(0.05);
            // Widened to 30 ms within a 50 ms period, the pulse accepts the same aperture.
            SmuPulseApertureTimingInspector.Inspect(rig.Context, adc, pulse);

            // on auto (the default) the instrument fits the aperture in the pulse
            SmuPulseApertureTimingInspector.Inspect(rig.Context, new HsAdcSetup(rig.Context), pulse);
        }
    }
}
