using System;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Exception
{
    /// <summary>
    /// The pulse delay time is out of the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuPulseDelayTimeOutOfRangeException : SetupException
    {
        public SmuPulseDelayTimeOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseDelayTimeOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The SMU has no pulse delay time.
    /// </summary>
    [Serializable]
    public class SmuPulseDelayTimeNotSupportedException : SetupException
    {
        public SmuPulseDelayTimeNotSupportedException(string smu)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseDelayTimeNotSupported, smu))
        {
        }
    }
}
