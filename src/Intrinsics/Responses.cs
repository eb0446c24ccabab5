namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The answer to *IDN?: "Agilent Technologies,E5270B,0,B.01.10" (maker, model, serial number, ROM revision).
    /// </summary>
    [Serializable]
    public class IdnQR
    {
        public enum Fields
        {
            Manufacturer = 0,
            Model = 1,
            SerialNumber = 2,
            Rom = 3,
        }

        public static readonly IdnQR Empty = new IdnQR(new string[0]);

        private IdnQR(string[] fields)
        {
            int count = Enum.GetValues(typeof(Fields)).Length;
            this.fields = new string[count];
            for (int n = 0; n < count; n++)
                this.fields[n] = (n < fields.Length && fields[n] != null) ? fields[n].Trim() : string.Empty;
        }

        /// <summary>
        /// Parses the answer split at ','; an answer without its four fields is refused (FormatException).
        /// </summary>
        public static IdnQR Parse(string[] fields)
        {
            if (Verifier.NotNull(fields).Length != Enum.GetValues(typeof(Fields)).Length)
                throw new FormatException(string.Join(",", fields));
            return new IdnQR(fields);
        }

        public string Model
        {
            get { return this.fields[(int)Fields.Model]; }
        }

        public string Rom
        {
            get { return this.fields[(int)Fields.Rom]; }
        }

        private readonly string[] fields;
    }

    /// <summary>
    /// One slot's entry of the answer to UNT?: "E5281B,0" (model, revision); model "0" for an empty slot.
    /// </summary>
    [Serializable]
    public class UntQR
    {
        private UntQR(string model, string revision)
        {
            this.model = model ?? string.Empty;
            this.revision = revision ?? string.Empty;
        }

        public string Model
        {
            get { return this.model; }
        }

        public string Revision
        {
            get { return this.revision; }
        }

        /// <summary>
        /// Parses one entry "model,revision".
        /// </summary>
        private static UntQR Parse(string entry)
        {
            string[] fields = Verifier.NotNull(entry).Trim().Split(',');
            return new UntQR(fields[0].Trim(), fields.Length > 1 ? fields[1].Trim() : string.Empty);
        }

        /// <summary>
        /// Parses the answer split at ';': one entry per slot, in slot order.
        /// </summary>
        public static UntQR[] Parse(string[] entries)
        {
            Verifier.NotNull(entries);
            UntQR[] result = new UntQR[entries.Length];
            for (int n = 0; n < entries.Length; n++)
                result[n] = Parse(entries[n]);
            return result;
        }

        private readonly string model;
        private readonly string revision;
    }

    /// <summary>
    /// An error code of the instrument; 0 is no error.
    /// </summary>
    [Serializable]
    public class ErrorCode
    {
        internal static readonly ErrorCode NoError = new ErrorCode(0);

        public ErrorCode(int number)
        {
            this.number = number;
        }

        public int Number
        {
            get { return this.number; }
        }

        public override bool Equals(object obj)
        {
            ErrorCode x = obj as ErrorCode;
            return x != null && x.number == this.number;
        }

        public override int GetHashCode()
        {
            return this.number;
        }

        public override string ToString()
        {
            return this.number.ToString(CultureInfo.InvariantCulture);
        }

        private readonly int number;
    }

    /// <summary>
    /// The answer to ERR?: comma-separated codes, e.g. "0,0,0,0" or "305,0,0,0"; the first one is the error.
    /// </summary>
    [Serializable]
    public class ErrQR
    {
        private ErrQR(ErrorCode[] codes)
        {
            this.codes = codes;
        }

        public ErrorCode ErrorCode
        {
            get { return this.codes.Length > 0 ? this.codes[0] : ErrorCode.NoError; }
        }

        public static ErrQR Parse(string response)
        {
            string[] fields = Verifier.NotNull(response).Trim().Split(',');
            ErrorCode[] codes = new ErrorCode[fields.Length];
            int count = 0;
            foreach (string field in fields)
            {
                int number;
                if (int.TryParse(field.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    codes[count++] = new ErrorCode(number);
                else
                    break;
            }
            if (count == 0)
                throw new FormatException(response);
            Array.Resize(ref codes, count);
            return new ErrQR(codes);
        }

        private readonly ErrorCode[] codes;
    }

    /// <summary>
    /// The answer to *OPC?: "1".
    /// </summary>
    [Serializable]
    public class OpcQR
    {
        private OpcQR(int value)
        {
            this.value = value;
        }

        public static OpcQR Parse(string response)
        {
            return new OpcQR(int.Parse(Verifier.NotNull(response).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
        }

        private readonly int value;
    }

    /// <summary>
    /// The answer to WZ?: 0 when every output is at 0 V, 1 when the timeout ended first.
    /// </summary>
    [Serializable]
    public class WzQR
    {
        private WzQR(int state)
        {
            this.state = state;
        }

        public int State
        {
            get { return this.state; }
        }

        public static WzQR Parse(string response)
        {
            return new WzQR(int.Parse(Verifier.NotNull(response).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
        }

        private readonly int state;
    }

    /// <summary>
    /// The answer to XXLFQ?: "50" or "60".
    /// </summary>
    [Serializable]
    public class XxLfqQR
    {
        private XxLfqQR(XxLfq.Frequencies frequency)
        {
            this.frequency = frequency;
        }

        public XxLfq.Frequencies Frequency
        {
            get { return this.frequency; }
        }

        public static XxLfqQR Parse(string response)
        {
            int value = (int)Math.Round(double.Parse(Verifier.NotNull(response).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
            switch (value)
            {
                case 50: return new XxLfqQR(XxLfq.Frequencies.C50);
                case 60: return new XxLfqQR(XxLfq.Frequencies.C60);
            }
            throw new FormatException(response);
        }

        private readonly XxLfq.Frequencies frequency;
    }

    /// <summary>
    /// The status byte: bit 0 data ready, 3 interlock open, 4 set ready, 5 error, 6 RQS.
    /// </summary>
    [Serializable]
    public class StatusByte
    {
        internal const int DataReadyBit = 1 << 0;
        internal const int InterlockOpenBit = 1 << 3;
        internal const int SetReadyBit = 1 << 4;
        internal const int ErrorBit = 1 << 5;

        public StatusByte(int value)
        {
            this.value = value;
        }

        public bool DataReady
        {
            get { return (this.value & DataReadyBit) != 0; }
        }

        public bool InterlockOpen
        {
            get { return (this.value & InterlockOpenBit) != 0; }
        }

        public bool SetReady
        {
            get { return (this.value & SetReadyBit) != 0; }
        }

        public bool Error
        {
            get { return (this.value & ErrorBit) != 0; }
        }

        private readonly int value;
    }

    /// <summary>
    /// A firmware revision of the mainframe, as *IDN? reports it (e.g. "B.01.10").
    /// </summary>
    [Serializable]
    public class MainFrameFwRevision
    {
    }
}
