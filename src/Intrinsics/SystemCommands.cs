namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>*IDN?: asks the identification.</summary>
    [Serializable]
    public class IdnQ : Command
    {
        public IdnQ()
            : base("*IDN?")
        {
        }
    }

    /// <summary>UNT?: asks the modules installed, one entry per slot.</summary>
    [Serializable]
    public class UntQ : Command
    {
        public enum Formats
        {
            /// <summary>Model and revision of each slot, entries separated by ';'.</summary>
            SPLIT_ASCII = 0,
        }

        public UntQ()
            : base("UNT?")
        {
            this.format = Formats.SPLIT_ASCII;
        }

        public Formats Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.format };
        }

        private Formats format;
    }

    /// <summary>ERR?: reads the error buffer.</summary>
    [Serializable]
    public class ErrQ : Command
    {
        public enum Modes
        {
            /// <summary>Mode 0: returns the error buffer (4 codes) and clears it.</summary>
            Clear = 0,
            /// <summary>Mode 1: returns the oldest error and removes it from the buffer.</summary>
            Current = 1,
        }

        public ErrQ()
            : this(Modes.Clear)
        {
        }

        public ErrQ(Modes mode)
            : base("ERR?")
        {
            this.mode = mode;
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.mode == Modes.Clear ? null : (object)this.mode };
        }

        private Modes mode;
    }

    /// <summary>*OPC?: waits until the operations end, then answers 1.</summary>
    [Serializable]
    public class OpcQ : Command
    {
        public OpcQ()
            : base("*OPC?")
        {
        }
    }

    /// <summary>WZ?: waits until every channel output is at 0 V (or the timeout in seconds ends).</summary>
    [Serializable]
    public class WzQ : Command
    {
        public WzQ()
            : base("WZ?")
        {
            this.timeout = double.NaN;
        }

        public WzQ(double timeout)
            : this()
        {
            this.timeout = timeout;
        }

        protected override object[] GetParameters()
        {
            return new object[] { double.IsNaN(this.timeout) ? null : (object)this.timeout };
        }

        private double timeout;
    }

    /// <summary>BC: clears the output data buffer.</summary>
    [Serializable]
    public class Bc : Command
    {
        public Bc()
            : base("BC")
        {
        }
    }

    /// <summary>AB: aborts the present operation.</summary>
    [Serializable]
    public class Ab : Command
    {
        public Ab()
            : base("AB")
        {
        }
    }

    /// <summary>*RST: resets the instrument to its initial settings.</summary>
    [Serializable]
    public class Rst : Command
    {
        public Rst()
            : base("*RST")
        {
        }
    }

    /// <summary>CM: auto calibration off (0) or on (1).</summary>
    [Serializable]
    public class Cm : Command
    {
        public Cm()
            : base("CM")
        {
            this.mode = Switch.On;
        }

        public Switch Mode
        {
            get { return this.mode; }
            set { this.mode = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.mode };
        }

        private Switch mode;
    }

    /// <summary>ACH: with no parameter, cancels the channel mapping.</summary>
    [Serializable]
    public class Ach : Command
    {
        public Ach()
            : base("ACH")
        {
        }
    }

    /// <summary>*SRE: enables the status byte bits that raise a service request.</summary>
    [Serializable]
    public class Sre : Command
    {
        /// <summary>The enabled bits.</summary>
        [Serializable]
        public class Bits
        {
            public bool DataReady { get; set; }

            public bool InterlockOpen { get; set; }

            public bool SetReady { get; set; }

            public bool Error { get; set; }

            /// <summary>The mask: bit 0 data ready, 3 interlock open, 4 set ready, 5 error.</summary>
            public int Mask
            {
                get
                {
                    return (this.DataReady ? StatusByte.DataReadyBit : 0)
                        | (this.InterlockOpen ? StatusByte.InterlockOpenBit : 0)
                        | (this.SetReady ? StatusByte.SetReadyBit : 0)
                        | (this.Error ? StatusByte.ErrorBit : 0);
                }
            }

            internal Bits Copy()
            {
                return (Bits)this.MemberwiseClone();
            }
        }

        public Sre()
            : base("*SRE")
        {
            this.enabling = new Bits();
        }

        public Bits Enabling
        {
            get { return this.enabling; }
        }

        public override object Clone()
        {
            Sre x = (Sre)base.Clone();
            x.enabling = this.enabling.Copy();
            return x;
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.enabling.Mask };
        }

        private Bits enabling;
    }

    /// <summary>
    /// Enters (new XxEnter()) or leaves (new XxEnter(null)) the extended command mode, in which the
    /// line frequency is set and read: "XXENTER" / "XXEXIT".
    /// </summary>
    [Serializable]
    public class XxEnter : Command
    {
        public XxEnter()
            : base("XXENTER")
        {
        }

        public XxEnter(string key)
            : base(key == null ? "XXEXIT" : "XXENTER")
        {
            this.key = key;
        }

        protected override object[] GetParameters()
        {
            return new object[] { string.IsNullOrEmpty(this.key) ? null : this.key };
        }

        private readonly string key;
    }

    /// <summary>XXLFQ: sets the line frequency (extended command mode): "XXLFQ 50" / "XXLFQ 60".</summary>
    [Serializable]
    public class XxLfq : Command
    {
        public enum Frequencies
        {
            C50 = 50,
            C60 = 60,
        }

        public XxLfq()
            : base("XXLFQ")
        {
            this.frequency = Frequencies.C50;
        }

        public Frequencies Frequency
        {
            get { return this.frequency; }
            set { this.frequency = value; }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.frequency };
        }

        private Frequencies frequency;
    }

    /// <summary>XXLFQ?: asks the line frequency (extended command mode); the answer is 50 or 60.</summary>
    [Serializable]
    public class XxLfqQ : Command
    {
        public XxLfqQ()
            : base("XXLFQ?")
        {
        }
    }
}
