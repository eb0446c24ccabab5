// ADC averaging and integration times (AdcSetup, HsAdcSetup, HrAdcSetup) and wait times (WaitTimeSetup).
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    public class AdcAndWaitTimeTests
    {
        /// <summary>
        /// Returns the commands logged from index from on, without the BC and ERR? lines, so each
        /// assertion compares only the setting commands a setup sent.
        /// </summary>
        static string[] Sent(Rig rig, int from)
        {
            return rig.Mainframe.Log.Skip(from).Where(c => !c.StartsWith("BC") && !c.StartsWith("ERR?")).ToArray();
        }

        [Fact]
        public void AdcAndWaitTimesReachTheInstrumentAndTheDecoders()
        {
            var rig = new Rig();
            var d = Enumerable.Range(0, 3).Select(n => rig.Configuration.Map.GetSmuDescriptor(n)).ToArray();
            var ports = new MultiChannelPortSetup(rig.Context);
            var bias = new MultiChannelBiasSetup(rig.Context);
            var monitor = new IvSweepMonitorSetup(rig.Context);
            var selection = new DatumDescriptorSet();
            for (int n = 0; n < 3; n++)
            {
                ports.Add(d[n]);
                monitor.Sequence.Add(d[n]);
                selection.Add(new DatumDescriptor(d[n].IName));
            }
            ((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor.AdcType = AdcType.HrAdc;
            ((SmuIvMonitorSetup)monitor.Sequence[1]).IMonitor.AdcType = AdcType.HsAdc;
            // Channels 2 and 3 are forced to n + 1 volts, that is 2 V and 3 V, so through the
            // rig's resistor they carry the 2 mA and 3 mA read at the end.
            foreach (var n in new[] { 1, 2 })
            {
                var b = (SmuIvBiasSetup)bias.Sequence.Add(d[n]);
                b.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
                b.VBias.Source = new QualifiedDouble(n + 1);
                b.VBias.Compliance = new QualifiedDouble(0.1);
            }
            rig.Configuration.GetSmus()[2].SetIOffsetInfo(new SmuIOffsetInfo { IntegPlcCount = 5 });
            ports.SetUp();
            // Taken after the port setup, so Sent shows only what the ADC and wait setups send.
            int start = rig.Mainframe.Log.Count;

            var adc = new AdcSetup(rig.Context);
            adc.HsAdc.Effective = HsAdcSetup.SetupSwitch.Manual;
            adc.HsAdc.Manual.CoeffValue = 5;
            adc.HrAdc.Effective = HrAdcSetup.SetupSwitch.Plc;
            adc.HrAdc.Plc.CoeffValue = 3;
            adc.HrAdc.AutoZeroSwitch = Switch.Off;
            adc.SetUp();
            var wait = new WaitTimeSetup(rig.Context)
            {
                SourceCoeff = new QualifiedDouble(2), SourceOffset = new QualifiedDouble(0.01), MonitorCoeff = new QualifiedDouble(0.5)
            };
            wait.SetUp();
            // The manual high-speed count of 5 goes out as AV 5,1, auto-zero off as AZ 0, and 3
            // PLC on the high-resolution ADC as AIT 1,2,3. SourceCoeff 2 and SourceOffset 0.01
            // give WAT 1,2,0.01, and MonitorCoeff 0.5 with the offset left at 0 gives WAT 2,0.5,0.
            Assert.Equal(new[] { "AV 5,1", "AZ 0", "AIT 1,2,3", "WAT 1,2,0.01", "WAT 2,0.5,0" }, Sent(rig, start));
            // The context holds an AIT string for the high-speed ADC even though only AV was sent
            // for it.
            Assert.Equal("AIT 0,1,5", rig.Context.HsAdcSetting.ToCommandString());
            Assert.Equal("AIT 1,2,3", rig.Context.HrAdcSetting.ToCommandString());

            // the monitor's decoders are made with these settings and read the currents through 1 kOhm
            var reader = monitor.SelectData(selection);
            bias.SetUp();
            // Sweeps channel 1 from 1 V to 2 V in 1 V steps; the row read below is the first step
            // at 1 V, which gives 1 mA.
            var sweep = new IvSweepSourceSetup(rig.Context, d[0], SmuDescriptor.CreateVirtual());
            sweep.Primary.VSweep.Start = sweep.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            sweep.Primary.VSweep.Stop = new QualifiedDouble(2);
            sweep.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            sweep.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            sweep.SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();
            // The monitor sends each channel's ADC type: channel 1 set to HrAdc gives AAD 1,1, and
            // channel 2 set to HsAdc gives AAD 2,0.
            Assert.Contains("AAD 1,1", rig.Mainframe.Log);
            Assert.Contains("AAD 2,0", rig.Mainframe.Log);
            var row = new IQualifiedDouble[3];
            Assert.Equal(3, reader.Read(1000, row, 0));
            Assert.Equal(new[] { 0.001, 0.002, 0.003 }, row.Select(q => q.Value));
        }

        [Fact]
        public void EachAveragingAndIntegrationModeSendsItsCommand()
        {
            var rig = new Rig();
            int start = rig.Mainframe.Log.Count;
            var adc = new AdcSetup(rig.Context);
            adc.HsAdc.Auto.CoeffValue = 3;
            adc.HrAdc.Manual.CoeffValue = 127;
            adc.HrAdc.Effective = HrAdcSetup.SetupSwitch.Manual;
            adc.SetUp();
            adc.HsAdc.Effective = HsAdcSetup.SetupSwitch.Plc;
            adc.HsAdc.Plc.CoeffValue = 100;
            adc.HrAdc.Effective = HrAdcSetup.SetupSwitch.Auto;
            adc.SetUp();
            adc.DisableHrAdc();
            adc.SetUp();
            // The mode follows the count: auto 3 gives AV 3,0, PLC 100 gives AV -100,1 with the
            // count negated, and high-resolution manual 127 or auto with its count 6 gives AIT
            // 1,1,127 or AIT 1,0,6. After DisableHrAdc, only AV is sent.
            Assert.Equal(new[] { "AV 3,0", "AZ 1", "AIT 1,1,127", "AV -100,1", "AZ 1", "AIT 1,0,6", "AV -100,1" }, Sent(rig, start));
        }

        [Fact]
        public void AveragingCountOrIntegrationTimeOutOfRangeIsRefused()
        {
            var adc = new AdcSetup(new Rig().Context);
            Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Auto.CoeffValue = 0);
            Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Manual.CoeffValue = 1024);
            Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Plc.CoeffValue = 101);
            Assert.Throws<HrAdcIntegTimeCoeffOutOfRangeException>(() => adc.HrAdc.Manual.CoeffValue = 128);
            Assert.Throws<HrAdcIntegTimeCoeffOutOfRangeException>(() => adc.HrAdc.Plc.Coeff = new QualifiedDouble(0));
            // Each refused assignment leaves its coefficient at the value it had before: 1 for
            // every high-speed mode, 3 for high-resolution manual and 1 for high-resolution PLC.
            Assert.Equal(new[] { 1, 1, 1, 3, 1 }, new[] { adc.HsAdc.Auto.CoeffValue, adc.HsAdc.Manual.CoeffValue,
                adc.HsAdc.Plc.CoeffValue, adc.HrAdc.Manual.CoeffValue, adc.HrAdc.Plc.CoeffValue });
        }

        [Fact]
        public void WaitCoefficientOrOffsetOutOfRangeIsRefused()
        {
            var rig = new Rig();
            var wait = new WaitTimeSetup(rig.Context);
            Assert.Throws<WaitTimeSourceCoeffOutOfRangeException>(() => wait.SourceCoeff = new QualifiedDouble(10.5));
            Assert.Throws<WaitTimeMonitorCoeffOutOfRangeException>(() => wait.MonitorCoeff = new QualifiedDouble(-1));
            Assert.Throws<WaitTimeSourceOffsetOutOfRangeException>(() => wait.SourceOffset = new QualifiedDouble(1.5));
            Assert.Throws<WaitTimeMonitorOffsetOutOfRangeException>(() => wait.MonitorOffset = new QualifiedDouble(-0.01));
            int start = rig.Mainframe.Log.Count;
            wait.SetUp();
            // With every assignment refused, SetUp sends the coefficient 1 and offset 0 for both
            // the source and the monitor wait.
            Assert.Equal(new[] { "WAT 1,1,0", "WAT 2,1,0" }, Sent(rig, start));
        }
    }
}
