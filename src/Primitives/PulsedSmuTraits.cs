/*
 * Wraps another SmuTraits and presents its pulsed capabilities as the plain ones, so code that
 * only asks for ordinary source ranges, power, limits and typical values gets pulsed figures.
 * Where a pulsed counterpart exists, the plain member returns it (IsRangings gives
 * PulsedIsRangings, MaxPower gives MaxPulsedPower, GetIsRange calls GetPulsedIsRange, and the
 * typical sources and compliances come from their pulse peak and pulsed lists). The
 * pulsed-specific members and all others forward unchanged. The ADC types are the one answer not
 * taken from the wrapped traits.
 */
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using static Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    public class PulsedSmuTraits : SmuTraits {
        /// <summary>
        /// The wrapped traits answering every member except GetAdcTypes.
        /// </summary>
        private SmuTraits x;

        /// <summary>
        /// A null argument is rejected, so later forwarding never meets a null target.
        /// </summary>
        public PulsedSmuTraits( SmuTraits x ) {
            Throw.ForNull( x );
            this.x = x;
        }

        public override SmuQualifier Qualifier {
            get { return x.Qualifier; }
        }

        public override bool SupportingDirectSampling {
            get { return x.SupportingDirectSampling; }
        }

        public override double DirectSamplingResolution {
            get { return x.DirectSamplingResolution; }
        }

        public override int MaxDirectSamplingCount {
            get { return x.MaxDirectSamplingCount; }
        }

        public override double DirectSamplingTimingResolution {
            get { return x.DirectSamplingTimingResolution; }
        }

        /// <summary>
        /// Pulsed source current rangings stand in for the plain ones.
        /// </summary>
        public override SmuIsRangingSet IsRangings {
            get { return x.PulsedIsRangings; }
        }

        public override SmuIsRangingSet PulsedIsRangings {
            get { return x.PulsedIsRangings; }
        }

        /// <summary>
        /// No pulsed variant exists for voltage rangings, so the plain ones pass through.
        /// </summary>
        public override SmuVsRangingSet VsRangings {
            get { return x.VsRangings; }
        }

        public override SmuImRangingSet ImRangings {
            get { return x.ImRangings; }
        }

        public override SmuVmRangingSet VmRangings {
            get { return x.VmRangings; }
        }

        /// <summary>
        /// Power limit is the pulsed maximum.
        /// </summary>
        public override double MaxPower {
            get { return x.MaxPulsedPower; }
        }

        public override double MaxPulsedPower {
            get { return x.MaxPulsedPower; }
        }

        public override double PowerResolution {
            get { return x.PowerResolution; }
        }

        public override bool PowerComplianceApplicable {
            get { return x.PowerComplianceApplicable; }
        }

        public override bool OutputVoltageComparisonApplicable {
            get { return x.OutputVoltageComparisonApplicable; }
        }

        public override double MaxBipolarPulsedVs {
            get { return x.MaxBipolarPulsedVs; }
        }

        public override SmuPulseTimingTraits PulseTiming {
            get { return x.PulseTiming; }
        }

        /// <summary>
        /// Plain current range lookups resolve against the pulsed ranges of the wrapped traits.
        /// </summary>
        public override SmuIsRange GetIsRange( SmuIsRanging ranging, double source ) {
            return x.GetPulsedIsRange( ranging, source );
        }

        public override SmuIsRange GetPulsedIsRange( SmuIsRanging ranging, double source ) {
            return x.GetPulsedIsRange( ranging, source );
        }

        /// <summary>
        /// Voltage ranges are looked up as in the wrapped traits.
        /// </summary>
        public override SmuVsRange GetVsRange( SmuVsRanging ranging, double source ) {
            return x.GetVsRange( ranging, source );
        }

        /// <summary>
        /// The maximum source voltage for a current is the pulse peak limit under that current
        /// compliance.
        /// </summary>
        public override double GetMaxVsFor( double isrc ) {
            return x.GetMaxVPulsePeakForICompliance( isrc );
        }

        /// <summary>
        /// The maximum source current for a voltage is the pulse peak limit under that voltage
        /// compliance.
        /// </summary>
        public override double GetMaxIsFor( double vsrc ) {
            return x.GetMaxIPulsePeakForVCompliance( vsrc );
        }

        public override double GetMaxVPulseBaseForICompliance( double value ) {
            return x.GetMaxVPulseBaseForICompliance( value );
        }

        public override double GetMaxVPulsePeakForICompliance( double value ) {
            return x.GetMaxVPulsePeakForICompliance( value );
        }

        public override double GetMaxIPulseBaseForVCompliance( double value ) {
            return x.GetMaxIPulseBaseForVCompliance( value );
        }

        public override double GetMaxIPulsePeakForVCompliance( double value ) {
            return x.GetMaxIPulsePeakForVCompliance( value );
        }

        public override double GetMaxVPulseBaseForVPulsePeak( double value ) {
            return x.GetMaxVPulseBaseForVPulsePeak( value );
        }

        public override double GetMaxIPulseBaseForIPulsePeak( double value ) {
            return x.GetMaxIPulseBaseForIPulsePeak( value );
        }

        public override double GetMaxIComplianceForVPulseBase( double value ) {
            return x.GetMaxIComplianceForVPulseBase( value );
        }

        public override double GetMaxVComplianceForIPulseBase( double value ) {
            return x.GetMaxVComplianceForIPulseBase( value );
        }

        public override double GetMaxOutputVoltageComparison() {
            return x.GetMaxOutputVoltageComparison();
        }

        public override double GetMaxIComplianceForVPulsePeak( double value ) {
            return x.GetMaxIComplianceForVPulsePeak( value );
        }

        public override double GetMaxVComplianceForIPulsePeak( double value ) {
            return x.GetMaxVComplianceForIPulsePeak( value );
        }

        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForIPulsePeak( double value ) {
            return x.GetPulseTimingForIPulsePeak( value );
        }

        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForICompliance( double value ) {
            return x.GetPulseTimingForICompliance( value );
        }

        /// <summary>
        /// Auto-ranging current values are built with the pulsed rules.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue( double value ) {
            return x.CreateAutoRangingPulsedIsValue( value );
        }

        public override IQualifiedDouble CreateAutoRangingPulsedIsValue( double value ) {
            return x.CreateAutoRangingPulsedIsValue( value );
        }

        public override IQualifiedDouble CreateAutoRangingVsValue( double value ) {
            return x.CreateAutoRangingVsValue( value );
        }

        /// <summary>
        /// Typical current sources are the typical current pulse peaks.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalISources() {
            return x.GetTypicalIPulsePeaks();
        }

        /// <summary>
        /// Typical voltage compliances are the pulsed ones.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalVCompliances() {
            return x.GetTypicalPulsedVCompliances();
        }

        /// <summary>
        /// Typical voltage sources are the typical voltage pulse peaks.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalVSources() {
            return x.GetTypicalVPulsePeaks();
        }

        /// <summary>
        /// Typical current compliances are the pulsed ones.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalICompliances() {
            return x.GetTypicalPulsedICompliances();
        }

        /// <summary>
        /// Typical power compliances are the pulsed ones.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalPowerCompliances() {
            return x.GetTypicalPulsedPowerCompliances();
        }

        /// <summary>
        /// No pulsed list exists here, so the plain comparisons pass through.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalOutputVoltageComparisons() {
            return x.GetTypicalOutputVoltageComparisons();
        }

        public override IQualifiedDouble[] GetTypicalIPulseBases() {
            return x.GetTypicalIPulseBases();
        }

        public override IQualifiedDouble[] GetTypicalIPulsePeaks() {
            return x.GetTypicalIPulsePeaks();
        }

        public override IQualifiedDouble[] GetTypicalPulsedVCompliances() {
            return x.GetTypicalPulsedVCompliances();
        }

        public override IQualifiedDouble[] GetTypicalVPulseBases() {
            return x.GetTypicalVPulseBases();
        }

        public override IQualifiedDouble[] GetTypicalVPulsePeaks() {
            return x.GetTypicalVPulsePeaks();
        }

        public override IQualifiedDouble[] GetTypicalPulsedICompliances() {
            return x.GetTypicalPulsedICompliances();
        }

        public override IQualifiedDouble[] GetTypicalPulsedPowerCompliances() {
            return x.GetTypicalPulsedPowerCompliances();
        }

        /// <summary>
        /// Always the high-speed ADC singleton set, whatever the wrapped traits offer.
        /// </summary>
        public override AdcTypeSet GetAdcTypes() {
            return AdcType.HsAdcSingleton;
        }

        public override Agilent.B1500.DataModels.ISet<Modes> GetMonitorables() {
            return x.GetMonitorables();
        }

        public override Modes GetDefaultMonitorable() {
            return x.GetDefaultMonitorable();
        }

        public override SmuImRanging GetDefaultImRanging() {
            return x.GetDefaultImRanging();
        }

        public override SwitchSet GetSeriesResistorSwitches() {
            return x.GetSeriesResistorSwitches();
        }

        public override Switch GetDefaultPulseFilterSwitch() {
            return x.GetDefaultPulseFilterSwitch();
        }

        public override SmuImRanging GetImFixedRanging( double source ) {
            return x.GetImFixedRanging( source );
        }

        public override SmuVmRanging GetVmFixedRanging( double source ) {
            return x.GetVmFixedRanging( source );
        }
    }
}
