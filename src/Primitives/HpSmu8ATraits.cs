/*
 * Supplies the fixed capability tables for one source/monitor unit model: which current and
 * voltage ranging modes it accepts, how each limited-auto ranging maps to a range, the
 * voltage/current power envelope, resolution tables for auto-ranged values, and typical values to
 * offer as choices. All of this data sits in static readonly fields, so every instance shares the
 * same objects. Each override either returns one of these objects directly or passes it, with the
 * caller's value, to a lookup helper inherited from the base traits (SearchIsRange, SearchVsRange,
 * SearchMaxVs, SearchMaxIs, SearchImFixedRanging, SearchVmFixedRanging).
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;
using NL = Agilent.B1500.Nls.NationalLanguageSupport;
using NLS = Agilent.B1500.Nls.NationalLanguageSupport_String;

using qd = Agilent.B1500.DataModels.QualifiedDouble;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
/// <summary>
/// Holds no instance state, so one instance behaves the same as any other; every answer comes from
/// the static tables below.
/// </summary>
public class HpSmu8ATraits : UniformSmuTraits {

    /// <summary>
    /// One qualifier object is shared by every instance and returned by Qualifier.
    /// </summary>
    static readonly HpSmuQualifier qualifier = new HpSmuQualifier();

    /// <summary>
    /// Source current ranging choices: full auto plus a limited-auto mode for each decade from 1 nA
    /// to 1 A, eleven in all; no fixed source ranging is listed.
    /// </summary>
    static readonly SmuIsRangingSet isRangings = new SmuIsRangingSet (new SmuIsRanging[] {
            SmuIsRanging.IsAuto,
            SmuIsRanging.Is1nALimitedAuto,
            SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto,
            SmuIsRanging.Is1uALimitedAuto,
            SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto,
            SmuIsRanging.Is1mALimitedAuto,
            SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto,
            SmuIsRanging.Is1ALimitedAuto
        });
    /// <summary>
    /// Ranges are given in ascending order and span the same 1 nA to 1 A decades as isRangeMap;
    /// CreateAutoRangingIsValue wraps values with this table.
    /// </summary>
    static readonly ResolutionTable isResolutionTable = CreateResolutionTable (new SmuIsRange[] {
            SmuIsRange.Is1nA,
            SmuIsRange.Is10nA,
            SmuIsRange.Is100nA,
            SmuIsRange.Is1uA,
            SmuIsRange.Is10uA,
            SmuIsRange.Is100uA,
            SmuIsRange.Is1mA,
            SmuIsRange.Is10mA,
            SmuIsRange.Is100mA,
            SmuIsRange.Is1AMax
        });

    /// <summary>
    /// Same members as isRangings but a separate object, so PulsedIsRangings and IsRangings return
    /// different instances even though their contents match.
    /// </summary>
    static readonly SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet (new SmuIsRanging[] {
            SmuIsRanging.IsAuto,
            SmuIsRanging.Is1nALimitedAuto,
            SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto,
            SmuIsRanging.Is1uALimitedAuto,
            SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto,
            SmuIsRanging.Is1mALimitedAuto,
            SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto,
            SmuIsRanging.Is1ALimitedAuto
        });
    /// <summary>
    /// Matches isResolutionTable entry for entry; CreateAutoRangingPulsedIsValue uses this one.
    /// </summary>
    static readonly ResolutionTable pulsedIsResolutionTable = CreateResolutionTable (new SmuIsRange[] {
            SmuIsRange.Is1nA,
            SmuIsRange.Is10nA,
            SmuIsRange.Is100nA,
            SmuIsRange.Is1uA,
            SmuIsRange.Is10uA,
            SmuIsRange.Is100uA,
            SmuIsRange.Is1mA,
            SmuIsRange.Is10mA,
            SmuIsRange.Is100mA,
            SmuIsRange.Is1AMax
        });

    /// <summary>
    /// Voltage source ranging: auto plus limited auto at 2, 20, 40, 100 and 200 V.
    /// </summary>
    static readonly SmuVsRangingSet vsRangings = new SmuVsRangingSet (new SmuVsRanging[] {
            SmuVsRanging.VsAuto,
            SmuVsRanging.Vs2VLimitedAuto,
            SmuVsRanging.Vs20VLimitedAuto,
            SmuVsRanging.Vs40VLimitedAuto,
            SmuVsRanging.Vs100VLimitedAuto,
            SmuVsRanging.Vs200VLimitedAuto
        });
    /// <summary>
    /// Ascending voltage ranges for CreateAutoRangingVsValue, matching the limited-auto steps in
    /// vsRangings.
    /// </summary>
    static readonly ResolutionTable vsResolutionTable = CreateResolutionTable (new SmuVsRange[] {
            SmuVsRange.Vs2V,
            SmuVsRange.Vs20V,
            SmuVsRange.Vs40V,
            SmuVsRange.Vs100V,
            SmuVsRange.Vs200V
        });

    /// <summary>
    /// Current measurement allows both limited-auto and fixed ranging at every decade from 1 nA to
    /// 1 A, plus full auto, for 21 entries.
    /// </summary>
    static readonly SmuImRangingSet imRangings = new SmuImRangingSet (new SmuImRanging[] {
            SmuImRanging.ImAuto,
            SmuImRanging.Im1nALimitedAuto,
            SmuImRanging.Im10nALimitedAuto,
            SmuImRanging.Im100nALimitedAuto,
            SmuImRanging.Im1uALimitedAuto,
            SmuImRanging.Im10uALimitedAuto,
            SmuImRanging.Im100uALimitedAuto,
            SmuImRanging.Im1mALimitedAuto,
            SmuImRanging.Im10mALimitedAuto,
            SmuImRanging.Im100mALimitedAuto,
            SmuImRanging.Im1ALimitedAuto,
            SmuImRanging.Im1nAFixed,
            SmuImRanging.Im10nAFixed,
            SmuImRanging.Im100nAFixed,
            SmuImRanging.Im1uAFixed,
            SmuImRanging.Im10uAFixed,
            SmuImRanging.Im100uAFixed,
            SmuImRanging.Im1mAFixed,
            SmuImRanging.Im10mAFixed,
            SmuImRanging.Im100mAFixed,
            SmuImRanging.Im1AFixed
        });

    /// <summary>
    /// Voltage measurement offers auto, five limited-auto and five fixed rangings at the same 2 to
    /// 200 V steps as the source ranges.
    /// </summary>
    static readonly SmuVmRangingSet vmRangings = new SmuVmRangingSet (new SmuVmRanging[] {
            SmuVmRanging.VmAuto,
            SmuVmRanging.Vm2VLimitedAuto,
            SmuVmRanging.Vm20VLimitedAuto,
            SmuVmRanging.Vm40VLimitedAuto,
            SmuVmRanging.Vm100VLimitedAuto,
            SmuVmRanging.Vm200VLimitedAuto,
            SmuVmRanging.Vm2VFixed,
            SmuVmRanging.Vm20VFixed,
            SmuVmRanging.Vm40VFixed,
            SmuVmRanging.Vm100VFixed,
            SmuVmRanging.Vm200VFixed
        });

    /// <summary>
    /// Ties each limited-auto source ranging to its range, ordered from smallest to largest;
    /// GetIsRange, GetPulsedIsRange and GetImFixedRanging all search this map.
    /// </summary>
    static readonly IsPair[] isRangeMap = new IsPair[] {
            new IsPair (SmuIsRanging.Is1nALimitedAuto, SmuIsRange.Is1nA),
            new IsPair (SmuIsRanging.Is10nALimitedAuto, SmuIsRange.Is10nA),
            new IsPair (SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
            new IsPair (SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
            new IsPair (SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
            new IsPair (SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
            new IsPair (SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
            new IsPair (SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
            new IsPair (SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
            new IsPair (SmuIsRanging.Is1ALimitedAuto, SmuIsRange.Is1AMax)
        };

    /// <summary>
    /// Voltage counterpart of isRangeMap, used by GetVsRange and GetVmFixedRanging.
    /// </summary>
    static readonly VsPair[] vsRangeMap = new VsPair[] {
            new VsPair (SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2V),
            new VsPair (SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20V),
            new VsPair (SmuVsRanging.Vs40VLimitedAuto, SmuVsRange.Vs40V),
            new VsPair (SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V),
            new VsPair (SmuVsRanging.Vs200VLimitedAuto, SmuVsRange.Vs200V)
        };

    /// <summary>
    /// First values line up with the voltage ranges; the pair products are 2, 20, 20, 12.5 and 10,
    /// so none exceeds MaxPower of 20, and the 20 V and 40 V entries reach it.
    /// </summary>
    static readonly PowerRange[] powerRanges = new PowerRange[] {
            new PowerRange (2, 1),
            new PowerRange (20, 1),
            new PowerRange (40, 0.5),
            new PowerRange (100, 0.125),
            new PowerRange (200, 0.05)
        };

    /// <summary>
    /// Fifteen values: zero plus plus and minus each decade from 1 µA to 1 A, listed from most
    /// negative to most positive.
    /// </summary>
    static readonly IQualifiedDouble[] typicalISources = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble (-1e0),
            new FullScaleQualifiedDouble (-0.1),
            new FullScaleQualifiedDouble (-0.01),
            new FullScaleQualifiedDouble (-0.001),
            new FullScaleQualifiedDouble (-0.0001),
            new FullScaleQualifiedDouble (-0.00001),
            new FullScaleQualifiedDouble (-0.000001),
            new FullScaleQualifiedDouble (0),
            new FullScaleQualifiedDouble (0.000001),
            new FullScaleQualifiedDouble (0.00001),
            new FullScaleQualifiedDouble (0.0001),
            new FullScaleQualifiedDouble (0.001),
            new FullScaleQualifiedDouble (0.01),
            new FullScaleQualifiedDouble (0.1),
            new FullScaleQualifiedDouble (1e0)
        };

    /// <summary>
    /// Eleven values from -200 V to 200 V, symmetric around zero, with the outer ends matching the
    /// 200 V range.
    /// </summary>
    static readonly IQualifiedDouble[] typicalVSources = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble (-200),
            new FullScaleQualifiedDouble (-100),
            new FullScaleQualifiedDouble (-10),
            new FullScaleQualifiedDouble (-1),
            new FullScaleQualifiedDouble (-0.1),
            new FullScaleQualifiedDouble (0),
            new FullScaleQualifiedDouble (0.1),
            new FullScaleQualifiedDouble (1),
            new FullScaleQualifiedDouble (10),
            new FullScaleQualifiedDouble (100),
            new FullScaleQualifiedDouble (200)
        };

    // no negative compliance for power mode
    static readonly IQualifiedDouble[] typicalICompliances = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble (0),
            new FullScaleQualifiedDouble (0.000001),
            new FullScaleQualifiedDouble (0.00001),
            new FullScaleQualifiedDouble (0.0001),
            new FullScaleQualifiedDouble (0.001),
            new FullScaleQualifiedDouble (0.01),
            new FullScaleQualifiedDouble (0.1),
            new FullScaleQualifiedDouble (1)
        };

    /// <summary>
    /// Only zero and positive values, rising from 0.1 V to 200 V; like the current compliances, no
    /// negative entry is listed.
    /// </summary>
    static readonly IQualifiedDouble[] typicalVCompliances = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble (0),
            new FullScaleQualifiedDouble (0.1),
            new FullScaleQualifiedDouble (1),
            new FullScaleQualifiedDouble (10),
            new FullScaleQualifiedDouble (100),
            new FullScaleQualifiedDouble (200)
        };

    /// <summary>
    /// The first entry is the base class's power-compliance-off value rather than a number; the
    /// numeric steps run from 0.001, equal to PowerResolution, up to 20, equal to MaxPower.
    /// </summary>
    static readonly IQualifiedDouble[] typicalPowerCompliances = new IQualifiedDouble[] {
            SmuTraits.CreatePowerComplianceOff (),
            new FullScaleQualifiedDouble (0.001),
            new FullScaleQualifiedDouble (0.01),
            new FullScaleQualifiedDouble (0.1),
            new FullScaleQualifiedDouble (1),
            new FullScaleQualifiedDouble (10),
            new FullScaleQualifiedDouble (20)
        };

    // HpSmuQualifier
    public override SmuQualifier Qualifier { get { return qualifier; } }

    // SmuIsRanging set
    public override SmuIsRangingSet IsRangings {
        get { return isRangings; }
    }

    // pulsed SmuIsRanging set
    public override SmuIsRangingSet PulsedIsRangings {
        get { return pulsedIsRangings; }
    }

    // SmuVsRanging set
    public override SmuVsRangingSet VsRangings {
        get { return vsRangings; }
    }

    // SmuImRanging set
    public override SmuImRangingSet ImRangings {
        get { return imRangings; }
    }

    // SmuVmRanging set
    public override SmuVmRangingSet VmRangings {
        get { return vmRangings; }
    }

    // max power
    public override double MaxPower {
        // Matches the largest product in powerRanges and the top typical power compliance.
        get { return 20; }
    }

    // power resolution
    public override double PowerResolution {
        // Equal to the smallest non-off typical power compliance.
        get { return 0.001; }
    }

    // power compliance applicable
    public override bool PowerComplianceApplicable {
        get { return true; }
    }

    // pulse timing
    public override SmuPulseTimingTraits PulseTiming {
        // Reuses the shared AfSmu timing profile instead of a timing set of its own.
        get { return SmuPulseTimingTraits.AfSmu; }
    }

    // search Is range
    public override SmuIsRange GetIsRange (SmuIsRanging ranging,
    double source) {
        // The map covers only limited-auto rangings; IsAuto is absent from isRangeMap, so how auto
        // and source values are resolved is up to the base helper.
        return SearchIsRange (isRangings, ranging, source,
                isRangeMap);
    }

    // search pulsed Is range
    public override SmuIsRange GetPulsedIsRange (
    SmuIsRanging ranging, double source) {
        // The pulsed path swaps only the ranging set, so a given limited-auto ranging resolves to
        // the same range as in the DC path.
        return SearchIsRange (pulsedIsRangings, ranging, source,
                isRangeMap);
    }

    // search Vs range
    public override SmuVsRange GetVsRange (SmuVsRanging ranging,
    double source) {
        // Same pattern as GetIsRange, using the voltage ranging set and vsRangeMap.
        return SearchVsRange (vsRangings, ranging, source,
                vsRangeMap);
    }

    // calculate max Vs for Isrc
    public override double GetMaxVsFor (double isrc) {
        // Finds the largest permitted voltage for a source current from the powerRanges table.
        return SearchMaxVs (powerRanges, isrc);
    }

    // calculate max Is for Vsrc
    public override double GetMaxIsFor (double vsrc) {
        // Inverse lookup over the same powerRanges table: the largest permitted current for a
        // source voltage.
        return SearchMaxIs (powerRanges, vsrc);
    }

    // create auto ranging Is value
    public override IQualifiedDouble CreateAutoRangingIsValue (double value) {
        // The returned value carries isResolutionTable, so its resolution follows the range the
        // value falls in rather than one fixed step.
        return new ResolutionRangingQualifiedDouble (
                isResolutionTable, value);
    }

    // create auto ranging pulsed Is value
    public override IQualifiedDouble CreateAutoRangingPulsedIsValue (
    double value) {
        // Uses the pulsed table, which currently holds the same ranges as the DC one.
        return new ResolutionRangingQualifiedDouble (
                pulsedIsResolutionTable, value);
    }

    // create auto ranging Vs value
    public override IQualifiedDouble CreateAutoRangingVsValue (
    double value) {
        // Voltage counterpart: wraps the value with vsResolutionTable.
        return new ResolutionRangingQualifiedDouble (
                vsResolutionTable, value);
    }

    /// <summary>
    /// Hands out the shared static array itself, so every caller receives the same object.
    /// </summary>
    public override IQualifiedDouble[] GetTypicalISources () {
        return typicalISources;
    }

    public override IQualifiedDouble[] GetTypicalVCompliances () {
        return typicalVCompliances;
    }

    public override IQualifiedDouble[] GetTypicalVSources () {
        return typicalVSources;
    }

    public override IQualifiedDouble[] GetTypicalICompliances () {
        return typicalICompliances;
    }

    /// <summary>
    /// The returned array starts with the off marker, so callers cannot treat every entry as a
    /// plain number.
    /// </summary>
    public override IQualifiedDouble[] GetTypicalPowerCompliances() {
        return typicalPowerCompliances;
    }

    public override AdcTypeSet GetAdcTypes () {
        // Returns the full AdcType.Set, so this model accepts each ADC type in that set.
        return AdcType.Set;
    }

    public override ISet<Cmm.Modes> GetMonitorables () {
        // Only the single-side monitor modes from Cmm are offered.
        return Cmm.SingleSideModes;
    }

    public override Cmm.Modes GetDefaultMonitorable () {
        // ComplianceSide is the default and must remain a member of Cmm.SingleSideModes returned
        // above.
        return Cmm.Modes.ComplianceSide;
    }

    public override SmuImRanging GetDefaultImRanging () {
        // Im1nALimitedAuto is listed in imRangings, so the default is always one of the offered
        // rangings.
        return SmuImRanging.Im1nALimitedAuto;
    }

    public override SwitchSet GetSeriesResistorSwitches () {
        // Returns the full Switch.Set, so the series resistor switch may take any value in it.
        return Switch.Set;
    }

    public override Switch GetDefaultPulseFilterSwitch () {
        // The pulse filter starts switched on.
        return Switch.On;
    }

    public override SmuImRanging GetImFixedRanging(double source) {
        // Searches isRangeMap, so a fixed current measurement ranging is only chosen from the 1 nA
        // to 1 A ranges listed there.
        return SearchImFixedRanging(isRangeMap, source, true);
    }
 
    public override SmuVmRanging GetVmFixedRanging(double source) {
        // Searches vsRangeMap, so the chosen fixed voltage measurement ranging is one of the 2 to
        // 200 V steps.
        return SearchVmFixedRanging(vsRangeMap, source);
    }
} // HpSmu8ATraits

} // namespace
