/*
 * Keeps channels in one private list, fixed once built, in the order given. Each constructor fills
 * a fresh list, and Clone and ToArray hand out new containers that point to the same Channel
 * objects.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// An ordered list of channels, as a command lists them.
    /// </summary>
    [Serializable]
    public class ChannelCollection : IEnumerable<Channel>, ICloneable
    {
        public ChannelCollection()
        {
            this.channels = new List<Channel>();
        }

        public ChannelCollection(Channel[] channels)
        {
            Verifier.NotNull(channels);
            // Capacity is set to the array length, so for example three channels fill the list
            // with no regrowth.
            this.channels = new List<Channel>(channels.Length);
            foreach (Channel channel in channels)
                this.channels.Add(Verifier.NotNull(channel));
        }

        protected ChannelCollection(ChannelCollection x)
        {
            // Only the list is copied; both collections share the Channel objects.
            this.channels = new List<Channel>(x.channels);
        }

        public int Count
        {
            get { return this.channels.Count; }
        }

        public Channel this[int index]
        {
            get { return this.channels[index]; }
        }

        public Channel[] ToArray()
        {
            return this.channels.ToArray();
        }

        public object Clone()
        {
            // Calls this class's constructor directly, so cloning a subclass yields a plain
            // ChannelCollection unless the subclass overrides Clone.
            return new ChannelCollection(this);
        }

        public IEnumerator<Channel> GetEnumerator()
        {
            return this.channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.channels.GetEnumerator();
        }

        private readonly List<Channel> channels;
    }
}
