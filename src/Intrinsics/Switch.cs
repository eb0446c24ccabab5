namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// A named parameter of a command that is sent as its integral code (Switch, PostSweepOutput).
    /// </summary>
    [Serializable]
    public abstract class CodedCommandParameter : Descriptor, ICommandParameter
    {
        protected CodedCommandParameter(string name, int code)
            : base(name)
        {
            this.code = code;
        }

        public int Code
        {
            get { return this.code; }
        }

        public override object Clone()
        {
            return this;
        }

        string ICommandParameter.ToParameterString()
        {
            return this.code.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private readonly int code;
    }

    /// <summary>
    /// An ON/OFF parameter of a command (filter, series resistor, time stamp, LED...): OFF is 0, ON is 1.
    /// </summary>
    [Serializable]
    public sealed class Switch : CodedCommandParameter
    {
        public static readonly Switch Off = new Switch("OFF", 0);
        public static readonly Switch On = new Switch("ON", 1);

        /// <summary>Both positions, OFF then ON.</summary>
        public static readonly SwitchSet Set = new SwitchSet(new Switch[] { Off, On });

        /// <summary>OFF only.</summary>
        public static readonly SwitchSet OffSingleton = new SwitchSet(new Switch[] { Off });

        private Switch(string name, int code)
            : base(name, code)
        {
        }

        public static Switch Decode(int code)
        {
            switch (code)
            {
                case 0: return Off;
                case 1: return On;
            }
            throw new ArgumentOutOfRangeException("code");
        }
    }

    /// <summary>
    /// An ordered set of switch positions.
    /// </summary>
    [Serializable]
    public class SwitchSet : DescriptorSet
    {
        public SwitchSet(Switch[] switches)
            : base(Verifier.NotNull(switches))
        {
        }

        protected SwitchSet(SwitchSet x)
            : base(x)
        {
        }

        public new Switch this[int index]
        {
            get { return (Switch)base[index]; }
        }

        public override void Add(IDescriptor item)
        {
            if (!(item is Switch))
                throw new ArgumentException();
            base.Add(item);
        }

        public override object Clone()
        {
            return new SwitchSet(this);
        }
    }

    /// <summary>
    /// The state of the low terminal of a channel; this mainframe's low terminal is always grounded.
    /// </summary>
    [Serializable]
    public sealed class LowStateSwitch : Descriptor
    {
        public static readonly LowStateSwitch Grounded = new LowStateSwitch("GROUNDED");

        public static readonly IDescriptorSet GroundedSingleton = new DescriptorSet(Grounded);

        private LowStateSwitch(string name)
            : base(name)
        {
        }

        public override object Clone()
        {
            return this;
        }
    }
}
