namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// DV chnum,range,output[,Icomp[,comp_polarity,irange]]: forces a DC voltage.
    /// </summary>
    [Serializable]
    public class Dv : Command
    {
        public Dv()
            : base("DV")
        {
            this.channel = Channel.Null;
            this.ranging = SmuVsRanging.VsAuto;
            this.complianceRanging = SmuIsRanging.IsAuto;
            this.source = 0.0;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuVsRanging.Decode(value); }
        }

        public double Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>The current compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        /// <summary>The current range of the compliance; auto leaves it out.</summary>
        [XmlIgnore]
        public SmuIsRanging ComplianceRanging
        {
            get { return this.complianceRanging; }
            set { this.complianceRanging = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return SourceParameters.Spot(this.channel, this.ranging, this.source, this.compliance, this.complianceRanging);
        }

        private Channel channel;
        private SmuVsRanging ranging;
        private SmuIsRanging complianceRanging;
        private double source;
        private double compliance;
    }

    /// <summary>
    /// DI chnum,range,output[,Vcomp[,comp_polarity,vrange]]: forces a DC current.
    /// </summary>
    [Serializable]
    public class Di : Command
    {
        public Di()
            : base("DI")
        {
            this.channel = Channel.Null;
            this.ranging = SmuIsRanging.IsAuto;
            this.complianceRanging = SmuVsRanging.VsAuto;
            this.source = 0.0;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuIsRanging.Decode(value); }
        }

        public double Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>The voltage compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        /// <summary>The voltage range of the compliance; auto leaves it out.</summary>
        [XmlIgnore]
        public SmuVsRanging ComplianceRanging
        {
            get { return this.complianceRanging; }
            set { this.complianceRanging = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return SourceParameters.Spot(this.channel, this.ranging, this.source, this.compliance, this.complianceRanging);
        }

        private Channel channel;
        private SmuIsRanging ranging;
        private SmuVsRanging complianceRanging;
        private double source;
        private double compliance;
    }

    /// <summary>
    /// PV chnum,range,base,pulse[,Icomp]: forces a voltage pulse.
    /// </summary>
    [Serializable]
    public class Pv : Command
    {
        public Pv()
            : base("PV")
        {
            this.channel = Channel.Null;
            this.ranging = SmuVsRanging.VsAuto;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuVsRanging.Decode(value); }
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

        /// <summary>The current compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.channel, this.ranging, this.pulseBase, this.pulsePeak, SourceParameters.Optional(this.compliance)
            };
        }

        private Channel channel;
        private SmuVsRanging ranging;
        private double pulseBase;
        private double pulsePeak;
        private double compliance;
    }

    /// <summary>
    /// PI chnum,range,base,pulse[,Vcomp]: forces a current pulse.
    /// </summary>
    [Serializable]
    public class Pi : Command
    {
        public Pi()
            : base("PI")
        {
            this.channel = Channel.Null;
            this.ranging = SmuIsRanging.IsAuto;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuIsRanging.Decode(value); }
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

        /// <summary>The voltage compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.channel, this.ranging, this.pulseBase, this.pulsePeak, SourceParameters.Optional(this.compliance)
            };
        }

        private Channel channel;
        private SmuIsRanging ranging;
        private double pulseBase;
        private double pulsePeak;
        private double compliance;
    }

    /// <summary>
    /// WV chnum,mode,range,start,stop,step[,Icomp[,Pcomp]]: the primary voltage staircase sweep.
    /// </summary>
    [Serializable]
    public class Wv : Command
    {
        public Wv()
            : base("WV")
        {
            this.channel = Channel.Null;
            this.mode = SweepMode.LinearSingle;
            this.ranging = SmuVsRanging.VsAuto;
            this.step = 1;
            this.compliance = double.NaN;
            this.powerCompliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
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

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuVsRanging.Decode(value); }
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

        /// <summary>The number of steps, 1 to 1001.</summary>
        public int Step
        {
            get { return this.step; }
            set { this.step = value; }
        }

        /// <summary>The current compliance; NaN leaves it out.</summary>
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
            return SourceParameters.Sweep(this.channel, this.mode, this.ranging, this.start, this.stop, this.step,
                this.compliance, this.powerCompliance);
        }

        private Channel channel;
        private SweepMode mode;
        private SmuVsRanging ranging;
        private double start;
        private double stop;
        private int step;
        private double compliance;
        private double powerCompliance;
    }

    /// <summary>
    /// WI chnum,mode,range,start,stop,step[,Vcomp[,Pcomp]]: the primary current staircase sweep.
    /// </summary>
    [Serializable]
    public class Wi : Command
    {
        public Wi()
            : base("WI")
        {
            this.channel = Channel.Null;
            this.mode = SweepMode.LinearSingle;
            this.ranging = SmuIsRanging.IsAuto;
            this.step = 1;
            this.compliance = double.NaN;
            this.powerCompliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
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

        [XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuIsRanging.Decode(value); }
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

        /// <summary>The number of steps, 1 to 1001.</summary>
        public int Step
        {
            get { return this.step; }
            set { this.step = value; }
        }

        /// <summary>The voltage compliance; NaN leaves it out.</summary>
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
            return SourceParameters.Sweep(this.channel, this.mode, this.ranging, this.start, this.stop, this.step,
                this.compliance, this.powerCompliance);
        }

        private Channel channel;
        private SweepMode mode;
        private SmuIsRanging ranging;
        private double start;
        private double stop;
        private int step;
        private double compliance;
        private double powerCompliance;
    }

    /// <summary>
    /// WSV chnum,range,start,stop[,Icomp[,Pcomp]]: the synchronous voltage sweep.
    /// </summary>
    [Serializable]
    public class Wsv : Command
    {
        public Wsv()
            : base("WSV")
        {
            this.channel = Channel.Null;
            this.ranging = SmuVsRanging.VsAuto;
            this.compliance = double.NaN;
            this.powerCompliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuVsRanging.Decode(value); }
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

        /// <summary>The current compliance; NaN leaves it out.</summary>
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
            return SourceParameters.SynchronousSweep(this.channel, this.ranging, this.start, this.stop,
                this.compliance, this.powerCompliance);
        }

        private Channel channel;
        private SmuVsRanging ranging;
        private double start;
        private double stop;
        private double compliance;
        private double powerCompliance;
    }

    /// <summary>
    /// WSI chnum,range,start,stop[,Vcomp[,Pcomp]]: the synchronous current sweep.
    /// </summary>
    [Serializable]
    public class Wsi : Command
    {
        public Wsi()
            : base("WSI")
        {
            this.channel = Channel.Null;
            this.ranging = SmuIsRanging.IsAuto;
            this.compliance = double.NaN;
            this.powerCompliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuIsRanging.Decode(value); }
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

        /// <summary>The voltage compliance; NaN leaves it out.</summary>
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
            return SourceParameters.SynchronousSweep(this.channel, this.ranging, this.start, this.stop,
                this.compliance, this.powerCompliance);
        }

        private Channel channel;
        private SmuIsRanging ranging;
        private double start;
        private double stop;
        private double compliance;
        private double powerCompliance;
    }

    /// <summary>
    /// PWV chnum,mode,range,base,start,stop,step[,Icomp]: the primary voltage pulsed sweep.
    /// </summary>
    [Serializable]
    public class Pwv : Command
    {
        public Pwv()
            : base("PWV")
        {
            this.channel = Channel.Null;
            this.mode = SweepMode.LinearSingle;
            this.ranging = SmuVsRanging.VsAuto;
            this.step = 1;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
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

        [XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuVsRanging.Decode(value); }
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

        /// <summary>The number of steps, 1 to 1001.</summary>
        public int Step
        {
            get { return this.step; }
            set { this.step = value; }
        }

        /// <summary>The current compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.channel, this.mode, this.ranging, this.pulseBase, this.pulsePeakStart, this.pulsePeakStop,
                this.step, SourceParameters.Optional(this.compliance)
            };
        }

        private Channel channel;
        private SweepMode mode;
        private SmuVsRanging ranging;
        private double pulseBase;
        private double pulsePeakStart;
        private double pulsePeakStop;
        private int step;
        private double compliance;
    }

    /// <summary>
    /// PWI chnum,mode,range,base,start,stop,step[,Vcomp]: the primary current pulsed sweep.
    /// </summary>
    [Serializable]
    public class Pwi : Command
    {
        public Pwi()
            : base("PWI")
        {
            this.channel = Channel.Null;
            this.mode = SweepMode.LinearSingle;
            this.ranging = SmuIsRanging.IsAuto;
            this.step = 1;
            this.compliance = double.NaN;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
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

        [XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return this.ranging; }
            set { this.ranging = Verifier.NotNull(value); }
        }

        public int RangingCode
        {
            get { return this.ranging.Code; }
            set { this.ranging = SmuIsRanging.Decode(value); }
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

        /// <summary>The number of steps, 1 to 1001.</summary>
        public int Step
        {
            get { return this.step; }
            set { this.step = value; }
        }

        /// <summary>The voltage compliance; NaN leaves it out.</summary>
        public double Compliance
        {
            get { return this.compliance; }
            set { this.compliance = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] {
                this.channel, this.mode, this.ranging, this.pulseBase, this.pulsePeakStart, this.pulsePeakStop,
                this.step, SourceParameters.Optional(this.compliance)
            };
        }

        private Channel channel;
        private SweepMode mode;
        private SmuIsRanging ranging;
        private double pulseBase;
        private double pulsePeakStart;
        private double pulsePeakStop;
        private int step;
        private double compliance;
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
