using System;
using System.Linq;
using System.Threading;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Xunit;
namespace LormeTix.Tests
{
    public class ZzJobAScratch
    {
        [Fact]
        public void SrqDrain()
        {
            var rig = new Rig(ControlUnitIO.ResponseWaiting.Asynchronous, 1000, "E5280B");
            var f = typeof(ControlUnitIO).GetField("srq", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var q = (System.Collections.Queue)f.GetValue(rig.Cuio);
            var sb = new System.Text.StringBuilder();
            for (int k = 0; k < 5; k++)
            {
                rig.Cuio.Reset();
                var sw = System.Diagnostics.Stopwatch.StartNew();
                int c0; lock (q.SyncRoot) c0 = q.Count;
                while (true) { lock (q.SyncRoot) if (q.Count == 0) break; Thread.Sleep(1); }
                sb.AppendFormat("{0}:{1}ms ", c0, sw.ElapsedMilliseconds);
            }
            var sw2 = System.Diagnostics.Stopwatch.StartNew();
            rig.Cuio.Reset();
            bool r = rig.Cuio.WaitForIssue(TimeSpan.FromSeconds(1));
            sb.AppendFormat("issue {0} {1}", r, sw2.ElapsedMilliseconds);
            System.IO.File.AppendAllText("/tmp/lx/jobA/drain.txt", sb + "\n");
        }
    }
}
