namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// CMM chnum,mode: what an SMU measures.
    /// </summary>
    [Serializable]
    public class Cmm : Command
    {
        /// <summary>The E5270B measurement modes: 0 compliance side, 1 current, 2 voltage, 3 force side.</summary>
        public enum Modes
        {
            ComplianceSide = 0,
            Current = 1,
            Voltage = 2,
            ForceSide = 3
        }

        /// <summary>The modes that measure one side (current or voltage) of an SMU.</summary>
        public static readonly ISet<Modes> SingleSideModes = new Set<Modes>(
            Modes.ComplianceSide, Modes.Current, Modes.Voltage, Modes.ForceSide);

        public Cmm()
            : base("CMM")
        {
            this.channel = Channel.Null;
            this.mode = Modes.ComplianceSide;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        public Modes Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.mode };
        }

        private Channel channel;
        private Modes mode;
    }

    /// <summary>
    /// MM mode[,chnum...]: the measurement mode and the channels that measure.
    /// </summary>
    [Serializable]
    public abstract class Mm : Command
    {
        /// <summary>The E5270B measurement modes of MM.</summary>
        public enum Modes
        {
            Spot = 1,
            StaircaseSweep = 2,
            PulsedSweep = 4,
            StaircaseSweepWithPulsedBias = 5,
            MultiChannelSweep = 16
        }

        protected Mm(Modes mode)
            : base("MM")
        {
            this.mode = mode;
            this.channels = new ChannelCollection();
        }

        protected Mm(Mm x)
            : base(x)
        {
            this.mode = x.mode;
            this.channels = (ChannelCollection)x.channels.Clone();
        }

        public Modes Mode
        {
            get { return this.mode; }
        }

        /// <summary>The measurement channels, in the order of the data.</summary>
        [XmlIgnore]
        public ChannelCollection Channels
        {
            get { return this.channels; }
            set { this.channels = (ChannelCollection)Verifier.NotNull(value).Clone(); }
        }

        protected override object[] GetParameters()
        {
            object[] parameters = new object[1 + this.channels.Count];
            parameters[0] = this.mode;
            for (int n = 0; n < this.channels.Count; n++)
                parameters[n + 1] = this.channels[n];
            return parameters;
        }

        private readonly Modes mode;
        private ChannelCollection channels;
    }

    /// <summary>MM 2,chnum[,chnum...]: staircase sweep measurement.</summary>
    [Serializable]
    public class Mm2 : Mm
    {
        public Mm2()
            : base(Modes.StaircaseSweep)
        {
        }

        protected Mm2(Mm2 x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new Mm2(this);
        }
    }

    /// <summary>The base of the MM modes that measure one channel (MM 4, MM 5).</summary>
    [Serializable]
    public abstract class SingleChannelMm : Mm
    {
        protected SingleChannelMm(Modes mode)
            : base(mode)
        {
        }

        protected SingleChannelMm(SingleChannelMm x)
            : base(x)
        {
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return Channels.Count == 0 ? Channel.Null : Channels[0]; }
            set { Channels = new ChannelCollection(new Channel[] { Verifier.NotNull(value) }); }
        }
    }

    /// <summary>MM 4,chnum: pulsed sweep measurement of one channel.</summary>
    [Serializable]
    public class Mm4 : SingleChannelMm
    {
        public Mm4()
            : base(Modes.PulsedSweep)
        {
        }

        protected Mm4(Mm4 x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new Mm4(this);
        }
    }

    /// <summary>MM 5,chnum: staircase sweep with pulsed bias, one measurement channel.</summary>
    [Serializable]
    public class Mm5 : SingleChannelMm
    {
        public Mm5()
            : base(Modes.StaircaseSweepWithPulsedBias)
        {
        }

        protected Mm5(Mm5 x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new Mm5(this);
        }
    }

    /// <summary>MM 16,chnum[,chnum...]: multi channel sweep measurement.</summary>
    [Serializable]
    public class Mm16 : Mm
    {
        public Mm16()
            : base(Modes.MultiChannelSweep)
        {
        }

        protected Mm16(Mm16 x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new Mm16(this);
        }
    }

    /// <summary>
    /// RI chnum,range: the current measurement ranging.
    /// </summary>
    [Serializable]
    public class Ri : ChannelRangingCommand<SmuImRanging>
    {
        public Ri()
            : base("RI", SmuImRanging.ImAuto, SmuImRanging.Decode)
        {
        }
    }

    /// <summary>
    /// RV chnum,range: the voltage measurement ranging.
    /// </summary>
    [Serializable]
    public class Rv : ChannelRangingCommand<SmuVmRanging>
    {
        public Rv()
            : base("RV", SmuVmRanging.VmAuto, SmuVmRanging.Decode)
        {
        }
    }

    /// <summary>
    /// RM chnum,mode[,rate]: how the current measurement auto ranging changes range.
    /// </summary>
    [Serializable]
    public class Rm : Command
    {
        /// <summary>
        /// 1 net (normal auto ranging), 2 ceiling (ranges up when the value passes rate % of the range),
        /// 3 clipping (ranges up above rate %, down below rate / 11 %).
        /// </summary>
        public enum Modes
        {
            Net = 1,
            Ceiling = 2,
            Clipping = 3
        }

        public Rm()
            : base("RM")
        {
            this.channel = Channel.Null;
            this.mode = Modes.Net;
            this.rate = 50;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        public Modes Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        /// <summary>The rate in %, 11 to 100 (modes 2 and 3).</summary>
        public int Rate
        {
            get { return this.rate; }
            set { this.rate = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.mode, this.mode == Modes.Net ? null : (object)this.rate };
        }

        private Channel channel;
        private Modes mode;
        private int rate;
    }
}
