// Test wiring: the real classes joined as example/Program.cs joins them, on the simulated mainframe.
using Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using LormeTix.Simulator;

namespace LormeTix.Tests
{
    /// <summary>A simulated mainframe with the library connected to it.</summary>
    public sealed class Rig
    {
        public readonly SimulatedMainFrame Mainframe;
        public readonly ControlUnitIO Cuio;
        public readonly UnitConfiguration Configuration;
        public readonly SetupContext Context;

        /// <summary>HPSMU in slot 1, MPSMU in slot 2, HRSMU with ASU in slot 3, 1 kOhm on every channel.</summary>
        public Rig()
            : this(ControlUnitIO.ResponseWaiting.Synchronous, 1000, "E5280B", "E5281B", "E5287A/E5288A")
        {
        }

        /// <summary>
        /// Module names fill slots in order, starting at slot 1; resistance is the load the
        /// simulator puts on every channel.
        /// </summary>
        public Rig(ControlUnitIO.ResponseWaiting waiting, double resistance, params string[] modules)
        {
            // Each object below takes the one before it, so this order is fixed.
            Mainframe = new SimulatedMainFrame(resistance, modules);
            Cuio = new ControlUnitIO(Mainframe, waiting);
            Configuration = new UnitConfiguration(Cuio);
            // The matrix context is a new, empty one: these tests use no switching matrix.
            Context = new SetupContext(Configuration, Cuio, new MatrixSetupContext(new MatrixConfiguration()));
        }
    }
}
