namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// An A/D converter of the SMUs: 0 high speed, 1 high resolution (the type parameter of AAD and AIT).
    /// </summary>
    [Serializable]
    public sealed class AdcType : Descriptor, IAdcType, ICommandParameter
    {
        public static readonly AdcType HsAdc = new AdcType("HSADC", 0, 20000.0);
        public static readonly AdcType HrAdc = new AdcType("HRADC", 1, 1000000.0);

        /// <summary>Both converters.</summary>
        public static readonly AdcTypeSet Set = new AdcTypeSet(new AdcType[] { HsAdc, HrAdc });

        /// <summary>The high speed converter only.</summary>
        public static readonly AdcTypeSet HsAdcSingleton = new AdcTypeSet(new AdcType[] { HsAdc });

        private AdcType(string name, int code, double fullCount)
            : base(name)
        {
            this.code = code;
            this.fullCount = fullCount;
        }

        public int Code
        {
            get { return this.code; }
        }

        /// <summary>The count of the converter's full scale.</summary>
        public double FullCount
        {
            get { return this.fullCount; }
        }

        public static AdcType Decode(int code)
        {
            switch (code)
            {
                case 0: return HsAdc;
                case 1: return HrAdc;
            }
            throw new ArgumentOutOfRangeException("code");
        }

        public override object Clone()
        {
            return this;
        }

        string ICommandParameter.ToParameterString()
        {
            return this.code.ToString(CultureInfo.InvariantCulture);
        }

        private readonly int code;
        private readonly double fullCount;
    }

    /// <summary>
    /// The A/D converters an SMU offers.
    /// </summary>
    [Serializable]
    public class AdcTypeSet : DescriptorSet, IAdcTypeSet
    {
        public AdcTypeSet(AdcType[] adcTypes)
            : base(Verifier.NotNull(adcTypes))
        {
        }

        public new AdcType this[int index]
        {
            get { return (AdcType)base[index]; }
        }
    }

    /// <summary>
    /// AAD chnum[,type]: the A/D converter a channel measures with.
    /// </summary>
    [Serializable]
    public class Aad : Command
    {
        public Aad()
            : base("AAD")
        {
            this.channel = Channel.Null;
            this.adcType = AdcType.HsAdc;
        }

        [XmlIgnore]
        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        [XmlIgnore]
        public AdcType AdcType
        {
            get { return this.adcType; }
            set { this.adcType = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.adcType };
        }

        private Channel channel;
        private AdcType adcType;
    }

    /// <summary>
    /// AIT type,mode,N: the integration time (or number of samples) of an A/D converter.
    /// </summary>
    [Serializable]
    public abstract class Ait : Command
    {
        /// <summary>0 auto, 1 manual, 2 power line cycles.</summary>
        public enum Modes
        {
            Auto = 0,
            Manual = 1,
            Plc = 2
        }

        /// <summary>The time of one unit of N in the auto and manual modes (80 us).</summary>
        private const double UnitTime = 80e-6;

        protected Ait(AdcType adcType, Modes mode, int coeff, int minCoeff, int maxCoeff)
            : base("AIT")
        {
            this.adcType = adcType;
            this.mode = mode;
            this.coeff = coeff;
            this.minCoeff = minCoeff;
            this.maxCoeff = maxCoeff;
        }

        public Modes Mode
        {
            get { return this.mode; }
        }

        /// <summary>N: the number of samples, units or power line cycles.</summary>
        public int Coeff
        {
            get { return this.coeff; }
            set { this.coeff = value; }
        }

        public int MinCoeff
        {
            get { return this.minCoeff; }
        }

        public int MaxCoeff
        {
            get { return this.maxCoeff; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.adcType, this.mode, this.coeff };
        }

        /// <summary>The time of N units.</summary>
        protected double UnitsToSeconds()
        {
            return this.coeff * UnitTime;
        }

        /// <summary>The time of N power line cycles.</summary>
        protected double PlcToSeconds(XxLfq.Frequencies frequency)
        {
            return this.coeff / (double)(int)frequency;
        }

        private readonly AdcType adcType;
        private readonly Modes mode;
        private int coeff;
        private readonly int minCoeff;
        private readonly int maxCoeff;
    }

    /// <summary>AIT 0,mode,N: the high speed A/D converter (N 1 to 1023 samples; 1 to 100 PLC).</summary>
    [Serializable]
    public abstract class AitHs : Ait
    {
        protected AitHs(Modes mode, int coeff, int minCoeff, int maxCoeff)
            : base(AdcType.HsAdc, mode, coeff, minCoeff, maxCoeff)
        {
        }
    }

    /// <summary>AIT 1,mode,N: the high resolution A/D converter (N 1 to 127 units; 1 to 100 PLC).</summary>
    [Serializable]
    public abstract class AitHr : Ait
    {
        protected AitHr(Modes mode, int coeff, int minCoeff, int maxCoeff)
            : base(AdcType.HrAdc, mode, coeff, minCoeff, maxCoeff)
        {
        }
    }

    [Serializable]
    public class AitHsAuto : AitHs
    {
        public AitHsAuto()
            : base(Modes.Auto, 1, 1, 1023)
        {
        }

        /// <summary>N times the initial sampling time, whatever the ranging.</summary>
        public double ToSeconds(SmuImRanging ranging, SmuVsRange boundVsRange)
        {
            return UnitsToSeconds();
        }
    }

    [Serializable]
    public class AitHsManual : AitHs
    {
        public AitHsManual()
            : base(Modes.Manual, 1, 1, 1023)
        {
        }

        public double ToSeconds()
        {
            return UnitsToSeconds();
        }
    }

    [Serializable]
    public class AitHsPlc : AitHs
    {
        public AitHsPlc()
            : base(Modes.Plc, 1, 1, 100)
        {
        }

        public double ToSeconds(XxLfq.Frequencies frequency)
        {
            return PlcToSeconds(frequency);
        }
    }

    [Serializable]
    public class AitHrAuto : AitHr
    {
        public AitHrAuto()
            : base(Modes.Auto, 6, 1, 127)
        {
        }

        /// <summary>N times the initial integration time, whatever the ranging.</summary>
        public double ToSeconds(SmuImRanging ranging, SmuVsRange boundVsRange)
        {
            return UnitsToSeconds();
        }
    }

    [Serializable]
    public class AitHrManual : AitHr
    {
        public AitHrManual()
            : base(Modes.Manual, 3, 1, 127)
        {
        }

        public double ToSeconds()
        {
            return UnitsToSeconds();
        }
    }

    [Serializable]
    public class AitHrPlc : AitHr
    {
        public AitHrPlc()
            : base(Modes.Plc, 1, 1, 100)
        {
        }

        public double ToSeconds(XxLfq.Frequencies frequency)
        {
            return PlcToSeconds(frequency);
        }
    }

    /// <summary>
    /// AV number[,mode]: the averaging of the high speed A/D converter (number 1 to 1023 samples, or -1 to
    /// -100 power line cycles; mode 0 auto, 1 manual).
    /// </summary>
    [Serializable]
    public class Av : Command
    {
        public enum Modes
        {
            Auto = 0,
            Tcon = 1
        }

        public Av(int number, Modes mode)
            : base("AV")
        {
            this.number = number;
            this.mode = mode;
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.number, this.mode };
        }

        private readonly int number;
        private readonly Modes mode;
    }

    /// <summary>
    /// AZ mode: the auto zero (offset cancel) of the high resolution A/D converter, 0 off, 1 on.
    /// </summary>
    [Serializable]
    public class Az : Command
    {
        public Az()
            : base("AZ")
        {
            this.offsetCancel = Switch.On;
        }

        [XmlIgnore]
        public Switch OffsetCancel
        {
            get { return this.offsetCancel; }
            set { this.offsetCancel = Verifier.NotNull(value); }
        }

        public int OffsetCancelCode
        {
            get { return this.offsetCancel.Code; }
            set { this.offsetCancel = Switch.Decode(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.offsetCancel };
        }

        private Switch offsetCancel;
    }
}
