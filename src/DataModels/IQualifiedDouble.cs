using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A double value with its significant digits, its resolution and its validity.
    /// </summary>
    public interface IQualifiedDouble : ICloneable
    {
        double Value { get; set; }

        int SignificantDigits { get; }

        double Resolution { get; }

        ValidityQualifier Validity { get; }
    }
}
