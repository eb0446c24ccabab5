/*
 * Holds the message keys and, in one dictionary, their English format strings; each key constant's
 * value equals its own name. NationalLanguageSupport looks a key up in Texts, then fills the
 * numbered placeholders with string.Format under its culture. The exception classes pass these
 * constants and their arguments in placeholder order. A new message needs both a constant and a
 * dictionary entry, or the lookup throws ArgumentException at run time.
 */
using System.Collections.Generic;

namespace Agilent.B1500.Nls
{
    /// <summary>
    /// The keys of the product's message texts and their English texts (format strings).
    /// </summary>
    public static class NationalLanguageSupport_String
    {
        /// <summary>
        /// Takes one argument, the repeated name, placed in quotes.
        /// </summary>
        public const string DuplicateDataName = "DuplicateDataName";
        /// <summary>
        /// This and the next three texts take two arguments: {0} opens the sentence and {1} is the
        /// maximum, in volts or amperes. Message formats numbers with the invariant culture, so
        /// Message(SmuVSrcOutOfRange, "SMU1:HP", 0.5) reads "SMU1:HP: the source voltage is out of
        /// range (maximum 0.5 V)."
        /// </summary>
        public const string SmuVSrcOutOfRange = "SmuVSrcOutOfRange";
        public const string SmuISrcOutOfRange = "SmuISrcOutOfRange";
        public const string SmuVCmpOutOfRange = "SmuVCmpOutOfRange";
        public const string SmuICmpOutOfRange = "SmuICmpOutOfRange";
        /// <summary>
        /// Same argument order as the plain compliance texts: {0} first, then the maximum {1}.
        /// </summary>
        public const string SmuVCmpOutOfPowerRange = "SmuVCmpOutOfPowerRange";
        public const string SmuICmpOutOfPowerRange = "SmuICmpOutOfPowerRange";
        /// <summary>
        /// The power compliance maximum {1} is in watts; the not-supported text after it takes only
        /// {0}.
        /// </summary>
        public const string SmuPwrCmpOutOfRange = "SmuPwrCmpOutOfRange";
        public const string SmuPwrCmpNotSupported = "SmuPwrCmpNotSupported";
        /// <summary>
        /// Its text has no placeholder; Format passes any arguments to string.Format, which ignores
        /// extra ones, and with no arguments the text comes back as stored.
        /// </summary>
        public const string SmuLogSweepPolarity = "SmuLogSweepPolarity";
        /// <summary>
        /// This and the next four texts take three arguments: {0} first, then the lower bound {1}
        /// and the upper bound {2}.
        /// </summary>
        public const string SmuVPulseOutOfRange = "SmuVPulseOutOfRange";
        public const string SmuVPulsePeakICmpOutOfRange = "SmuVPulsePeakICmpOutOfRange";
        public const string SmuVPulsePeakICmpOutOfPowerRange = "SmuVPulsePeakICmpOutOfPowerRange";
        public const string SmuIPulsePeakOutOfRange = "SmuIPulsePeakOutOfRange";
        public const string SmuIPulseBaseOutOfRange = "SmuIPulseBaseOutOfRange";
        /// <summary>
        /// Takes four arguments: {0} first, {1} the peak value, then the base current bounds {2}
        /// and {3}; passing fewer than four makes string.Format throw FormatException.
        /// </summary>
        public const string SmuIPulsePeakIPulseBaseOutOfRange = "SmuIPulsePeakIPulseBaseOutOfRange";
        /// <summary>
        /// Back to three arguments, with the bounds in volts.
        /// </summary>
        public const string SmuIPulsePeakVCmpOutOfRange = "SmuIPulsePeakVCmpOutOfRange";
        public const string SmuIPulsePeakVCmpOutOfPowerRange = "SmuIPulsePeakVCmpOutOfPowerRange";
        /// <summary>
        /// {1} is a voltage limit; the current polarity text below has no placeholder at all.
        /// </summary>
        public const string SmuPulsedVSrcPolarity = "SmuPulsedVSrcPolarity";
        public const string SmuPulsedISrcPolarity = "SmuPulsedISrcPolarity";
        /// <summary>
        /// These three list length texts take the length {0}, then the bounds {1} and {2}; the list
        /// sweep length exceptions pass (length, min, max) in exactly that order.
        /// </summary>
        public const string IvListSweepPrimaryListLengthOutOfRange = "IvListSweepPrimaryListLengthOutOfRange";
        public const string IvListSweepSecondaryListLengthOutOfRange = "IvListSweepSecondaryListLengthOutOfRange";
        public const string IvListSweepDelayTimeListLengthOutOfRange = "IvListSweepDelayTimeListLengthOutOfRange";
        /// <summary>
        /// {0} is the error the instrument reported and {1} its text; the sentence ends at {1} with
        /// no full stop of its own.
        /// </summary>
        public const string GenericSetup = "GenericSetup";
        /// <summary>
        /// This and the next two option texts take the rejected value {0} and the option list {1}.
        /// </summary>
        public const string BiasRetentionOutOfOptions = "BiasRetentionOutOfOptions";
        public const string PostOutputOutOfOptions = "PostOutputOutOfOptions";
        public const string SmuSweepStopConditionOutOfOptions = "SmuSweepStopConditionOutOfOptions";
        /// <summary>
        /// From here to the series resistor options text, {0} leads, {1} is the rejected value and
        /// {2} the options; SmuSeriesResistorOutOfOptionsException fills them with the SMU string,
        /// ExceptionMessage.NameOf of the value and ExceptionMessage.JoinNames of the options.
        /// </summary>
        public const string SelectorSemiconductorRelayOutOfOptions = "SelectorSemiconductorRelayOutOfOptions";
        public const string SmuVmRangeOutOfOptions = "SmuVmRangeOutOfOptions";
        public const string SmuImRangeOutOfOptions = "SmuImRangeOutOfOptions";
        public const string SmuVmRangingModeOutOfOptions = "SmuVmRangingModeOutOfOptions";
        public const string SmuImRangingModeOutOfOptions = "SmuImRangingModeOutOfOptions";
        public const string SmuImRangeRatingOutOfOptions = "SmuImRangeRatingOutOfOptions";
        public const string SmuSeriesResistorOutOfOptions = "SmuSeriesResistorOutOfOptions";
        /// <summary>
        /// This text and the ASU text take no arguments.
        /// </summary>
        public const string SmuSeriesResistorIn1ARange = "SmuSeriesResistorIn1ARange";
        public const string AsuSeriesResistor = "AsuSeriesResistor";
        /// <summary>
        /// The sweep hold, sweep delay, pulsed list hold, pulse width and pulse period texts take
        /// only the bounds {0} and {1}, in seconds; the pulsed list sweep hold time exception
        /// passes (min, max).
        /// </summary>
        public const string SmuSweepHoldTimeOutOfRange = "SmuSweepHoldTimeOutOfRange";
        public const string SmuSweepDelayTimeOutOfRange = "SmuSweepDelayTimeOutOfRange";
        public const string SmuIvPulseListSweepHoldTimeOutOfRange = "SmuIvPulseListSweepHoldTimeOutOfRange";
        public const string SmuPulseWidthOutOfRange = "SmuPulseWidthOutOfRange";
        /// <summary>
        /// Four arguments: {0} first, {1} the current range, then the width bounds {2} and {3}.
        /// </summary>
        public const string SmuPulseWidthOutOfRangeForIRange = "SmuPulseWidthOutOfRangeForIRange";
        public const string SmuPulsePeriodOutOfRange = "SmuPulsePeriodOutOfRange";
        /// <summary>
        /// The placeholders appear out of order in the sentence: {1} and {2} are the off times and
        /// {0} the width where they switch. Arguments still go by index, so (0.001, 0.002, 0.01)
        /// reads "at least 0.002 s for a width up to 0.001 s, and 0.01 s for a longer width".
        /// </summary>
        public const string SmuPulseDutyCycleOutOfRange = "SmuPulseDutyCycleOutOfRange";
        /// <summary>
        /// {0} first, {1} the current range, {2} the largest duty cycle, formatted as passed.
        /// </summary>
        public const string SmuPulseDutyCycleOutOfRangeForIRange = "SmuPulseDutyCycleOutOfRangeForIRange";
        /// <summary>
        /// Three arguments with the delay bounds {1} and {2}; the not-supported text after it takes
        /// only {0}.
        /// </summary>
        public const string SmuPulseDelayTimeOutOfRange = "SmuPulseDelayTimeOutOfRange";
        public const string SmuPulseDelayTimeNotSupported = "SmuPulseDelayTimeNotSupported";
        /// <summary>
        /// This text and the averaging count text take the bounds {0} and {1}; the count text has
        /// no unit.
        /// </summary>
        public const string SmuPulseMeasurementDelayTimeOutOfRange = "SmuPulseMeasurementDelayTimeOutOfRange";
        public const string SmuPulseAveragingCountOutOfRange = "SmuPulseAveragingCountOutOfRange";
        /// <summary>
        /// Five arguments: {0} first, then delay {1}, width {2}, limit {3} and period {4}, all in
        /// seconds.
        /// </summary>
        public const string SmuPulsePeakTimingOutOfRange = "SmuPulsePeakTimingOutOfRange";
        /// <summary>
        /// Four arguments with no leading name: delay {0}, aperture {1}, period {2} and minimum gap
        /// {3}.
        /// </summary>
        public const string SmuPulseApertureTimingOutOfRange = "SmuPulseApertureTimingOutOfRange";
        /// <summary>
        /// The placeholders are out of sentence order: the aperture is {3}, after delay {1} and
        /// width {2}, so all four arguments are needed even though {3} shows up second.
        /// </summary>
        public const string SmuPulseApertureTimingNotAdjustable = "SmuPulseApertureTimingNotAdjustable";
        /// <summary>
        /// Takes only {0}.
        /// </summary>
        public const string IMonitorNotSupported = "IMonitorNotSupported";
        /// <summary>
        /// The four wait time texts take the bounds {0} and {1}; only the offset texts carry
        /// seconds.
        /// </summary>
        public const string WaitTimeSourceOffsetOutOfRange = "WaitTimeSourceOffsetOutOfRange";
        public const string WaitTimeSourceCoeffOutOfRange = "WaitTimeSourceCoeffOutOfRange";
        public const string WaitTimeMonitorOffsetOutOfRange = "WaitTimeMonitorOffsetOutOfRange";
        public const string WaitTimeMonitorCoeffOutOfRange = "WaitTimeMonitorCoeffOutOfRange";
        /// <summary>
        /// Both ADC texts take the mode {0} first, then the bounds {1} and {2}.
        /// </summary>
        public const string HsAdcAveragingCoeffOutOfRange = "HsAdcAveragingCoeffOutOfRange";
        public const string HrAdcIntegTimeCoeffOutOfRange = "HrAdcIntegTimeCoeffOutOfRange";
        /// <summary>
        /// Fixed texts from here to the end of the list, except the interlock text, which takes the
        /// voltage limit {0}, and the resource text, which takes the resource {0} in quotes.
        /// </summary>
        public const string Overvoltage = "Overvoltage";
        public const string Overcurrent = "Overcurrent";
        public const string InterlockOpen = "InterlockOpen";
        public const string HighVoltageBiasRetention = "HighVoltageBiasRetention";
        public const string MainFrameReset = "MainFrameReset";
        public const string FailedUnitSetup = "FailedUnitSetup";
        public const string OfflineOperation = "OfflineOperation";
        public const string InvalidResourceDescriptor = "InvalidResourceDescriptor";
        /// <summary>
        /// The five monitoring texts take no arguments; the list and multi channel monitoring
        /// exceptions call Message with the key alone.
        /// </summary>
        public const string IvStaircaseSweepMonitoring = "IvStaircaseSweepMonitoring";
        public const string IvPulseSweepMonitoring = "IvPulseSweepMonitoring";
        public const string IvPulseBiasedSweepMonitoring = "IvPulseBiasedSweepMonitoring";
        public const string IvListSweepMonitoring = "IvListSweepMonitoring";
        public const string MultiChannelIvStaircaseSweepMonitoring = "MultiChannelIvStaircaseSweepMonitoring";

