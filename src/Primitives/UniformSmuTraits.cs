/*
 * Makes a source-measure unit's pulsed limits match its steady ones: each pulse query for a
 * maximum, a timing or a list of typical values forwards to the matching non-pulsed member of
 * SmuTraits. A derived class therefore states its steady limits once and its pulse limits follow.
 * Direct sampling is reported as unsupported, with a NaN resolution and a zero count.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Derived classes inherit every override below unchanged. Overriding one of them breaks the
    /// match between pulsed and steady limits for that query only.
    /// </summary>
    public abstract class UniformSmuTraits : SmuTraits
    {
        #region Overrides of SmuTraits
        /// <inheritdoc />
        public override bool SupportingDirectSampling => false;

        /// <inheritdoc />
        public override double DirectSamplingResolution => double.NaN;

        /// <inheritdoc />
        public override int MaxDirectSamplingCount => 0;

        /// <inheritdoc />
        public override double MaxPulsedPower => MaxPower;

        /// <inheritdoc />
        public override double MaxBipolarPulsedVs => GetMaxVsFor(0);

        /// <inheritdoc />
        public override double GetMaxVPulseBaseForICompliance(double value)
        {
            // The pulse base and the pulse peak get the same voltage limit for a given current
            // compliance, so one value bounds both ends of the pulse.
            return GetMaxVsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxVPulsePeakForICompliance(double value)
        {
            return GetMaxVsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxIPulseBaseForVCompliance(double value)
        {
            return GetMaxIsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxIPulsePeakForVCompliance(double value)
        {
            return GetMaxIsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxVPulseBaseForVPulsePeak(double value)
        {
            // The peak value is ignored, and the limit is always the one for a zero argument. For
            // example, a peak of 10 and a peak of -10 yield the same base limit.
            return GetMaxVsFor(0);
        }

        /// <inheritdoc />
        public override double GetMaxIPulseBaseForIPulsePeak(double value)
        {
            // As with voltage, the peak current is ignored and the zero-argument current limit is
            // returned.
            return GetMaxIsFor(0);
        }

        /// <inheritdoc />
        public override double GetMaxIComplianceForVPulseBase(double value)
        {
            return GetMaxIsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxVComplianceForIPulseBase(double value)
        {
            return GetMaxVsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxIComplianceForVPulsePeak(double value)
        {
            return GetMaxIsFor(value);
        }

        /// <inheritdoc />
        public override double GetMaxVComplianceForIPulsePeak(double value)
        {
            return GetMaxVsFor(value);
        }

        /// <inheritdoc />
        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForIPulsePeak(double value)
        {
            // The key is NaN, so no peak value selects a different timing and the single
            // PulseTiming holds for every current. Callers that compare against the key get false
            // for any value, since NaN compares unequal even to itself.
            return new KeyValuePair<double, SmuPulseTimingTraits>(double.NaN, PulseTiming);
        }

        /// <inheritdoc />
        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForICompliance(double value)
        {
            return new KeyValuePair<double, SmuPulseTimingTraits>(double.NaN, PulseTiming);
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalIPulseBases()
        {
            // Base and peak share one typical list, the one used for steady current sources.
            return GetTypicalISources();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalIPulsePeaks()
        {
            return GetTypicalISources();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalPulsedVCompliances()
        {
            return GetTypicalVCompliances();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalVPulseBases()
        {
            return GetTypicalVSources();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalVPulsePeaks()
        {
            return GetTypicalVSources();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalPulsedICompliances()
        {
            return GetTypicalICompliances();
        }

        /// <inheritdoc />
        public override IQualifiedDouble[] GetTypicalPulsedPowerCompliances()
        {
            // Pulsed power compliances reuse the steady list, consistent with MaxPulsedPower being
            // MaxPower.
            return GetTypicalPowerCompliances();
        }
        #endregion
    }
}
