/*
 * Decodes time stamp entries of H13D ASCII data, those whose data type is "T", into qualified
 * doubles with a fixed resolution and a valid qualifier. It also builds the Time datum descriptor
 * that these values belong to.
 */
using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    public class TimeStampDataDecoder : ChannelDataDecoder
    {
        /// <summary>
        /// 10E-6 equals 1e-5; the same resolution is used for decoded values and for both range
        /// bounds built in CreateDatum.
        /// </summary>
        private const double resolution = 10E-6;

        public TimeStampDataDecoder() : this(CreateDatum("Time", 0, 1)) { }
        public TimeStampDataDecoder(DatumDescriptor datumDscr) : base(datumDscr) { }

        public override IQualifiedDouble Decode(DataFmtAscH13D data)
        {
            return new QualifiedDouble(data.D_Data, int.MaxValue, resolution, new ValidValidityQualifier());
        }

        protected override bool TestType(DataFmtAscH13D data)
        {
            // string.Equals is an ordinal, case-sensitive match, so only the exact string "T"
            // selects this decoder.
            return data.C_DataType.Equals("T");
        }


        public static DatumDescriptor CreateDatum(string name, double minimum, double maximum)
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange(
                new QualifiedDouble(minimum, int.MaxValue, resolution, new ValidValidityQualifier()),
                new QualifiedDouble(maximum, int.MaxValue, resolution, new ValidValidityQualifier()));
            return new DatumDescriptor(name, null, PhysicalUnit.Time, range);
        }
    }
}
