/*
 * Tests the queue that stores commands in program memory. While the queue is open, each Enqueue
 * call becomes one numbered program between ST and END, and FlushQueue runs the stored programs
 * with a single RU. ResetQueue scratches the stored programs, and later commands are sent at once.
 * Numbers start at 1001 and restart after a flush, and a memory holding 1000 programs is run
 * before more is stored.
 */
using System;
using System.Linq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Xunit;
using static LormeTix.Tests.ConnectionTests;

namespace LormeTix.Tests
{
    /// <summary>Store commands in program memory.</summary>
    public class ProgramMemoryTests
    {
        [Fact]
        public void QueuedCommandsAreStoredThenRunScratchedOrSentAtOnce()
        {
            var rig = new Rig();
            int sent = rig.Mainframe.Log.Count;

            rig.Cuio.OpenQueue();
            Assert.True(rig.Cuio.Enqueue(new Cn(Channel.Decode(1))));
            // The array becomes a single program, 1002, holding both DV commands.
            Assert.True(rig.Cuio.Enqueue(new ICommand[] { Dv(1, 1), Dv(2, 2) }));
            Assert.False(rig.Mainframe.IsOutputOn(1));
            rig.Cuio.FlushQueue();
            Assert.True(rig.Mainframe.IsOutputOn(1));
            rig.Cuio.ResetQueue();
            // After ResetQueue, Enqueue returns false and CL is sent directly, turning channel 1
            // off.
            Assert.False(rig.Cuio.Enqueue(new Cl()));
            Assert.False(rig.Mainframe.IsOutputOn(1));

            Assert.Equal(new[] { "ST 1001", "CN 1", "END", "ST 1002", "DV 1,0,1,0.01", "DV 2,0,2,0.01", "END",
                "RU 1001,1002", "SCR 1001", "SCR 1002", "CL" }, rig.Mainframe.Log.Skip(sent));
        }

        [Fact]
        public void FlushRestartsTheNumbersAndAnEmptyFlushRunsNothing()
        {
            var rig = new Rig();
            rig.Cuio.OpenQueue();
            rig.Cuio.FlushQueue();
            int sent = rig.Mainframe.Log.Count;
            rig.Cuio.Enqueue(new Cn());
            rig.Cuio.FlushQueue();
            rig.Cuio.Enqueue(new Cl());
            rig.Cuio.CloseQueue();
            rig.Cuio.Enqueue(new Cn());
            // The empty flush sends nothing, and after it the next program is 1001 again. After
            // CloseQueue, the stored CL program is not run and CN goes out directly.
            Assert.Equal(new[] { "ST 1001", "CN", "END", "RU 1001,1001", "ST 1001", "CL", "END", "CN" }, rig.Mainframe.Log.Skip(sent));
        }

        [Fact]
        public void AFullProgramMemoryIsRunBeforeStoringMore()
        {
            var rig = new Rig();
            rig.Cuio.OpenQueue();
            for (int n = 1001; n <= 2000; n++)
                rig.Cuio.Enqueue(new Cl());
            int sent = rig.Mainframe.Log.Count;
            rig.Cuio.Enqueue(new Cn());
            // Programs 1001 to 2000 fill the memory, so the next Enqueue first runs them all and
            // then stores CN as 1001.
            Assert.Equal(new[] { "RU 1001,2000", "ST 1001", "CN", "END" }, rig.Mainframe.Log.Skip(sent));
        }

        [Fact]
        public void EnqueueOfNullIsRefusedAndSendsNothing()
        {
            var rig = new Rig();
            rig.Cuio.OpenQueue();
            int sent = rig.Mainframe.Log.Count;
            Assert.Throws<ArgumentNullException>(() => rig.Cuio.Enqueue((ICommand)null));
            Assert.Throws<ArgumentNullException>(() => rig.Cuio.Enqueue(new ICommand[] { new Cn(), null }));
            // A null inside an array is refused as well, and even the valid Cn before it is not
            // stored.
            Assert.Equal(sent, rig.Mainframe.Log.Count);
        }
    }
}
