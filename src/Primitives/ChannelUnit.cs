/*
 * Base for a module installed in an instrument slot, holding the slot, a revision string and a
 * channel derived from the slot on first use. The slot can be set once through SlotCode, the
 * serializable form of Slot. Setting it drops the cached channel, so the next Channel read
 * recomputes it. Subclasses supply only the model name.
 */
using System;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    [System.Xml.Serialization.XmlRoot("ChannelUnit", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class ChannelUnit : AutoMarshalByRefObject, IChannelUnit {
        private ModuleSlot slot;
        private string revision;
        private Channel channel;

        protected ChannelUnit() {
            slot = ModuleSlot.Null;
            revision = string.Empty;
            channel = null;
        }

        protected ChannelUnit(ModuleSlot slot, string revision) {
            this.slot = Verify.NotNull(slot);
            this.revision = revision;
            channel = null;
        }

        /// <summary>
        /// A null revision marks the unit as unavailable, while Revision still reports it as an
        /// empty string.
        /// </summary>
        public bool Available { get { return (revision != null); } }

        #region IChannelUnit
        [System.Xml.Serialization.XmlIgnore]
        ISlot IChannelUnit.Slot {
            get { return slot; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ModuleSlot Slot { get { return slot; } }
        public int SlotCode {
            get { return slot.Code; }
            // A code is accepted only while the slot is still ModuleSlot.Null. Any later
            // assignment throws InvalidOperationException.
            set {
                if(slot.Equals(ModuleSlot.Null)) {
                    slot = ModuleSlot.Decode(value);
                    channel = null;
                } else {
                    throw new InvalidOperationException();
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        IChannel IChannelUnit.Channel { get { return Channel; } }

        [System.Xml.Serialization.XmlIgnore]
        public virtual Channel Channel {
            // Computed lazily from the slot and cached until SlotCode replaces the slot.
            get { return (channel == null) ? channel = Channel.FromSlot(slot) : channel; }
        }

        public string Model { get { return GetModel(); } }
        public string Revision {
            get { return (revision == null) ? string.Empty : revision; }
        }
        #endregion

        protected abstract string GetModel();
    }
}
