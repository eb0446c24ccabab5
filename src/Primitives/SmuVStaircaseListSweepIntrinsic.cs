/*
 * Models a voltage staircase list sweep for one SMU: a ranging mode, a list of per-step source
 * voltages, a current compliance and a power compliance. Unset values are stored as NaN and are
 * resolved only when used, by the Secure* helpers, which fall back to defaults bounded by the
 * unit's limits. Inspect writes those resolved values back into the fields, then checks them
 * against the unit limits and against each other. ToCommand then emits one Wv or Wnx command per
 * output index, with start equal to stop at that step's voltage adjusted to the resolution of its
 * range.
 */
using System;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

using Math = System.Math;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// XML serialization reads and writes this type under this root name and namespace, so changing
    /// either string changes the documents it accepts.
    /// </summary>
    [System.Xml.Serialization.XmlRoot( "SmuVStaircaseListSweepIntrinsic",
        Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuVStaircaseListSweepIntrinsic : SmuVListSweepIntrinsic
    {
        private SmuVsRanging ranging;
        /// <summary>
        /// Per-step source voltages; a NaN entry means unset and is resolved at use time by
        /// SecureSources.
        /// </summary>
        private double[] sources;
        /// <summary>
        /// NaN means unset; SecureCompliance resolves it when read.
        /// </summary>
        private double compliance;
        private double powerCompliance;

        /// <summary>
        /// A new instance has the default ranging and as many NaN (unset) sources as the default
        /// list has entries.
        /// </summary>
        public SmuVStaircaseListSweepIntrinsic( Smu smu)
            : base( smu)
        {
            ranging= SmuVListSweepIntrinsic.Default.Ranging;
            sources= new double[ SmuVListSweepIntrinsic.Default.Sources.Length];
            for( int i= 0; i < sources.Length; ++i)
            {
                sources[ i]= double.NaN;
            }
            compliance= double.NaN;
            powerCompliance= double.NaN;
        }

        /// <summary>
        /// Each value from the other intrinsic is checked in its own try block, so one out-of-range
        /// value resets only that field, to default ranging or to NaN, and the rest are kept.
        /// </summary>
        public SmuVStaircaseListSweepIntrinsic( SmuVListSweepIntrinsic x)
            : base( x)
        {
            
            try
            {
                SetRanging( x.RangingValue);
            }
            catch
            {
                ranging= Default.Ranging;
            }
            try
            {
                sources= VerifySources( x.SourcesValue);
            }
            catch
            {
                sources= new double[ Default.Sources.Length];
                for( int i= 0; i < sources.Length; ++i)
                {
                    sources[ i]= double.NaN;
                }
            }
            try
            {
                compliance= VerifyCompliance( x.ComplianceValue);
            }
            catch
            {
                compliance= double.NaN;
            }
            try
            {
                powerCompliance= VerifyPowerCompliance( x.PowerComplianceValue);
            }
            catch
            {
                powerCompliance= double.NaN;
            }        
        }

        /// <summary>
        /// The source array is copied element by element so that editing the clone's sources does
        /// not change this instance.
        /// </summary>
        protected SmuVStaircaseListSweepIntrinsic( SmuVStaircaseListSweepIntrinsic x)
            : base( x)
        {
            ranging= x.ranging;
            sources= new double[ x.sources.Length];
            x.sources.CopyTo( sources, 0);
            compliance= x.compliance;
            powerCompliance= x.powerCompliance;
        }

        public override object Clone()
        {
            return new SmuVStaircaseListSweepIntrinsic( this);
        }

        public override ISmuVsRangePredicate CreateRangePredicate()
        {
            return new SmuVSpotRangePredicate( Traits, GetRanging());
        }

        /// <summary>
        /// The lead bias sources the first list entry, and its compliance is derived from the
        /// resolved current and power compliances.
        /// </summary>
        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            SmuVStepBiasIntrinsic bias= new SmuVStepBiasIntrinsic( Smu);
            bias.Source= CreateSource( SmuVListSweepIntrinsic.GetValue( SecureSources(), 0));
            bias.Compliance= SetupIntrinsic.PredicateCompliance( bias.Source, GetCompliance(), GetPowerCompliance());

            return bias;
        }

        /// <summary>
        /// Each assignment stores the resolved value before it is verified, so after Inspect the
        /// fields hold concrete values; AssertPowerInRange runs last because it reads those stored
        /// fields.
        /// </summary>
        public override SmuVListSweepIntrinsic Inspect()
        {
            VerifySources( sources= SecureSources());
            VerifyCompliance( compliance= GetCompliance().Value);
            VerifyPowerCompliance( powerCompliance= GetPowerCompliance().Value);
            AssertPowerInRange();

            return this;
        }

        /// <summary>
        /// Start and Stop are equal, so this linear sweep holds a single voltage for the given
        /// output index.
        /// </summary>
        public override ICommand ToCommand( int outputIndex)
        {
            double source= AdjustSource( SmuVListSweepIntrinsic.GetValue( SecureSources(), outputIndex));

            return new Wv
            {
                Channel= Smu.Channel,
                Mode= SweepMode.LinearSingle,
                Ranging= ranging,
                Start= source,
                Stop= source,
                Step= 1,
                Compliance= SecureCompliance(),
                PowerCompliance= SecurePowerCompliance(),
            };
        }

        /// <summary>
        /// Same single voltage as the Wv overload, but addressed by output order and carrying the
        /// ranging code instead of the ranging object.
        /// </summary>
        public override ICommand ToCommand( int outputIndex, int outputOrder)
        {
            double source= AdjustSource( SmuVListSweepIntrinsic.GetValue( SecureSources(), outputIndex));

            return new Wnx
            {
                OutputNumber= outputOrder,
                Channel= Smu.Channel,
                OutputMode= Wnx.OutputModes.Voltage,
                RangingCode= ranging.Code,
                Start= source,
                Stop= source,
                Compliance= SecureCompliance(),
                PowerCompliance= SecurePowerCompliance(),
            };
        }

        protected override SmuVsRanging GetRanging()
        {
            return ranging;
        }

        protected override void SetRanging( SmuVsRanging value)
        {
            // A null ranging selects auto ranging rather than leaving the field null.
            ranging= ( value == null) ? SmuVsRanging.VsAuto : value;
        }

        protected override SmuVsRangingSet GetRangings()
        {
            return Traits.VsRangings;
        }

        protected override QualifiedDoubleTable GetSources()
        {
            return CreateTable();
        }

        protected override void SetSources( QualifiedDoubleTable value)
        {
            // Null resets to a fresh default-length list in which each entry is resolved through
            // SecureSource(NaN, 0).
            if ( value == null)
            {
                sources= VerifySources( Clone( SecureDefaultSources()));
                return;
            }
            // The table's depth must lie within MinCount..MaxCount; only its first row becomes the
            // source list.
            if ( value.Depth < MinCount || value.Depth > MaxCount)
            {
                throw new Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IvListSweepPrimaryListLengthOutOfRangeException(
                    value.Depth,
                    MinCount,
                    ( MaxCount));
            }
            sources= VerifySources( Clone( value[ 0]));
        }

        protected override IQualifiedDouble GetCompliance()
        {
            // When power compliance is on, the compliance gets a fixed qualifier; otherwise it
            // gets the auto-ranging current qualifier.
            if ( !SetupIntrinsic.IsPwrCmpOff( SecurePowerCompliance()))
            {
                return SetupIntrinsic.CreateQualifiedDouble( SecureCompliance(), 0.0, false);
            }
            return Traits.CreateAutoRangingIsValue( SecureCompliance());
        }

        protected override void SetCompliance( IQualifiedDouble value)
        {
            // A null argument stores the resolved current compliance, which turns an unset (NaN)
            // value into a concrete one.
            compliance= VerifyCompliance( ( value == null) ? SecureCompliance() : value.Value);
        }

        protected override IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp( Smu, SecurePowerCompliance());
        }

        protected override void SetPowerCompliance( IQualifiedDouble value)
        {
            // The power compliance is stored as an absolute value, so -0.5 and 0.5 are stored
            // alike.
            powerCompliance= VerifyPowerCompliance( ( value == null) ? SecurePowerCompliance() : Math.Abs( value.Value));
        }

        protected override int GetCount()
        {
            // Counts every stored entry, unset NaN entries included.
            return sources.Length;
        }

        protected override SmuVsRanging GetRangingValue()
        {
            return ranging;
        }

        protected override double[] GetSourcesValue()
        {
            return sources;
        }

        protected override double GetComplianceValue()
        {
            return compliance;
        }

        protected override double GetPowerComplianceValue()
        {
            return powerCompliance;
        }

        private QualifiedDoubleTable CreateTable()
        {
            return new QualifiedDoubleTable(
                Clone( SecureSources()),
                GetSourceQualifier());
        }

        /// <summary>
        /// Takes the smallest maximum current over all resolved source voltages. For example, if
        /// the limit is 0.1 at 2 V and 0.02 at 20 V, the list {2, 20} gives 0.02. The list must be
        /// non-empty, because sources[0] is read first.
        /// </summary>
        private double GetMaxIsForSources()
        {
            double[] sources= SecureSources();
            double maxIs= Traits.GetMaxIsFor( sources[ 0]);
            
            for( int i= 1; i < sources.Length; ++i)
            {
                maxIs= Math.Min( maxIs, Traits.GetMaxIsFor( sources[ i]));
            }
            return maxIs;
        }

        /// <summary>
        /// Chooses a range for the peak resolved source under the current ranging; if that throws,
        /// it falls back to the auto range for the unit's maximum voltage.
        /// </summary>
        private SmuVsRange GetSourceRange()
        {
            try
            {
                return Traits.GetVsRange(
                    ranging,
                    GetPeak( SecureSources()));
            }
            catch
            {
                return Traits.GetVsRange(
                    SmuVsRanging.VsAuto,
                    Traits.GetMaxVsFor( 0));
            }
        }

        /// <summary>
        /// The same fallback applies, but for a single target voltage instead of the whole list's
        /// peak.
        /// </summary>
        private SmuVsRange GetSourceRange( double target)
        {
            try
            {
                return Traits.GetVsRange( ranging, target);
            }
            catch
            {
                return Traits.GetVsRange( SmuVsRanging.VsAuto, Traits.GetMaxVsFor( 0));
            }
        }

        private IQualifiedDouble GetSourceQualifier()
        {
            // Auto ranging yields an auto-ranging qualifier; a fixed ranging carries the
            // resolution of the range that covers the list.
            return ( ranging is SmuVsAutoRanging) ?
                Traits.CreateAutoRangingVsValue( 0.0) :
                SetupIntrinsic.CreateQualifiedDouble( 0.0, GetSourceRange().Resolution);
        }

        private IQualifiedDouble CreateSource( double value)
        {
            return SetupIntrinsic.CreateQualifiedDouble( value, GetSourceRange( value).Resolution);
        }

        /// <summary>
        /// Returns the target's value after it is wrapped in a qualified double at the resolution
        /// of its own range.
        /// </summary>
        private double AdjustSource( double target)
        {
            return CreateSource( target).Value;
        }

        private double[] VerifySources( double[] values)
        {
            // Throws on the first entry out of range; the same array instance is returned, so
            // callers can assign and verify in one step.
            for( int i= 0; i < values.Length; ++i)
            {
                VerifySource( values[ i]);
            }

            return values;
        }

        private double VerifySource( double value)
        {
            // One limit, the maximum voltage at zero current, applies to every entry. Negative
            // values are checked by magnitude: with a limit of 100, -120 throws and -100 passes.
            // Math.Abs(NaN) > max is false, so NaN entries pass.
            double maxSrc= Traits.GetMaxVsFor( 0);

            if ( Math.Abs( value) > maxSrc)
            {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException(
                    Traits.Qualifier.Name,
                    ( maxSrc));
            }

            return value;
        }

        private double VerifyCompliance( double value)
        {
            // Checked by magnitude against the maximum current at 0 V; a NaN compliance passes
            // because the comparison is false.
            double maxCmp= Traits.GetMaxIsFor( 0);

            if ( Math.Abs( value) > maxCmp)
            {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuICmpOutOfRangeException(
                    Traits.Qualifier.Name,
                    ( maxCmp));
            }

            return value;
        }

        private double VerifyPowerCompliance( double value)
        {
            return SetupIntrinsic.VerifyPowerCompliance( Traits, value);
        }

        private double[] SecureDefaultSources()
        {
            // Every entry resolves as if unset, with a fallback of 0.
            double[] values= new double[ Default.Sources.Length];

            for( int i= 0; i < values.Length; ++i)
            {
                values[ i]= SecureSource( double.NaN, 0);
            }

            return values;
        }

        private double[] SecureSources()
        {
            return SecureSources( sources, Default.Source);
        }

        private double SecureCompliance()
        {
            return SecureCompliance( compliance, Default.Compliance);
        }

        private double SecurePowerCompliance()
        {
            return SecurePowerCompliance( powerCompliance, Default.PowerCompliance);
        }

        private double[] SecureSources( double[] value, double fallback)
        {
            // Builds a new array, so the stored sources are never changed here; NaN entries are
            // resolved and all other entries pass through.
            double[] values= new double[ value.Length];

            for( int i= 0; i < values.Length; ++i)
            {
                values[ i]= SecureSource( value[ i], fallback);
            }
            return values;
        }

        private double SecureSource( double value, double fallback)
        {
            if ( !double.IsNaN( value))
            {
                return value;
            }
            // An unset voltage is resolved by AbsMin of the unit's maximum voltage and the
            // fallback.
            return SetupIntrinsic.AbsMin( Traits.GetMaxVsFor( 0), fallback);
        }

        private double SecureCompliance( double value, double fallback)
        {
            if ( !double.IsNaN( value))
            {
                return value;
            }
            // An unset compliance is resolved from the maximum current at 0 V and the fallback.
            return SetupIntrinsic.AbsMin( Traits.GetMaxIsFor( 0), fallback);
        }

        private double SecurePowerCompliance( double value, double fallback)
        {
            if ( !double.IsNaN( value))
            {
                return value;
            }
            // An unset power compliance is resolved from the unit's maximum power and the
            // fallback.
            return SetupIntrinsic.AbsMin( Traits.MaxPower, fallback);
        }

        private void AssertPowerInRange()
        {
            // A positive power compliance skips this check; zero, a negative value or NaN
            // continues to the current check.
            if ( powerCompliance > 0)
            {
                return;
            }

            // The stored compliance's magnitude must not exceed the smallest maximum current over
            // the source list, so one high-voltage step can limit the whole sweep.
            double maxIs= GetMaxIsForSources();
            if ( Math.Abs( compliance) > maxIs)
            {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException(
                    Traits.Qualifier.Name,
                    maxIs);
            }
        }

    }
}
