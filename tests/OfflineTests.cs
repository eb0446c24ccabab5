// Working offline, as example/Program.cs --offline joins it: NullControlUnitIO, a mock-up configuration,
// NullSetupContext; measured data come from the library's dummy resistor (EE_SMU_DUMMY_R).
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Xunit;

namespace LormeTix.Tests
{
    /// <summary>
    /// Runs setups on a mock-up configuration without a mainframe, so every measured value comes
    /// from the dummy resistor. Each current is the forced voltage divided by 1000, and each
    /// voltage is the forced current times 1000.
    /// </summary>
    public class OfflineTests
    {
        // The offline context with the dummy resistor set to 1 kOhm (read when the context's NullControlUnitIO is made).
        static NullSetupContext Offline()
        {
            // The previous value, possibly null, is restored in finally, so the variable differs
            // only while the context is built; setting null removes the variable again.
            string saved = Environment.GetEnvironmentVariable("EE_SMU_DUMMY_R");
            Environment.SetEnvironmentVariable("EE_SMU_DUMMY_R", "1000");
            try { return new NullSetupContext(UnitConfiguration.MockUpE5270B(new NullControlUnitIO())); }
            finally { Environment.SetEnvironmentVariable("EE_SMU_DUMMY_R", saved); }
        }

        // Reads every row of each reader until the measured one ends; returns [reader][row][datum].
        static double[][][] ReadAll(params IChannelDataReader[] readers)
        {
            var rows = readers.Select(r => new System.Collections.Generic.List<double[]>()).ToArray();
            // Reads round robin, one row per reader per pass, for at most 100 passes. The first
            // Read that returns fewer than 1 ends the whole read, so readers listed after it get
            // no row in that pass and can end with fewer rows than the ones before them.
            for (int n = 0; n < 100; n++)
                for (int r = 0; r < readers.Length; r++)
                {
                    var row = new IQualifiedDouble[readers[r].DatumDscrs.Count];
                    if (readers[r].Read(1000, row, 0) < 1)
                        return rows.Select(l => l.ToArray()).ToArray();
                    rows[r].Add(row.Select(q => q.Value).ToArray());
                }
            // A reader that still returns data after 100 passes fails the test instead of looping
            // forever.
            throw new InvalidOperationException("data never ended");
        }

        static double[] Column(double[][] rows, int k) { return rows.Select(r => r[k]).ToArray(); }

        /// <summary>
        /// Checks the lengths first and then each element to 9 decimal places, so a missing or
        /// extra row fails as well as a wrong value.
        /// </summary>
        static void Near(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int n = 0; n < expected.Length; n++)
                Assert.Equal(expected[n], actual[n], 9);
        }

