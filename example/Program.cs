// The start: drives the library end to end on the simulated mainframe (or offline with --offline):
// identifies the mainframe, lists its SMUs, connects the first one, runs a voltage staircase sweep on it
// with its current monitored, and prints forced voltage against measured current.
// Usage: dotnet run --project example [--offline] [start stop steps]
using System;
using System.Globalization;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using LormeTix.Simulator;

/// <summary>
/// Reads an optional --offline flag and up to three numbers (sweep start, stop and step count) from
/// the command line. It builds a setup context on either a mock configuration or a simulated
/// mainframe. It prints the mainframe and its SMUs, connects the first SMU, and configures a
/// voltage sweep on that SMU with the same SMU monitored. It collects and selects the data, sends
/// the setups, triggers, and prints one line per sample.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        bool offline = args.Contains("--offline");
        // Every argument not starting with "--" must parse as an invariant-culture double; any
        // other text throws FormatException before anything runs.
        double[] numbers = args.Where(a => !a.StartsWith("--")).Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
        // Missing numbers fall back to a sweep from 0 to 1 in 5 steps.
        double start = numbers.Length > 0 ? numbers[0] : 0, stop = numbers.Length > 1 ? numbers[1] : 1;
        // The step count is truncated to an integer, so "4.9" gives 4.
        int steps = numbers.Length > 2 ? (int)numbers[2] : 5;

        UnitConfiguration configuration;
        ISetupContext context;
        if (offline)
        {
            context = new NullSetupContext(UnitConfiguration.MockUpE5270B(new NullControlUnitIO()));
            configuration = context.Configuration;
        }
        else
        {
            var mainframe = new SimulatedMainFrame(1000, "E5280B", "E5281B", "E5287A/E5288A");
            // The configuration and the setup context share this one ControlUnitIO.
            var cuio = new ControlUnitIO(mainframe);
            configuration = new UnitConfiguration(cuio);
            // A new MatrixConfiguration stands for no switching matrix.
            context = new SetupContext(configuration, cuio, new MatrixSetupContext(new MatrixConfiguration()));
        }

        Console.WriteLine("Model {0}, ROM {1}", configuration.MainFrame.Model, configuration.MainFrame.RomRevision);
        foreach (Smu smu in configuration.GetSmus())
            Console.WriteLine("  {0} {1} in slot {2}, channel {3}", smu.Model, smu.GetType().Name, smu.Slot.Code, smu.Channel.Number);

        SmuDescriptor first = configuration.Map.GetSmuDescriptor(0);
        var ports = new MultiChannelPortSetup(context);
        ports.Add(first);
        ports.SetUp();

        var source = new IvSweepSourceSetup(context, first, SmuDescriptor.CreateVirtual());
        source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
        source.Primary.VSweep.Start = new QualifiedDouble(start);
        source.Primary.VSweep.Stop = new QualifiedDouble(stop);
        // The step width spreads steps points over the span: 0 to 1 in 5 steps gives (1 - 0) / 4 =
        // 0.25, so 0, 0.25, 0.5, 0.75, 1.
        source.Primary.VSweep.StepWidth = new QualifiedDouble((stop - start) / (steps - 1));
        source.Primary.VSweep.Compliance = new QualifiedDouble(0.1);
        var monitor = new IvSweepMonitorSetup(context);
        monitor.Sequence.Add(first);
        var timing = new IvSweepTimingSetup(context);

        // Both selections below come from this set, so they are made after CollectData and Inspect
        // and before the setups are sent.
        var data = new DatumDescriptorSet();
        source.CollectData(data);
        source.Inspect();
        var forced = source.SelectData(data);
        var measured = monitor.SelectData(data);
        source.SetUp();
        timing.SetUp();
        monitor.SetUp();
        // The trigger comes last, after the source, timing and monitor setups are sent.
        new InternalTrigger(context).Trigger();

        Console.WriteLine("{0,12} {1,14}", first.VName + " [V]", first.IName + " [mA]");
        var v = new IQualifiedDouble[forced.DatumDscrs.Count];
        var i = new IQualifiedDouble[measured.DatumDscrs.Count];
        // Stops after SampleCount points, or as soon as either read returns 0; only element 0 of
        // each buffer is printed, with the current scaled to mA (0.002 prints as 2).
        for (int n = 0; n < source.Primary.VSweep.SampleCount && forced.Read(10000, v, 0) > 0 && measured.Read(10000, i, 0) > 0; n++)
            Console.WriteLine("{0,12:G6} {1,14:G6}", v[0].Value, i[0].Value * 1e3);
        ports.SetDown();
    }
}
