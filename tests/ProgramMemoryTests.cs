using System;
using System.Linq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Xunit;
using static LormeTix.Tests.ConnectionTests;

namespace LormeTix.Tests
{
    /// <summary>Job 3: store commands in program memory.</summary>
    public class ProgramMemoryTests
    {
        [Fact]
        public void Timing()
        {
            var rig = new Rig();
            var sw = System.Diagnostics.Stopwatch.StartNew();
            rig.Cuio.OpenQueue();
            for (int i = 0; i < 1001; i++) rig.Cuio.Enqueue(new Cn());
            Assert.Equal(0, sw.ElapsedMilliseconds);
        }
    }
}
