using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Provides the NULL SMU current measurement data decoding service.
    /// (read remarks).
    /// </summary>
    /// <remarks>
    /// The class exists because of huge differencies in the SE collection results outputting across 
    /// different instrument's firmware revisions.
    /// </remarks>
    public class NullSmuImDataDecoder : SmuMonitorDataDecoder
    {

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public NullSmuImDataDecoder()
        {
            // do nothing;
        }

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public NullSmuImDataDecoder(DatumDescriptor datumDscr)
            : base(datumDscr)
        {
            // do nothing;
        }

        /// <summary>
        /// Determines whether the <paramref name="data"/> type is applicable
        /// for the current measurements.
        /// </summary>
        protected override bool TestType(DataFmtAscH13D data)
        {
            // Only records whose data type is exactly "I" are accepted. String.Equals is ordinal
            // and case-sensitive, so "i" or a padded " I" is rejected. A null C_DataType throws
            // here instead of returning false.
            return data.C_DataType.Equals("I");
        }
    }
}
