/*
 * Describes one kind of SMU as a set of static tables that are handed out through overrides of
 * UniformSmuTraits. Ranging sets list the options a caller may pick. Resolution tables, built from
 * the matching fixed ranges, back the auto-ranging value objects. Range maps pair each
 * limited-auto option with its fixed range, and are passed with a ranging set to the SmuTraits
 * search helpers to pick a concrete range for a source value. Power-range pairs feed the maximum
 * voltage and current lookups, and typical-value arrays supply preset sources and compliances.
 * There are no instance fields, so every member reads static data and all instances behave the
 * same.
 */
using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Qualifier = ServiceInterface.VirtualSmuQualifier;
    using Spa.Intrinsics.ServiceInterface;

    using Intrinsics;
    using InterOpModels;
    using DataModels;

    /// <summary>
    /// Every override returns a value fixed when the type is initialized, and nothing depends on
    /// constructor arguments. One instance therefore answers the same as any other.
    /// </summary>
    public class VirtualSmuQuavaRixTraits : UniformSmuTraits
    {
        /// <summary>
        /// Source-current ranging options. IsAuto comes first, then one limited-auto option per
        /// decade from 1 pA to 100 mA, then 200 mA and 1 A, fifteen entries in all. Every entry
        /// except IsAuto has a pair in isRangeMap, which is passed with this set to SearchIsRange.
        /// </summary>
        static SmuIsRangingSet isRangings = new SmuIsRangingSet(
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.IsAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is200mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1ALimitedAuto);
        /// <summary>
        /// Fourteen fixed current ranges in the same ascending order as the limited-auto options
        /// above, with nothing for IsAuto. CreateAutoRangingIsValue wraps values with this table,
        /// so it must stay in step with isRangings.
        /// </summary>
        static ResolutionTable isResolutionTable = CreateResolutionTable(
                SmuIsRange.Is1pA,
                SmuIsRange.Is10pA,
                SmuIsRange.Is100pA,
                SmuIsRange.Is1nA,
                SmuIsRange.Is10nA,
                SmuIsRange.Is100nA,
                SmuIsRange.Is1uA,
                SmuIsRange.Is10uA,
                SmuIsRange.Is100uA,
                SmuIsRange.Is1mA,
                SmuIsRange.Is10mA,
                SmuIsRange.Is100mA,
                SmuIsRange.Is200mAMax,
                SmuIsRange.Is1AMax);

        /// <summary>
        /// The pulsed source-current options leave out the four lowest limited-auto options (1 pA
        /// to 1 nA), so pulsed limited-auto ranging starts at 10 nA. There are eleven entries
        /// including IsAuto.
        /// </summary>
        static SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet(
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.IsAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is200mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1ALimitedAuto);
        /// <summary>
        /// Matches pulsedIsRangings step for step: ten fixed ranges from 10 nA to 1 A, used only by
        /// CreateAutoRangingPulsedIsValue. When a pulsed range is added or removed, both lists need
        /// the change.
        /// </summary>
        static ResolutionTable pulsedIsResolutionTable = CreateResolutionTable(
                SmuIsRange.Is10nA,
                SmuIsRange.Is100nA,
                SmuIsRange.Is1uA,
                SmuIsRange.Is10uA,
                SmuIsRange.Is100uA,
                SmuIsRange.Is1mA,
                SmuIsRange.Is10mA,
                SmuIsRange.Is100mA,
                SmuIsRange.Is200mAMax,
                SmuIsRange.Is1AMax);

        /// <summary>
        /// Voltage source options: VsAuto plus seven limited-auto options from 500 mV to 200 V.
        /// Each limited-auto entry has a pair in vsRangeMap.
        /// </summary>
        static SmuVsRangingSet vsRangings = new SmuVsRangingSet(
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.VsAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs500mVLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs2VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs5VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs20VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs40VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs100VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs200VLimitedAuto);
        /// <summary>
        /// Seven fixed voltage ranges in the same order as vsRangings without VsAuto. This table
        /// backs CreateAutoRangingVsValue.
        /// </summary>
        static ResolutionTable vsResolutionTable = CreateResolutionTable(
                SmuVsRange.Vs500mV,
                SmuVsRange.Vs2V,
                SmuVsRange.Vs5V,
                SmuVsRange.Vs20V,
                SmuVsRange.Vs40V,
                SmuVsRange.Vs100V,
                SmuVsRange.Vs200V);

        /// <summary>
        /// Current-measure options: auto, then fourteen limited-auto options and fourteen fixed
        /// ones over the same 1 pA to 1 A steps as sourcing, twenty-nine in all. Unlike the source
        /// sets, this set also holds fixed options, and GetImFixedRanging returns one of those.
        /// </summary>
        static SmuImRangingSet imRangings = new SmuImRangingSet(
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.ImAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100pALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100nALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100uALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im200mALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1ALimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1pAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10pAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100pAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1nAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10nAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100nAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1uAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10uAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100uAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1mAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im10mAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im100mAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im200mAFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuImRanging.Im1AFixed);

        /// <summary>
        /// Voltage-measure options: auto, then seven limited-auto and seven fixed options over the
        /// 500 mV to 200 V steps used for sourcing. GetVmFixedRanging returns one of the fixed
        /// options.
        /// </summary>
        static SmuVmRangingSet vmRangings = new SmuVmRangingSet(
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.VmAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm500mVLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm2VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm5VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm20VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm40VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm100VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm200VLimitedAuto,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm500mVFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm2VFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm5VFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm20VFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm40VFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm100VFixed,
                Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVmRanging.Vm200VFixed);

        /// <summary>
        /// Pairs each limited-auto source-current option with its fixed range, and IsAuto has no
        /// entry. GetIsRange, GetPulsedIsRange and GetImFixedRanging all use this one map. A new
        /// current range therefore needs an entry here as well as in the ranging sets and
        /// resolution tables. The top two entries map to the Max variants of the 200 mA and 1 A
        /// ranges.
        /// </summary>
        static readonly SmuTraits.IsPair[] isRangeMap =
        {
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1pALimitedAuto,   SmuIsRange.Is1pA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10pALimitedAuto,  SmuIsRange.Is10pA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100pALimitedAuto, SmuIsRange.Is100pA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1nALimitedAuto,   SmuIsRange.Is1nA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10nALimitedAuto,  SmuIsRange.Is10nA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1uALimitedAuto,   SmuIsRange.Is1uA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10uALimitedAuto,  SmuIsRange.Is10uA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1mALimitedAuto,   SmuIsRange.Is1mA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is10mALimitedAuto,  SmuIsRange.Is10mA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is200mALimitedAuto, SmuIsRange.Is200mAMax),
            new SmuTraits.IsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuIsRanging.Is1ALimitedAuto,    SmuIsRange.Is1AMax)
        };

        /// <summary>
        /// Pairs each of the seven limited-auto voltage options with its fixed range, in ascending
        /// order. GetVsRange and GetVmFixedRanging both use this map.
        /// </summary>
        static readonly SmuTraits.VsPair[] vsRangeMap =
        {
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs500mVLimitedAuto, SmuVsRange.Vs500mV),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs2VLimitedAuto,    SmuVsRange.Vs2V),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs5VLimitedAuto,    SmuVsRange.Vs5V),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs20VLimitedAuto,   SmuVsRange.Vs20V),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs40VLimitedAuto,   SmuVsRange.Vs40V),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs100VLimitedAuto,  SmuVsRange.Vs100V),
            new SmuTraits.VsPair(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SmuVsRanging.Vs200VLimitedAuto,  SmuVsRange.Vs200V)
        };

        /// <summary>
        /// Four pairs handed to SearchMaxVs and SearchMaxIs. The first value rises from 20 to 200
        /// while the second falls from 1 to 0.05. The products of the pairs are 20, 20, 12.5 and
        /// 10, none above MaxPower.
        /// </summary>
        static SmuTraits.PowerRange[] powerRanges =
        {
            new SmuTraits.PowerRange( 20, 1),
            new SmuTraits.PowerRange( 40, 0.5),
            new SmuTraits.PowerRange(100, 0.125),
            new SmuTraits.PowerRange(200, 0.05)
        };

        /// <summary>
        /// Preset source currents: zero plus each decade from 100 nA to 1 A with both signs. That
        /// gives seventeen values, symmetric about zero and in ascending order.
        /// </summary>
        static readonly IQualifiedDouble[] typicalISources =
        {
            new FullScaleQualifiedDouble(-1),
            new FullScaleQualifiedDouble(-0.1),
            new FullScaleQualifiedDouble(-0.01),
            new FullScaleQualifiedDouble(-0.001),
            new FullScaleQualifiedDouble(-0.0001),
            new FullScaleQualifiedDouble(-0.00001),
            new FullScaleQualifiedDouble(-0.000001),
            new FullScaleQualifiedDouble(-0.0000001),
            new FullScaleQualifiedDouble( 0),
            new FullScaleQualifiedDouble( 0.0000001),
            new FullScaleQualifiedDouble( 0.000001),
            new FullScaleQualifiedDouble( 0.00001),
            new FullScaleQualifiedDouble( 0.0001),
            new FullScaleQualifiedDouble( 0.001),
            new FullScaleQualifiedDouble( 0.01),
            new FullScaleQualifiedDouble( 0.1),
            new FullScaleQualifiedDouble( 1)
        };

        /// <summary>
        /// Preset source voltages: zero plus 0.1, 1, 10, 100 and 200 with both signs, eleven
        /// values. The extremes equal the top 200 V range.
        /// </summary>
        static readonly IQualifiedDouble[] typicalVSources =
        {
            new FullScaleQualifiedDouble(-200),
            new FullScaleQualifiedDouble(-100),
            new FullScaleQualifiedDouble( -10),
            new FullScaleQualifiedDouble(  -1),
            new FullScaleQualifiedDouble(-0.1),
            new FullScaleQualifiedDouble(   0),
            new FullScaleQualifiedDouble( 0.1),
            new FullScaleQualifiedDouble(   1),
            new FullScaleQualifiedDouble(  10),
            new FullScaleQualifiedDouble( 100),
            new FullScaleQualifiedDouble( 200)
        };

        /// <summary>
        /// Preset current compliances: zero and each decade from 100 nA to 1 A. All are
        /// non-negative, unlike the signed source presets.
        /// </summary>
        static readonly IQualifiedDouble[] typicalICompliances =
        {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.0000001),
            new FullScaleQualifiedDouble(0.000001),
            new FullScaleQualifiedDouble(0.00001),
            new FullScaleQualifiedDouble(0.0001),
            new FullScaleQualifiedDouble(0.001),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1)
        };

        /// <summary>
        /// Preset voltage compliances, zero and then 0.1 to 200. The top value equals the 200 V
        /// range.
        /// </summary>
        static readonly IQualifiedDouble[] typicalVCompliances =
        {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200)
        };

        /// <summary>
        /// Index 0 holds whatever CreatePowerComplianceOff returns rather than a
        /// FullScaleQualifiedDouble. The numeric entries run from 0.001, equal to PowerResolution,
        /// up to 20, equal to MaxPower.
        /// </summary>
        static readonly IQualifiedDouble[] typicalPowerCompliances =
        {
            CreatePowerComplianceOff(),
            new FullScaleQualifiedDouble(0.001),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(4),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20)
        };

        /// <summary>
        /// One qualifier object is created with the type, and the Qualifier property returns it on
        /// every call.
        /// </summary>
        static readonly Qualifier qualifier = new Qualifier();
        /// <summary>
        /// Exposes the VirtualSmuQualifier instance through its base type, SmuQualifier.
        /// </summary>
        public override ServiceInterface.SmuQualifier Qualifier { get { return qualifier; } }
        /// <summary>
        /// Direct sampling is reported as unsupported. The resolution and maximum count below are
        /// still reported as fixed values.
        /// </summary>
        public override bool SupportingDirectSampling { get { return false; } }
        public override double DirectSamplingResolution { get { return 0.000002; } }
        public override int MaxDirectSamplingCount { get { return 4001; } }

        /// <summary>
        /// These properties hand out the same static sets that the Get…Range methods pass to the
        /// SmuTraits searches. The options offered to a caller and the set searched are therefore
        /// one object.
        /// </summary>
        public override SmuIsRangingSet IsRangings { get { return isRangings; } }
        public override SmuIsRangingSet PulsedIsRangings { get { return pulsedIsRangings; } }
        public override SmuVsRangingSet VsRangings { get { return vsRangings; } }

        public override SmuImRangingSet ImRangings { get { return imRangings; } }
        public override SmuVmRangingSet VmRangings { get { return vmRangings; } }

        /// <summary>
        /// 20 is the largest product in powerRanges (20 × 1 and 40 × 0.5) and the top typical power
        /// compliance.
        /// </summary>
        public override double MaxPower { get { return 20; } }
        public override double PowerResolution { get { return 0.001; } }
        public override bool PowerComplianceApplicable { get { return true; } }
        public override bool OutputVoltageComparisonApplicable { get { return true; } }

        /// <summary>
        /// Pulse timing comes from the VirtualSmu preset on SmuPulseTimingTraits rather than from a
        /// table in this class.
        /// </summary>
        public override SmuPulseTimingTraits PulseTiming { get { return SmuPulseTimingTraits.VirtualSmu; } }

        /// <summary>
        /// Resolves a source-current option and value to a concrete range. It hands the ranging
        /// set, option, value and isRangeMap to SmuTraits.SearchIsRange, which does the search.
        /// </summary>
        public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
        {
            return SmuTraits.SearchIsRange(isRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// Uses the pulsed ranging set but the full isRangeMap, which still holds the 1 pA to 1 nA
        /// pairs. Only the set passed differs from GetIsRange.
        /// </summary>
        public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
        {
            return SmuTraits.SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// Voltage counterpart of GetIsRange, searching vsRangings with vsRangeMap.
        /// </summary>
        public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
        {
            return SmuTraits.SearchVsRange(vsRangings, ranging, source, vsRangeMap);
        }
        /// <summary>
        /// Looks up the voltage limit for a source current in powerRanges. GetMaxIsFor does the
        /// reverse lookup over the same pairs, so one table governs both directions.
        /// </summary>
        public override double GetMaxVsFor(double isrc)
        {
            return SmuTraits.SearchMaxVs(powerRanges, isrc);
        }
        public override double GetMaxIsFor(double vsrc)
        {
            return SmuTraits.SearchMaxIs(powerRanges, vsrc);
        }
        /// <summary>
        /// Each call builds a new ResolutionRangingQualifiedDouble over the shared static table,
        /// passing the value as given.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }
        /// <summary>
        /// Same as CreateAutoRangingIsValue but with the pulsed table, whose lowest step is 10 nA.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }
        /// <summary>
        /// Voltage version, using the seven-step vsResolutionTable.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Each getter returns the static array itself, the same instance on every call and for
        /// every instance of this class.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalISources() { return typicalISources; }
        public override IQualifiedDouble[] GetTypicalVCompliances() { return typicalVCompliances; }
        public override IQualifiedDouble[] GetTypicalVSources() { return typicalVSources; }
        public override IQualifiedDouble[] GetTypicalICompliances() { return typicalICompliances; }
        public override IQualifiedDouble[] GetTypicalPowerCompliances() { return typicalPowerCompliances; }

        /// <summary>
        /// Returns the whole AdcType.Set, with nothing filtered out for this SMU.
        /// </summary>
        public override AdcTypeSet GetAdcTypes()
        {
            return AdcType.Set;
        }

        /// <summary>
        /// Monitorable modes come from Cmm.SingleSideModes, and the default below is Current.
        /// </summary>
        public override ISet<Cmm.Modes> GetMonitorables()
        {
            return Cmm.SingleSideModes;
        }
        public override Cmm.Modes GetDefaultMonitorable()
        {
            return Cmm.Modes.Current;
        }
        /// <summary>
        /// The default current-measure option is the 1 nA limited-auto entry, one of the
        /// twenty-nine in imRangings.
        /// </summary>
        public override SmuImRanging GetDefaultImRanging()
        {
            return SmuImRanging.Im1nALimitedAuto;
        }
        /// <summary>
        /// Returns the whole Switch.Set of positions for the series resistor.
        /// </summary>
        public override SwitchSet GetSeriesResistorSwitches()
        {
            return Intrinsics.Switch.Set;
        }
        /// <summary>
        /// The pulse filter switch defaults to On.
        /// </summary>
        public override Intrinsics.Switch GetDefaultPulseFilterSwitch()
        {
            return Intrinsics.Switch.On;
        }
        /// <summary>
        /// Derives the fixed current-measure option from the source-current range map, so the fixed
        /// Im choice follows the fourteen steps of isRangeMap. The false argument is passed to
        /// SearchImFixedRanging unchanged.
        /// </summary>
        public override SmuImRanging GetImFixedRanging(double source)
        {
            return SearchImFixedRanging(isRangeMap, source, false);
        }
        /// <summary>
        /// Voltage counterpart, reusing vsRangeMap with no extra argument.
        /// </summary>
        public override SmuVmRanging GetVmFixedRanging(double source)
        {
            return SearchVmFixedRanging(vsRangeMap, source);
        }
    }
}
