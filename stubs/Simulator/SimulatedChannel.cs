// Stand-in for one SMU channel of the simulated LormeTix (E5270B-class) mainframe: the module in its slot (its model
// and output limits), its output switch, its DC or pulsed source and monitor mode, and the resistor from the
// channel to ground through which the simulator computes what it measures.
namespace LormeTix.Simulator
{
    using System;

    internal sealed class SimulatedChannel
    {
        public SimulatedChannel(string model, double resistance)
        {
            CheckResistance(resistance);
            this.Model = model;
            this.Resistance = resistance;
            bool highPower = model.StartsWith("E5280") || model.StartsWith("E5290");
            this.MaxVoltage = highPower ? 200.0 : 100.0;
            this.MaxCurrent = highPower ? 1.0 : model.StartsWith("E5291") ? 0.2 : 0.1;
            this.Reset();
        }

        public string Model { get; private set; }

        public bool Installed
        {
            get { return this.Model != "0"; }
        }

        public double MaxVoltage { get; private set; }

        public double MaxCurrent { get; private set; }

        public double Resistance { get; set; }

        public bool On { get; set; }

        /// <summary>'V' or 'I'.</summary>
        public char Kind { get; private set; }

        /// <summary>The DC output, or the base of a pulsed source.</summary>
        public double Level { get; private set; }

        /// <summary>The pulse peak of a pulsed source (PV/PI), NaN otherwise.</summary>
        public double Pulse { get; private set; }

        public double Compliance { get; private set; }

        /// <summary>CMM mode: 0 compliance side, 1 current, 2 voltage, 3 force side.</summary>
        public int MonitorMode { get; set; }

        public static void CheckResistance(double resistance)
        {
            if (!(resistance > 0.0) || double.IsInfinity(resistance))
                throw new ArgumentOutOfRangeException("resistance", "A finite resistance above 0 ohm.");
        }

        /// <summary>The limit of the other quantity than <paramref name="kind"/>: the module's maximum.</summary>
        public double MaxCompliance(char kind)
        {
            return kind == 'V' ? this.MaxCurrent : this.MaxVoltage;
        }

        /// <summary>The compliance that applies when a source command omits it: the last one given for a source of
        /// the same kind, else the module's maximum.</summary>
        public double KeptCompliance(char kind)
        {
            return kind == this.Kind ? this.Compliance : this.MaxCompliance(kind);
        }

        public void Source(char kind, double level, double pulse, double compliance)
        {
            this.Kind = kind;
            this.Level = level;
            this.Pulse = pulse;
            this.Compliance = Math.Abs(compliance);
        }

        /// <summary>0 V output with the module's maximum current as compliance, the output switch off.</summary>
        public void Reset()
        {
            this.On = false;
            this.Source('V', 0.0, double.NaN, this.MaxCurrent);
            this.MonitorMode = 0;
        }

        /// <summary>Forces <paramref name="value"/> (a voltage for kind 'V', a current for 'I') into the resistor,
        /// limited by the compliance and the power compliance; returns whether a limit was reached.</summary>
        public bool Force(char kind, double value, double compliance, double powerCompliance, out double v, out double i)
        {
            double r = this.Resistance;
            if (kind == 'V')
            {
                double limit = Math.Min(Math.Abs(compliance), Math.Sqrt(powerCompliance / r));
                v = value;
                i = value / r;
                if (Math.Abs(i) <= limit)
                    return false;
                i = Math.Sign(i) * limit;
                v = i * r;
                return true;
            }
            else
            {
                double limit = Math.Min(Math.Abs(compliance), Math.Sqrt(powerCompliance * r));
                i = value;
                v = value * r;
                if (Math.Abs(v) <= limit)
                    return false;
                v = Math.Sign(v) * limit;
                i = v / r;
                return true;
            }
        }
    }
}
