/*
 * Models the sweep-mode parameter as four shared instances spread over linear and log subclasses,
 * each pairing an integer code with a single or double locus descriptor. Decode maps a code back
 * to its instance and ToParameterString writes the code. Equals and GetHashCode compare only the
 * code, so any two objects with the same code are interchangeable.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Globalization;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// The sweep mode parameter of WV, WI, PWV, PWI: 1 linear single, 2 log single, 3 linear double,
    /// 4 log double.
    /// </summary>
    [Serializable]
    public abstract class SweepMode : ICommandParameter
    {
        public static readonly IDescriptor SingleLocus = new Descriptor("Single");
        public static readonly IDescriptor DoubleLocus = new Descriptor("Double");
        /// <summary>
        /// Must stay after SingleLocus and DoubleLocus: static initializers run in text order, and
        /// CreateLoci adds both, so placed above them it would add nulls.
        /// </summary>
        public static readonly IDescriptorSet Loci = CreateLoci();
        public static readonly IDescriptor LinearScale = new Descriptor("Linear");

        /// <summary>
        /// A property rather than a field, so LinearSweepMode.Single is read when called, not while
        /// SweepMode's own static fields are being initialized.
        /// </summary>
        public static SweepMode LinearSingle
        {
            get { return LinearSweepMode.Single; }
        }

        protected SweepMode(int code, IDescriptor locus)
        {
            this.code = code;
            this.locus = locus;
        }

        public int Code
        {
            get { return this.code; }
        }

        /// <summary>
        /// Single or double (there and back).
        /// </summary>
        public IDescriptor Locus
        {
            get { return this.locus; }
        }

        /// <summary>
        /// How many points a sweep of the given step count makes: 1 (single) or 2 (double).
        /// </summary>
        public int SampleCountCoeff
        {
            // Among the four shared instances, codes 3 and 4 carry DoubleLocus; for example a
            // double sweep of 11 steps gives 22 points, a single one 11.
            get { return DoubleLocus.Equals(this.locus) ? 2 : 1; }
        }

        public static SweepMode Decode(int code)
        {
            // Decode(3) returns LinearSweepMode.Double, whose runtime type is
            // LinearDoubleSweepMode; 0, 5 or any other code throws ArgumentOutOfRangeException.
            switch (code)
            {
                case 1: return LinearSweepMode.Single;
                case 2: return LogSweepMode.Single;
                case 3: return LinearSweepMode.Double;
                case 4: return LogSweepMode.Double;
                default: throw new ArgumentOutOfRangeException("code");
            }
        }

        public string ToParameterString()
        {
            // Invariant culture keeps the code as plain digits, so code 4 is sent as "4".
            return this.code.ToString(CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            SweepMode x = obj as SweepMode;
            // Compares codes only, not runtime types or loci.
            return x != null && x.code == this.code;
        }

        public override int GetHashCode()
        {
            return this.code;
        }

        private static IDescriptorSet CreateLoci()
        {
            DescriptorSet loci = new DescriptorSet();
            loci.Add(SingleLocus);
            loci.Add(DoubleLocus);
            return loci;
        }

        private readonly int code;
        private readonly IDescriptor locus;
    }

    [Serializable]
    public class LinearSweepMode : SweepMode
    {
        public static readonly LinearSweepMode Single = new LinearSweepMode(1, SingleLocus);
        public static readonly LinearSweepMode Double = new LinearDoubleSweepMode();

        protected LinearSweepMode(int code, IDescriptor locus)
            : base(code, locus)
        {
        }
    }

    [Serializable]
    public sealed class LinearDoubleSweepMode : LinearSweepMode
    {
        internal LinearDoubleSweepMode()
            : base(3, DoubleLocus)
        {
        }
    }

    [Serializable]
    public class LogSweepMode : SweepMode
    {
        public static readonly LogSweepMode Single = new LogSweepMode(2, SingleLocus);
        public static readonly LogSweepMode Double = new LogDoubleSweepMode();

        protected LogSweepMode(int code, IDescriptor locus)
            : base(code, locus)
        {
        }
    }

    [Serializable]
    public sealed class LogDoubleSweepMode : LogSweepMode
    {
        internal LogDoubleSweepMode()
            : base(4, DoubleLocus)
        {
        }
    }
}
