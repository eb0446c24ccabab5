/*
 * Maps each Channel to its ChannelUnitPort in a Hashtable and exposes the entries as an array, so
 * XmlSerializer can save and restore the map. The ItemsIO setter replaces the whole table from an
 * array, while the indexer, Add and Clear change it in place.
 */
#region using
using System;
using System.Collections;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("ChannelUnitPortMap", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class ChannelUnitPortMap
    {
        /// <summary>
        /// The key is a Channel and the value a port; Add and ItemsIO take the key from
        /// port.Channel, but the indexer stores under whatever channel it is given.
        /// </summary>
        private Hashtable map;

        #region Public Methods

        public ChannelUnitPortMap()
        {
            map = new Hashtable();
        }

        #endregion

        #region XmlSerialization Properties

        /// <summary>
        /// The XmlArrayItem list names the port subtypes the serializer can write and read as array
        /// elements.
        /// </summary>
        [
            XmlArrayItem(typeof(SmuPort)),
            XmlArrayItem(typeof(SmuFixedAsuPort)),
            XmlArrayItem(typeof(AuxBasedAsuPort)),
            XmlArrayItem(typeof(ChannelUnitPort))
        ]
        public ChannelUnitPort[] ItemsIO
        {
            get { return (ToArray()); }
            set
            {
                Throw.ForNullItem(value);
                // Ports go into a local table that is assigned only once every port is added, so a
                // duplicate Channel makes Hashtable.Add throw and leaves the old map untouched.
                Hashtable table = new Hashtable();
                foreach (ChannelUnitPort port in value)
                {
                    table.Add(port.Channel, port);
                }
                map = table;
            }
        }

        #endregion

        #region Public Properties

        public int Count { get { return (map.Count); } }

        #endregion

        #region Public Indexer

        [XmlIgnore]
        public ChannelUnitPort this[Channel channel]
        {
            // An unmapped channel gives null rather than an exception.
            get { return ((ChannelUnitPort) map[channel]); }
            set
            {
                Throw.ForNullArgs(new object[] {channel, value});
                // Unlike Add, this replaces an existing entry for the channel.
                map[channel] = value;
            }
        }

        #endregion

        #region Public Methods

        public void Add(ChannelUnitPort port)
        {
            Throw.ForNull(port);
            if (map.ContainsKey(port.Channel))
            {
                // A port whose Channel is already mapped is rejected; the indexer is the way to
                // replace one.
                throw new ArgumentException();
            }
            else
            {
                map.Add(port.Channel , port);
            }
        }

        public void Clear()
        {
            map.Clear();
        }
        
        public ChannelUnitPort[] ToArray()
        {
            // Element order follows the Hashtable's internal order, not the order ports were
            // added.
            ChannelUnitPort[] array = new ChannelUnitPort[map.Values.Count];
            map.Values.CopyTo(array, 0);
            return (array);
        }

        #endregion
    }
}
