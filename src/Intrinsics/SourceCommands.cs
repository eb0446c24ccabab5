namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The base of the commands that set a ranging of an SMU channel (the source commands, RI, RV):
    /// "chnum,range" and the ranging's code (TRanging: the ranging type of the command).
    /// </summary>
    [Serializable]
    public abstract class ChannelRangingCommand<TRanging> : Command
        where TRanging : SmuRangingParameter
    {
        protected ChannelRangingCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic)
        {
            this.channel = Channel.Null;
            this.ranging = ranging;
            this.decode = decode;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public TRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = this.decode(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.ranging };
        }

        private readonly Func<int, TRanging> decode;
        private Channel channel;
        private TRanging ranging;
    }

    /// <summary>
    /// The base of the SMU source commands: the source ranging (SmuVsRanging for a voltage source,
    /// SmuIsRanging for a current source) and the compliance.
    /// </summary>
    [Serializable]
    public abstract class SmuSourceCommand<TRanging> : ChannelRangingCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected SmuSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
            this.compliance = double.NaN;
        }

        /// <summary>The compliance (a current one for a voltage source, a voltage one else); NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        private double compliance;
    }

    /// <summary>
    /// The base of DV and DI: chnum,range,output[,comp[,comp_polarity,comp_range]].
    /// </summary>
    [Serializable]
    public abstract class SpotSourceCommand<TRanging, TComplianceRanging> : SmuSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
        where TComplianceRanging : SmuRangingParameter
    {
        protected SpotSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode,
            TComplianceRanging complianceRanging)
            : base(mnemonic, ranging, decode)
        {
            this.complianceRanging = complianceRanging;
            this.source = 0.0;
        }

        public double Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>The range of the compliance; auto leaves it out.</summary>
        [XmlIgnore]
        public TComplianceRanging ComplianceRanging
        {
            get { return this.complianceRanging; }
            set { this.complianceRanging = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return SourceParameters.Spot(this.Channel, this.Ranging, this.source, this.Compliance, this.complianceRanging);
        }

        private TComplianceRanging complianceRanging;
        private double source;
    }

    /// <summary>
    /// DV chnum,range,output[,Icomp[,comp_polarity,irange]]: forces a DC voltage.
    /// </summary>
    [Serializable]
    public class Dv : SpotSourceCommand<SmuVsRanging, SmuIsRanging>
    {
        public Dv()
            : base("DV", SmuVsRanging.VsAuto, SmuVsRanging.Decode, SmuIsRanging.IsAuto)
        {
        }
    }

    /// <summary>
    /// DI chnum,range,output[,Vcomp[,comp_polarity,vrange]]: forces a DC current.
    /// </summary>
    [Serializable]
    public class Di : SpotSourceCommand<SmuIsRanging, SmuVsRanging>
    {
        public Di()
            : base("DI", SmuIsRanging.IsAuto, SmuIsRanging.Decode, SmuVsRanging.VsAuto)
        {
        }
    }

    /// <summary>
    /// The base of PV and PI: chnum,range,base,pulse[,comp].
    /// </summary>
    [Serializable]
    public abstract class PulseSourceCommand<TRanging> : SmuSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected PulseSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
        }

        public double PulseBase
        {
            get { return this.pulseBase; }
            set { this.pulseBase = value; }
        }

        public double PulsePeak
        {
            get { return this.pulsePeak; }
            set { this.pulsePeak = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.Channel, this.Ranging, this.pulseBase, this.pulsePeak, SourceParameters.Optional(this.Compliance)
            };
        }

        private double pulseBase;
        private double pulsePeak;
    }

    /// <summary>
    /// PV chnum,range,base,pulse[,Icomp]: forces a voltage pulse.
    /// </summary>
    [Serializable]
    public class Pv : PulseSourceCommand<SmuVsRanging>
    {
        public Pv()
            : base("PV", SmuVsRanging.VsAuto, SmuVsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// PI chnum,range,base,pulse[,Vcomp]: forces a current pulse.
    /// </summary>
    [Serializable]
    public class Pi : PulseSourceCommand<SmuIsRanging>
    {
        public Pi()
            : base("PI", SmuIsRanging.IsAuto, SmuIsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// The base of the primary sweep sources (WV, WI, PWV, PWI): the sweep mode and the number of steps.
    /// </summary>
    [Serializable]
    public abstract class SweepSourceCommand<TRanging> : SmuSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected SweepSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
            this.mode = SweepMode.LinearSingle;
            this.step = 1;
        }

        [XmlIgnore]
        public SweepMode Mode
        {
            get { return this.mode; }
            set { this.mode = Verifier.NotNull(value); }
        }

        public int ModeCode
        {
            get { return this.mode.Code; }
            set { this.mode = SweepMode.Decode(value); }
        }

        /// <summary>The number of steps, 1 to 1001; more are refused (a log sweep across zero sets -1, which its Inspect refuses).</summary>
        public int Step
        {
            get { return this.step; }
            set { this.step = Verifier.InRange(value, int.MinValue, 1001); }
        }

        private SweepMode mode;
        private int step;
    }

    /// <summary>
    /// The base of WV and WI: chnum,mode,range,start,stop,step[,comp[,Pcomp]].
    /// </summary>
    [Serializable]
    public abstract class StaircaseSweepSourceCommand<TRanging> : SweepSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected StaircaseSweepSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
            this.powerCompliance = double.NaN;
        }

        public double Start
        {
            get { return this.start; }
            set { this.start = value; }
        }

        public double Stop
        {
            get { return this.stop; }
            set { this.stop = value; }
        }

        /// <summary>The power compliance; NaN or 0 (off) leaves it out.</summary>
        public double PowerCompliance
        {
            get { return this.powerCompliance; }
            set { this.powerCompliance = value; }
        }

        protected override object[] GetParameters()
        {
            return SourceParameters.Sweep(this.Channel, this.Mode, this.Ranging, this.start, this.stop, this.Step,
                this.Compliance, this.powerCompliance);
        }

        private double start;
        private double stop;
        private double powerCompliance;
    }

    /// <summary>
    /// WV chnum,mode,range,start,stop,step[,Icomp[,Pcomp]]: the primary voltage staircase sweep.
    /// </summary>
    [Serializable]
    public class Wv : StaircaseSweepSourceCommand<SmuVsRanging>
    {
        public Wv()
            : base("WV", SmuVsRanging.VsAuto, SmuVsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// WI chnum,mode,range,start,stop,step[,Vcomp[,Pcomp]]: the primary current staircase sweep.
    /// </summary>
    [Serializable]
    public class Wi : StaircaseSweepSourceCommand<SmuIsRanging>
    {
        public Wi()
            : base("WI", SmuIsRanging.IsAuto, SmuIsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// The base of WSV and WSI: chnum,range,start,stop[,comp[,Pcomp]].
    /// </summary>
    [Serializable]
    public abstract class SynchronousSweepSourceCommand<TRanging> : SmuSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected SynchronousSweepSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
            this.powerCompliance = double.NaN;
        }

        public double Start
        {
            get { return this.start; }
            set { this.start = value; }
        }

        public double Stop
        {
            get { return this.stop; }
            set { this.stop = value; }
        }

        /// <summary>The power compliance; NaN or 0 (off) leaves it out.</summary>
        public double PowerCompliance
        {
            get { return this.powerCompliance; }
            set { this.powerCompliance = value; }
        }

        protected override object[] GetParameters()
        {
            return SourceParameters.SynchronousSweep(this.Channel, this.Ranging, this.start, this.stop,
                this.Compliance, this.powerCompliance);
        }

        private double start;
        private double stop;
        private double powerCompliance;
    }

    /// <summary>
    /// WSV chnum,range,start,stop[,Icomp[,Pcomp]]: the synchronous voltage sweep.
    /// </summary>
    [Serializable]
    public class Wsv : SynchronousSweepSourceCommand<SmuVsRanging>
    {
        public Wsv()
            : base("WSV", SmuVsRanging.VsAuto, SmuVsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// WSI chnum,range,start,stop[,Vcomp[,Pcomp]]: the synchronous current sweep.
    /// </summary>
    [Serializable]
    public class Wsi : SynchronousSweepSourceCommand<SmuIsRanging>
    {
        public Wsi()
            : base("WSI", SmuIsRanging.IsAuto, SmuIsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// The base of PWV and PWI: chnum,mode,range,base,start,stop,step[,comp].
    /// </summary>
    [Serializable]
    public abstract class PulsedSweepSourceCommand<TRanging> : SweepSourceCommand<TRanging>
        where TRanging : SmuRangingParameter
    {
        protected PulsedSweepSourceCommand(string mnemonic, TRanging ranging, Func<int, TRanging> decode)
            : base(mnemonic, ranging, decode)
        {
        }

        public double PulseBase
        {
            get { return this.pulseBase; }
            set { this.pulseBase = value; }
        }

        public double PulsePeakStart
        {
            get { return this.pulsePeakStart; }
            set { this.pulsePeakStart = value; }
        }

        public double PulsePeakStop
        {
            get { return this.pulsePeakStop; }
            set { this.pulsePeakStop = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.Channel, this.Mode, this.Ranging, this.pulseBase, this.pulsePeakStart, this.pulsePeakStop,
                this.Step, SourceParameters.Optional(this.Compliance)
            };
        }

        private double pulseBase;
        private double pulsePeakStart;
        private double pulsePeakStop;
    }

    /// <summary>
    /// PWV chnum,mode,range,base,start,stop,step[,Icomp]: the primary voltage pulsed sweep.
    /// </summary>
    [Serializable]
    public class Pwv : PulsedSweepSourceCommand<SmuVsRanging>
    {
        public Pwv()
            : base("PWV", SmuVsRanging.VsAuto, SmuVsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// PWI chnum,mode,range,base,start,stop,step[,Vcomp]: the primary current pulsed sweep.
    /// </summary>
    [Serializable]
    public class Pwi : PulsedSweepSourceCommand<SmuIsRanging>
    {
        public Pwi()
            : base("PWI", SmuIsRanging.IsAuto, SmuIsRanging.Decode)
        {
        }
    }

    /// <summary>
    /// WNX N,chnum,mode,range,start,stop[,comp[,Pcomp]]: the N-th (2 to 10) source of a multi channel sweep.
    /// </summary>
    [Serializable]
    public class Wnx : Command
    {
        /// <summary>What the channel forces: 1 voltage, 2 current.</summary>
        public enum OutputModes
        {
            Voltage = 1,
            Current = 2
        }

        public Wnx()
            : base("WNX")
        {
            this.outputNumber = 2;
            this.channel = Channel.Null;
            this.outputMode = OutputModes.Voltage;
            this.compliance = double.NaN;
            this.powerCompliance = double.NaN;
        }

        /// <summary>N, the order of the source in the sweep (2 to 10).</summary>
        public int OutputNumber
        {
            get { return this.outputNumber; }
            set { this.outputNumber = value; }
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        public OutputModes OutputMode
        {
            get { return this.outputMode; }
            set { this.outputMode = value; }
        }

        /// <summary>The source range code (a voltage range code for a voltage source, a current one else).</summary>
        public int RangingCode
        {
            get { return this.rangingCode; }
            set { this.rangingCode = value; }
        }

        public double Start
        {
            get { return this.start; }
            set { this.start = value; }
        }

        public double Stop
        {
            get { return this.stop; }
            set { this.stop = value; }
        }

        /// <summary>The compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        /// <summary>The power compliance; NaN or 0 (off) leaves it out.</summary>
        public double PowerCompliance
        {
            get { return this.powerCompliance; }
            set { this.powerCompliance = value; }
        }

        protected override object[] GetParameters()
        {
            object compliance = SourceParameters.Optional(this.compliance);
            return new object[] {
                this.outputNumber, this.channel, this.outputMode, this.rangingCode, this.start, this.stop,
                compliance, compliance == null ? null : SourceParameters.OptionalPower(this.powerCompliance)
            };
        }

        private int outputNumber;
        private Channel channel;
        private OutputModes outputMode;
        private int rangingCode;
        private double start;
        private double stop;
        private double compliance;
        private double powerCompliance;
    }

    /// <summary>
    /// The parameter lists the source commands share.
    /// </summary>
    internal static class SourceParameters
    {
        /// <summary>An optional value: NaN is unset (null).</summary>
        public static object Optional(double value)
        {
            return double.IsNaN(value) ? (object)null : value;
        }

        /// <summary>An optional power compliance: NaN and 0 (off) are unset (null).</summary>
        public static object OptionalPower(double value)
        {
            return double.IsNaN(value) || value == 0.0 ? (object)null : value;
        }

        /// <summary>chnum,range,output[,comp[,comp_polarity,comp_range]] (DV, DI).</summary>
        public static object[] Spot(Channel channel, SmuRangingParameter ranging, double output, double compliance,
            SmuRangingParameter complianceRanging)
        {
            object comp = Optional(compliance);
            bool fixedComplianceRange = comp != null && complianceRanging.Code != 0;
            return new object[] {
                channel, ranging, output, comp,
                fixedComplianceRange ? (object)0 : null,
                fixedComplianceRange ? complianceRanging : null
            };
        }

        /// <summary>chnum,mode,range,start,stop,step[,comp[,Pcomp]] (WV, WI).</summary>
        public static object[] Sweep(Channel channel, SweepMode mode, SmuRangingParameter ranging, double start,
            double stop, int step, double compliance, double powerCompliance)
        {
            object comp = Optional(compliance);
            return new object[] {
                channel, mode, ranging, start, stop, step, comp, comp == null ? null : OptionalPower(powerCompliance)
            };
        }

        /// <summary>chnum,range,start,stop[,comp[,Pcomp]] (WSV, WSI).</summary>
        public static object[] SynchronousSweep(Channel channel, SmuRangingParameter ranging, double start,
            double stop, double compliance, double powerCompliance)
        {
            object comp = Optional(compliance);
            return new object[] {
                channel, ranging, start, stop, comp, comp == null ? null : OptionalPower(powerCompliance)
            };
        }
    }
}
