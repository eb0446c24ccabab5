// Stand-in for the LormeTix (E5270B-class) mainframe on its GPIB bus, which can't be had here: a simulated instrument
// behind IDeviceIO. It takes the FLEX command texts (one or several per Write, separated by ';' and/or CR/LF), keeps
// the instrument's state and answers from it: *IDN?, UNT?, ERR?, *OPC?, WZ?, the line frequency; the
// status byte (bit 0 data ready, 3 interlock open, 4 set ready, 5 error, 6 RQS) through ReadStatusByte, and
// SrqAsserted for the bits *SRE enables; program memory (ST/END, RU, SCR). Sources, sweeps and XE are in
// SimulatedMainFrame.Measurement.cs; each channel's module and resistor to ground in SimulatedChannel.cs.
namespace LormeTix.Simulator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using Agilent.B1500.Instrumentation.Bus;
    using Agilent.B1500.Instrumentation.Bus.ServiceInterface;

    public partial class SimulatedMainFrame : IDeviceIO
    {
        /// <summary>Module slots of the mainframe; channel n is the module in slot n.</summary>
        public const int SlotCount = 8;

        // Error codes queued for ERR? (E5270B programming guide).
        private const int UndefinedCommand = 100;
        private const int IncorrectNumericData = 102;
        private const int IncorrectParameterCount = 104;
        private const int IncorrectParameterValue = 120;
        private const int ChannelNotInstalled = 121;
        private const int OutputSwitchOff = 200;
        private const int InterlockOpenError = 202;

        // Status byte bits.
        private const int DataReadyBit = 0x01;
        private const int InterlockOpenBit = 0x08;
        private const int SetReadyBit = 0x10;
        private const int ErrorBit = 0x20;
        private const int RqsBit = 0x40;

        /// <summary>A mainframe with the given modules (model per slot, e.g. "E5280B", "E5281B", "E5287A"; "0", null or
        /// a missing entry for an empty slot) and <paramref name="resistance"/> ohm from each channel to ground.</summary>
        public SimulatedMainFrame(double resistance, params string[] modules)
        {
            if (modules == null)
                throw new ArgumentNullException("modules");
            if (modules.Length > SlotCount)
                throw new ArgumentException("At most " + SlotCount + " modules.", "modules");

            this.channels = new SimulatedChannel[SlotCount + 1];
            for (int n = 1; n <= SlotCount; n++)
            {
                string model = n <= modules.Length && !string.IsNullOrEmpty(modules[n - 1]) ? modules[n - 1] : "0";
                this.channels[n] = new SimulatedChannel(model, resistance);
            }
            this.Model = "E5270B";
            this.RomRevision = "B.01.10";
            this.Timeout = 10000;
            this.ListSeparator = ",";
            this.lineFrequency = 50;
            this.ResetMeasurement();
        }

        public event SrqEventHandler SrqAsserted;

        /// <summary>Model answered by *IDN?.</summary>
        public string Model { get; set; }

        /// <summary>ROM revision answered by *IDN?.</summary>
        public string RomRevision { get; set; }

        /// <summary>
        /// Timeout only goes into the timeout exception's value in this stub; no read here waits
        /// for it.
        /// </summary>
        public int Timeout { get; set; }

        public string ListSeparator { get; set; }

        /// <summary>Power line frequency in Hz (50 or 60), as the line-frequency command sets it.</summary>
        public int LineFrequency
        {
            get { lock (this.sync) return this.lineFrequency; }
            set
            {
                if (value != 50 && value != 60)
                    throw new ArgumentOutOfRangeException("value");
                lock (this.sync) this.lineFrequency = value;
            }
        }

        /// <summary>Test hook: opens or closes the interlock (status byte bit 3; outputs over 42 V are refused
        /// while it is open). Raises SrqAsserted when *SRE enables the bit.</summary>
        public bool InterlockOpen
        {
            get { lock (this.sync) return this.interlockOpen; }
            set
            {
                lock (this.sync) this.interlockOpen = value;
                this.RaiseSrq();
            }
        }

        /// <summary>The command texts received, in order (the ones run from program memory are not repeated).</summary>
        public IList<string> Log
        {
            get { lock (this.sync) return this.log.ToArray(); }
        }

        public bool IsOutputOn(int channel)
        {
            lock (this.sync) return this.GetChannel(channel).On;
        }

        /// <summary>The parameters last sent with a command that is only kept (AV, AZ, WM, FL, ...; per channel
        /// "RI 1", "SSR 2", ...; per ADC/type "AIT 0", "WAT 1"), or null when it was not sent.</summary>
        public string GetSetting(string command)
        {
            lock (this.sync)
            {
                string value;
                return this.settings.TryGetValue(command, out value) ? value : null;
            }
        }

        public void Write(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            lock (this.sync)
            {
                this.ThrowIfClosed();
                foreach (string text in value.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string command = text.Trim();
                    if (command.Length == 0)
                        continue;
                    this.log.Add(command);
                    this.Execute(command);
                }
            }
            this.RaiseSrq();
        }

        public void Write(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            this.Write(Encoding.ASCII.GetString(value));
        }

        public string ReadAsString()
        {
            lock (this.sync)
            {
                return this.Take(int.MaxValue).TrimEnd('\r', '\n');
            }
        }

        public int ReadAsInt()
        {
            return int.Parse(this.ReadAsString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public string[] ReadListAsStringArray()
        {
            return this.ReadAsString().Split(new string[] { this.ListSeparator }, StringSplitOptions.None);
        }

        /// <summary>Reads up to <paramref name="count"/> bytes of the current message; a read that stops at the
        /// message's last byte before its CR/LF also takes the CR/LF.</summary>
        public byte[] ReadAsByteArray(int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");
            lock (this.sync)
            {
                string part = this.Take(count);
                if (!part.EndsWith("\n"))
                {
                    int end = 0;
                    while (end < this.output.Length && (this.output[end] == '\r' || this.output[end] == '\n'))
                    {
                        if (this.output[end++] == '\n')
                            break;
                    }
                    this.output.Remove(0, end);
                }
                return Encoding.ASCII.GetBytes(part);
            }
        }

        public byte ReadStatusByte()
        {
            lock (this.sync) return this.StatusByte();
        }

        public void Clear()
        {
            lock (this.sync)
            {
                this.output.Length = 0;
                this.storing = null;
            }
        }

        public void ClearReadBuffer()
        {
            lock (this.sync) this.output.Length = 0;
        }

        public void Close()
        {
            lock (this.sync) this.closed = true;
        }

        public void ThrowTimeoutException()
        {
            throw new Agilent.B1500.Instrumentation.Bus.ServiceInterface.TimeoutException(this.Timeout);
        }

        private void Execute(string command)
        {
            int space = command.IndexOf(' ');
            string mnemonic = (space < 0 ? command : command.Substring(0, space)).ToUpperInvariant();
            string[] a = space < 0 ? new string[0] : command.Substring(space + 1).Split(',');
            for (int i = 0; i < a.Length; i++)
                a[i] = a[i].Trim();
            if (a.Length == 1 && a[0].Length == 0)
                a = new string[0];

            if (this.storing != null && mnemonic != "END")
            {
                this.storing.Add(command);
                return;
            }
            try
            {
                if (!this.ExecuteMeasurement(mnemonic, a))
                    this.ExecuteControl(mnemonic, a);
            }
            catch (Refusal e)
            {
                this.errors.Add(e.Code);
            }
        }

        private void ExecuteControl(string mnemonic, string[] a)
        {
            switch (mnemonic)
            {
                case "*IDN?":
                    this.Respond("Agilent Technologies," + this.Model + ",0," + this.RomRevision);
                    break;
                case "*OPC?":
                    this.Respond("1");
                    break;
                case "*SRE":
                    this.sre = Int(a, 0, 0, 255) & ~RqsBit;
                    break;
                case "*RST":
                    this.ResetMeasurement();
                    break;
                case "BC":
                    this.output.Length = 0;
                    break;
                case "UNT?":
                    string[] units = new string[SlotCount];
                    for (int n = 1; n <= SlotCount; n++)
                        units[n - 1] = this.channels[n].Model + ",0";
                    this.Respond(string.Join(";", units));
                    break;
                case "ERR?":
                    int[] codes = new int[a.Length > 0 && Int(a, 0, 0, 1) == 1 ? 1 : 4];
                    for (int i = 0; i < codes.Length && this.errors.Count > 0; i++)
                    {
                        codes[i] = this.errors[0];
                        this.errors.RemoveAt(0);
                    }
                    this.Respond(string.Join(",", Array.ConvertAll(codes, c => c.ToString(CultureInfo.InvariantCulture))));
                    break;
                case "XXENTER":
                case "XXEXIT":
                    this.extended = mnemonic == "XXENTER";
                    break;
                case "XXLFQ":
                case "XXLFQ?":
                    if (!this.extended)
                        throw new Refusal(UndefinedCommand);
                    if (mnemonic == "XXLFQ?")
                    {
                        this.Respond(this.lineFrequency.ToString(CultureInfo.InvariantCulture));
                        break;
                    }
                    int frequency = Int(a, 0, 50, 60);
                    if (frequency != 50 && frequency != 60)
                        throw new Refusal(IncorrectParameterValue);
                    this.lineFrequency = frequency;
                    break;
                case "WZ?":
                    this.Respond(this.AnyOutputAbove(2.0) ? "1" : "0");
                    break;
                case "ST":
                    this.storing = this.programs[Int(a, 0, 1, 2000)] = new List<string>();
                    break;
                case "END":
                    this.storing = null;
                    break;
                case "RU":
                    int last = Int(a, 1, 1, 2000);
                    for (int p = Int(a, 0, 1, last); p <= last; p++)
                        this.Run(p);
                    break;
                case "SCR":
                    this.programs.Remove(Int(a, 0, 1, 2000));
                    break;
                default:
                    throw new Refusal(UndefinedCommand);
            }
        }

        private void Run(int program)
        {
            List<string> commands;
            if (this.programs.TryGetValue(program, out commands))
            {
                foreach (string command in commands.ToArray())
                    this.Execute(command);
            }
        }

        private void Respond(string value)
        {
            this.output.Append(value).Append("\r\n");
        }

        private string Take(int count)
        {
            this.ThrowIfClosed();
            // When nothing is waiting to be read, this stub throws the timeout exception at once,
            // whereas a read on a real bus waits up to Timeout milliseconds for the instrument to
            // answer before it times out.
            if (this.output.Length == 0)
                this.ThrowTimeoutException();
            string all = this.output.ToString();
            int n = Math.Min(count, all.Length);
            int lf = all.IndexOf('\n');
            if (lf >= 0 && lf < n)
                n = lf + 1;
            this.output.Remove(0, n);
            return all.Substring(0, n);
        }

        private byte StatusByte()
        {
            int stb = SetReadyBit;
            if (this.output.Length > 0)
                stb |= DataReadyBit;
            if (this.interlockOpen)
                stb |= InterlockOpenBit;
            if (this.errors.Count > 0)
                stb |= ErrorBit;
            if ((stb & this.sre) != 0)
                stb |= RqsBit;
            return (byte)stb;
        }

        private void RaiseSrq()
        {
            byte stb;
            lock (this.sync) stb = this.StatusByte();
            SrqEventHandler handler = this.SrqAsserted;
            if ((stb & RqsBit) != 0 && handler != null)
                handler(this, new SrqEventArgs(stb));
        }

        private SimulatedChannel GetChannel(int channel)
        {
            if (channel < 1 || channel > SlotCount)
                throw new ArgumentOutOfRangeException("channel");
            return this.channels[channel];
        }

        private void ThrowIfClosed()
        {
            if (this.closed)
                throw new ObjectDisposedException(this.GetType().Name);
        }

        private static double Num(string[] a, int i)
        {
            if (i >= a.Length)
                throw new Refusal(IncorrectParameterCount);
            double value;
            if (!double.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new Refusal(IncorrectNumericData);
            return value;
        }

        private static double Num(string[] a, int i, double fallback)
        {
            return i < a.Length ? Num(a, i) : fallback;
        }

        private static int Int(string[] a, int i, int minimum, int maximum)
        {
            double value = Num(a, i);
            if (value != Math.Floor(value))
                throw new Refusal(IncorrectNumericData);
            if (value < minimum || value > maximum)
                throw new Refusal(IncorrectParameterValue);
            return (int)value;
        }

        private sealed class Refusal : Exception
        {
            public Refusal(int code)
            {
                this.Code = code;
            }

            public int Code { get; private set; }
        }

        private readonly object sync = new object();
        private readonly SimulatedChannel[] channels;
        private readonly List<int> errors = new List<int>();
        private readonly StringBuilder output = new StringBuilder();
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<int, List<string>> programs = new Dictionary<int, List<string>>();
        private List<string> storing;
        private int sre;
        private int lineFrequency;
        private bool interlockOpen;
        private bool extended;
        private bool closed;
    }
}
