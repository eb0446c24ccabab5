namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// One measured datum in the ASCII 13-digit format with a 3-letter header (FMT 11): 16 characters,
    /// A: status, B: channel (A = channel 1, B = channel 2...), C: data type (I, V, T...), D: 13 characters of value,
    /// e.g. "NAI+1.000000E-03". Records are separated by ',' and the block ends with CR LF.
    /// </summary>
    [Serializable]
    public sealed class DataFmtAscH13D
    {
        public static readonly DataFmtAscH13D Empty = new DataFmtAscH13D();

        private DataFmtAscH13D()
        {
            this.aStatus = string.Empty;
            this.bChannel = string.Empty;
            this.cDataType = string.Empty;
            this.dData = double.NaN;
        }

        /// <summary>
        /// Parses one record; separators (',', CR, LF, blanks) around it are ignored.
        /// </summary>
        public DataFmtAscH13D(string record)
        {
            string text = Verifier.NotNull(record).Trim(',', '\r', '\n', ' ', '\0');
            if (text.Length < 4)
                throw new FormatException(record);
            this.aStatus = text.Substring(0, 1);
            this.bChannel = text.Substring(1, 1);
            this.cDataType = text.Substring(2, 1);
            this.dData = double.Parse(text.Substring(3).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The status letter (N normal, C compliance, T other channel in compliance, V overflow, X oscillation...).</summary>
        public string A_Status
        {
            get { return this.aStatus; }
        }

        /// <summary>The data type letter (I current, V voltage, T time...).</summary>
        public string C_DataType
        {
            get { return this.cDataType; }
        }

        /// <summary>The value.</summary>
        public double D_Data
        {
            get { return this.dData; }
        }

        public override string ToString()
        {
            if (ReferenceEquals(this, Empty))
                return string.Empty;
            return this.aStatus + this.bChannel + this.cDataType + this.dData.ToString("+0.000000E+00;-0.000000E+00", CultureInfo.InvariantCulture);
        }

        private readonly string aStatus;
        private readonly string bChannel;
        private readonly string cDataType;
        private readonly double dData;
    }

    /// <summary>
    /// A list of measured data records, as read from the instrument.
    /// </summary>
    [Serializable]
    public class DataFmtAscH13DCollection : IEnumerable<DataFmtAscH13D>
    {
        public DataFmtAscH13DCollection()
        {
            this.items = new List<DataFmtAscH13D>();
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public DataFmtAscH13D this[int index]
        {
            get { return this.items[index]; }
        }

        public void Add(DataFmtAscH13D item)
        {
            this.items.Add(Verifier.NotNull(item));
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public IEnumerator<DataFmtAscH13D> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        private readonly List<DataFmtAscH13D> items;
    }

    /// <summary>
    /// One measured datum in the 4-byte binary format (FMT 3); Empty stands for no datum.
    /// </summary>
    [Serializable]
    public sealed class DataFmtXBin4B
    {
        public static readonly DataFmtXBin4B Empty = new DataFmtXBin4B();

        private DataFmtXBin4B()
        {
        }
    }
}
