// Stand-in for the LormeTix (E5270B-class) mainframe, measurement side: output switches (CN/CL/IN), spot and pulsed
// sources (DV/DI/PV/PI), staircase, synchronous, pulsed and multi-channel sweeps (WV/WI, WSV/WSI, PWV/PWI, WNX), the
// measurement mode and monitor modes (MM/CMM), data format and time stamps (FMT/TSC/TSR), timing (WT/PT), the settings
// it only keeps (ranges, ADC, filters...), and XE: the measured data computed through each channel's resistor to
// ground, clipped at compliance, written as ASCII records with a 3-letter header (status, channel, data type).
namespace LormeTix.Simulator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class SimulatedMainFrame
    {
        private bool ExecuteMeasurement(string mnemonic, string[] a)
        {
            switch (mnemonic)
            {
                case "CN":
                case "CL":
                case "IN":
                    foreach (int n in this.ChannelList(a, 0))
                    {
                        SimulatedChannel channel = this.channels[n];
                        if (mnemonic != "CN" || !channel.On)
                            channel.Source('V', 0.0, double.NaN, channel.KeptCompliance('V'));
                        if (mnemonic != "IN")
                            channel.On = mnemonic == "CN";
                    }
                    break;
                case "DV":
                case "DI":
                    this.SpotSource(mnemonic[1], a, Num(a, 2), double.NaN, 3);
                    break;
                case "PV":
                case "PI":
                    this.SpotSource(mnemonic[1], a, Num(a, 2), Num(a, 3), 4);
                    break;
                case "WV":
                case "WI":
                case "PWV":
                case "PWI":
                    bool pulsed = mnemonic[0] == 'P';
                    int pulseBaseShift = pulsed ? 1 : 0;
                    Sweep primary = this.SweepSource(mnemonic[mnemonic.Length - 1], a, 0, 3 + pulseBaseShift, 6 + pulseBaseShift);
                    primary.Mode = Int(a, 1, 1, 4);
                    primary.Steps = Int(a, 5 + pulseBaseShift, 1, 1001);
                    primary.Pulsed = pulsed;
                    this.primary = primary;
                    this.synchronous = null;
                    this.extraSweeps.Clear();
                    break;
                case "WSV":
                case "WSI":
                    this.synchronous = this.SweepSource(mnemonic[2], a, 0, 2, 4);
                    break;
                case "WNX":
                    int number = Int(a, 0, 2, 10);
                    this.extraSweeps[number] = this.SweepSource(Int(a, 2, 1, 2) == 1 ? 'V' : 'I', a, 1, 4, 6);
                    break;
                case "MM":
                    // Only measurement modes 1, 2, 4, 5 and 16 are accepted here; the real
                    // instrument has further modes, such as search modes, which this stub refuses
                    // as an incorrect parameter value.
                    int mode = Int(a, 0, 1, 16);
                    if (Array.IndexOf(MeasurementModes, mode) < 0)
                        throw new Refusal(IncorrectParameterValue);
                    if (a.Length < 2)
                        throw new Refusal(IncorrectParameterCount);
                    this.measured = this.ChannelList(a, 1);
                    this.measurementMode = mode;
                    break;
                case "CMM":
                    this.InstalledChannel(a, 0).MonitorMode = Int(a, 1, 0, 3);
                    break;
                case "FMT":
                    // Only the format the library writes: ASCII, 13 digits, 3-letter header (11), data only (mode 0).
                    if (Int(a, 0, 1, 25) != 11 || (a.Length > 1 && Int(a, 1, 0, 10) != 0))
                        throw new Refusal(IncorrectParameterValue);
                    break;
                case "TSC":
                    this.timeStamp = Int(a, 0, 0, 1) == 1;
                    break;
                case "TSR":
                    this.timer.Reset();
                    this.timer.Start();
                    break;
                case "WT":
                    this.hold = Num(a, 0);
                    this.delay = Num(a, 1, 0.0);
                    this.Keep(mnemonic, a);
                    break;
                case "PT":
                    this.pulseHold = Num(a, 0);
                    this.pulsePeriod = Num(a, 2, 0.0);
                    this.Keep(mnemonic, a);
                    break;
                // These range, converter and filter commands only get their channel checked and
                // their text stored. In the real instrument they change how values are measured;
                // here they leave the computed data as they are.
                case "RI":
                case "RV":
                case "RM":
                case "SSR":
                case "SAP":
                case "SAL":
                case "AAD":
                    this.InstalledChannel(a, 0);
                    this.settings[mnemonic + " " + a[0]] = string.Join(",", a);
                    break;
                case "AIT":
                case "WAT":
                    Num(a, 0);
                    this.settings[mnemonic + " " + a[0]] = string.Join(",", a);
                    break;
                case "AV":
                case "AZ":
                case "WM":
                case "FL":
                case "CM":
                case "ACH":
                case "AB":
                    this.Keep(mnemonic, a);
                    break;
                case "XE":
                    this.Measure();
                    break;
                default:
                    return false;
            }
            return true;
        }

        private void ResetMeasurement()
        {
            for (int n = 1; n <= SlotCount; n++)
                this.channels[n].Reset();
            this.primary = null;
            this.synchronous = null;
            this.extraSweeps.Clear();
            this.measurementMode = 0;
            this.measured = new List<int>();
            this.timeStamp = false;
            this.hold = this.delay = this.pulseHold = this.pulsePeriod = 0.0;
            this.settings.Clear();
        }

        private void SpotSource(char kind, string[] a, double level, double pulse, int complianceIndex)
        {
            SimulatedChannel channel = this.InstalledChannel(a, 0);
            double compliance = Num(a, complianceIndex, channel.KeptCompliance(kind));
            this.CheckOutput(channel, kind, level, compliance);
            if (!double.IsNaN(pulse))
                this.CheckOutput(channel, kind, pulse, compliance);
            channel.Source(kind, level, pulse, compliance);
        }

        private Sweep SweepSource(char kind, string[] a, int channelIndex, int startIndex, int complianceIndex)
        {
            SimulatedChannel channel = this.InstalledChannel(a, channelIndex);
            Sweep sweep = new Sweep();
            sweep.Channel = Int(a, channelIndex, 1, SlotCount);
            sweep.Kind = kind;
            sweep.Start = Num(a, startIndex);
            sweep.Stop = Num(a, startIndex + 1);
            sweep.Compliance = Num(a, complianceIndex, channel.MaxCompliance(kind));
            sweep.PowerCompliance = Num(a, complianceIndex + 1, double.PositiveInfinity);
            this.CheckOutput(channel, kind, sweep.Start, sweep.Compliance);
            this.CheckOutput(channel, kind, sweep.Stop, sweep.Compliance);
            return sweep;
        }

        private void CheckOutput(SimulatedChannel channel, char kind, double value, double compliance)
        {
            if (Math.Abs(value) > (kind == 'V' ? channel.MaxVoltage : channel.MaxCurrent)
                || Math.Abs(compliance) > channel.MaxCompliance(kind))
                throw new Refusal(IncorrectParameterValue);
            if (kind == 'V' && Math.Abs(value) > 42.0 && this.interlockOpen)
                throw new Refusal(InterlockOpenError);
        }

        private SimulatedChannel InstalledChannel(string[] a, int i)
        {
            int n = Int(a, i, 1, SlotCount);
            if (!this.channels[n].Installed)
                throw new Refusal(ChannelNotInstalled);
            return this.channels[n];
        }

        /// <summary>The channels listed from parameter <paramref name="first"/> on; all installed ones when none is.</summary>
        private List<int> ChannelList(string[] a, int first)
        {
            List<int> list = new List<int>();
            for (int i = first; i < a.Length; i++)
            {
                this.InstalledChannel(a, i);
                list.Add(Int(a, i, 1, SlotCount));
            }
            for (int n = 1; n <= SlotCount && a.Length <= first; n++)
            {
                if (this.channels[n].Installed)
                    list.Add(n);
            }
            return list;
        }

        private void Keep(string mnemonic, string[] a)
        {
            this.settings[mnemonic] = string.Join(",", a);
        }

        private bool AnyOutputAbove(double voltage)
        {
            for (int n = 1; n <= SlotCount; n++)
            {
                SimulatedChannel c = this.channels[n];
                double v, i;
                c.Force(c.Kind, c.Level, c.Compliance, double.PositiveInfinity, out v, out i);
                if (c.On && Math.Abs(v) > voltage)
                    return true;
            }
            return false;
        }

        private void Measure()
        {
            int mode = this.measurementMode;
            bool sweeping = mode == 2 || mode == 4 || mode == 5 || mode == 16;
            bool pulsedModes = mode == 4 || mode == 5;
            if (mode == 0)
                throw new Refusal(IncorrectParameterValue);

            List<Sweep> sweeps = new List<Sweep>();
            if (sweeping)
            {
                if (this.primary == null || this.primary.Pulsed != (mode == 4))
                    throw new Refusal(IncorrectParameterValue);
                sweeps.Add(this.primary);
                if (this.synchronous != null && mode != 16)
                    sweeps.Add(this.synchronous);
                if (mode == 16)
                    sweeps.AddRange(this.extraSweeps.Values);
            }
            bool logarithmic = sweeping && (this.primary.Mode == 2 || this.primary.Mode == 4);
            foreach (Sweep s in sweeps)
            {
                if (!this.channels[s.Channel].On)
                    throw new Refusal(OutputSwitchOff);
                if (logarithmic && !(s.Start * s.Stop > 0.0))
                    throw new Refusal(IncorrectParameterValue);
            }
            foreach (int n in this.measured)
            {
                if (!this.channels[n].On)
                    throw new Refusal(OutputSwitchOff);
            }

            int points = sweeping ? (this.primary.Mode >= 3 ? 2 : 1) * this.primary.Steps : 1;
            double start = this.timer.Elapsed.TotalSeconds;
            List<string> records = new List<string>();
            double[] v = new double[SlotCount + 1];
            double[] i = new double[SlotCount + 1];
            char[] kind = new char[SlotCount + 1];
            bool[] limited = new bool[SlotCount + 1];
            for (int k = 0; k < points; k++)
            {
                bool anyLimited = false;
                for (int n = 1; n <= SlotCount; n++)
                {
                    SimulatedChannel c = this.channels[n];
                    if (!c.On)
                        continue;
                    Sweep s = sweeps.Find(x => x.Channel == n);
                    double value = s != null ? s.ValueAt(k, this.primary)
                        : pulsedModes && !double.IsNaN(c.Pulse) ? c.Pulse : c.Level;
                    kind[n] = s != null ? s.Kind : c.Kind;
                    limited[n] = s != null
                        ? c.Force(s.Kind, value, s.Compliance, s.PowerCompliance, out v[n], out i[n])
                        : c.Force(c.Kind, value, c.Compliance, double.PositiveInfinity, out v[n], out i[n]);
                    anyLimited |= limited[n];
                }

                // Hold, delay, pulse hold and pulse period only shape the time stamps. Nothing
                // waits for them, unlike the instrument, which spends these times before it
                // measures each point.
                double time = start + (pulsedModes ? this.pulseHold + k * this.pulsePeriod : this.hold + k * this.delay);
                foreach (int n in this.measured)
                {
                    char letter = (char)('A' + n - 1);
                    if (this.timeStamp)
                        records.Add(this.Record('N', letter, 'T', time));
                    char type;
                    switch (this.channels[n].MonitorMode)
                    {
                        case 1: type = 'I'; break;
                        case 2: type = 'V'; break;
                        case 3: type = kind[n]; break;
                        default: type = kind[n] == 'V' ? 'I' : 'V'; break;
                    }
                    char status = limited[n] ? 'C' : anyLimited ? 'T' : 'N';
                    records.Add(this.Record(status, letter, type, type == 'V' ? v[n] : i[n]));
                }
            }
            this.Respond(string.Join(",", records.ToArray()));
        }

        /// <summary>One data record: 3-letter header (status, channel, data type) and 13 characters of data.</summary>
        private string Record(char status, char channel, char type, double value)
        {
            string data = value.ToString("+0.000000E+00;-0.000000E+00;+0.000000E+00", CultureInfo.InvariantCulture);
            return new string(new char[] { status, channel, type }) + data;
        }

        private sealed class Sweep
        {
            public int Channel;
            public char Kind;
            public double Start;
            public double Stop;
            public double Compliance;
            public double PowerCompliance;
            public int Mode;
            public int Steps;
            public bool Pulsed;

            /// <summary>The output at point <paramref name="k"/> of the primary sweep's steps (linear or log,
            /// single or double).</summary>
            public double ValueAt(int k, Sweep primary)
            {
                int n = primary.Steps;
                int step = k < n ? k : 2 * n - 1 - k;
                double f = n > 1 ? (double)step / (n - 1) : 0.0;
                bool logarithmic = primary.Mode == 2 || primary.Mode == 4;
                return logarithmic ? this.Start * Math.Pow(this.Stop / this.Start, f) : this.Start + (this.Stop - this.Start) * f;
            }
        }

        private static readonly int[] MeasurementModes = { 1, 2, 4, 5, 16 };

        private readonly System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
        private readonly SortedDictionary<int, Sweep> extraSweeps = new SortedDictionary<int, Sweep>();
        private Sweep primary;
        private Sweep synchronous;
        private int measurementMode;
        private List<int> measured;
        private bool timeStamp;
        private double hold;
        private double delay;
        private double pulseHold;
        private double pulsePeriod;
    }
}
