/*
 * Checks that errors queued by the simulated mainframe come back from ThrowOnError, called on a
 * MultiChannelPortSetup or through the static Setup form, as typed exceptions. Error 121 from a DV
 * to the empty slot 2 becomes GenericSetupException, and an open interlock becomes
 * InterlockOpenException. Only the first queued error is thrown, and a later call finds the queue
 * empty. A mask of error codes lets listed codes pass.
 */
using System;
using System.Linq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Xunit;
using static LormeTix.Tests.ConnectionTests;
using Waiting = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ControlUnitIO.ResponseWaiting;

namespace LormeTix.Tests
{
    /// <summary>Report the instrument's errors.</summary>
    public class InstrumentErrorTests
    {
        [Fact]
        public void AnErrorTheInstrumentReportsComesBackAsTheMatchingSetupException()
        {
            var rig = new Rig(Waiting.Synchronous, 1000, "E5280B", "0");
            var setup = new MultiChannelPortSetup(rig.Context);

            rig.Cuio.Write(Dv(2, 1));
            // Each ThrowOnError clears what it read, so the call after the interlock exception no
            // longer throws.
            Assert.Equal(121, Assert.Throws<GenericSetupException>(() => setup.ThrowOnError()).Code);
            rig.Mainframe.InterlockOpen = true;
            rig.Cuio.Write(Dv(1, 50));
            Assert.Throws<InterlockOpenException>(() => Setup.ThrowOnError(rig.Context));
            setup.ThrowOnError();

            setup.WaitForCompletion();
            // WaitForCompletion sends BC followed by *OPC?.
            Assert.Equal(new[] { "BC", "*OPC?" }, rig.Mainframe.Log.Skip(rig.Mainframe.Log.Count - 2));
        }

        [Fact]
        public void ThrowOnErrorReadsTheErrorsThenClearsThem()
        {
            var rig = new Rig();
            var setup = new MultiChannelPortSetup(rig.Context);
            int sent = rig.Mainframe.Log.Count;
            setup.ThrowOnError();
            // With no error queued, ThrowOnError still sends BC, ERR? and one ERR? 1 read.
            Assert.Equal(new[] { "BC", "ERR?", "ERR? 1" }, rig.Mainframe.Log.Skip(sent));
        }

        [Fact]
        public void TheFirstOfSeveralErrorsComesBack()
        {
            var rig = new Rig(Waiting.Synchronous, 1000, "E5280B", "0");
            rig.Mainframe.InterlockOpen = true;
            rig.Cuio.Write(Dv(2, 1));
            rig.Cuio.Write(Dv(1, 50));
            // The 121 queued first wins over the interlock error. The second call then finds
            // nothing, so both errors were cleared.
            Assert.Equal(121, Assert.Throws<GenericSetupException>(() => Setup.ThrowOnError(rig.Context)).Code);
            Setup.ThrowOnError(rig.Context);
        }

        [Fact]
        public void AMaskedErrorIsPassedOverAndAnotherIsNot()
        {
            var rig = new Rig(Waiting.Synchronous, 1000, "E5280B", "0");
            // The mask holds a null entry and code 121. Code 121 is passed over, but the interlock
            // error is not.
            var mask = new[] { null, new ErrorCode(121) };
            rig.Cuio.Write(Dv(2, 1));
            Setup.ThrowOnError(rig.Context, mask);

            rig.Mainframe.InterlockOpen = true;
            rig.Cuio.Write(Dv(1, 50));
            Assert.Throws<InterlockOpenException>(() => Setup.ThrowOnError(rig.Context, mask));
        }
    }
}
