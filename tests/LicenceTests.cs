// The licence check stays in force. The first XE enqueued arms ControlUnitIO's licence timer; when it runs
// out, AssertOnline claims the licence features and the licence stand-in refuses every claim.
using System;
using System.Linq;
using System.Reflection;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.License.ServiceInterface;
using Xunit;

namespace LormeTix.Tests
{
    public class LicenceTests
    {
        // Makes the licence timer run out now, as its callback does after the delay.
        static void RunOut(ControlUnitIO cuio)
        {
            // Looks up the private callback by name. If it is renamed, GetMethod returns null and
            // every test here fails.
            typeof(ControlUnitIO).GetMethod("tmCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cuio, new object[] { cuio });
        }

        [Fact]
        public void AfterTheFirstMeasurementTheLicenceClaimIsRefused()
        {
            var rig = new Rig();
            MainFrame mainFrame = rig.Configuration.MainFrame;
            // The licensing host id is this machine's name.
            Assert.Equal(Environment.MachineName, mainFrame.LicensingHostId);

            new InternalTrigger(rig.Context).Trigger();
            Assert.Equal("XE", rig.Mainframe.Log.Last());
            RunOut(rig.Cuio);

            var refusal = Assert.Throws<FunctionNotLicensedException>(() => rig.Cuio.AssertOnline());
            // The refusal names the feature that was claimed.
            Assert.Contains("extensionSupportE5270B", refusal.Feature);
            // Line frequencies remain readable after the refusal.
            Assert.Equal(new[] { "50Hz", "60Hz" }, Enumerable.Range(0, mainFrame.LineFrequencies.Count).Select(k => mainFrame.LineFrequencies[k].Name));
        }

        [Fact]
        public void NoClaimUntilTheTimerArmedByXeRunsOut()
        {
            var armed = new Rig();
            new InternalTrigger(armed.Context).Trigger();
            // XE armed the timer, but it has not run out yet, so nothing is claimed.
            armed.Cuio.AssertOnline();

            var unarmed = new Rig();
            // A command other than XE does not arm the timer, so running the callback out claims
            // nothing.
            unarmed.Cuio.Enqueue(new Tsr());
            RunOut(unarmed.Cuio);
            unarmed.Cuio.AssertOnline();
        }

        [Fact]
        public void RefusalStaysAfterFurtherMeasurements()
        {
            var rig = new Rig();
            new InternalTrigger(rig.Context).Trigger();
            RunOut(rig.Cuio);
            Assert.Throws<FunctionNotLicensedException>(() => rig.Cuio.AssertOnline());

            // Once refused, a further measurement does not lift the refusal.
            new InternalTrigger(rig.Context).Trigger();
            Assert.Throws<FunctionNotLicensedException>(() => rig.Cuio.AssertOnline());
        }
    }
}
