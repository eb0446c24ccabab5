namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Globalization;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// A channel number of the FLEX commands: the channel of the module in slot n is n (1..8);
    /// Null (0) is the channel of a unit in no slot (GNDU); null slots give their slot code.
    /// Two channels are equal when their numbers are.
    /// </summary>
    [Serializable]
    public sealed class Channel : IChannel, IComparable, ICommandParameter
    {
        public static readonly Channel Null = new Channel(0);

        private Channel(int number)
        {
            this.number = number;
        }

        public int Number
        {
            get { return this.number; }
        }

        public int Code
        {
            get { return this.number; }
        }

        public static Channel FromSlot(ModuleSlot slot)
        {
            Verifier.NotNull(slot);
            return Decode(slot.Code);
        }

        public static Channel Decode(int code)
        {
            if (code == 0)
                return Null;
            if (code < 0)
                throw new ArgumentOutOfRangeException("code");
            return new Channel(code);
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            Channel x = obj as Channel;
            if (x == null)
                throw new ArgumentException();
            return this.number.CompareTo(x.number);
        }

        public override bool Equals(object obj)
        {
            Channel x = obj as Channel;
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

        string ICommandParameter.ToParameterString()
        {
            return this.ToString();
        }

        private readonly int number;
    }
}
