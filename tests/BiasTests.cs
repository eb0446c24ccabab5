// Force a DC or pulsed spot bias (MultiChannelBiasSetup with SmuIvBiasSetup).
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    public class BiasTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own rig and its
        /// own two bias setups.
        /// </summary>
        private readonly Rig rig = new Rig();
        private readonly MultiChannelBiasSetup bias;
        private readonly SmuIvBiasSetup v, i;

        public BiasTests()
        {
            var ports = new MultiChannelPortSetup(rig.Context);
            ports.Add(rig.Configuration.Map.GetSmuDescriptor(0));
            ports.Add(rig.Configuration.Map.GetSmuDescriptor(1));
            ports.SetUp();
            bias = new MultiChannelBiasSetup(rig.Context);
            v = (SmuIvBiasSetup)bias.Sequence.Add(rig.Configuration.Map.GetSmuDescriptor(0));
            // v forces on SMU 0 (channel 1) and i on SMU 1 (channel 2); i keeps the Effective it
            // was built with, and the tests show that this sends a current bias (DI).
            i = (SmuIvBiasSetup)bias.Sequence.Add(rig.Configuration.Map.GetSmuDescriptor(1));
            v.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            v.VBias.Source = Q(1.5);
            v.VBias.Compliance = Q(0.01);
            i.IBias.Source = Q(1e-3);
            i.IBias.Compliance = Q(5);
        }

        private static QualifiedDouble Q(double value)
        {
            return new QualifiedDouble(value);
        }

        private List<string> Run(Action action)
        {
            int n = rig.Mainframe.Log.Count;
            action();
            // Lists only the commands logged while the action ran, without BC and ERR?.
            return rig.Mainframe.Log.Skip(n).Where(c => !c.StartsWith("BC") && !c.StartsWith("ERR?")).ToList();
        }

        /// <summary>Collects and selects all data, sets up, and returns one reading of the forced values.</summary>
        private double[] SetUpAndRead(params string[] commands)
        {
            bias.Inspect();
            bias.ConfineSourceRange();
            var data = new DatumDescriptorSet();
            bias.CollectData(data);
            var forced = bias.SelectData(data);
            Assert.Equal(commands, Run(bias.SetUp));
            var values = new IQualifiedDouble[forced.DatumDscrs.Count];
            // Read fills one value per selected datum and returns how many it filled.
            Assert.Equal(values.Length, forced.Read(1000, values, 0));
            return values.Select(x => x.Value).ToArray();
        }

        [Fact]
        public void ForcesAVoltageAndACurrentWithTheirRangesAndCompliances()
        {
            var x = (SmuVStepBiasIntrinsic)v.VBias.IntrinsicIO;
            x.Ranging = SmuVsRanging.Vs20VLimitedAuto;
            v.VBias.IntrinsicIO = x;
            // The 20 V limited-auto ranging appears as range 200 in DV, where the default is 0. DI
            // 2,0,0.001,5 forces 1 mA on channel 2 with 5 V compliance, and the values read back
            // are the forced ones.
            Assert.Equal(new[] { 1.5, 1e-3 }, SetUpAndRead("DV 1,200,1.5,0.01", "TSR", "DI 2,0,0.001,5"));
            Assert.True(rig.Mainframe.IsOutputOn(1) && rig.Mainframe.IsOutputOn(2));
        }

        [Fact]
        public void PulsedSourcesLeadWithTheirBaseAndForceThePeak()
        {
            v.VBias.Pulsed = true;
            v.VBias.Source = Q(2);
            var x = (SmuVPulseBiasIntrinsic)v.VBias.IntrinsicIO;
            x.PulseBase = Q(0.5);
            v.VBias.IntrinsicIO = x;
            i.IBias.Pulsed = true;
            i.IBias.Source = Q(2e-3);
            // The voltage pulse first forces its 0.5 V base with DV, then PV gives base 0.5 and
            // peak 2. The current pulse keeps base 0, and the values read are the two peaks.
            Assert.Equal(new[] { 2, 2e-3 }, SetUpAndRead("DV 1,0,0.5,0.01", "PV 1,0,0.5,2,0.01", "TSR", "PI 2,0,0,0.002,5"));
        }

        [Fact]
        public void SourceOrComplianceBeyondTheModuleIsRefusedBeforeAnythingIsSent()
        {
            // Each limit is checked in the property setter, so the throw comes before the
            // mainframe logs any command.
            Assert.Empty(Run(() =>
            {
                Assert.Throws<SmuVSrcOutOfRangeException>(() => v.VBias.Source = Q(250));
                Assert.Throws<SmuICmpOutOfRangeException>(() => v.VBias.Compliance = Q(2));
                Assert.Throws<SmuISrcOutOfRangeException>(() => i.IBias.Source = Q(0.5));
                Assert.Throws<SmuVCmpOutOfRangeException>(() => i.IBias.Compliance = Q(150));
                v.VBias.Pulsed = i.IBias.Pulsed = true;
                Assert.Throws<SmuVPulseOutOfRangeException>(() => v.VBias.Source = Q(250));
                Assert.Throws<SmuIPulsePeakOutOfRangeException>(() => i.IBias.Source = Q(0.5));
            }));
        }

        [Fact]
        public void SetUpChecksPowerAndTheModuleAgainBeforeAnythingIsSent()
        {
            // 150 V with 0.1 A compliance passes each setter on its own, but SetUp refuses the
            // pair for power.
            v.VBias.Source = Q(150);
            v.VBias.Compliance = Q(0.1);
            Assert.Empty(Run(() => Assert.Throws<SmuICmpOutOfPowerRangeException>(bias.SetUp)));

            v.VBias.Compliance = Q(0.01);
            // With the compliance back at 0.01 A, moving the source to SMU 2 gives a module that
            // refuses the 150 V the module on SMU 0 accepted.
            v.SmuDscr = rig.Configuration.Map.GetSmuDescriptor(2);
            Assert.Empty(Run(() => Assert.Throws<SmuVSrcOutOfRangeException>(bias.SetUp)));
        }

        [Fact]
        public void MpSmu9AForcesAbove100mAAndItsVoltageIsMeasured()
        {
            // 50 ohm to ground on each channel, with an E5291A in slot 2, so the 0.15 A forced on
            // channel 2 should read back as 0.15 × 50 = 7.5 V, below the 10 V compliance.
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Synchronous, 50, "E5280B", "E5291A");
            SmuDescriptor a = rig.Configuration.Map.GetSmuDescriptor(0), b = rig.Configuration.Map.GetSmuDescriptor(1);
            var ports = new MultiChannelPortSetup(rig.Context);
            ports.Add(a);
            ports.Add(b);
            var bias = new MultiChannelBiasSetup(rig.Context);
            var ib = (SmuIvBiasSetup)bias.Sequence.Add(b);
            ib.IBias.Source = Q(0.15);
            ib.IBias.Compliance = Q(10);
            var source = new IvSweepSourceSetup(rig.Context, a, SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Compliance = Q(0.1);
            var monitor = new IvSweepMonitorSetup(rig.Context);
            ((SmuIvMonitorSetup)monitor.Sequence.Add(b)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
            var measured = monitor.SelectData(new DatumDescriptorSet { new DatumDescriptor(b.VName) });
            ports.SetUp();
            bias.SetUp();
            source.SetUp();
            monitor.SetUp();
            new InternalTrigger(rig.Context).Trigger();

            Assert.Contains("DI 2,0,0.15,10", rig.Mainframe.Log);
            var row = new IQualifiedDouble[1];
            Assert.Equal(1, measured.Read(1000, row, 0));
            Assert.Equal(7.5, row[0].Value, 6);
        }

        [Fact]
        public void DependentSetupsGiveNoDataAndNoFinalBiasAndNamesMustBeUnique()
        {
            i.Dependent = true;
            // A dependent setup sends no command and adds no datum, so only v's DV and its value
            // of 1.5 remain.
            Assert.Equal(new[] { 1.5 }, SetUpAndRead("DV 1,0,1.5,0.01", "TSR"));

            i.Dependent = false;
            // A second setup on SMU 0 repeats v's data names, which CollectData refuses.
            bias.Sequence.Add(rig.Configuration.Map.GetSmuDescriptor(0));
            Assert.Throws<DuplicateDataNameException>(() => bias.CollectData(new DatumDescriptorSet()));
        }
    }
}
