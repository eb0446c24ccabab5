using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Spa.Exception.Utility;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// The list of a list sweep's primary SMU is too short or too long.
    /// </summary>
    [Serializable]
    public class IvListSweepPrimaryListLengthOutOfRangeException : SetupException
    {
        public IvListSweepPrimaryListLengthOutOfRangeException(int length, int min, int max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvListSweepPrimaryListLengthOutOfRange, length, min, max))
        {
        }
    }

    /// <summary>
    /// The list of a list sweep's secondary SMU is too short or too long.
    /// </summary>
    [Serializable]
    public class IvListSweepSecondaryListLengthOutOfRangeException : SetupException
    {
        public IvListSweepSecondaryListLengthOutOfRangeException(int length, int min, int max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvListSweepSecondaryListLengthOutOfRange, length, min, max))
        {
        }
    }

    /// <summary>
    /// The delay time list of a list sweep is too short or too long.
    /// </summary>
    [Serializable]
    public class IvListSweepDelayTimeListLengthOutOfRangeException : SetupException
    {
        public IvListSweepDelayTimeListLengthOutOfRangeException(int length, int min, int max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvListSweepDelayTimeListLengthOutOfRange, length, min, max))
        {
        }
    }

    /// <summary>
    /// A list sweep measurement has nothing it can monitor.
    /// </summary>
    [Serializable]
    public class IvListSweepMonitoringException : SetupException
    {
        public IvListSweepMonitoringException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvListSweepMonitoring))
        {
        }
    }

    /// <summary>
    /// A multi channel staircase sweep measurement has nothing it can monitor.
    /// </summary>
    [Serializable]
    public class MultiChannelIvStaircaseSweepMonitoringException : SetupException
    {
        public MultiChannelIvStaircaseSweepMonitoringException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.MultiChannelIvStaircaseSweepMonitoring))
        {
        }
    }

    /// <summary>
    /// The series resistor was switched on for an SMU behind an ASU.
    /// </summary>
    [Serializable]
    public class AsuSeriesResistorException : SetupException
    {
        public AsuSeriesResistorException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.AsuSeriesResistor))
        {
        }
    }

    /// <summary>
    /// The series resistor asked for is not one the SMU has.
    /// </summary>
    [Serializable]
    public class SmuSeriesResistorOutOfOptionsException : SetupException
    {
        public SmuSeriesResistorOutOfOptionsException(string smu, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuSeriesResistorOutOfOptions, smu, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The first hold time of a pulsed list sweep is beyond what the SMU can wait.
    /// </summary>
    [Serializable]
    public class SmuIvPulseListSweepHoldTimeOutOfRangeException : SetupException
    {
        public SmuIvPulseListSweepHoldTimeOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIvPulseListSweepHoldTimeOutOfRange, min, max))
        {
        }
    }
}
