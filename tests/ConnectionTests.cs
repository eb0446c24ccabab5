/*
 * Drives ControlUnitIO and MainFrame against the simulated mainframe in Rig and checks the command
 * text each call logs. Covers identification and line frequency, null argument checks, error
 * clearing, the WZ? wait for zero output, reset and clear presets, and buffer clearing. Also
 * covers the interlock and error events, which the tests wait for with timeouts. Dv builds the DC
 * voltage command that InstrumentErrorTests also uses to make the instrument queue errors.
 */
using System;
using System.Linq;
using System.Threading;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Xunit;
using Waiting = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ControlUnitIO.ResponseWaiting;

namespace LormeTix.Tests
{
    /// <summary>Connect to and identify the mainframe.</summary>
    public class ConnectionTests
    {
        // A DC voltage on a channel, through the library's command.
        internal static Dv Dv(int channel, double volts)
        {
            // Compliance is fixed at 0.01, and Channel.Decode turns the plain channel number into
            // the library's Channel.
            return new Dv { Channel = Channel.Decode(channel), Source = volts, Compliance = 0.01 };
        }

        [Theory]
        [InlineData(Waiting.Synchronous)]
        [InlineData(Waiting.Asynchronous)]
        public void IdentifiesTheMainframeAndSetsTheLineFrequency(Waiting waiting)
        {
            // The test runs once per waiting mode, and both must produce the same log.
            var rig = new Rig(waiting, 1000, "E5280B", "E5281B");
            rig.Mainframe.Model = "E5263A";
            rig.Mainframe.RomRevision = "A.02.03";

            var mainFrame = new MainFrame(rig.Cuio);
            Assert.Equal("E5263A", mainFrame.Model);
            Assert.Equal("A.02.03", mainFrame.RomRevision);
            // The simulated mainframe starts at 50 Hz. Setting 60 Hz sends XXLFQ 60 between
            // XXENTER and XXEXIT. Reading it back sends BC and XXLFQ? in their own XXENTER/XXEXIT
            // pair, which makes up the last seven log entries.
            Assert.Same(MainFrame.LineFreqOption.LF50Hz, mainFrame.LineFrequency);
            mainFrame.LineFrequency = MainFrame.LineFreqOption.LF60Hz;
            Assert.Equal(60, rig.Mainframe.LineFrequency);
            Assert.Same(MainFrame.LineFreqOption.LF60Hz, mainFrame.LineFrequency);
            Assert.Equal(new[] { "XXENTER", "XXLFQ 60", "XXEXIT", "XXENTER", "BC", "XXLFQ?", "XXEXIT" }, rig.Mainframe.Log.Skip(rig.Mainframe.Log.Count - 7));

            rig.Cuio.ClearError();
            Assert.True(rig.Cuio.WaitForZero());
            rig.Cuio.Reset();
            // The identification string carries the model and ROM revision set on the simulated
            // mainframe above.
            Assert.Equal("Agilent Technologies,E5263A,0,A.02.03", rig.Cuio.QueryAsString(new IdnQ()));
            Assert.Contains("*RST", rig.Mainframe.Log);
        }

