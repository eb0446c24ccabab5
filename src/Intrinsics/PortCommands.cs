namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>
    /// Base of the commands that take a list of channels: "CN 1,2"; with no channel, all channels ("CN").
    /// </summary>
    [Serializable]
    public abstract class ChannelListCommand : Command
    {
        protected ChannelListCommand(string mnemonic, Channel[] channels)
            : base(mnemonic)
        {
            this.channels = new ChannelCollection(Verifier.NotNull(channels));
        }

        public override object Clone()
        {
            ChannelListCommand x = (ChannelListCommand)base.Clone();
            x.channels = (ChannelCollection)this.channels.Clone();
            return x;
        }

        protected override object[] GetParameters()
        {
            return this.channels.ToArray();
        }

        private ChannelCollection channels;
    }

    /// <summary>CN: connects (enables) the channels: "CN 1,2".</summary>
    [Serializable]
    public class Cn : ChannelListCommand
    {
        public Cn(params Channel[] channels)
            : base("CN", channels)
        {
        }
    }

    /// <summary>CL: disconnects (disables) the channels: "CL 1".</summary>
    [Serializable]
    public class Cl : ChannelListCommand
    {
        public Cl(params Channel[] channels)
            : base("CL", channels)
        {
        }
    }

    /// <summary>IN: sets the channels to 0 V: "IN 1".</summary>
    [Serializable]
    public class In : ChannelListCommand
    {
        public In(params Channel[] channels)
            : base("IN", channels)
        {
        }
    }

    /// <summary>FL: the output filter off (0) or on (1), for the channels (all when none): "FL 0,1".</summary>
    [Serializable]
    public class Fl : Command
    {
        public Fl()
            : this(Switch.Off)
        {
        }

        public Fl(Switch filter, params Channel[] channels)
            : base("FL")
        {
            this.filter = Verifier.NotNull(filter);
            this.channels = new ChannelCollection(Verifier.NotNull(channels));
        }

        public Switch Filter
        {
            get { return this.filter; }
            set { this.filter = Verifier.NotNull(value); }
        }

        public ChannelCollection Channels
        {
            get { return this.channels; }
            set { this.channels = Verifier.NotNull(value); }
        }

        public override object Clone()
        {
            Fl x = (Fl)base.Clone();
            x.channels = (ChannelCollection)this.channels.Clone();
            return x;
        }

        protected override object[] GetParameters()
        {
            object[] result = new object[1 + this.channels.Count];
            result[0] = this.filter;
            for (int n = 0; n < this.channels.Count; n++)
                result[1 + n] = this.channels[n];
            return result;
        }

        private Switch filter;
        private ChannelCollection channels;
    }

    /// <summary>SSR: the series resistor of the channel off (0) or on (1): "SSR 1,0".</summary>
    [Serializable]
    public class Ssr : Command
    {
        public Ssr()
            : this(Channel.Null, Switch.Off)
        {
        }

        public Ssr(Channel channel, Switch seriesResistor)
            : base("SSR")
        {
            this.channel = Verifier.NotNull(channel);
            this.seriesResistor = Verifier.NotNull(seriesResistor);
        }

        public Channel Channel
        {
            get { return this.channel; }
            set { this.channel = Verifier.NotNull(value); }
        }

        public Switch SeriesResistor
        {
            get { return this.seriesResistor; }
            set { this.seriesResistor = Verifier.NotNull(value); }
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.seriesResistor };
        }

        private Channel channel;
        private Switch seriesResistor;
    }

    /// <summary>
    /// SAP: the path of the ASU: 0 connects the SMU (Close), 1 the AUX input (Open): "SAP 4,0".
    /// </summary>
    [Serializable]
    public class Sap : Command
    {
        public enum Paths
        {
            Close = 0,
            Open = 1,
        }

        public Sap(Channel channel, Paths path)
            : base("SAP")
        {
            this.channel = Verifier.NotNull(channel);
            this.path = path;
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.path };
        }

        private readonly Channel channel;
        private readonly Paths path;
    }

    /// <summary>SAL: the connection status LED of the ASU off (0) or on (1): "SAL 4,1".</summary>
    [Serializable]
    public class Sal : Command
    {
        public Sal(Channel channel, Switch led)
            : base("SAL")
        {
            this.channel = Verifier.NotNull(channel);
            this.led = Verifier.NotNull(led);
        }

        protected override object[] GetParameters()
        {
            return new object[] { this.channel, this.led };
        }

        private readonly Channel channel;
        private readonly Switch led;
    }
}
