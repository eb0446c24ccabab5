/*
 * Fixed instances stand for a selector channel or for none; the private constructor allows no
 * others, and equality is by reference.
 */
namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
    /// <summary>
    /// A channel of the SMU/PGU selector (CH 1 to CH 4), or none.
    /// </summary>
    public sealed class SelectorChannel
    {
        public static readonly SelectorChannel Null = new SelectorChannel(0);
        public static readonly SelectorChannel Ch1 = new SelectorChannel(1);
        public static readonly SelectorChannel Ch3 = new SelectorChannel(3);

        private readonly int number;

        private SelectorChannel(int number)
        {
            this.number = number;
        }

        public override string ToString()
        {
            // Zero renders as an empty string; Ch3 renders as "CH 3".
            return this.number == 0 ? string.Empty : "CH " + this.number;
        }
    }
}
