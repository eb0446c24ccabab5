/*
 * Decoder that accepts every DataFmtAscH13D record and decodes each to null. Any data routed to it
 * therefore yields no value, and callers must be ready for a null result.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class NullChannelDataDecoder : ChannelDataDecoder
    {
        #region constructor

        public NullChannelDataDecoder()
        { }

        #endregion

        #region method

        public override IQualifiedDouble Decode(DataFmtAscH13D data)
        {
            return null;
        }

        /// <summary>
        /// Returning true accepts every record, whatever its content.
        /// </summary>
        protected override Boolean TestType(DataFmtAscH13D data)
        {
            return true;
        }

        #endregion
    }
}
