namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>The base of ST and SCR: "mnemonic programNumber" (1 to 2000).</summary>
    [Serializable]
    public abstract class ProgramNumberCommand : Command
    {
        protected ProgramNumberCommand(string mnemonic, int programNumber)
            : base(mnemonic)
        {
            this.programNumber = Verifier.InRange(programNumber, ProgramMemoryTraits.ProgramNumber.All.Min, ProgramMemoryTraits.ProgramNumber.All.Max);
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.programNumber };
        }

        private readonly int programNumber;
    }

    /// <summary>ST: starts storing a program: "ST 1001".</summary>
    [Serializable]
    public class St : ProgramNumberCommand
    {
        public St(int programNumber)
            : base("ST", programNumber)
        {
        }
    }

    /// <summary>END: ends storing a program.</summary>
    [Serializable]
    public class End : Command
    {
        public End()
            : base("END")
        {
        }
    }

    /// <summary>RU: runs the stored programs from the first number to the last: "RU 1001,1005".</summary>
    [Serializable]
    public class Ru : Command
    {
        public Ru(int start, int stop)
            : base("RU")
        {
            this.start = Verifier.InRange(start, ProgramMemoryTraits.ProgramNumber.All.Min, ProgramMemoryTraits.ProgramNumber.All.Max);
            this.stop = Verifier.InRange(stop, start, ProgramMemoryTraits.ProgramNumber.All.Max);
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.start, this.stop };
        }

        private readonly int start;
        private readonly int stop;
    }

    /// <summary>SCR: scratches the stored program: "SCR 1001".</summary>
    [Serializable]
    public class Scr : ProgramNumberCommand
    {
        public Scr(int programNumber)
            : base("SCR", programNumber)
        {
        }
    }

    /// <summary>
    /// The program memory: program numbers 1 to 2000; 1001 to 2000 are the area this library queues commands in.
    /// </summary>
    public static class ProgramMemoryTraits
    {
        public static class ProgramNumber
        {
            public static readonly Range All = new Range(1, 2000);
            public static readonly Range SystemArea = new Range(1001, 2000);
        }

        /// <summary>A closed range of program numbers.</summary>
        public sealed class Range
        {
            internal Range(int min, int max)
            {
                this.min = min;
                this.max = max;
            }

            public int Min
            {
                get { return this.min; }
            }

            public int Max
            {
                get { return this.max; }
            }

            public bool InRange(int value)
            {
                return this.min <= value && value <= this.max;
            }

            private readonly int min;
            private readonly int max;
        }
    }
}