        [Fact]
        public void NullIoOrControlUnitIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => new ControlUnitIO(null));
            Assert.Throws<ArgumentNullException>(() => new ControlUnitIO(null, Waiting.Synchronous));
            Assert.Throws<ArgumentNullException>(() => new MainFrame(null));
            Assert.Throws<ArgumentNullException>(() => new Rig().Cuio.QueryAsString(null));
        }

        [Fact]
        public void LineFrequencyComesFromTheInstrumentAndAnUnknownOneIsRefused()
        {
            var rig = new Rig();
            // The LineFrequency getter reads the instrument, so a change made on the simulated
            // mainframe shows through MainFrame without any set call.
            rig.Mainframe.LineFrequency = 60;
            Assert.Same(MainFrame.LineFreqOption.LF60Hz, rig.Configuration.MainFrame.LineFrequency);

            int sent = rig.Mainframe.Log.Count;
            // A descriptor outside the known options is refused before anything is sent, so the
            // log length is unchanged.
            Assert.Throws<ArgumentException>(() => rig.Configuration.MainFrame.LineFrequency = new Agilent.B1500.DataModels.Descriptor("55Hz"));
            Assert.Equal(sent, rig.Mainframe.Log.Count);
        }

        [Fact]
        public void ClearErrorReadsTheErrorsOneByOneUntilNone()
        {
            var rig = new Rig(Waiting.Synchronous, 1000, "E5280B");
            // Rig has only one module here, and the DV commands to channels 2 and 3 each queue an
            // error. ClearError reads ERR? 1 for each error plus one more read that finds none:
            // three in all. Afterwards ERR? answers all zeros.
            rig.Cuio.Write(Dv(2, 1));
            rig.Cuio.Write(Dv(3, 1));
            int sent = rig.Mainframe.Log.Count;

            rig.Cuio.ClearError();

            Assert.Equal(new[] { "ERR? 1", "ERR? 1", "ERR? 1" }, rig.Mainframe.Log.Skip(sent));
            Assert.Equal("0,0,0,0", rig.Cuio.QueryAsString(new ErrQ()));
        }

        [Fact]
        public void WaitForZeroIsFalseWhileAnOutputIsAboveZero()
        {
            var rig = new Rig();
            // CN turns the outputs on, so 5 V on channel 1 keeps WaitForZero false. After forcing
            // 0 V it returns true, and its 3 second timeout is sent as WZ? 3.
            rig.Cuio.Write(new Cn());
            rig.Cuio.Write(Dv(1, 5));
            Assert.False(rig.Cuio.WaitForZero());
            rig.Cuio.Write(Dv(1, 0));
            Assert.True(rig.Cuio.WaitForZero(TimeSpan.FromSeconds(3)));
            Assert.Equal("WZ? 3", rig.Mainframe.Log.Last());
        }

        [Fact]
        public void ResetAndClearPresetTheInstrumentAgain()
        {
            var rig = new Rig(Waiting.Asynchronous, 1000, "E5280B");
            // These are the commands sent after *RST to bring the instrument to the preset state.
            // Clear sends the same five without *RST.
            string[] preset = { "CM 0", "ACH", "*SRE 57", "XXENTER", "XXEXIT" };
            rig.Cuio.Write(new Cn());
            int sent = rig.Mainframe.Log.Count;

            rig.Cuio.Reset();
            Assert.Equal(new[] { "*RST" }.Concat(preset), rig.Mainframe.Log.Skip(sent));
            // Reset turns off the output that CN enabled.
            Assert.False(rig.Mainframe.IsOutputOn(1));
            rig.Cuio.Clear();
            // sent + 6 skips *RST and the five preset commands that Reset sent.
            Assert.Equal(preset, rig.Mainframe.Log.Skip(sent + 6));
        }

        [Fact]
        public void ClearBufferDiscardsAnUnreadAnswer()
        {
            var rig = new Rig();
            // The *IDN? answer is left unread. ClearBuffer drops it, so the *OPC? query reads its
            // own answer, 1, instead of the identification.
            rig.Cuio.Write(new IdnQ());
            rig.Cuio.ClearBuffer();
            Assert.Equal("1", rig.Cuio.QueryAsString(new OpcQ()));
        }

        [Fact]
        public void StatusByteRaisesInterlockAndErrorEvents()
        {
            var rig = new Rig();
            var interlock = new ManualResetEventSlim();
            var error = new ManualResetEventSlim();
            var unhandled = new ManualResetEventSlim();
            // Opening the interlock raises InterlockOpened alone. The DV on channel 5 then raises
            // ErrorOccurred, and because a handler is attached, ErrorUnhandled stays silent.
            rig.Cuio.InterlockOpened += (s, e) => interlock.Set();
            rig.Cuio.ErrorOccurred += (s, e) => error.Set();
            rig.Cuio.ErrorUnhandled += (s, e) => unhandled.Set();

            rig.Mainframe.InterlockOpen = true;
            Assert.True(interlock.Wait(2000));
            Assert.False(error.IsSet);
            rig.Cuio.Write(Dv(5, 1));
            Assert.True(error.Wait(2000));
            // A short wait is enough to show that no unhandled event follows.
            Assert.False(unhandled.Wait(200));
        }

        [Fact]
        public void WaitForIssueWaitsOutPendingStatusNotices()
        {
            var rig = new Rig();
            // Each handler call sleeps, so the notices from four errors pile up. WaitForIssue must
            // still return true within two seconds.
            rig.Cuio.ErrorOccurred += (s, e) => Thread.Sleep(20);
            for (int n = 0; n < 4; n++)
                rig.Cuio.Write(Dv(5, 1));
            Assert.True(rig.Cuio.WaitForIssue(TimeSpan.FromSeconds(2)));
        }

        [Fact]
        public void AnErrorNobodyHandlesIsReportedAsUnhandled()
        {
            var rig = new Rig();
            var unhandled = new ManualResetEventSlim();
            // With no ErrorOccurred handler attached, the same error raises ErrorUnhandled
            // instead.
            rig.Cuio.ErrorUnhandled += (s, e) => unhandled.Set();
            rig.Cuio.Write(Dv(5, 1));
            Assert.True(unhandled.Wait(2000));
        }
    }
}
