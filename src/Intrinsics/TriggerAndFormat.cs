namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>XE: triggers the measurement.</summary>
    [Serializable]
    public class Xe : Command
    {
        public Xe()
            : base("XE")
        {
        }
    }

    /// <summary>TSR: resets the time stamp.</summary>
    [Serializable]
    public class Tsr : Command
    {
        public Tsr()
            : base("TSR")
        {
        }
    }

    /// <summary>TSC: time stamp data off (0) or on (1): "TSC 1".</summary>
    [Serializable]
    public class Tsc : Command
    {
        public Tsc()
            : base("TSC")
        {
            this.timeStamp = Switch.Off;
        }

        public Switch TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.timeStamp };
        }

        private Switch timeStamp;
    }

    /// <summary>FMT: the data output format and mode: "FMT 11,0".</summary>
    [Serializable]
    public class Fmt : Command
    {
        public enum Formats
        {
            /// <summary>ASCII, 13 digits, 3-letter header, records separated by ',' (format 11).</summary>
            High13_3 = 11,
        }

        public enum Modes
        {
            /// <summary>Mode 0: the normal data output (measured data only).</summary>
            NormalH = 0,
        }

        public Fmt()
            : base("FMT")
        {
            this.format = Formats.High13_3;
            this.mode = Modes.NormalH;
        }

        public Formats Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        public Modes Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.format, this.mode };
        }

        private Formats format;
        private Modes mode;
    }
}