        [Fact]
        public void BiasAndSweepRunOfflineThroughTheDummyResistor()
        {
            var context = Offline();
            Assert.Equal("E5270B", context.Configuration.MainFrame.Model);
            SmuDescriptor a = context.Configuration.Map.GetSmuDescriptor(0), b = context.Configuration.Map.GetSmuDescriptor(1);
            var bias = new MultiChannelBiasSetup(context);
            // Sequence.Add returns the base setup type, so it is cast to the IV bias setup before
            // VBias is chosen.
            var vb = (SmuIvBiasSetup)bias.Sequence.Add(b);
            vb.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
            vb.VBias.Source = new QualifiedDouble(1.5);
            vb.VBias.Compliance = new QualifiedDouble(0.01);
            var source = new IvSweepSourceSetup(context, a, SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
            source.Primary.VSweep.Start = new QualifiedDouble(1);
            source.Primary.VSweep.Stop = new QualifiedDouble(4);
            // Start 1, stop 4 and width 1 give the four steps 1, 2, 3 and 4.
            source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
            source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
            var monitor = new IvSweepMonitorSetup(context);
            monitor.Sequence.Add(a);
            var data = new DatumDescriptorSet();
            // Bias and sweep are both collected, inspected and selected before any SetUp is sent.
            bias.CollectData(data);
            source.CollectData(data);
            bias.Inspect();
            source.Inspect();
            IChannelDataReader biased = bias.SelectData(data), forced = source.SelectData(data), measured = monitor.SelectData(data);
            bias.SetUp();
            source.SetUp();
            new IvSweepTimingSetup(context).SetUp();
            monitor.SetUp();
            new InternalTrigger(context).Trigger();

            // Measured is listed first so that its end stops the read; rows[0] is measured,
            // rows[1] forced and rows[2] biased.
            var rows = ReadAll(measured, forced, biased);
            Near(new[] { 1.0, 2, 3, 4 }, Column(rows[1], 0));
            // Through 1 kOhm, the sweep's 1 to 4 V give 1 to 4 mA.
            Near(new[] { 1e-3, 2e-3, 3e-3, 4e-3 }, Column(rows[0], 0));
            // The bias reader's first row holds the constant 1.5 source value.
            Assert.Equal(1.5, rows[2][0][0]);
        }

        [Fact]
        public void ListSweepReadsEachListedStepThroughTheDummyResistor()
        {
            var context = Offline();
            SmuDescriptor a = context.Configuration.Map.GetSmuDescriptor(0);
            var source = new IvListSweepSourceSetup(context, SmuDescriptor.CreateVirtual());
            SmuIvListSweepSetup s = source.Primary.Sequence.Add(a);
            s.Effective = SmuIvListSweepSetup.SetupSwitch.VSweep;
            // The list holds three voltages, which the loop below forces one at a time by step
            // index.
            s.Sweep.Sources = new QualifiedDoubleTable(new[] { 0.5, -1.2, 2.0 }, new QualifiedDouble(0));
            s.Sweep.Compliance = new QualifiedDouble(0.01);
            var timing = new IvListSweepTimingSetup(context);
            var monitor = new IvListSweepMonitorSetup(context);
            monitor.Sequence.Add(a);
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            source.Inspect();
            var measured = monitor.SelectData(data);
            source.SetUp();
            timing.SetUp();
            monitor.SetUp();

            // Each step's source and timing commands are queued on the context's command writer,
            // and a fresh trigger runs them. The first row read after that trigger is then
            // checked.
            var cuio = (ICommandWriter)context.Cuio;
            for (int i = 0; i < 3; i++)
            {
                cuio.Enqueue(source.Primary.Step(i));
                cuio.Enqueue(timing.Step(i));
                new InternalTrigger(context).Trigger();
                // For example, step 1 forces -1.2, so the single measured datum is -0.0012.
                Near(new[] { new[] { 0.5, -1.2, 2.0 }[i] / 1000 }, ReadAll(measured)[0][0]);
            }
        }

        [Fact]
        public void MockUpsReportTheModelAskedForWithTheirModules()
        {
            var mockUps = new[]
            {
                UnitConfiguration.MockUpE5270B(new NullControlUnitIO()),
                UnitConfiguration.MockUpE5260A(new NullControlUnitIO(), "E5260A"),
                UnitConfiguration.MockUpE5262A(new NullControlUnitIO(), "E5262A"),
                UnitConfiguration.MockUpE5263A(new NullControlUnitIO(), "E5263A"),
            };
            // Called without a model string, the first mock-up reports its own model. Each mock-up
            // reports its model and ROM revision joined by a space.
            Assert.Equal(new[] { "E5270B B.01.13", "E5260A B.01.10", "E5262A B.01.10", "E5263A B.01.10" },
                mockUps.Select(c => c.MainFrame.Model + " " + c.MainFrame.RomRevision));
            // Each mock-up lists its SMU modules with their channel numbers in order; the lists
            // differ in length and numbering from one mainframe to the next.
            Assert.Equal(new[]
                {
                    "E5281B@1 E5281B@2 E5287A@3 E5287A/E5288A@4 E5280B@6 E5280B@8",
                    "E5291A@1 E5291A@2 E5291A@3 E5291A@4 E5290A@6 E5290A@8",
                    "E5291A@1 E5291A@2",
                    "E5291A@1 E5290A@2",
                },
                mockUps.Select(c => string.Join(" ", c.GetSmus().Select(s => s.Model + "@" + s.Channel.Number))));
        }

        [Fact]
        public void UnknownModelFallsBackToTheMockUpsOwn()
        {
            var configuration = UnitConfiguration.MockUpE5263A(new NullControlUnitIO(), "E9999X");

            // A model the mock-up does not know is ignored: the mock-up keeps its own model and
            // reports an empty ROM revision.
            Assert.Equal("E5263A", configuration.MainFrame.Model);
            Assert.Equal(string.Empty, configuration.MainFrame.RomRevision);
        }

        [Fact]
        public void DoubleCurrentSweepReadsVoltageAndTimeStamps()
        {
            var context = Offline();
            SmuDescriptor a = context.Configuration.Map.GetSmuDescriptor(0);
            var source = new IvSweepSourceSetup(context, a, SmuDescriptor.CreateVirtual());
            source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.ISweep;
            // A double locus over 1, 2 and 3 mA gives six points, forward and then back.
            source.Primary.ISweep.Locus = SweepMode.DoubleLocus;
            source.Primary.ISweep.Start = new QualifiedDouble(1e-3);
            source.Primary.ISweep.Stop = new QualifiedDouble(3e-3);
            source.Primary.ISweep.StepWidth = new QualifiedDouble(1e-3);
            source.Primary.ISweep.Compliance = new QualifiedDouble(10);
            var monitor = new IvSweepMonitorSetup(context) { TimeStampName = "t" };
            ((SmuIvMonitorSetup)monitor.Sequence.Add(a)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
            var data = new DatumDescriptorSet();
            source.CollectData(data);
            // The monitor collects time stamps under the name "t", and they arrive as column 0 of
            // the measured rows, ahead of the voltage.
            monitor.CollectTimeStampData(data);
            var measured = monitor.SelectData(data);
            source.SetUp();
            new IvSweepTimingSetup(context).SetUp();
            monitor.SetUp();
            new InternalTrigger(context).Trigger();

            var rows = ReadAll(measured)[0];
            Near(new[] { 0, 0.001, 0.002, 0.003, 0.004, 0.005 }, Column(rows, 0));
            // With the voltage monitored across 1 kOhm, 1 mA gives 1 V, so the double locus reads
            // 1, 2, 3, 3, 2, 1.
            Near(new[] { 1.0, 2, 3, 3, 2, 1 }, Column(rows, 1));
        }
    }
}