        /// <summary>
        /// The collection initializer calls Add for each entry, so a key listed twice throws
        /// ArgumentException while the class initializes, and every later use of the class then
        /// fails with TypeInitializationException. Lookups use the default string comparer, which
        /// is ordinal and case-sensitive.
        /// </summary>
        internal static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { DuplicateDataName, "The data name '{0}' is used more than once." },
            { SmuVSrcOutOfRange, "{0}: the source voltage is out of range (maximum {1} V)." },
            { SmuISrcOutOfRange, "{0}: the source current is out of range (maximum {1} A)." },
            { SmuVCmpOutOfRange, "{0}: the voltage compliance is out of range (maximum {1} V)." },
            { SmuICmpOutOfRange, "{0}: the current compliance is out of range (maximum {1} A)." },
            { SmuVCmpOutOfPowerRange, "{0}: the voltage compliance is out of the power range (maximum {1} V)." },
            { SmuICmpOutOfPowerRange, "{0}: the current compliance is out of the power range (maximum {1} A)." },
            { SmuPwrCmpOutOfRange, "{0}: the power compliance is out of range (maximum {1} W)." },
            { SmuPwrCmpNotSupported, "{0}: the power compliance is not supported." },
            { SmuLogSweepPolarity, "A logarithmic sweep needs start and stop values of the same polarity, not zero." },
            { SmuVPulseOutOfRange, "{0}: the pulse voltage is out of range ({1} V to {2} V)." },
            { SmuVPulsePeakICmpOutOfRange, "{0}: the current compliance of the pulse peak is out of range ({1} A to {2} A)." },
            { SmuVPulsePeakICmpOutOfPowerRange, "{0}: the current compliance of the pulse peak is out of the power range ({1} A to {2} A)." },
            { SmuIPulsePeakOutOfRange, "{0}: the pulse peak current is out of range ({1} A to {2} A)." },
            { SmuIPulseBaseOutOfRange, "{0}: the pulse base current is out of range ({1} A to {2} A)." },
            { SmuIPulsePeakIPulseBaseOutOfRange, "{0}: with the pulse peak {1}, the pulse base current is out of range ({2} A to {3} A)." },
            { SmuIPulsePeakVCmpOutOfRange, "{0}: the voltage compliance of the pulse peak is out of range ({1} V to {2} V)." },
            { SmuIPulsePeakVCmpOutOfPowerRange, "{0}: the voltage compliance of the pulse peak is out of the power range ({1} V to {2} V)." },
            { SmuPulsedVSrcPolarity, "{0}: the pulse peak and the pulse base of opposite polarity must not exceed {1} V." },
            { SmuPulsedISrcPolarity, "The pulse peak and the pulse base currents must be of the same polarity." },
            { IvListSweepPrimaryListLengthOutOfRange, "The length {0} of the primary sweep list is out of range ({1} to {2})." },
            { IvListSweepSecondaryListLengthOutOfRange, "The length {0} of the secondary sweep list is out of range ({1} to {2})." },
            { IvListSweepDelayTimeListLengthOutOfRange, "The length {0} of the delay time list is out of range ({1} to {2})." },
            { GenericSetup, "The instrument reported error {0}: {1}" },
            { BiasRetentionOutOfOptions, "The bias retention '{0}' is not one of the options ({1})." },
            { PostOutputOutOfOptions, "The post sweep output '{0}' is not one of the options ({1})." },
            { SmuSweepStopConditionOutOfOptions, "The sweep stop condition '{0}' is not one of the options ({1})." },
            { SelectorSemiconductorRelayOutOfOptions, "{0}: the semiconductor relay state '{1}' is not one of the options ({2})." },
            { SmuVmRangeOutOfOptions, "{0}: the voltage measurement range '{1}' is not one of the options ({2})." },
            { SmuImRangeOutOfOptions, "{0}: the current measurement range '{1}' is not one of the options ({2})." },
            { SmuVmRangingModeOutOfOptions, "{0}: the voltage measurement ranging mode '{1}' is not one of the options ({2})." },
            { SmuImRangingModeOutOfOptions, "{0}: the current measurement ranging mode '{1}' is not one of the options ({2})." },
            { SmuImRangeRatingOutOfOptions, "{0}: the current range rating '{1}' is not one of the options ({2})." },
            { SmuSeriesResistorOutOfOptions, "{0}: the series resistor '{1}' is not one of the options ({2})." },
            { SmuSeriesResistorIn1ARange, "The series resistor can not be used in the 1 A range." },
            { AsuSeriesResistor, "The series resistor can not be used with the ASU." },
            { SmuSweepHoldTimeOutOfRange, "The sweep hold time is out of range ({0} s to {1} s)." },
            { SmuSweepDelayTimeOutOfRange, "The sweep delay time is out of range ({0} s to {1} s)." },
            { SmuIvPulseListSweepHoldTimeOutOfRange, "The hold time of the pulsed list sweep is out of range ({0} s to {1} s)." },
            { SmuPulseWidthOutOfRange, "The pulse width is out of range ({0} s to {1} s)." },
            { SmuPulseWidthOutOfRangeForIRange, "{0}: in the current range {1} the pulse width is out of range ({2} s to {3} s)." },
            { SmuPulsePeriodOutOfRange, "The pulse period is out of range ({0} s to {1} s)." },
            { SmuPulseDutyCycleOutOfRange, "The pulse duty cycle is out of range: between pulses the output must stay off at least {1} s for a width up to {0} s, and {2} s for a longer width." },
            { SmuPulseDutyCycleOutOfRangeForIRange, "{0}: in the current range {1} the pulse duty cycle must not exceed {2}." },
            { SmuPulseDelayTimeOutOfRange, "{0}: the pulse delay time is out of range ({1} s to {2} s)." },
            { SmuPulseDelayTimeNotSupported, "{0}: the pulse delay time is not supported." },
            { SmuPulseMeasurementDelayTimeOutOfRange, "The pulse measurement delay time is out of range ({0} s to {1} s)." },
            { SmuPulseAveragingCountOutOfRange, "The pulse averaging count is out of range ({0} to {1})." },
            { SmuPulsePeakTimingOutOfRange, "{0}: the pulse delay {1} s plus the width {2} s exceeds {3} s within the period {4} s." },
            { SmuPulseApertureTimingOutOfRange, "The measurement with delay {0} s and aperture {1} s does not fit in the period {2} s (minimum gap {3} s)." },
            { SmuPulseApertureTimingNotAdjustable, "{0}: the aperture {3} s can not be fitted to the pulse delay {1} s and width {2} s." },
            { IMonitorNotSupported, "{0}: current monitoring is not supported." },
            { WaitTimeSourceOffsetOutOfRange, "The source wait time offset is out of range ({0} s to {1} s)." },
            { WaitTimeSourceCoeffOutOfRange, "The source wait time coefficient is out of range ({0} to {1})." },
            { WaitTimeMonitorOffsetOutOfRange, "The monitor wait time offset is out of range ({0} s to {1} s)." },
            { WaitTimeMonitorCoeffOutOfRange, "The monitor wait time coefficient is out of range ({0} to {1})." },
            { HsAdcAveragingCoeffOutOfRange, "The averaging coefficient of the {0} mode of the high speed ADC is out of range ({1} to {2})." },
            { HrAdcIntegTimeCoeffOutOfRange, "The integration time coefficient of the {0} mode of the high resolution ADC is out of range ({1} to {2})." },
            { Overvoltage, "Overvoltage: the instrument stopped its outputs." },
            { Overcurrent, "Overcurrent: the instrument stopped its outputs." },
            { InterlockOpen, "The interlock circuit is open: the output must not exceed {0} V." },
            { HighVoltageBiasRetention, "A high voltage bias can not be retained." },
            { MainFrameReset, "The mainframe was reset." },
            { FailedUnitSetup, "A unit failed its setup." },
            { OfflineOperation, "The operation needs an instrument online." },
            { InvalidResourceDescriptor, "The resource '{0}' is not valid here." },
            { IvStaircaseSweepMonitoring, "The staircase sweep measurement can not monitor as set up." },
            { IvPulseSweepMonitoring, "The pulsed sweep measurement can not monitor as set up." },
            { IvPulseBiasedSweepMonitoring, "The sweep with pulsed bias can not monitor as set up." },
            { IvListSweepMonitoring, "The list sweep measurement can not monitor as set up." },
            { MultiChannelIvStaircaseSweepMonitoring, "The multi channel staircase sweep measurement can not monitor as set up." },
        };
    }
}
