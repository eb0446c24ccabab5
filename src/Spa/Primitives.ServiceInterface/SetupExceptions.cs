using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Exception.Utility;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// The source voltage is beyond what the SMU can force.
    /// </summary>
    [Serializable]
    public class SmuVSrcOutOfRangeException : SetupException
    {
        public SmuVSrcOutOfRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVSrcOutOfRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The source current is beyond what the SMU can force.
    /// </summary>
    [Serializable]
    public class SmuISrcOutOfRangeException : SetupException
    {
        public SmuISrcOutOfRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuISrcOutOfRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The voltage compliance is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuVCmpOutOfRangeException : SetupException
    {
        public SmuVCmpOutOfRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVCmpOutOfRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The current compliance is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuICmpOutOfRangeException : SetupException
    {
        public SmuICmpOutOfRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuICmpOutOfRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The voltage compliance is beyond the SMU's power range.
    /// </summary>
    [Serializable]
    public class SmuVCmpOutOfPowerRangeException : SetupException
    {
        public SmuVCmpOutOfPowerRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVCmpOutOfPowerRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The current compliance is beyond the SMU's power range.
    /// </summary>
    [Serializable]
    public class SmuICmpOutOfPowerRangeException : SetupException
    {
        public SmuICmpOutOfPowerRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuICmpOutOfPowerRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The power compliance is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuPwrCmpOutOfRangeException : SetupException
    {
        public SmuPwrCmpOutOfRangeException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPwrCmpOutOfRange, smu, max))
        {
        }
    }

    /// <summary>
    /// The pulse peak and base voltages of opposite polarity are too far apart.
    /// </summary>
    [Serializable]
    public class SmuPulsedVSrcPolarityException : SetupException
    {
        public SmuPulsedVSrcPolarityException(string smu, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulsedVSrcPolarity, smu, max))
        {
        }
    }

    /// <summary>
    /// The pulse voltage is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuVPulseOutOfRangeException : SetupException
    {
        public SmuVPulseOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVPulseOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The current compliance of the pulse peak is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuVPulsePeakICmpOutOfRangeException : SetupException
    {
        public SmuVPulsePeakICmpOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVPulsePeakICmpOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The current compliance of the pulse peak is beyond the SMU's power range.
    /// </summary>
    [Serializable]
    public class SmuVPulsePeakICmpOutOfPowerRangeException : SetupException
    {
        public SmuVPulsePeakICmpOutOfPowerRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVPulsePeakICmpOutOfPowerRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse peak current is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuIPulsePeakOutOfRangeException : SetupException
    {
        public SmuIPulsePeakOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIPulsePeakOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse base current is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuIPulseBaseOutOfRangeException : SetupException
    {
        public SmuIPulseBaseOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIPulseBaseOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The voltage compliance of the pulse peak is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuIPulsePeakVCmpOutOfRangeException : SetupException
    {
        public SmuIPulsePeakVCmpOutOfRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIPulsePeakVCmpOutOfRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// The voltage compliance of the pulse peak is beyond the SMU's power range.
    /// </summary>
    [Serializable]
    public class SmuIPulsePeakVCmpOutOfPowerRangeException : SetupException
    {
        public SmuIPulsePeakVCmpOutOfPowerRangeException(string smu, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIPulsePeakVCmpOutOfPowerRange, smu, min, max))
        {
        }
    }

    /// <summary>
    /// With this pulse peak, the pulse base current is beyond the SMU's range.
    /// </summary>
    [Serializable]
    public class SmuIPulsePeakIPulseBaseOutOfRangeException : SetupException
    {
        public SmuIPulsePeakIPulseBaseOutOfRangeException(string smu, double pulsePeak, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuIPulsePeakIPulseBaseOutOfRange, smu, pulsePeak, min, max))
        {
        }
    }

    /// <summary>
    /// The SMU has no power compliance.
    /// </summary>
    [Serializable]
    public class SmuPwrCmpNotSupportedException : SetupException
    {
        public SmuPwrCmpNotSupportedException(string smu)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPwrCmpNotSupported, smu))
        {
        }
    }

    /// <summary>
    /// A logarithmic sweep crosses or touches zero.
    /// </summary>
    [Serializable]
    public class SmuLogSweepPolarityException : SetupException
    {
        public SmuLogSweepPolarityException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuLogSweepPolarity))
        {
        }
    }

    /// <summary>
    /// The pulse peak and base currents are of opposite polarity.
    /// </summary>
    [Serializable]
    public class SmuPulsedISrcPolarityException : SetupException
    {
        public SmuPulsedISrcPolarityException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulsedISrcPolarity))
        {
        }
    }

    /// <summary>
    /// The sweep hold time is out of range.
    /// </summary>
    [Serializable]
    public class SmuSweepHoldTimeOutOfRangeException : SetupException
    {
        public SmuSweepHoldTimeOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuSweepHoldTimeOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The sweep delay time is out of range.
    /// </summary>
    [Serializable]
    public class SmuSweepDelayTimeOutOfRangeException : SetupException
    {
        public SmuSweepDelayTimeOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuSweepDelayTimeOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse width is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseWidthOutOfRangeException : SetupException
    {
        public SmuPulseWidthOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseWidthOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse period is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulsePeriodOutOfRangeException : SetupException
    {
        public SmuPulsePeriodOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulsePeriodOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse measurement delay time is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseMeasurementDelayTimeOutOfRangeException : SetupException
    {
        public SmuPulseMeasurementDelayTimeOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseMeasurementDelayTimeOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse averaging count is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseAveragingCountOutOfRangeException : SetupException
    {
        public SmuPulseAveragingCountOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseAveragingCountOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The source wait time offset is out of range.
    /// </summary>
    [Serializable]
    public class WaitTimeSourceOffsetOutOfRangeException : SetupException
    {
        public WaitTimeSourceOffsetOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.WaitTimeSourceOffsetOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The source wait time coefficient is out of range.
    /// </summary>
    [Serializable]
    public class WaitTimeSourceCoeffOutOfRangeException : SetupException
    {
        public WaitTimeSourceCoeffOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.WaitTimeSourceCoeffOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The monitor wait time offset is out of range.
    /// </summary>
    [Serializable]
    public class WaitTimeMonitorOffsetOutOfRangeException : SetupException
    {
        public WaitTimeMonitorOffsetOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.WaitTimeMonitorOffsetOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The monitor wait time coefficient is out of range.
    /// </summary>
    [Serializable]
    public class WaitTimeMonitorCoeffOutOfRangeException : SetupException
    {
        public WaitTimeMonitorCoeffOutOfRangeException(double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.WaitTimeMonitorCoeffOutOfRange, min, max))
        {
        }
    }

    /// <summary>
    /// The pulse duty cycle is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseDutyCycleOutOfRangeException : SetupException
    {
        public SmuPulseDutyCycleOutOfRangeException(double durationThreshold, double minGapSubthreshold, double minGapThreshold)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseDutyCycleOutOfRange, durationThreshold, minGapSubthreshold, minGapThreshold))
        {
        }
    }

    /// <summary>
    /// In this current range, the pulse width is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseWidthOutOfRangeForIRangeException : SetupException
    {
        public SmuPulseWidthOutOfRangeForIRangeException(string smu, double range, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseWidthOutOfRangeForIRange, smu, range, min, max))
        {
        }
    }

    /// <summary>
    /// In this current range, the pulse duty cycle is out of range.
    /// </summary>
    [Serializable]
    public class SmuPulseDutyCycleOutOfRangeForIRangeException : SetupException
    {
        public SmuPulseDutyCycleOutOfRangeForIRangeException(string smu, double range, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseDutyCycleOutOfRangeForIRange, smu, range, max))
        {
        }
    }

    /// <summary>
    /// The pulse peak does not fit in the pulse period.
    /// </summary>
    [Serializable]
    public class SmuPulsePeakTimingOutOfRangeException : SetupException
    {
        public SmuPulsePeakTimingOutOfRangeException(string smu, double delay, double duration, double maxDelay, double period)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulsePeakTimingOutOfRange, smu, delay, duration, maxDelay, period))
        {
        }
    }

    /// <summary>
    /// The measurement does not fit in the pulse period.
    /// </summary>
    [Serializable]
    public class SmuPulseApertureTimingOutOfRangeException : SetupException
    {
        public SmuPulseApertureTimingOutOfRangeException(double delay, double aperture, double period, double minGap)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseApertureTimingOutOfRange, delay, aperture, period, minGap))
        {
        }
    }

    /// <summary>
    /// The measurement aperture can not be fitted to the pulse.
    /// </summary>
    [Serializable]
    public class SmuPulseApertureTimingNotAdjustableException : SetupException
    {
        public SmuPulseApertureTimingNotAdjustableException(string smu, double pulseDelay, double duration, double aperture)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuPulseApertureTimingNotAdjustable, smu, pulseDelay, duration, aperture))
        {
        }
    }

    /// <summary>
    /// The averaging coefficient of the high speed ADC is out of range.
    /// </summary>
    [Serializable]
    public class HsAdcAveragingCoeffOutOfRangeException : SetupException
    {
        public HsAdcAveragingCoeffOutOfRangeException(IDescriptor mode, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.HsAdcAveragingCoeffOutOfRange, ExceptionMessage.NameOf(mode), min, max))
        {
        }
    }

    /// <summary>
    /// The integration time coefficient of the high resolution ADC is out of range.
    /// </summary>
    [Serializable]
    public class HrAdcIntegTimeCoeffOutOfRangeException : SetupException
    {
        public HrAdcIntegTimeCoeffOutOfRangeException(IDescriptor mode, double min, double max)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.HrAdcIntegTimeCoeffOutOfRange, ExceptionMessage.NameOf(mode), min, max))
        {
        }
    }

    /// <summary>
    /// The bias retention is not one of the options.
    /// </summary>
    [Serializable]
    public class BiasRetentionOutOfOptionsException : SetupException
    {
        public BiasRetentionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.BiasRetentionOutOfOptions, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The post sweep output is not one of the options.
    /// </summary>
    [Serializable]
    public class PostOutputOutOfOptionsException : SetupException
    {
        public PostOutputOutOfOptionsException(IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.PostOutputOutOfOptions, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The sweep stop condition is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuSweepStopConditionOutOfOptionsException : SetupException
    {
        public SmuSweepStopConditionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuSweepStopConditionOutOfOptions, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The semiconductor relay state is not one of the options.
    /// </summary>
    [Serializable]
    public class SelectorSemiconductorRelayOutOfOptionsException : SetupException
    {
        public SelectorSemiconductorRelayOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SelectorSemiconductorRelayOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The voltage measurement range is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuVmRangeOutOfOptionsException : SetupException
    {
        public SmuVmRangeOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVmRangeOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The current measurement range is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuImRangeOutOfOptionsException : SetupException
    {
        public SmuImRangeOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuImRangeOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The voltage measurement ranging mode is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuVmRangingModeOutOfOptionsException : SetupException
    {
        public SmuVmRangingModeOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuVmRangingModeOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The current measurement ranging mode is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuImRangingModeOutOfOptionsException : SetupException
    {
        public SmuImRangingModeOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuImRangingModeOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The current range rating is not one of the options.
    /// </summary>
    [Serializable]
    public class SmuImRangeRatingOutOfOptionsException : SetupException
    {
        public SmuImRangeRatingOutOfOptionsException(string unit, IDescriptor value, IDescriptorSet options)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuImRangeRatingOutOfOptions, unit, ExceptionMessage.NameOf(value), ExceptionMessage.JoinNames(options)))
        {
        }
    }

    /// <summary>
    /// The SMU can not monitor its current.
    /// </summary>
    [Serializable]
    public class IMonitorNotSupportedException : SetupException
    {
        public IMonitorNotSupportedException(string smu)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IMonitorNotSupported, smu))
        {
        }
    }

    /// <summary>
    /// A data name is used more than once.
    /// </summary>
    [Serializable]
    public class DuplicateDataNameException : SetupException
    {
        public DuplicateDataNameException(string name)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.DuplicateDataName, name))
        {
        }
    }

    /// <summary>
    /// The staircase sweep can not monitor as set up.
    /// </summary>
    [Serializable]
    public class IvStaircaseSweepMonitoringException : SetupException
    {
        public IvStaircaseSweepMonitoringException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvStaircaseSweepMonitoring))
        {
        }
    }

    /// <summary>
    /// The pulsed sweep can not monitor as set up.
    /// </summary>
    [Serializable]
    public class IvPulseSweepMonitoringException : SetupException
    {
        public IvPulseSweepMonitoringException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvPulseSweepMonitoring))
        {
        }
    }

    /// <summary>
    /// The sweep with pulsed bias can not monitor as set up.
    /// </summary>
    [Serializable]
    public class IvPulseBiasedSweepMonitoringException : SetupException
    {
        public IvPulseBiasedSweepMonitoringException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.IvPulseBiasedSweepMonitoring))
        {
        }
    }

    /// <summary>
    /// The interlock circuit is open.
    /// </summary>
    [Serializable]
    public class InterlockOpenException : SetupException
    {
        public InterlockOpenException(double maxVoltage)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.InterlockOpen, maxVoltage))
        {
        }
    }

    /// <summary>
    /// The resource is not one of the instrument.
    /// </summary>
    [Serializable]
    public class InvalidResourceDescriptorException : SetupException
    {
        public InvalidResourceDescriptorException(IResourceDescriptor resDscr)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.InvalidResourceDescriptor, resDscr == null ? string.Empty : resDscr.Name))
        {
        }
    }

    /// <summary>
    /// A unit failed its setup.
    /// </summary>
    [Serializable]
    public class FailedUnitSetupException : SetupException
    {
        public FailedUnitSetupException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.FailedUnitSetup), innerException)
        {
        }
    }

    /// <summary>
    /// The instrument stopped its outputs on an overvoltage.
    /// </summary>
    [Serializable]
    public class OvervoltageException : SetupException
    {
        public OvervoltageException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.Overvoltage), innerException)
        {
        }
    }

    /// <summary>
    /// The instrument stopped its outputs on an overcurrent.
    /// </summary>
    [Serializable]
    public class OvercurrentException : SetupException
    {
        public OvercurrentException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.Overcurrent), innerException)
        {
        }
    }

    /// <summary>
    /// The mainframe was reset.
    /// </summary>
    [Serializable]
    public class MainFrameResetException : SetupException
    {
        public MainFrameResetException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.MainFrameReset), innerException)
        {
        }
    }

    /// <summary>
    /// The series resistor can not be used in the 1 A range.
    /// </summary>
    [Serializable]
    public class SmuSeriesResistorIn1ARangeException : SetupException
    {
        public SmuSeriesResistorIn1ARangeException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.SmuSeriesResistorIn1ARange), innerException)
        {
        }
    }

    /// <summary>
    /// A high voltage bias can not be retained.
    /// </summary>
    [Serializable]
    public class HighVoltageBiasRetentionException : SetupException
    {
        public HighVoltageBiasRetentionException(GenericSetupException innerException)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.HighVoltageBiasRetention), innerException)
        {
        }
    }

    /// <summary>
    /// The communication with an external resource failed.
    /// </summary>
    [Serializable]
    public class ExternalResourceCommunicationException : SetupException
    {
        public ExternalResourceCommunicationException(GenericSetupException innerException)
            : base(innerException == null ? string.Empty : innerException.Message, innerException)
        {
        }
    }
}
